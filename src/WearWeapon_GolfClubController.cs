/*
 * Runs a single-swing melee weapon. GetAttackAnimation resets the animator's AttackIndex to 1 once
 * it passes 1 and returns the swing clip. CreateWearItemEffect builds the matching swing effect
 * attached to the player, and CreateWearItemSound plays the swing sound; both act only for index
 * 1. The swing's hit window is set by two animation frames that are rescaled by the combined
 * attack speed before they are registered.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using XInputDotNetPure;
using DG.Tweening;
using static ToolExpand;

/// <summary>
/// 高尔夫球杆
/// </summary>
public class WearWeapon_GolfClubController : PlayerWeaponController
{
    /// <summary>
    /// 初始化当前玩家装备控制器
    /// </summary>
    /// <param name="playerWearItemData">装配物品数据类</param>
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.近战;
        weaponPrefabPath = LoadResourcesPrefabsPath + "GolfClub/GolfClub";
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        AttackRangeX = 3f;
        // With only one attack, any higher AttackIndex is reset to 1 in GetAttackAnimation.
        maxAttackIndex = 1;
        PlayerWearItemData = playerWearItemData;
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        return this;
    }

    /// <summary>
    /// 通过角色动画状态和武器状态获取到武器动画
    /// </summary>
    protected override string GetAttackAnimation()
    {
        string weaponAnimationString = string.Empty;
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex)
        {
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }
        int AttackIndex = ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex");
        // An index of 0 or below returns an empty clip name.
        if (AttackIndex == 1)
        {
            weaponAnimationString = "Base Layer.WeaponAnimation.GolfClub.Attack";
        }
        return weaponAnimationString;
    }
    /// <summary>
    /// 创建装备效果
    /// </summary>
    /// <param name="attackIndex">攻击索引</param>
    /// <param name="effectIndex">效果索引</param>
    /// <param name="playerWearItemController">玩家装备控制器</param>
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, IPlayerWearItemController playerWearItemController = null)
    {
        string attackEffectPrefabPath = string.Empty;
        //攻击开始帧计数针对的是动画执行速度为 1 时
        int attackStartFrameCount = 0;
        int attackEndFrameCount = 0;
        float cameraShakeTime = 0f;
        float attackBeAddForce = 0f;
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;
        if (attackIndex == 1)
        {
            // A right or left prefab is chosen from the sign of BodyDirection.right.x; a value of
            // zero picks left.
            attackEffectPrefabPath = LoadResourcesPrefabsPath + "GolfClub/Effect_Attack" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
            // The hit window runs from frame 1 to frame 11 at speed 1.
            attackStartFrameCount = 1;
            attackEndFrameCount = 11;
            cameraShakeTime = 0.15f;
            cameraShakeStrength = Vector3.one * 5f;
            attackBeAddForce = 0f;
        }
        // Any index other than 1 returns here without spawning anything.
        if (string.IsNullOrEmpty(attackEffectPrefabPath))
        {
            return;
        }
        {
            float attackPower = PlayerWearItemData.ItemHurtValue;
            float strengthenPercentage = 0f;
            float critProbability = PlayerWearItemData.ItemCritProbability;
            if (ownerPlayerController)
            {
                strengthenPercentage = strengthenPercentage +
                    ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                critProbability += ownerPlayerController.TotalCritProbability;
            }
            // Damage is base hurt times one plus the strengthen percentage. Crit chance is the
            // item's value plus the owner's, rolled once for the swing.
            attackPower = attackPower + attackPower * strengthenPercentage;
            float finalWeaponAttackSpeedMultiple = WeaponAttackSpeedMultiple;
            if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0f)
            {
                finalWeaponAttackSpeedMultiple *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
            }
            // The frames are divided by the combined speed and rounded. At 1.5 the window becomes
            // frames 1 to 7, and at 3 it becomes 0 to 4, since 0.33 rounds to 0 and 3.67 rounds to
            // 4.
            attackStartFrameCount = Mathf.RoundToInt(attackStartFrameCount / finalWeaponAttackSpeedMultiple);
            attackStartFrameCount = attackStartFrameCount < 1 ? 0 : attackStartFrameCount;
            attackEndFrameCount = Mathf.RoundToInt(attackEndFrameCount / finalWeaponAttackSpeedMultiple);
            // Spawned at negative infinity with identity rotation, then parented to the player at
            // local zero with unit scale and identity rotation.
            CreateEffect(attackEffectPrefabPath, ownerPlayerController, Vector3.negativeInfinity, Quaternion.identity, (effectController) =>
            {
                currentWeaponEffect = effectController;
                effectController.transform.SetParent(ownerPlayerController.transform);
                effectController.transform.localPosition = Vector3.zero;
                effectController.transform.rotation = Quaternion.identity;
                effectController.transform.localScale = Vector3.one;
                effectController.SetAttackBeAddForce(attackBeAddForce);
                effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
                effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "GolfClub/Effect_Hit");
                effectController.SetHurtValue(attackPower);
                effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
                effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
                effectController.SetIsCrit(RandomProbability(critProbability));
                effectController.SetHitDizzyTime(defaultHitDizzyTime);
                // The keys must still differ after scaling, because the initializer's Add throws
                // on a duplicate. A very high speed that rounds both frames to 0 would do that.
                effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                        {
                            { attackStartFrameCount, () =>
                            {
                                // Opens the hit collider with the weapon's push force and a 0.15 s
                                // camera shake. The end frame closes it and cancels the push.
                                effectController.OpenClosedCollider(true, true, new Vector3(weaponAttackForceX, weaponAttackForceY), cameraShakeTime, cameraShakeStrength);
                            } },
                            { attackEndFrameCount, () =>
                            {
                                effectController.OpenClosedCollider(false);
                                CancelWeaponAttackForce();
                            } }
                        });
            }, false, true, null);
        }
    }
    /// <summary>
    /// 创建装备声音
    /// </summary>
    /// <param name="attackIndex">攻击索引</param>
    /// <param name="soundIndex">声音索引</param>
    /// <param name="playerWearItemController">玩家装备控制器</param>
    public override void CreateWearItemSound(int attackIndex, int soundIndex, IPlayerWearItemController playerWearItemController = null)
    {
        if (!ownerPlayerController)
        {
            return;
        }
        string attackSoundPath = string.Empty;
        int attackEndFrameCount = 0;
        // Only index 1 has a sound, and its end frame of 11 matches the swing's unscaled hit
        // window.
        if (attackIndex == 1)
        {
            attackSoundPath = SoundResourcesPrefabsPath + "GolfClub/Attack";
            attackEndFrameCount = 11;
        }
        if (!string.IsNullOrEmpty(attackSoundPath))
        {
            CreateWeaponAttackSound(attackSoundPath, attackEndFrameCount);
        }
    }
}
