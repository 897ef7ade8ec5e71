/*
 * Runs an abstract enemy on top of CharacterController. Each Update drives a status machine over
 * CurrentAnimationStatus (待机, 行走, 战斗, 受伤, 死亡): the enemy idles, wanders, sweeps a ray for the
 * player, builds Hostility, and enters combat once Hostility reaches 100. Physics callbacks switch
 * gravity and collider trigger mode against ground and wall tags. BeHurt spends damage through
 * shield, HP and toughness, then picks death, 晕眩, a hurt animation or combat. Named countdowns
 * ("WaitMove", "Moving", "ReadyAttack", toughness restore, effect-status ends) hold the timing,
 * and ResetToIdle, ResetEnemy, FightingFinish and Death stop them. InitCharacterController looks
 * up BodyDirection, the collider and the animator that the behaviour code uses, and
 * EnemySaveFileData builds the save snapshot.
 */
using System.Collections.Generic;
using UnityEngine;
using static ToolExpand;
using DG.Tweening;
using UnityEngine.Events;

/// <summary>
/// Concrete enemies fill in the empty hooks (PlayAttackAnimation, ShowAttackWarning,
/// EndEnemyAnimation) and may override the virtual behaviour steps such as FightingBehavior,
/// WaitToAttack or ExceedChaseDistanceBehavior.
/// </summary>
public abstract class EnemyController : CharacterController
{
    #region Enemy 角色參數
    /// <summary>
    /// 是否允許战斗
    /// </summary>
    public bool IsAllowFighting = true;

    /// <summary>
    /// 角色行走速度
    /// </summary>
    public float Speed = 1.5f;

    /// <summary>
    /// 战斗移动速度
    /// </summary>
    public float FightingMoveSpeed = 1.5f;

    /// <summary>
    /// 攻击间隔时间
    /// </summary>
    public float AttackIntervalTime = 2f;

    /// <summary>
    /// 等待移动时间
    /// </summary>
    public float WaitMoveTime = 1.5f;

    /// <summary>
    /// 移动允许时间
    /// </summary>
    public float AllowMovingTime = 5f;

    /// <summary>
    /// 攻击距离
    /// </summary>
    public float AttackDistance = 18f;

    /// <summary>
    /// 近距离攻击距离
    /// </summary>
    public float CloseAttackDistance = 18f;

    /// <summary>
    /// 搜索距离
    /// </summary>
    public float SearchDistance = 24f;

    /// <summary>
    /// 最大搜索偏移角度
    /// </summary>
    public float SearchAngleMax = 0f;

    /// <summary>
    /// 最小搜索偏移角度
    /// </summary>
    public float SearchAngleMin = 180f;

    /// <summary>
    /// 追击距离
    /// </summary>
    public float ChaseDistance = 30f;

    /// <summary>
    /// 最大追击偏移角度
    /// </summary>
    public float ChaseAngleMax = 90f;

    /// <summary>
    /// 最小追击偏移角度
    /// </summary>
    public float ChaseAngleMin = 0f;

    /// <summary>
    /// 移动邊界偵測角度
    /// </summary>
    public float OnMoveBorderDetectAngle = -50f;

    /// <summary>
    /// 是否測試改變身體方向
    /// </summary>
    public bool IsTestChangeBodyDirection = false;

    /// <summary>
    /// 敌人產生機率
    /// </summary>
    public float EnemyCreateProbability;

    /// <summary>
    /// 敌人名称
    /// </summary>
    public string EnemyName { get; protected set; } = string.Empty;

    /// <summary>
    /// 在第几个地图
    /// </summary>
    public int AtMapIndex = 1;

    /// <summary>
    /// 仇恨值（不會小於0，100則進入戰鬥）
    /// </summary>
    [HideInInspector]
    public float Hostility { get { return _hostility; } protected set { _hostility = Mathf.Clamp(value, 0, 100); } }
    /// <summary>
    /// Written only through the Hostility setter, which clamps to 0..100: setting 130 stores 100
    /// and setting -3 stores 0.
    /// </summary>
    private float _hostility;

