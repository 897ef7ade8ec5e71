/*
 * Sets up a left-hand melee sword with one attack and with stat changes that last while it is
 * worn. Installing adds 2 to the owner's attack power percentage and 5 to its speed, raises the
 * speed-increase event and starts listening for character-hurt events. Uninstalling subtracts the
 * same amounts, raises the decrease event and removes the listener. Any hurt event for the living
 * owner kills the owner at once. The attack opens its collider at frame 2 and closes it at frame
 * 11, both divided by the attack speed multiple.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 符文骑士剑控制器
/// </summary>
public class WearWeapon_RuneKnightSwordController : PlayerWeaponController
{
    public override ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null) {
        WeaponType = WeaponTypeEnum.近战;
        weaponPrefabPath = LoadResourcesPrefabsPath + "RuneKnightSword/RuneKnightSword";
        WeaponAttackHandAttribute = WeaponAttackHandEnum.左手;
        weaponPrefabCreateName = "Bow";
        needRebindAnimator = true;
        AttackRangeX = 3f;
        maxAttackIndex = 1;

        PlayerWearItemData = playerWearItemData;
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        return this;
    }

    protected override string GetAttackAnimation() {
        string animationName = string.Empty;
        // The combo has one step: any AttackIndex above 1 is reset to 1, and 0 or below gives an
        // empty name.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex) {
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }
        int attackIndex = ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex");
        if (attackIndex == 1) {
            animationName = "Base Layer.WeaponAnimation.RuneKnightSword.Attack";
        }
        return animationName;
    }

    public override void CreateWearItemEffect(int attackIndex, int effectIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null) {
        string effectPrefabPath = string.Empty;
        int openColliderFrame = 0, closedColliderFrame = 0;
        float cameraShakeTime = 0;
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;
        float attackBeAddForce = 0f;
        Quaternion effectQuaternion = Quaternion.identity;
        // Only attack 1 sets a path; other indices return before any damage is computed.
        if (attackIndex == 1) {
            // The prefab is chosen by facing, while the rotation stays identity.
            effectPrefabPath = LoadResourcesPrefabsPath + "RuneKnightSword/Effect_Attack" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
            openColliderFrame = 2;
            closedColliderFrame = 11;
            cameraShakeTime = 0.15f;
            cameraShakeStrength = Vector3.one * 5;
            attackBeAddForce = 0;
        }
        if (string.IsNullOrEmpty(effectPrefabPath)) {
            return;
        }
        float attackPower = PlayerWearItemData.ItemHurtValue;
        float attackPowerStrengthenPercentage = 0f;
        float critProbability = PlayerWearItemData.ItemCritProbability;
        if (ownerPlayerController) {
            attackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }
        attackPower += attackPower * attackPowerStrengthenPercentage;
        float attackSpeedMultiple = WeaponAttackSpeedMultiple;
        if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0)
            attackSpeedMultiple *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
        // With a total multiple of 1.25, frame 2 stays RoundToInt(1.6) = 2 and frame 11 becomes 9.
        // With a multiple of 4, frame 2 becomes RoundToInt(0.5) = 0.
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / attackSpeedMultiple);
        // The closing frame is not clamped. If both frames round to the same value, the dictionary
        // initializer throws on the duplicate key.
        openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / attackSpeedMultiple);

        ToolExpand.CreateEffect(effectPrefabPath, ownerPlayerController, Vector3.negativeInfinity, effectQuaternion, delegate (EffectController effectController) {
            currentWeaponEffect = effectController;
            effectController.transform.SetParent(ownerPlayerController.transform);
            effectController.transform.position = (Vector2)ownerPlayerController.transform.position;
            effectController.transform.rotation = effectQuaternion;
            effectController.transform.localScale = Vector3.one;
            effectController.SetAttackBeAddForce(attackBeAddForce);
            effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "RuneKnightSword/Effect_Hit");
            effectController.SetHurtValue(attackPower);
            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
            effectController.SetIsCrit(ToolExpand.RandomProbability(critProbability));
            effectController.SetHitDizzyTime(defaultHitDizzyTime);
            // The opening event applies the weapon attack force and the camera shake; the closing
            // event disables the collider and cancels that force.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>() {
                    {openColliderFrame, delegate { effectController.OpenClosedCollider(true, true, new Vector3(weaponAttackForceX, weaponAttackForceY), cameraShakeTime, cameraShakeStrength); } },
                    {closedColliderFrame, delegate { effectController.OpenClosedCollider(false); CancelWeaponAttackForce(); } }
                });
        });
    }

    public override void InstallPlayerWearItem(PlayerController ownerController, bool isShow, float CDTime = 0f, float effectiveUsingTime = 0f, Transform iconPanel = null) {
        // The bonuses are applied after the base install, and only if an owner is set by then.
        base.InstallPlayerWearItem(ownerController, isShow, CDTime, effectiveUsingTime, iconPanel);
        if (ownerPlayerController) {
            ownerPlayerController.AdditionalAttackPowerStrengthenPercentage += 2f;
            ownerPlayerController.AdditionalSpeed += 5f;
            // The event is raised after AdditionalSpeed changes, so listeners read the new value.
            BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.玩家移动速度增加, ownerPlayerController);
        }
        // The listener is registered whether or not an owner is present.
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener<CharacterController>(EventEnum.角色受伤, PlayerBeHurtDead);
    }

    public override void UninstallPlayerWearItem(int wearItemIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null) {
        // The same 2 and 5 are subtracted as install added, so install and uninstall must be
        // called in pairs to restore the owner's values.
        base.UninstallPlayerWearItem(wearItemIndex, playerWearItemController);
        if (ownerPlayerController) {
            ownerPlayerController.AdditionalAttackPowerStrengthenPercentage -= 2f;
            ownerPlayerController.AdditionalSpeed -= 5f;
            BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.玩家移动速度减少, ownerPlayerController);
        }
        BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener<CharacterController>(EventEnum.角色受伤, PlayerBeHurtDead);
    }

    /// <summary>
    /// Missing characters, other characters and an already dead owner are ignored. Otherwise the
    /// owner dies, so any hurt event taken while this sword is worn is fatal.
    /// </summary>
    private void PlayerBeHurtDead(CharacterController characterController) {
        if (!characterController || !characterController.Equals(ownerPlayerController) || characterController.IsDeath) {
            return;
        }
        ownerPlayerController.Dead();
    }

    public override void CreateWearItemSound(int attackIndex, int soundIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null) {
        if (!ownerPlayerController) {
            return;
        }
        string soundPrefabPath = string.Empty;
        int delayPlayFrame = 0;
        // Only attack 1 has a sound, played 6 frames late; soundIndex is not read.
        if (attackIndex == 1) {
            soundPrefabPath = SoundResourcesPrefabsPath + "RuneKnightSword/Attack";
            delayPlayFrame = 6;
        }
        if (!string.IsNullOrEmpty(soundPrefabPath)) {
            CreateWeaponAttackSound(soundPrefabPath, delayPlayFrame);
        }
    }
}
