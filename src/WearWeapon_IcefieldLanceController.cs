/*
 * Drives a three-step melee lance combo. CreateWearItemEffect picks a prefab, a collider window
 * and camera shake for each step, then shrinks the window by attack speed. It spawns an effect
 * parented to the player, whose timed events open and close its hit collider. Step 3 also
 * schedules a whirlwind projectile that travels along the facing taken at attack start, falls
 * under gravity, follows ground surfaces and is pooled when it touches a wall. Steps 2 and 3
 * request their own sound from inside CreateWearItemEffect, and CreateWearItemSound accepts that
 * request only with a sound index above 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;

/// <summary>
/// 寒冰长枪
/// </summary>
public class WearWeapon_IcefieldLanceController : PlayerWeaponController {

    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.近战;
        weaponPrefabPath = LoadResourcesPrefabsPath + "IcefieldLance/IcefieldLance";
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        AttackRangeX = 3f;
        maxAttackIndex = 3;
        PlayerWearItemData = playerWearItemData;
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;

        return this;
    }


    protected override string GetAttackAnimation() {
        string animationName = string.Empty;
        // An AttackIndex above 3 resets to 1, so the combo runs A, B, C and then A again; an index
        // of 0 or below returns an empty name.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex) {
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }
        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex")) {
            case 1:
                animationName = "Base Layer.WeaponAnimation.IcefieldLance.AttackA";
                break;
            case 2:
                animationName = "Base Layer.WeaponAnimation.IcefieldLance.AttackB";
                break;
            case 3:
                animationName = "Base Layer.WeaponAnimation.IcefieldLance.AttackC";
                break;
        }
        return animationName;
    }


    public override void CreateWearItemEffect(int attackIndex, int effectIndex, IPlayerWearItemController playerWearItemController = null) {

        string effectPrefabPath = string.Empty;
        int openColliderFrame = 0;
        int closedColliderFrame = 0;
        // A value of -1 means no whirlwind; only step 3 sets it, and the check further down needs
        // a positive key.
        int createWhirlwindFrame = -1;
        float cameraShakeTime = 0f;
        float attackBeAddForce = 0f;
        // This value only survives when no case matches, and that path returns early on the empty
        // prefab path.
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;
        Quaternion quaternion = Quaternion.identity;

        switch (attackIndex)
        {
            case 1:
                effectPrefabPath = LoadResourcesPrefabsPath + "IcefieldLance/Effect_AttackA";
                openColliderFrame = 0;
                closedColliderFrame = 11;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                // Only step 1 uses the body rotation. Steps 2 and 3 keep identity and instead pick
                // a _Right or _Left prefab by the sign of the facing x.
                quaternion = ownerPlayerController.BodyDirection.rotation;
                break;
            case 2:
                effectPrefabPath = LoadResourcesPrefabsPath + "IcefieldLance/Effect_AttackB" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                // Passes sound index 2 so the request gets past the soundIndex <= 1 guard in
                // CreateWearItemSound for this step.
                CreateWearItemSound(attackIndex, 2, null);
                openColliderFrame = 0;
                closedColliderFrame = 11;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                break;
            case 3:
                effectPrefabPath = LoadResourcesPrefabsPath + "IcefieldLance/Effect_AttackC" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                CreateWearItemSound(attackIndex, 2, null);
                openColliderFrame = 0;
                closedColliderFrame = 11;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 10f;
                attackBeAddForce = 0f;
                createWhirlwindFrame = 2;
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
        // Faster attacks shorten the collider window. With a combined multiple of 1.5, the close
        // key 11 becomes RoundToInt(7.33) = 7, while the open key stays 0.
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / attackSpeedMultiple);
        openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
        // The open and close keys go into one dictionary initializer, which throws on duplicate
        // keys, so they must round to different values. The whirlwind key 2 is added separately
        // and is not scaled by attack speed.
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / attackSpeedMultiple);
        #endregion

        // Captured here so the whirlwind travels along the facing at attack start, even if the
        // player turns before its event fires.
        Vector3 direction = ownerPlayerController.BodyDirection.right;

        ToolExpand.CreateEffect(effectPrefabPath, ownerPlayerController, Vector3.negativeInfinity, quaternion, (EffectController effectController) =>
        {
            currentWeaponEffect = effectController;

            #region EffectController
            // Placed at the player's origin as a child, so the slash follows the player; rotation
            // is then set again to the chosen quaternion.
            effectController.transform.SetParent(ownerPlayerController.transform);
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.rotation = quaternion;
            effectController.transform.localScale = Vector3.one;
            effectController.SetAttackBeAddForce(attackBeAddForce);
            effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "IcefieldLance/Effect_Hit");
            effectController.SetHurtValue(attackPower);
            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
            effectController.SetIsCrit(RandomProbability(critProbability));
            effectController.SetHitDizzyTime(defaultHitDizzyTime);
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>() {
                { openColliderFrame, delegate{
                    // Opening the collider also passes the weapon's attack force and this step's
                    // camera shake. Closing it turns the collider off and cancels that force
                    // through CancelWeaponAttackForce.
                    effectController.OpenClosedCollider(true, true, new Vector3(weaponAttackForceX, weaponAttackForceY), cameraShakeTime, cameraShakeStrength, true);
                }},
                { closedColliderFrame, delegate{
                    effectController.OpenClosedCollider(false, true, default, 0f, default, true);
                    CancelWeaponAttackForce();
                }}
            });
            #region CreateWhirlwind
            if (createWhirlwindFrame > 0)
            {
                effectController.AddEventAction(createWhirlwindFrame, delegate {

                    effectPrefabPath = LoadResourcesPrefabsPath + "IcefieldLance/Effect_AttackC_Whirlwind" + (direction.x > 0f ? "_Right" : "_Left");
                    // Spawns 7.5 units along the captured direction from the player's position,
                    // using the same _Right/_Left rule as the slash prefabs.
                    Vector3 effectCreatePos = ownerPlayerController.transform.position + (direction * 7.5f);
                    ToolExpand.CreateEffect(effectPrefabPath, ownerPlayerController, effectCreatePos, Quaternion.identity, (EffectController ec_Whirlwind) =>
                    {
                        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Whirlwind.gameObject, SoundResourcesPrefabsPath + "IcefieldLance/AttackC_Whirlwind", (AudioSource audioSource) =>
                        {
                            audioSource.Play();
                        }, true);
                        // The whirlwind uses a fixed base of 20 instead of item damage, scaled
                        // only by attack strengthen, so a strengthen of 0.5 gives 30. This
                        // overwrites the attackPower variable shared with the outer lambda.
                        attackPower = 20;
                        attackPowerStrengthenPercentage = 0f;
                        #region 是否有攻击力强化
                        if (ownerPlayerController)
                        {
                            attackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                        }
                        attackPower += attackPower * attackPowerStrengthenPercentage;
                        #endregion
                        #region EffectController
                        ec_Whirlwind.SetAllowExistTime(2.5f);
                        ec_Whirlwind.SetHurtValue(attackPower);
                        ec_Whirlwind.SetHurtToughnessValue(60f);
                        ec_Whirlwind.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
                        // Reuses the crit chance worked out for the slash, owner bonus included,
                        // but makes its own roll.
                        ec_Whirlwind.SetIsCrit(RandomProbability(critProbability));
                        ec_Whirlwind.SetHitDizzyTime(defaultHitDizzyTime);
                        ec_Whirlwind.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "IcefieldLance/Effect_Hit");
                        ec_Whirlwind.OpenClosedCollider(true, true, default, 0f, default, true);
                        // Launched with force 25 along the captured direction; gravity is switched
                        // on just below, so it drops to the ground.
                        ec_Whirlwind.AddForce(direction * 25f);
                        #region Wall
                        ec_Whirlwind.rb.useGravity = true;
                        ec_Whirlwind.AddOnTriggerEnterCallBack("TriggerEnter_GroundThroughGroundWallEnemy", delegate (Collider other) {
                            // Touching a Wall returns the whirlwind to the pool; Ground,
                            // ThroughGround and GroundSlope tags snap it onto that surface.
                            if (other.transform.CompareTag("Wall")) {
                                ec_Whirlwind.PushPool();
                            }
                            if (other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround") || other.CompareTag("GroundSlope")) {
                                ToolExpand.SetTransformOnGroundWallCeiling(ec_Whirlwind.transform, other);
                            }
                        });
                        ec_Whirlwind.AddOnTriggerStayCallBack("TriggerStay_GroundThroughGroundWall", delegate (Collider other) {
                            if (other.transform.CompareTag("Wall")) {
                                ec_Whirlwind.PushPool();
                            }
                            if (other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround") || other.CompareTag("GroundSlope")) {
                                ToolExpand.SetTransformOnGroundWallCeiling(ec_Whirlwind.transform, other);
                                if (other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround") || other.CompareTag("GroundSlope")) {
                                    // While it rests on ground, vertical velocity is cleared so
                                    // gravity stops pulling it down and it keeps sliding
                                    // horizontally.
                                    ec_Whirlwind.rb.velocity = new Vector3(ec_Whirlwind.rb.velocity.x, 0f);
                                }
                            }
                        });
                        #endregion
                        #endregion
                    }, false, true, null, true, true);
                });
            }
            #endregion
            #endregion

        }, false, true, null, true, true);

    }


    public override void CreateWearItemSound(int attackIndex, int soundIndex, IPlayerWearItemController playerWearItemController = null) {
        if (!ownerPlayerController) {
            return;
        }
        string soundPrefabPath = string.Empty;
        int soundFrameIndex = 0;
        // Step 1's sound is scheduled at frame 3. Steps 2 and 3 ignore sound index 0 or 1 and play
        // at frame 0 only when called with a higher index, as CreateWearItemEffect does.
        switch (attackIndex)
        {
            case 1:
                soundPrefabPath = SoundResourcesPrefabsPath + "IcefieldLance/AttackA";
                soundFrameIndex = 3;
                break;
            case 2:
                if (soundIndex <= 1)
                {
                    return;
                }
                soundPrefabPath = SoundResourcesPrefabsPath + "IcefieldLance/AttackB";
                soundFrameIndex = 0;
                break;
            case 3:
                if (soundIndex <= 1)
                {
                    return;
                }
                soundPrefabPath = SoundResourcesPrefabsPath + "IcefieldLance/AttackC";
                soundFrameIndex = 0;
                break;
        }
        if (!string.IsNullOrEmpty(soundPrefabPath)) {
            CreateWeaponAttackSound(soundPrefabPath, soundFrameIndex);
        }
    }


}
