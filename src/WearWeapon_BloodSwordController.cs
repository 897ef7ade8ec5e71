/*
 * Drives a right-handed three-hit sword combo that also changes the wearer's stats while equipped.
 * GetAttackAnimation wraps the animator's AttackIndex into the range 1 to 3 and maps it to
 * AttackA, B or C. CreateWearItemEffect and CreateWearItemSound use the same index to pick the
 * slash prefab, collider frames, shake and sound frame. Installing adds 0.5 to the owner's attack
 * strengthen bonus and 1 to its be-hurt percentage, and uninstalling subtracts the same amounts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using static ToolExpand;

/// <summary>
/// 血色之剑装备操作控制类
/// </summary>
public class WearWeapon_BloodSwordController : PlayerWeaponController
{
    /// <summary>
    /// 玩家装备物品 - 初始化（武器类各属性初始化操作）
    /// （此方法需要自动调用）
    /// </summary>
    /// <param name="playerWearItemData"></param>
    /// <returns></returns>
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.近战;
        weaponPrefabPath = LoadResourcesPrefabsPath + "BloodSword/BloodSword";
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        AttackRangeX = 3;
        // Combo length 3, used by GetAttackAnimation's wrap.
        maxAttackIndex = 3;
        PlayerWearItemData = playerWearItemData;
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

        // An index of 4 or more is written back to 1 on the animator, so the sequence runs A, B,
        // C, A.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex)
        {
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }

        // Index 0 or below returns an empty path.
        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
        {
            case 1: animationPath = "Base Layer.WeaponAnimation.BloodSword.AttackA"; break;
            case 2: animationPath = "Base Layer.WeaponAnimation.BloodSword.AttackB"; break;
            case 3: animationPath = "Base Layer.WeaponAnimation.BloodSword.AttackC"; break;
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

        // Any index outside 1 to 3 leaves the path empty and nothing is spawned.
        switch (attackIndex)
        {
            case 1:
                // The facing picks the variant: right.x above 0 selects _Right, and 0 or below
                // selects _Left.
                effectPrefabPath = LoadResourcesPrefabsPath + "BloodSword/Effect_AttackA" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                openColliderFrame = 0;
                closedColliderFrame = 7;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5;
                attackBeAddForce = 0f;
                break;

            case 2:
                effectPrefabPath = LoadResourcesPrefabsPath + "BloodSword/Effect_AttackB" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");
                openColliderFrame = 0;
                closedColliderFrame = 7;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5;
                attackBeAddForce = 0f;
                break;

            case 3:
                effectPrefabPath = LoadResourcesPrefabsPath + "BloodSword/Effect_AttackC";
                // The finisher uses one prefab turned by the body direction's rotation instead of
                // left and right prefabs. It opens at frame 2, closes at frame 12, and shakes
                // twice as hard.
                openColliderFrame = 2;
                closedColliderFrame = 12;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 10;
                attackBeAddForce = 0f;
                effectRotation = ownerPlayerController.BodyDirection.rotation;
                break;
        }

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
        // For example, ItemHurtValue 10 with a 0.5 bonus, such as this sword's own install bonus,
        // yields 15.
        attackPower += (attackPower * attackPowerStrengthenPercentage);
        // The character multiple counts only when it is positive; zero or negative leaves the
        // weapon's own multiple.
        float weaponAttackSpeedMultiple = WeaponAttackSpeedMultiple;
        if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0f)
        {
            weaponAttackSpeedMultiple *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
        }
        // For the finisher at a combined multiple of 2, the opening becomes 2 / 2 = 1 and the
        // closing 12 / 2 = 6. At a multiple of 5 the opening becomes 0.4, which rounds to 0, so it
        // opens at frame 0.
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / weaponAttackSpeedMultiple);
        openColliderFrame = (openColliderFrame < 1) ? 0 : openColliderFrame;
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / weaponAttackSpeedMultiple);

        ToolExpand.CreateEffect(PrefabPath: effectPrefabPath, ownerController: ownerPlayerController, Vector3.negativeInfinity, effectRotation, effectController =>
        {
            currentWeaponEffect = effectController;
            // Parenting makes the slash follow the player; the Vector2 cast puts it at z 0.
            effectController.transform.SetParent(ownerPlayerController.transform);
            effectController.transform.position = (Vector2)ownerPlayerController.transform.position;
            // The rotation is applied again after parenting; only the finisher uses a non-identity
            // rotation.
            effectController.transform.rotation = effectRotation;
            effectController.transform.localScale = Vector3.one;
            effectController.SetAttackBeAddForce(attackBeAddForce);
            effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "BloodSword/Effect_Hit");
            effectController.SetHurtValue(attackPower);
            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
            effectController.SetIsCrit(RandomProbability(critProbability));
            effectController.SetHitDizzyTime(defaultHitDizzyTime);
            // The opening entry passes the weapon push force and the chosen shake; the closing
            // entry disables the collider and cancels the push.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                { openColliderFrame, () => { effectController.OpenClosedCollider(true, true, new Vector3(weaponAttackForceX, weaponAttackForceY), cameraShakeTime, cameraShakeStrength); } },
                { closedColliderFrame, () => { effectController.OpenClosedCollider(false, true); CancelWeaponAttackForce(); } },
            });

            return;
        });
    }

    /// <summary>
    /// 安装玩家装备物品（Player使用该物品）
    /// </summary>
    /// <param name="ownerController"></param>
    /// <param name="isShow"></param>
    /// <param name="CDTime"></param>
    /// <param name="effectiveUsingTime"></param>
    /// <param name="iconPanel"></param>
    public override void InstallPlayerWearItem(PlayerController ownerController, bool isShow, float CDTime = 0, float effectiveUsingTime = 0, Transform iconPanel = null)
    {
        // The base call runs first, and the bonuses are applied only if an owner is set after it.
        base.InstallPlayerWearItem(ownerController, isShow, CDTime, effectiveUsingTime, iconPanel);

        // 增加玩家攻击力加成、增加玩家受到物理攻击的伤害倍率
        if (ownerPlayerController)
        {
            // More damage dealt and more damage taken come together, as one trade-off while the
            // sword is worn.
            ownerPlayerController.AdditionalAttackPowerStrengthenPercentage += 0.5f;
            ownerPlayerController.AdditionalBeHurtValuePercentage += 1;
        }
    }

    /// <summary>
    /// 卸下玩家装备物品（Player停止使用该物品）
    /// </summary>
    /// <param name="wearItemIndex"></param>
    /// <param name="playerWearItemController">使用该装备物件的控制类接口基类</param>
    public override void UninstallPlayerWearItem(int wearItemIndex, IPlayerWearItemController playerWearItemController = null)
    {
        base.UninstallPlayerWearItem(wearItemIndex, playerWearItemController);

        // 还原玩家攻击力加成、还原玩家受到物理攻击的伤害倍率
        if (ownerPlayerController)
        {
            // These amounts must mirror the install amounts exactly; any mismatch makes repeated
            // equip and unequip drift the owner's totals.
            ownerPlayerController.AdditionalAttackPowerStrengthenPercentage -= 0.5f;
            ownerPlayerController.AdditionalBeHurtValuePercentage -= 1;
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
        int soundFrame = 0;

        // Sound frames 6, 10 and 11 belong to AttackA, B and C; other indexes play nothing.
        switch (attackIndex)
        {
            case 1:
                soundPrefabPath = SoundResourcesPrefabsPath + "BloodSword/AttackA";
                soundFrame = 6;
                break;

            case 2:
                soundPrefabPath = SoundResourcesPrefabsPath + "BloodSword/AttackB";
                soundFrame = 10;
                break;

            case 3:
                soundPrefabPath = SoundResourcesPrefabsPath + "BloodSword/AttackC";
                soundFrame = 11;
                break;
        }

        if (!string.IsNullOrEmpty(soundPrefabPath))
        {
            CreateWeaponAttackSound(soundPrefabPath, soundFrame);
        }
    }

    #endregion
}
