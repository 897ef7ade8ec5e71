/*
 * Runs a boss enemy that picks one of several registered attacks at timed intervals and plays each
 * one as an animation with pooled effects that deal damage. InitCharacterController sets resource
 * paths, stats and the attack list, then calls the base initializer. Fighting turns the boss
 * toward its target and adds one extra attack once HP falls to half. It then schedules a countdown
 * that filters a random pick by range, walls and repetition before invoking it. Each *AttackMethod
 * starts an animation state, in two cases after a teleport, and the public Create* methods spawn
 * the effects, sounds and hit colliders for that attack. Shared fields such as isAttacking,
 * currentAttackMethodDate, lastAttackMethodDate and AttackIntervalTime carry state from the
 * selection step into the attack that follows.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 敌人 城堡Boss教皇 控制器
/// </summary>
public class Enemy_CastleBoss_PopeController : EnemyBossController
{
    /// <summary>
    /// 书 武器
    /// </summary>
    private Transform weapon_Book;

    /// <summary>
    /// 权杖 武器
    /// </summary>
    private Transform weapon_Scepter;

    /// <summary>
    /// 权杖顶部点
    /// </summary>
    private Transform scepterTopPoint;

    /// <summary>
    /// Assigns paths, weapon hand, child transforms, stats and CharacterData before calling the
    /// base initializer, so anything that call may read is already set. Ground info, the first
    /// attack delay, the attack list, the book's visibility and the animator setup come after it.
    /// </summary>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        #region 资源路径定义
        ResourcePrefabPath = "Prefabs/RandomMap/BossScene_Castle_Pope/BossPrefab/Castle_Boss_Pope";
        // Both load prefixes end in a slash because every effect and sound path in this class is
        // built by appending a bare name to them, for example loadResourcesPrefabsPath plus
        // "Effect_FlashStart".
        loadResourcesPrefabsPath = "Prefabs/Enemy/Castle/Boss_Pope/";
        soundResourcesPrefabsPath = "Enemy/Castle/Boss_Pope/";
        #endregion

        #region 武器初始化
        fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        #endregion

        #region 部件初始化
        // Each reference is found by name among this object's children. ShowWeaponBook,
        // HideWeaponBook and the scepter-based effect methods test the reference before using it.
        weapon_Book = ToolExpand.FindTransformByName(transform, "Bow");
        weapon_Scepter = ToolExpand.FindTransformByName(transform, "Castle_Boss_Pope_Scepter");
        scepterTopPoint = ToolExpand.FindTransformByName(transform, "ScepterTopPoint");
        #endregion

        #region 角色属性定义
        EnemyName = "感染体教皇";

        FightingMoveSpeed = Speed;

        // This x distance is used three ways: as InsideDistance for close attacks, as
        // OutsideDistance for the tracking ball, and by NormalAttackWayA/B to decide whether to
        // teleport next to the target first.
        CloseAttackDistance = 10;

        // The first interval is random in the range 0 to 1 second. defaultAttackTime is derived
        // from it after base initialization.
        AttackIntervalTime = UnityEngine.Random.Range(0f, 1f);

        // The value enters every damage formula below as (AtMapIndex - 1), which gives a
        // multiplier of 2. It also scales MaxHP.
        AtMapIndex = 3;

        nextGameScene = GameSceneEnum.火山;

        unlockWearItemResourcePath = "Prefabs/Item/WeaponItem/MagicScepter/Item_SceneIcon_MagicScepter";

        {
            // MaxHP = 1700 + 2 * 1700 * r, where r is drawn from the random HP range. For example,
            // r = 0.5 gives 1700 + 1700 = 3400.
            float aiValue = 1700;
            CharacterData = new CharacterDataClass
            {
                MaxHP = aiValue + (AtMapIndex - 1) * aiValue * UnityEngine.Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 10,
                AdditionalAttackPowerPercentage = UnityEngine.Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                CritProbability = 50,
                MaxToughness = 400,
                RestoreToughnessTime = 20,
                RestoreToughnessValue = 50,
                BeHurtLevel = 3,
            };
            // The boss starts with full HP and full toughness, taken from the maxima just set.
            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }

        isRandomBodyDirection = false;
        #endregion

        // The base initializer runs only after CharacterData and the paths exist.
        base.InitCharacterController(characterSaveFileData);

        #region 角色数值初始化
        // Fills groundHitInfo. CreateNormalAttackWayBEffect later reads it to place its pillars at
        // ground height.
        GetGround(out groundHitInfo);

        // Subtracts half a second from the first interval and clamps the result at zero. For
        // example, 0.8 gives 0.3, and 0.3 gives 0.
        defaultAttackTime = Mathf.Max(0, AttackIntervalTime - 0.5f);
        #endregion

        #region 攻击方法初始化
        // Rebuilds the list from scratch with eight entries; SkyFallingSword is added later in
        // Fighting. An InsideDistance entry is picked only when the target is within that x
        // distance, and an OutsideDistance entry only when the target is at least that far away.
        attackMethods = new WeaponAttackMethod();
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate
        {
            AttackMethodAction = NormalAttackWayAAttackMethod
        });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate
        {
            AttackMethodAction = NormalAttackWayBAttackMethod
        });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate
        {
            AttackMethodAction = NormalContinuousAttackAttackMethod,
            InsideDistance = CloseAttackDistance,
        });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate
        {
            AttackMethodAction = ShockGroundAttackMethod,
            InsideDistance = CloseAttackDistance,
            ReadyAttackCDTime = 15,
        });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate
        {
            AttackMethodAction = MobileLaserShootingAttackMethod,
            ReadyAttackCDTime = 15,
        });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate
        {
            AttackMethodAction = TrackingBallAttackMethod,
            OutsideDistance = CloseAttackDistance,
            ReadyAttackCDTime = 15,
        });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate
        {
            AttackMethodAction = MagicShottingAttackMethod,
            ReadyAttackCDTime = 15,
        });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate
        {
            AttackMethodAction = BigWindmillAttackAttackMethod,
            InsideDistance = CloseAttackDistance,
            ReadyAttackCDTime = 15,
        });
        #endregion

        // The book is made visible at start. HideWeaponBook hides it when the boss is dizzy.
        ShowWeaponBook();

        #region 角色动画控制器初始化
        // Rebind resets the animator. Direction is then set to the rounded x of the facing, which
        // is -1 or 1 for a boss facing left or right.
        CharacterAnimator.Rebind();
        CharacterAnimator.SetFloat("Direction", Mathf.RoundToInt(BodyDirection.right.x));
        #endregion
    }

    /// <summary>
    /// Ends early without a target or when action is not allowed, and clears a dead target before
    /// resetting to idle. Otherwise it updates facing and the low-HP stage on every call, even
    /// mid-attack, and starts the attack countdown only while no attack is running.
    /// </summary>
    protected override void Fighting()
    {
        if (!targetController
            || !AllowAction)
        {
            return;
        }

        if (targetController.IsDeath)
        {
            targetController = null;
            ResetToIdle(false);
            return;
        }

        #region 角色朝向
        // The isAttacking flag is passed through to FaceToTarget. isAllowChangeDirection is
        // cleared when an attack begins, so facing is frozen for the attack's duration.
        if (isAllowChangeDirection)//角色改变朝向许可
        {
            FaceToTarget((Vector2)targetController.transform.position - (Vector2)transform.position, isAttacking);
        }
        #endregion

        #region 面对血量低阶段
        // This runs once: setting stage to 2 makes the test fail from then on. For example, with
        // MaxHP 3400 it fires on the first call at or below 1700 HP.
        if (stage <= 1 && CharacterData.HP <= CharacterData.MaxHP * 0.5f)
        {
            attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate
            {
                AttackMethodAction = SkyFallingSwordAttackMethod,
                ReadyAttackCDTime = 15,
            });

            // The second stage uses a much shorter base interval, between 0 and 0.3 seconds.
            // initialAttackIntervalTime is rewritten so that the per-attack variance below centres
            // on the new value.
            AttackIntervalTime = UnityEngine.Random.Range(0f, 0.3f);
            initialAttackIntervalTime = AttackIntervalTime;

            stage = 2;
        }
        #endregion

        if (isAttacking)
        {
            return;
        }

        if (attackMethods == null
            || attackMethods.AttackMethodDateList.Count <= 0)
        {
            return;
        }

        #region 攻击间隔倒计时执行创建攻击方式
        // The countdown is keyed "Attack" on this object. The trailing delay is defaultAttackTime,
        // which is zeroed once the first attack starts. The predicate passed to it requires
        // AllowAction, an animation status other than hurt or death, and no dizzy status.
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "Attack", AttackIntervalTime, 0, () =>
        {
            if (!AllowAction)
            {
                return;
            }

            WeaponAttackMethodDate weaponAttackMethodDate = RandomWeaponAttackMethod(attackMethods);

            // Rerolling is capped at 25 tries. If no pick passes in that many, the last random
            // pick is used even if it fails the range or repetition rules.
            int endlessLoopValue = 25;
            // A pick with no distance limits that differs from the last attack skips the loop
            // entirely. Any pick with a limit, or one that repeats the last attack, goes through
            // the checks below.
            while (weaponAttackMethodDate.InsideDistance != 0
                || weaponAttackMethodDate.OutsideDistance != 0
                || (lastAttackMethodDate != null && (lastAttackMethodDate.Equals(weaponAttackMethodDate)
                || (lastAttackMethodDate.IsNotAllowContinuous && weaponAttackMethodDate.IsNotAllowContinuous))))
            {
                endlessLoopValue--;
                if (endlessLoopValue <= 0)
                {
                    break;
                }

                // Rerolls when the pick equals the last attack, or when both the last and the new
                // pick are flagged IsNotAllowContinuous, so two such attacks never run back to
                // back.
                if (lastAttackMethodDate != null)//是有最后攻击过的方式
                {
                    if (lastAttackMethodDate.Equals(weaponAttackMethodDate)//当前随机出来的攻击方式 是否与最后一次攻击相同
                        || (lastAttackMethodDate.IsNotAllowContinuous && weaponAttackMethodDate.IsNotAllowContinuous))//最后一次攻击方式为不被允许连续 && 当前随机出的攻击方式为不被允许连续
                    {
                        weaponAttackMethodDate = RandomWeaponAttackMethod(attackMethods);
                        continue;
                    }
                }

                // Only horizontal distance counts, so height differences between boss and target
                // are ignored for range checks.
                float _distanceValue = Mathf.Abs(transform.position.x - targetController.transform.position.x);
                // A negative InsideDistance means the pick needs room behind the boss. A ray is
                // cast backward for that many units, and a hit on a Wall-tagged scene object
                // forces a reroll.
                if (weaponAttackMethodDate.InsideDistance < 0)
                {
                    /*
                     * 进行墙体遮挡检查
                     */
                    if (Physics.Raycast(new UnityEngine.Ray(BodyDirection.position, -BodyDirection.right), out RaycastHit _hitInfo, Mathf.Abs(weaponAttackMethodDate.InsideDistance), LayerMask.GetMask("SceneObjectLayer"))
                        && _hitInfo.transform.CompareTag("Wall"))
                    {
                        weaponAttackMethodDate = RandomWeaponAttackMethod(attackMethods);
                        continue;
                    }
                }

                // Close-only picks are rejected when the target is too far away. For example, with
                // InsideDistance 10 and the target 14 units away in x, ShockGround is rerolled.
                if (weaponAttackMethodDate.InsideDistance > 0
                    && _distanceValue > weaponAttackMethodDate.InsideDistance)//内部距离测试之处
                {
                    weaponAttackMethodDate = RandomWeaponAttackMethod(attackMethods);
                    continue;
                }

                // Far-only picks are rejected when the target is too close. For example,
                // TrackingBall with OutsideDistance 10 is rerolled when the target is 6 units
                // away.
                if (weaponAttackMethodDate.OutsideDistance > 0
                    && _distanceValue < weaponAttackMethodDate.OutsideDistance)//外部距离测试之处
                {
                    weaponAttackMethodDate = RandomWeaponAttackMethod(attackMethods);
                    continue;
                }

                break;
            }

            currentAttackMethodDate = weaponAttackMethodDate;

            // The pick is recorded as the last attack before the null check, so a null pick also
            // clears the repetition history.
            lastAttackMethodDate = currentAttackMethodDate;

            if (currentAttackMethodDate == null)
            {
                return;
            }

            // These flags lock the boss into the attack. Fighting will not schedule another attack
            // and will not turn the boss until they are reset.
            isAttacking = true;
            isAllowChangeDirection = false;
            noForceDirection = 0;
            allowBreakAnimation = false;

            defaultAttackTime = 0;
            // The next interval varies by up to half the base interval in either direction. For
            // example, a base of 0.2 gives a value between 0.1 and 0.3 seconds.
            AttackIntervalTime = initialAttackIntervalTime + UnityEngine.Random.Range(-initialAttackIntervalTime / 2, initialAttackIntervalTime / 2);

            currentAttackMethodDate.AttackMethodAction?.Invoke();
        }, null, () => (AllowAction && !ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.受伤, CharacterAnimationStatusEnum.死亡) && !IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩)), null, null, defaultAttackTime);
        #endregion
    }

    /// <summary>
    /// Enables gravity and hides the book before the base dizzy handling runs.
    /// </summary>
    protected override void DizzyStart()
    {
        UseGravityTrue();
        //角色晕眩时 隐藏武器书
        HideWeaponBook();
        base.DizzyStart();
    }

    /// <summary>
    /// 闪现
    /// </summary>
    private void Flash(Vector3 flashPosition, UnityAction callBack = null)
    {
        // Teleports in two effect stages. The start effect plays at the old position and hides the
        // body; at its event 10 the boss moves and an end effect spawns there; at that effect's
        // event 10 the body reappears and the callback runs. The path variable is shared by both
        // closures, so it is reassigned before each use.
        string _effectPrefabPath = $"{loadResourcesPrefabsPath}Effect_FlashStart";
        ToolExpand.CreateEffect(_effectPrefabPath, this, transform.position, UnityEngine.Quaternion.identity, effectController =>
        {
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, $"{soundResourcesPrefabsPath}FlashStart", audioSource =>
            {
                if (!audioSource)
                {
                    return;
                }

                audioSource.Play();
            });

            ShowHideBody(false);

            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                { 10, () =>
                    {
                        // Only the position changes here. The body stays hidden until the end
                        // effect reaches its own event 10.
                        transform.position = flashPosition;

                        _effectPrefabPath = $"{loadResourcesPrefabsPath}Effect_FlashEnd";
                        ToolExpand.CreateEffect(_effectPrefabPath, this, transform.position, UnityEngine.Quaternion.identity, ec_FlashEnd =>
                        {
                            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效,ec_FlashEnd.gameObject, $"{soundResourcesPrefabsPath}FlashEnd", audioSource =>
                            {
                                if (!audioSource)
                                {
                                    return;
                                }

                                audioSource.Play();
                            });

                            ec_FlashEnd.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                            {
                                { 10, () =>
                                    {
                                        ShowHideBody(true);
                                        // The caller's follow-up runs only after the body is
                                        // visible again. This is where the normal attacks turn
                                        // toward the target and start their animation.
                                        callBack?.Invoke();
                                    }
                                },
                            });
                        });
                    }
                },
            });
        });
    }

    #region 普通攻击方式A
    /// <summary>
    /// 普通攻击方式A方法
    /// </summary>
    private void NormalAttackWayAAttackMethod()
    {
        // Uses the same range test for both cases. Beyond CloseAttackDistance in x, the boss
        // teleports beside the target and then starts the animation; otherwise it starts the
        // animation at once.
        Debug.Log("普通攻击方式A");

        if (Mathf.Abs(transform.position.x - targetController.transform.position.x) > CloseAttackDistance)
        {
            // Offset = ±7.5 times the target's facing x, with the sign chosen by a coin flip. For
            // example, a target at x = 50 facing right with a +1 flip gives 57.5.
            float _flashXValue = (ToolExpand.RandomProbability(50) ? 1 : -1) * 7.5f * targetController.BodyDirection.right.x;//闪烁x值
            if (targetController.transform.position.x + _flashXValue > BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeRight.x
                || targetController.transform.position.x + _flashXValue < BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeLeft.x)
            {
                // When the landing point is outside the camera range, the offset is mirrored to
                // the other side of the target. In the example, a right bound of 55 turns 57.5
                // into 42.5. The mirrored point is not tested again.
                _flashXValue = -_flashXValue;
            }

            // The boss keeps its own height and only x moves next to the target.
            Vector3 _flashPosition = new Vector3(targetController.transform.position.x + _flashXValue, transform.position.y);

            Flash(_flashPosition, () =>
            {
                FaceToTarget((Vector2)targetController.transform.position - (Vector2)transform.position, isAttacking);

                CharacterAnimator.CrossFadeInFixedTime("Base Layer.NormalAttackWayA", .25f, 0);
            });
            return;
        }

        CharacterAnimator.CrossFadeInFixedTime("Base Layer.NormalAttackWayA", .25f, 0);
    }

    public void CreateNormalAttackWayASound()
    {
        // Plays the attack-A sound on this object once the audio source is created.
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, $"{soundResourcesPrefabsPath}NormalAttackWayA", audioSource =>
        {
            audioSource.Play();
        });
    }

    /// <summary>
    /// 创建普通攻击方式A效果
    /// </summary>
    public void CreateNormalAttackWayAEffect()
    {
        // A separate prefab exists for each facing, chosen from the sign of the facing's x.
        string _effectPrefabPath = $"{loadResourcesPrefabsPath}Effect_NormalAttackWayA{(BodyDirection.right.x > 0 ? "_Right" : "_Left")}";
        // Spawned far off-screen, then parented to the boss and moved to its 2D position, so the
        // effect follows the boss.
        ToolExpand.CreateEffect(_effectPrefabPath, this, Vector3.negativeInfinity, UnityEngine.Quaternion.identity, ec_Attack =>
        {
            AddBeHurtHideEffect(ec_Attack);
            ec_Attack.transform.SetParent(transform);
            ec_Attack.transform.position = (Vector2)transform.position;
            // Damage = 20 + 2 * 20 * AdditionalAttackPowerPercentage. For example, a percentage of
            // 0.5 gives 40.
            ec_Attack.SetHurtValue(20 + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);
            ec_Attack.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                { 0, () =>
                    {
                        // The hit collider is on from event 0 to event 11. The first ball spawns
                        // 10 units ahead and 2 up, tilted 30 degrees from the facing.
                        ec_Attack.OpenClosedCollider(true);

                        //创建飞行球 1
                        Vector3 _createPosition = (Vector2)transform.position + new Vector2(BodyDirection.right.x * 10, 2);
                        Quaternion _quaternion = BodyDirection.rotation * UnityEngine.Quaternion.AngleAxis(30, Vector3.forward);
                        CreateNormalAttackWayAFlyingBallEffect(_createPosition, _quaternion);
                    }
                },
                {5, () =>
                    {
                        //创建飞行球 2
                        Vector3 _createPosition = (Vector2)transform.position + new Vector2(BodyDirection.right.x * 10, 8);
                        // The second ball spawns 10 units ahead and 8 up, tilted -30 degrees, so
                        // the two shots cross.
                        Quaternion _quaternion = BodyDirection.rotation * UnityEngine.Quaternion.AngleAxis(-30, Vector3.forward);
                        CreateNormalAttackWayAFlyingBallEffect(_createPosition, _quaternion);
                    }
                },
                {11, () =>
                    {
                        ec_Attack.OpenClosedCollider(false);
                    }
                },
            });
        });
    }

    /// <summary>
    /// 创建普通攻击方式A飞行球效果
    /// </summary>
    private void CreateNormalAttackWayAFlyingBallEffect(Vector3 createPosition, Quaternion quaternion)
    {
        // A spawn-flash effect plays first. The damaging ball appears at the same position and
        // rotation at that effect's event 8.
        string _effectPrefabPath = $"{loadResourcesPrefabsPath}Effect_NormalAttackWayA_CreateBallStart";
        ToolExpand.CreateEffect(_effectPrefabPath, this, createPosition, quaternion, ec_CreateBallStart =>
        {
            ec_CreateBallStart.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                { 8, () =>
                    {
                        _effectPrefabPath = $"{loadResourcesPrefabsPath}Effect_NormalAttackWayA_Ball";
                        ToolExpand.CreateEffect(_effectPrefabPath, this, createPosition, quaternion, ec_Ball =>
                        {
                            ec_Ball.OpenClosedCollider(true);
                            ec_Ball.SetHurtValue(20 + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);
                            // The ball is pushed along its own right axis, which is the tilted
                            // direction passed in, with a force of 25.
                            ec_Ball.AddForce(ec_Ball.transform.right * 25);
                        });
                    }
                },
            });
        });
    }
    #endregion

    #region 普通攻击方式B
    /// <summary>
    /// 普通攻击方式B方法
    /// </summary>
    private void NormalAttackWayBAttackMethod()
    {
        // Uses the same teleport-if-far rule and 7.5-unit landing offset as
        // NormalAttackWayAAttackMethod, but plays the B animation state.
        Debug.Log("普通攻击方式B");

        if (Mathf.Abs(transform.position.x - targetController.transform.position.x) > CloseAttackDistance)
        {
            float _flashXValue = (ToolExpand.RandomProbability(50) ? 1 : -1) * 7.5f * targetController.BodyDirection.right.x;//闪烁x值
            if (targetController.transform.position.x + _flashXValue > BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeRight.x
                || targetController.transform.position.x + _flashXValue < BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeLeft.x)
            {
                _flashXValue = -_flashXValue;
            }

            Vector3 _flashPosition = new Vector3(targetController.transform.position.x + _flashXValue, transform.position.y);

            Flash(_flashPosition, () =>
            {
                FaceToTarget((Vector2)targetController.transform.position - (Vector2)transform.position, isAttacking);

                CharacterAnimator.CrossFadeInFixedTime("Base Layer.NormalAttackWayB", .25f, 0);
            });
            return;
        }

        CharacterAnimator.CrossFadeInFixedTime("Base Layer.NormalAttackWayB", .25f, 0);
    }

    public void CreateNormalAttackWayBSound()
    {
        // Plays the attack-B sound on this object, skipping playback if no audio source was
        // returned.
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, $"{soundResourcesPrefabsPath}NormalAttackWayB", audioSource =>
        {
            if (!audioSource)
            {
                return;
            }

            audioSource.Play();
        });
    }

    /// <summary>
    /// 创建普通攻击方式B效果
    /// </summary>
    public void CreateNormalAttackWayBEffect()
    {
        // Follows the facing-specific prefab and parenting pattern of attack A. Here the hit
        // window runs from event 0 to event 10 and there are no projectiles.
        string _effectPrefabPath = $"{loadResourcesPrefabsPath}Effect_NormalAttackWayB{(BodyDirection.right.x > 0 ? "_Right" : "_Left")}";
        ToolExpand.CreateEffect(_effectPrefabPath, this, Vector3.negativeInfinity, UnityEngine.Quaternion.identity, ec_Attack =>
        {
            AddBeHurtHideEffect(ec_Attack);
            ec_Attack.transform.SetParent(transform);
            ec_Attack.transform.position = (Vector2)transform.position;
            ec_Attack.SetHurtValue(20 + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);
            ec_Attack.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                { 0, () =>
                    {
                        ec_Attack.OpenClosedCollider(true);
                    }
                },
                { 10, () =>
                    {
                        ec_Attack.OpenClosedCollider(false);
                    }
                },
            });

            // Pillar spawning is set up by a countdown keyed "NormalAttackWayBAttack": count 5,
            // interval 0.25 seconds, 5 units between pillars.
            int _whileNumber = 5;
            float _frameInterval = 0.25f;//每帧间隔数

            float _intervalDistance = 5;

            Vector3 _createPosition = (Vector2)transform.position;
            // The pillars' y is snapped to the stored ground hit point only when that hit was on a
            // Ground-tagged object. Otherwise the boss's own y is used.
            if (groundHitInfo.transform
                && groundHitInfo.transform.CompareTag("Ground"))
            {
                _createPosition.y = groundHitInfo.point.y;
            }

            #region 时间倒计时
            ToolExpand.TimeExpand.StartCountdownTiming(this, this, "NormalAttackWayBAttack", _frameInterval, _whileNumber, () =>
            {
                // The captured position advances before each spawn, so the first pillar is 5 units
                // ahead of the boss and each later one is another 5 units further along the
                // facing.
                _createPosition += new Vector3(BodyDirection.right.x * _intervalDistance, 0);

                _effectPrefabPath = $"{loadResourcesPrefabsPath}Effect_NormalAttackWayB_Pillar";
                ToolExpand.CreateEffect(_effectPrefabPath, this, _createPosition, UnityEngine.Quaternion.identity, ec_Pillar =>
                {
                    ec_Pillar.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                    {
                        { 20, () =>
                            {
                                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Pillar.gameObject, $"{soundResourcesPrefabsPath}NormalAttackWayB_Pillar", audioSource =>
                                {
                                    if (!audioSource)
                                    {
                                        return;
                                    }

                                    audioSource.Play();
                                });

                                // The pillar starts damaging at event 20, along with its sound and
                                // a camera shake, and stops at event 45. Damage is 25 + 2 * 25 *
                                // percentage.
                                ec_Pillar.OpenClosedCollider(true);
                                ec_Pillar.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);

                                BaseSingleManage<CameraManage>.Instance.Shake(.15f, new Vector3(5, 20));
                            }
                        },
                        { 45, () =>
                            {
                                ec_Pillar.OpenClosedCollider(false);
                            }
                        },
                    });
                });
            }, null, null, null, null, _frameInterval);
            #endregion
        });
    }
    #endregion

    #region 普通连击
    /// <summary>
    /// 普通连击 方法
    /// </summary>
    private void NormalContinuousAttackAttackMethod()
    {
        Debug.Log("普通连击");

        // Only starts the combo animation. The scepter glow and the three hit windows come from
        // the Create methods below.
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.NormalContinuousAttack", .25f, 0);
    }

    public void CreateNormalContinuousAttackStartEffect()
    {
        // Without the scepter transform there is nothing to attach the glow to, so neither the
        // effect nor the sound is created.
        if (!weapon_Scepter)
        {
            return;
        }

        string _effectPrefabPath = $"{loadResourcesPrefabsPath}Effect_NormalContinuousAttackStart{(BodyDirection.right.x > 0 ? "_Right" : "_Left")}";
        ToolExpand.CreateEffect(_effectPrefabPath, this, Vector3.negativeInfinity, new Quaternion(), effectController =>
        {
            AddBeHurtHideEffect(effectController);
            effectController.transform.SetParent(weapon_Scepter);
            effectController.transform.localPosition = Vector3.zero;
            // Parenting plus zeroed local position and rotation make the glow sit on the scepter
            // and move with it.
            effectController.transform.localRotation = UnityEngine.Quaternion.identity;
        });

        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, $"{soundResourcesPrefabsPath}NormalContinuousAttack", audioSource =>
        {
            audioSource.Play();
        });
    }

    public void CreateNormalContinuousAttackEffect()
    {
        string _effectPrefabPath = $"{loadResourcesPrefabsPath}Effect_NormalContinuousAttack{(BodyDirection.right.x > 0 ? "_Right" : "_Left")}";
        ToolExpand.CreateEffect(_effectPrefabPath, this, Vector3.negativeInfinity, UnityEngine.Quaternion.identity, effectController =>
        {
            AddBeHurtHideEffect(effectController);
            effectController.transform.SetParent(transform);
            effectController.transform.position = (Vector2)transform.position;
            // Damage = 25 + 2 * 25 * percentage. It applies during three collider windows on one
            // effect: events 1 to 10, 57 to 66 and 144 to 153.
            effectController.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                { 1, () =>
                    {
                        effectController.OpenClosedCollider(true);
                    }
                },
                { 10, () =>
                    {
                        effectController.OpenClosedCollider(false);
                    }
                },
                { 57, () =>
                    {
                        effectController.OpenClosedCollider(true);
                    }
                },
                { 66, () =>
                    {
                        effectController.OpenClosedCollider(false);
                    }
                },
                { 144, () =>
                    {
                        effectController.OpenClosedCollider(true);
                    }
                },
                { 153, () =>
                    {
                        effectController.OpenClosedCollider(false);
                    }
                },
            });
        });
    }
    #endregion

    /// <summary>
    /// 前冲斩击 方法
    /// </summary>
    private void ForwardSlashAttackMethod()
    {
        // Plays only the first stage of the slash. EndForwardSlashStart drives the dash and
        // switches to ForwardSlashEnd.
        Debug.Log("前冲斩击");

        CharacterAnimator.CrossFadeInFixedTime("Base Layer.ForwardSlash.ForwardSlashStart", .25f, 0);
    }

    /// <summary>
    /// 前冲斩击Start动画结束时
    /// </summary>
    public void EndForwardSlashStart()
    {
        // Reads InsideDistance from currentAttackMethodDate. Stop range is half of it; beyond
        // that, the x force is 2.5 times the distance. For example, InsideDistance 10 gives 5, and
        // a target 12 away gives a force of 30.
        float _attackDistance = currentAttackMethodDate.InsideDistance * .5f;
        float _targetDistance = Vector3.Distance((Vector2)targetController.transform.position, (Vector2)transform.position);

        float _forceX = _targetDistance <= _attackDistance ? 0 : 2.5f * _targetDistance;//施加x轴力
        AttackForceX(_forceX);

        // Afterimages are built from meshRendererList, so the list is reloaded when it is null or
        // empty.
        if (meshRendererList == null || meshRendererList.Count <= 0)
        {
            ReloadMesh();
        }

        #region 前冲移动中
        // Each tick raises the z offset by one so that successive afterimages sit at increasing
        // depth.
        int _upPositionZ = 0;
        string _effectPrefabPath = $"{loadResourcesPrefabsPath}Effect_ForwardSlash_Afterimage";
        // Countdown "ForwardSlashMoving" with interval 0 and count -1. Each tick bakes every
        // skinned mesh into a new Mesh and spawns a fading copy at the renderer's pose.
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "ForwardSlashMoving", 0, -1, () =>
        {
            if (meshRendererList == null || meshRendererList.Count <= 0)
            {
                return;
            }

            _upPositionZ++;
            for (int i = 0; i < meshRendererList.Count; i++)
            {
                if (meshRendererList[i] is SkinnedMeshRenderer)//蒙皮网格渲染器
                {
                    Mesh _mesh = new Mesh();
                    (meshRendererList[i] as SkinnedMeshRenderer).BakeMesh(_mesh);

                    ToolExpand.CreateEffect(_effectPrefabPath, this, meshRendererList[i].transform.position + Vector3.forward * _upPositionZ, meshRendererList[i].transform.rotation, effectController =>
                    {
                        MeshFilter _meshFilter = effectController.GetComponent<MeshFilter>();
                        if (!_meshFilter)
                        {
                            // Without a MeshFilter the baked mesh is destroyed and the effect goes
                            // straight back to the pool, so no copy is left behind.
                            Destroy(_mesh);
                            effectController.PushPool();
                            return;
                        }
                        _meshFilter.mesh = _mesh;
                        // The baked mesh belongs to this effect and is destroyed when the effect
                        // stops, since a new mesh is made on every tick.
                        effectController.AddStopCallBackAction(() => { if (_mesh) Destroy(_mesh); });

                        //设置渐隐
                        MeshRenderer _meshRenderer = effectController.GetComponent<MeshRenderer>();
                        if (_meshRenderer
                            && _meshRenderer.material != null)
                        {
                            Material _material = _meshRenderer.material;
                            _material.SetFloat("_Opacity", 1);

                            // Opacity drops by 0.15 per update and the effect returns to the pool
                            // at or below zero. Starting from 1, that takes 7 updates.
                            effectController.SetUpdateCallBack(() =>
                            {
                                _material.SetFloat("_Opacity", _material.GetFloat("_Opacity") - .15f);

                                if (_material.GetFloat("_Opacity") <= 0)//特效透明度小于零时
                                {
                                    effectController.PushPool();
                                }
                            });
                        }
                    });
                }
            }
        }, () =>
        {
            // Cancels the forward force and plays the end stage of the slash.
            CancelAttackForceX();
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.ForwardSlash.ForwardSlashEnd", .25f, 0);
        }, null, () =>
        {
            // Reports true once the target is not ahead of the boss, when the dot product of the
            // facing and the offset to the target is zero or less, or once it is within the stop
            // range.
            if (Vector3.Dot(BodyDirection.right, (Vector2)targetController.BodyDirection.position - (Vector2)BodyDirection.position) <= 0)
            {
                return true;
            }

            _targetDistance = Vector3.Distance((Vector2)targetController.transform.position, (Vector2)transform.position);
            if (_targetDistance <= _attackDistance)
            {
                return true;
            }

            return false;
        });
        #endregion
    }

    #region 移动激光射击
    /// <summary>
    /// 移动激光射击方法
    /// </summary>
    private void MobileLaserShootingAttackMethod()
    {
        Debug.Log("移动激光射击");

        // When the target is within CloseAttackDistance in x, the back-jump variant of the laser
        // state is played instead.
        if (Mathf.Abs(transform.position.x - targetController.transform.position.x) <= Mathf.Abs(CloseAttackDistance))
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.MobileLaserShooting.MobileLaserShooting_BackJump", .25f, 0);
            return;
        }

        CharacterAnimator.CrossFadeInFixedTime("Base Layer.MobileLaserShooting.MobileLaserShooting", .25f, 0);
    }

    public void CreateMobileLaserShootingStartEffect()
    {
        if (!scepterTopPoint)
        {
            return;
        }

        string _effectPrefabPath = $"{loadResourcesPrefabsPath}Effect_MobileLaserShooting_StartPoint";
        // The charge glow on the scepter tip lasts 2.75 seconds and is parented so that it follows
        // the tip.
        float _allowExistTime = 2.75f;
        ToolExpand.CreateEffect(_effectPrefabPath, this, scepterTopPoint.position, UnityEngine.Quaternion.identity, ec_StartPoint =>
        {
            AddBeHurtHideEffect(ec_StartPoint);
            ec_StartPoint.SetAllowExistTime(_allowExistTime);

            ec_StartPoint.transform.SetParent(scepterTopPoint);
            ec_StartPoint.transform.localPosition = Vector3.zero;
        });

        // The laser sound is created on this object when the charge effect is spawned.
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, $"{soundResourcesPrefabsPath}MobileLaserShooting", audioSource =>
        {
            audioSource.Play();
        });
    }

    public void CreateMobileLaserShootingEffect()
    {
        if (!scepterTopPoint)
        {
            return;
        }

        // The ray origin is captured once, at spawn. The beam keeps firing from there for its 1.5
        // seconds even if the scepter moves.
        Vector3 _createPosition = (Vector2)scepterTopPoint.position;
        float _allowExistTime = 1.5f;
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_MobileLaserShooting_Ray", this, _createPosition, UnityEngine.Quaternion.identity, ec_Ray =>
        {
            AddBeHurtHideEffect(ec_Ray);
            ec_Ray.SetAllowExistTime(_allowExistTime);

            // The beam starts 100 degrees clockwise from the facing, rotated about the body's
            // forward axis.
            float _offset = -100;
            Vector3 _rayDirection = Quaternion.AngleAxis(_offset, BodyDirection.forward) * BodyDirection.right;
            Vector3[] _rayPosition = new Vector3[] { _createPosition, _createPosition };

            ec_Ray.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
            ec_Ray.SetUpdateCallBack(() =>
            {
                // Each update turns the beam 2 degrees further. For example, 90 updates sweep 180
                // degrees, from -100 to +80 relative to the facing.
                _rayDirection = Quaternion.AngleAxis(2, BodyDirection.forward) * _rayDirection;

                // The 500-unit cast stops at scene objects or the player. The effect is moved to
                // the hit point, so the damage source sits at the beam's end.
                if (Physics.Raycast(new UnityEngine.Ray(_createPosition, _rayDirection), out RaycastHit _hitInfo, 500f, LayerMask.GetMask("SceneObjectLayer", "Player")))
                {
                    // The line's end is updated only on a hit. Otherwise it keeps its last value,
                    // which starts at the origin.
                    _rayPosition[1] = (Vector2)_hitInfo.point;
                    ec_Ray.transform.position = (Vector2)_hitInfo.point;
                    if (_hitInfo.transform.CompareTag("Player"))
                    {
                        PlayerController _playerController = _hitInfo.transform.GetComponent<PlayerController>();
                        if (_playerController)
                        {
                            // The beam's damage is applied by calling Hurt directly on the player
                            // hit by the ray.
                            ec_Ray.Hurt(_playerController);
                        }
                    }
                }

                // Both line points are written every update: the fixed origin and the latest hit.
                ec_Ray.LineRenderersSetPositions(_rayPosition);
            });
        });
    }
    #endregion

    #region 追踪球
    /// <summary>
    /// 追踪球方法
    /// </summary>
    private void TrackingBallAttackMethod()
    {
        Debug.Log("追踪球");

        // Resets the animator and refreshes Direction from the current facing before crossfading,
        // as initialization does.
        CharacterAnimator.Rebind();
        CharacterAnimator.SetFloat("Direction", Mathf.RoundToInt(BodyDirection.right.x));
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.TrackingBallAttack", .25f, 0);
    }

    public void CreateTrackingBallEffect()
    {
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, $"{soundResourcesPrefabsPath}TrackingBallAttack", audioSource =>
        {
            if (!audioSource)
            {
                return;
            }

            audioSource.Play();
        });

        int _setNumber = 5;
        // 180 / 4 is integer division giving 45. Counts that do not divide 180 evenly truncate the
        // angle, and a count of 1 would divide by zero.
        float _intervalAngle = 180 / (_setNumber - 1);//间隔角度
        string _effectPrefabPath = $"{loadResourcesPrefabsPath}Effect_TrackingBall_Ball";//效果预制件资源路径

        for (int i = 0; i < _setNumber; i++)
        {
            // Fire frames are staggered at 50, 60, 70, 80 and 90, so the balls launch one after
            // another.
            int shootFrame = 50 + (i * 10);//射击帧

            // The balls sit 5 units from a point 2 above the body, at 0, 45, 90, 135 and 180
            // degrees from the facing: a half circle over the boss.
            Vector3 _createPosition = BodyDirection.position + Vector3.up * 2 + Quaternion.AngleAxis(i * _intervalAngle, BodyDirection.forward) * BodyDirection.right * 5;
            ToolExpand.CreateEffect(_effectPrefabPath, this, _createPosition, UnityEngine.Quaternion.identity, effectController =>
            {
                effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                {
                    { shootFrame, () =>
                        {
                            //设置射击方向
                            Quaternion quaternion = Quaternion.AngleAxis(ToolExpand.ClampAngle((Vector2)targetController.BodyDirection.position - (Vector2)effectController.transform.position, Vector3.right, Vector3.forward), Vector3.forward);
                            // Aim is taken at the fire frame from the ball's own position to the
                            // target's body position at that moment, so later balls track
                            // movement.
                            effectController.transform.rotation = quaternion;

                            effectController.OpenClosedCollider(true);
                            // Damage = 20 + 2 * 20 * percentage, and the ball is pushed along its
                            // new aim with force 25.
                            effectController.SetHurtValue(20 + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);
                            effectController.AddForce(effectController.transform.right * 25);
                        }
                    },
                });
            });
        }
    }
    #endregion

    #region 大风车攻击
    /// <summary>
    /// 大风车攻击方法
    /// </summary>
    private void BigWindmillAttackAttackMethod()
    {
        Debug.Log("大风车攻击");
        // Only starts the animation. Sound and hit effect come from the two Create methods below.
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.BigWindmillAttack", .25f, 0);
    }

    public void CreateBigWindmillAttackSound()
    {
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, $"{soundResourcesPrefabsPath}BigWindmillAttack", audioSource =>
        {
            if (!audioSource)
            {
                return;
            }

            audioSource.Play();
        });
    }

    public void CreateBigWindmillAttackEffect()
    {
        ToolExpand.CreateEffect($"{loadResourcesPrefabsPath}Effect_BigWindmillAttack", this, (Vector2)transform.position, BodyDirection.rotation, effectController =>
        {
            AddBeHurtHideEffect(effectController);
            effectController.transform.SetParent(transform);
            effectController.transform.position = (Vector2)transform.position;
            // The spin effect is parented to the boss. Its collider is active from event 1 to
            // event 19.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                { 1, () =>
                    {
                        effectController.OpenClosedCollider(true);
                    }
                },
                { 19, () =>
                    {
                        effectController.OpenClosedCollider(false);
                    }
                },
            });
        });
    }
    #endregion

    #region 天空落剑
    /// <summary>
    /// 天空落剑方法
    /// </summary>
    private void SkyFallingSwordAttackMethod()
    {
        Debug.Log("天空落剑");
        CharacterAnimator.Rebind();
        CharacterAnimator.SetFloat("Direction", Mathf.RoundToInt(BodyDirection.right.x));
        // Resets the animator and Direction like the tracking-ball attack before entering the
        // SkyFallingSword state.
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkyFallingSword", .25f, 0);
    }

    /// <summary>
    /// 显示武器书
    /// </summary>
    public void ShowWeaponBook()
    {
        // Shows the book when the reference was found. Otherwise nothing happens.
        if (weapon_Book)
        {
            weapon_Book.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 隐藏武器书
    /// </summary>
    public void HideWeaponBook()
    {
        if (weapon_Book)
        {
            weapon_Book.gameObject.SetActive(false);
        }
    }

    public void CreateSkyFallingSwordEffect()
    {
        string _effectPrefabPath = $"{loadResourcesPrefabsPath}Effect_SkyFallingSword_BodyEffect";
        // The body effect owns the sword rain: a repeating countdown spawns swords until the body
        // effect stops, when the stop callback cancels it by key.
        ToolExpand.CreateEffect(_effectPrefabPath, this, (Vector2)transform.position, UnityEngine.Quaternion.identity, ec_BodyEffect =>
        {
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_BodyEffect.gameObject, $"{soundResourcesPrefabsPath}SkyFallingSword", audioSource =>
            {
                audioSource.Play();
            });
            AddBeHurtHideEffect(ec_BodyEffect);

            ec_BodyEffect.SetStopCallBack(() =>
            {
                ToolExpand.TimeExpand.StopCountdownTiming(this, "SkyFallingSwordAttack");
            });

            float _frameInterval = 0.6f;//每帧间隔数

            float _intervalDistance = 5;

            // The first drop point is the camera's x plus a random amount between -5 and 5.
            float _createPositionX = BaseSingleManage<CameraManage>.Instance.CameraTransform.position.x + UnityEngine.Random.Range(-_intervalDistance, _intervalDistance);//创建位置x

            // Repeats every 0.6 seconds with count -1. The path variable is shared by all nested
            // callbacks, so each one reassigns it right before its own CreateEffect.
            ToolExpand.TimeExpand.StartCountdownTiming(this, this, "SkyFallingSwordAttack", _frameInterval, -1, () =>
            {
                // A dizzy boss stops the rain on the next tick, on top of the stop callback.
                if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
                {
                    ToolExpand.TimeExpand.StopCountdownTiming(this, "SkyFallingSwordAttack");
                    return;
                }

                // The integer Random.Range(1, 5) yields 1 to 4, so each step moves ±5, 10, 15 or
                // 20 units.
                float _intervalXValue = (ToolExpand.RandomProbability(50) ? 1 : -1) * _intervalDistance * UnityEngine.Random.Range(1, 5);

                // When the next x would fall within 5 units of a camera edge, the current x is
                // clamped inside the range and the step reversed. For example, with a right bound
                // of 100, x = 92 and a step of +15 give 107, so the step becomes -15 and x becomes
                // 77.
                if (_createPositionX + _intervalXValue < BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeLeft.x + _intervalDistance
                    || _createPositionX + _intervalXValue > BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeRight.x - _intervalDistance)
                {
                    _createPositionX = UnityEngine.Mathf.Clamp(_createPositionX, BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeLeft.x + _intervalDistance, BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeRight.x - _intervalDistance);
                    _intervalXValue = -_intervalXValue;
                }

                _createPositionX += _intervalXValue;

                // Swords start 3.5 units below the top of the camera range.
                float _positionY = BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeTop.y - 3.5f;//坠落开始y

                Vector3 _createPosition = new Vector3(_createPositionX, _positionY);
                _effectPrefabPath = $"{loadResourcesPrefabsPath}Effect_SkyFallingSword_FallingStart";
                ToolExpand.CreateEffect(_effectPrefabPath, this, _createPosition, UnityEngine.Quaternion.identity, ec_FallingStart =>
                {
                    ec_FallingStart.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                    {
                        { 8, () =>
                            {
                                _effectPrefabPath = $"{loadResourcesPrefabsPath}Effect_SkyFallingSword_Sword";
                                ToolExpand.CreateEffect(_effectPrefabPath, this, _createPosition, Quaternion.identity, ec_Sword =>
                                {
                                    BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Sword.gameObject, $"{soundResourcesPrefabsPath}SkyFallingSword_Sword", audioSource =>
                                    {
                                        audioSource.Play();
                                    });

                                    // Velocity is cleared on the pooled sword before it falls, so
                                    // no leftover motion carries over from earlier use.
                                    ec_Sword.rb.velocity = Vector3.zero;

                                    ec_Sword.OpenClosedCollider(true);
                                    ec_Sword.SetHurtValue(20 + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);
                                    // Only Ground-tagged triggers end the fall. Other triggers are
                                    // ignored by this callback.
                                    ec_Sword.AddOnTriggerEnterCallBack("Enter_Ground", other =>
                                    {
                                        if (other.CompareTag("Ground"))
                                        {
                                            _effectPrefabPath = $"{loadResourcesPrefabsPath}Effect_SkyFallingSword_CollisionGround";
                                            // The impact spawns at the sword's x on the top face
                                            // of the ground collider. Its damage window runs from
                                            // event 5 to event 19.
                                            Vector3 createPosition = new Vector3(ec_Sword.transform.position.x, other.bounds.max.y);
                                            ToolExpand.CreateEffect(_effectPrefabPath, this, createPosition, UnityEngine.Quaternion.identity, ec_CollisionGround =>
                                            {
                                                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_CollisionGround.gameObject, $"{soundResourcesPrefabsPath}SkyFallingSword_CollisionGround", audioSource =>
                                                {
                                                    audioSource.Play();
                                                });

                                                ec_CollisionGround.SetHurtValue(20 + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);
                                                ec_CollisionGround.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                                                {
                                                    { 05, () =>
                                                        {
                                                            ec_CollisionGround.OpenClosedCollider(true);
                                                        }
                                                    },
                                                    { 19, () =>
                                                        {
                                                            ec_CollisionGround.OpenClosedCollider(false);
                                                        }
                                                    },
                                                });
                                            });

                                            // The sword goes back to the pool as soon as the
                                            // impact effect is requested.
                                            ec_Sword.PushPool();
                                        }
                                    });
                                });
                            }
                        },
                    });
                });
            }, null, null, null, null, _frameInterval);
        });
    }
    #endregion

    #region 震击地面
    /// <summary>
    /// 震击地面方法
    /// </summary>
    private void ShockGroundAttackMethod()
    {
        Debug.Log("震击地面");

        // Only starts the animation. CreateShockGroundEffect spawns the damaging wave.
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.ShockGround", .25f, 0);
    }

    public void CreateShockGroundEffect()
    {
        string _effectPrefabPath = $"{loadResourcesPrefabsPath}Effect_ShockGroundAttack";
        ToolExpand.CreateEffect(_effectPrefabPath, this, (Vector2)transform.position, UnityEngine.Quaternion.identity, effectController =>
        {
            AddBeHurtHideEffect(effectController);

            // Damage = 25 + 2 * 25 * percentage. The camera shakes at event 40, just before the
            // collider window from event 42 to event 57.
            effectController.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                { 40, () =>
                    {
                        BaseSingleManage<CameraManage>.Instance.Shake(.15f, new Vector3(5, 55));
                    }
                },
                { 42, () =>
                    {
                        effectController.OpenClosedCollider(true);
                    }
                },
                { 57, () =>
                    {
                        effectController.OpenClosedCollider(false);
                    }
                },
            });

            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, $"{soundResourcesPrefabsPath}ShockGroundAttack", audioSource =>
            {
                audioSource.Play();
            });
        });
    }
    #endregion

    #region 魔法射击
    /// <summary>
    /// 魔法射击方法
    /// </summary>
    private void MagicShottingAttackMethod()
    {
        Debug.Log("魔法射击");

        // Play with normalized time 0 restarts the state from the beginning even when it is
        // already playing, unlike the crossfades used elsewhere.
        CharacterAnimator.Play("Base Layer.MagicShotting", 0, 0);
    }

    public void CreateMagicShottingEffect()
    {
        string _effectPrefabPath = $"{loadResourcesPrefabsPath}Effect_MagicShotting";
        ToolExpand.CreateEffect(_effectPrefabPath, this, Vector3.negativeInfinity, BodyDirection.rotation, ec_MagicShotting =>
        {
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_MagicShotting.gameObject, $"{soundResourcesPrefabsPath}MagicShotting", audioSource =>
            {
                audioSource.Play();
            });

            AddBeHurtHideEffect(ec_MagicShotting);
            ec_MagicShotting.transform.SetParent(transform);
            ec_MagicShotting.transform.localPosition = Vector3.zero;
            ec_MagicShotting.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                { 30, () =>
                    {
                        // At event 30 the bullet is skipped if the scepter tip or the target is
                        // missing.
                        if (!scepterTopPoint
                            || !targetController)
                        {
                            return;
                        }

                        Vector3 _createPosition = (Vector2)scepterTopPoint.position;
                        // The bullet is aimed from the tip toward the target's body position at
                        // the moment of firing.
                        Quaternion _quaternion = Quaternion.AngleAxis(ToolExpand.ClampAngle(targetController.BodyDirection.position - _createPosition, Vector3.right, Vector3.forward), Vector3.forward);

                        _effectPrefabPath = $"{loadResourcesPrefabsPath}Effect_MagicShotting_Bullet";
                        ToolExpand.CreateEffect(_effectPrefabPath, this, _createPosition, _quaternion, ec_Bullet =>
                        {
                            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Bullet.gameObject, $"{soundResourcesPrefabsPath}MagicShotting_Bullet", audioSource =>
                            {
                                // The bullet's sound loops while it flies.
                                audioSource.loop = true;
                                audioSource.Play();
                            });

                            ec_Bullet.OpenClosedCollider(true);
                            ec_Bullet.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
                            // Damage = 25 + 2 * 25 * percentage, and the bullet is pushed with
                            // force 25 along its aimed right axis.
                            ec_Bullet.AddForce(ec_Bullet.transform.right * 25);
                            ec_Bullet.AddOnTriggerEnterCallBack("Enter_Ground", other =>
                            {
                                if (other.transform.CompareTag("Ground"))
                                {
                                    // On reaching Ground the bullet is stopped. An impact effect
                                    // with a one-event damage window, events 0 to 1, appears on
                                    // the ground's top face, and the bullet returns to the pool.
                                    ec_Bullet.rb.velocity = Vector3.zero;

                                    Vector3 createPosition = new Vector3(ec_Bullet.transform.position.x, other.bounds.max.y);
                                    _effectPrefabPath = $"{loadResourcesPrefabsPath}Effect_MagicShotting_BulletCollisionGround";
                                    ToolExpand.CreateEffect(_effectPrefabPath, this, createPosition, UnityEngine.Quaternion.identity, ec_BulletCollisionGround =>
                                    {
                                        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_BulletCollisionGround.gameObject, $"{soundResourcesPrefabsPath}MagicShotting_BulletCollisionGround", audioSource =>
                                        {
                                            audioSource.Play();
                                        });

                                        ec_BulletCollisionGround.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                                        {
                                            { 0, () =>
                                                {
                                                    ec_BulletCollisionGround.OpenClosedCollider(true);
                                                }
                                            },
                                            { 1, () =>
                                                {
                                                    ec_BulletCollisionGround.OpenClosedCollider(false);
                                                }
                                            },
                                        });
                                    });

                                    ec_Bullet.PushPool();
                                }
                            });
                        }, false, false);
                    }
                },
            });
        });
    }
    #endregion
}