    /// <summary>
    /// 敌人存檔檔案資料
    /// </summary>
    [HideInInspector]
    public EnemySaveFileDataClass EnemySaveFileData
    {
        get
        {
            // The getter builds a new snapshot on every read and does not cache it.
            EnemySaveFileDataClass enemySaveFileData = new EnemySaveFileDataClass();
            enemySaveFileData.ResourcePrefabPath = ResourcePrefabPath;
            enemySaveFileData.CharacterData = CharacterData;
            // A boss saves the base class's initialTransformPosition rather than its live
            // position, so loading puts it back at its starting point.
            enemySaveFileData.CharacterTransformPosition = this is EnemyBossController ? initialTransformPosition : transform.position;
            enemySaveFileData.BodyQuaternion = BodyDirection.rotation;
            // Only 行走 is kept as it is; combat, hurt and death statuses are all saved as 待机.
            enemySaveFileData.CharacterAnimationStatus = (CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.行走)) ? CurrentAnimationStatus : CharacterAnimationStatusEnum.待机;
            enemySaveFileData.TrophyMoneyCount = bountyMoneyCount;
            enemySaveFileData.TrophyCrystalCount = bountyCrystalCount;
            return enemySaveFileData;
        }
    }

    /// <summary>
    /// 是否不移動位置
    /// </summary>
    public bool IsNotMovePosition { get; protected set; }

    /// <summary>
    /// 敌人資料
    /// </summary>
    protected EnemyDataClass EnemyData { get; set; }

    /// <summary>
    /// 是否允许打断行为的动画
    /// </summary>
    protected bool allowBreakAnimation = true;

    /// <summary>
    /// 是否允许播放受伤动画
    /// </summary>
    protected bool allowPlayBeHurtAnimation = true;

    /// <summary>
    /// 是否不受到伤害
    /// </summary>
    [HideInInspector]
    public bool IsNotBeHurt
    {
        get
        {
            // BeHurt returns at its first line when this is true, so a dead enemy takes no further
            // damage, effects or events.
            return IsAvoidBeHurt || CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.死亡);
        }
    }

    /// <summary>
    /// 是否允许转变身体方向
    /// </summary>
    protected bool isAllowChangeDirection = true;

    /// <summary>
    /// 是否隨機身體方向
    /// </summary>
    protected bool isRandomBodyDirection = true;

    /// <summary>
    /// 是否為近戰敌人
    /// </summary>
    protected bool isCloseCombatEnemy = true;

    protected float beHurtToDizzyThreshold = 0.3f;
    protected float beHurtToDizzyStayTime = 3f;
    protected float randomAdditionalHPMin = 0.24f;
    protected float randomAdditionalHPMax = 0.3f;
    protected float randomAdditionalAttackPowerMin = 0.9f;
    protected float randomAdditionalAttackPowerMax = 1.1f;

    /// <summary>
    /// Passed as the last argument of the "ReadyAttack" countdown. Set to 0 once an attack becomes
    /// ready, and back to AttackIntervalTime by FightingFinish.
    /// </summary>
    protected float defaultAttackTime;
    /// <summary>
    /// Set when Hostility reaches 100 in UpdateBehavior or through SetTarget. Cleared when the
    /// target dies in Fighting or by FightingFinish.
    /// </summary>
    protected CharacterController targetController;
    /// <summary>
    /// Set by border detection, or with 50% chance when "Moving" ends. Consumed by the "WaitMove"
    /// callback, which turns the body and then clears it.
    /// </summary>
    protected bool changeDirection;
    /// <summary>
    /// A default (all-zero) quaternion counts as unset, and the "WaitMove" callback then turns 180°
    /// instead.
    /// </summary>
    protected Quaternion limitDirection;
    /// <summary>
    /// Holds an x sign (or 0) in which BeAttackForce and AttackForce refuse impulses, unless
    /// mandatoryForce is set. Walls set it to minus their right.x, an edge sets it to the facing x,
    /// and 0 blocks nothing.
    /// </summary>
    protected float noForceDirection;
    protected bool mandatoryForce;
    protected bool isReadyAttack;
    protected bool isAttacking;
    protected bool IsAvoidBeHurt;
    /// <summary>
    /// The three initial values are captured in InitCharacterController. They are the centres that
    /// Attack, BackToIdle and the "WaitMove" callback randomise around, because those methods
    /// overwrite the public fields.
    /// </summary>
    protected float initialAttackIntervalTime;
    protected float initialWaitMoveTime;
    protected float initialAllowMovingTime;
    protected bool onMoveBorder;
    /// <summary>
    /// Passed as the last argument of the "WaitMove" countdown. The callback sets it to 0, and
    /// FightingFinish sets it back to WaitMoveTime.
    /// </summary>
    protected float defaultWaitMoveTime;
    protected bool noBeAttackForce;
    private int lastUniversalMethodIndex;
    protected float unitForceDistance;
    protected bool noBeHitDizzy;
    protected string loadResourcesPrefabsPath;
    protected string soundResourcesPrefabsPath;
    /// <summary>
    /// These two fields hold the sweep state of SearchTarget: the current ray angle and the step
    /// added each call, which is +15, -15 or an unset value.
    /// </summary>
    protected float targetRayAngle;
    protected float targetRayChangeValue;
    /// <summary>
    /// Effects registered here are pushed back to the pool when the enemy is hurt-started, stunned
    /// or killed by a hit.
    /// </summary>
    protected List<EffectController> beHurtHideEffectList;
    protected float totalBeHurtVolume;
    /// <summary>
    /// The drop counts that CreateBounty spawns. They are saved as TrophyMoneyCount and
    /// TrophyCrystalCount.
    /// </summary>
    protected int bountyMoneyCount;
    protected int bountyCrystalCount;
    /// <summary>
    /// Working sweep bounds. They lock onto the target's angle once it is seen, widen to ±180 while
    /// 受伤, and are restored from SearchAngleMax and SearchAngleMin when the player is lost.
    /// </summary>
    protected float searchAngleMax;
    protected float searchAngleMin;
    #endregion

    #region Enemy 生命周期
    /// <summary>
    /// Start is overridden as empty, so no setup runs from Unity's Start here; it comes from
    /// InitCharacterController.
    /// </summary>
    protected override void Start() { }
    protected override void Update()
    {
        // Base update runs before any enemy logic each frame.
        base.Update();
        if (IsTestChangeBodyDirection)
        {
            // A one-shot inspector toggle: it clears itself at once and flips the body 180° about
            // Y.
            IsTestChangeBodyDirection = false;
            BodyDirection.rotation *= Quaternion.Euler(0, 180f, 0);
            ChangeBodyRotation(false, true);
        }
        // While actions are disabled, only the death path is processed; a dead, stunned, rooted or
        // sleeping enemy does nothing else this frame.
        if (!AllowAction)
        {
            if (CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.死亡))
            {
                if (CharacterAnimator)
                {
                    AnimatorStateInfo animatorStateInfo = CharacterAnimator.GetCurrentAnimatorStateInfo(0);
                    // normalizedTime >= 1 means the Death state has played through at least once.
                    if (animatorStateInfo.IsName("Death") && animatorStateInfo.normalizedTime >= 1)
                    {
                        // A 3.5 s fallback finishes the death even if the ground check below never
                        // passes. It calls DeathAnimationEnd only if the object is still active,
                        // which avoids a second finish after an earlier one deactivated it.
                        this.StartCountdownTiming(this, "DeathAnimationEnd", 3.5f, 0, () =>
                        {
                            isDeathAnimationEnd = true;
                            if (gameObject.activeSelf) { DeathAnimationEnd(); }
                        });
                        if (!isDeathAnimationEnd)
                        {
                            if (!rb.isKinematic && characterCollider)
                            {
                                // The enemy finishes as soon as a box under BodyDirection hits
                                // SceneObjectLayer within its local height + 1, or it falls at
                                // -250 or faster. The box half-width is ceil(collider width)/2, so
                                // a 2.3 wide collider gives 1.5.
                                if (Physics.BoxCast(new Vector3(BodyDirection.position.x, BodyDirection.position.y), new Vector3(Mathf.Ceil(characterCollider.bounds.size.x) / 2f, 0f, 10f), Vector3.down, Quaternion.identity, Mathf.Abs(BodyDirection.localPosition.y) + 1, LayerMask.GetMask("SceneObjectLayer")) || rb.velocity.y <= -250)
                                {
                                    isDeathAnimationEnd = true;
                                    DeathAnimationEnd();
                                }
                            }
                            else
                            {
                                // A kinematic body or one with no collider cannot be checked for
                                // landing, so it finishes at once.
                                isDeathAnimationEnd = true;
                                DeathAnimationEnd();
                            }
                        }
                    }
                }
            }
            return;
        }
        // Only x and y count, because both positions are cast to Vector2. At 200 units or more
        // from the player, the enemy is reset to idle, its actions are disabled and its animator
        // is switched off.
        if (Vector3.Distance((Vector2)transform.position, (Vector2)BaseSingleManage<PlayerManage>.Instance.PlayerTransform.position) >= 200)
        {
            ResetToIdle();
            AllowAction = false;
            CharacterAnimator.enabled = false;
            return;
        }
        UpdateBehavior();
    }
    protected virtual void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.tag == "Ground" || collision.transform.tag == "ThroughGround" || collision.transform.tag == "GroundSlope")
        {
            // Landing switches gravity off, zeroes vertical speed and turns the collider into a
            // trigger. Later ground contacts then arrive through OnTrigger* instead of collisions,
            // and the transform snaps to the surface.
            rb.useGravity = false;
            rb.velocity = new Vector3(rb.velocity.x, 0);
            characterCollider.isTrigger = true;
            SetTransformOnGroundWall(collision.collider, characterCollider);
        }
        if (collision.transform.tag == "Player")
        {
            // Touching the player also switches to trigger mode, so the two pass through each
            // other, and horizontal speed is stopped.
            characterCollider.isTrigger = true;
            rb.velocity = new Vector3(0, rb.velocity.y);
        }
        if (collision.transform.tag == "Wall")
        {
            rb.velocity = new Vector3(0, rb.velocity.y);
        }
    }
    protected virtual void OnCollisionStay(Collision collision)
    {
        if (collision.transform.tag == "Ground" || collision.transform.tag == "ThroughGround" || collision.transform.tag == "GroundSlope")
        {
            // This applies only while not rising, so an upward launch is not cut short by the
            // ground it is leaving.
            if (rb.velocity.y <= 0)
            {
                rb.useGravity = false;
                characterCollider.isTrigger = true;
            }
        }
        if (collision.transform.tag == "Player")
        {
            characterCollider.isTrigger = true;
            rb.velocity = new Vector3(0, rb.velocity.y);
        }
    }
    protected virtual void OnCollisionExit(Collision collision)
    {
        if (collision.transform.tag == "Enemy")
        {
            // An idle enemy separating from another enemy stops completely, so a shove does not
            // leave it sliding.
            if (CurrentAnimationStatus == CharacterAnimationStatusEnum.待机)
            {
                rb.velocity = Vector3.zero;
            }
        }
    }
    protected virtual void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "Ground" || other.transform.tag == "ThroughGround" || other.transform.tag == "GroundSlope")
        {
            // During an attack, gravity and vertical speed are left alone, so attack forces such
            // as AttackForceY can lift the enemy off the ground.
            if (!isAttacking)
            {
                rb.useGravity = false;
                rb.velocity = new Vector3(rb.velocity.x, 0);
            }
            SetTransformOnGroundWall(other, characterCollider);
        }
        SetTransformOnGroundWall(other, characterCollider);
        if (other.transform.tag == "Wall")
        {
            // Blocks later forces along the wall's negative right axis. A velocity with a negative
            // dot against the wall's right is moving that way, so its x is cut; while 受伤 it is cut
            // regardless of direction.
            noForceDirection = -other.transform.right.x;
            float dot = Vector3.Dot(rb.velocity, other.transform.right);
            if (CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.受伤) || dot < 0) { rb.velocity = new Vector3(0, rb.velocity.y); }
        }
    }
    protected virtual void OnTriggerStay(Collider other)
    {
        if (other.transform.tag == "Ground" || other.transform.tag == "ThroughGround" || other.transform.tag == "GroundSlope")
        {
            if (rb.velocity.y <= 0 && !isAttacking)
            {
                // At rest on the ground, the enemy stays weightless in trigger mode. Still falling
                // while inside ground means gravity goes off and the fall is stopped.
                if (rb.velocity.y == 0)
                {
                    rb.useGravity = false;
                    characterCollider.isTrigger = true;
                }
                else if (rb.velocity.y < 0)
                {
                    rb.useGravity = false;
                    rb.velocity = new Vector3(rb.velocity.x, 0);
                }
            }
        }
        SetTransformOnGroundWall(other, characterCollider);
        // Runs every frame of overlap, so a player standing inside the enemy keeps being pushed
        // out.
        RepelOther(other);
        if (other.transform.tag == "Wall")
        {
            noForceDirection = -other.transform.right.x;
            float dot = Vector3.Dot(rb.velocity, other.transform.right);
            if (CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.受伤) || dot < 0) { rb.velocity = new Vector3(0, rb.velocity.y); }
        }
    }
    protected virtual void OnTriggerExit(Collider other)
    {
        if (other.transform.tag == "Ground" || other.transform.tag == "ThroughGround" || other.transform.tag == "GroundSlope")
        {
            // A mandatory force keeps its own motion. Otherwise walking off an edge zeroes
            // vertical speed (unless attacking, hurt or dead, which keep their arc) and turns
            // gravity back on so the fall starts from rest.
            if (!mandatoryForce)
            {
                if (!isAttacking && !CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.受伤, CharacterAnimationStatusEnum.死亡)) { rb.velocity = new Vector3(rb.velocity.x, 0); }
                rb.useGravity = true;
            }
        }
        if (other.transform.tag == "Wall")
        {
            // Leaving a wall removes its force block.
            noForceDirection = 0f;
        }
    }
    #endregion

    /// <summary>
    /// 更新活动行为
    /// </summary>
    protected virtual void UpdateBehavior()
    {
        // 晕眩, 定身 and 冰冻 suspend all behaviour, including border checks and target search.
        if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩, CharacterEffectStatusEnum.定身, CharacterEffectStatusEnum.冰冻)) { return; }
        // Border detection runs before the status switch, so a walking enemy at an edge is reset
        // to idle before MoveBehavior would move it.
        OnMoveBorderDetect();
        // Only the 受伤 case sets this to 100. Any sighting while hurt then reaches the combat
        // threshold at once.
        float hurtHostility = 0;
        switch (CurrentAnimationStatus)
        {
            case CharacterAnimationStatusEnum.待机:
                IdleBehavior();
                if (CharacterAnimator)
                {
                    // FightingStatus moves 0.05 per frame toward 0 outside combat and toward 1 in
                    // 战斗; going from 1 to 0 takes 20 frames.
                    CharacterAnimator.SetFloat("FightingStatus", Mathf.Clamp(CharacterAnimator.GetFloat("FightingStatus") - 0.05f, 0, 1));
                }
                break;
            case CharacterAnimationStatusEnum.行走:
                MoveBehavior();
                if (CharacterAnimator)
                {
                    CharacterAnimator.SetFloat("FightingStatus", Mathf.Clamp(CharacterAnimator.GetFloat("FightingStatus") - 0.05f, 0, 1));
                }
                break;
            case CharacterAnimationStatusEnum.战斗:
                if (!IsAllowFighting)
                {
                    // With fighting disabled, a 战斗 status falls back to 待机. The status is also
                    // recorded as last so ToFighting will not restore 战斗.
                    CurrentAnimationStatus = CharacterAnimationStatusEnum.待机;
                    lastAnimationStatus = CurrentAnimationStatus;
                    return;
                }
                if (CharacterAnimator)
                {
                    CharacterAnimator.SetFloat("FightingStatus", Mathf.Clamp(CharacterAnimator.GetFloat("FightingStatus") + 0.05f, 0, 1));
                }
                Fighting();
                break;
            case CharacterAnimationStatusEnum.死亡:
                break;
            case CharacterAnimationStatusEnum.受伤:
                // Getting hurt widens the sweep to a full circle, so an attacker behind the enemy
                // can still be found.
                searchAngleMax = 180f;
                searchAngleMin = -180f;
                hurtHostility = 100f;
                break;
        }
        if (!IsAllowFighting) { return; }
        // The search runs only while there is no target. Once a target is set, Fighting and
        // ExceedFightingChase track it instead.
        if (!targetController)
        {
            // The player and scene layers are both cast against. GetTargetTransformByRaycastHit
            // takes only the nearest hit, so scene geometry in front blocks sight.
            RaycastHit[] hitInfos = SearchTarget(LayerMask.GetMask("Player", "SceneObjectLayer"), (Vector2)BodyDirection.position, searchAngleMax, searchAngleMin);
            Transform targetTransform = GetTargetTransformByRaycastHit(hitInfos);
            if (targetTransform)
            {
                CharacterController controller = targetTransform.GetComponent<CharacterController>();
                // A dead or unfightable player is ignored with no change to hostility.
                if (controller.IsDeath || controller.IsNotBeFighting) { return; }
                float currentDistance = Vector3.Distance((Vector2)transform.position, (Vector2)targetTransform.position);
                // Storing the target's angle as both bounds pins the next sweeps onto the player
                // instead of scanning the whole arc.
                float toTargetAngle = ToolExpand.ClampAngle(controller.BodyDirection ? (Vector2)controller.BodyDirection.position - (Vector2)BodyDirection.position : (Vector2)controller.transform.position - (Vector2)BodyDirection.position, BodyDirection.right, BodyDirection.forward, -360, 360);
                searchAngleMax = toTargetAngle;
                searchAngleMin = toTargetAngle;
                // The gain is 10 × (1 − distance / SearchDistance), with a floor of 0.1. For
                // example, at 6 units with SearchDistance 24 the gain is 7.5; at 24 or more it is
                // 0.1. While 受伤, a further 100 is added.
                ChangeHostility(Hostility + hurtHostility + Mathf.Max((1 - currentDistance / SearchDistance), 0.01f) * 10);
                if (Hostility >= 100f)
                {
                    targetController = targetTransform.GetComponent<CharacterController>();
                    if (!CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.受伤))
                    {
                        // The switch to combat waits while the hurt status or the BeHurt animation
                        // is active, so the hurt reaction finishes first; BeHurtEnd then calls
                        // ToFighting.
                        if (!CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("BeHurt"))
                        {
                            ToFighting();
                        }
                    }
                }
            }
            else
            {
                // When the ray does not hit the player, the configured sweep returns and hostility
                // decays by 1 per frame.
                searchAngleMax = SearchAngleMax;
                searchAngleMin = SearchAngleMin;
                ChangeHostility(Hostility - 1);
            }
        }
    }

    /// <summary>
    /// 待机行为
    /// </summary>
    protected virtual void IdleBehavior()
    {
        // The cross-fade starts only when Idle is neither playing nor fading in, so it is not
        // restarted every frame.
        if (!CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle") && !CharacterAnimator.IsInTransition(0))
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.Idle", 0.25f, 0, 0);
            rb.velocity = new Vector3(0, rb.velocity.y);
        }
        // Any positive hostility leaves idling through ToFighting. Without a target, that restores
        // lastAnimationStatus instead of entering combat.
        if (Hostility > 0) 
        {
            if (Hostility >= 0) { ToFighting(); }
            return; 
        }
        // When "WaitMove" completes, the enemy turns if changeDirection is set, then starts
        // walking with AllowMovingTime randomised by ±half: an initial 5 gives 2.5 to 7.5.
        // ResetToIdle, ToFighting and BeHurt stop this timer by the same name.
        this.StartCountdownTiming(this, "WaitMove", WaitMoveTime, 0, () => {
            if (Hostility > 0) { if (Hostility >= 0) { ToFighting(); } return; }
            defaultWaitMoveTime = 0f;
            // Turns to limitDirection when one is set, otherwise turns 180° about Y.
            if (changeDirection) { if (!limitDirection.Equals(default(Quaternion))) { BodyDirection.rotation = limitDirection; } else { BodyDirection.rotation *= Quaternion.AngleAxis(180, Vector3.up); } changeDirection = false; }
            ChangeBodyRotation(toMoveChangeBodyRotation, true);
            CurrentAnimationStatus = CharacterAnimationStatusEnum.行走;
            lastAnimationStatus = CurrentAnimationStatus;
            AllowMovingTime = initialAllowMovingTime + Random.Range(-(initialAllowMovingTime / 2), initialAllowMovingTime / 2);
        }, null, null, null, null, defaultWaitMoveTime);
    }

    /// <summary>
    /// 移动行为
    /// </summary>
    protected virtual void MoveBehavior()
    {
        // Run is started only when hostility is 0, so an alerted enemy does not restart its walk
        // animation. Velocity is Speed × facing x × objectTimeScale: 1.5 facing left at scale 1
        // gives -1.5.
        if (!CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Run") && !CharacterAnimator.IsInTransition(0) && Hostility <= 0)
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.Run", 0.25f, 0, 0);
            rb.velocity = new Vector3(Speed * BodyDirection.right.x * objectTimeScale, rb.velocity.y);
        }
        // If something has zeroed both velocity components, the walk speed is set again so the
        // enemy keeps moving.
        if (rb.velocity.x == 0 && rb.velocity.y == 0) { rb.velocity = new Vector3(Speed * BodyDirection.right.x * objectTimeScale, rb.velocity.y); }
        FaceToTarget(rb.velocity);
        // When "Moving" ends, the walk stops and there is a 50% chance that the next "WaitMove"
        // turns the enemy around.
        this.StartCountdownTiming(this, "Moving", AllowMovingTime, 0, () =>
        {
            changeDirection = ToolExpand.RandomProbability(50f);
            ResetToIdle();
        });
    }

    /// <summary>
    /// 移動邊界偵測
    /// </summary>
    protected virtual void OnMoveBorderDetect()
    {
        Vector3 startPoint = (Vector2)BodyDirection.position;
        // The ray length reaches one unit below the body's local height along a slant of
        // OnMoveBorderDetectAngle. For example, local y 1 and -50° give 2 / sin 50° ≈ 2.61.
        float distance = (BodyDirection.localPosition.y + 1) / Mathf.Sin(Mathf.Abs(OnMoveBorderDetectAngle) * Mathf.Deg2Rad);
        Debug.DrawRay(startPoint, Quaternion.AngleAxis(OnMoveBorderDetectAngle, BodyDirection.forward) * BodyDirection.right * distance, Color.red);
        RaycastHit hit;
        // The ray is tilted from the facing direction about BodyDirection.forward. Hitting any
        // ground tag means there is floor ahead.
        if (Physics.Raycast(new Ray(startPoint, Quaternion.AngleAxis(OnMoveBorderDetectAngle, BodyDirection.forward) * BodyDirection.right), out hit, distance, LayerMask.GetMask("SceneObjectLayer")))
        {
            if (hit.transform && (hit.transform.CompareTag("Ground") || hit.transform.CompareTag("ThroughGround") || hit.transform.CompareTag("GroundSlope")))
            {
                // Floor ahead clears the border state and the force block, then returns.
                onMoveBorder = false; noForceDirection = 0; return;
            }
        }
        // With no floor ahead, the enemy marks an edge, blocks forces toward it, and stops
        // horizontally unless hurt, dead or under a mandatory force. A walking enemy is sent to
        // idle with changeDirection set, so its next "WaitMove" turns it away.
        changeDirection = true;
        onMoveBorder = true;
        noForceDirection = BodyDirection.right.x;
        if (!CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.受伤, CharacterAnimationStatusEnum.死亡) && !mandatoryForce) { rb.velocity = new Vector3(0, rb.velocity.y); }
        if (CurrentAnimationStatus == CharacterAnimationStatusEnum.行走) { ResetToIdle(); }
    }

    /// <summary>
    /// 攻击
    /// </summary>
    protected virtual void Attack(bool needChangeBodyRotation = true)
    {
        // These flags lock the enemy into the attack until AttackFinish resets them. No knockback
        // lands and no turning happens meanwhile.
        isAttacking = true;
        noForceDirection = 0;
        allowBreakAnimation = false;
        isAllowChangeDirection = false;
        if (needChangeBodyRotation) { ChangeBodyRotation(true, true); }
        // The next interval is randomised by ±half: an initial 2 gives 1 to 3.
        AttackIntervalTime = initialAttackIntervalTime + Random.Range(-(initialAttackIntervalTime / 2), initialAttackIntervalTime / 2);
        rb.velocity = new Vector3(0, rb.velocity.y);	
        // This is an empty hook here; subclasses play the actual animation.
        PlayAttackAnimation();
    }

    /// <summary>
    /// 播放攻击动画
    /// </summary>
    protected virtual void PlayAttackAnimation()
    {

    }

    /// <summary>
    /// 被角色受伤
    /// </summary>
    public override void BeHurt(CharacterHurtData characterHurtData)
    {
        if (IsNotBeHurt) { return; }
        // The damage reduction percentage scales the hit: 50 with 20% reduction becomes 40.
        characterHurtData.HurtValue = characterHurtData.HurtValue - (characterHurtData.HurtValue * (CharacterData.DamageReductionPercentage / 100));
        // The shield absorbs the hit first, and HP takes only the part above the old shield. A 40
        // hit on a 15 shield costs 25 HP; on a 60 shield it costs 0 HP.
        float hpHurtValue = characterHurtData.HurtValue, oldShieldValue = CharacterData.ShieldValue;
        CharacterData.ShieldValue -= hpHurtValue;
        hpHurtValue = Mathf.Max(hpHurtValue - oldShieldValue, 0);
        CharacterData.HP -= hpHurtValue;
        if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.触电))
        {
            // While 触电, toughness damage is raised by 25%: 8 becomes 10.
            characterHurtData.HurtToughnessValue *= 1.25f;
        }
        CharacterData.Toughness -= characterHurtData.HurtToughnessValue;
        // The damage number and the 角色受伤 event go out before any branch below, including death.
        BaseSingleManage<UI_HurtNumberTextManage>.Instance.CreateHurtNumberText(characterHurtData);
        BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.角色受伤, this as CharacterController);

        AddMainMeshBeHurtMaterial();
        if (!string.IsNullOrEmpty(characterHurtData.HitEffectPrefabPath))
        {
            string resourcePath = characterHurtData.HitEffectPrefabPath;
            // A HitPosition of negativeInfinity means no hit point was given, so the effect
            // appears at BodyDirection instead.
            Vector3 hitPosition = !characterHurtData.HitPosition.Equals(Vector3.negativeInfinity) ? characterHurtData.HitPosition : BodyDirection.position;
            // Vector3.Angle is unsigned (0–180), so the effect is rotated about Z by the angle
            // between the attack direction and world right.
            float toRight = Vector3.Angle(Vector3.right, characterHurtData.BeAttackDirection);
            Quaternion hitRotation = Quaternion.AngleAxis(toRight, Vector3.forward);
            ToolExpand.CreateEffect(resourcePath, null, hitPosition, hitRotation, (effectController) => {
                // A killing hit leaves the effect unparented. Otherwise it would be deactivated
                // along with the enemy in DeathAnimationEnd.
                Transform effectFollowTransform = CharacterData.HP <= 0 ? null : transform;
                effectController.transform.SetParent(effectFollowTransform);
                effectController.transform.rotation = hitRotation;
                // The event at key 10 detaches the effect from the enemy.
                effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                {
                    { 10, () => { effectController.transform.SetParent(null); } }
                });
                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, "Player/Hit", (audioSource) => {
                    if (!audioSource) { return; }
                    audioSource.Play();
                });
                if (!string.IsNullOrEmpty(characterHurtData.HitSoundPrefabPath))
                {
                    BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, characterHurtData.HitSoundPrefabPath, (audioSource) => {
                        if (!audioSource) { return; }
                        audioSource.Play();
                    });
                }
            });
        }
        // 死亡 is set before Death runs, so AttackFinish, ToFighting, BackToIdle and the
        // effect-status methods return early from then on.
        if (CharacterData.HP <= 0)
        {
            CurrentAnimationStatus = CharacterAnimationStatusEnum.死亡;
            FaceToTarget(-characterHurtData.BeAttackDirection);
            if (beHurtHideEffectList != null)
            {
                for (int i = beHurtHideEffectList.Count - 1; i >= 0; i--)
                {
                    beHurtHideEffectList[i].PushPool();
                }
            }
            Death();
        }
        else if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
        {
            FaceToTarget(-characterHurtData.BeAttackDirection);
            if (!noBeAttackForce) { BeAttackForce(characterHurtData.BeAttackForce); }
            DizzyBeHurt();
        }
        else
        {
            // Every hit stops toughness regeneration, so the restore delay starts again from this
            // hit.
            this.StopCountdownTiming("RestoreToughness");
            this.StopCountdownTiming("StartRestoreToughness");
            if (CharacterData.Toughness <= 0)
            {
                // With MaxToughness 0 or less, the enemy cannot be staggered; the hit ends here
                // with no hurt animation or combat switch.
                if (CharacterData.MaxToughness <= 0) { return; }
                FaceToTarget(-characterHurtData.BeAttackDirection);
                if (!noBeAttackForce) { BeAttackForce(characterHurtData.BeAttackForce); }
                // Toughness is broken, so the enemy is stunned for HitDizzyTime, or 0 when that is
                // not positive.
                AddCharacterEffectStatus(CharacterEffectStatusEnum.晕眩, characterHurtData.HitDizzyTime > 0 ? characterHurtData.HitDizzyTime : 0);
            }
            else
            {
                RestoreToughness();
                // A hit interrupts idling or walking: the wander timers stop and the enemy resets
                // before reacting.
                if ((CurrentAnimationStatus == CharacterAnimationStatusEnum.待机 || CurrentAnimationStatus == CharacterAnimationStatusEnum.行走))
                {
                    this.StopCountdownTiming("WaitMove");
                    this.StopCountdownTiming("Moving");
                    ResetToIdle();
                }
                // A sleeping, rooted or stunned enemy takes the damage but does not react.
                if (!AllowAction) { return; }
                // With no hurt animation, the enemy turns toward the attacker (unless mid-attack,
                // so the attack is not turned) and enters combat.
                if (!characterHurtData.IsPlayBeHurtAnimation || !allowBreakAnimation || isAttacking || !allowPlayBeHurtAnimation)
                {
                    if (!isAttacking)
                    {
                        FaceToTarget(-characterHurtData.BeAttackDirection);
                    }
                    ToFighting();
                }
                else
                {
                    // The hurt status is set before AttackFinish, and the BeHurt state is played
                    // from its start.
                    CurrentAnimationStatus = CharacterAnimationStatusEnum.受伤;
                    AttackFinish();
                    FaceToTarget(-characterHurtData.BeAttackDirection);
                    if (!noBeAttackForce) { BeAttackForce(characterHurtData.BeAttackForce); }
                    CharacterAnimator.Play("BeHurt", 0, 0);
                }
            }
        }
    }

    /// <summary>
    /// 受伤开始
    /// </summary>
    public virtual void BeHurtStart()
    {
        // Iterating from the end lets the list shrink during the loop without skipping entries.
        if (beHurtHideEffectList != null)
        {
            for (int i = beHurtHideEffectList.Count - 1; i >= 0; i--)
            {
                beHurtHideEffectList[i].PushPool();
            }
        }
        AudioSource audioSource = BaseSingleManage<SoundManage>.Instance.GetGameObjectAudioSource(gameObject);
        if (audioSource) { audioSource.Stop(); }
    }

    /// <summary>
    /// 转为战斗
    /// </summary>
    public virtual void ToFighting()
    {
        if (CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.死亡)) { return; }
        // With a target, the wander timers are stopped and 战斗 becomes both the current and the
        // last status.
        if (targetController)
        {
            this.StopCountdownTiming("WaitMove");
            this.StopCountdownTiming("Moving");
            CurrentAnimationStatus = CharacterAnimationStatusEnum.战斗;
            lastAnimationStatus = CurrentAnimationStatus;
        }
        else
        {
            // Without a target, the status from before the hurt or idle interruption is restored.
            CurrentAnimationStatus = lastAnimationStatus;
        }
    }

    /// <summary>
    /// 受伤结束
    /// </summary>
    public virtual void BeHurtEnd()
    {
        // A dead enemy is never pulled back into combat; otherwise horizontal knockback is
        // cancelled as well.
        if (CurrentAnimationStatus == CharacterAnimationStatusEnum.死亡) { return; }
        ToFighting();
        if (!noBeAttackForce) { CancelBeAttackForceX(); }
    }

    /// <summary>
    /// 重设为待机
    /// </summary>
    protected virtual void ResetToIdle(bool immediately = false)
    {
        // ResetToIdle ends any attack, stops "Moving" and "MoveToAttack", and then returns to
        // idle. BackToIdle changes the status only when the last status was 行走, so an enemy in 战斗
        // keeps its status and only shows the Idle animation.
        AttackFinish();
        this.StopCountdownTiming("Moving");
        this.StopCountdownTiming("MoveToAttack");
        BackToIdle(immediately);
    }

    /// <summary>
    /// 重置敌人
    /// </summary>
    protected virtual void ResetEnemy()
    {
        // AllowAction stays false until removing 定身 or DizzyEnd sets it back to true.
        AllowAction = false;
        AttackFinish();
        this.StopCountdownTiming("ReadyAttack");
        this.StopCountdownTiming("MoveToCloseRangeAttack");
        // The wander timers are stopped only if the enemy was idling or walking.
        if (lastAnimationStatus == CharacterAnimationStatusEnum.待机 || lastAnimationStatus == CharacterAnimationStatusEnum.行走)
        {
            this.StopCountdownTiming("WaitMove");
            this.StopCountdownTiming("Moving");
        }
        rb.velocity = Vector3.zero;
        rb.useGravity = true;
    }

    /// <summary>
    /// 战斗
    /// </summary>
    protected virtual void Fighting()
    {
        // If the target is gone or cannot be fought, fighting ends; an attack in progress is
        // allowed to finish first.
        if (!targetController || targetController.IsNotBeFighting)
        {
            if (!isAttacking) { EndFighting(); }
            return;
        }
        if (targetController.IsDeath)
        {
            // A dead target is dropped at once, and the next UpdateBehavior starts searching
            // again.
            targetController = null;
            ResetToIdle();
            return;
        }
        if (isAllowChangeDirection) { FaceToTarget((Vector2)targetController.transform.position - (Vector2)transform.position, isAttacking); }
        // While attacking, the enemy only turns, and only if the attack still allows it.
        if (isAttacking) { return; }
        if (!isReadyAttack) { ReadyAttackTiming(); }
        // The checks run in order: first the chase limit, then the move border, and only then the
        // real combat step, which also pins hostility at 100.
        if (ExceedFightingChase(LayerMask.GetMask("Player", "SceneObjectLayer")))
        {
            ExceedChaseDistanceBehavior();
        }
        else if (!onMoveBorder)
        {
            ChangeHostility(100);
            FightingBehavior();
        }
        else
        {
            ExceedMoveBorderBehavior();
        }
    }

    /// <summary>
    /// 战斗行为
    /// </summary>
    protected virtual void FightingBehavior()
    {
        // Only the x distance counts. With AttackDistance 18, a target 20 away makes the enemy
        // move, 12 away with an attack ready makes it attack, and 12 away without one makes it
        // wait.
        float findCloseDistance = Mathf.Abs(transform.position.x - targetController.transform.position.x);
        // A close-combat enemy that is not ready also closes in to CloseAttackDistance.
        if (findCloseDistance > AttackDistance || (isCloseCombatEnemy && !isReadyAttack && findCloseDistance > CloseAttackDistance))
        {
            MoveToBodyDirection();
        }
        else if (isReadyAttack)
        {
            isReadyAttack = false;
            Attack();
        }
        else
        {
            WaitToAttack();
        }
    }

    /// <summary>
    /// 超出追击距离行为
    /// </summary>
    protected virtual void ExceedChaseDistanceBehavior()
    {
        // EndFighting takes 1 hostility per frame, so a full 100 takes 100 frames out of chase
        // range before FightingFinish.
        EndFighting();
    }

    /// <summary>
    /// 超出移动边界行为
    /// </summary>
    protected virtual void ExceedMoveBorderBehavior()
    {
        // Reaching an edge mid-fight sends the enemy to idle and starts the same hostility decay.
        ResetToIdle();
        EndFighting();
    }

    /// <summary>
    /// 向身体方向移动
    /// </summary>
    protected virtual void MoveToBodyDirection()
    {
        ChangeBodyRotation(toMoveChangeBodyRotation, true);
        if (!CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Run") && !CharacterAnimator.IsInTransition(0))
        {
            CharacterAnimator.Play("Base Layer.Run", 0, 0);
        }
        float moveX = 0;
        // Horizontal speed is applied only once Run is fully playing; during the transition, x is
        // 0 so the enemy does not slide.
        if (CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Run") && !CharacterAnimator.IsInTransition(0)) { moveX = FightingMoveSpeed * BodyDirection.right.x * objectTimeScale; }
        rb.velocity = new Vector3(moveX, rb.velocity.y);
    }

    /// <summary>
    /// 等待攻击
    /// </summary>
    protected virtual void WaitToAttack()
    {
        // The default waiting posture is idle; subclasses may override it.
        ResetToIdle();
    }

    /// <summary>
    /// 被攻击施加力
    /// </summary>
    public override void BeAttackForce(Vector3 force)
    {
        // A force is ignored when it is zero, when its x sign matches noForceDirection without a
        // mandatory force (noForceDirection 1 with force.x 5), or during an unbreakable attack.
        if (force == Vector3.zero || ((force.x != 0 && force.x / Mathf.Abs(force.x) == noForceDirection) && !mandatoryForce) || (isAttacking && !allowBreakAnimation)) { return; }
        rb.AddForce(force, ForceMode.Impulse);
    }
    public override void CancelBeAttackForceX() { rb.velocity = new Vector2(0, rb.velocity.y); }
    /// <summary>
    /// Cancelling vertical force also ends any mandatory force.
    /// </summary>
    public override void CancelBeAttackForceY() { rb.velocity = new Vector2(rb.velocity.x, 0); mandatoryForce = false; }

    /// <summary>
    /// 结束敌怪动画
    /// </summary>
    protected virtual void EndEnemyAnimation() { }

    /// <summary>
    /// 重置动画参数
    /// </summary>
    protected virtual void ResetAnimator()
    {
        if (CharacterAnimator) { CharacterAnimator.speed = 1; }
    }

    /// <summary>
    /// 擊退其他人
    /// </summary>
    protected virtual void RepelOther(Collider other, float repelForce = 1.5f)
    {
        // Pushing happens only while the enemy can act. A PlayerController can opt out through
        // IsAllowBeRepel, and its own horizontal attack force is cancelled first.
        if (!AllowAction) { return; }
        if (other.transform.tag == "Player")
        {
            CharacterController controller = other.GetComponent<CharacterController>();
            if (controller is PlayerController)
            {
                PlayerController playerController = controller as PlayerController;
                if (!playerController.IsAllowBeRepel) { return; }
                playerController.CancelAttackForceX();
            }
            Rigidbody otherRb = other.GetComponent<Rigidbody>();
            if (!otherRb) { return; }
            float animationValue = repelForce;
            // The push goes along x, away from the enemy's side: a player to the right gets +1.5
            // impulse.
            otherRb.AddForce(((otherRb.transform.position.x > transform.position.x) ? 1 : -1) * Vector3.right * animationValue, ForceMode.Impulse);
        }
    }

    public override void AttackForceX(float forceX) { AttackForce(forceX, 0); }
    /// <summary>
    /// An upward attack force turns gravity on, so the enemy falls back afterwards.
    /// </summary>
    public override void AttackForceY(float forceY) { if (forceY > 0) { UseGravityTrue(); } AttackForce(0, forceY); }
    /// <summary>
    /// The mandatory variants bypass the noForceDirection block and keep OnTriggerExit from
    /// resetting gravity.
    /// </summary>
    public override void AttackMandatoryForceX(float forceX) { mandatoryForce = true; AttackForce(forceX, 0); }
    public override void AttackMandatoryForceY(float forceY) { mandatoryForce = true; AttackForce(0, forceY); }
    protected override void AttackForce(float forceX, float forceY)
    {
        // Own attack forces are dropped while hurt, dead or fully in the BeHurt state.
        if (CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.受伤, CharacterAnimationStatusEnum.死亡) || (CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("BeHurt") && !CharacterAnimator.IsInTransition(0))) { return; }
        // forceX is relative to facing, so the blocked direction is its sign times
        // BodyDirection.right.x. Forces are applied only during an attack.
        if (!isAttacking || (forceX != 0 && forceX / Mathf.Abs(forceX) * BodyDirection.right.x == noForceDirection && !mandatoryForce)) { return; }
        // A forceX of 3 while facing left gives a world impulse of -3.
        rb.AddForce(new Vector2(forceX * BodyDirection.right.x, forceY), ForceMode.Impulse);
    }
    public override void CancelAttackForceX() { CancelAttackForce(0, rb.velocity.y); }
    public override void CancelAttackForceY() { CancelAttackForce(rb.velocity.x, 0); }
    protected override void CancelAttackForce(float forceX, float forceY)
    {
        // The same hurt and dead guard as AttackForce applies, so cancelling cannot stop
        // knockback.
        if (CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.受伤, CharacterAnimationStatusEnum.死亡) || (CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("BeHurt") && !CharacterAnimator.IsInTransition(0))) { return; }
        rb.velocity = new Vector2(forceX, forceY);
        mandatoryForce = false;
    }

    /// <summary>
    /// 設置單位力的距離
    /// </summary>
    public void SetUnitForceDistance(float unitForceDistance) { this.unitForceDistance = unitForceDistance; }

    /// <summary>
    /// 搜索目标
    /// </summary>
    protected virtual RaycastHit[] SearchTarget(int layerMask, Vector3 startPoint, float searchAngleMax, float searchAngleMin)
    {
        // negativeInfinity stands for no start point, and BodyDirection is used instead. The
        // parameters shadow the fields of the same names.
        if (startPoint.Equals(Vector3.negativeInfinity)) { startPoint = (Vector2)BodyDirection.position; }
        float changeValueMin = 15;
        float changeValueMax = -15;
        // A step that is neither +15 nor -15, such as the initial 0, gets a random direction.
        if (targetRayChangeValue != changeValueMin && targetRayChangeValue != changeValueMax) { targetRayChangeValue = ToolExpand.RandomProbability(50) ? changeValueMin : changeValueMax; }
        // The sweep bounces at the bounds. With bounds -180..180, an angle of 170 with step +15
        // clamps to 180, and the next call reverses to 165. With equal bounds, the ray stays on
        // that one angle.
        if (targetRayAngle <= searchAngleMin) { targetRayChangeValue = changeValueMin; }
        else if (targetRayAngle >= searchAngleMax) { targetRayChangeValue = changeValueMax; }
        targetRayAngle = Mathf.Clamp(targetRayAngle + targetRayChangeValue, searchAngleMin, searchAngleMax);
        Debug.DrawRay(startPoint, Quaternion.AngleAxis(targetRayAngle, BodyDirection.forward) * BodyDirection.right * SearchDistance, Color.red);
        // The ray is SearchDistance long, turned by targetRayAngle about BodyDirection.forward
        // from the facing direction.
        return Physics.RaycastAll(new Ray(startPoint, Quaternion.AngleAxis(targetRayAngle, BodyDirection.forward) * BodyDirection.right), SearchDistance, layerMask);
    }

    /// <summary>
    /// 戰鬥中超出可追出距離
    /// </summary>
    protected virtual bool ExceedFightingChase(int layerMask)
    {
        // The ray starts one unit behind the body along its facing.
        Vector3 startPoint = (Vector2)(BodyDirection.position - BodyDirection.right);
        Vector3 targetPosition = (Vector3)(Vector2)(targetController.BodyDirection ? targetController.BodyDirection.position : targetController.transform.position) - startPoint;
        Vector3 targetDirection = targetPosition.normalized;
        // Vector3.Angle is unsigned, so the target counts as outside the chase cone when its angle
        // from the facing is above ChaseAngleMax or below ChaseAngleMin.
        float targetAngle = Vector3.Angle(BodyDirection.right, targetDirection);
        if (targetAngle > ChaseAngleMax || targetAngle < ChaseAngleMin) { return true; }
        // The reach shrinks with the angle, but is never below 10. For example, at 60° with
        // ChaseDistance 30 it is 15, and at 90° it is 10.
        float checkValue = Mathf.Cos(targetAngle * Mathf.Deg2Rad) * ChaseDistance;
        float distance = Mathf.Max(checkValue, 10);
        Debug.DrawRay(startPoint, targetDirection * distance, Color.black);
        RaycastHit[] hitInfos = Physics.RaycastAll(new Ray(startPoint, targetDirection), distance, layerMask);
        // The chase is exceeded when the nearest hit within reach is not the player.
        if (!GetTargetTransformByRaycastHit(hitInfos)) { return true; }
        return false;
    }

    /// <summary>
    /// 通過RaycastHit獲取目標的Transform
    /// </summary>
    protected virtual Transform GetTargetTransformByRaycastHit(RaycastHit[] hitInfos)
    {
        // A null or empty hit array returns null.
        if (hitInfos != null && hitInfos.Length > 0)
        {
            List<RaycastHit> raycastHitInfos = new List<RaycastHit>();
            raycastHitInfos.AddRange(hitInfos);
            // Sorting by distance puts the nearest hit first, and only that hit is examined; a
            // closer non-player object hides the player.
            raycastHitInfos.Sort((a, b) => {
                return a.distance > b.distance ? 1 : -1;
            });
            if (raycastHitInfos[0].transform)
            {
                if (raycastHitInfos[0].transform.tag == "Player")
                {
                    return raycastHitInfos[0].transform;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 開啟重力
    /// </summary>
    public virtual void UseGravityTrue()
    {
        UseGravity(true);
    }

    /// <summary>
    /// 關閉重力
    /// </summary>
    public virtual void UseGravityFalse()
    {
        UseGravity(false);
    }


    /// <summary>
    /// 開啟或關閉重力
    /// </summary>
    protected virtual void UseGravity(bool isUseGravity) {
        // Both public wrappers route here, so one override changes both.
        rb.useGravity = isUseGravity;
    }

    /// <summary>
    /// 初始化角色相关UI栏位
    /// </summary>
    protected override void InitCharacterUI()
    {
        // The HP bar loads asynchronously, so the callback checks that it exists.
        BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_HPController>(transform, "Prefabs/UI/UI_EnemyHP", true, CanvasUILayerEnum.底层, this, (uic) => {
            if (uic)
            {
                // The bar is shown only when HP differs from MaxHP, so an undamaged enemy starts
                // with it hidden.
                bool isShowStatus = CharacterData != null && CharacterData.HP != CharacterData.MaxHP;
                uic.ShowStatus = isShowStatus;
                AddUIInList(uic);
                uic.ShowHidePanel(isShowStatus);
            }
        });
    }

    /// <summary>
    /// 更改敌意值
    /// </summary>
    protected virtual void ChangeHostility(float Hostility)
    {
        // The parameter shadows the property. Assigning through this.Hostility applies the 0..100
        // clamp, and the event fires even when the value does not change.
        this.Hostility = Hostility;
        BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.更新敌意值, this);
    }

    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        // Reactivates a pooled or deactivated enemy, such as one hidden by DeathAnimationEnd.
        if (!gameObject.activeSelf) { gameObject.SetActive(true); }
        GetMainMesh();
        characterCollider = GetComponent<Collider>();
        CharacterAnimator = GetComponent<Animator>();
        BodyDirection = ToolExpand.FindTransformByName(transform, "BodyDirection");
        TopPosition = ToolExpand.FindTransformByName(transform, "TopPosition");
        DizzyEffectPoint = ToolExpand.FindTransformByName(transform, "DizzyEffectPoint");
        // Status starts at 待机 and isDeathAnimationEnd is reset, so a reused enemy does not carry
        // over its death.
        CurrentAnimationStatus = CharacterAnimationStatusEnum.待机;
        isDeathAnimationEnd = false;
        if (characterSaveFileData != null)
        {
            EnemySaveFileDataClass enemySaveFileDataClass = characterSaveFileData as EnemySaveFileDataClass;
            transform.position = enemySaveFileDataClass.CharacterTransformPosition;
            // A boss restores only its position. Its facing, status and drops come from the fresh
            // path's defaults or from what it already had.
            if (!(this is EnemyBossController))
            {
                BodyDirection.rotation = enemySaveFileDataClass.BodyQuaternion;
                CurrentAnimationStatus = enemySaveFileDataClass.CharacterAnimationStatus;
                bountyMoneyCount = enemySaveFileDataClass.TrophyMoneyCount;
                bountyCrystalCount = enemySaveFileDataClass.TrophyCrystalCount;
            }
        }
        else
        {
            // Money is rolled as an integer from 5 to 10 only if not already set, for example
            // through SetTrophyMoneyCount. Crystals are set to 2 with 10% probability.
            if (bountyMoneyCount <= 0) { bountyMoneyCount = Random.Range(5, 11); }
            if (ToolExpand.RandomProbability(10f)) { bountyCrystalCount = 2; }
            if (isRandomBodyDirection)
            {
                BodyDirection.rotation = ToolExpand.RandomProbability(50) ? Quaternion.Euler(0, 0, 0) : Quaternion.Euler(0, 180f, 0);
            }
        }
        // Facing exactly 180° sets lastBodyQuaternion to the identity before ChangeBodyRotation
        // applies the facing.
        if (Quaternion.Angle(BodyDirection.rotation, Quaternion.Euler(0, 180f, 0)) == 0) { lastBodyQuaternion = Quaternion.Euler(0, 0, 0); }
        GetWeaponTake();
        lastAnimationStatus = CurrentAnimationStatus;
        ChangeBodyRotation(false, true);
        if (rb && rb.useGravity)
        {
            // A gravity-driven enemy is snapped down to ground found within 100 units, so it does
            // not spawn floating.
            if (GetGround(out groundHitInfo, Vector3.zero, Vector3.zero, 100))
            {
                transform.position = new Vector3(transform.position.x, groundHitInfo.point.y, transform.position.z);
            }
        }
        // Captured after loading, and before any randomisation overwrites the public fields.
        initialAttackIntervalTime = AttackIntervalTime;
        initialWaitMoveTime = WaitMoveTime;
        initialAllowMovingTime = AllowMovingTime;
        // Search bounds start from the configured public values.
        searchAngleMax = SearchAngleMax;
        searchAngleMin = SearchAngleMin;
        InitCharacterUI();
        // Effect statuses left from an earlier life of a pooled object are cleared.
        RemoveAllCharacterEffectStatus();
    }

    #region Enemy 状态行为
    /// <summary>
    /// 攻击结束
    /// </summary>
    protected virtual void AttackFinish()
    {
        // Once dead, the attack flags are left as they are.
        if (CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.死亡)) { return; }
        isAttacking = false;
        allowBreakAnimation = true;
        isAllowChangeDirection = true;
        // The attack's horizontal motion is stopped, and the animator speed is reset in case an
        // attack changed it.
        rb.velocity = new Vector3(0, rb.velocity.y);
        ResetCharacterAnimatorSpeed();
    }

    /// <summary>
    /// 結束攻击捕获，允许中断动画
    /// </summary>
    public virtual void EndAttack()
    {
        if (CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.死亡)) { return; }
        // Only the lock on knockback is lifted; isAttacking stays set until AttackFinish.
        allowBreakAnimation = true;
    }

    /// <summary>
    /// 结束战斗
    /// </summary>
    protected virtual void EndFighting()
    {
        ResetToIdle();
        // Each call lowers hostility by 1, and combat state is cleared only when it reaches 0.
        ChangeHostility(Hostility - 1);
        if (Hostility <= 0) { FightingFinish(); }
    }

    /// <summary>
    /// 战斗完成
    /// </summary>
    protected virtual void FightingFinish()
    {
        if (CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.死亡)) { return; }
        // Readiness is cleared, and the two timers' extra values are restored so the next fight
        // and the next wander wait the full interval again.
        this.StopCountdownTiming("ReadyAttack");
        isReadyAttack = false;
        CurrentAnimationStatus = CharacterAnimationStatusEnum.待机;
        lastAnimationStatus = CurrentAnimationStatus;
        defaultWaitMoveTime = WaitMoveTime;
        defaultAttackTime = AttackIntervalTime;
        targetController = null;
    }

    /// <summary>
    /// 死亡
    /// </summary>
    protected virtual void Death()
    {
        // Time is restarted here because RemoveCharacterEffectStatus does nothing once the status
        // is 死亡, so a 冰冻 time stop would otherwise never be undone.
        PartialTimeRestart();
        AllowAction = false;
        rb.velocity = Vector3.zero;
        rb.useGravity = true;
        BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.角色死亡, this as CharacterController);
        // The enemy is removed from the save data, the timer registry and the UI registry, so none
        // of them keep referring to it.
        BaseSingleManage<EnemyManage>.Instance.RemoveEnemySaveFileDataDictionaryItem(this);
        ToolExpand.TimeExpand.RemoveDictionaryKey(this);
        BaseSingleManage<UIManage>.Instance.RemoveDictionaryKey(transform);
        // The loop ends only once the list is empty, so each PushPool has to take its effect out
        // of ExistCreateEffectList.
        if (ExistCreateEffectList != null) { while (ExistCreateEffectList.Count > 0) { ExistCreateEffectList[ExistCreateEffectList.Count - 1].PushPool(); } }
        AudioSource audioSource = BaseSingleManage<SoundManage>.Instance.GetGameObjectAudioSource(gameObject);
        if (audioSource) { audioSource.Stop(); }
        PlayDeathAnimation();
    }

    /// <summary>
    /// 播放死亡动画
    /// </summary>
    protected virtual void PlayDeathAnimation()
    {
        // Update watches for this Death state to finish before calling DeathAnimationEnd.
        CharacterAnimator.Play("Base Layer.Death");
    }
    
    /// <summary>
    /// 死亡動畫結束
    /// </summary>
    public override void DeathAnimationEnd()
    {
        Vector3 createTransformPosition = (Vector2)transform.position;
        // The death effect is placed at the last ground point found, if there is one, and
        // otherwise at the enemy's x and y.
        if (groundHitInfo.transform) { createTransformPosition.y = groundHitInfo.point.y; }
        ToolExpand.CreateEffect("Prefabs/CommonEffect/Effect_EnemyDeath", null, createTransformPosition, Quaternion.identity, (effectController) => {
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, "Environment/" + (this is EnemyBossController ? "EnemyBossDeath" : "EnemyDeath"), (audioSource) => {
                if (!audioSource) { return; }
                audioSource.Play();
            });
        });
        BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, (Vector2)transform.position, "Environment/CurrencyCreate", null, (audioSource) => {
            if (!audioSource) { return; }
            audioSource.Play();
        });
        // Drops are spawned before the object is deactivated.
        CreateBounty();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 随机武器攻击方式
    /// </summary>
    protected virtual WeaponAttackMethodDate RandomWeaponAttackMethod(WeaponAttackMethod weaponAttackMethod)
    {
        List<WeaponAttackMethodDate> attackMethodDates = weaponAttackMethod.AttackMethodDateList;
        List<int> lastAttackMethod = weaponAttackMethod.LastAttackMethod;
        // The random pick avoids recently used attack methods and methods not ready. After 25
        // failed tries it either accepts a ready pick or clears the history and keeps trying while
        // any method is ready.
        int randomValue = Random.Range(0, attackMethodDates.Count);
        // List Capacity, not Count, sets the history size. With a null list or zero capacity, the
        // pick is purely random and nothing is recorded.
        if (lastAttackMethod != null && lastAttackMethod.Capacity > 0)
        {
            int remainingTries = 25;
            while (lastAttackMethod.Contains(randomValue) || !attackMethodDates[randomValue].IsReadyAttack)
            {
                randomValue = Random.Range(0, attackMethodDates.Count);
                remainingTries -= 1;
                if (remainingTries <= 0)
                {
                    if (attackMethodDates[randomValue].IsReadyAttack) { break; }
                    else { lastAttackMethod.Clear(); if (!attackMethodDates.Exists((item) => { return item.IsReadyAttack; })) { break; } }
                }
            }
            // Once full, the history keeps only its newest entry. For example, with capacity 2 and
            // history [0,1], picking 2 leaves [1,2].
            if (lastAttackMethod.Count >= lastAttackMethod.Capacity)
            {
                int exceptLastAttackMethodValue = lastAttackMethod[lastAttackMethod.Count - 1];
                lastAttackMethod.Clear();
                lastAttackMethod.Add(exceptLastAttackMethodValue);
            }
            lastAttackMethod.Add(randomValue);
        }
        // The index still points to a method even if none was ready, since the loop breaks out in
        // that case.
        return attackMethodDates[randomValue];
    }

    /// <summary>
    /// 攻击结束
    /// </summary>
    public virtual void AttackEnd()
    {
        // Combat state is cleared before returning to idle, so BackToIdle sees the reset flags.
        AttackFinish();
        BackToIdle();
    }

    /// <summary>
    /// 回到待机
    /// </summary>
    public virtual void BackToIdle(bool immediately = false)
    {
        if (CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.死亡)) { return; }
        // The status changes only when coming from 行走. The next wait is then randomised by ±half:
        // an initial 1.5 gives 0.75 to 2.25.
        if (lastAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.行走))
        {
            CurrentAnimationStatus = CharacterAnimationStatusEnum.待机;
            lastAnimationStatus = CurrentAnimationStatus;
            WaitMoveTime = initialWaitMoveTime + Random.Range(-(initialWaitMoveTime / 2), initialWaitMoveTime / 2);
            rb.velocity = new Vector3(0, rb.velocity.y);
        }
        // immediately switches to Idle at once; otherwise a 0.25 s cross-fade starts unless a
        // transition is already running.
        if (!CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
        {
            if (immediately) { CharacterAnimator.Play("Base Layer.Idle"); }
            else if (!CharacterAnimator.IsInTransition(0)) { CharacterAnimator.CrossFadeInFixedTime("Base Layer.Idle", 0.25f, 0, 0); }
            rb.velocity = new Vector3(0, rb.velocity.y);
        }
    }

    /// <summary>
    /// 獲取武器拿取位置
    /// </summary>
    protected virtual void GetWeaponTake()
    {
        // Collects every child tagged for each hand, so an enemy may have several holding points
        // per hand.
        List<Transform> leftHandWeaponTakes = ToolExpand.FindAllTransformByTag(transform, "WeaponTake_LeftHand");
        List<Transform> rightHandWeaponTakes = ToolExpand.FindAllTransformByTag(transform, "WeaponTake_RightHand");
        WeaponTakeTransform = new WeaponTake() { WeaponTake_LeftHand = leftHandWeaponTakes, WeaponTake_RightHand = rightHandWeaponTakes };
    }
    #endregion

    #region Enemy 状态行为
    /// <summary>
    /// 显示攻击预示
    /// </summary>
    public virtual void ShowAttackWarning()
    {

    }

    /// <summary>
    /// 增加角色效果状态（重複加相同状態時只有ending有差異）
    /// </summary>
    public override void AddCharacterEffectStatus(CharacterEffectStatusEnum characterEffectStatus, float durationTime, float effectStatusValue = 0, UnityAction endCallback = null, float effectStayTimeInterval = 0, UnityAction effectStayCallback = null)
    {
        // Dead enemies take no new statuses.
        if (CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.死亡) || characterEffectStatus.Equals(null)) { return; }
        CharacterEffectStatusData characterEffectStatusData = currentEffectStatusList.Find((item) => { return item.CharacterEffectStatus == characterEffectStatus; });
        if (characterEffectStatusData != null)
        {
            // A repeat of the same status is replaced only if the new duration is longer. With 3 s
            // left, a new 2 s is ignored and a new 5 s replaces it. DurationTime is kept current
            // by the countdown's tick callback below.
            if (characterEffectStatusData.DurationTime >= durationTime) { return; }
            RemoveCharacterEffectStatus(characterEffectStatusData.CharacterEffectStatus, characterEffectStatusData.EffectStatusValue);
        }
        switch (characterEffectStatus)
        {
            // 冰冻 and 燃烧 cancel each other: adding one removes the other.
            case CharacterEffectStatusEnum.冰冻:
                characterEffectStatusData = currentEffectStatusList.Find((item) => { return item.CharacterEffectStatus == CharacterEffectStatusEnum.燃烧; });
                break;
            case CharacterEffectStatusEnum.燃烧:
                characterEffectStatusData = currentEffectStatusList.Find((item) => { return item.CharacterEffectStatus == CharacterEffectStatusEnum.冰冻; });
                break;
        }
        if (characterEffectStatusData != null)
        {
            RemoveCharacterEffectStatus(characterEffectStatusData.CharacterEffectStatus, characterEffectStatusData.EffectStatusValue);
        }
        ToolExpand.TimeExpand.IObjectTimeScaleExpand timerKey = this;
        string endMethodName = string.Empty;
        UnityAction endMethod = null;
        CharacterEffectStatusData addCharacterEffectStatusData = new CharacterEffectStatusData() { CharacterEffectStatus = characterEffectStatus, EffectStatusValue = effectStatusValue };
        // The new status is added before its setup, so IsCurrentInCharacterEffectStatus already
        // sees it inside DizzyStart and similar calls.
        currentEffectStatusList.Add(addCharacterEffectStatusData);
        switch (characterEffectStatus)
        {
            case CharacterEffectStatusEnum.晕眩:
                endMethodName = "DizzyEffectStatus";
                this.StopCountdownTiming("RestoreToughness");
                this.StopCountdownTiming("StartRestoreToughness");
                // Breaking toughness to 0 and stopping both restore timers keeps toughness from
                // regenerating during the stun.
                CharacterData.Toughness = 0;
                BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.角色更新韧性值, this as CharacterController);
                DizzyStart();
                AdditionalEffectController(CharacterEffectStatusEnum.晕眩, "Prefabs/CommonEffect/Effect_Dizziness", DizzyEffectPoint, "Effect_Dizziness", durationTime);
                break;
            case CharacterEffectStatusEnum.定身:
                endMethodName = "FixedBodyEffectStatus";
                // ResetEnemy disables actions, and the two flags block knockback and turning until
                // removal restores them.
                ResetEnemy();
                allowBreakAnimation = false;
                isAllowChangeDirection = false;
                CharacterAnimator.CrossFadeInFixedTime("Base Layer.Idle", 0.25f, 0);
                break;
            case CharacterEffectStatusEnum.减免伤害:
                endMethodName = "DamageReductionEffectStatus";
                // The value is added to the reduction percentage and subtracted again on removal
                // with the same value.
                CharacterData.DamageReductionPercentage += effectStatusValue;
                AdditionalEffectController(CharacterEffectStatusEnum.减免伤害, "Prefabs/CommonEffect/Effect_DamageReduction", transform, "Effect_DamageReduction", durationTime);
                break;
            case CharacterEffectStatusEnum.触电:
                endMethodName = "ElectricShockEffectStatus";
                AdditionalEffectController(CharacterEffectStatusEnum.触电, "Prefabs/CommonEffect/Effect_ElectricShockTopTips", TopPosition, "Effect_ElectricShockTopTips", durationTime);
                AdditionalEffectController(CharacterEffectStatusEnum.触电, "Prefabs/CommonEffect/Effect_ElectricShock", transform, "Effect_ElectricShock", durationTime);
                break;
            case CharacterEffectStatusEnum.冰冻:
                endMethodName = "FrozenEffectStatus";
                AdditionalEffectController(CharacterEffectStatusEnum.冰冻, "Prefabs/CommonEffect/Effect_Frozen", TopPosition, "Effect_Frozen", durationTime, true);
                // 冰冻's countdowns get a null key instead of this object, while PartialTimeStop(0)
                // halts this object's own time and that of its existing effects.
                timerKey = null;
                AddMainMeshNewMaterial("NotInstantiate/Materials/FrozenEffectMaterial", false);
                PartialTimeStop(0);
                if (ExistCreateEffectList != null)
                {
                    foreach (EffectController effectController in ExistCreateEffectList) { effectController.PartialTimeStop(0); }
                }
                break;
            case CharacterEffectStatusEnum.燃烧:
                endMethodName = "BurningEffectStatus";
                // Burning ticks every 0.5 s through BeHurt, with no animation or force, so
                // reduction and shield still apply: a value of 4 at 20% reduction costs 3.2 per
                // tick.
                effectStayTimeInterval = 0.5f;
                effectStayCallback = new UnityAction(() => {
                    BeHurt(new CharacterHurtData() { BeHurter = this as CharacterController, HurtValue = effectStatusValue, IsBeAttackForce = false, BeAttackDirection = Vector3.zero, BeAttackForce = Vector3.zero, IsPlayBeHurtAnimation = false });
                });
                AdditionalEffectController(CharacterEffectStatusEnum.燃烧, "Prefabs/CommonEffect/Effect_Burning", TopPosition, "Effect_Burning", durationTime);
                break;
            case CharacterEffectStatusEnum.禁锢:
                break;
            default:
                break;
        }
        if (!string.IsNullOrEmpty(endMethodName))
        {
            // Automatic removal is set up only for a positive duration; otherwise the status stays
            // until something removes it.
            if (durationTime > 0) { endMethod += () => { RemoveCharacterEffectStatus(characterEffectStatus, effectStatusValue, endCallback); }; }
            this.StartCountdownTiming(timerKey, endMethodName + "_End", durationTime, 0, endMethod, null, null, null, (time, cycle) => { addCharacterEffectStatusData.DurationTime = time; });
            // The "_Stay" repeating timer uses the same name prefix, so
            // RemoveCharacterEffectStatus can stop it together with "_End".
            if (effectStayCallback != null) { this.StartCountdownTiming(timerKey, endMethodName + "_Stay", effectStayTimeInterval, -1, effectStayCallback, null, null, null, null, effectStayTimeInterval); }
        }
    }
    public override void RemoveCharacterEffectStatus(CharacterEffectStatusEnum characterEffectStatus, float effectStatusValue = 0, UnityAction endCallback = null)
    {
        // Only the first matching entry is removed, and a status that is not present is ignored.
        if (CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.死亡) || characterEffectStatus.Equals(null)) { return; }
        int index = currentEffectStatusList.FindIndex((item) => { return item.CharacterEffectStatus.Equals(characterEffectStatus); });
        if (index == -1) { return; }
        currentEffectStatusList.RemoveAt(index);
        string endMethodName = string.Empty;
        switch (characterEffectStatus)
        {
            case CharacterEffectStatusEnum.晕眩:
                endMethodName = "DizzyEffectStatus";
                // The end of a stun refills toughness to its maximum.
                CharacterData.Toughness = CharacterData.MaxToughness;
                BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.角色更新韧性值, this as CharacterController);
                // A boss plays its DizzyEnd animation state; other enemies run DizzyEnd directly.
                if (this is EnemyBossController)
                {
                    if (CharacterAnimator) { CharacterAnimator.Play("Base Layer.Dizzy.DizzyEnd", 0, 0); }
                }
                else
                {
                    DizzyEnd();
                }
                CancelAdditionalEffectController(CharacterEffectStatusEnum.晕眩, DizzyEffectPoint, "Effect_Dizziness");
                break;
            case CharacterEffectStatusEnum.定身:
                endMethodName = "FixedBodyEffectStatus";
                // This undoes the three changes 定身 made on entry.
                AllowAction = true;
                allowBreakAnimation = true;
                isAllowChangeDirection = true;
                break;
            case CharacterEffectStatusEnum.减免伤害:
                endMethodName = "DamageReductionEffectStatus";
                // effectStatusValue has to equal the value added on entry, or the reduction
                // percentage drifts.
                CharacterData.DamageReductionPercentage -= effectStatusValue;
                CancelAdditionalEffectController(CharacterEffectStatusEnum.减免伤害, transform, "Effect_DamageReduction");
                break;
            case CharacterEffectStatusEnum.触电:
                endMethodName = "ElectricShockEffectStatus";
                CancelAdditionalEffectController(CharacterEffectStatusEnum.触电, TopPosition, "Effect_ElectricShockTopTips");
                CancelAdditionalEffectController(CharacterEffectStatusEnum.触电, transform, "Effect_ElectricShock");
                break;
            case CharacterEffectStatusEnum.冰冻:
                endMethodName = "FrozenEffectStatus";
                CancelAdditionalEffectController(CharacterEffectStatusEnum.冰冻, TopPosition, "Effect_Frozen");
                RemoveMainMeshMaterial("NotInstantiate/Materials/FrozenEffectMaterial");
                // Time is restarted for this object and for every effect it created, mirroring the
                // 冰冻 setup.
                PartialTimeRestart();
                if (ExistCreateEffectList != null)
                {
                    foreach (EffectController effectController in ExistCreateEffectList) { effectController.PartialTimeRestart(); }
                }
                break;
            case CharacterEffectStatusEnum.燃烧:
                endMethodName = "BurningEffectStatus";
                CancelAdditionalEffectController(CharacterEffectStatusEnum.燃烧, TopPosition, "Effect_Burning");
                break;
            case CharacterEffectStatusEnum.禁锢:
                break;
            default:
                break;
        }
        if (!string.IsNullOrEmpty(endMethodName))
        {
            this.StopCountdownTiming(endMethodName + "_End");
            this.StopCountdownTiming(endMethodName + "_Stay");
        }
        // endCallback runs after all cleanup and timer stops.
        if (endCallback != null) { endCallback(); }
    }

    /// <summary>
    /// 增加扣除率效果状态
    /// </summary>
    public virtual void AddDamageReductionEffectStatus(float durationTime, float damageReductionPercentage, string effectPrefabPath)
    {
        // Applies the status first, then optionally attaches a visual that lives for the same
        // duration, positioned on the enemy's x and y.
        if (CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.死亡)) { return; }
        AddCharacterEffectStatus(CharacterEffectStatusEnum.减免伤害, durationTime, damageReductionPercentage);
        if (!string.IsNullOrEmpty(effectPrefabPath))
        {
            ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, Quaternion.identity, (effectController) => {
                effectController.name = "Effect_DamageReduction";
                effectController.transform.SetParent(transform);
                effectController.transform.position = (Vector2)transform.position;
                effectController.SetAllowExistTime(durationTime);
            });
        }
    }

    /// <summary>
    /// 眩晕
    /// </summary>
    protected virtual void DizzyStart()
    {
        // Hide-effects are iterated backward so the list can shrink without skipping entries.
        if (beHurtHideEffectList != null)
        {
            for (int i = beHurtHideEffectList.Count - 1; i >= 0; i--)
            {
                beHurtHideEffectList[i].PushPool();
            }
        }
        // ResetEnemy disables actions for the length of the stun.
        ResetEnemy();
        if (!CharacterAnimator) { return; }
        CharacterAnimator.Play("Base Layer.Dizzy.DizzyStart", 0, 0);
        AudioSource audioSource = BaseSingleManage<SoundManage>.Instance.GetGameObjectAudioSource(gameObject);
        if (audioSource) { audioSource.Stop(); }
        // The sound path is the subclass's sound folder with "Dizzy" appended.
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "Dizzy", (audioSource_Dizzy) => {
            if (!audioSource_Dizzy) { return; }
            audioSource_Dizzy.Play();
        });
    }
    /// <summary>
    /// 眩晕结束
    /// </summary>
    public virtual void DizzyEnd()
    {
        // Actions resume, horizontal knockback is cancelled, and an enemy that still has a target
        // goes straight back into combat.
        AllowAction = true;
        if (!noBeAttackForce) { CancelBeAttackForceX(); }
        ResetToIdle();
        if (targetController) { ToFighting(); }
    }
    /// <summary>
    /// 晕眩中受伤
    /// </summary>
    protected virtual void DizzyBeHurt()
    {
        // Hitting a stunned enemy restarts its DizzyStart state, except once DizzyEnd is already
        // playing.
        if (!IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩) || !CharacterAnimator || CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Dizzy.DizzyEnd")) { return; }
        CharacterAnimator.Play("Base Layer.Dizzy.DizzyStart", 0, 0);
    }
    #endregion

    #region Enemy 动画方法
    /// <summary>
    /// 允许改变方向
    /// </summary>
    public virtual void AllowChangeDirection()
    {
        isAllowChangeDirection = true;
    }

    /// <summary>
    /// 不允许改变方向
    /// </summary>
    public virtual void NoAllowChangeDirection()
    {
        isAllowChangeDirection = false;
    }

    /// <summary>
    /// 添加主Mesh受伤著色
    /// </summary>
    protected virtual void AddMainMeshBeHurtMaterial()
    {
        // The flash raises _Power from _Min by 0.05 per tick; _Min 0.2 and _Max 1 take about 16
        // ticks. The cleanup lambda turns _Open off, returns the material to the pool and removes
        // it from the mesh, and the last lambda checks whether _Power has reached _Max.
        AddMainMeshNewMaterial("NotInstantiate/Materials/EnemyBeHurtMaterial", false, (material) => {
            float minPower = material.GetFloat("_Min");
            float maxPower = material.GetFloat("_Max");
            material.SetFloat("_Open", 1);
            material.SetFloat("_Power", minPower);
            material.StartCountdownTiming(this, "BeHurtMaterialPushPool", 0, -1, () => {
                float power = material.GetFloat("_Power");
                material.SetFloat("_Power", power + 0.05f);
            }, () => {
                material.SetFloat("_Open", 0);
                BaseSingleManage<PoolManage>.Instance.Push("NotInstantiate/Materials/EnemyBeHurtMaterial", material);
                RemoveMainMeshMaterial("NotInstantiate/Materials/EnemyBeHurtMaterial");
            }, null, () => {
                return material.GetFloat("_Power") >= maxPower;
            });
        });
    }

    /// <summary>
    /// 設置碰撞体触发状态
    /// </summary>
    protected virtual void SetColliderTrigger(bool isTrigger)
    {
        characterCollider.isTrigger = isTrigger;
    }

    /// <summary>
    /// 創造战利品
    /// </summary>
    protected virtual void CreateBounty()
    {
        int newBountyMoneyCount = bountyMoneyCount;
        if (BaseSingleManage<PlayerManage>.IsExistInstance)
        {
            PlayerDataClass playerDataClass = BaseSingleManage<PlayerManage>.Instance.PlayerData;
            if (playerDataClass != null)
            {
                // The money bonus is a multiplier on the count: 8 with +0.25 gives 10, and 7 with
                // +0.25 gives 8.75, which rounds to 9.
                if (playerDataClass.PlayerAdditionalAttribute != null && playerDataClass.PlayerAdditionalAttribute.IsAdditionalGetMoneyCount.IsAttributeItemCheck)
                {
                    newBountyMoneyCount = Mathf.RoundToInt(newBountyMoneyCount + (newBountyMoneyCount * playerDataClass.PlayerAdditionalAttribute.AdditionalGetMoneyCountValue_Fixed));
                }
            }
        }
        // One coin effect is spawned per unit of money, all at the enemy's x and y.
        for (int i = 0; i < newBountyMoneyCount; i++)
        {
            ToolExpand.CreateEffect("Prefabs/SceneEffect/Effect_Coin", null, (Vector2)transform.position);
        }
        int newBountyCrystalCount = bountyCrystalCount;
        for (int i = 0; i < newBountyCrystalCount; i++)
        {
            ToolExpand.CreateEffect("Prefabs/SceneEffect/Effect_Crystal", null, (Vector2)transform.position);
        }
    }

    /// <summary>
    /// 準備攻擊計時
    /// </summary>
    protected virtual void ReadyAttackTiming()
    {
        // When the interval passes, an attack is marked ready unless one is already running.
        // defaultAttackTime then becomes 0 for the following timings. The third lambda ties the
        // timer to the enemy not being dead.
        this.StartCountdownTiming(this, "ReadyAttack", AttackIntervalTime, 0, () => {
            if (isAttacking) { return; }
            isReadyAttack = true;
            defaultAttackTime = 0;
        }, null, () => {
            return !CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.死亡);
        }, null, null, defaultAttackTime);
    }

    /// <summary>
    /// 增加受伤隐藏特效
    /// </summary>
    protected virtual void AddBeHurtHideEffect(EffectController effectController)
    {
        // The list is created on first use. Each effect removes itself from it when its stop
        // callback runs.
        if (beHurtHideEffectList == null) { beHurtHideEffectList = new List<EffectController>(); }
        beHurtHideEffectList.Add(effectController);
        effectController.AddStopCallBackAction(() => {
            if (beHurtHideEffectList != null && beHurtHideEffectList.Contains(effectController))
            {
                beHurtHideEffectList.Remove(effectController);
            }
        });
    }

    /// <summary>
    /// 移除受伤隐藏特效
    /// </summary>
    protected virtual void RemoveBeHurtHideEffect(EffectController effectController)
    {
        // Null effects and effects not in the list are ignored.
        if (beHurtHideEffectList != null && effectController && beHurtHideEffectList.Contains(effectController))
        {
            beHurtHideEffectList.Remove(effectController);
        }
    }

    /// <summary>
    /// 設置掉落金錢數量
    /// </summary>
    public virtual void SetTrophyMoneyCount(int trophyMoneyCount)
    {
        // Set before InitCharacterController with no save, a positive count survives its random
        // roll.
        bountyMoneyCount = trophyMoneyCount;
    }

    /// <summary>
    /// 設置掉落水晶數量
    /// </summary>
    public virtual void SetTrophyCrystalCount(int trophyCrystalCount)
    {
        // The fresh-spawn path may still set this to 2 with 10% probability.
        bountyCrystalCount = trophyCrystalCount;
    }

    /// <summary>
    /// 配置Transform在地面上或牆上或天花板上
    /// </summary>
    protected virtual void SetTransformOnGroundWall(Collider other, Collider transformCollider = null, Transform transformValue = null)
    {
        // A null transformValue means this enemy's own transform is positioned.
        if (!transformValue) { transformValue = transform; }
        ToolExpand.SetTransformOnGroundWallCeiling(transformValue, other, transformCollider);
    }

    /// <summary>
    /// 設置目標
    /// </summary>
    public virtual void SetTarget(CharacterController targetController)
    {
        // A null target is stored without changing status; a real one forces 战斗 at once, skipping
        // the hostility build-up.
        this.targetController = targetController;
        if (this.targetController)
        {
            CurrentAnimationStatus = CharacterAnimationStatusEnum.战斗;
            lastAnimationStatus = CurrentAnimationStatus;
        }
    }

    /// <summary>
    /// 顯示隱藏全部身體
    /// </summary>
    public override void ShowHideBody(bool isShow)
    {
        base.ShowHideBody(isShow);
        // A boss's UI is not hidden or shown along with its body.
        if (!(this is EnemyBossController)) { ShowHideUIList(isShow); }
    }

    /// <summary>
    /// 恢復韌性值
    /// </summary>
    protected virtual void RestoreToughness()
    {
        // Regeneration starts only below the maximum. After RestoreToughnessTime without a hit,
        // RestoreToughnessValue is added every 0.1 s until toughness is full or the enemy is
        // stunned. For example, with max 100, current 40 and value 5, that takes 12 ticks, or 1.2
        // s.
        if (CharacterData.Toughness < CharacterData.MaxToughness)
        {
            this.StartCountdownTiming(this, "StartRestoreToughness", CharacterData.RestoreToughnessTime, 0, () => {
                // A zero or negative restore value means no regeneration.
                if (CharacterData.RestoreToughnessValue <= 0) { return; }
                this.StartCountdownTiming(this, "RestoreToughness", 0.1f, -1, () => {
                    if (CharacterData.Toughness >= CharacterData.MaxToughness || IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩)) { return; }
                    CharacterData.Toughness += CharacterData.RestoreToughnessValue;
                    BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.角色更新韧性值, this as CharacterController);
                }, null, null, () => {
                    return CharacterData.Toughness >= CharacterData.MaxToughness || IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩);
                });
            }, null, null, () => {
                return IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩);
            });
        }
    }
    #endregion

    #region Enemy 工具方法
    #region EnemySaveFile 存档方法
    #region EnemySaveFile 方法
    /// <summary>
    /// 創造攻擊背景音
    /// </summary>
    public virtual void CreateAttackCommonGameObjectSound(string soundPrefabPath, int allowPlayFrame = 0)
    {
        if (!string.IsNullOrEmpty(soundPrefabPath))
        {
            // The sound plays at the enemy's position but is not parented to it.
            BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, transform.position, soundPrefabPath, this, (audioSource) => {
                if (!audioSource) { return; }
                EffectController effectController = audioSource.transform.GetChildComponent<EffectController>();
                if (effectController)
                {
                    bool isAllowPlay = false;
                    // The pooled sound is returned as soon as it stops playing. Before the event
                    // at allowPlayFrame fires, it is also returned once this enemy stops
                    // attacking, so an interrupted attack cuts its sound.
                    effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>() { { allowPlayFrame, () => { isAllowPlay = true; } } });
                    effectController.SetUpdateCallBack(() => {
                        if (!audioSource.isPlaying || (!isAllowPlay && !isAttacking)) { effectController.PushPool(); }
                    });
                }
                audioSource.Play();
            });
        }
    }

    /// <summary>
    /// 創造身體增益特效
    /// </summary>
    protected void CreateBodyBuffEffect(string effectPrefabPath)
    {
        ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, Quaternion.identity, (effectController) => {
            // The effect is parented with its local transform reset, so it sits at the body's
            // origin and follows the body.
            effectController.transform.SetParent(transform);
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.localRotation = Quaternion.identity;
            effectController.transform.localScale = Vector3.one;
            effectController.SetAllowExistTime(-1);
        });
    }
    #endregion
    #endregion
    #endregion
}
