/*
 * Drives a one-handed melee weapon whose swing also wounds its own wielder. InitialPlayerWearItem
 * fixes the weapon's stats and key handler. GetAttackAnimation picks the swing state from the
 * animator's AttackIndex, and CreateWearItemEffect and CreateWearItemSound use that same index to
 * spawn the slash and its sound. The slash takes its damage from the item data plus the owner's
 * bonuses, and its collider timing is scaled by attack speed. After spawning it, the owner takes a
 * random hit of up to 25.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using static ToolExpand;

/// <summary>
/// 恶运砍刀装备操作控制类
/// </summary>
public class WearWeapon_BadLuckMacheteController : PlayerWeaponController
{
    /// <summary>
    /// 玩家装备物品 - 初始化（武器类各属性初始化操作）
    /// （此方法需要自动调用）
    /// </summary>
    /// <param name="playerWearItemData"></param>
    /// <returns></returns>
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        // Melee type, left-hand slot and a horizontal reach of 3; maxAttackIndex 1 makes the combo
        // a single swing, which GetAttackAnimation relies on to wrap the index.
        WeaponType = WeaponTypeEnum.近战;
        weaponPrefabPath = LoadResourcesPrefabsPath + "BadLuckMachete/BadLuckMachete";
        WeaponAttackHandAttribute = WeaponAttackHandEnum.左手;
        AttackRangeX = 3;
        maxAttackIndex = 1;
        PlayerWearItemData = playerWearItemData;
        // Only the press handler is assigned; no hold or release handler is set, unlike the
        // repeat-firing weapon.
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;

        return this;
    }

    #region 继承于 PlayerWeaponController

    /// <summary>
    /// 获取武器攻击动画
    /// </summary>
    /// <returns></returns>
    protected override string GetAttackAnimation()
    {
        string animationPath = string.Empty;

        // Any AttackIndex above 1 is written back to 1 on the animator, so a combo that has
        // counted to 2 restarts at the single Attack state.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex)
        {
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }

        // An index of 0 or below matches no case and yields an empty path.
        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
        {
            case 1: animationPath = "Base Layer.WeaponAnimation.BadLuckMachete.Attack"; break;
        }

        return animationPath;
    }

    /// <summary>
    /// 创建武器装备特效
    /// </summary>
    /// <param name="attackIndex">攻击连击序号</param>
    /// <param name="effectIndex">特效序号</param>
    /// <param name="playerWearItemController">当前使用装备物件的控制类接口基类</param>
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, IPlayerWearItemController playerWearItemController = null)
    {
        string effectPrefabPath = string.Empty;
        int openColliderFrame = 0;
        int closedColliderFrame = 0;
        float cameraShakeTime = 0f;
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;
        float attackBeAddForce = 0;
        Quaternion effectRotation = Quaternion.identity;

        // Effect index 1 is the weapon's own visual, attached to the spawned weapon model and
        // ended early; every other index goes through the attack table and the damage path below.
        switch (effectIndex)
        {
            case 1:
                effectPrefabPath = LoadResourcesPrefabsPath + "BadLuckMachete/Effect_Weapon";
                ToolExpand.CreateEffect(PrefabPath: effectPrefabPath, ownerController: ownerPlayerController, Vector3.negativeInfinity, Quaternion.identity, effectController =>
                {
                    if (currentCreateWeapon)
                    {
                        effectController.transform.SetParent(currentCreateWeapon);
                        effectController.transform.localPosition = Vector3.zero;
                        effectController.transform.localRotation = Quaternion.identity;
                    }

                    return;
                });
                return;

            default:
                switch (attackIndex)
                {
                    case 1:
                        // The facing picks the prefab: right.x above 0 selects _Right, and 0 or
                        // below selects _Left.
                        effectPrefabPath = LoadResourcesPrefabsPath + "BadLuckMachete/Effect_Attack" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                        openColliderFrame = 0;
                        closedColliderFrame = 10;
                        cameraShakeTime = 0.15f;
                        cameraShakeStrength = Vector3.one * 5f;
                        attackBeAddForce = 0;
                        break;
                }

                break;
        }

        // Attack indexes other than 1 leave the path empty and stop here, so neither the damage
        // effect nor the self-hurt happens.
        if (string.IsNullOrEmpty(effectPrefabPath))
        {
            return;
        }

        float attackPower = PlayerWearItemData.ItemHurtValue;
        float attackPowerStrengthenPercentage = 0;
        float critProbability = PlayerWearItemData.ItemCritProbability;
        if (ownerPlayerController)
        {
            attackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }
        // The bonus is a fraction of the base: ItemHurtValue 20 with a total strengthen of 0.5
        // gives 20 + 20 × 0.5 = 30.
        attackPower += (attackPower * attackPowerStrengthenPercentage);
        float weaponAttackSpeedMultiple = WeaponAttackSpeedMultiple;
        if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0f)
        {
            weaponAttackSpeedMultiple *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
        }
        // Faster attacks shorten the hit window. At a combined multiple of 1.25 the closing frame
        // 10 becomes 10 / 1.25 = 8, and the opening frame 0 stays 0. The next line turns any
        // result below 1 into 0.
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / weaponAttackSpeedMultiple);
        openColliderFrame = (openColliderFrame < 1) ? 0 : openColliderFrame;
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / weaponAttackSpeedMultiple);

        ToolExpand.CreateEffect(PrefabPath: effectPrefabPath, ownerController: ownerPlayerController, Vector3.negativeInfinity, effectRotation, effectController =>
        {
            currentWeaponEffect = effectController;
            // Parenting to the player makes the slash follow the body; the Vector2 cast drops z,
            // so the effect sits at the player's origin at z 0.
            effectController.transform.SetParent(ownerPlayerController.transform);
            effectController.transform.position = (Vector2)ownerPlayerController.transform.position;
            effectController.transform.rotation = effectRotation;
            effectController.transform.localScale = Vector3.one;
            effectController.SetAttackBeAddForce(attackBeAddForce);
            effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "BadLuckMachete/Effect_Hit");
            effectController.SetHurtValue(attackPower);
            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
            // Crit is rolled once per spawned effect, using the item's chance plus the owner's
            // total.
            effectController.SetIsCrit(RandomProbability(critProbability));
            effectController.SetHitDizzyTime(defaultHitDizzyTime);
            // The opening entry enables the collider with the weapon's push force and camera
            // shake; the closing entry disables it and cancels the push.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                { openColliderFrame, () => { effectController.OpenClosedCollider(true, true, new Vector3(weaponAttackForceX, weaponAttackForceY), cameraShakeTime, cameraShakeStrength); } },
                { closedColliderFrame, () => { effectController.OpenClosedCollider(false, true); CancelWeaponAttackForce(); } },
            });

            return;
        });

        // Each damaging swing gives the wielder a hurt value drawn from 0 to 25 unless they are
        // dead or currently immune; it has no knockback and no hurt animation, and it is directed
        // opposite the facing.
        if (ownerPlayerController && (ownerPlayerController.IsDeath == false) && (ownerPlayerController.IsNotBeHurt == false))
        {
            ownerPlayerController.BeHurt(new CharacterHurtData()
            {
                BeHurter = ownerPlayerController,
                HurtValue = UnityEngine.Random.Range(0f, 25f),
                IsBeAttackForce = false,
                BeAttackDirection = -ownerPlayerController.BodyDirection.right,
                BeAttackForce = Vector3.zero,
                IsCrit = false,
                IsPlayBeHurtAnimation = false,
            });
        }
    }

    /// <summary>
    /// 创建武器装备声效
    /// </summary>
    /// <param name="attackIndex">攻击连击序号</param>
    /// <param name="soundIndex">声效序号</param>
    /// <param name="playerWearItemController">当前使用装备物件的控制类接口基类</param>
    public override void CreateWearItemSound(int attackIndex, int soundIndex, IPlayerWearItemController playerWearItemController = null)
    {
        if (!ownerPlayerController)
        {
            return;
        }

        string soundPrefabPath = string.Empty;

        switch (attackIndex)
        {
            case 1: soundPrefabPath = SoundResourcesPrefabsPath + "BadLuckMachete/Attack"; break;
        }

        if (!string.IsNullOrEmpty(soundPrefabPath))
        {
            // The swing sound is scheduled at frame 11.
            int soundFrame = 11;
            CreateWeaponAttackSound(soundPrefabPath, soundFrame);
        }
    }

    #endregion
}
