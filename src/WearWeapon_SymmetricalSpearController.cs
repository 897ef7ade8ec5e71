/*
 * Configures a right-handed melee weapon with a three-step combo whose equipping raises the
 * owner's movement speed. GetAttackAnimation wraps AttackIndex past 3 back to 1 and maps it to a
 * state path. CreateWearItemEffect picks the step's prefab, collider frames and shake, computes
 * damage and crit, scales the frames by attack speed, and spawns an effect with frame-keyed
 * collider actions. InstallPlayerWearItem adds 4 to AdditionalSpeed and UninstallPlayerWearItem
 * removes it, each announcing the change through EventCenterManage. Step 3 triggers its own sound
 * from the effect method, and CreateWearItemSound only honours that sound for a soundIndex above
 * 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;
using DG.Tweening;

public class WearWeapon_SymmetricalSpearController : PlayerWeaponController
{
    #region 父类重写

    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        #region 武器佩戴属性

        WeaponType = WeaponTypeEnum.近战;

        weaponPrefabPath = LoadResourcesPrefabsPath + "SymmetricalSpear/SymmetricalSpear";

        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;

        // Combo length; only steps 1 to 3 have animation, effect and sound cases.
        maxAttackIndex = 3;

        AttackRangeX = 3f;

        #endregion

        #region 武器配置属性

        PlayerWearItemData = playerWearItemData;

        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;

        #endregion
        return this;
    }
    protected override string GetAttackAnimation()
    {
        string attackAnimationName = string.Empty;
        // This rewrites the shared animator parameter: an AttackIndex of 4 is reset to 1, so
        // AttackA is returned. Zero or negative indices return an empty string.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex)
        {
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }

        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
        {
            case 1:
                attackAnimationName = "Base Layer.WeaponAnimation.SymmetricalSpear.AttackA";
                break;
            case 2:
                attackAnimationName = "Base Layer.WeaponAnimation.SymmetricalSpear.AttackB";
                break;
            case 3:
                attackAnimationName = "Base Layer.WeaponAnimation.SymmetricalSpear.AttackC";
                break;
            default:
                break;
        }
        return attackAnimationName;
    }
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, IPlayerWearItemController playerWearItemController = null)
    {
        string effectPrefabPath = string.Empty;
        int openColliderFrame = 0;
        int closedColliderFrame = 0;
        float cameraShakeTime = 0f;
        float attackBeAddForce = 0f;
        // Only step 2 sets this value, and it is added to the crit probability below, not to
        // damage.
        float additionalAttackPowerStrengthenPercentage = 0f;
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;

        switch (attackIndex)
        {
            case 1:
                effectPrefabPath = LoadResourcesPrefabsPath + "SymmetricalSpear/Effect_AttackA" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                openColliderFrame = 3;
                closedColliderFrame = 9;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5;
                attackBeAddForce = 0f;
                break;
            case 2:
                effectPrefabPath = LoadResourcesPrefabsPath + "SymmetricalSpear/Effect_AttackB" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                openColliderFrame = 0;
                closedColliderFrame = 20;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5;
                attackBeAddForce = 0f;
                // Step 2 adds 100 to the crit probability, on top of the item's value and the
                // owner's total.
                additionalAttackPowerStrengthenPercentage = 100;
                break;
            case 3:
                effectPrefabPath = LoadResourcesPrefabsPath + "SymmetricalSpear/Effect_AttackC" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                // Step 3 starts its sound here with soundIndex 2, which passes the soundIndex
                // guard in CreateWearItemSound. The sound is requested before the effect is
                // spawned.
                CreateWearItemSound(attackIndex, 2);
                openColliderFrame = 0;
                closedColliderFrame = 7;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 10;
                attackBeAddForce = 0f;
                break;
        }

        if (string.IsNullOrEmpty(effectPrefabPath))
        {
            return;
        }

        float attackPower = PlayerWearItemData.ItemHurtValue;
        var attackPowerStrengthenPercentage = 0f;
        // Crit probability is the item's value plus the step bonus, then the owner's total: step 2
        // with an item value of 5 starts at 105 before the owner's total is added.
        var critProbability = PlayerWearItemData.ItemCritProbability + additionalAttackPowerStrengthenPercentage;
        if (ownerPlayerController != null)
        {
            attackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }
        // Damage scales by the owner's percentage as a fraction: 10 with 0.25 gives 12.5.
        attackPower += attackPower * attackPowerStrengthenPercentage;
        var speed = WeaponAttackSpeedMultiple;
        if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0)
        {
            speed = speed * ownerPlayerController.CharacterData.AttackSpeedMultiple;
        }
        // Frames are divided by speed and rounded half to even. For step 2 at speed 1.5, close
        // frame 20 becomes 13 (from 13.33), while open frame 0 stays 0.
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / speed);
        // Open frames under 1 become 0; the close frame is left unclamped.
        openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / speed);
        CreateEffect(effectPrefabPath, ownerPlayerController, Vector3.negativeInfinity, Quaternion.identity, effectController =>
        {
            currentWeaponEffect = effectController;
            effectController.transform.SetParent(ownerPlayerController.transform);
            // A zero local position puts the effect exactly on the owner's origin, z included.
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.rotation = Quaternion.identity;
            effectController.transform.localScale = Vector3.one;

            effectController.SetAttackBeAddForce(attackBeAddForce);
            effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "SymmetricalSpear/Effect_Hit");
            effectController.SetHurtValue(attackPower);
            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
            effectController.SetIsCrit(RandomProbability(critProbability));
            effectController.SetHitDizzyTime(defaultHitDizzyTime);
            // Both keys are added by the initializer, so they must differ after scaling or it
            // throws. Step 3 at speed 10 gives 0 and 1 (from 0.7), which are still distinct.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                { openColliderFrame,()=>{
                        effectController.OpenClosedCollider(true, true, new Vector3(weaponAttackForceX, weaponAttackForceY), cameraShakeTime,cameraShakeStrength);
                    } },
                { closedColliderFrame,()=> {
                        effectController.OpenClosedCollider(false);
                        CancelWeaponAttackForce();
                    } }
            });
        });
    }
    public override void InstallPlayerWearItem(PlayerController ownerController, bool isShow, float CDTime = 0, float effectiveUsingTime = 0, Transform iconPanel = null)
    {
        base.InstallPlayerWearItem(ownerController, isShow, CDTime, effectiveUsingTime, iconPanel);
        // The speed bonus is applied only when an owner is set after the base install.
        if (ownerPlayerController)
        {
            // Adds a flat 4 to movement speed, then fires 玩家移动速度增加 with the owner so listeners can
            // react to the new value.
            ownerPlayerController.AdditionalSpeed += 4f;
            BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.玩家移动速度增加, ownerPlayerController);
        }
    }
    public override void UninstallPlayerWearItem(int wearItemIndex, IPlayerWearItemController playerWearItemController = null)
    {
        // The base uninstall runs first. The 4 is subtracted only if an owner is still set, so
        // install and uninstall balance only when both see an owner.
        base.UninstallPlayerWearItem(wearItemIndex, playerWearItemController);
        if (ownerPlayerController)
        {
            ownerPlayerController.AdditionalSpeed -= 4f;
            BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.玩家移动速度减少, ownerPlayerController);
        }
    }
    public override void CreateWearItemSound(int attackIndex, int soundIndex, IPlayerWearItemController playerWearItemController = null)
    {
        if (!ownerPlayerController)
        {
            return;
        }
        var soundPrefabPath = string.Empty;
        int timing = 0;
        switch (attackIndex)
        {
            case 1:
                soundPrefabPath = SoundResourcesPrefabsPath + "SymmetricalSpear/AttackA";
                timing = 5;
                break;
            case 2:
                soundPrefabPath = SoundResourcesPrefabsPath + "SymmetricalSpear/AttackB";
                timing = 13;
                break;
            case 3:
                // Step 3 sounds only for a soundIndex above 1, which is the value
                // CreateWearItemEffect sends. A call with 0 or 1 returns without sound.
                if (soundIndex <= 1)
                {
                    return;
                }
                soundPrefabPath = SoundResourcesPrefabsPath + "SymmetricalSpear/AttackC";
                timing = 0;
                break;
        }
        if (string.IsNullOrEmpty(soundPrefabPath))
        {
            return;
        }
        CreateWeaponAttackSound(soundPrefabPath, timing);
    }
    #endregion
}
