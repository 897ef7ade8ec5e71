/*
 * Drives a boss enemy. Initialisation sets its resource paths and stats, builds a table of seven
 * attack entries and launches two shield drones. Each Fighting call tracks the target and switches
 * to a faster attack rhythm once HP reaches half. While the boss is idle, Fighting arms a
 * countdown whose callback draws a random entry, rerolls it against distance, wall and repeat
 * rules, and invokes its action. Most actions only start an animator state; the public Create and
 * Move methods then spawn effects whose hurt value scales with AtMapIndex and the rolled attack
 * bonus. Each drone runs its own endless timer that changes its flight and firing pattern at two
 * thirds and one third of MaxHP.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Boss-感染体泰坦驾驶者
/// </summary>
public class Enemy_CyberBoss_TitanController:EnemyBossController
{
    /// <summary>
    /// 机枪发射点
    /// </summary>
    private Transform machineGunPoint;
    /// <summary>
    /// 榴弹发射点
    /// </summary>
    private Transform grenadeCreatePoint;

    /// <summary>
    /// Every field this boss needs is assigned before base.InitCharacterController is called, so
    /// base initialisation runs with these paths, speeds, stats and map index in place. The attack
    /// table and the drones are built only after the base call returns.
    /// </summary>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        ResourcePrefabPath =
            "Prefabs/RandomMap/BossScene_Cyber_Titan/BossPrefab/Cyber_Boss_Titan";
        loadResourcesPrefabsPath =
            "Prefabs/Enemy/Cyber/Boss_Titan/";
        soundResourcesPrefabsPath =
            "Enemy/Cyber/Boss_Titan/";
        EnemyName = "感染体泰坦驾驶者";
        fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.左手;
        // Both muzzle transforms are found by child name. If either is absent, the grenade or
        // machine-gun spawner that needs it returns without creating anything.
        machineGunPoint = ToolExpand.FindTransformByName(this.transform, "MachineGunPoint");
        grenadeCreatePoint = ToolExpand.FindTransformByName(this.transform, "GrenadeCreatePoint");

        FightingMoveSpeed = Speed;
        // The first attack interval is a random 0 to 0.5 seconds. Fighting shortens it at half HP
        // and jitters it after every attack. CloseAttackDistance of 10 is also the near limit for
        // the reverse-check attack and the reach of two entries below.
        AttackIntervalTime = Random.Range(0f, 0.5f);
        CloseAttackDistance = 10;

        // Every damage and HP formula in this class multiplies by (AtMapIndex - 1), which is 5
        // with this value.
        AtMapIndex = 6;
        nextGameScene = GameSceneEnum.最终;
        unlockWearItemResourcePath = "Prefabs/Item/WeaponItem/TitanBlade/Item_SceneIcon_TitanBlade";

        // MaxHP adds 5 × 1800 × a random bonus to the base. With a roll of 0.1 it becomes 1800 +
        // 900 = 2700. HP and toughness are then filled to their maxima so the boss starts at full
        // strength.
        float maxHP = 1800;
        CharacterData = new CharacterDataClass()
        {
            MaxHP = maxHP + (AtMapIndex - 1) * maxHP * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
            AttackPower = 10,
            AdditionalAttackPowerPercentage = Random.Range(randomAdditionalAttackPowerMin,
                randomAdditionalAttackPowerMax),
            CritProbability = 50,
            MaxToughness = 400,
            RestoreToughnessTime = 20,
            RestoreToughnessValue = 50,
            BeHurtLevel = (int) CharacterBeHurtLevelEnum.无法僵直,
        };
        CharacterData.HP = CharacterData.MaxHP;
        CharacterData.Toughness = CharacterData.MaxToughness;

        // The boss keeps the direction it is given and plays no hurt animation; together with the
        // BeHurtLevel above it cannot be staggered by hits.
        isRandomBodyDirection = false;
        allowPlayBeHurtAnimation = false;

        base.InitCharacterController(characterSaveFileData);

        // Caches the ground hit that the landing effects and the low-HP drone flight use for their
        // height. Those readers query the ground again only when the cached hit has no transform.
        GetGround(out groundHitInfo);

        // While AttackIntervalTime is still within the 0 to 0.5 roll above, the subtraction clamps
        // to 0. Fighting sets this back to 0 each time an attack starts.
        defaultAttackTime = Mathf.Max(0, AttackIntervalTime - 0.5f);
        attackMethods = new WeaponAttackMethod();
        // Entries that leave both distances at 0 are accepted by Fighting on any draw, unless they
        // clash with the previous attack. The remaining entries are checked against the target's
        // horizontal distance.
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = NormalAttackAttackMethod,
        });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = NormalContinuousAttackAttackMethod,
        });
        // This entry is valid only with the target 10 to 25 units away horizontally. Beyond 12.5
        // units, a wall within 25 units ahead also forces a reroll.
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = JumpForwardGrenadeBombingAttackMethod,
            InsideDistance = 25f,
            OutsideDistance = 10f,
        });
        // A negative InsideDistance selects the reverse check in Fighting. A wall within 10 units
        // behind the facing direction, or a target within CloseAttackDistance, forces a reroll.
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = GrenadeMachineGunAllFiringAttackMethod,
            InsideDistance = -10f,
        });
        // This entry needs the target within 10 units. Beyond 5 units, a forward wall within 10
        // units also rejects it.
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = JumpContinuousAttackAttackMethod,
            InsideDistance = CloseAttackDistance,
        });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = NormalDoubleAttackAttackMethod,
        });
        // Same reach rule as the jump combo. The entry also carries a ReadyAttackCDTime of 15.
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = SwordShockGrenadeBombingAttackMethod,
            InsideDistance = CloseAttackDistance,
            ReadyAttackCDTime = 15,
        });

        //开启无人机护盾
        DroneShield();
    }

    /// <summary>
    /// 战斗
    /// </summary>
    protected override void Fighting()
    {
        // Nothing happens without a target or while actions are blocked. A dead target is dropped
        // and the boss is reset to idle before any further logic runs.
        if (!targetController || !AllowAction)
        {
            return;
        }

        //判断目标是否死亡
        if (targetController.IsDeath)
        {
            targetController = null;
            ResetToIdle();
            return;
        }

        // Facing follows the target's 2D offset only while isAllowChangeDirection is true.
        // Starting an attack clears that flag, so the boss keeps its direction during the swing.
        if (isAllowChangeDirection)
        {
            FaceToTarget((Vector2) targetController.transform.position - (Vector2) transform.position, isAttacking, true);
        }

        //根据角色血量判断当前状态
        if (stage <= 1)
        {
            // One-way switch to stage 2 at half HP. With MaxHP 2700 it fires at 1350 or below. It
            // rerolls the base interval to 0 to 0.3 seconds and stores it as
            // initialAttackIntervalTime, which all later jitter is centred on.
            if (CharacterData.HP <= CharacterData.MaxHP * 1 / 2)
            {
                AttackIntervalTime = Random.Range(0, 0.3f);
                initialAttackIntervalTime = AttackIntervalTime;

                stage = 2;
            }
        }

        // An attack in progress blocks scheduling until isAttacking is cleared. An absent or empty
        // attack table blocks scheduling on every call.
        if (isAttacking)
        {
            return;
        }

        if (attackMethods == null || attackMethods.AttackMethodDateList.Count <= 0)
        {
            return;
        }

        // While the boss is idle, this countdown is started on each Fighting call; after
        // AttackIntervalTime its callback chooses and launches one attack. The predicate passed
        // further down lets the countdown proceed only while the boss may act, is not in the hurt
        // or death animation state, and is not stunned.
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "Attack",
            AttackIntervalTime, 0, () =>
            {
                if (!AllowAction)
                {
                    return;
                }

                // The first draw is kept as is when it has no distance limits and does not clash
                // with the previous attack. Otherwise the loop below rerolls it.
                WeaponAttackMethodDate methodDate = RandomWeaponAttackMethod(attackMethods);

                // Caps the loop at 24 rerolls. When the cap is reached the loop breaks with the
                // last draw even if that draw fails a rule, so selection always ends with some
                // entry.
                int count = 25;
                while (methodDate.InsideDistance != 0 || methodDate.OutsideDistance != 0 ||
                       (lastAttackMethodDate != null &&
                        (lastAttackMethodDate.Equals(methodDate) ||
                         (lastAttackMethodDate.IsNotAllowContinuous && methodDate.IsNotAllowContinuous))))
                {
                    count -= 1;
                    if (count <= 0)
                    {
                        break;
                    }

                    // An entry that repeats the last attack, or two entries in a row that both set
                    // IsNotAllowContinuous, is rejected before any distance test.
                    if (lastAttackMethodDate != null)
                    {
                        if (lastAttackMethodDate.Equals(methodDate) ||
                            (lastAttackMethodDate.IsNotAllowContinuous && methodDate.IsNotAllowContinuous))
                        {
                            methodDate = RandomWeaponAttackMethod(attackMethods);
                            continue;
                        }
                    }

                    // Only the horizontal gap counts. Vertical separation plays no part in any
                    // range test below.
                    float distance = Mathf.Abs(this.transform.position.x - targetController.transform.position.x);
                    // Reverse check: a ray |InsideDistance| long is cast backwards from
                    // BodyDirection on SceneObjectLayer, and a hit on a Wall-tagged object rejects
                    // the draw, so there must be open space behind the boss.
                    if (methodDate.InsideDistance < 0)
                    {
                        RaycastHit raycastHit;
                        //逆向检测方式
                        if (Physics.Raycast(new Ray(BodyDirection.position, -BodyDirection.right), out raycastHit,
                                Mathf.Abs(methodDate.InsideDistance), LayerMask.GetMask("SceneObjectLayer")))
                        {
                            if (raycastHit.transform.CompareTag("Wall"))
                            {
                                //碰到障碍，重新随机
                                methodDate = RandomWeaponAttackMethod(attackMethods);
                                continue;
                            }
                        }

                        //防止角色跳到目标身后
                        if (distance <= CloseAttackDistance)
                        {
                            // A target within 10 units also rejects the reverse-check attack,
                            // however much room there is behind the boss.
                            methodDate = RandomWeaponAttackMethod(attackMethods);
                            continue;
                        }
                    }
                    else if (methodDate.InsideDistance > 0)
                    {
                        // Forward check: a target beyond the reach is rejected at once, for
                        // example 30 units against the 25-unit entry.
                        if (distance > methodDate.InsideDistance)
                        {
                            methodDate = RandomWeaponAttackMethod(attackMethods);
                            continue;
                        }

                        //正向检测方式
                        RaycastHit raycastHit2;
                        // The forward wall ray is cast only in the outer half of the reach. For
                        // the 10-unit jump combo, a target 7 away (over 5) triggers a 10-unit ray,
                        // while a target 4 away skips it.
                        if (distance > methodDate.InsideDistance / 2)
                        {
                            if (Physics.Raycast(new Ray(BodyDirection.position, BodyDirection.right),
                                    out raycastHit2, Mathf.Abs(methodDate.InsideDistance),
                                    LayerMask.GetMask("SceneObjectLayer")))
                            {
                                if (raycastHit2.transform.CompareTag("Wall"))
                                {
                                    //碰到障碍，重新随机
                                    methodDate = RandomWeaponAttackMethod(attackMethods);
                                    continue;
                                }
                            }
                        }
                    }

                    // OutsideDistance sets a minimum range. The value 10 rejects targets nearer
                    // than 10, so the 25/10 entry only accepts 10 to 25 units.
                    if (methodDate.OutsideDistance > 0 && distance < methodDate.OutsideDistance)
                    {
                        methodDate = RandomWeaponAttackMethod(attackMethods);
                        continue;
                    }

                    // Reaching this point means the current draw passed every rule.
                    break;
                }

                // lastAttackMethodDate is updated before the null check, so the next selection is
                // compared against this draw.
                currentAttackMethodDate = methodDate;
                lastAttackMethodDate = currentAttackMethodDate;

                if (currentAttackMethodDate == null)
                {
                    return;
                }

                // Locks the boss into the attack. Facing is frozen through isAllowChangeDirection,
                // which Fighting checks, animation breaking is turned off, and the next
                // countdown's default time is reset to 0.
                isAttacking = true;
                isAllowChangeDirection = false;
                noForceDirection = 0f;

                allowBreakAnimation = false;

                defaultAttackTime = 0f;

                // The next gap varies by up to half the base in either direction. With an initial
                // 0.2 seconds it lands between 0.1 and 0.3 seconds.
                AttackIntervalTime = initialAttackIntervalTime + Random.Range(
                    -(initialAttackIntervalTime / 2),
                    initialAttackIntervalTime / 2);
                // The action runs inside this callback, after currentAttackMethodDate is set, so
                // an action can read the selected entry, as the all-firing attack does.
                currentAttackMethodDate.AttackMethodAction?.Invoke();
            }, null,
            () => AllowAction && (!ToolExpand.IsInEnumParams(CurrentAnimationStatus,
                                      CharacterAnimationStatusEnum.受伤, CharacterAnimationStatusEnum.死亡) &&
                                  !IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩)), null,
            null, defaultAttackTime);
    }

    /// <summary>
    /// Rebind resets the animator's parameters and its current state. For that reason, the
    /// FightingStatus value and the playing state's hash and normalized time are read first and
    /// restored afterwards, so the animation continues where it was after the weapon hand flips.
    /// </summary>
    protected override void ChangeWeaponHand()
    {
        base.ChangeWeaponHand();

        //改变武器方向后，状态变换后执行的内容
        float fightingStatus = CharacterAnimator.GetFloat("FightingStatus");
        int hashCode = CharacterAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;
        float normalizedTime = CharacterAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;

        CharacterAnimator.Rebind();
        // Direction becomes ±1 from the rounded x of the facing vector, for example 1 when facing
        // right.
        CharacterAnimator.SetFloat("Direction", Mathf.RoundToInt(BodyDirection.right.x));
        CharacterAnimator.SetFloat("FightingStatus", fightingStatus);
        CharacterAnimator.Play(hashCode, 0, normalizedTime);
    }

    /// <summary>
    /// 普通攻击
    /// </summary>
    private void NormalAttackAttackMethod()
    {
        Debug.Log("普通攻击");
        // Passes the 0.25-second cross-fade to MoveToCloseRangeAttack with a range of 10. The
        // damage comes from CreateNormalAttackEffect, not from this method.
        MoveToCloseRangeAttack(10, () => { CharacterAnimator.CrossFadeInFixedTime("Base Layer.NormalAttack", 0.25f); });
    }

    /// <summary>
    /// 在动画事件中创造效果
    /// </summary>
    public void CreateNormalAttackEffect()
    {
        // The prefab name gets _Right or _Left from the sign of BodyDirection.right.x, so the
        // baked slash matches the facing direction.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath +
                                "Effect_NormalAttack" + (BodyDirection.right.x > 0 ? "_Right" : "_Left"), this,
            Vector3.negativeInfinity, Quaternion.identity, effectController =>
            {
                // The sound is attached to the effect's object and is played only when the
                // callback receives a live AudioSource.
                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject,
                    soundResourcesPrefabsPath + "NormalAttack", audioSource =>
                    {
                        if (!audioSource)
                        {
                            return;
                        }

                        audioSource.Play();
                    }, true);
                //添加受击后隐藏效果的方法
                AddBeHurtHideEffect(effectController);

                // Parenting makes the slash follow the boss. The Vector2 cast places it at the
                // boss's x and y with z forced to 0.
                effectController.transform.SetParent(this.transform);
                effectController.transform.position = (Vector2) transform.position;

                // Damage is 25 plus 125 × the rolled bonus, so a bonus of 0.2 gives 25 + 25 = 50.
                // The same 25-point formula is used by every melee, grenade and explosion effect
                // in this class.
                effectController.SetHurtValue(
                    25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
                // The collider opens at event key 1 and closes at key 11, giving one hit window.
                effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                {
                    {1, () => { effectController.OpenClosedCollider(true); }},
                    {11, () => { effectController.OpenClosedCollider(false); }},
                });
            }, false);
    }

    /// <summary>
    /// 普通连击
    /// </summary>
    private void NormalContinuousAttackAttackMethod()
    {
        Debug.Log("普通连击");
        // Same approach as the single slash, but with a 12.5 reach.
        MoveToCloseRangeAttack(12.5f, () =>
        {
            CharacterAnimator.CrossFadeInFixedTime(
                "Base Layer.NormalContinuousAttack",
                0.25f);
        });
    }

    /// <summary>
    /// 在动画事件中创造音效
    /// </summary>
    public void CreateNormalContinuousAttackSound()
    {
        // Plays the combo's sound only. The combo's hits come from
        // CreateNormalContinuousAttackEffect.
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, this.gameObject,
            soundResourcesPrefabsPath + "NormalContinuousAttack", audioSource =>
            {
                if (!audioSource)
                {
                    return;
                }

                audioSource.Play();
            }, true);
    }

    /// <summary>
    /// 在动画事件中创造效果
    /// </summary>
    public void CreateNormalContinuousAttackEffect()
    {
        // Four open/close pairs on one effect give four separate hit windows: 2–10, 17–27, 52–60
        // and 94–104.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath +
                                "Effect_NormalContinuousAttack" +
                                (BodyDirection.right.x > 0 ? "_Right" : "_Left"), this,
            Vector3.negativeInfinity, Quaternion.identity, effectController =>
            {
                //添加受击后隐藏效果的方法
                AddBeHurtHideEffect(effectController);

                effectController.transform.SetParent(this.transform);
                effectController.transform.position = (Vector2) transform.position;

                effectController.SetHurtValue(
                    25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
                effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                {
                    {2, () => { effectController.OpenClosedCollider(true); }},
                    {10, () => { effectController.OpenClosedCollider(false); }},
                    {17, () => { effectController.OpenClosedCollider(true); }},
                    {27, () => { effectController.OpenClosedCollider(false); }},
                    {52, () => { effectController.OpenClosedCollider(true); }},
                    {60, () => { effectController.OpenClosedCollider(false); }},
                    {94, () => { effectController.OpenClosedCollider(true); }},
                    {104, () => { effectController.OpenClosedCollider(false); }},
                });
            }, false);
    }

    /// <summary>
    /// 在动画事件中创造效果--攻击地面
    /// </summary>
    public void CreateNormalContinuousAttackAttackGroundEffect()
    {
        // Visual only: the ground strike gets no hurt value or collider events, and it uses
        // BodyDirection's rotation instead of a left or right prefab.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath +
                                "Effect_NormalContinuousAttack_AttackGround", this, Vector3.negativeInfinity,
            BodyDirection.rotation, effectController =>
            {
                effectController.transform.SetParent(this.transform);
                effectController.transform.position = (Vector2) transform.position;
            }, false);
    }


    /// <summary>
    /// 践踏震击
    /// </summary>
    private void TrampleShockAttackMethod()
    {
        Debug.Log("践踏震击");
        // Reuses the continuous-combo animation state with a reach of 5.
        MoveToCloseRangeAttack(5, () =>
        {
            CharacterAnimator.CrossFadeInFixedTime(
                "Base Layer.NormalContinuousAttack",
                0.25f);
        });
    }

    /// <summary>
    /// 前跳榴弹轰炸
    /// </summary>
    private void JumpForwardGrenadeBombingAttackMethod()
    {
        Debug.Log("前跳榴弹轰炸");
        // Starts the animation with no MoveToCloseRangeAttack approach. Its landing damage is
        // spawned by CreateJumpForwardGrenadeBombingJumpDownEffect.
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.JumpForwardGrenadeBombing", 0.25f);
    }

    /// <summary>
    /// 在动画事件中创造音效
    /// </summary>
    public void CreateJumpForwardGrenadeBombingSound()
    {
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, this.gameObject,
            soundResourcesPrefabsPath + "JumpForwardGrenadeBombing", audioSource =>
            {
                if (!audioSource)
                {
                    return;
                }

                audioSource.Play();
            }, true);
    }

    /// <summary>
    /// 在动画事件中创造效果
    /// </summary>
    public void CreateJumpForwardGrenadeBombingJumpDownEffect()
    {
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_JumpForwardGrenadeBombing_JumpDown";

        // The landing hit uses the boss's x and the cached ground y, so it sits on the floor
        // wherever the boss's own y is. The ground is queried again only when the cached hit is
        // empty.
        Vector3 position = (Vector2) transform.position;
        if (!groundHitInfo.transform)
        {
            GetGround(out groundHitInfo);
        }

        if (groundHitInfo.transform)
        {
            position.y = groundHitInfo.point.y;
        }

        // The landing hit is not parented, so it stays where it was spawned, with its collider
        // open from key 5 to key 10.
        ToolExpand.CreateEffect(effectPrefabPath, this,
            position, Quaternion.identity, effectController =>
            {
                effectController.SetHurtValue(
                    25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
                effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                {
                    {5, () => { effectController.OpenClosedCollider(true); }},
                    {10, () => { effectController.OpenClosedCollider(false); }},
                });
            }, false);
    }


    /// <summary>
    /// 机枪连射--双方下坠伤害太高暂时禁用
    /// </summary>
    private void MachineGunContinuousFiringAttackMethod()
    {
        Debug.Log("机枪连射");
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.MachineGunContinuousFiring", 0.25f);
    }


    /// <summary>
    /// 扩散榴弹--双方下坠伤害太高暂时禁用
    /// </summary>
    private void GrenadeSpreadAttackMethod()
    {
        Debug.Log("扩散榴弹");
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.GrenadeSpread", 0.25f);
    }

    /// <summary>
    /// 巨剑震击榴弹轰炸
    /// </summary>
    private void SwordShockGrenadeBombingAttackMethod()
    {
        Debug.Log("巨剑震击榴弹轰炸");
        // Starts the sword-shock animation directly. Its hit pattern comes from
        // CreateSwordShockGrenadeBombingEffect.
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.SwordShockGrenadeBombing", 0.25f);
    }

    /// <summary>
    /// 在动画事件中创造音效
    /// </summary>
    public void CreateSwordShockGrenadeBombingSound()
    {
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, this.gameObject,
            soundResourcesPrefabsPath + "SwordShockGrenadeBombing", audioSource =>
            {
                if (!audioSource)
                {
                    return;
                }

                audioSource.Play();
            }, true);
    }

    /// <summary>
    /// 在动画事件中创造效果
    /// </summary>
    public void CreateSwordShockGrenadeBombingEffect()
    {
        // Each hit deals 10 plus 50 × the bonus, which is 20 with a 0.2 bonus. There are four
        // windows, at keys 110–115, 170–175, 230–235 and 290–295, within a 10-second allowed
        // existence time.
        ToolExpand.CreateEffect(
            loadResourcesPrefabsPath +
            "Effect_SwordShockGrenadeBombing" + (BodyDirection.right.x > 0 ? "_Right" : "_Left"), this,
            Vector3.negativeInfinity, Quaternion.identity, effectController =>
            {
                //添加受击后隐藏效果的方法
                AddBeHurtHideEffect(effectController);

                effectController.SetAllowExistTime(10f);

                effectController.transform.SetParent(this.transform);
                effectController.transform.position = (Vector2) transform.position;

                effectController.SetHurtValue(
                    10 + (AtMapIndex - 1) * 10 * CharacterData.AdditionalAttackPowerPercentage);

                effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                {
                    {110, () => { effectController.OpenClosedCollider(true); }},
                    {115, () => { effectController.OpenClosedCollider(false); }},
                    {170, () => { effectController.OpenClosedCollider(true); }},
                    {175, () => { effectController.OpenClosedCollider(false); }},
                    {230, () => { effectController.OpenClosedCollider(true); }},
                    {235, () => { effectController.OpenClosedCollider(false); }},
                    {290, () => { effectController.OpenClosedCollider(true); }},
                    {295, () => { effectController.OpenClosedCollider(false); }},
                });
            }, false);
    }


    /// <summary>
    /// 火力全开
    /// </summary>
    private void GrenadeMachineGunAllFiringAttackMethod()
    {
        Debug.Log("火力全开");

        // Compares the horizontal gap with the size of the selected entry's InsideDistance, which
        // is 10 for this attack. At 10 or closer the _Back variant plays from its start; otherwise
        // the forward variant does.
        if (Mathf.Abs(this.transform.position.x - targetController.transform.position.x) <=
            Mathf.Abs(currentAttackMethodDate.InsideDistance))
        {
            CharacterAnimator.Play("Base Layer.GrenadeMachineGunAllFiring.GrenadeMachineGunAllFiring_Back", 0, 0f);
        }
        else
        {
            CharacterAnimator.Play("Base Layer.GrenadeMachineGunAllFiring.GrenadeMachineGunAllFiring", 0, 0f);
        }
    }

    /// <summary>
    /// 在动画事件中创造效果
    /// </summary>
    public void CreateAllFiringMachineGunEffect()
    {
        // Fires up to 10 bullets, 0.15 seconds apart, and raises the angle by 5 degrees after each
        // one: -45, -40 … 0 if every tick fires. A stun stops the sweep. A tick outside the
        // forward all-firing state, including its _Back variant, fires nothing and leaves the
        // angle unchanged.
        int count = 10;
        float angle = -45;
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "CreateAllFiringMachineGunEffect", 0.15f, count,
            () =>
            {
                if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
                {
                    ToolExpand.TimeExpand.StopCountdownTiming(this, "CreateAllFiringMachineGunEffect");
                    return;
                }

                if (!CharacterAnimator ||
                    !CharacterAnimator.GetCurrentAnimatorStateInfo(0).IsName(
                        "Base Layer.GrenadeMachineGunAllFiring.GrenadeMachineGunAllFiring"))
                {
                    return;
                }

                CreateMachineGunBulletEffect(angle);
                angle += 5;
            });
    }

    /// <summary>
    /// 普通二连击
    /// </summary>
    private void NormalDoubleAttackAttackMethod()
    {
        Debug.Log("普通二连击");
        // Approaches within 10 like the single slash. The two hits come from
        // CreateNormalDoubleAttackEffect, called with index 1 and index 2.
        MoveToCloseRangeAttack(10, () =>
        {
            CharacterAnimator.CrossFadeInFixedTime(
                "Base Layer.NormalDoubleAttack",
                0.25f);
        });
    }

    /// <summary>
    /// 在动画事件中创造音效
    /// </summary>
    public void CreateNormalDoubleAttackSound()
    {
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, this.gameObject,
            soundResourcesPrefabsPath + "NormalDoubleAttack", audioSource =>
            {
                if (!audioSource)
                {
                    return;
                }

                audioSource.Play();
            }, true);
    }

    /// <summary>
    /// 在动画事件中创造效果
    /// </summary>
    public void CreateNormalDoubleAttackEffect(int attackIndex)
    {
        // Index 1 selects the A slash and index 2 the B slash. Any other index leaves the path
        // empty, and the method returns without spawning anything.
        string effectPrefabPath = string.Empty;
        switch (attackIndex)
        {
            case 1:
                effectPrefabPath = loadResourcesPrefabsPath +
                                   "Effect_NormalDoubleAttack_AttackA" +
                                   (BodyDirection.right.x > 0 ? "_Right" : "_Left");
                break;
            case 2:
                effectPrefabPath = loadResourcesPrefabsPath +
                                   "Effect_NormalDoubleAttack_AttackB" +
                                   (BodyDirection.right.x > 0 ? "_Right" : "_Left");
                break;
        }

        if (string.IsNullOrEmpty(effectPrefabPath))
        {
            return;
        }

        ToolExpand.CreateEffect(
            effectPrefabPath, this,
            Vector3.negativeInfinity, Quaternion.identity, effectController =>
            {
                //添加受击后隐藏效果的方法
                AddBeHurtHideEffect(effectController);

                effectController.transform.SetParent(this.transform);
                effectController.transform.position = (Vector2) transform.position;

                effectController.SetHurtValue(
                    25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
                effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                {
                    {2, () => { effectController.OpenClosedCollider(true); }},
                    {10, () => { effectController.OpenClosedCollider(false); }},
                });
            }, false);
    }

    /// <summary>
    /// 跳跃连击
    /// </summary>
    private void JumpContinuousAttackAttackMethod()
    {
        Debug.Log("跳跃连击");
        // Starts the combo animation directly. The rise and the hits are driven by
        // JumpContinuousAttackMove and CreateJumpContinuousAttackEffect.
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.JumpContinuousAttack", 0.25f);
    }

    /// <summary>
    /// 在动画事件中移动自己
    /// </summary>
    public void JumpContinuousAttackMove()
    {
        // A zero-interval, endless timer lifts the boss 3.5 units per tick until it is at least 10
        // units from where it started. Three ticks reach 10.5; the finish callback then snaps the
        // position back to exactly 10 above the start.
        float distance = 10;
        Vector3 originalPosition = transform.position;
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "JumpContinuousAttackMove", 0, -1,
            () =>
            {
                // A stun during the rise stops the timer, turns gravity back on and ends the
                // attack, so the boss falls from wherever it is.
                if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
                {
                    ToolExpand.TimeExpand.StopCountdownTiming(this, "JumpContinuousAttackMove");
                    rb.useGravity = true;
                    AttackEnd();
                    return;
                }

                // Gravity is turned off and vertical speed is zeroed on every tick, so physics
                // does not work against the manual steps.
                rb.useGravity = false;
                rb.velocity = new Vector3(rb.velocity.x, 0);
                transform.position += Vector3.up * 35f *
                                      (1 / 10f);
            }, () =>
            {
                transform.position = originalPosition +
                                     Vector3.up * distance;
            }, null, () =>
            {
                // Uses the full 3D distance from the start point, so any sideways drift during the
                // rise also counts towards the 10.
                return Vector3.Distance(originalPosition,
                    transform.position) >= distance;
            });
    }

    /// <summary>
    /// 在动画事件中创造音效
    /// </summary>
    public void CreateJumpContinuousAttackSound()
    {
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, this.gameObject,
            soundResourcesPrefabsPath + "JumpContinuousAttack", audioSource =>
            {
                if (!audioSource)
                {
                    return;
                }

                audioSource.Play();
            }, true);
    }

    /// <summary>
    /// 在动画事件中创造效果
    /// </summary>
    public void CreateJumpContinuousAttackEffect(int attackIndex)
    {
        // Index 1 selects the A hit and index 2 the B hit. Any other index spawns nothing.
        string effectPrefabPath = string.Empty;
        switch (attackIndex)
        {
            case 1:
                effectPrefabPath = loadResourcesPrefabsPath +
                                   "Effect_JumpContinuousAttack_AttackA" +
                                   (BodyDirection.right.x > 0 ? "_Right" : "_Left");
                break;
            case 2:
                effectPrefabPath = loadResourcesPrefabsPath +
                                   "Effect_JumpContinuousAttack_AttackB" +
                                   (BodyDirection.right.x > 0 ? "_Right" : "_Left");
                break;
        }

        if (string.IsNullOrEmpty(effectPrefabPath))
        {
            return;
        }

        ToolExpand.CreateEffect(
            effectPrefabPath, this,
            Vector3.negativeInfinity, Quaternion.identity, effectController =>
            {
                //添加受击后隐藏效果的方法
                AddBeHurtHideEffect(effectController);

                effectController.transform.SetParent(this.transform);
                effectController.transform.position = (Vector2) transform.position;

                effectController.SetHurtValue(
                    25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
                effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                {
                    {2, () => { effectController.OpenClosedCollider(true); }},
                    {10, () => { effectController.OpenClosedCollider(false); }},
                });
            }, false);
    }

    /// <summary>
    /// 在动画事件中创造效果--榴弹
    /// </summary>
    public void CreateGrenadeEffect(float addForceX)
    {
        // Without the grenade muzzle, neither the flash nor the grenade is created.
        if (!grenadeCreatePoint)
        {
            return;
        }

        string effectPrefabPath = loadResourcesPrefabsPath +
                                  "Effect_GrenadeFire";

        ToolExpand.CreateEffect(effectPrefabPath, this,
            Vector3.negativeInfinity, Quaternion.identity, effectController =>
            {
                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效,
                    effectController.gameObject,
                    soundResourcesPrefabsPath + "GrenadeFire", audioSource =>
                    {
                        if (!audioSource)
                        {
                            return;
                        }

                        audioSource.Play();
                    }, true);

                // The flash is parented to the muzzle with zero local offset and rotation, so it
                // moves with the barrel.
                effectController.transform.SetParent(this.grenadeCreatePoint);
                effectController.transform.localPosition = Vector3.zero;
                effectController.transform.localRotation = Quaternion.identity;
            }, false);

        // Horizontal push follows the facing direction, and upward push equals the size of
        // addForceX. Both are scaled by a random 1 to 1.15. For example, addForceX 20 while facing
        // left with a 1.1 roll gives (-22, 22).
        Vector3 addForce = new Vector3(addForceX * BodyDirection.right.x, Mathf.Abs(addForceX)) *
                           Random.Range(1f, 1.15f);

        effectPrefabPath = loadResourcesPrefabsPath +
                           "Effect_Grenade";

        // Spawned at the muzzle's x and y with z set to 0, unparented, so the grenade flies
        // freely.
        Vector3 createPosition = (Vector2) grenadeCreatePoint.position;
        ToolExpand.CreateEffect(effectPrefabPath, this,
            createPosition, Quaternion.identity,
            ec_Grenade =>
            {
                ec_Grenade.SetHurtValue(
                    25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
                ec_Grenade.OpenClosedCollider(true);
                ec_Grenade.AddForce(addForce);
                // Every update turns the grenade about z to the angle of its velocity, so it
                // points along its arc.
                ec_Grenade.SetUpdateCallBack(() =>
                {
                    float angle = ToolExpand.ClampAngle(ec_Grenade.rb.velocity, Vector3.right, Vector3.forward, -360,
                        360, false);
                    ec_Grenade.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                });
                // Only Ground-tagged colliders detonate the grenade. The explosion is placed at
                // the grenade's x, on the top of the ground collider's bounds.
                ec_Grenade.AddOnTriggerEnterCallBack("Enter_Ground",
                    other =>
                    {
                        if (other.transform.CompareTag("Ground"))
                        {
                            // Reassigning these captured locals has no effect on the spawns above,
                            // which already used them.
                            effectPrefabPath = loadResourcesPrefabsPath +
                                               "Effect_GrenadeExplosion";
                            createPosition = new Vector3(ec_Grenade.transform.position.x, other.bounds.max.y);
                            ToolExpand.CreateEffect(effectPrefabPath, this,
                                createPosition, Quaternion.identity,
                                ec_GrenadeExplosion =>
                                {
                                    BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效,
                                        ec_GrenadeExplosion.gameObject,
                                        soundResourcesPrefabsPath + "GrenadeExplosion", audioSource =>
                                        {
                                            if (!audioSource)
                                            {
                                                return;
                                            }

                                            audioSource.Play();
                                        }, true);

                                    // The explosion deals the 25-point formula and is open from
                                    // key 10 to key 20.
                                    ec_GrenadeExplosion.SetHurtValue(
                                        25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
                                    ec_GrenadeExplosion.SetEventActionDictionary(new Dictionary<int, UnityAction>
                                    {
                                        {
                                            10, () =>
                                            {
                                                ec_GrenadeExplosion.OpenClosedCollider(true);
                                            }
                                        },
                                        {
                                            20, () =>
                                            {
                                                ec_GrenadeExplosion.OpenClosedCollider(false);
                                            }
                                        },
                                    });
                                }, false, false);
                            // The grenade's own collider is closed so it stops registering hits
                            // after it explodes. It is not pushed back to the pool here, unlike
                            // the bullets.
                            ec_Grenade.OpenClosedCollider(false);
                        }
                    });
            }, false, false);
    }

    /// <summary>
    /// 在动画事件中创造效果--机枪子弹
    /// </summary>
    /// <param name="angle"></param>
    public void CreateMachineGunBulletEffect(float angle)
    {
        // Without the machine-gun muzzle, neither the flash nor the bullet is created.
        if (!machineGunPoint)
        {
            return;
        }

        string effectPrefabPath = loadResourcesPrefabsPath +
                                  "Effect_MachineGunFire";

        ToolExpand.CreateEffect(effectPrefabPath, this,
            Vector3.negativeInfinity, Quaternion.identity, effectController =>
            {
                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效,
                    effectController.gameObject,
                    soundResourcesPrefabsPath + "MachineGunFire", audioSource =>
                    {
                        if (!audioSource)
                        {
                            return;
                        }

                        audioSource.Play();
                    }, true);

                effectController.transform.SetParent(machineGunPoint);
                effectController.transform.localPosition = Vector3.zero;
                effectController.transform.localRotation = Quaternion.identity;
            }, false);

        effectPrefabPath = loadResourcesPrefabsPath +
                           "Effect_MachineGunBullet";

        Vector3 createPosition = (Vector2) machineGunPoint.position;
        // Aim is the body rotation followed by a tilt of angle degrees about z. For a right-facing
        // body with no extra rotation, -45 points 45 degrees below horizontal.
        Quaternion quaternion = BodyDirection.rotation * Quaternion.AngleAxis(angle, Vector3.forward);
        ToolExpand.CreateEffect(effectPrefabPath, this,
            createPosition,
            quaternion,
            ec_MachineGunBullet =>
            {
                ec_MachineGunBullet.SetHurtValue(
                    20 + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);
                ec_MachineGunBullet.SetIsTriggerDisappear(true);
                ec_MachineGunBullet.OpenClosedCollider(true);
                // Speed comes from a single push of 50 along the bullet's local right, which is
                // its aimed direction. SetIsTriggerDisappear(true) is set before the collider
                // opens.
                ec_MachineGunBullet.AddForce(ec_MachineGunBullet.transform.right * 50);
                ec_MachineGunBullet.AddOnTriggerEnterCallBack("Enter_Ground",
                    other =>
                    {
                        if (other.transform.CompareTag("Ground"))
                        {
                            effectPrefabPath = loadResourcesPrefabsPath +
                                               "Effect_MachineGunBullet_Hit";
                            createPosition = new Vector3(ec_MachineGunBullet.transform.position.x, other.bounds.max.y);
                            ToolExpand.CreateEffect(effectPrefabPath, this,
                                createPosition, Quaternion.identity,
                                ec_Hit =>
                                {
                                    BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效,
                                        ec_Hit.gameObject,
                                        soundResourcesPrefabsPath + "MachineGunBullet_Hit", audioSource =>
                                        {
                                            if (!audioSource)
                                            {
                                                return;
                                            }

                                            audioSource.Play();
                                        }, true);
                                }, false, false);
                            // On hitting Ground, the bullet spawns its hit effect at the ground's
                            // top edge and is then pushed back to the pool.
                            ec_MachineGunBullet.PushPool();
                        }
                    });
            }, false, false);
    }

    /// <summary>
    /// 在动画事件中创建效果--掉落效果
    /// </summary>
    public void CreateJumpDownEffect()
    {
        // Visual only. It uses the same ground-snapping as the jump-forward landing but has no
        // hurt value.
        string effectPrefabPath = loadResourcesPrefabsPath +
                                  "Effect_JumpDown";

        Vector3 position = (Vector2) transform.position;
        if (!groundHitInfo.transform)
        {
            GetGround(out groundHitInfo);
        }

        if (groundHitInfo.transform)
        {
            position.y = groundHitInfo.point.y;
        }

        ToolExpand.CreateEffect(effectPrefabPath, this,
            position, Quaternion.identity, null, false);
    }

    /// <summary>
    /// 无人机护盾---Boss随机被护盾攻击
    /// </summary>
    private void DroneShield()
    {
        // No drones are created once the boss is in the death animation state.
        if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.死亡))
        {
            return;
        }

        //无人机资源路径
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_Drone";
        // Two drones are created. The term (2 * index - 1) is -1 for index 0 and +1 for index 1,
        // and it mirrors every spawn offset, escort slot and patrol direction below.
        int count = 2;

        void DroneManage(EffectController ec_Drone, int index)
        {
            //设置无人机无限存在
            ec_Drone.SetAllowExistTime(-1);

            // If the drone prefab has no child named FirePoint, the drone still flies but never
            // fires.
            Transform firePoint = ToolExpand.FindTransformByName(ec_Drone.transform, "FirePoint");

            float intervalTime = 1f;
            // The shot timer starts at -3. In the two-thirds phase, the first laser therefore
            // waits for 4 seconds of scaled time, from -3 up to the 1-second interval. The
            // one-third phase resets the timer to 0 while the drone flies to its point.
            float countdownTime = -3;

            bool isArrivePoint = false;

            // Stops any existing DroneShield timer on this drone before starting a new one, so the
            // per-tick checks are never doubled.
            ToolExpand.TimeExpand.StopCountdownTiming(ec_Drone,
                "DroneShield");
            // An endless zero-interval timer checks HP on every tick and installs the matching
            // update callback. Above two thirds of MaxHP none is installed, so a new drone has no
            // movement or firing logic; at or below two thirds it escorts the boss; at or below
            // one third it patrols. With MaxHP 2700 these thresholds are 1800 and 900.
            ToolExpand.TimeExpand.StartCountdownTiming(ec_Drone,
                this,
                "DroneShield", 0, -1, () =>
                {
                    if (CharacterData.HP <= CharacterData.MaxHP / 3f)
                    {
                        ec_Drone.SetUpdateCallBack(() =>
                        {
                            // Both flight patterns depend on the camera's limit range and do
                            // nothing while it is null.
                            if (BaseSingleManage<CameraManage>.Instance.LimitRangePosition == null)
                            {
                                return;
                            }

                            // Until it arrives, the drone heads for the middle of the limit range
                            // at camera height, or 17.5 above the cached ground when one exists.
                            // The shot timer is held at 0 while it travels.
                            if (!isArrivePoint)
                            {
                                countdownTime = 0;

                                Vector3 point =
                                    new Vector3(
                                        (BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeLeft.x +
                                         BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeRight.x) / 2f,
                                        BaseSingleManage<CameraManage>.Instance.CameraTransform.position.y);

                                if (groundHitInfo.transform)
                                {
                                    point.y = groundHitInfo.point.y + 17.5f;
                                }

                                Vector3 dir = (point - ec_Drone.transform.position).normalized;
                                float distance =
                                    Vector3.Distance(ec_Drone.transform.position, point);
                                // Speed grows with the remaining distance. At 30 units it is 10 ×
                                // 4 = 40; at 5 units it is 15.
                                ec_Drone.rb.velocity = dir * 10 * (1 + (distance / 10));

                                // The dot product is positive whenever the drone has a direction
                                // to move in. It drops to 0 only when the drone is already on the
                                // point, which the arrival test also accepts.
                                float dot = Vector3.Dot(ec_Drone.rb.velocity, dir);
                                if (ec_Drone.transform.position == point || distance <= 1 || dot <= 0)
                                {
                                    isArrivePoint = true;
                                    ec_Drone.rb.velocity = Vector3.zero;
                                    ec_Drone.transform.position = point;
                                    // On arrival the two drones split. Index 0 gets -15 along the
                                    // left vector and moves right; index 1 moves left at 15.
                                    ec_Drone.rb.velocity = Vector2.left * (2 * index - 1) * 15;
                                }

                                return;
                            }

                            // The patrol reverses 5 units inside either edge of the limit range.
                            // Between the edges the drone keeps its last velocity.
                            if (ec_Drone.transform.position.x <=
                                BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeLeft.x + 5)
                            {
                                ec_Drone.rb.velocity = Vector3.right * 15;
                            }
                            else if (ec_Drone.transform.position.x >=
                                     BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeRight.x - 5)
                            {
                                ec_Drone.rb.velocity = Vector3.left * 15;
                            }

                            // The shot timer advances with Time.deltaTime scaled by
                            // objectTimeScale, so slowing the boss's time also slows the drones'
                            // fire rate.
                            countdownTime +=
                                Time.deltaTime * objectTimeScale;
                            // Fires only while the boss has a target. Each shot spawns a muzzle
                            // effect and then a laser along the fire point's current rotation, and
                            // resets the timer to 0.
                            if (targetController
                                && firePoint != null
                                && countdownTime >= intervalTime)
                            {
                                countdownTime = 0;

                                Quaternion quaternion = firePoint.rotation;

                                effectPrefabPath =
                                    $"{loadResourcesPrefabsPath}Effect_Drone_LaserStart";
                                ToolExpand.CreateEffect(effectPrefabPath, this,
                                    firePoint.position, quaternion, null, false);

                                effectPrefabPath =
                                    $"{loadResourcesPrefabsPath}Effect_Drone_LaserBullet";
                                ToolExpand.CreateEffect(effectPrefabPath, this,
                                    (Vector2) firePoint.position,
                                    quaternion,
                                    ec_LaserBullet =>
                                    {
                                        ec_LaserBullet.SetIsTriggerDisappear(true);
                                        // The laser deals 20 plus 100 × the bonus, for example 40
                                        // with a 0.2 bonus.
                                        ec_LaserBullet.SetHurtValue(
                                            20 + (AtMapIndex - 1) * 20 *
                                            CharacterData.AdditionalAttackPowerPercentage);
                                        ec_LaserBullet.OpenClosedCollider(true, true, Vector3.negativeInfinity, 0.1f,
                                            new Vector3(10, 10));
                                        // The laser gets one push of 15 along its own right, which
                                        // is the fire point's aimed direction.
                                        ec_LaserBullet.AddForce(15 * ec_LaserBullet.transform.right);
                                        ec_LaserBullet.AddOnTriggerEnterCallBack(
                                            "Enter_Wall_Ground_ThroughGround_GroundSlope", other =>
                                            {
                                                // A laser that touches Ground, ThroughGround or Wall
                                                // tags stops, leaves a collision effect at its
                                                // position and is pushed back to the pool.
                                                if (other.transform.tag == "Ground" ||
                                                    other.transform.tag ==
                                                    "ThroughGround" ||
                                                    other.transform.tag == "Wall")
                                                {
                                                    ec_LaserBullet.rb.velocity = Vector3.zero;

                                                    effectPrefabPath =
                                                        $"{loadResourcesPrefabsPath}Effect_Drone_LaserCollision";
                                                    ToolExpand.CreateEffect(effectPrefabPath, this,
                                                        ec_LaserBullet.transform.position,
                                                        Quaternion.identity, null, false);
                                                    ec_LaserBullet.PushPool();
                                                }
                                            });
                                    }, false);
                            }
                        });
                    }
                    else if (CharacterData.HP <= CharacterData.MaxHP * 2f / 3f)
                    {
                        ec_Drone.SetUpdateCallBack(() =>
                        {
                            if (BaseSingleManage<CameraManage>.Instance.LimitRangePosition == null)
                            {
                                return;
                            }

                            // Escort slot: 12.5 units to the boss's left for index 0 and to its
                            // right for index 1, 10 units up, with z set to 0.
                            Vector3 point = (Vector2) (BodyDirection.position +
                                                       Vector3.right * 12.5f * (2 * index - 1) +
                                                       Vector3.up * 10);
                            // The slot is kept 5 units inside the limit range, so a boss standing
                            // near an edge does not pull a drone off screen.
                            point.x = Mathf.Clamp(point.x,
                                BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeLeft.x + 5,
                                BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeRight.x - 5);

                            Vector3 dir = (point - ec_Drone.transform.position)
                                .normalized;
                            float distance =
                                Vector3.Distance(ec_Drone.transform.position, point);
                            // The dot product compares the current velocity with the direction to
                            // the slot. A drone that overshoots (dot below 0) is stopped, and the
                            // next frame re-evaluates it from rest.
                            float dot = Vector3.Dot(ec_Drone.rb.velocity, dir);
                            if (ec_Drone.transform.position != point && dot >= 0)
                            {
                                // A drone that is at rest within 5 units of its slot stays at
                                // rest, so it does not jitter while the boss makes small moves.
                                // Outside that case it chases at the same distance-scaled speed as
                                // the patrol flight.
                                if (distance <= 5 && ec_Drone.rb.velocity == Vector3.zero)
                                {
                                    ec_Drone.rb.velocity = Vector3.zero;
                                }
                                else
                                {
                                    ec_Drone.rb.velocity = dir * 10 * (1 + (distance / 10));
                                }
                            }
                            else
                            {
                                ec_Drone.rb.velocity = Vector3.zero;
                            }

                            countdownTime +=
                                Time.deltaTime * objectTimeScale;
                            if (targetController
                                && firePoint != null
                                && countdownTime >= intervalTime)
                            {
                                countdownTime = 0;

                                Quaternion quaternion = firePoint.rotation;

                                effectPrefabPath =
                                    $"{loadResourcesPrefabsPath}Effect_Drone_LaserStart";
                                ToolExpand.CreateEffect(effectPrefabPath, this,
                                    firePoint.position, quaternion, null, false);

                                effectPrefabPath =
                                    $"{loadResourcesPrefabsPath}Effect_Drone_LaserBullet";
                                ToolExpand.CreateEffect(effectPrefabPath, this,
                                    (Vector2) firePoint.position,
                                    quaternion,
                                    ec_LaserBullet =>
                                    {
                                        ec_LaserBullet.SetIsTriggerDisappear(true);
                                        ec_LaserBullet.SetHurtValue(
                                            20 + (AtMapIndex - 1) * 20 *
                                            CharacterData.AdditionalAttackPowerPercentage);
                                        ec_LaserBullet.OpenClosedCollider(true, true, Vector3.negativeInfinity, 0.1f,
                                            new Vector3(10, 10));
                                        ec_LaserBullet.AddForce(15 * ec_LaserBullet.transform.right);
                                        ec_LaserBullet.AddOnTriggerEnterCallBack(
                                            "Enter_Wall_Ground_ThroughGround_GroundSlope", other =>
                                            {
                                                if (other.transform.tag == "Ground" ||
                                                    other.transform.tag ==
                                                    "ThroughGround" ||
                                                    other.transform.tag == "Wall")
                                                {
                                                    ec_LaserBullet.rb.velocity = Vector3.zero;

                                                    effectPrefabPath =
                                                        $"{loadResourcesPrefabsPath}Effect_Drone_LaserCollision";
                                                    ToolExpand.CreateEffect(effectPrefabPath, this,
                                                        ec_LaserBullet.transform.position,
                                                        Quaternion.identity, null, false);
                                                    ec_LaserBullet.PushPool();
                                                }
                                            });
                                    }, false);
                            }
                        });
                    }
                }, null, null, null);

            //死亡后取消无人机状态
            ec_Drone.SetStopCallBack(() =>
            {
                // Stopping the drone effect also stops its DroneShield timer, so no HP checks keep
                // running for a drone that is gone.
                ToolExpand.TimeExpand.StopCountdownTiming(ec_Drone, "DroneShield");
            });
        }

        for (int index = 0; index < count; index++)
        {
            // A separate copy of the loop index is captured so each drone's callback keeps its own
            // index.
            int droneIndex = index;
            // Index 0 spawns 50 units left of the boss and index 1 50 units right, both 100 units
            // above.
            Vector3 position = new Vector3(transform.position.x + (2 * index - 1) * 50,
                transform.position.y + 100);
            ToolExpand.CreateEffect(effectPrefabPath, this, position,
                Quaternion.identity,
                ec_Drone => DroneManage(ec_Drone, droneIndex), false);
        }
    }

    /// <summary>
    /// 掉落赏金
    /// </summary>
    protected override void CreateBounty()
    {
        // Runs the base bounty logic first, then adds this boss's page text to the book pages.
        base.CreateBounty();
        string pageString =
            " <b><size=58>EV强化药剂补给箱</size></b>\n由EV公司生产的强化药剂，其希望通过投放EV强化药剂拯救那些被陨石病毒所折磨的人，不过计划以失败告终。不过强化药剂确实能起到强化体能的作用。";
        //将赏金数据录入赏金库
        if (BaseSingleManage<GameManage>.IsExistInstance)
        {
            // The page is added only when a game manager instance exists and its list is not null.
            // The Contains check means defeating the boss again does not add a duplicate page.
            if (BaseSingleManage<GameManage>.Instance.BookPageList != null &&
                !BaseSingleManage<GameManage>.Instance.BookPageList.Contains(pageString))
            {
                BaseSingleManage<GameManage>.Instance.BookPageList.Add(pageString);
            }
        }
    }
}
