/*
 * Drives a flying bat enemy. It rolls its speeds and stats on init, bobs vertically while moving,
 * and flies to a wall-free point beside its target at attack range. It readies an attack once the
 * horizontal gap to the target is within AttackDistance. Then it either dashes through the
 * target's captured body position or casts a skill attack that fires a fireball, with a 5-second
 * skill cooldown. The fields movingToTarget and targetPosition are shared by the reposition logic,
 * AttackEnd and DizzyEnd. Ground triggers are only handled in the 死亡 animation status, where they
 * snap the body onto the ground.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;

public class Enemy_VolcanicBatController : EnemyController
{
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        ResourcePrefabPath = "Prefabs/RandomMap/Volcanic/EnemyPrefabs/Volcanic_Bat";
        loadResourcesPrefabsPath = "Prefabs/Enemy/Volcanic/Bat/";
        soundResourcesPrefabsPath = "Enemy/Volcanic/Bat/";

        // Each value gets its own roll, so Speed lands in 5.5–6.5 and FightingMoveSpeed in
        // 9.5–10.5. The float overloads are used, so AttackIntervalTime is any value from 1 to
        // 1.5.
        Speed = 6 + Random.Range(-0.5f, 0.5f);
        FightingMoveSpeed = 10 + Random.Range(-0.5f, 0.5f);
        AttackIntervalTime = Random.Range(1, 1.5f);
        WaitMoveTime = Random.Range(1f, 2f);
        AllowMovingTime = Random.Range(5f, 10f);
        beHurtToDizzyThreshold = 0.3f;
        SearchAngleMin = -60f;
        AtMapIndex = 4;

        // A save file supplies the stored CharacterData, and only toughness is restored. Otherwise
        // fresh stats are rolled before the base init runs.
        if (characterSaveFileData != null)
        {
            CharacterData = characterSaveFileData.CharacterData;
            RestoreToughness();
        }
        else
        {
            float pmaxHP = 60f;
            CharacterData = new CharacterDataClass()
            {
                MaxHP = pmaxHP + (AtMapIndex - 1) * pmaxHP * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 15,
                AdditionalAttackPowerPercentage = Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                MaxToughness = 10,
                RestoreToughnessTime = 20,
                RestoreToughnessValue = 10,
                BeHurtLevel = 1,
            };

            // Attack power scales the same way. With a percentage roll of 0.1 it becomes 15 +
            // 3·15·0.1 = 19.5.
            CharacterData.AttackPower = CharacterData.AttackPower + (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;
            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }

        base.InitCharacterController(characterSaveFileData);
    }

    protected override void IdleBehavior()
    {
        base.IdleBehavior();

        // Zeroing velocity on idle keeps the bat hovering in place.
        rb.velocity = Vector3.zero;
    }

    /// <summary>
    /// The angle is in degrees and grows by one per MoveBehavior call, so one full up-and-down bob
    /// takes 360 calls.
    /// </summary>
    float moveVelocityYAngle;//设定正弦运动的速度角度
    protected override void MoveBehavior()
    {
        base.MoveBehavior();

        //如果处于冰冻或晕眩状态
        if (IsCurrentInCharacterEffectStatus(new CharacterEffectStatusEnum[] { CharacterEffectStatusEnum.冰冻, CharacterEffectStatusEnum.晕眩 }))
        {
            moveVelocityYAngle = 0;
            // The angle is reset so that the bob restarts from its top phase (cos 0 = 1) after the
            // status ends.
            rb.velocity = Vector3.zero;
            return;
        }

        // The vertical speed is cos(angle), so it always lies between -1 and 1. Horizontal speed
        // is kept, and z is set to 0.
        rb.velocity = new Vector3(rb.velocity.x, Mathf.Cos(moveVelocityYAngle * Mathf.Deg2Rad));
        moveVelocityYAngle++;
    }

    /// <summary>
    /// movingToTarget blocks a new reposition while one is running. targetPosition holds the target
    /// point of the last reposition; negativeInfinity means none yet.
    /// </summary>
    bool movingToTarget;
    Vector3 targetPosition = Vector3.negativeInfinity;
    protected override void MoveToBodyDirection()
    {
        //如果处于冰冻或晕眩状态
        if (IsCurrentInCharacterEffectStatus(new CharacterEffectStatusEnum[] { CharacterEffectStatusEnum.冰冻, CharacterEffectStatusEnum.晕眩 }))
        {
            movingToTarget = false;

            if (!isAttacking) rb.velocity = Vector3.zero;
            return;
        }

        // A new reposition starts only if the bat is idle from both moving and attacking and the
        // target has moved since the last one. The target's body must also have ground within its
        // local height plus 2 below it, so the bat does not chase a target in mid-air.
        if (!movingToTarget && !isAttacking && targetController && targetPosition != targetController.BodyDirection.position && GetGround(out RaycastHit hit, targetController.BodyDirection.position, Vector3.down, targetController.BodyDirection.localPosition.y + 2))
        {
            movingToTarget = true;
            targetPosition = targetController.BodyDirection.position;

            ChangeBodyRotation(toMoveChangeBodyRotation, true);

            if (!CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName("Run") && !CharacterAnimator.IsInTransition(0)) CharacterAnimator.CrossFadeInFixedTime("Base Layer.Run", 0.15f);

            // The first angle is 5–15° or, half the time, mirrored to 165–175°, which gives a
            // point slightly above the target on its right or left.
            float randomAngle = Random.Range(5f, 15f);
            if (RandomProbability(50)) randomAngle = 180 - randomAngle;

            //测试当前角度的移动方向是否有和墙发生碰撞，有的话，继续选择下一个角度，当前最多选择100次
            for (int i = 100; i > 0 && Physics.Raycast(new Ray(targetController.BodyDirection.position, Quaternion.AngleAxis(randomAngle, Vector3.forward) * Vector3.right), out hit, AttackDistance + 1, LayerMask.GetMask("SceneObjectLayer")) && hit.transform != null && (hit.transform.CompareTag("Wall") || hit.transform.CompareTag("Ceiling")); i--)
            {
                randomAngle = Random.Range(10f, 30f);
                if (RandomProbability(50)) randomAngle = 180 - randomAngle;
            }

            // The end point sits AttackDistance-1 from the target. With AttackDistance 5 and angle
            // 170°, it is about 3.94 units left and 0.69 units up from the target's body.
            Vector3 moveEndPosition = targetController.BodyDirection.position + (Quaternion.AngleAxis(randomAngle, Vector3.forward) * Vector3.right) * (AttackDistance - 1);

            // The velocity is fixed once here, in the xy plane only, and scaled by the time scale
            // at this moment. It is not re-aimed during the flight.
            Vector3 moveDirection = ((Vector2)moveEndPosition - (Vector2)transform.position).normalized * FightingMoveSpeed * objectTimeScale;

            TimeExpand.StartCountdownTiming(this, this, "MoveToTarget", 0, -1,
                () =>
                {
                    rb.velocity = moveDirection;
                },
                () =>
                {
                    movingToTarget = false;

                    if(!isAttacking) rb.velocity = Vector3.zero;
                },
                null,
                () =>
                {
                    // The flight counts as finished when the direction to the end point turns
                    // against the fixed velocity, meaning the point has been passed or reached. It
                    // also counts as finished if 冰冻 or 晕眩 begins.
                    return Vector3.Dot(((Vector2)moveEndPosition - (Vector2)transform.position).normalized, moveDirection) <= 0 || IsCurrentInCharacterEffectStatus(new CharacterEffectStatusEnum[] { CharacterEffectStatusEnum.冰冻, CharacterEffectStatusEnum.晕眩});
                }
            );
        }
    }

    protected override void ReadyAttackTiming()
    {
        TimeExpand.StartCountdownTiming(this, this, "ReadyAttack", AttackIntervalTime, 0,
            () =>
            {
                if (isAttacking) return;

                isReadyAttack = true;
                defaultAttackTime = 0;

                // The reposition countdown is stopped so its velocity callback cannot override the
                // zero velocity the attack wind-up needs.
                TimeExpand.StopCountdownTiming(this, "MoveToTarget");
                rb.velocity = Vector3.zero;
            },
            null,
            () =>
            {
                // Only horizontal distance is compared. With no targetController, the bat's own x
                // is used, so the gap is 0 and the check passes.
                float targetPositionX = transform.position.x;
                if (targetController) targetPositionX = targetController.transform.position.x;
                return Mathf.Abs(transform.position.x - targetPositionX) <= AttackDistance;
            },
            null,
            null,
            defaultAttackTime
        );
    }

    protected override Transform GetTargetTransformByRaycastHit(RaycastHit[] hitInfos)
    {
        if (hitInfos != null && hitInfos.Length > 0)
        {
            List<RaycastHit> list = new List<RaycastHit>();
            list.AddRange(hitInfos);
            // The hits are sorted nearest first, so the scan below sees them in order along the
            // ray.
            list.Sort((a, b) =>
            {
                return a.distance > b.distance ? 1 : -1;
            });

            foreach (RaycastHit hit in list)
            {
                if (hit.transform)
                {
                    // An InteractiveItem nearer than any Player blocks the line, and null is
                    // returned.
                    if (hit.transform.tag == "InteractiveItem") break;
                    if (hit.transform.tag == "Player") return hit.transform;
                }
            }
        }

        return null;
    }

    Vector2 attackEndPosition;
    Vector2 moveDirection;
    protected override void PlayAttackAnimation()
    {
        // The skill attack needs the cooldown flag and then wins a 50% roll. The dash fields below
        // are not updated on that branch.
        if (RandomProbability(50) && allowSkillAttack)
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack", 0.25f);
            allowSkillAttack = false;

            return;
        }

        CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack.AttackStart", 0.25f);
        // The target's body position is captured once. The dash flies toward this fixed point even
        // if the target then moves.
        attackEndPosition = targetController.BodyDirection.position;

        Vector3 heading = (attackEndPosition - (Vector2)BodyDirection.position).normalized;
        // The dash speed is five times the fighting speed. For example, with FightingMoveSpeed 10
        // and time scale 1 it is 50 units per second.
        moveDirection = heading * 5 * FightingMoveSpeed * objectTimeScale;
        // The warning effect is rotated to match the dash direction, so it shows the path before
        // the dash starts.
        Quaternion rotation = Quaternion.AngleAxis(ClampAngle(moveDirection, Vector3.right, Vector3.forward), Vector3.forward);

        CreateEffect(loadResourcesPrefabsPath + "Effect_AttackWarning", this, BodyDirection.position, rotation);
    }

    public void CreateAttackSound()
    {
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "Attack", (audioSource) =>
        {
            if (!audioSource) return;
            audioSource.Play();
        }, true);
    }

    public void AttackingToTarget()
    {
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_AttackTailing";
        // The tailing effect is created first. The damaging attack effect is created only inside
        // its callback, and both are parented to the bat so they follow the dash.
        CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, default, (ec_AttackTailing) =>
        {
            ec_AttackTailing.transform.rotation = BodyDirection.rotation;
            ec_AttackTailing.transform.SetParent(transform);
            ec_AttackTailing.transform.localPosition = Vector3.zero;

            // The captured path variable is reassigned before the second CreateEffect call, so
            // that call loads the attack prefab and not the tailing one.
            effectPrefabPath = loadResourcesPrefabsPath + "Effect_Attack";

            CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, Quaternion.identity, (ec_Attack) =>
            {
                AddBeHurtHideEffect(ec_Attack);

                ec_Attack.transform.rotation = BodyDirection.rotation;
                ec_Attack.transform.SetParent(transform);
                ec_Attack.transform.position = (Vector2)transform.position;

                ec_Attack.OpenClosedCollider(true, true);

                TimeExpand.StartCountdownTiming(this, this, "AttackingToTarget", 0, -1,
                    () =>
                    {
                        //如果处于晕眩状态
                        if (IsCurrentInCharacterEffectStatus(new CharacterEffectStatusEnum[] { CharacterEffectStatusEnum.晕眩 }))
                        {
                            // 晕眩 stops the dash countdown at once. The velocity is zeroed here
                            // because this return skips setting the dash velocity.
                            TimeExpand.StopCountdownTiming(this, "AttackingToTarget");
                            rb.velocity = Vector3.zero;
                            return;
                        }

                        rb.velocity = moveDirection;
                    },
                    () =>
                    {
                        // When the dash ends, the tailing effect is detached and left in the
                        // scene, while the attack effect is returned to the pool.
                        rb.velocity = Vector3.zero;
                        CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack.AttackEnd", 0.25f);

                        ec_AttackTailing.transform.SetParent(null);
                        ec_Attack.PushPool();
                    },
                    null,
                    () =>
                    {
                        // The dash ends once the bat has passed the captured end point, which is
                        // when the dot product with the fixed velocity turns negative.
                        return Vector3.Dot(attackEndPosition - (Vector2)transform.position, moveDirection) < 0;
                    }
                );
            });
        });
    }

    public override void AttackEnd()
    {
        base.AttackEnd();

        // Resetting targetPosition makes the "target moved" check pass even if the target stood
        // still. The call right after can then start a new reposition at once.
        targetPosition = Vector3.negativeInfinity;
        movingToTarget = false;
        MoveToBodyDirection();
    }

    readonly float skillAttackCDTime = 5;
    bool allowSkillAttack = true;
    protected override void AttackFinish()
    {
        base.AttackFinish();

        // The cooldown starts only after a skill attack, because only that branch clears
        // allowSkillAttack.
        if (!allowSkillAttack)
        {
            TimeExpand.StartCountdownTiming(this, this, "SkillAttackCDTime", skillAttackCDTime, 0, () =>
            {
                allowSkillAttack = true;
            }
            );
        }
    }

    protected override void OnMoveBorderDetect()
    {
        Vector3 origin = (Vector2)BodyDirection.position;
        // The ray length is the hypotenuse that reaches a vertical depth of the body's local
        // height plus 1 at the detect angle. For example, height 1 at 30° gives 2 / 0.5 = 4.
        float side = (BodyDirection.localPosition.y + 1) / Mathf.Sin(Mathf.Abs(OnMoveBorderDetectAngle) * Mathf.Deg2Rad);
        Debug.DrawRay(origin, Quaternion.AngleAxis(OnMoveBorderDetectAngle, BodyDirection.forward) * BodyDirection.right * side, Color.red);

        RaycastHit hit;
        if (Physics.Raycast(new Ray(origin, Quaternion.AngleAxis(OnMoveBorderDetectAngle, BodyDirection.forward) * BodyDirection.right), out hit, side, LayerMask.GetMask("SceneObjectLayer"))
            && hit.transform && hit.transform.CompareTag("Wall"))
        {
            changeDirection = true;
            onMoveBorder = true;
            noForceDirection = BodyDirection.right.x;
            // Movement is halted at a wall unless the bat is in 受伤 or 死亡 or mandatoryForce is set,
            // so those motions are not cut off.
            if (!ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.受伤, CharacterAnimationStatusEnum.死亡) && !mandatoryForce) rb.velocity = Vector3.zero;
            if (CurrentAnimationStatus == CharacterAnimationStatusEnum.行走) ResetToIdle();
        }
        else
        {
            onMoveBorder = false;
            noForceDirection = 0;
        }
    }

    protected override void DizzyStart()
    {
        base.DizzyStart();

        // Stopping the countdown ends a reposition flight while the bat is dizzy. movingToTarget
        // is cleared again in DizzyEnd.
        TimeExpand.StopCountdownTiming(this, "MoveToTarget");
    }

    public override void DizzyEnd()
    {
        base.DizzyEnd();

        targetPosition = Vector3.negativeInfinity;
        movingToTarget = false;
        MoveToBodyDirection();
    }

    protected override void ResetEnemy()
    {
        base.ResetEnemy();

        rb.velocity = Vector3.zero;
        // Gravity is turned off so the bat keeps flying.
        rb.useGravity = false;
    }

    protected override void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "Ground" || other.transform.tag == "ThroughGround" || other.transform.tag == "GroundSlope")
        {
            // Ground contact matters only in the 死亡 status. A living bat passes through ground
            // triggers.
            if (!ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.死亡)) return;
            // Flat ground counts only within 2 units vertically, while a GroundSlope always
            // counts. The bat then stops falling and is placed on the surface.
            if (Mathf.Abs(transform.position.y - other.transform.position.y) <= 2 || other.transform.tag == "GroundSlope")
            {
                rb.useGravity = false;

                rb.velocity = new Vector3(rb.velocity.x, 0);

                ToolExpand.SetTransformOnGroundWallCeiling(transform, other, characterCollider);
            }
        }
    }
    protected override void OnTriggerStay(Collider other)
    {
        if (other.transform.tag == "Ground" || other.transform.tag == "ThroughGround" || other.transform.tag == "GroundSlope")
        {
            if (!ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.死亡)) return;
            // This only runs when the bat is not rising. If it is at rest and not attacking, its
            // collider becomes a trigger. If it is falling, the vertical speed is cut to zero.
            if (rb.velocity.y <= 0 && (Mathf.Abs(transform.position.y - other.transform.position.y) <= 2 || other.transform.tag == "GroundSlope"))
            {
                if (rb.velocity.y == 0 && !isAttacking)
                {
                    rb.useGravity = false;

                    characterCollider.isTrigger = true;
                }
                else if (rb.velocity.y < 0)
                {
                    rb.useGravity = false;

                    rb.velocity = new Vector3(rb.velocity.x, 0);
                }

                // difference is the distance from the pivot down to the collider's bottom. It is
                // added back below so the bottom, not the pivot, rests on the surface.
                float difference = transform.position.y - characterCollider.bounds.min.y;
                float other_maxY = other.bounds.max.y;
                if (other.transform.tag == "GroundSlope")
                {
                    // On a slope, the surface height is lowered from the bounds top by the
                    // horizontal distance from the chosen edge times the tangent of the slope's
                    // tilt, then raised by 0.1. At 30° and 2 units away, the drop is about 1.15.
                    float right_f_Direction_minmaxX = other.transform.right.x > 0 ? other.bounds.min.x : other.bounds.max.x;
                    other_maxY -= Mathf.Abs(transform.position.x - right_f_Direction_minmaxX) * Mathf.Tan(Vector3.Angle(other.transform.right, other.transform.right.x * Vector3.right) * Mathf.Deg2Rad);
                    other_maxY += 0.1f;
                }

                // The collider bottom is placed 0.01 below the computed surface, which keeps it
                // overlapping the ground trigger.
                float distanceY = other_maxY + difference - transform.position.y - 0.01f;
                transform.position += new Vector3(0, distanceY);
            }
        }

        // The repel runs for every trigger the bat stays in, whatever its tag or status.
        RepelOther(other, 1.5f);
    }

    /// <summary>
    /// The body is empty, so nothing happens here when the bat leaves a trigger.
    /// </summary>
    protected override void OnTriggerExit(Collider other)
    {

    }

    public void CreateSkillAttackEffect()
    {
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "SkillAttack", (audioSource) =>
        {
            if (!audioSource) return;
            audioSource.Play();
        }, true);

        // The prefab is picked by facing: _Right when the body points toward +x, _Left otherwise.
        string effectPreabsPath = loadResourcesPrefabsPath + "Effect_SkillAttack" + (BodyDirection.right.x > 0 ? "_Right" : "_Left");
        CreateEffect(effectPreabsPath, this, Vector3.negativeInfinity, Quaternion.identity, (ec_SkillAttack) =>
        {
            AddBeHurtHideEffect(ec_SkillAttack);

            ec_SkillAttack.transform.SetParent(transform);
            ec_SkillAttack.transform.position = (Vector2)transform.position;

            // The action stored under key 60 spawns a fireball one unit above the bat. Its aim is
            // clamped to 0–75° from the facing toward the target, and it is pushed with force 30
            // along its own right.
            ec_SkillAttack.SetEventActionDictionary(new Dictionary<int, UnityAction>{
                { 60, ()=>{
                        effectPreabsPath = loadResourcesPrefabsPath + "Effect_SkillAttack_Fireball";
                        float clampAngle = ClampAngle((Vector2)BodyDirection.right, (Vector2)targetController.BodyDirection.position - (Vector2)BodyDirection.position, BodyDirection.forward, 0, 75, true);
                        Quaternion rotation = BodyDirection.rotation * Quaternion.AngleAxis(-clampAngle, Vector3.forward);
                        CreateEffect(effectPreabsPath, this, (Vector2)transform.position + Vector2.up, rotation, (ec_Fireball) =>
                        {
                            ec_Fireball.AddForce(ec_Fireball.transform.right * 30);
                            ec_Fireball.OpenClosedCollider(true, true);
                        }, false, false);
                    }
                }
            });
        });
    }
}
