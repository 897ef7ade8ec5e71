/*
 * Sets up a right-hand melee banner with one attack. At a single effect frame, that attack hurts
 * every living enemy in a large box around the effect. The combo has one step, so
 * GetAttackAnimation resets AttackIndex to 1 once it passes 1 and returns the Attack state.
 * CreateWearItemEffect gives the effect the owner's boosted damage and crit chance, and its
 * frame-10 event does an overlap test rather than opening a collider. The attack sound plays 25
 * frames late.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 佩戴武器-符文战旗
/// </summary>
public class WearWeapon_RuneBannerController : PlayerWeaponController
{
    public override ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null) {
        WeaponType = WeaponTypeEnum.近战;
        weaponPrefabPath = LoadResourcesPrefabsPath + "RuneBanner/RuneBanner";
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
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
        // After the wrap, only index 1 maps to a state; 0 or below gives an empty name.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex) {
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }
        int attackIndex = ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex");
        if (attackIndex == 1) {
            animationName = "Base Layer.WeaponAnimation.RuneBanner.Attack";
        }
        return animationName;
    }

    /// <summary>
    /// attackIndex and effectIndex are not read here, so every call spawns the attack effect.
    /// </summary>
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null) {
        float attackPower = PlayerWearItemData.ItemHurtValue;
        float attackPowerStrengthenPercentage = 0f;
        float critProbability = PlayerWearItemData.ItemCritProbability;
        if (ownerPlayerController) {
            attackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }
        attackPower += attackPower * attackPowerStrengthenPercentage;
        string effectPrefabPath = LoadResourcesPrefabsPath + "RuneBanner/Effect_Attack";
        // The body direction's rotation is applied at creation and again after parenting.
        Quaternion effectQuaternion = ownerPlayerController.BodyDirection.rotation;

        ToolExpand.CreateEffect(effectPrefabPath, ownerPlayerController, Vector3.negativeInfinity, effectQuaternion, delegate (EffectController effectController) {
            currentWeaponEffect = effectController;
            effectController.transform.SetParent(ownerPlayerController.transform);
            effectController.transform.position = (Vector2)ownerPlayerController.transform.position;
            effectController.transform.rotation = effectQuaternion;
            effectController.transform.localScale = Vector3.one;
            effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "RuneBanner/Effect_Hit");
            effectController.SetHurtValue(attackPower);
            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
            effectController.SetIsCrit(ToolExpand.RandomProbability(critProbability));
            effectController.SetHitDizzyTime(defaultHitDizzyTime);
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>() {
                {10,delegate
                    {
                    // These are half extents, so the box spans 45 by 45 in x and y and 20 in
                    // depth. It is centred on the effect's x and y at z 0, and only EnemyLayer is
                    // tested.
                    Collider[] effectOverlapBoxAllColliders = Physics.OverlapBox((Vector2)effectController.transform.position, new Vector3(22.5f, 22.5f) + Vector3.forward * 10, Quaternion.identity, LayerMask.GetMask("EnemyLayer"));
                    // OverlapBox returns an empty array when nothing overlaps, so this check ends
                    // the event early.
                    if (effectOverlapBoxAllColliders == null || effectOverlapBoxAllColliders.Length == 0) {
                        return;
                    }
                    for (int i = 0; i < effectOverlapBoxAllColliders.Length; i++) {
                        // A collider counts only if it is tagged Enemy, has an EnemyController and
                        // is not dead. Each matching collider leads to one Hurt call.
                        if (effectOverlapBoxAllColliders[i].transform.CompareTag("Enemy")) {
                            EnemyController enemyController = effectOverlapBoxAllColliders[i].GetComponent<EnemyController>();
                            if (enemyController && !enemyController.IsDeath) {
                                effectController.Hurt(enemyController);
                            }
                        }
                    }
                    }
                }
            });
        });
    }

    public override void CreateWearItemSound(int attackIndex, int soundIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null) {
        if (!ownerPlayerController) {
            return;
        }
        string soundPrefabPath = string.Empty;
        int delayPlayFrame = 0;
        // Only attack 1 has a sound, 25 frames late; soundIndex is not read.
        if (attackIndex == 1) {
            soundPrefabPath = SoundResourcesPrefabsPath + "RuneBanner/Attack";
            delayPlayFrame = 25;
        }
        if (!string.IsNullOrEmpty(soundPrefabPath)) {
            CreateWeaponAttackSound(soundPrefabPath, delayPlayFrame);
        }
    }
}
