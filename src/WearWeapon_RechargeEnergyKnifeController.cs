/*
 * Sets up a left-hand melee knife with a two-step combo, then spawns its attack effects and
 * sounds. GetAttackAnimation wraps the animator's AttackIndex back to 1 once it passes 2, and maps
 * 1 and 2 to the AttackA and AttackB states. Attack 1 has two effects: a visual start effect
 * (index 1) and a damaging effect (index 2). Attack 2 has one damaging effect. Each damaging
 * effect gets frame events that open and then close its collider, and those frames are scaled by
 * attack speed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 佩戴武器-充能匕首
/// </summary>
public class WearWeapon_RechargeEnergyKnifeController : PlayerWeaponController
{
    public override ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null) {
        WeaponType = WeaponTypeEnum.近战;
        weaponPrefabPath = LoadResourcesPrefabsPath + "RechargeEnergyKnife/RechargeEnergyKnife";
        WeaponAttackHandAttribute = WeaponAttackHandEnum.左手;
        AttackRangeX = 3f;
        maxAttackIndex = 2;

        PlayerWearItemData = playerWearItemData;
        // Only the key-down delegate is assigned here; the held and key-up delegates are not
        // touched.
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        return this;
    }

    protected override string GetAttackAnimation() {
        string animationName = string.Empty;
        // The combo wraps on the animator itself: an AttackIndex of 3 is reset to 1 and plays
        // AttackA. Values below 1 match no case and give an empty name.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex) {
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }
        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex")) {
            case 1:
                animationName = "Base Layer.WeaponAnimation.RechargeEnergyKnife.AttackA";
                break;
            case 2:
                animationName = "Base Layer.WeaponAnimation.RechargeEnergyKnife.AttackB";
                break;
        }
        return animationName;
    }

    public override void CreateWearItemEffect(int attackIndex, int effectIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null) {
        string effectPrefabPath = string.Empty;
        // The path stays empty and the frames stay 0 unless a case below fills them. An empty path
        // ends the method before any damage setup.
        int openColliderFrame = 0, closedColliderFrame = 0;
        float cameraShakeTime = 0;
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;
        float attackBeAddForce = 0f;
        switch (attackIndex) {
            case 1:
                switch (effectIndex) {
                    case 1:
                        // The prefab is chosen by facing: BodyDirection.right.x above 0 picks
                        // _Right, otherwise _Left. The start effect returns right away, so it gets
                        // no damage settings and no sound.
                        effectPrefabPath = LoadResourcesPrefabsPath + "RechargeEnergyKnife/Effect_AttackA_Start" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                        ToolExpand.CreateEffect(effectPrefabPath, ownerPlayerController, Vector3.negativeInfinity, Quaternion.identity, delegate (EffectController effectController) {
                            currentWeaponEffect = effectController;
                            effectController.transform.SetParent(ownerPlayerController.transform);
                            effectController.transform.localPosition = Vector3.zero;
                            effectController.transform.rotation = Quaternion.identity;
                            effectController.transform.localScale = Vector3.one;
                        });
                        return;
                    case 2:
                        effectPrefabPath = LoadResourcesPrefabsPath + "RechargeEnergyKnife/Effect_AttackA" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                        openColliderFrame = 5;
                        closedColliderFrame = 11;
                        cameraShakeTime = 0.15f;
                        cameraShakeStrength = Vector3.one * 5;
                        attackBeAddForce = 0;
                        break;
                }
                // This runs only for attack 1 with an effect index other than 1, so the AttackA
                // sound starts with its damaging effect. Attack 2 does not call it here.
                CreateWearItemSound(attackIndex, effectIndex);
                break;
            case 2:
                effectPrefabPath = LoadResourcesPrefabsPath + "RechargeEnergyKnife/Effect_AttackB" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                openColliderFrame = 5;
                closedColliderFrame = 11;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5;
                attackBeAddForce = 0;
                break;
        }
        // This also stops unknown attack or effect indices, for which no path was set.
        if (string.IsNullOrEmpty(effectPrefabPath)) {
            return;
        }
        float attackPower = PlayerWearItemData.ItemHurtValue;
        float attackPowerStrengthenPercentage = 0f;
        float critProbability = PlayerWearItemData.ItemCritProbability;
        // Owner bonuses add to the item's base values: with ItemHurtValue 10 and a percentage of
        // 0.5, attackPower becomes 15.
        if (ownerPlayerController) {
            attackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }
        attackPower += attackPower * attackPowerStrengthenPercentage;
        // The weapon multiple is multiplied by the character's when that is positive, and both
        // frames are divided by the result. With a total of 1.25, frame 5 becomes 4 and frame 11
        // becomes RoundToInt(8.8) = 9.
        float attackSpeedMultiple = WeaponAttackSpeedMultiple;
        if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0)
            attackSpeedMultiple *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / attackSpeedMultiple);
        // An opening frame that rounds below 1 becomes 0; the closing frame has no such clamp. If
        // both round to the same number, the dictionary initializer throws on the duplicate key.
        openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / attackSpeedMultiple);

        // The effect is parented to the player and placed at its x and y; the Vector2 cast drops z
        // to 0.
        ToolExpand.CreateEffect(effectPrefabPath, ownerPlayerController, Vector3.negativeInfinity, Quaternion.identity, delegate (EffectController effectController) {
            currentWeaponEffect = effectController;
            effectController.transform.SetParent(ownerPlayerController.transform);
            effectController.transform.position = (Vector2)ownerPlayerController.transform.position;
            effectController.transform.rotation = Quaternion.identity;
            effectController.transform.localScale = Vector3.one;
            effectController.SetAttackBeAddForce(attackBeAddForce);
            effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "RechargeEnergyKnife/Effect_Hit");
            effectController.SetHurtValue(attackPower);
            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
            // Crit is rolled once per spawned effect, not once per hit.
            effectController.SetIsCrit(ToolExpand.RandomProbability(critProbability));
            effectController.SetHitDizzyTime(defaultHitDizzyTime);
            // At the opening frame the collider is enabled with the weapon attack force and the
            // camera shake values. At the closing frame it is disabled and the force is cancelled.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>() {
                    {openColliderFrame, delegate { effectController.OpenClosedCollider(true, true, new Vector3(weaponAttackForceX, weaponAttackForceY), cameraShakeTime, cameraShakeStrength); } },
                    {closedColliderFrame, delegate { effectController.OpenClosedCollider(false); CancelWeaponAttackForce(); } }
                });
        });
    }

    /// <summary>
    /// Attack 1 picks its sound by sound index, with no delay. Attack 2 plays AttackB 6 frames
    /// late. Unknown indices leave the path empty, so nothing plays.
    /// </summary>
    public override void CreateWearItemSound(int attackIndex, int soundIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null) {
        if (!ownerPlayerController) {
            return;
        }
        string soundPrefabPath = string.Empty;
        int delayPlayFrame = 0;
        switch (attackIndex) {
            case 1:
                switch (soundIndex) {
                    case 1:
                        soundPrefabPath = SoundResourcesPrefabsPath + "RechargeEnergyKnife/AttackA_Start";
                        delayPlayFrame = 0;
                        break;
                    case 2:
                        soundPrefabPath = SoundResourcesPrefabsPath + "RechargeEnergyKnife/AttackA";
                        delayPlayFrame = 0;
                        break;
                }
                break;
            case 2:
                soundPrefabPath = SoundResourcesPrefabsPath + "RechargeEnergyKnife/AttackB";
                delayPlayFrame = 6;
                break;
        }
        if (!string.IsNullOrEmpty(soundPrefabPath)) {
            CreateWeaponAttackSound(soundPrefabPath, delayPlayFrame);
        }
    }
}
