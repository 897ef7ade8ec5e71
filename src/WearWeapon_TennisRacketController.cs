/*
 * Configures a right-handed melee weapon with a two-step combo whose swings also launch a bouncing
 * ball. Each CreateWearItemEffect call spawns the swing effect with frame-keyed collider actions.
 * It also adds a frame action that spawns the ball one unit along the body's right vector, tilted
 * by the step's angle and pushed at speed 25. The ball deals damage from a base of 10 and lives 2
 * seconds. On touching ground, wall, slope, ceiling or pass-through ground, it turns by twice the
 * step angle, keeps its speed and plays a collision sound. CreateWearItemSound picks a clip per
 * step, and step 2 is sounded from the effect method.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;
using DG.Tweening;

public class WearWeapon_TennisRacketController : PlayerWeaponController
{
    #region 父类重写

    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        #region 武器佩戴属性

        WeaponType = WeaponTypeEnum.近战;

        weaponPrefabPath = LoadResourcesPrefabsPath + "TennisRacket/TennisRacket";

        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;

        AttackRangeX = 3f;

        // Combo length; steps 1 and 2 are the only cases in the animation, effect and sound
        // switches.
        maxAttackIndex = 2;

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
        // An AttackIndex of 3 is written back to 1 on the shared animator, so the next swing
        // returns AttackA.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex)
        {
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);
        }

        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
        {
            case 1:
                attackAnimationName = "Base Layer.WeaponAnimation.TennisRacket.AttackA";
                break;
            case 2:
                attackAnimationName = "Base Layer.WeaponAnimation.TennisRacket.AttackB";
                break;
            default:
                break;
        }
        return attackAnimationName;
    }
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, IPlayerWearItemController playerWearItemController = null)
    {
        var effectPrefabPath = string.Empty;
        int openColliderFrame = 0;
        int closedColliderFrame = 0;
        // The ball spawn frame, used as a dictionary key as it stands. Unlike the collider frames,
        // it is never divided by attack speed.
        int createTennisFrame = 0;
        // The ball's tilt in degrees about the z axis. Steps 1 and 2 use opposite signs, and each
        // bounce turns by twice its magnitude.
        float createTennisAngle = 0;
        float cameraShakeTime = 0f;
        float attackBeAddForce = 0f;
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;

        switch (attackIndex)
        {
            case 1:
                effectPrefabPath = LoadResourcesPrefabsPath + "TennisRacket/Effect_AttackA" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                openColliderFrame = 4;
                closedColliderFrame = 10;
                createTennisFrame = 5;
                createTennisAngle = 15;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5;
                attackBeAddForce = 0f;
                break;
            case 2:
                effectPrefabPath = LoadResourcesPrefabsPath + "TennisRacket/Effect_AttackB" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                // Step 2's sound starts here with soundIndex 2, which passes the guard that blocks
                // a soundIndex of 1 or below.
                CreateWearItemSound(attackIndex, 2);
                openColliderFrame = 3;
                closedColliderFrame = 9;
                createTennisFrame = 2;
                createTennisAngle = -15;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5;
                attackBeAddForce = 0f;
                break;
        }

        if (string.IsNullOrEmpty(effectPrefabPath))
        {
            return;
        }

        float attackPower = PlayerWearItemData.ItemHurtValue;
        var attackPowerStrengthenPercentage = 0f;
        var critProbability = PlayerWearItemData.ItemCritProbability;
        if (ownerPlayerController != null)
        {
            attackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }
        // Swing damage as a fraction of base: 12 with a total percentage of 0.5 gives 18.
        attackPower += attackPower * attackPowerStrengthenPercentage;
        var speed = WeaponAttackSpeedMultiple;
        if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0)
        {
            speed = speed * ownerPlayerController.CharacterData.AttackSpeedMultiple;
        }
        // Collider frames scale with speed and round half to even: step 1 at speed 2 gives open 2
        // and close 5, while the ball frame stays 5.
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / speed);
        openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / speed);

        CreateEffect(effectPrefabPath, ownerPlayerController, Vector3.negativeInfinity, Quaternion.identity, effectController =>
        {
            currentWeaponEffect = effectController;
            effectController.transform.SetParent(ownerPlayerController.transform);
            effectController.transform.position = (Vector2)ownerPlayerController.transform.position;
            effectController.transform.rotation = Quaternion.identity;
            effectController.transform.localScale = Vector3.one;
            effectController.SetAttackBeAddForce(attackBeAddForce);
            effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "TennisRacket/Effect_Hit");
            effectController.SetHurtValue(attackPower);
            effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
            effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
            effectController.SetIsCrit(RandomProbability(critProbability));
            effectController.SetHitDizzyTime(defaultHitDizzyTime);
            // The open and close frame keys must stay distinct after speed scaling, or the
            // dictionary add throws; a ball frame equal to either shares that frame's slot.
            // Close and ball frames are not clamped, unlike the open frame.
            var eventActionDictionary = new Dictionary<int, UnityAction>()
            {
                { openColliderFrame,()=>{
                        effectController.OpenClosedCollider(true, true, new Vector3(weaponAttackForceX, weaponAttackForceY), cameraShakeTime,cameraShakeStrength);
                    } },
                { closedColliderFrame,()=> {
                        effectController.OpenClosedCollider(false);
                        CancelWeaponAttackForce();
                    } },
            };
            // Built as a separate action so it can be combined with whatever already occupies the
            // ball frame.
            UnityAction createTennisAction = ()=>
                    {
                        // Reassigns the captured path variable; the swing effect was already
                        // created from the earlier value.
                        effectPrefabPath = LoadResourcesPrefabsPath + "TennisRacket/Effect_TennisRacket_Tennis";
                        // The spawn point is the body position plus one BodyDirection.right
                        // vector.
                        Vector3 bodyDirectionPositionRight = ownerPlayerController.BodyDirection.position + ownerPlayerController.BodyDirection.right;
                        // Scaling the tilt by right.x mirrors it with facing: step 1 with right.x
                        // of 1 tilts 15 degrees, and with right.x of -1 tilts -15.
                        Quaternion q1 = Quaternion.AngleAxis(ownerPlayerController.BodyDirection.right.x * createTennisAngle, Vector3.forward);
                        Quaternion q2 = ownerPlayerController.BodyDirection.rotation;
                        // With q1 * q2, the body rotation is applied first and the tilt is then
                        // added about world z.
                        Quaternion rotation =  q1 * q2;
                        CreateEffect(effectPrefabPath, ownerPlayerController, bodyDirectionPositionRight,rotation, ec_Tennis =>
                        {
                            // Overwrites the captured damage locals that the swing already used.
                            // The ball's base is a flat 10 rather than the item hurt value, scaled
                            // only by the owner's percentage, so 0.5 gives 15. Crit reuses the
                            // swing's combined probability.
                            attackPower = 10f;
                            attackPowerStrengthenPercentage = 0;
                            if (ownerPlayerController != null)
                            {
                                attackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                            }
                            attackPower += attackPower * attackPowerStrengthenPercentage;
                            ec_Tennis.SetAllowExistTime(2f);
                            ec_Tennis.SetHurtValue(attackPower);
                            ec_Tennis.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
                            ec_Tennis.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
                            ec_Tennis.SetIsCrit(RandomProbability(critProbability));
                            ec_Tennis.SetHitDizzyTime(defaultHitDizzyTime);
                            ec_Tennis.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "TennisRacket/Effect_Hit");
                            ec_Tennis.TrailRenderersClear();
                            // Initial push of 25 along the ball's own right, which is the tilted
                            // direction chosen above.
                            ec_Tennis.AddForce(ec_Tennis.transform.right * 25f);
                            ec_Tennis.OpenClosedCollider(true);
                            // Registered under this name; bounce handling applies only to
                            // colliders carrying one of the five tags checked inside.
                            ec_Tennis.AddOnTriggerEnterCallBack("Enter_Ground_ThroughGround_Ceiling_Wall", other =>
                            {
                                if(other.transform.CompareTag("Ground") || other.transform.CompareTag("Wall") || other.transform.CompareTag("GroundSlope") || other.transform.CompareTag("Ceiling") || other.transform.CompareTag("ThroughGround"))
                                {
                                    // The bounce turn is twice the step angle, 30 degrees for both
                                    // steps, and positive by default.
                                    var angle = Mathf.Abs(createTennisAngle) * 2;
                                    if (other.transform.CompareTag("Ceiling"))
                                    {
                                        // Ceilings turn the other way, by -30.
                                        angle = -Mathf.Abs(createTennisAngle) * 2;
                                    }
                                    if (other.transform.CompareTag("ThroughGround"))
                                    {
                                        // Pass-through ground takes its sign from vertical travel:
                                        // rising gives -30, and falling or level gives 30.
                                        angle = ((ec_Tennis.rb.velocity.y > 0f) ? (-1) : (1)) * Mathf.Abs(createTennisAngle) * 2;
                                    }
                                    // Rotates about the ball's own forward axis. The sign of
                                    // right.x flips the turn for leftward travel, so bounces
                                    // mirror.
                                    ec_Tennis.transform.rotation = ec_Tennis.transform.rotation * Quaternion.AngleAxis(Mathf.Sign(ec_Tennis.transform.right.x) * angle, ec_Tennis.transform.forward);
                                    // Velocity is reset rather than reflected, so the ball leaves
                                    // each bounce at exactly 25 along its new right.
                                    ec_Tennis.rb.velocity = ec_Tennis.transform.right * 25f;
                                    // The collision clip plays at the ball's position once loaded;
                                    // a null source is ignored.
                                    BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, ec_Tennis.transform.position, SoundResourcesPrefabsPath + "TennisRacket/TennisCollision", ownerPlayerController, audioSource =>
                                    {
                                        if (!audioSource)
                                        {
                                            return;
                                        }
                                        audioSource.Play();
                                    });
                                }
                            });
                        });
                    };
            // Combines delegates with any action already on the same frame instead of overwriting
            // it. At speed 0.8, step 1's open frame 4 becomes 5, so the collider opens first and
            // then the ball spawns.
            eventActionDictionary[createTennisFrame] = eventActionDictionary.TryGetValue(createTennisFrame, out var sameFrameAction) ? sameFrameAction + createTennisAction : createTennisAction;
            effectController.SetEventActionDictionary(eventActionDictionary);
        });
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
                soundPrefabPath = SoundResourcesPrefabsPath + "TennisRacket/AttackA";
                timing = 13;
                break;
            case 2:
                // Step 2 sounds only for a soundIndex above 1, the value CreateWearItemEffect
                // sends; lower indices return without sound.
                if(soundIndex <= 1)
                {
                    return;
                }
                soundPrefabPath = SoundResourcesPrefabsPath + "TennisRacket/AttackB";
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
