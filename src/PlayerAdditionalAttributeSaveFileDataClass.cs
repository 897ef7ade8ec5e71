/*
 * Holds the saved on/off state of each optional player perk, the fixed tuning numbers that go with
 * it, and the effects of two perks as ready-made delegates. The constructor builds every
 * serialized item field with a display name, an icon resource path and a description. The matching
 * properties hand those objects out unchanged. The _Fixed values are get-only properties set in
 * code, so Unity serialization stores none of them. The dodge delegate throws a falling grenade
 * that explodes on landing, and the hurt delegate fires a ring of eight shurikens.
 * OutofFighting_IsFighting keeps the combat flag and a restartable countdown, and raises
 * speed-change events through the event center.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using XInputDotNetPure;
using UnityEngine.UI;
using UnityEngine.Events;


/// <summary>
/// PlayerAdditionalAttribute存档数据
/// </summary>
[System.Serializable]
public class PlayerAdditionalAttributeSaveFileDataClass
{
    //额外属性
    [SerializeField]
    private PlayerAdditionalAttributeItemSaveFileDataClass isAdditionalCritProbability;

    /// <summary>
    /// This perk has no paired numeric constant, so the item object returned by
    /// IsBeHurtNotBreakAttack is its only data here.
    /// </summary>
    [SerializeField]
    private PlayerAdditionalAttributeItemSaveFileDataClass isBeHurtNotBreakAttack;

    /// <summary>
    /// Paired with two constants: StayAttackAdditionalKeepTime_Fixed of 2.0 and
    /// StayAttackAdditionalValue_Fixed of 0.1 for each stack.
    /// </summary>
    [SerializeField]
    private PlayerAdditionalAttributeItemSaveFileDataClass isStayAttackAdditionalAttackPower;

    /// <summary>
    /// Paired with LowHPHighAttackPowerDictionary_Fixed. Its keys 0.5 and 0.1 are HP fractions and
    /// its values 0.2 and 0.3 are the bonus. At an HP fraction of 0.08 both keys are above it, so
    /// whoever reads the dictionary has to choose which entry applies.
    /// </summary>
    [SerializeField]
    private PlayerAdditionalAttributeItemSaveFileDataClass isLowHPHighAttackPower;

    /// <summary>
    /// Paired with ABAA_AdditionalAttackPower_Fixed of 0.5 and ABAA_AAdditionalBeHurtValue_Fixed of
    /// 1, one value for each side of this trade.
    /// </summary>
    [SerializeField]
    private PlayerAdditionalAttributeItemSaveFileDataClass isAdditionalBeHurtValueAdditionalAttackPower;

    /// <summary>
    /// Paired with ABACP_AdditionalCritProbability_Fixed of 0.5 and
    /// ABACP_AAdditionalBeHurtValue_Fixed of 1.
    /// </summary>
    [SerializeField]
    private PlayerAdditionalAttributeItemSaveFileDataClass isAdditionalBeHurtValueAdditionalCritProbability;

    /// <summary>
    /// Paired with ABAS_AdditionalSpeed_Fixed of 5, a flat speed amount rather than a fraction, and
    /// ABAS_AAdditionalBeHurtValue_Fixed of 1.
    /// </summary>
    [SerializeField]
    private PlayerAdditionalAttributeItemSaveFileDataClass isAdditionalBeHurtValueAdditionalSpeed;

    /// <summary>
    /// ChangeCritHurtValue_Fixed holds 3.0, a whole multiplier. It is not an increment like most of
    /// the other constants.
    /// </summary>
    [SerializeField]
    private PlayerAdditionalAttributeItemSaveFileDataClass isChangeCritHurtValue;

    /// <summary>
    /// Paired with BackstabAdditionalAttackPowerValue_Fixed of 0.2.
    /// </summary>
    [SerializeField]
    private PlayerAdditionalAttributeItemSaveFileDataClass isBackstabAdditionalAttackPower;

    /// <summary>
    /// Only the flag is stored. The effect itself is the DodgeAdditionalCallBack_Fixed delegate
    /// defined in code.
    /// </summary>
    [SerializeField]
    private PlayerAdditionalAttributeItemSaveFileDataClass isDodgeAdditionalCallBack;

    /// <summary>
    /// Only the flag is stored. The effect is the BeHurtAdditionalCallBack_Fixed delegate.
    /// </summary>
    [SerializeField]
    private PlayerAdditionalAttributeItemSaveFileDataClass isBeHurtAdditionalCallBack;

    /// <summary>
    /// Paired with ReducedCooldownTime_Fixed of 0.5.
    /// </summary>
    [SerializeField]
    private PlayerAdditionalAttributeItemSaveFileDataClass isReducedCooldownTime;

    /// <summary>
    /// Paired with AttackReturnHPValue_Fixed of 0.5.
    /// </summary>
    [SerializeField]
    private PlayerAdditionalAttributeItemSaveFileDataClass isAttackReturnHP;

    /// <summary>
    /// Has no numeric constant of its own.
    /// </summary>
    [SerializeField]
    private PlayerAdditionalAttributeItemSaveFileDataClass isNotBeControl;

    /// <summary>
    /// Has no numeric constant, even though its description states a 50% reduction.
    /// </summary>
    [SerializeField]
    private PlayerAdditionalAttributeItemSaveFileDataClass isReduceRecoveryHPItemGetKeyTime;

    /// <summary>
    /// Paired with EnemyDeathRecoveryHPValue_Fixed of 0.05, a fraction of the HP cap.
    /// </summary>
    [SerializeField]
    private PlayerAdditionalAttributeItemSaveFileDataClass isEnemyDeathRecoveryHP;

    /// <summary>
    /// Paired with ChangeRecoveryHPValue_Fixed of 1.0.
    /// </summary>
    [SerializeField]
    private PlayerAdditionalAttributeItemSaveFileDataClass isChangeRecoveryHPValue;

    /// <summary>
    /// Paired with AdditionalAvoidBeHurtTimeValue_Fixed of 1.0.
    /// </summary>
    [SerializeField]
    private PlayerAdditionalAttributeItemSaveFileDataClass isAdditionalAvoidBeHurtTime;

    /// <summary>
    /// Paired with ChangeDodgeCDTimeValuePercentage_Fixed of 0.5.
    /// </summary>
    [SerializeField]
    private PlayerAdditionalAttributeItemSaveFileDataClass isChangeDodgeCDTime;

    /// <summary>
    /// Paired with AdditionalDodgeDistanceValue_Fixed of 0.15.
    /// </summary>
    [SerializeField]
    private PlayerAdditionalAttributeItemSaveFileDataClass isAdditionalDodgeDistance;

    /// <summary>
    /// Paired with LowHPHighSpeedDictionary_Fixed. It has the same HP-fraction keys as the attack
    /// table, but its values 2 and 3 are added speed, not fractions.
    /// </summary>
    [SerializeField]
    private PlayerAdditionalAttributeItemSaveFileDataClass isLowHPHighSpeed;

    /// <summary>
    /// Both accessors of OutofFighting_IsFighting check IsAttributeItemCheck on this item. When
    /// that check is false, the property reads as false and ignores every write.
    /// </summary>
    [SerializeField]
    private PlayerAdditionalAttributeItemSaveFileDataClass isOutofFightingAdditionalSpeed;

    /// <summary>
    /// 脱战额外速度时间数值_固定
    /// </summary>
    private float outofFightingTimeValue_Fixed;

    /// <summary>
    /// 处理-脱战额外速度效果，战斗状态
    /// </summary>
    private bool outofFighting_IsFighting = false;

    /// <summary>
    /// The two private fields just above carry no SerializeField, so Unity serialization skips
    /// them. The flag and the 6-second duration therefore come from code, not from saved data.
    /// Paired with AdditionalWeaponUseWearItemMaxCountValue_Fixed of 1.0.
    /// </summary>
    [SerializeField]
    private PlayerAdditionalAttributeItemSaveFileDataClass isAdditionalWeaponUseWearItemMaxCount;

    /// <summary>
    /// Paired with AdditionalFarRangeWeaponBulletCDTimeValue_Fixed of 0.5.
    /// </summary>
    [SerializeField]
    private PlayerAdditionalAttributeItemSaveFileDataClass isAdditionalFarRangeWeaponBulletCDTime;

    /// <summary>
    /// Paired with AdditionalGetMoneyCountValue_Fixed of 0.3.
    /// </summary>
    [SerializeField]
    private PlayerAdditionalAttributeItemSaveFileDataClass isAdditionalGetMoneyCount;

    //获取

    /// <summary>
    /// 额外暴击率_数据
    /// </summary>
    public PlayerAdditionalAttributeItemSaveFileDataClass IsAdditionalCritProbability { get => isAdditionalCritProbability; set => isAdditionalCritProbability = value; }

    /// <summary>
    /// 额外暴击率数值_固定
    /// </summary>
    public float AdditionalCritProbabilityValue_Fixed { get; } = 25;

    /// <summary>
    /// 受到伤害仅会扣血且攻击不会被中断_数据
    /// </summary>
    public PlayerAdditionalAttributeItemSaveFileDataClass IsBeHurtNotBreakAttack { get => isBeHurtNotBreakAttack; set => isBeHurtNotBreakAttack = value; }

    /// <summary>
    /// 持续攻击伤害递进_数据
    /// </summary>
    public PlayerAdditionalAttributeItemSaveFileDataClass IsStayAttackAdditionalAttackPower { get => isStayAttackAdditionalAttackPower; set => isStayAttackAdditionalAttackPower = value; }

    /// <summary>
    /// 持续攻击伤害递进，额外伤害叠加保持时间数值_固定
    /// </summary>
    public float StayAttackAdditionalKeepTime_Fixed { get; } = 2.0f;

    /// <summary>
    /// 持续攻击伤害递进，每次额外伤害_固定
    /// </summary>
    public float StayAttackAdditionalValue_Fixed { get; } = 0.1f;

    /// <summary>
    /// 生命值越低伤害越高_数据
    /// </summary>
    public PlayerAdditionalAttributeItemSaveFileDataClass IsLowHPHighAttackPower { get => isLowHPHighAttackPower; set => isLowHPHighAttackPower = value; }

    /// <summary>
    /// 生命值越低伤害越高字典
    /// 1.关键值为生命值和当前生命值的百分比
    /// 2.值为攻击力倍数
    /// </summary>
    public Dictionary<float, float> LowHPHighAttackPowerDictionary_Fixed { get; } = new Dictionary<float, float>() { { 0.5f, 0.2f }, { 0.1f, 0.3f } };

    /// <summary>
    /// 受到伤害为原来的两倍，伤害增加50%_数据
    /// </summary>
    public PlayerAdditionalAttributeItemSaveFileDataClass IsAdditionalBeHurtValueAdditionalAttackPower { get => isAdditionalBeHurtValueAdditionalAttackPower; set => isAdditionalBeHurtValueAdditionalAttackPower = value; }

    /// <summary>
    /// 恶魔的交易额外伤害,受到伤害为原来的两倍，伤害增加50%_数据
    /// </summary>
    public float ABAA_AdditionalAttackPower_Fixed { get; } = 0.5f;

    /// <summary>
    /// 恶魔的交易额外受伤害,受到伤害为原来的两倍，伤害增加50%_数据
    /// </summary>
    public float ABAA_AAdditionalBeHurtValue_Fixed { get; } = 1;

    /// <summary>
    /// 受到伤害为原来的两倍，暴击率增加50%_数据
    /// </summary>
    public PlayerAdditionalAttributeItemSaveFileDataClass IsAdditionalBeHurtValueAdditionalCritProbability { get => isAdditionalBeHurtValueAdditionalCritProbability; set => isAdditionalBeHurtValueAdditionalCritProbability = value; }

    /// <summary>
    /// 恶魔之力额外暴击率,受到伤害为原来的两倍，暴击率增加50%_数据
    /// </summary>
    public float ABACP_AdditionalCritProbability_Fixed { get; } = 0.5f;

    /// <summary>
    /// 恶魔之力额外受伤害,受到伤害为原来的两倍，暴击率增加50%_数据
    /// </summary>
    public float ABACP_AAdditionalBeHurtValue_Fixed { get; } = 1;

    /// <summary>
    /// 受到伤害为原来的两倍，移动速度+5_数据
    /// </summary>
    public PlayerAdditionalAttributeItemSaveFileDataClass IsAdditionalBeHurtValueAdditionalSpeed { get => isAdditionalBeHurtValueAdditionalSpeed; set => isAdditionalBeHurtValueAdditionalSpeed = value; }

    /// <summary>
    /// 转换之力额外移动速度,受到伤害为原来的两倍，移动速度+5_固定
    /// </summary>
    public float ABAS_AdditionalSpeed_Fixed { get; } = 5;

    /// <summary>
    /// 转换之力额外受伤害,受到伤害为原来的两倍，移动速度+5_数据
    /// </summary>
    public float ABAS_AAdditionalBeHurtValue_Fixed { get; } = 1;

    /// <summary>
    /// 暴击伤害从2倍变为3倍_数据
    /// </summary>
    public PlayerAdditionalAttributeItemSaveFileDataClass IsChangeCritHurtValue { get => isChangeCritHurtValue; set => isChangeCritHurtValue = value; }

    /// <summary>
    /// 改变暴击后伤害倍率_固定
    /// </summary>
    public float ChangeCritHurtValue_Fixed { get; } = 3.0f;


    /// <summary>
    /// 在敌人后方造成伤害+20%，_数据
    /// </summary>
    public PlayerAdditionalAttributeItemSaveFileDataClass IsBackstabAdditionalAttackPower { get => isBackstabAdditionalAttackPower; set => isBackstabAdditionalAttackPower = value; }

    /// <summary>
    /// 在敌人后方造成伤害+20%数值_固定
    /// </summary>
    public float BackstabAdditionalAttackPowerValue_Fixed { get; } = 0.2f;

    /// <summary>
    /// 闪避后额外回调_数据（留一个雷爆炸）
    /// </summary>
    public PlayerAdditionalAttributeItemSaveFileDataClass IsDodgeAdditionalCallBack { get => isDodgeAdditionalCallBack; set => isDodgeAdditionalCallBack = value; }

    /// <summary>
    /// 闪避后额外回调_固定（留一个雷爆炸）
    /// </summary>
    public UnityAction<PlayerController> DodgeAdditionalCallBack_Fixed { get; } =
            (playerController) =>
            {
                // Built from the player's resource prefix plus a fixed prefab name.
                string effectPrefabPath = playerController.LoadResourcesPrefabsPath + "Effect_Attribute_Grenade";
                // Spawns the grenade at the body position with no rotation; the cast to Vector2
                // drops z. The lambda receives the created effect and sets up its sound, physics
                // and triggers.
                ToolExpand.CreateEffect(
                    effectPrefabPath,
                    playerController,
                    (Vector2)playerController.BodyDirection.position,
                    Quaternion.identity,
                    (ec_Grenade) =>
                    {
                        // The sound is created on the grenade's own game object, and the callback
                        // receives the resulting AudioSource.
                        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Grenade.gameObject, "Player/Attribute_Grenade", (audioSource) =>
                        {
                            // Unity's bool check on the AudioSource: if none came back, the sound
                            // is skipped and the rest of the setup still runs.
                            if (!audioSource)
                                return;
                            // The sound is started only after a source has been confirmed.
                            audioSource.Play();
                        }, true);

                        // Opens the grenade's collider so that the trigger callbacks registered
                        // below can fire.
                        ec_Grenade.OpenClosedCollider(true, true, Vector3.zero, 0, default, true);
                        // With gravity on, the grenade falls from the body position until it
                        // touches terrain.
                        ec_Grenade.rb.useGravity = true;
                        // Registers the landing handler under a string key; the stay handler below
                        // uses its own key.
                        ec_Grenade.AddOnTriggerEnterCallBack("Enter_GroundThroughGroundGroundSlopeWall", (other) =>
                        {
                            // Only these three tags detonate the grenade. Wall is handled
                            // separately and never triggers an explosion.
                            if (other.transform.CompareTag("Ground") ||
                            other.transform.CompareTag("ThroughGround") ||
                            other.transform.CompareTag("GroundSlope"))
                            {
                                // Velocity is cleared before the object goes back to the pool, so
                                // a reused instance does not start out moving.
                                ec_Grenade.rb.velocity = Vector2.zero;
                                // The object is pooled first, and its transform is still snapped
                                // and read afterwards to place the explosion.
                                ec_Grenade.PushPool();
                                //设置物体位置
                                ToolExpand.SetTransformOnGroundWallCeiling(ec_Grenade.transform, other);

                                // X comes from the snapped grenade and y from the top of the
                                // touched collider. Example: grenade x 5.3 on ground whose
                                // bounds.max.y is 2.0 gives an explosion at (5.3, 2.0, 0).
                                Vector3 createPosition = new Vector3(ec_Grenade.transform.position.x, other.bounds.max.y);

                                // Reassigns the same captured local declared at the start of this
                                // delegate, so later reads in this invocation see the explosion
                                // path.
                                effectPrefabPath = playerController.LoadResourcesPrefabsPath + "Effect_Attribute_GrenadeExplosion";
                                // The explosion is created at the landing point. Its setup lambda
                                // sets the sound, damage, crit and collider timing.
                                ToolExpand.CreateEffect(
                                    effectPrefabPath,
                                    playerController,
                                    createPosition,
                                    Quaternion.identity,
                                    (ec_Explosion) =>
                                    {
                                        // The explosion sound is attached to the explosion object,
                                        // with the same null check as the grenade sound.
                                        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Explosion.gameObject, "Player/Attribute_Grenade_Explosion", (audioSource) =>
                                        {
                                            // Skip playing when no AudioSource was returned.
                                            if (!audioSource)
                                                return;
                                            audioSource.Play();
                                        }, true);

                                        // Base damage is 10. The player's bonuses are read now, at
                                        // landing, not when the grenade was thrown.
                                        float attackPower = 10;
                                        // Both totals start at zero so that a missing player
                                        // leaves the base values unchanged.
                                        float totalAttackPowerStrengthenPercentage = 0;
                                        float totalCritProbability = 0;
                                        // Unity's null check: if the player object is gone, damage
                                        // stays 10 and crit chance stays 0.
                                        if (playerController)
                                        {
                                            // Adds the player's current damage bonus fraction.
                                            totalAttackPowerStrengthenPercentage += playerController.TotalAttackPowerStrengthenPercentage;
                                            // Adds the player's current crit chance.
                                            totalCritProbability += playerController.TotalCritProbability;
                                        }
                                        // Applies the bonus as a fraction of the base. Example: a
                                        // bonus of 0.3 gives 10 + 10 × 0.3 = 13.
                                        attackPower += attackPower * totalAttackPowerStrengthenPercentage;
                                        // Hands the computed damage to the explosion effect.
                                        ec_Explosion.SetHurtValue(attackPower);
                                        // Crit is rolled once for the whole explosion.
                                        ec_Explosion.SetIsCrit(ToolExpand.RandomProbability(totalCritProbability));
                                        // Entry 0 shakes the camera and opens the damage collider;
                                        // entry 12 closes it. Damage can land only between those
                                        // two entries.
                                        ec_Explosion.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                                        {
                                            {0,()=>{BaseSingleManage<CameraManage>.Instance.Shake(0.15f, new Vector3(15, 15)); ec_Explosion.OpenClosedCollider(true, true, Vector3.zero, 0, default, true);}},
                                            {12,()=>{ec_Explosion.OpenClosedCollider(false, true, Vector3.zero, 0, default, true);}},
                                        });
                                    },
                                    false,
                                    true);
                            }
                            // A wall contact only snaps the grenade; it does not stop, pool or
                            // explode it.
                            if (other.transform.CompareTag("Wall"))
                            {
                                //设置物体位置
                                ToolExpand.SetTransformOnGroundWallCeiling(ec_Grenade.transform, other);
                            }
                        });
                        // While the grenade keeps touching any of the four tags, including Wall,
                        // it is snapped again on each stay callback.
                        ec_Grenade.AddOnTriggerStayCallBack("Stay_GroundThroughGroundGroundSlopeWall", (other) =>
                        {
                            // The tag set here includes Wall, unlike the landing handler.
                            if (other.transform.CompareTag("Ground") ||
                            other.transform.CompareTag("ThroughGround") ||
                            other.transform.CompareTag("GroundSlope") ||
                            other.transform.CompareTag("Wall"))
                            {
                                //设置物体位置
                                ToolExpand.SetTransformOnGroundWallCeiling(ec_Grenade.transform, other);
                            }
                        });
                    },
                    false,
                    true);
            }
        /// <summary>
        /// Closes the property initializer. The lambda is built once per instance, and the getter
        /// returns that same delegate every time.
        /// </summary>
        ;

    /// <summary>
    /// 受到伤害后额外回调_数据（留一个暗器炸一圈）
    /// </summary>
    public PlayerAdditionalAttributeItemSaveFileDataClass IsBeHurtAdditionalCallBack { get => isBeHurtAdditionalCallBack; set => isBeHurtAdditionalCallBack = value; }

    /// <summary>
    /// 受到伤害后额外回调_固定（留一个暗器炸一圈）
    /// </summary>
    public UnityAction<PlayerController> BeHurtAdditionalCallBack_Fixed { get; } =
            (playerController) =>
            {
                // Same damage formula as the grenade, but computed once when the delegate runs and
                // shared by all eight shurikens.
                float attackPower = 10;
                // Starts at zero so that a missing player keeps the base damage.
                float totalAttackPowerStrengthenPercentage = 0;
                // Starts at zero so that a missing player gives no crit chance.
                float totalCritProbability = 0;
                // Unity null check on the player before its totals are read.
                if (playerController)
                {
                    // Adds the player's damage bonus fraction.
                    totalAttackPowerStrengthenPercentage += playerController.TotalAttackPowerStrengthenPercentage;
                    // Adds the player's crit chance.
                    totalCritProbability += playerController.TotalCritProbability;
                }
                // Example: a bonus of 0.5 gives 10 + 5 = 15 for every shuriken.
                attackPower += attackPower * totalAttackPowerStrengthenPercentage;

                // The count drives both the loop and the spacing angle.
                int shurikenCount = 8;
                // Integer division happens before the conversion to float: 360 / 8 = 45 exactly,
                // but a count of 7 would give 51 rather than about 51.43.
                float angle = 360 / shurikenCount;
                // Prefab path for the shuriken. The same captured local is reassigned later,
                // inside the collision handler.
                string effectPrefabPath = playerController.LoadResourcesPrefabsPath + "Effect_Attribute_Shuriken";
                // i × angle yields 0, 45, 90, … 315 degrees, an evenly spaced ring.
                for (int i = 0; i < shurikenCount; i++)
                {
                    // Rotating about the z axis turns each shuriken's transform.right toward its
                    // own ring direction.
                    Quaternion quaternion = Quaternion.AngleAxis(i * angle, Vector3.forward);
                    // Every shuriken starts at the body position; only the rotation differs
                    // between them.
                    ToolExpand.CreateEffect(
                        effectPrefabPath,
                        playerController,
                        (Vector2)playerController.BodyDirection.position,
                        quaternion,
                        ec_Shuriken =>
                        {
                            // Turns on the effect's trigger-disappear setting for this shuriken.
                            ec_Shuriken.SetIsTriggerDisappear(true);
                            // Opens the collider so that hits and terrain triggers can register.
                            ec_Shuriken.OpenClosedCollider(true, true, Vector3.zero, 0, default, true);
                            // The force follows the rotated right vector, so each shuriken flies
                            // outward. Example: i = 2 gives 90 degrees, so right points up and the
                            // push is 25 upward.
                            ec_Shuriken.AddForce(25 * ec_Shuriken.transform.right);
                            // Uses the damage value computed once before the loop.
                            ec_Shuriken.SetHurtValue(attackPower);
                            // Crit is rolled separately inside each shuriken's setup, so some of
                            // the eight can crit while others do not.
                            ec_Shuriken.SetIsCrit(ToolExpand.RandomProbability(totalCritProbability));
                            // Handles terrain contact for this shuriken.
                            ec_Shuriken.AddOnTriggerEnterCallBack("Enter_GroundThroughGroundGroundSlopeWall", (other) =>
                            {
                                // Unlike the grenade, a shuriken also stops on Wall.
                                if (other.transform.CompareTag("Ground") ||
                                other.transform.CompareTag("ThroughGround") ||
                                other.transform.CompareTag("GroundSlope") ||
                                other.transform.CompareTag("Wall"))
                                {
                                    // Clears velocity, then returns the shuriken to the pool.
                                    ec_Shuriken.rb.velocity = Vector2.zero;
                                    ec_Shuriken.PushPool();

                                    // Assigns the collision prefab path to the one local shared by
                                    // all eight closures.
                                    effectPrefabPath = playerController.LoadResourcesPrefabsPath + "Effect_Attribute_ShurikenCollision";
                                    // The collision effect has no owner and no setup callback. It
                                    // takes the shuriken's position and its rotation turned 180
                                    // degrees about z, so it faces back along the flight path.
                                    ToolExpand.CreateEffect(
                                        effectPrefabPath,
                                        null,
                                        ec_Shuriken.transform.position,
                                        ec_Shuriken.transform.rotation * Quaternion.AngleAxis(180, Vector3.forward),
                                        null,
                                        false,
                                        true);
                                }
                            });
                        },
                        false,
                        true);
                }
            }
        /// <summary>
        /// Closes the initializer; as with the dodge delegate, one delegate instance is kept for
        /// each object.
        /// </summary>
        ;

    /// <summary>
    /// 道具冷却时间缩短50%_数据
    /// </summary>
    public PlayerAdditionalAttributeItemSaveFileDataClass IsReducedCooldownTime { get => isReducedCooldownTime; set => isReducedCooldownTime = value; }

    /// <summary>
    /// 道具冷却时间缩短50%_固定
    /// </summary>
    public float ReducedCooldownTime_Fixed { get; } = 0.5f;

    /// <summary>
    /// 受伤后短时间内返还造成伤害的50%的生命值_数据
    /// </summary>
    public PlayerAdditionalAttributeItemSaveFileDataClass IsAttackReturnHP { get => isAttackReturnHP; set => isAttackReturnHP = value; }

    /// <summary>
    /// 受伤后短时间内返还造成伤害的50%的生命值数值_固定
    /// </summary>
    public float AttackReturnHPValue_Fixed { get; } = 0.5f;

    /// <summary>
    /// 不受控制_数据
    /// </summary>
    public PlayerAdditionalAttributeItemSaveFileDataClass IsNotBeControl { get => isNotBeControl; set => isNotBeControl = value; }

    /// <summary>
    /// 使用恢复HP道具时间缩减50%_数据
    /// </summary>
    public PlayerAdditionalAttributeItemSaveFileDataClass IsReduceRecoveryHPItemGetKeyTime { get => isReduceRecoveryHPItemGetKeyTime; set => isReduceRecoveryHPItemGetKeyTime = value; }

    /// <summary>
    /// 击杀敌人恢复当前生命值上限5%的生命值_数据
    /// </summary>
    public PlayerAdditionalAttributeItemSaveFileDataClass IsEnemyDeathRecoveryHP { get => isEnemyDeathRecoveryHP; set => isEnemyDeathRecoveryHP = value; }

    /// <summary>
    /// 击杀敌人恢复当前生命值上限5%的生命值数值_固定
    /// </summary>
    public float EnemyDeathRecoveryHPValue_Fixed { get; } = 0.05f;

    /// <summary>
    /// 恢复HP道具恢复量提升至100%_数据
    /// </summary>
    public PlayerAdditionalAttributeItemSaveFileDataClass IsChangeRecoveryHPValue { get => isChangeRecoveryHPValue; set => isChangeRecoveryHPValue = value; }

    /// <summary>
    /// 恢复HP道具恢复量提升至100%数值_固定
    /// </summary>
    public float ChangeRecoveryHPValue_Fixed { get; } = 1.0f;

    /// <summary>
    /// 受伤状态后1秒内免疫伤害_数据
    /// </summary>
    public PlayerAdditionalAttributeItemSaveFileDataClass IsAdditionalAvoidBeHurtTime { get => isAdditionalAvoidBeHurtTime; set => isAdditionalAvoidBeHurtTime = value; }

    /// <summary>
    /// 受伤状态后1秒内免疫伤害数值_固定
    /// </summary>
    public float AdditionalAvoidBeHurtTimeValue_Fixed { get; } = 1.0f;

    /// <summary>
    /// 闪避冷却时间减少50%_数据
    /// </summary>
    public PlayerAdditionalAttributeItemSaveFileDataClass IsChangeDodgeCDTime { get => isChangeDodgeCDTime; set => isChangeDodgeCDTime = value; }

    /// <summary>
    /// 闪避冷却时间减少50%数值_固定
    /// </summary>
    public float ChangeDodgeCDTimeValuePercentage_Fixed { get; } = 0.5f;

    /// <summary>
    /// 闪避距离+15%_数据
    /// </summary>
    public PlayerAdditionalAttributeItemSaveFileDataClass IsAdditionalDodgeDistance { get => isAdditionalDodgeDistance; set => isAdditionalDodgeDistance = value; }

    /// <summary>
    /// 闪避距离+15%数值_固定
    /// </summary>
    public float AdditionalDodgeDistanceValue_Fixed { get; } = 0.15f;

    /// <summary>
    /// 生命值越低移动速度越快_数据
    /// </summary>
    public PlayerAdditionalAttributeItemSaveFileDataClass IsLowHPHighSpeed { get => isLowHPHighSpeed; set => isLowHPHighSpeed = value; }

    /// <summary>
    /// 生命值越低移动速度越快字典
    /// 1.关键值为生命值和当前生命值的百分比
    /// 2.值为额外移动速度
    /// </summary>
    public Dictionary<float, float> LowHPHighSpeedDictionary_Fixed { get; } = new Dictionary<float, float>() { { 0.5f, 2 }, { 0.1f, 3 } };

    /// <summary>
    /// 脱战状态6秒后移动速度+3_数据
    /// </summary>
    public PlayerAdditionalAttributeItemSaveFileDataClass IsOutofFightingAdditionalSpeed { get => isOutofFightingAdditionalSpeed; set => isOutofFightingAdditionalSpeed = value; }

    /// <summary>
    /// 脱战额外速度状态，是否战斗中_数据
    /// (不攻击敌人或被敌人攻击6秒后（脱战）触发)
    /// (攻击敌人或被敌人攻击后（战斗）状态消失)
    /// </summary>
    public bool OutofFighting_IsFighting
    {
        // Returns the stored flag only when the perk item is checked.
        get
        {
            // When the item is checked, the real combat state is reported.
            if (isOutofFightingAdditionalSpeed.IsAttributeItemCheck)
                return outofFighting_IsFighting;
            // With the perk off, every caller sees "not fighting".
            return false;
        }
        // A write of true enters combat and restarts the countdown. A write of false only stores
        // the value; it raises no event and does not stop the timer.
        set
        {
            // When the perk item is not checked, the write is dropped entirely: no state change,
            // no event, no timer.
            if (isOutofFightingAdditionalSpeed.IsAttributeItemCheck)
            {
                //是否改变
                bool isChange = false;
                // Compares against the old value before overwriting it, so that a real transition
                // can be told apart from a repeat.
                if (outofFighting_IsFighting != value)
                {
                    // Marks that the state actually changed.
                    isChange = true;
                }
                // Stores the new value before any event or timer work.
                outofFighting_IsFighting = value;
                // Only entering combat triggers the speed and timer logic.
                if (outofFighting_IsFighting)
                {
                    // The speed-decrease event fires only on a false-to-true transition, so
                    // repeated hits during combat do not fire it again.
                    if (isChange)
                    {
                        //更新玩家移动速度
                        BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.玩家移动速度减少, BaseSingleManage<PlayerManage>.Instance.PlayerControl);
                    }
                    //设置计时
                    ToolExpand.TimeExpand.StopCountdownTiming(BaseSingleManage<PlayerManage>.Instance.PlayerControl, "OutofFightingAdditionalSpeed");
                    // Stopping the timer first and then starting it restarts the countdown on
                    // every true write. Example: hits at 0s and 4s put the end at 10s. On expiry,
                    // the backing field is cleared directly, without the setter, and the
                    // speed-increase event fires.
                    ToolExpand.TimeExpand.StartCountdownTiming(
                        BaseSingleManage<PlayerManage>.Instance.PlayerControl,
                        BaseSingleManage<PlayerManage>.Instance.PlayerControl, "OutofFightingAdditionalSpeed", outofFightingTimeValue_Fixed, 0,
                        (() =>
                        {
                            //设置状态
                            outofFighting_IsFighting = false;
                            //更新玩家移动速度
                            BaseSingleManage<EventCenterManage>.Instance.EventTrigger<CharacterController>(EventEnum.玩家移动速度增加, BaseSingleManage<PlayerManage>.Instance.PlayerControl);
                        })
                    );
                }
            }
        }
    }

    /// <summary>
    /// 脱战额外速度数值_固定
    /// (不攻击敌人或被敌人攻击6秒后（脱战）触发)
    /// (攻击敌人或被敌人攻击后（战斗）状态消失)
    /// </summary>
    public float OutofFightingAdditionalSpeedValue_Fixed { get; } = 3f;

    /// <summary>
    /// 填充型武器初始双倍弹药_数据
    /// (只识别布隆邓达和火锤)
    /// </summary>
    public PlayerAdditionalAttributeItemSaveFileDataClass IsAdditionalWeaponUseWearItemMaxCount { get => isAdditionalWeaponUseWearItemMaxCount; set => isAdditionalWeaponUseWearItemMaxCount = value; }

    /// <summary>
    /// 填充型武器初始双倍弹药数值_固定
    /// (只识别布隆邓达和火锤)
    /// </summary>
    public float AdditionalWeaponUseWearItemMaxCountValue_Fixed { get; } = 1.0f;

    /// <summary>
    /// 增加50%远程武器弹药填充速度_数据
    /// </summary>
    public PlayerAdditionalAttributeItemSaveFileDataClass IsAdditionalFarRangeWeaponBulletCDTime { get => isAdditionalFarRangeWeaponBulletCDTime; set => isAdditionalFarRangeWeaponBulletCDTime = value; }

    /// <summary>
    /// 增加50%远程武器弹药填充速度数值_固定
    /// </summary>
    public float AdditionalFarRangeWeaponBulletCDTimeValue_Fixed { get; } = 0.5f;

    /// <summary>
    /// 额外30%金币掉落值_数据
    /// </summary>
    public PlayerAdditionalAttributeItemSaveFileDataClass IsAdditionalGetMoneyCount { get => isAdditionalGetMoneyCount; set => isAdditionalGetMoneyCount = value; }

    /// <summary>
    /// 额外30%金币掉落值数值_固定
    /// </summary>
    public float AdditionalGetMoneyCountValue_Fixed { get; } = 0.3f;

    /// <summary>
    /// 构建
    /// </summary>
    public PlayerAdditionalAttributeSaveFileDataClass()
    {
        //狂暴
        isAdditionalCritProbability = new PlayerAdditionalAttributeItemSaveFileDataClass("狂暴", "NotInstantiate/Images/Icons/AdditionalAttributeIcons/Icon_IsAdditionalCritProbability", "暴击率提升25%");
        //钢铁意志
        isBeHurtNotBreakAttack = new PlayerAdditionalAttributeItemSaveFileDataClass("钢铁意志", "NotInstantiate/Images/Icons/AdditionalAttributeIcons/Icon_IsBeHurtNotBreakAttack", "受到伤害仅会扣血,攻击不会被中断");
        //猛进
        isStayAttackAdditionalAttackPower = new PlayerAdditionalAttributeItemSaveFileDataClass("猛进", "NotInstantiate/Images/Icons/AdditionalAttributeIcons/Icon_IsStayAttackAdditionalAttackPower", "持续输出伤害递进，持续攻击每次伤害加+10%（最多叠加五层）");
        //勇气
        isLowHPHighAttackPower = new PlayerAdditionalAttributeItemSaveFileDataClass("勇气", "NotInstantiate/Images/Icons/AdditionalAttributeIcons/Icon_IsLowHPHighAttackPower", "生命值越低伤害越高（生命值低于50%伤害+20%，生命值低于10%伤害+30%）");
        //恶魔的交易
        isAdditionalBeHurtValueAdditionalAttackPower = new PlayerAdditionalAttributeItemSaveFileDataClass("恶魔的交易", "NotInstantiate/Images/Icons/AdditionalAttributeIcons/Icon_IsAdditionalBeHurtValueAdditionalAttackPower", "受到伤害为原来的两倍，伤害增加50%");
        //恶魔之力
        isAdditionalBeHurtValueAdditionalCritProbability = new PlayerAdditionalAttributeItemSaveFileDataClass("恶魔之力", "NotInstantiate/Images/Icons/AdditionalAttributeIcons/Icon_IsAdditionalBeHurtValueAdditionalCritProbability", "受到伤害为原来的两倍，暴击率增加50%");
        //转换之力
        isAdditionalBeHurtValueAdditionalSpeed = new PlayerAdditionalAttributeItemSaveFileDataClass("转换之力", "NotInstantiate/Images/Icons/AdditionalAttributeIcons/Icon_IsAdditionalBeHurtValueAdditionalSpeed", "受到伤害为原来的两倍，移动速度+5");
        //神愤
        isChangeCritHurtValue = new PlayerAdditionalAttributeItemSaveFileDataClass("神愤", "NotInstantiate/Images/Icons/AdditionalAttributeIcons/Icon_IsChangeCritHurtValue", "暴击伤害从2倍变为3倍");
        //刺杀
        isBackstabAdditionalAttackPower = new PlayerAdditionalAttributeItemSaveFileDataClass("刺杀", "NotInstantiate/Images/Icons/AdditionalAttributeIcons/Icon_IsBackstabAdditionalAttackPower", "在敌人后方造成伤害+20%");
        //佣兵的馈赠
        isDodgeAdditionalCallBack = new PlayerAdditionalAttributeItemSaveFileDataClass("佣兵的馈赠", "NotInstantiate/Images/Icons/AdditionalAttributeIcons/Icon_IsDodgeAdditionalCallBack", "闪避时会留下一枚手雷");
        //大师的礼物
        isBeHurtAdditionalCallBack = new PlayerAdditionalAttributeItemSaveFileDataClass("大师的礼物", "NotInstantiate/Images/Icons/AdditionalAttributeIcons/Icon_IsBeHurtAdditionalCallBack", "受到伤害后会自身炸一圈飞镖");
        //魔法师的誓约
        isReducedCooldownTime = new PlayerAdditionalAttributeItemSaveFileDataClass("魔法师的誓约", "NotInstantiate/Images/Icons/AdditionalAttributeIcons/Icon_IsReducedCooldownTime", "道具冷却时间缩短50%");
        //夺取
        isAttackReturnHP = new PlayerAdditionalAttributeItemSaveFileDataClass("夺取", "NotInstantiate/Images/Icons/AdditionalAttributeIcons/Icon_IsAttackReturnHP", "受伤后短时间内返还造成伤害的50%的生命值");
        //稳重
        isNotBeControl = new PlayerAdditionalAttributeItemSaveFileDataClass("稳重", "NotInstantiate/Images/Icons/AdditionalAttributeIcons/Icon_IsNotBeControl", "不受控制效果影响");
        //敏捷
        isReduceRecoveryHPItemGetKeyTime = new PlayerAdditionalAttributeItemSaveFileDataClass("敏捷", "NotInstantiate/Images/Icons/AdditionalAttributeIcons/Icon_IsReduceRecoveryHPItemGetKeyTime", "使用恢复HP道具时间缩减50%");
        //掠夺
        isEnemyDeathRecoveryHP = new PlayerAdditionalAttributeItemSaveFileDataClass("掠夺", "NotInstantiate/Images/Icons/AdditionalAttributeIcons/Icon_IsEnemyDeathRecoveryHP", "击杀敌人恢复当前生命值上限5%的生命值");
        //额外恢复
        isChangeRecoveryHPValue = new PlayerAdditionalAttributeItemSaveFileDataClass("额外恢复", "NotInstantiate/Images/Icons/AdditionalAttributeIcons/Icon_IsChangeRecoveryHPValue", "恢复HP道具恢复量提升至100%");
        //保护
        isAdditionalAvoidBeHurtTime = new PlayerAdditionalAttributeItemSaveFileDataClass("保护", "NotInstantiate/Images/Icons/AdditionalAttributeIcons/Icon_IsAdditionalAvoidBeHurtTime", "受伤状态后1秒内免疫伤害");
        //灵敏闪避
        isChangeDodgeCDTime = new PlayerAdditionalAttributeItemSaveFileDataClass("灵敏闪避", "NotInstantiate/Images/Icons/AdditionalAttributeIcons/Icon_IsChangeDodgeCDTime", "闪避冷却时间减少50%");
        //极限闪避
        isAdditionalDodgeDistance = new PlayerAdditionalAttributeItemSaveFileDataClass("极限闪避", "NotInstantiate/Images/Icons/AdditionalAttributeIcons/Icon_IsAdditionalDodgeDistance", "闪避距离+15%");
        //急行
        isLowHPHighSpeed = new PlayerAdditionalAttributeItemSaveFileDataClass("急行", "NotInstantiate/Images/Icons/AdditionalAttributeIcons/Icon_IsLowHPHighSpeed", "生命值越低移动速度越快（生命值低于50%移动速度+2，生命值低于10%移动速度+3）");
        //加速
        isOutofFightingAdditionalSpeed = new PlayerAdditionalAttributeItemSaveFileDataClass("加速", "NotInstantiate/Images/Icons/AdditionalAttributeIcons/Icon_IsOutofFightingAdditionalSpeed", "脱战状态6秒后（不攻击敌人或被敌人攻击6秒后）移动速度+3");
        // The countdown in the OutofFighting_IsFighting setter reads this duration each time it
        // restarts. Because the field is not serialized, this constructor assignment is its only
        // value.
        outofFightingTimeValue_Fixed = 6.0f;
        //充足补给
        isAdditionalWeaponUseWearItemMaxCount = new PlayerAdditionalAttributeItemSaveFileDataClass("充足补给", "NotInstantiate/Images/Icons/AdditionalAttributeIcons/Icon_IsAdditionalWeaponUseWearItemMaxCount", "填充型武器初始双倍弹药");
        //灵敏填充
        isAdditionalFarRangeWeaponBulletCDTime = new PlayerAdditionalAttributeItemSaveFileDataClass("灵敏填充", "NotInstantiate/Images/Icons/AdditionalAttributeIcons/Icon_IsAdditionalFarRangeWeaponBulletCDTime", "增加50%远程武器弹药填充速度");
        //赏金
        isAdditionalGetMoneyCount = new PlayerAdditionalAttributeItemSaveFileDataClass("赏金", "NotInstantiate/Images/Icons/AdditionalAttributeIcons/Icon_IsAdditionalGetMoneyCount", "额外30%金币掉落");
    }
}
