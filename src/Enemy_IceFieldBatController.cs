/*
 * Controls a flying bat enemy that hovers with a vertical bob, approaches a point just beside its
 * target, and attacks once it is within horizontal AttackDistance. Each attack is either a skill
 * attack, which fires an iceball, or a dash attack driven by animation events. PlayAttackAnimation
 * must run before the AttackingToTarget event, because it records the dash end point and velocity
 * that the dash timer reads. The fields movingToTarget and targetPosition gate when
 * MoveToBodyDirection plans a new approach. AttackEnd and DizzyEnd reset both fields so the next
 * call plans again. Named TimeExpand timers link the phases, and "MoveToTarget" is stopped by
 * ReadyAttackTiming and DizzyStart.
 */
using System.Collections.Generic;
using UnityEngine;
using static ToolExpand;
using UnityEngine.Events;
using System.Collections.Concurrent;

public class Enemy_IceFieldBatController : EnemyController
{
    #region 参数
    /// <summary>
    /// Duration passed to the "SkillAttackCDTime" countdown that AttackFinish starts; when it
    /// completes, allowSkillAttack becomes true again.
    /// </summary>
    private readonly float skillAttackCDTime = 5;       // 发动技能攻击的时间轴
    /// <summary>
    /// Cleared when PlayAttackAnimation picks the skill attack, so at most one skill attack happens
    /// per cooldown.
    /// </summary>
    private bool allowSkillAttack = true;             // 允许进行技能攻击
    /// <summary>
    /// Angle in degrees. It is fed to Mathf.Cos for the vertical velocity, grows by 1 per
    /// MoveBehavior call, and is reset to 0 while frozen or stunned.
    /// </summary>
    private float moveVelocityYAngle;                   // 移动时Y坐标的变化角度
    /// <summary>
    /// True while the "MoveToTarget" timer drives the approach; while it is set,
    /// MoveToBodyDirection plans nothing new.
    /// </summary>
    private bool movingToTarget;                        // 快速追踪玩家中
    /// <summary>
    /// The negative-infinity start value never equals a real body position, so the first check
    /// after a reset always counts the target as moved.
    /// </summary>
    private Vector3 targetPosition = Vector3.negativeInfinity;   // 发动冲刺攻击时记录的目标坐标
    /// <summary>
    /// The dash ends once the bat has passed this point; it is a Vector2, so z is dropped.
    /// </summary>
    private Vector2 attackEndPosition;                  // 发动冲刺攻击时记录的目标坐标
    /// <summary>
    /// Dash velocity, already scaled by speed and objectTimeScale; the approach timer in
    /// MoveToBodyDirection uses a local of the same name instead.
    /// </summary>
    private Vector2 moveDirection;                      // 发动冲刺攻击时记录的移动方向
    #endregion

    #region 外部方法
    /// <summary>
    /// 初始化角色控制器
    /// </summary>
    /// <param name="characterSaveFileData">人物当前的状态数据</param>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        // loadResourcesPrefabsPath prefixes every effect prefab below, and
        // soundResourcesPrefabsPath prefixes the "Attack" and "SkillAttack" sounds.
        ResourcePrefabPath = "Prefabs/RandomMap/IceField/EnemyPrefabs/IceField_Bat";
        loadResourcesPrefabsPath = "Prefabs/Enemy/IceField/Bat/";
        soundResourcesPrefabsPath = "Enemy/IceField/Bat/";
        // Gives a speed between 5.5 and 6.5, and FightingMoveSpeed between 9.5 and 10.5.
        Speed = 6 + Random.Range(-0.5f, 0.5f);
        FightingMoveSpeed = 10 + Random.Range(-0.5f, 0.5f);
        AttackIntervalTime = Random.Range(1, 1.25f);
        WaitMoveTime = Random.Range(1, 2f);
        AllowMovingTime = Random.Range(5, 10f);
        beHurtToDizzyThreshold = 0.3f;
        SearchAngleMin = -60;
        // Used as the scaling level in the HP and attack formulas; index 5 gives a multiplier of
        // 4.
        AtMapIndex = 5;

