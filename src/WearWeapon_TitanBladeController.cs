/*
 * Defines a right-handed melee blade with a three-step combo, A, B and C, that loops back to A.
 * Equipping it adds a flat 0.3 to the owner's AdditionalAttackPowerStrengthenPercentage, and
 * unequipping it subtracts the same amount, so the two calls must come in pairs. Each swing spawns
 * a slash effect that faces the player's side. The effect carries damage and a crit result rolled
 * once per swing, and its hit collider opens and closes on frames scaled by attack speed. Each
 * step has its own sound clip and start frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 泰坦之刃控制器
/// </summary>
public class WearWeapon_TitanBladeController : PlayerWeaponController
{
    #region 装备此武器物品时默认调用的方法
    public override ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.近战;
        weaponPrefabPath = LoadResourcesPrefabsPath + "TitanBlade/TitanBlade";
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        AttackRangeX = 3f;
        // Caps the combo at three steps; GetAttackAnimation wraps any higher AttackIndex back to
        // 1.
        maxAttackIndex = 3;

        PlayerWearItemData = playerWearItemData;

        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;

        return this;
    }
    #endregion

    #region 获取攻击状态机状态器名
    /// <summary>
    /// 获取攻击状态机状态器名
    /// </summary>
    /// <returns></returns>
    protected override string GetAttackAnimation()
    {
        string animationStateName = string.Empty;
        // Because the reset is written into the animator, AttackIndex 4 becomes 1 and plays
        // AttackA. A value of 0 or less matches no case and returns an empty string.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex)
        {
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }
        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
        {
            case 1:
                animationStateName = "Base Layer.WeaponAnimation.TitanBlade.AttackA";
                break;
            case 2:
                animationStateName = "Base Layer.WeaponAnimation.TitanBlade.AttackB";
                break;
            case 3:
                animationStateName = "Base Layer.WeaponAnimation.TitanBlade.AttackC";
                break;
        }
        return animationStateName;
    }
    #endregion

    #region 创建武器效果
    // 创建武器效果
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        string attackEffectPrefabPath = string.Empty;
        int openColliderFrame = 0;
        int closedColliderFrame = 0;
        float cameraShakeTime = 0;
        float attackBeAddForce = 0;
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;
        // The same rotation is used when spawning the effect and again after parenting, so the
        // slash keeps an identity world rotation.
        Quaternion effectQuaternion = Quaternion.identity;
        

        // 普通攻击
        switch (attackIndex)
        {
            case 1:
                attackEffectPrefabPath = LoadResourcesPrefabsPath + "TitanBlade/Effect_AttackA" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");

                openColliderFrame = 4;
                closedColliderFrame = 11;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5;
                attackBeAddForce = 0f;

                break;
            case 2:
                attackEffectPrefabPath = LoadResourcesPrefabsPath + "TitanBlade/Effect_AttackB" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");

                openColliderFrame = 3;
                closedColliderFrame = 11;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5;
                attackBeAddForce = 0f;

                break;
            case 3:
                attackEffectPrefabPath = LoadResourcesPrefabsPath + "TitanBlade/Effect_AttackC" + (ownerPlayerController.BodyDirection.right.x > 0 ? "_Right" : "_Left");

                openColliderFrame = 2;
                // The third step keeps its collider open longest, from frame 2 to 15 before
                // scaling. At attack speed 1.5 that becomes frames 1 to 10.
                closedColliderFrame = 15;
                cameraShakeTime = 0.15f;
                // The finishing step shakes the camera twice as hard as the first two.
                cameraShakeStrength = Vector3.one * 10;
                attackBeAddForce = 0f;

                break;
        }
        // 如果为空
        if (string.IsNullOrEmpty(attackEffectPrefabPath))
        {
            return;
        }
        // 伤害
        float attackPower = PlayerWearItemData.ItemHurtValue;
        float attackPowerStrengthenPercentage = 0;
        float critProbability = PlayerWearItemData.ItemCritProbability;    // 物品暴击概率
        if (ownerPlayerController)
        {
            attackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }
        // Damage is base × (1 + strengthen): ItemHurtValue 20 with a 0.3 total bonus gives 26.
        attackPower += attackPower * attackPowerStrengthenPercentage;
        // 计算攻击速度，设置创建特效时间
        float attackSpeed = WeaponAttackSpeedMultiple;
        // A character multiplier of zero or less is ignored, so only the weapon's own speed
        // multiple applies.
        if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0)
        {
            attackSpeed *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
        }
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / attackSpeed);
        // Any result below 1 is clamped to 0 so the open event never sits on a negative frame.
        openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / attackSpeed);
        // 创建特效
        ToolExpand.CreateEffect(attackEffectPrefabPath, ownerPlayerController, Vector3.negativeInfinity, effectQuaternion, (EffectController effectController) =>
        {
            currentWeaponEffect = effectController;
            effectController.transform.SetParent(ownerPlayerController.transform);
            // Instead of zeroing the local offset, the effect is moved to the player's world x and
            // y. The Vector2 cast sets z to 0.
            effectController.transform.position = (Vector2)ownerPlayerController.transform.position;
            effectController.transform.rotation = effectQuaternion;
            effectController.transform.localScale = Vector3.one;
            // 设置
            effectController.SetAttackBeAddForce(attackBeAddForce);
            effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "TitanBlade/Effect_Hit");
            effectController.SetHurtValue(attackPower);
            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
            // Crit is rolled once, so every target hit by this swing shares the result.
            effectController.SetIsCrit(ToolExpand.RandomProbability(critProbability));
            effectController.SetHitDizzyTime(defaultHitDizzyTime);
            // 设置打开和关闭触发器帧数
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
            {
                { openColliderFrame, () =>
                    {
                        effectController.OpenClosedCollider(true, true, new Vector3(weaponAttackForceX, weaponAttackForceY), cameraShakeTime, cameraShakeStrength, true);
                    }},
                { closedColliderFrame, () =>
                    {
                        effectController.OpenClosedCollider(false, true, new Vector3(0, 0, 0), 0, new Vector3(0, 0, 0), true);
                        // Closing cancels the weapon attack force that was applied when the
                        // collider opened.
                        CancelWeaponAttackForce();
                    }},
            });
        }, followOwnerDisappear: false);
    }
    #endregion

    #region 安装物品
    /// <summary>
    /// The bonus is added only when ownerPlayerController is non-null after the base installation
    /// has run.
    /// </summary>
    public override void InstallPlayerWearItem(PlayerController ownerController, bool isShow, float CDTime = 0, float effectiveUsingTime = 0, Transform iconPanel = null)
    {
        base.InstallPlayerWearItem(ownerController, isShow, CDTime, effectiveUsingTime, iconPanel);

        if (ownerPlayerController)
        {
            // 攻击力
            ownerPlayerController.AdditionalAttackPowerStrengthenPercentage += 0.3f;
        }
    }

    /// <summary>
    /// 卸载物品
    /// </summary>
    /// <param name="wearItemIndex">佩戴物品序号</param>
    public override void UninstallPlayerWearItem(int wearItemIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        // Subtracts exactly what installation added, so repeated equip and unequip leave the
        // owner's percentage where it started. This holds only if an owner was present both times.
        base.UninstallPlayerWearItem(wearItemIndex, playerWearItemController);

        if (ownerPlayerController)
        {
            // 攻击力
            ownerPlayerController.AdditionalAttackPowerStrengthenPercentage -= 0.3f;
        }
    }
    #endregion

    #region 创建武器物品音效
    /// <summary>
    /// Unlike the spear, every soundIndex is accepted. Each step gets its own clip, starting at
    /// frame 5, 15 or 18, and any other attackIndex plays nothing.
    /// </summary>
    public override void CreateWearItemSound(int attackIndex, int soundIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        if (!ownerPlayerController)
        {
            return;
        }

        string soundResourcesPath = string.Empty;
        int createSoundFrame = 0;
        switch (attackIndex)
        {
            case 1:
                soundResourcesPath = SoundResourcesPrefabsPath + "TitanBlade/AttackA";

                createSoundFrame = 5;
                break;
            case 2:
                soundResourcesPath = SoundResourcesPrefabsPath + "TitanBlade/AttackB";

                createSoundFrame = 15;
                break;
            case 3:
                soundResourcesPath = SoundResourcesPrefabsPath + "TitanBlade/AttackC";

                createSoundFrame = 18;
                break;
        }
        if (!string.IsNullOrEmpty(soundResourcesPath))
        {
            CreateWeaponAttackSound(soundResourcesPath, createSoundFrame);
        }
    }
    #endregion
}
