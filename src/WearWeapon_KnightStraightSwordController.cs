/*
 * Drives a two-step melee sword combo and gives a movement speed bonus while the sword is worn.
 * CreateWearItemEffect picks a prefab that depends on facing and a collider window for each step,
 * and shrinks the window by attack speed. It then spawns an effect at the player whose timed
 * events open and close its hit collider. InstallPlayerWearItem adds 4 to the owner's
 * AdditionalSpeed and UninstallPlayerWearItem subtracts 4, each raising a speed event, so the two
 * calls must stay paired for the bonus to cancel out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;

/// <summary>
/// 骑士直剑
/// </summary>
public class WearWeapon_KnightStraightSwordController : PlayerWeaponController {

    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.近战;
        weaponPrefabPath = LoadResourcesPrefabsPath + "KnightStraightSword/KnightStraightSword";
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        AttackRangeX = 3f;
        maxAttackIndex = 2;
        PlayerWearItemData = playerWearItemData;
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;

        return this;
    }


    protected override string GetAttackAnimation() {
        string animationName = string.Empty;
        // An AttackIndex above 2 wraps to 1, so AttackA and AttackB alternate; an index of 0 or
        // below returns an empty name.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex) {
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }
        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex")) {
            case 1:
                animationName = "Base Layer.WeaponAnimation.KnightStraightSword.AttackA";
                break;
            case 2:
                animationName = "Base Layer.WeaponAnimation.KnightStraightSword.AttackB";
                break;
        }
        return animationName;
    }


    public override void CreateWearItemEffect(int attackIndex, int effectIndex, IPlayerWearItemController playerWearItemController = null)
    {
        string effectPrefabPath = string.Empty;
        int openColliderFrame = 0;
        int closedColliderFrame = 0;
        float cameraShakeTime = 0f;
        float attackBeAddForce = 0f;
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;
        Quaternion quaternion = Quaternion.identity;

        switch (attackIndex)
        {
            case 1:
                // The suffix follows the facing: a positive right.x selects _Right, and zero or a
                // negative value selects _Left.
                effectPrefabPath = LoadResourcesPrefabsPath + "KnightStraightSword/Effect_AttackA" + (
                    ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left"
                );
                // Step 1 hits between event keys 5 and 16 and step 2 between 7 and 20, before
                // attack-speed scaling.
                openColliderFrame = 5;
                closedColliderFrame = 16;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                break;
            case 2:
                effectPrefabPath = LoadResourcesPrefabsPath + "KnightStraightSword/Effect_AttackB" + (
                    ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left"
                );
                openColliderFrame = 7;
                closedColliderFrame = 20;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                break;
        }

        if (string.IsNullOrEmpty(effectPrefabPath))
        {
            return;
        }

        float attackPower = PlayerWearItemData.ItemHurtValue;
        float attackPowerStrengthenPercentage = 0f;
        float critProbability = PlayerWearItemData.ItemCritProbability;
        #region 是否有攻击力强化
        if (ownerPlayerController)
        {
            attackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }
        attackPower += attackPower * attackPowerStrengthenPercentage;
        #endregion

        #region 计算攻击速度
        float attackSpeedMultiple = WeaponAttackSpeedMultiple;
        if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0)
        {
            attackSpeedMultiple *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
        }
        #endregion

        #region 计算攻击关联各数值
        // With a combined multiple of 1.25, step 1 opens at RoundToInt(4) = 4 and closes at
        // RoundToInt(12.8) = 13. Any open key below 1 is set to 0.
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / attackSpeedMultiple);
        openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
        // The two keys share one dictionary initializer, which throws if they round to the same
        // value, so they must stay distinct.
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / attackSpeedMultiple);
        #endregion


        ToolExpand.CreateEffect(effectPrefabPath, ownerPlayerController, Vector3.negativeInfinity, quaternion, (EffectController effectController) =>
        {
            currentWeaponEffect = effectController;

            #region EffectController
            effectController.transform.SetParent(ownerPlayerController.transform);
            // Placed at the player's world position with z set to 0 by the Vector2 cast, and kept
            // as a child so it follows the player.
            effectController.transform.position = (Vector2)ownerPlayerController.transform.position;
            effectController.transform.rotation = quaternion;
            effectController.transform.localScale = Vector3.one;
            effectController.SetAttackBeAddForce(attackBeAddForce);
            effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "KnightStraightSword/Effect_Hit");
            effectController.SetHurtValue(attackPower);
            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
            effectController.SetIsCrit(RandomProbability(critProbability));
            effectController.SetHitDizzyTime(defaultHitDizzyTime);
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>() {
                { openColliderFrame, delegate{
                    // Opening passes the weapon attack force and camera shake; closing turns the
                    // collider off and cancels that force.
                    effectController.OpenClosedCollider(true, true, new Vector3(weaponAttackForceX, weaponAttackForceY), cameraShakeTime, cameraShakeStrength, true);
                }},
                { closedColliderFrame, delegate{
                    effectController.OpenClosedCollider(false, true, default, 0f, default, true);
                    CancelWeaponAttackForce();
                }}
            });
            #endregion

        }, false, true, null, true, true);

    }


    public override void InstallPlayerWearItem(PlayerController ownerController, bool isShow, float CDTime = 0f, float effectiveUsingTime = 0f, Transform iconPanel = null) {
        base.InstallPlayerWearItem(ownerController, isShow, CDTime, effectiveUsingTime, iconPanel);
        // Checked after the base call, so the bonus is added only when an owner is set at this
        // point. The event then tells listeners that the speed went up.
        if (ownerPlayerController) {
            ownerPlayerController.AdditionalSpeed = ownerPlayerController.AdditionalSpeed + 4f;
            BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.玩家移动速度增加, ownerPlayerController);
        }
    }


    public override void UninstallPlayerWearItem(int wearItemIndex, IPlayerWearItemController playerWearItemController = null)
    {
        base.UninstallPlayerWearItem(wearItemIndex, playerWearItemController);
        if (ownerPlayerController)
        {
            // Undoes the +4 from InstallPlayerWearItem; an uninstall without a matching install
            // leaves the speed 4 lower.
            ownerPlayerController.AdditionalSpeed = ownerPlayerController.AdditionalSpeed - 4f;
            BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.玩家移动速度减少, ownerPlayerController);
        }
    }


    public override void CreateWearItemSound(int attackIndex, int soundIndex, IPlayerWearItemController playerWearItemController = null) {
        if (!ownerPlayerController) {
            return;
        }
        string soundPrefabPath = string.Empty;
        int soundFrameIndex = 0;
        // Both steps schedule their sound at frame 1; any other index plays nothing.
        switch (attackIndex)
        {
            case 1:
                soundPrefabPath = SoundResourcesPrefabsPath + "KnightStraightSword/AttackA";
                soundFrameIndex = 1;
                break;
            case 2:
                soundPrefabPath = SoundResourcesPrefabsPath + "KnightStraightSword/AttackB";
                soundFrameIndex = 1;
                break;
        }
        if (!string.IsNullOrEmpty(soundPrefabPath)) {
            CreateWeaponAttackSound(soundPrefabPath, soundFrameIndex);
        }
    }


}