        // Saved data replaces all defaults, including current HP; toughness is restored rather
        // than kept from the save.
        if (characterSaveFileData != null)      // 创建时如果有记录的数值，则使用记录的数值
        {
            CharacterData = characterSaveFileData.CharacterData;
            RestoreToughness();
        }
        else     // 没有就设置为默认数值
        {
            int standardEnemyHP = 60;
            // MaxHP = 60 + 4 * 60 * r. With r = 0.1, that is 60 + 24 = 84.
            CharacterData = new CharacterDataClass
            {
                MaxHP = standardEnemyHP + (AtMapIndex - 1) * standardEnemyHP * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 15,
                AdditionalAttackPowerPercentage = Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                MaxToughness = 10,
                RestoreToughnessTime = 20,
                RestoreToughnessValue = 10,
                BeHurtLevel = 1,
            };

            // Scales attack the same way: with a bonus of 0.2, this gives 15 + 4 * 15 * 0.2 = 27.
            CharacterData.AttackPower = CharacterData.AttackPower + (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;

            // A freshly created bat starts at full HP and full toughness.
            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }

        // Runs after CharacterData is assigned on both branches.
        base.InitCharacterController(characterSaveFileData);
    }
    #endregion

    #region 内部方法
    #region 角色行为相关
    /// <summary>
    /// 1--------待机时的行为
    /// </summary>
    protected override void IdleBehavior()
    {
        base.IdleBehavior();

        // Zeroing velocity on every idle call keeps the bat hovering in place; ResetEnemy turns
        // gravity off.
        rb.velocity = Vector3.zero;
    }
    /// <summary>
    /// 2--------移动时的行为
    /// </summary>
    protected override void MoveBehavior()
    {
        base.MoveBehavior();

        // 如果在冰冻或眩晕
        if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.冰冻, CharacterEffectStatusEnum.晕眩))
        {
            // Resetting the angle makes the bob restart from full upward speed once the status
            // ends.
            moveVelocityYAngle = 0;
            rb.velocity = Vector3.zero;
            return;
        }

        // Keeps horizontal velocity and sets vertical speed to cos(angle), a value in [-1, 1]. At
        // 0° it rises at 1, at 90° it stops, and at 180° it sinks at 1. A full bob takes 360
        // calls; the two-argument constructor sets z to 0.
        rb.velocity = new Vector3(rb.velocity.x, Mathf.Cos(moveVelocityYAngle * Mathf.Deg2Rad));
        // The angle is never wrapped; cosine repeats every 360, so its growth only matters for
        // float precision.
        moveVelocityYAngle += 1;
    }
    /// <summary>
    /// 3--------朝目标身上移动
    /// </summary>
    protected override void MoveToBodyDirection()
    {
        // 如果在冰冻或眩晕
        if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.冰冻, CharacterEffectStatusEnum.晕眩))
        {
            // Clearing the flag lets the next call plan a fresh approach; the running timer also
            // ends itself through its frozen/stunned end condition.
            movingToTarget = false;
            //  如果不在攻击中
            if (!isAttacking) 
                rb.velocity = Vector3.zero;

            // During an attack the velocity is left to the dash timer.
            return;
        }

        // 检测出去这一段范围内的物体
        RaycastHit raycastHit;
        // 如果当前不处于快速追踪状态且不在攻击中，目标控制器存在且目标位置有变化，并且目标下方存在地面
        if (!movingToTarget && !isAttacking && targetController &&
            targetPosition != targetController.BodyDirection.position && GetGround(out raycastHit, targetController.BodyDirection.position, Vector3.down, targetController.BodyDirection.localPosition.y + 2))
        {
            // Planning needs four things: no approach running, no attack, a target, and a target
            // that moved since the last plan. GetGround must also succeed for a downward cast from
            // the target's body, with length equal to its local height plus 2.
            movingToTarget = true;
            // Recording the position blocks a second plan for the same spot.
            targetPosition = targetController.BodyDirection.position;
            ChangeBodyRotation(toMoveChangeBodyRotation);
            if (!CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Run") && !CharacterAnimator.IsInTransition(0))    // 改变动画走向
                CharacterAnimator.CrossFadeInFixedTime("Base Layer.Run", 0.15f, 0);

            // 随机生成角度，方向为自身朝向目标的射线方向
            float randomAngle = Random.Range(5, 15f);
            // The start angle is 5–15° above the +x axis, or the mirrored 165–175° half the time,
            // giving a point slightly above the target on its right or left.
            if (RandomProbability(50))              
                randomAngle = 180 - randomAngle;
            // Each try casts from the target's body along the angle, for AttackDistance + 1 on
            // SceneObjectLayer. A Wall or Ceiling hit rerolls to 10–30° or 150–170°. If all 100
            // tries are blocked, the last rerolled angle is used without another check.
            for (int num = 100; num > 0; num--)     // 如果检测到之后穿过目标会发生碰撞或是目标是墙壁或屋顶则重头开始循环（循环限定在 100 次以内）
            {
                // 检测该方向上是否存在墙壁或屋顶
                if (Physics.Raycast(new Ray(targetController.BodyDirection.position, Quaternion.AngleAxis(randomAngle, Vector3.forward) * Vector3.right), out raycastHit, AttackDistance + 1, LayerMask.GetMask("SceneObjectLayer")))
                {
                    if (raycastHit.transform && (raycastHit.transform.CompareTag("Wall") || raycastHit.transform.CompareTag("Ceiling")))
                    {
                        randomAngle = Random.Range(10, 30f);
                        if (RandomProbability(50))
                            randomAngle = 180 - randomAngle;
                        continue;
                    }
                }

                // No hit, or a hit with another tag, accepts the angle.
                break;
            }
            // 移动终点为目标身上沿该角度（进攻距离 - 1）的位置
            Vector3 moveEndPosition = targetController.BodyDirection.position + Quaternion.AngleAxis(randomAngle, Vector3.forward) * Vector3.right * (AttackDistance - 1);
            // 移动方向为移动终点的坐标与自身位置相减得到方向的单位向量乘以移动速度与物体的时间
            Vector3 moveDirection = ((Vector2)moveEndPosition - (Vector2)transform.position).normalized * FightingMoveSpeed * objectTimeScale;

            // The end point lies AttackDistance − 1 from the target's body along the angle; with
            // AttackDistance 4 and 10°, it is 3 units out, tilted 10° up. The velocity is computed
            // once, so heading, speed and objectTimeScale stay fixed until the timer ends.
            TimeExpand.StartCountdownTiming(this, this, "MoveToTarget", 0, -1,
            executionFunction: () =>     // 真实时调用的方法（每帧调用）
            {
                // Reapplied every tick so collisions or other code cannot change the approach
                // velocity.
                rb.velocity = moveDirection;
            }, callBack: () =>     // 到达目标时间，循环终止时调用的方法
            {
                // The end condition checks two things: whether the direction to the end point has
                // turned 90° or more from the velocity (dot ≤ 0), meaning the point was reached or
                // passed, and whether the bat is frozen or stunned.
                movingToTarget = false;
                if (!isAttacking)
                    rb.velocity = Vector3.zero;
            }, addEndExecutionConditions: () =>        // 计时器终止条件（每帧调用）
            {
                //  如果方向改变则终止函数
                return Vector3.Dot(((Vector2)moveEndPosition - (Vector2)transform.position).normalized, moveDirection) <= 0 || IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.冰冻, CharacterEffectStatusEnum.晕眩);
            });
        }
    }
    /// <summary>
    /// 4--------攻击前摇计时
    /// </summary>
    protected override void ReadyAttackTiming()
    {
        // Counts AttackIntervalTime and passes defaultAttackTime as the starting offset. The
        // completion action resets that offset to 0, so each later windup counts the full
        // interval.
        TimeExpand.StartCountdownTiming(this, this, "ReadyAttack", AttackIntervalTime, 0, () =>
        {
            // An attack already under way makes this completion a no-op, so isReadyAttack is not
            // set twice.
            if (isAttacking)
                return;

            isReadyAttack = true;
            defaultAttackTime = 0;

            // Stops the approach so the bat holds still before attacking.
            TimeExpand.StopCountdownTiming(this, "MoveToTarget");
            rb.velocity = Vector3.zero;
        }, null, () =>
        {
            float targetPositionX = transform.position.x;
            if (targetController)
                targetPositionX = targetController.transform.position.x;

            // Only the horizontal gap counts. With no target, the gap is 0, so this returns true.
            if (Mathf.Abs(transform.position.x - targetPositionX) <= AttackDistance)
                return true;

            return false;

        }, null, null, defaultAttackTime);
    }
    /// <summary>
    /// 5--------获取准备攻击的目标对象
    /// </summary>
    /// <returns>通过射线碰撘的数组</returns>
    protected override Transform GetTargetTransformByRaycastHit(RaycastHit[] hitInfos)
    {
        // A null or empty array yields null.
        if (hitInfos != null && hitInfos.Length > 0)
        {
            //  首先定义List
            List<RaycastHit> raycastHitList = new List<RaycastHit>();
            //  添加查询的元素
            raycastHitList.AddRange(hitInfos);
            //  按距离由近到远排序
            raycastHitList.Sort((a, b) =>
            {
                // Sorts nearest first; equal distances return -1 rather than 0, so their relative
                // order is not fixed.
                return a.distance > b.distance ? 1 : -1;
            });
            //  遍历排序结果
            foreach (RaycastHit raycast in raycastHitList)
            {
                if (raycast.transform)
                {
                    // An interactive item closer than the player hides the player, so the search
                    // stops with null.
                    if (raycast.transform.tag == "InteractiveItem")       // 触碰到可交互物体将打断循环查询。意味着中间存在可交互物体，无法直接找到目标。
                        break;

                    // The nearest Player hit wins; hits with other tags are skipped.
                    if (raycast.transform.tag == "Player")
                        return raycast.transform;
                }
            }
        }
        return null;
    }
    #endregion

    #region 攻击相关
    /// <summary>
    /// 1--------播放攻击的时候所对应的动画
    /// </summary>
    protected override void PlayAttackAnimation()
    {
        // The skill attack needs both a 50% roll and an unused skill; otherwise the dash branch
        // runs.
        if (RandomProbability(50) && allowSkillAttack)
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack", 0.25f, 0);
            allowSkillAttack = false;
        }
        else
        {
            // The dash branch records the target body's position and sets the velocity to 5 ×
            // FightingMoveSpeed × objectTimeScale along the direction there. With speed 10 and
            // timescale 1, the dash moves at 50.
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack.AttackStart", 0.25f, 0);

            // 记录目标坐标
            attackEndPosition = targetController.BodyDirection.position;
            // 方向向量
            Vector3 direction = (attackEndPosition - (Vector2)BodyDirection.position).normalized;
            // 记录方向，设置朝目标移动的向量强度
            moveDirection = direction * 5 * FightingMoveSpeed * objectTimeScale;
            // 根据移动方向与 Vector3.right 的夹角，绕 Vector3.forward 旋转得到预警特效的朝向
            Quaternion quaternion = Quaternion.AngleAxis(ClampAngle(moveDirection, Vector3.right, Vector3.forward, -360, 360, false), Vector3.forward);

            // The warning effect appears at the bat's body, rotated to face the dash direction.
            CreateEffect(loadResourcesPrefabsPath + "Effect_AttackWarning", this, BodyDirection.position, quaternion, null, false, true);
        }
    }
    /// <summary>
    ///  ! 攻击动画事件：播放攻击音效
    /// </summary>
    public void CreateAttackSound()
    {
        // The clip is played only if the sound manager returns a non-null source.
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "Attack", (audioSource) =>
        {
            if (!audioSource)
                return;

            audioSource.Play();
        });
    }
    /// <summary>
    ///  ! 攻击动画事件：向目标冲刺攻击
    /// </summary>
    public void AttackingToTarget()
    {
        // 攻击前摇过后产生拖尾
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_AttackTailing";
        // Setting the parent first and then zeroing the local position puts the trail on the bat's
        // origin, so it follows the dash.
        CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, default, (ec_AttackTailing) =>
        {
            ec_AttackTailing.transform.rotation = BodyDirection.rotation;
            ec_AttackTailing.transform.SetParent(transform);
            ec_AttackTailing.transform.localPosition = Vector3.zero;

            // 创建冲刺攻击特效
            effectPrefabPath = loadResourcesPrefabsPath + "Effect_Attack";
            // Creating the attack effect inside the trail callback fixes the order: trail, then
            // attack hitbox, then the dash timer, so both effects exist before any movement.
            CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, default, (ec_Attack) =>
            {
                AddBeHurtHideEffect(ec_Attack);
                ec_Attack.transform.rotation = BodyDirection.rotation;
                ec_Attack.transform.SetParent(transform);
                // The world position is flattened to z = 0 while the effect stays parented to the
                // bat.
                ec_Attack.transform.position = (Vector2)transform.position;

                // 开启碰撞伤害检测
                ec_Attack.OpenClosedCollider(true);

                // 开始计时向目标冲刺攻击
                TimeExpand.StartCountdownTiming(this, this, "AttackingToTarget", 0, -1, () =>
                {
                    // Only stun cuts the dash short; freezing is not checked here.
                    if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
                    {
                        TimeExpand.StopCountdownTiming(this, "AttackingToTarget");
                        rb.velocity = Vector3.zero;
                        return;
                    }

                    // Reapplies the velocity recorded in PlayAttackAnimation every tick. The dash
                    // ends once the dot product of (attackEndPosition − position) and
                    // moveDirection drops below 0. From (0,0) to (10,0) at (50,0), that happens
                    // past x = 10.
                    rb.velocity = moveDirection;
                }, () =>
                {
                    // At the end, the bat stops and plays the end animation. The trail is detached
                    // so it stays where the dash finished, and the hitbox returns to its pool.
                    rb.velocity = Vector3.zero;
                    CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack.AttackEnd", 0.25f, 0);

                    ec_AttackTailing.transform.SetParent(null);
                    // 结束之后回收攻击特效
                    ec_Attack.PushPool();
                }, addEndExecutionConditions: () =>      // 计时器终止条件（每帧调用）
                {
                    // 当前坐标到目标坐标的向量与冲刺方向的向量点乘结果小于0时，说明已越过目标，终止计时
                    return Vector3.Dot(attackEndPosition - (Vector2)transform.position, moveDirection) < 0;
                });
            }, false, true);
        }, false, true);
    }
    /// <summary>
    /// 2--------结束攻击状态之后
    /// </summary>
    public override void AttackEnd()
    {
        base.AttackEnd();

        // Resetting to the sentinel makes the next MoveToBodyDirection call treat the target as
        // moved and plan a new approach immediately.
        targetPosition = Vector3.negativeInfinity;
        movingToTarget = false;
        MoveToBodyDirection();      // 继续移动
    }
    /// <summary>
    /// 3--------攻击状态结束之前
    /// </summary>
    protected override void AttackFinish()
    {
        base.AttackFinish();

        // The cooldown starts only after a skill attack, when allowSkillAttack was cleared.
        if (!allowSkillAttack)
        {
            TimeExpand.StartCountdownTiming(this, this, "SkillAttackCDTime", skillAttackCDTime, 0, () =>
            {
                // 计时形式的技能攻击cd过后允许使用技能攻击
                allowSkillAttack = true;
            });
        }
    }
    #endregion

    #region 检测角色身边状态相关
    /// <summary>
    /// 1--------角色身边有移动边界时触发
    /// </summary>
    protected override void OnMoveBorderDetect()
    {
        Vector3 rayOrigin = (Vector2)BodyDirection.position;
        // The ray length is the body's local height plus 1, divided by the sine of the detect
        // angle, so the angled ray reaches that depth below the body. A height of 1 at −30° gives
        // 2 / 0.5 = 4.
        float rayLength = (BodyDirection.localPosition.y + 1) / Mathf.Sin(Mathf.Abs(OnMoveBorderDetectAngle) * Mathf.Deg2Rad);

        // 编辑射线向量
        Debug.DrawRay(rayOrigin, Quaternion.AngleAxis(OnMoveBorderDetectAngle, BodyDirection.forward) * BodyDirection.right * rayLength, Color.red);

        // 如果射线可以转角角色以下的一定高度的射线打到墙壁
        RaycastHit raycastHit;
        // Casts along the same rotated direction as the debug ray; only Wall-tagged scene objects
        // count as a border.
        if (Physics.Raycast(new Ray(rayOrigin, Quaternion.AngleAxis(OnMoveBorderDetectAngle, BodyDirection.forward) * BodyDirection.right), out raycastHit, rayLength, LayerMask.GetMask("SceneObjectLayer"))
            && raycastHit.transform && raycastHit.transform.CompareTag("Wall"))
        {
            // Turns the bat around and records the facing x as the direction with no forced
            // movement.
            changeDirection = true;
            onMoveBorder = true;
            noForceDirection = BodyDirection.right.x;

            // 如果不处于受伤或死亡动作，且没有强制受力，则清除残留动量
            if (!ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.受伤, CharacterAnimationStatusEnum.死亡) && !mandatoryForce)
                rb.velocity = Vector3.zero;

            // A walking bat at a border falls back to idle.
            if (CurrentAnimationStatus == CharacterAnimationStatusEnum.行走)
                ResetToIdle(false);

            return;
        }

        // With no wall ahead, the border state and direction are cleared.
        onMoveBorder = false;
        noForceDirection = 0;
    }
    #endregion

    #region 角色状态相关
    /// <summary>
    /// 2--------角色眩晕开始
    /// </summary>
    protected override void DizzyStart()
    {
        base.DizzyStart();

        // Stunning stops the approach; the dash timer checks stun on its own.
        TimeExpand.StopCountdownTiming(this, "MoveToTarget");
    }
    /// <summary>
    /// 3--------角色眩晕结束
    /// </summary>
    public override void DizzyEnd()
    {
        base.DizzyEnd();

        // Same reset as AttackEnd, so movement resumes with a fresh plan after the stun.
        targetPosition = Vector3.negativeInfinity;
        movingToTarget = false;
        MoveToBodyDirection();      // 继续移动
    }
    #endregion

    #region 碰撞检测
    /// <summary>
    /// 1--------初始化数值
    /// </summary>
    protected override void ResetEnemy()
    {
        base.ResetEnemy();

        rb.velocity = Vector3.zero;
        // Gravity stays off so the bat flies; ground handling below turns it off again for a dead
        // bat.
        rb.useGravity = false;
    }
    /// <summary>
    /// 2--------碰撞进入
    /// </summary>
    protected override void OnTriggerEnter(Collider other)
    {
        #region 地面处理
        //  如果接触到的是一个地面
        if (other.transform.tag == "Ground" || other.transform.tag == "ThroughGround" || other.transform.tag == "GroundSlope")
        {
            // A live bat ignores ground triggers; only the 死亡 status continues to landing.
            if (!ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.死亡))
                return;

            // 与地面对上高度的时候，停止下落并将角色放置到地面上
            if (Mathf.Abs(transform.position.y - other.transform.position.y) <= 2 || other.transform.tag == "GroundSlope")
            {
                // Landing needs the bat within 2 units of the ground object's height, or any
                // slope. The bat then stops falling and snaps onto the ground.
                rb.useGravity = false;
                rb.velocity = new Vector3(rb.velocity.x, 0);
                transform.SetTransformOnGroundWallCeiling(other, characterCollider);
            }
        }
        #endregion
    }
    /// <summary>
    /// 3--------碰撞处于接触状态
    /// </summary>
    protected override void OnTriggerStay(Collider other)
    {
        #region 地面处理
        //  如果接触到的是一个地面
        if (other.transform.tag == "Ground" || other.transform.tag == "ThroughGround" || other.transform.tag == "GroundSlope")
        {
            // This return exits the whole method, so for a live bat touching ground, RepelOther is
            // skipped too.
            if (!ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.死亡))
                return;

            // 锁定身体位置以及对应的状态数据
            if (rb.velocity.y <= 0)
            {
                // 与地面对上高度的时候，将角色位置调整到地面上
                if (Mathf.Abs(transform.position.y - other.transform.position.y) <= 2 || other.transform.tag == "GroundSlope")
                {
                    // 保证不在锁定状态
                    if (rb.velocity.y == 0 && !isAttacking)
                    {
                        // A dead bat resting with no vertical velocity outside an attack becomes a
                        // trigger collider with gravity off; a falling one just loses its downward
                        // speed. Rising bats skip this block entirely.
                        rb.useGravity = false;
                        characterCollider.isTrigger = true;
                    }
                    else if (rb.velocity.y < 0)
                    {
                        rb.useGravity = false;
                        rb.velocity = new Vector3(rb.velocity.x, 0);
                    }

                    // Distance from the pivot down to the bottom of the collider.
                    float characterColliderHeight = transform.position.y - characterCollider.bounds.min.y;
                    // On a slope, the height drops from the bounds top by the horizontal distance
                    // to the high edge times tan(tilt). A top of 5, distance 2 and 30° give 5 − 2
                    // × 0.577 ≈ 3.85. Adding 0.1 gives 3.95.
                    float groundHeight = other.bounds.max.y;
                    // 如果碰撞到的地面处于倾斜状态
                    if (other.transform.tag == "GroundSlope")
                    {
                        // 倾斜角的邻边 * tan值 = 对边
                        // 求出高地侧的最高点x坐标
                        float pointPositionX = other.transform.right.x > 0 ? other.bounds.min.x : other.bounds.max.x;
                        // 求出倾斜角
                        // 计算出顶点位置高度
                        groundHeight -= Mathf.Abs(transform.position.x - pointPositionX) * Mathf.Tan(Vector3.Angle(other.transform.right, other.transform.right.x * Vector3.right) * Mathf.Deg2Rad);
                        // 为防止角色身体抖动调整高度
                        groundHeight += 0.1f;
                    }
                    // 地面高度 + 角色碰撞体底部到中心的高度 - 角色当前高度 = 需要调整的高度（再向下微调一点）
                    float height = groundHeight + characterColliderHeight - transform.position.y - 0.01f;
                    // The shift is ground + collider offset − y − 0.01. Ground 3, offset 0.5 and y
                    // 3.6 give −0.11, so the bat moves down onto the surface.
                    transform.position += new Vector3(0, height);
                }
            }
        }
        #endregion

        // Reached for every non-ground collider, and for ground only when dead.
        RepelOther(other, 1.5f);
    }
    /// <summary>
    /// 4--------碰撞离开
    /// </summary>
    protected override void OnTriggerExit(Collider other)
    {
    }
    /// <summary>
    ///  ! 1--------技能攻击时创建的Efffect
    /// </summary>
    public void CreateSkillAttackEffect()
    {

        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "SkillAttack", (audioSource) =>
        {
            // The clip is played only if the sound manager returns a non-null source.
            if (!audioSource)
                return;

            audioSource.Play();
        });
        // 首先播放玩家身上特效
        string effectPreabsPath = loadResourcesPrefabsPath + "Effect_SkillAttack" + (BodyDirection.right.x > 0 ? "_Right" : "_Left");
        // 播放技能特效
        CreateEffect(effectPreabsPath, this, Vector3.negativeInfinity, Quaternion.identity, (ec_SkillAttack) =>
        {
            AddBeHurtHideEffect(ec_SkillAttack);
            ec_SkillAttack.transform.SetParent(transform);
            ec_SkillAttack.transform.position = (Vector2)transform.position;
            // The "_Right" or "_Left" variant was picked from the body's facing x. One action is
            // registered under key 60 to spawn the iceball.
            ec_SkillAttack.SetEventActionDictionary(new Dictionary<int, UnityAction>() {
                {60, () => {
                    // This reassigns the captured outer path variable, so any later reads of it
                    // see the iceball path.
                    effectPreabsPath = loadResourcesPrefabsPath + "Effect_SkillAttack_Iceball";

                    // 目标位置偏差角
                    float targetOffsetAngle = ClampAngle((Vector2)BodyDirection.right, (Vector2)targetController.BodyDirection.position - (Vector2)BodyDirection.position, BodyDirection.forward, 0, 75, true);
                    // The offset angle between facing and the target is clamped to 0–75°, and the
                    // iceball's rotation is the body rotation turned by minus that angle.
                    Quaternion quaternion = BodyDirection.rotation * Quaternion.AngleAxis(-targetOffsetAngle, Vector3.forward);
                    // 需要将角度调整为朝指定方向偏移一定量的参数
                    CreateEffect(effectPreabsPath, this, (Vector2)transform.position + Vector2.up, quaternion, (ec_Fireball) =>
                    {
                        // The iceball spawns one unit above the bat; it is pushed along its own
                        // right axis with force 30, and its damage collider is then enabled.
                        ec_Fireball.AddForce(ec_Fireball.transform.right * 30);

                        // 开启碰撞伤害检测
                        ec_Fireball.OpenClosedCollider(true);
                    }, false, false);
                } },
            });
        }, false, true);
    }
    #endregion
    #endregion
}
