/*
 * Runs an ice-field boss enemy: it configures its stats and resource paths, registers eleven
 * attacks, and each time an attack timer fires it picks one at random and crossfades the animator
 * into that attack's state. InitCharacterController sets every field the other methods read: the
 * path prefixes, the three bone transforms, CharacterData, groundHitInfo and the attackMethods
 * list. Fighting checks the target and switches to stage 2 at half HP, then rerolls the random
 * pick against distance and repetition rules before invoking it. The public Create* methods spawn
 * pooled effects, sounds and projectiles whose damage is base + (AtMapIndex - 1) * base *
 * AdditionalAttackPowerPercentage. The forward-stab attack chains disappear, stab and air-archery
 * steps through effect stop callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

// 感染体冰龙骑士控制器
public class Enemy_IceFieldBoss_IceDragonRiderController : EnemyBossController
{
    // 箭点
    private Transform archeryArrowPoint;
    // 箭点
    private Transform arrowPoint;
    // 嘴点
    private Transform mouthPoint;

    // 角色初始化
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        // 资源地址
        ResourcePrefabPath = "Prefabs/RandomMap/BossScene_IceField_IceDragonRider/BossPrefab/IceField_Boss_IceDragonRider";
        // Effect prefab names are appended straight onto this prefix, so it has to keep its
        // trailing slash.
        loadResourcesPrefabsPath = "Prefabs/Enemy/IceField/Boss_IceDragonRider/";
        // Every sound key is built as this prefix plus a clip name such as "NormalAttack".
        soundResourcesPrefabsPath = "Enemy/IceField/Boss_IceDragonRider/";
        // 出生武器攻击手
        fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.左手;
        // 获取箭点与嘴点
        archeryArrowPoint = ToolExpand.FindTransformByName(transform, "ArcheryArrowPoint");
        // The three bones are looked up once, here. mouthPoint and archeryArrowPoint are checked
        // before use in the whirlwind and bow effects, and arrowPoint is checked before the
        // air-archery volley.
        arrowPoint = ToolExpand.FindTransformByName(transform, "ArrowPoint");
        mouthPoint = ToolExpand.FindTransformByName(transform, "MouthPoint");
        // 敌人名称
        EnemyName = "感染体冰龙骑士";
        // 追击移动速度
        FightingMoveSpeed = Speed;
        // 攻击间隔时间
        AttackIntervalTime = Random.Range(0f, 0.5f);
        // 靠近攻击距离
        CloseAttackDistance = 10f;
        // 地图索引
        AtMapIndex = 5;
        // 击败后跳转场景
        nextGameScene = GameSceneEnum.赛博;
        // 解锁穿戴道具资源地址
        unlockWearItemResourcePath = "Prefabs/Item/WeaponItem/IcefieldLance/Item_SceneIcon_IcefieldLance";
        // 角色数据
        float initialCharacterHP = 1800f;
        // Built before the base initialiser runs. With AtMapIndex 5, MaxHP is 1800 + 4 * 1800 * r
        // = 1800 + 7200r, so a roll of r = 0.1 gives 2520. HP and Toughness are then filled to
        // these maxima.
        CharacterData = new CharacterDataClass()
        {
            // 血量最大值
            MaxHP = initialCharacterHP + (AtMapIndex - 1) * initialCharacterHP * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
            // 力量
            AttackPower = 10f,
            // 力量加成倍率
            AdditionalAttackPowerPercentage = Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
            // 暴率
            CritProbability = 50,
            // 格挡值
            MaxToughness = 400,
            // 恢复时间
            RestoreToughnessTime = 20f,
            // 每次恢复的值
            RestoreToughnessValue = 50f,
            // 摔倒等级
            BeHurtLevel = 4,
        };
        // 初始血量
        CharacterData.HP = CharacterData.MaxHP;
        // 格挡
        CharacterData.Toughness = CharacterData.MaxToughness;
        // 是否随机身体朝向
        isRandomBodyDirection = false;
        // 继承角色控制器
        base.InitCharacterController(characterSaveFileData);

        // 离地高度
        GetGround(out groundHitInfo, Vector3.zero, Vector3.zero, 100f);
        // 默认攻击时间
        defaultAttackTime = Mathf.Max(0f, AttackIntervalTime - 0.5f);

        // 攻击方式
        attackMethods = new WeaponAttackMethod();
        // 原地甩尾
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = FlickTheTailInSituAttackMethod,
            InsideDistance = CloseAttackDistance,
        });
        // 普通攻击
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = NormalAttackAttackMethod,
            InsideDistance = CloseAttackDistance,
        });
        // 旋风弹
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = WhirlwindBulletAttackMethod,
        });
        // 怒吼落冰
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = RoarFallingIceAttackMethod,
            OutsideDistance = CloseAttackDistance,
        });
        // 后跳旋风弹
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = BackJumpIceWhirlwindAttackMethod,
            InsideDistance = -5f,
        });
        // 前跳扑
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = ForwardJumpAttackAttackMethod,
            InsideDistance = CloseAttackDistance * 3f,
        });
        // 空中吐息攻击
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = AirBreathAttackAttackMethod,
            InsideDistance = CloseAttackDistance,
            ReadyAttackCDTime = 15f,
        });
        // 骑士抛物线散射箭
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = RiderParabolaScatterArcheryAttackMethod,
            OutsideDistance = CloseAttackDistance,
        });
        // 骑士二连水平射箭
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = RiderDoubleHorizontalArcheryAttackMethod,
            OutsideDistance = CloseAttackDistance,
        });
        // 骑士二连水平散射箭
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = RiderDoubleHorizontalScatterArcheryAttackMethod,
            OutsideDistance = CloseAttackDistance,
        });
        // 前突刺空中射箭
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = ForwardStabAirArcheryAttackMethod,
            ReadyAttackCDTime = 15f,
        });
    }

    // 攻击中
    protected override void Fighting()
    {
        // 判断是否存在目标
        if (!targetController || !AllowAction)
        {
            // With no target, or while the character may not act, nothing is faced or scheduled
            // this call.
            return;
        }

        // 判断是否已经死亡
        if (targetController.IsDeath)
        {
            // A dead target is dropped so later calls return early at the first check until a new
            // target is set.
            targetController = null;
            // The argument is false here.
            ResetToIdle(false);
            return;
        }
        // 与目标朝向
        if (isAllowChangeDirection)
        {
            // Casting both positions to Vector2 drops z, so facing depends only on the x/y offset
            // to the target.
            FaceToTarget(((Vector2)targetController.transform.position - (Vector2)transform.position), isAttacking, true);
        }

        // 当前阶段小于等于1，并且血量小于等于百分之50
        if (stage <= 1 && CharacterData.HP <= CharacterData.MaxHP * 0.5f)
        {
            // 提升攻击速度
            AttackIntervalTime = Random.Range(0f, 0.3f);
            // 初始攻击间隔时间
            initialAttackIntervalTime = AttackIntervalTime;
            // 更改状态
            stage = 2;
        }

        // 是否在攻击中
        if (isAttacking)
        {
            // The stage-2 check above still runs while an attack plays, so the faster interval
            // applies to the next pick. Returning here keeps a second timer from being scheduled
            // mid-attack.
            return;
        }
        // 空于null
        if (attackMethods == null || attackMethods.AttackMethodDateList.Count <= 0)
        {
            // An empty or missing attack list leaves nothing to pick.
            return;
        }
        // 计时器执行
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "Attack", AttackIntervalTime, 0,
            () =>
            {
                // 判断状态是否可行动
                if (!AllowAction)
                {
                    // AllowAction can change between scheduling and firing, so it is checked again
                    // when the timer fires.
                    return;
                }
                // 随机攻击方式
                WeaponAttackMethodDate currentAM = RandomWeaponAttackMethod(attackMethods);
                // Reroll budget. The counter is decremented before it is tested, so at most 24
                // rerolls happen. On the 25th pass the loop breaks and uses whatever attack was
                // last drawn, even if that attack breaks a rule.
                int currentCount = 25;
                // Only attacks with a distance limit, or attacks that would repeat the previous
                // one, need checking. An attack with zero inside and outside distance that differs
                // from the last one skips the loop.
                while (
                    currentAM.InsideDistance != 0f || currentAM.OutsideDistance != 0f ||
                    (lastAttackMethodDate != null &&
                    (lastAttackMethodDate.Equals(currentAM) ||
                    (lastAttackMethodDate.IsNotAllowContinuous && currentAM.IsNotAllowContinuous))))
                {
                    // Every pass through the loop spends one unit of the budget, whichever rule
                    // caused the reroll.
                    currentCount--;
                    if (currentCount <= 0) break;
                    // Repetition is rejected first. The same entry twice in a row, or two entries
                    // both flagged IsNotAllowContinuous, forces a fresh draw before any distance
                    // test.
                    if (lastAttackMethodDate != null)
                    {
                        // Equals compares against the stored lastAttackMethodDate.
                        if (lastAttackMethodDate.Equals(currentAM) ||
                            lastAttackMethodDate.IsNotAllowContinuous && currentAM.IsNotAllowContinuous)
                        {
                            // Rerolling and continuing sends the new draw back through the whole
                            // loop condition.
                            currentAM = RandomWeaponAttackMethod(attackMethods);
                            continue;
                        }
                    }
                    // Only horizontal distance counts. A target 12 units to the side and 8 above
                    // is treated as 12 away.
                    float currentDis = Mathf.Abs(transform.position.x - targetController.transform.position.x);
                    // 内距离
                    if (currentAM.InsideDistance < 0f)
                    {
                        // A negative InsideDistance marks the back jump. A ray of length
                        // |InsideDistance| (5 units) is cast behind the body on SceneObjectLayer,
                        // and a Wall hit means there is no room to leap back, so the attack is
                        // redrawn.
                        if (Physics.Raycast(new Ray(BodyDirection.position, -BodyDirection.right), out RaycastHit insideHit,
                            Mathf.Abs(currentAM.InsideDistance), LayerMask.GetMask("SceneObjectLayer")) &&
                            insideHit.transform.CompareTag("Wall"))
                        {
                            // Wall behind the boss: a different attack is drawn.
                            currentAM = RandomWeaponAttackMethod(attackMethods);
                            continue;
                        }
                        else
                        {
                            // With room behind, the back jump still needs the target within
                            // CloseAttackDistance (10).
                            if (currentDis > CloseAttackDistance)
                            {
                                // Target farther than 10 units: the back jump is rejected.
                                currentAM = RandomWeaponAttackMethod(attackMethods);
                                continue;
                            }
                        }
                    }
                    else if (currentAM.InsideDistance > 0f)
                    {
                        // A positive InsideDistance is a maximum reach. Flick and normal attack
                        // need the target within 10, the forward leap within 30, and the air
                        // breath within 10.
                        if (currentDis > currentAM.InsideDistance)
                        {
                            // Out of reach: a new attack is drawn.
                            currentAM = RandomWeaponAttackMethod(attackMethods);
                            continue;
                        }
                    }

                    // 外距离
                    if (currentAM.OutsideDistance > 0f)
                    {
                        // OutsideDistance is a minimum gap. The roar and the three rider archery
                        // attacks need at least 10 units, so with a target 12 away they pass while
                        // the tail flick is rejected.
                        if (currentDis < currentAM.OutsideDistance)
                        {
                            // Too close for a ranged attack: a new attack is drawn.
                            currentAM = RandomWeaponAttackMethod(attackMethods);
                            continue;
                        }
                    }
                    // Every rule for the current draw holds, so it is kept.
                    break; // 退出 while 循环
                }

                // 执行随机的攻击方式
                currentAttackMethodDate = currentAM;
                // Stored so the next pick can reject an immediate repeat.
                lastAttackMethodDate = currentAttackMethodDate;

                if (currentAttackMethodDate == null)
                {
                    return;
                }

                // 改变状态
                isAttacking = true;
                // isAttacking stays true until it is cleared outside this method, and that is what
                // stops Fighting from scheduling another pick at the isAttacking check. Facing is
                // frozen for the duration.
                isAllowChangeDirection = false;
                // Clears noForceDirection as part of the attack start.
                noForceDirection = 0f;

                // 执行攻击
                allowBreakAnimation = false;
                // From now on the timer's last argument is 0. The next interval is then
                // initialAttackIntervalTime jittered by up to half of itself either way, so 0.2
                // gives a value between 0.1 and 0.3.
                defaultAttackTime = 0f;
                // 下次攻击时间
                AttackIntervalTime = initialAttackIntervalTime + Random.Range(
                    -(initialAttackIntervalTime / 2), (initialAttackIntervalTime / 2));
                // Each registered action only crossfades the animator into its state. The spawning
                // happens later, in the public Create* methods.
                currentAttackMethodDate.AttackMethodAction?.Invoke();
            },
            null,
            () =>
            {
                // This delegate, passed to the timer, reports whether the boss can really act. It
                // is false while AllowAction is off, during the hurt or death animation, or while
                // stunned.
                bool isActuallyAllowAction = AllowAction &&
                !CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.受伤, CharacterAnimationStatusEnum.死亡) &&
                !IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩);
                return isActuallyAllowAction;
            },
            null, null,
            defaultAttackTime);
    }

    // 改变武器手
    protected override void ChangeWeaponHand()
    {
        // 继承改变武器手
        base.ChangeWeaponHand();

        // 跑步动画
        float currentFightingStatus = CharacterAnimator.GetFloat("FightingStatus");
        // 当前动画状态信息
        int hash = CharacterAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;
        // 当前动画播放进度
        float normalizedTime = CharacterAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        // 重置动画组件
        CharacterAnimator.Rebind();
        // 设置朝向
        CharacterAnimator.SetFloat("Direction", Mathf.RoundToInt(BodyDirection.right.x));
        // Rebind resets animator parameters, so FightingStatus is restored from the value saved
        // before the reset. Direction is set from BodyDirection.right.x rounded to -1 or 1.
        CharacterAnimator.SetFloat("FightingStatus", currentFightingStatus);
        // Resumes the state that was playing at its saved normalized time, so the hand change does
        // not restart the clip.
        CharacterAnimator.Play(hash, 0, normalizedTime);
    }

    // 创建出场震动
    public void CreateDebutCameraShake()
    {
        // Shakes the camera for 3 seconds with a 7.5 x 7.5 amplitude.
        CameraManage.Instance.Shake(3f, new Vector3(7.5f, 7.5f));
    }

    // 原地甩尾
    private void FlickTheTailInSituAttackMethod()
    {
        // The attack entry points all log their name and crossfade over 0.25 seconds on layer 0.
        Debug.Log("原地甩尾");
        // The state path must match the animator controller exactly, or the crossfade has nothing
        // to play.
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.FlickTheTailInSitu", 0.25f, 0);
    }
    // 创建原地甩尾音效
    public void CreateFlickTheTailInSituSound()
    {
        // The sound is attached to the boss itself. The callback ignores a missing source and
        // otherwise just plays it.
        SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "FlickTheTailInSitu",
            (audioSource) =>
            {
                if (!audioSource)
                {
                    return;
                }

                audioSource.Play();
            }, true);
    }
    // 创建原地甩尾特效
    public void CreateFlickTheTailInSituEffect()
    {
        // The prefab variant is chosen by facing: a positive right.x loads "_Right", otherwise
        // "_Left". The negativeInfinity position is overwritten in the callback.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_FlickTheTailInSitu" + (BodyDirection.right.x > 0f ? "_Right" : "_Left"),
            this, Vector3.negativeInfinity, Quaternion.identity,
            (ec_FlickTheTail) =>
            {
                // 添加受伤淡出特效
                AddBeHurtHideEffect(ec_FlickTheTail);

                // Parented to the boss so the swipe follows it.
                ec_FlickTheTail.transform.SetParent(transform);
                // Snapped to the boss's x/y with z set to 0 by the Vector2 cast.
                ec_FlickTheTail.transform.position = (Vector2)transform.position;
                // 设置伤害
                ec_FlickTheTail.SetHurtValue(25f + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
                // 增加动画事件
                ec_FlickTheTail.SetEventActionDictionary(new System.Collections.Generic.Dictionary<int, UnityAction>()
                {
                    {5, () =>
                    {
                        // Keys 5 and 18 open and close the collider, bounding when the flick can
                        // hit. Damage is 25 + 100 * AdditionalAttackPowerPercentage at map index
                        // 5.
                        ec_FlickTheTail.OpenClosedCollider(true);
                    }},
                    {18, () =>
                    {
                        // Closing at key 18 ends the hit window.
                        ec_FlickTheTail.OpenClosedCollider(false);
                    }}
                });
            });
    }

    // 普通攻击
    private void NormalAttackAttackMethod()
    {
        // Same crossfade pattern as the other attack entry points.
        Debug.Log("普通攻击");
        // Plays the NormalAttack state.
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.NormalAttack", 0.25f, 0);
    }
    // 创建普通攻击音效
    public void CreateNormalAttackSound()
    {
        // Plays the swing sound on the boss.
        SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "NormalAttack",
            (audioSource) =>
            {
                // A null source is skipped silently.
                if (!audioSource)
                {
                    return;
                }

                // Plays the swing sound.
                audioSource.Play();
            }, true);
    }
    // 创建普通攻击特效
    public void CreateNormalAttackEffect()
    {
        // Facing-dependent variant, placed and parented in the callback like the tail flick.
        // Unlike the flick, no hurt-hide effect is added.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_NormalAttack" + (BodyDirection.right.x > 0f ? "_Right" : "_Left"),
            this, Vector3.negativeInfinity, Quaternion.identity,
            (ec_NormalAttack) =>
            {
                // Parented so the swing moves with the boss.
                ec_NormalAttack.transform.SetParent(transform);
                // Snapped to the boss position with z set to 0.
                ec_NormalAttack.transform.position = (Vector2)transform.position;
                // 设置伤害
                ec_NormalAttack.SetHurtValue(25f + ((AtMapIndex - 1) * 25) * CharacterData.AdditionalAttackPowerPercentage);
                // 增加动画事件
                ec_NormalAttack.SetEventActionDictionary(new System.Collections.Generic.Dictionary<int, UnityAction>()
                {
                    {5, () =>
                    {
                        // The hit window runs from key 5 to key 13, shorter than the tail flick's
                        // 5 to 18.
                        ec_NormalAttack.OpenClosedCollider(true);
                    }},
                    {13, () =>
                    {
                        // The collider closes at key 13.
                        ec_NormalAttack.OpenClosedCollider(false);
                    }}
                });
            });
    }

    // 旋风弹
    private void WhirlwindBulletAttackMethod()
    {
        // Logs the attack name.
        Debug.Log("旋风弹");
        // Enters the WhirlwindBullet state, whose effect is spawned from the mouth bone.
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.WhirlwindBullet", 0.25f, 0);
    }
    // 创建旋风弹攻击音效
    public void CreateWhirlwindBulletAttackSound()
    {
        // Plays the cast sound on the boss.
        SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "Whirlwind_Attack",
            (audioSource) =>
            {
                // A null source is skipped.
                if (!audioSource)
                {
                    return;
                }

                // Plays the cast sound.
                audioSource.Play();
            }, true);
    }
    // 创建旋风弹特效
    public void CreateWhirlwindBulletAttackEffect()
    {
        // 判断嘴点是否存在
        if (!mouthPoint) { return; }
        // 创建位置
        Vector3 createPosition = (Vector2)mouthPoint.position;
        // 创建旋风弹
        CreateWhirlwindBulletEffect(createPosition, BodyDirection.rotation);
    }
    // 创建旋风弹
    private void CreateWhirlwindBulletEffect(Vector3 createPosition, Quaternion quaternion)
    {
        // Also used as a captured variable by the explosion callback below, which overwrites it
        // before its own spawn.
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_WhirlwindBullet";
        // The bullet is oriented by BodyDirection.rotation, so its local right points where the
        // boss faces. The force below relies on that.
        ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, BodyDirection.rotation,
            (ec_WhirlwindBullet) =>
            {
                // 音效创建
                SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, ec_WhirlwindBullet.gameObject, soundResourcesPrefabsPath + "WhirlwindBullet",
                    (audioSource) =>
                    {
                        // A null source is skipped.
                        if (!audioSource)
                        {
                            return;
                        }
                        // Looping, on the bullet's own object, so the sound lasts as long as the
                        // projectile.
                        audioSource.loop = true;
                        // Starts the looping sound.
                        audioSource.Play();
                    }, true);
                // 开启碰撞体
                ec_WhirlwindBullet.OpenClosedCollider(true);
                // 设置伤害
                ec_WhirlwindBullet.SetHurtValue(25f + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
                // 添加力
                ec_WhirlwindBullet.AddForce(ec_WhirlwindBullet.transform.right * 25f);
                // 击中消失
                ec_WhirlwindBullet.SetIsTriggerDisappear(true);
                // 停止回调
                ec_WhirlwindBullet.SetStopCallBack(() =>
                {
                    // Reassigns the shared local. The outer spawn has already used it, so only
                    // this explosion load sees the new path.
                    effectPrefabPath = loadResourcesPrefabsPath + "Effect_WhirlwindBullet_Explosion";
                    // The explosion spawns where the bullet was when it stopped, flattened to z =
                    // 0.
                    ToolExpand.CreateEffect(effectPrefabPath, this, (Vector2)ec_WhirlwindBullet.transform.position, Quaternion.identity,
                        (ec_Explosion) =>
                        {
                            // 设置伤害
                            ec_Explosion.SetHurtValue(25f + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
                            // The explosion's collider is live from key 5 to key 20.
                            ec_Explosion.SetEventActionDictionary(new System.Collections.Generic.Dictionary<int, UnityAction>()
                            {
                                {5, () =>
                                {
                                    // Opens the explosion's collider at key 5.
                                    ec_Explosion.OpenClosedCollider(true, true);
                                }},
                                {20, () =>
                                {
                                    // Closes it at key 20.
                                    ec_Explosion.OpenClosedCollider(false, true);
                                }}
                            });
                            // A player caught by the blast who is present, not dodging and alive
                            // receives the 剥夺穿戴道具 effect status with value 0.
                            ec_Explosion.AddOnTriggerEnterCallBack("Enter_Player",(other_Explosion) =>
                            {
                                // 判断碰撞的标签
                                if (other_Explosion.transform.CompareTag("Player"))
                                {
                                    // 获取组件
                                    PlayerController playerController = other_Explosion.GetComponent<PlayerController>();
                                    // 判断是否存在 || 是否闪避 || 是否死亡
                                    if (!playerController || playerController.IsDodge || playerController.IsDeath)
                                    {
                                        // Dodging or dead players are not given the status.
                                        return;
                                    }
                                    // 剥夺穿戴道具
                                    playerController.AddCharacterEffectStatus(CharacterEffectStatusEnum.剥夺穿戴道具, 0);
                                }
                            });
                        });
                });
                // Besides vanishing on trigger, the bullet is returned to the pool when it touches
                // anything tagged Ground or Wall.
                ec_WhirlwindBullet.AddOnTriggerEnterCallBack("Enter_Ground_Wall", (other) =>
                {
                    // Only Ground or Wall tags send the bullet back to the pool.
                    if (other.transform.CompareTag("Ground") || other.transform.CompareTag("Wall"))
                    {
                        // Returns the bullet to the pool.
                        ec_WhirlwindBullet.PushPool();
                    }
                });
            });
    }

    // 怒吼落冰
    private void RoarFallingIceAttackMethod()
    {
        // Logs the attack name.
        Debug.Log("怒吼落冰");
        // Enters the roar state, which drives the falling-ice barrage below.
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.RoarFallingIce", 0.25f, 0);
    }
    // 创建怒吼落冰特效
    public void CreateRoarFallingIceEffect()
    {
        // The facing-dependent roar visual is parented to the boss and starts the falling-ice
        // timer.
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_RoarFallingIce" + (BodyDirection.right.x > 0f ? "_Right" : "_Left");
        // The negativeInfinity position is replaced in the callback.
        ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, Quaternion.identity,
            (ec_RoarFallingIce) =>
            {
                // 音效创建
                SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, ec_RoarFallingIce.gameObject, soundResourcesPrefabsPath + "RoarFallingIce_Roar", (audioSource) =>
                {
                    // A null source is skipped.
                    if (!audioSource)
                    {
                        return;
                    }

                    // Plays the roar sound.
                    audioSource.Play();
                }, true);
                // 震动
                CameraManage.Instance.Shake(2f, new Vector3(10f, 55f));

                // 添加受伤淡出特效
                AddBeHurtHideEffect(ec_RoarFallingIce);

                // Parented and snapped to the boss like the melee effects.
                ec_RoarFallingIce.transform.SetParent(transform);
                // Snapped to the boss position with z set to 0.
                ec_RoarFallingIce.transform.position = (Vector2)transform.position;
                // The barrage lives only as long as the roar effect. Stopping the roar stops the
                // "RoarFallingIce" timer.
                ec_RoarFallingIce.SetStopCallBack(() =>
                {
                    // Uses the same timer name passed to StartCountdownTiming below.
                    ToolExpand.TimeExpand.StopCountdownTiming(this, "RoarFallingIce");
                });

                // 计时器
                float countdownTime = 0.55f;
                // 7.5 is both the random spread around the camera and the margin kept from the
                // camera edges.
                float intervalDistance = 7.5f;
                // The first drop column starts within 7.5 units of the camera's x.
                float createPositionX = CameraManage.Instance.CameraTransform.position.x + Random.Range(-intervalDistance, intervalDistance);
                // The timer is given -1 as its count and ticks every 0.55 s. The
                // StopCountdownTiming calls in the roar's stop callback and the stun check are
                // what end it.
                ToolExpand.TimeExpand.StartCountdownTiming(this, this, "RoarFallingIce", countdownTime, -1,
                    () =>
                    {
                        // Being stunned cancels the rest of the barrage.
                        if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
                        {
                            // Stops the barrage timer.
                            ToolExpand.TimeExpand.StopCountdownTiming(this, "RoarFallingIce");
                            // No ice is dropped on this tick.
                            return;
                        }

                        // 左右偏移
                        float leftRightOffsetDistance = (ToolExpand.RandomProbability(50f) ? 1f : -1f) * intervalDistance * Random.Range(1, 5);
                        // Checks the proposed column against the camera range shrunk by 7.5 on
                        // each side.
                        if ((createPositionX + leftRightOffsetDistance) < (CameraManage.Instance.CameraRangePosition.RangeLeft.x + intervalDistance) ||
                            (createPositionX + leftRightOffsetDistance) > (CameraManage.Instance.CameraRangePosition.RangeRight.x - intervalDistance))
                        {
                            // Out of range: the current x is clamped inside the margins. With a
                            // left edge of 0, x = 10 and an offset of -15, the proposed -5 fails,
                            // so x stays 10 and the offset flips to +15.
                            createPositionX = Mathf.Clamp(createPositionX, 
                                (CameraManage.Instance.CameraRangePosition.RangeLeft.x + intervalDistance),
                                (CameraManage.Instance.CameraRangePosition.RangeRight.x - intervalDistance));
                            // Flipping the offset sends this drop toward the other side.
                            leftRightOffsetDistance *= -1f;
                        }
                        // Moves the column for this tick.
                        createPositionX += leftRightOffsetDistance;

                        // 出现的高度
                        float createPositionY = (CameraManage.Instance.CameraRangePosition.RangeTop.y + 5f);
                        // 出现的位置
                        Vector3 createPosition = new Vector3(createPositionX, createPositionY);

                        // 创建冰特效
                        effectPrefabPath = loadResourcesPrefabsPath + "Effect_RoarFallingIce_FallingIce";
                        // The ice spawns 5 units above the top of the camera range, over the
                        // chosen column.
                        ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, Quaternion.identity,
                            (ec_FallingIce) =>
                            {
                                // 音效创建
                                SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, ec_FallingIce.gameObject, soundResourcesPrefabsPath + "RoarFallingIce_FallingIce", (audioSource) =>
                                {
                                    // A null source is skipped.
                                    if (!audioSource)
                                    {
                                        return;
                                    }

                                    // Plays the falling-ice sound.
                                    audioSource.Play();
                                }, true);

                                // Pooled objects may keep old velocity, so it is zeroed before the
                                // ice falls under gravity.
                                ec_FallingIce.rb.velocity = Vector3.zero;
                                // The ice falls under gravity.
                                ec_FallingIce.rb.useGravity = true;
                                // The downward push of 25 adds to gravity.
                                ec_FallingIce.AddForce(25f * Vector3.down);

                                // The collider is open for the whole fall, so the ice hurts
                                // anything it passes through.
                                ec_FallingIce.OpenClosedCollider(true);
                                // Damage is 25 + 100 * AdditionalAttackPowerPercentage at map
                                // index 5.
                                ec_FallingIce.SetHurtValue(25f + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
                                // Only Ground contact shatters the ice. Other tags let it keep
                                // falling.
                                ec_FallingIce.AddOnTriggerEnterCallBack("Enter_Ground", (other) =>
                                {
                                    // The burst is placed at the ice's x and at the top face of
                                    // the ground collider, not at the ice's own height.
                                    if (other.transform.CompareTag("Ground"))
                                    {
                                        // 爆炸高度
                                        Vector3 createPosition_Explosion = new Vector3(ec_FallingIce.transform.position.x, other.bounds.max.y);

                                        // Gravity and velocity are cleared before pooling so the
                                        // pooled object is left at rest.
                                        ec_FallingIce.rb.useGravity = false;
                                        // Clears the velocity.
                                        ec_FallingIce.rb.velocity = Vector3.zero;

                                        // The shared local is reused for the burst prefab.
                                        effectPrefabPath = loadResourcesPrefabsPath + "Effect_RoarFallingIce_FallingIceExplosion";
                                        // Spawns the burst at the ground point computed above.
                                        ToolExpand.CreateEffect(effectPrefabPath, this, createPosition_Explosion, Quaternion.identity,
                                            (ec_FallingIceExplosion) =>
                                            {
                                                // 音效创建
                                                SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, ec_FallingIceExplosion.gameObject, soundResourcesPrefabsPath + "RoarFallingIce_FallingIceExplosion", (audioSource) =>
                                                {
                                                    // A null source is skipped.
                                                    if (!audioSource)
                                                    {
                                                        return;
                                                    }

                                                    // Plays the burst sound.
                                                    audioSource.Play();
                                                }, true);
                                                // At key 15 the burst fires two shards, at 45° and
                                                // 135° about z. Each is pushed along its own right
                                                // axis, so one flies up-right and one up-left.
                                                ec_FallingIceExplosion.SetEventActionDictionary(new System.Collections.Generic.Dictionary<int, UnityAction>()
                                                {
                                                    {15, () =>
                                                    {
                                                        // 发射两个冰箭
                                                        int currentIce_Count = 2;
                                                        // The shard prefab path.
                                                        effectPrefabPath = loadResourcesPrefabsPath + "Effect_RoarFallingIce_FallingIceExplosionIce";
                                                        // Two shards: i = 0 takes 45°, i = 1 takes 135°.
                                                        for (int i = 0; i < currentIce_Count; i++)
                                                        {
                                                            // 计算每个冰箭的角度
                                                            Quaternion quaternion = Quaternion.AngleAxis((i == 0 ? 45 : 135), Vector3.forward);
                                                            // 冰花特效
                                                            ToolExpand.CreateEffect(effectPrefabPath, this, createPosition_Explosion, quaternion,
                                                                (ec_FallingIceExplosionIce) =>
                                                                {
                                                                    // Without gravity the shards travel in straight
                                                                    // lines.
                                                                    ec_FallingIceExplosionIce.rb.useGravity = false;
                                                                    // 设置伤害
                                                                    ec_FallingIceExplosionIce.SetHurtValue(25f + ((AtMapIndex - 1) * 25f) * CharacterData.AdditionalAttackPowerPercentage);
                                                                    // 添加力
                                                                    ec_FallingIceExplosionIce.AddForce(ec_FallingIceExplosionIce.transform.right * 25f);
                                                                    // 开启碰撞体
                                                                    ec_FallingIceExplosionIce.OpenClosedCollider(true, true);
                                                                },
                                                                false, false);
                                                        }
                                                    }}
                                                });
                                            },
                                            false, false);

                                        // The ice returns to the pool after the burst spawns. The
                                        // burst position was copied beforehand.
                                        ec_FallingIce.PushPool();
                                    }
                                });
                            },
                            false, false);
                    },
                    null, null, null, null,
                    countdownTime);
            });
    }

    // 后跳旋风弹
    private void BackJumpIceWhirlwindAttackMethod()
    {
        // Logs the attack name.
        Debug.Log("后跳旋风弹");
        // Enters the back-jump state. The wall raycast in Fighting keeps this attack from being
        // chosen with a wall directly behind.
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.BackJumpIceWhirlwind", 0.25f, 0);
    }
    // 创建后跳旋风弹攻击音效
    public void CreateBackJumpIceWhirlwindSound()
    {
        // Plays the jump sound on the boss.
        SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "Whirlwind_BackJumpIce",
            (audioSource) =>
            {
                // A null source is skipped.
                if (!audioSource)
                {
                    return;
                }

                // Plays the jump sound.
                audioSource.Play();
            }, true);
    }
    // 创建后跳旋风弹特效
    public void CreateBackJumpIceWhirlwindEffect()
    {
        // 判断嘴点是否存在
        if (!mouthPoint) { return; }
        // 创建位置
        Vector3 createPosition = (Vector2)mouthPoint.position;
        // Tilts the facing rotation by -45° about z, so the bullet flies forward and downward
        // toward the ground.
        Quaternion quaternion = BodyDirection.rotation * Quaternion.AngleAxis(-45f, Vector3.forward);

        // 创建旋风弹
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_WhirlwindBullet";
        // Reuses the whirlwind bullet prefab, but with the downward angle and a ground-impact
        // follow-up.
        ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, quaternion,
            (ec_WhirlwindBullet) =>
            {
                // 音效创建
                SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, ec_WhirlwindBullet.gameObject, soundResourcesPrefabsPath + "WhirlwindBullet",
                    (audioSource) =>
                    {
                        // A null source is skipped.
                        if (!audioSource)
                        {
                            return;
                        }
                        // The looping sound stays tied to the bullet.
                        audioSource.loop = true;
                        // Starts the looping sound.
                        audioSource.Play();
                    }, true);
                // 击中消失
                ec_WhirlwindBullet.SetIsTriggerDisappear(true);
                // 开启碰撞体
                ec_WhirlwindBullet.OpenClosedCollider(true);
                // 设置伤害
                ec_WhirlwindBullet.SetHurtValue(25f + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
                // 添加力
                ec_WhirlwindBullet.AddForce(ec_WhirlwindBullet.transform.right * 25f);
                // On Ground contact the bullet is pooled and a standing whirlwind is raised at
                // that spot.
                ec_WhirlwindBullet.AddOnTriggerEnterCallBack("Enter_Ground", (other) =>
                {
                    // Only Ground contact triggers the whirlwind.
                    if (other.transform.CompareTag("Ground"))
                    {
                        // The bullet is pooled first, and its transform is read below for the
                        // spawn point.
                        ec_WhirlwindBullet.PushPool();

                        // 创建旋风
                        effectPrefabPath = loadResourcesPrefabsPath + "Effect_BackJumpIceWhirlwind";

                        // The spawn point starts at the bullet's x/y with z set to 0.
                        Vector3 createPositionE = (Vector2)ec_WhirlwindBullet.transform.position;
                        // Re-checks the Ground tag before adjusting the height.
                        if (other.transform.CompareTag("Ground"))
                        {
                            // Sets y to the top of the ground collider so the whirlwind stands on
                            // the surface.
                            createPositionE.y = other.bounds.max.y;
                        }

                        // Spawns the standing whirlwind at the ground point.
                        ToolExpand.CreateEffect(effectPrefabPath, this, createPositionE, Quaternion.identity,
                            (ec_BackJumpIceWhirlwind) =>
                            {
                                // 音效创建
                                SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, ec_BackJumpIceWhirlwind.gameObject, soundResourcesPrefabsPath + "WhirlwindBullet_BackJumpIceWhirlwind",
                                    (audioSource) =>
                                    {
                                        // A null source is skipped.
                                        if (!audioSource)
                                        {
                                            return;
                                        }
                                        // The looping sound lasts as long as the whirlwind.
                                        audioSource.loop = true;
                                        // Starts the looping sound.
                                        audioSource.Play();
                                    }, true);
                                // 设置伤害
                                ec_BackJumpIceWhirlwind.SetIsTriggerStayHurt(true);
                                // Damage is applied while the player stays inside, via the
                                // trigger-stay flag set just above, at 25 + 100 *
                                // AdditionalAttackPowerPercentage for map index 5.
                                ec_BackJumpIceWhirlwind.SetHurtValue(25f + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
                                // The collider stays open from key 8 to key 90, a long window
                                // compared with the melee swings.
                                ec_BackJumpIceWhirlwind.SetEventActionDictionary(new System.Collections.Generic.Dictionary<int, UnityAction>()
                                {
                                    {8, () =>
                                    {
                                        // Opens the whirlwind's collider at key 8.
                                        ec_BackJumpIceWhirlwind.OpenClosedCollider(true, true);
                                    }},
                                    {90, () =>
                                    {
                                        // Closes it at key 90.
                                        ec_BackJumpIceWhirlwind.OpenClosedCollider(false, true);
                                    }}
                                });
                                // Like the whirlwind explosion, entering it gives a live,
                                // non-dodging player the 剥夺穿戴道具 status.
                                ec_BackJumpIceWhirlwind.AddOnTriggerEnterCallBack("Enter_Player", (other_BackJumpIceWhirlwind) =>
                                {
                                    // 判断碰撞的标签
                                    if (other_BackJumpIceWhirlwind.transform.CompareTag("Player"))
                                    {
                                        // 获取组件
                                        PlayerController playerController = other_BackJumpIceWhirlwind.GetComponent<PlayerController>();
                                        // 判断是否存在 || 是否闪避 || 是否死亡
                                        if (!playerController || playerController.IsDodge || playerController.IsDeath)
                                        {
                                            // Dodging or dead players are not given the status.
                                            return;
                                        }
                                        // 剥夺穿戴道具
                                        playerController.AddCharacterEffectStatus(CharacterEffectStatusEnum.剥夺穿戴道具, 0);
                                    }
                                });
                            });
                    }
                });
            });
    }

    // 前跳扑
    private void ForwardJumpAttackAttackMethod()
    {
        // Logs the attack name.
        Debug.Log("前跳扑");
        // This attack is allowed up to 30 units away, the longest melee reach in the list.
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.ForwardJumpAttack", 0.25f, 0);
    }
    // 创建前跳扑音效
    public void CreateForwardJumpAttackSound()
    {
        // Plays the leap sound on the boss.
        SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "ForwardJumpAttack",
            (audioSource) =>
            {
                // A null source is skipped.
                if (!audioSource)
                {
                    return;
                }

                // Plays the leap sound.
                audioSource.Play();
            }, true);
    }
    // 创建前跳扑特效
    public void CreateForwardJumpAttackEffect()
    {
        // Spawned with the body rotation and then parented, so the lunge hitbox travels with the
        // boss.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_ForwardJumpAttack",
            this, transform.position, BodyDirection.rotation,
            (ec_ForwardJumpAttack) =>
            {
                // 添加受伤淡出特效
                AddBeHurtHideEffect(ec_ForwardJumpAttack);
                // The hurt-hide effect is added just before parenting.
                ec_ForwardJumpAttack.transform.SetParent(transform);
                // Snapped to the boss position with z set to 0.
                ec_ForwardJumpAttack.transform.position = (Vector2)transform.position;

                // 清除拖尾特效
                ec_ForwardJumpAttack.TrailRenderersClear();

                // 设置伤害
                ec_ForwardJumpAttack.SetHurtValue(25f + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
                // 增加动画事件
                ec_ForwardJumpAttack.SetEventActionDictionary(new System.Collections.Generic.Dictionary<int, UnityAction>()
                {
                    {0, () =>
                    {
                        // The collider opens immediately at key 0.
                        ec_ForwardJumpAttack.OpenClosedCollider(true);
                    }},
                    {30, () =>
                    {
                        // At key 30 the hitbox closes.
                        ec_ForwardJumpAttack.OpenClosedCollider(false);
                        // The effect is unparented, so what remains stays where the landing
                        // happened instead of following the boss.
                        ec_ForwardJumpAttack.transform.SetParent(null);
                    }}
                });
            });
    }

    // 空中吐息攻击
    private void AirBreathAttackAttackMethod()
    {
        // Logs the attack name.
        Debug.Log("空中吐息攻击");
        // The entry carries a 15 second ReadyAttackCDTime.
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.AirBreathAttack", 0.25f, 0);
    }
    // 创建空中吐息攻击攻击音效
    public void CreateAirBreathAttackSound()
    {
        // Plays the breath sound on the boss.
        SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "AirBreathAttack",
            (audioSource) =>
            {
                // A null source is skipped.
                if (!audioSource)
                {
                    return;
                }

                // Plays the breath sound.
                audioSource.Play();
            }, true);
    }
    // 空中吐息攻击移动
    public void AirBreathAttackMove()
    {
        // Target rise height. At 2.5 units per tick it takes 5 ticks to climb 12.5.
        float up_Distance = 12.5f;
        // Captured once, so every distance test measures from the takeoff point.
        Vector3 originalPosition = transform.position;
        // The timer is given a 0 interval and a count of -1. Its last delegate reports when the
        // boss is at least 12.5 units from the takeoff point.
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "AirBreathAttackMove", 0f, -1,
            () =>
            {
                // If stunned mid-rise, the timer stops, gravity is restored and the attack ends so
                // the boss falls back.
                if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
                {
                    // Stops the rise timer.
                    ToolExpand.TimeExpand.StopCountdownTiming(this, "AirBreathAttackMove");
                    // Restores gravity so the boss falls.
                    rb.useGravity = true;
                    // Ends the attack.
                    AttackEnd();
                    // Skips this tick's rise.
                    return;
                }
                // Each tick disables gravity and cancels vertical velocity so only the manual
                // 2.5-unit steps move the boss up. Horizontal velocity is kept.
                rb.useGravity = false;
                // Keeps x velocity and zeroes y.
                rb.velocity = new Vector3(rb.velocity.x, 0f);
                // The manual 2.5-unit step upward.
                transform.position += Vector3.up * 2.5f;
            },
            () =>
            {
                // The second delegate pins the boss to exactly 12.5 units straight above the
                // takeoff point, removing any horizontal drift.
                transform.position = originalPosition + Vector3.up * up_Distance;
            },
            null,
            () =>
            {
                // The distance includes horizontal movement, so drift can end the climb early; the
                // delegate above then corrects the final position.
                return Vector3.Distance(originalPosition, transform.position) >= up_Distance;
            });
    }
    // 创建空中吐息攻击特效
    public void CreateAirBreathAttackEffect()
    {
        // 创建吐息特效
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_AirBreathAttack";
        // The breath effect follows the airborne boss horizontally.
        ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, BodyDirection.rotation,
            (ec_AirBreathAttack) =>
            {
                // 添加受伤淡出特效
                AddBeHurtHideEffect(ec_AirBreathAttack);
                // Parented to the boss so the breath moves with it.
                ec_AirBreathAttack.transform.SetParent(transform);
                // Flattened to z = 0 before the height is adjusted.
                Vector3 createPosition = (Vector2)transform.position;
                // Where groundHitInfo, filled by GetGround at init, has a hit, the breath's y is
                // moved down to that ground point even though the boss is in the air.
                if (groundHitInfo.transform)
                {
                    // Takes the y of the ground hit.
                    createPosition.y = groundHitInfo.point.y;
                }
                // Applies the adjusted position.
                ec_AirBreathAttack.transform.position = createPosition;
                // Hurts continuously while the player stays inside.
                ec_AirBreathAttack.SetIsTriggerStayHurt(true);
                // 设置伤害
                ec_AirBreathAttack.SetHurtValue(20f + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);
                // 增加动画事件
                ec_AirBreathAttack.SetEventActionDictionary(new System.Collections.Generic.Dictionary<int, UnityAction>()
                {
                    {25, () =>
                    {
                        // The window runs from key 25 to key 205. Damage is 20 + 80 *
                        // AdditionalAttackPowerPercentage at map index 5.
                        ec_AirBreathAttack.OpenClosedCollider(true, true);
                    }},
                    {205, () =>
                    {
                        // Closes the breath collider at key 205.
                        ec_AirBreathAttack.OpenClosedCollider(false, true);
                    }}
                });
            });

        // 计时器一秒后创建冰龙卷风
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "CreateAirBreathAttackTornadoEffect", 1f, 3,
            () =>
            {
                // A stun cancels the remaining tornado waves. The timer is given a 1 second
                // interval and a count of 3.
                if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
                {
                    // Stops the tornado timer.
                    ToolExpand.TimeExpand.StopCountdownTiming(this, "CreateAirBreathAttackTornadoEffect");
                    // No tornadoes this tick.
                    return;
                }
                // 创建冰龙卷风
                effectPrefabPath = loadResourcesPrefabsPath + "Effect_AirBreathAttack_IceTornado";
                // 创建位置
                Vector3 createPosition_IceTornado = (Vector2)(transform.position + BodyDirection.right * 3.78f);
                // Tornadoes start 3.78 units ahead of the boss on the facing axis, lowered to the
                // init ground point when there is one.
                if (groundHitInfo.transform)
                {
                    // Takes the y of the ground hit.
                    createPosition_IceTornado.y = groundHitInfo.point.y;
                }
                // 创建冰龙卷风
                int createCount = 2;
                // Each wave makes a pair.
                for (int i = 0; i < createCount; i++)
                {
                    // Rotations of 0° and 180° about y flip the second tornado's right axis, so
                    // the push of 15 sends the pair in opposite directions.
                    Quaternion createQuaternion = Quaternion.AngleAxis(180 * i, Vector3.up);
                    // Spawns one tornado of the pair.
                    ToolExpand.CreateEffect(effectPrefabPath, this, createPosition_IceTornado, createQuaternion,
                        (ec_IceTornado) =>
                        {
                            // 音效创建
                            SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, ec_IceTornado.gameObject, soundResourcesPrefabsPath + "IceTornado", (audioSource) =>
                            {
                                // A null source is skipped.
                                if (!audioSource)
                                {
                                    return;
                                }
                                // Looping sound on each tornado.
                                audioSource.loop = true;
                                // Starts the looping sound.
                                audioSource.Play();
                            }, true);

                            // Without gravity the tornado slides along the ground height it
                            // spawned at.
                            ec_IceTornado.rb.useGravity = false;
                            // 开启碰撞体
                            ec_IceTornado.OpenClosedCollider(true, true);
                            // 设置伤害
                            ec_IceTornado.SetHurtValue(20f + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);
                            // 添加力
                            ec_IceTornado.AddForce(ec_IceTornado.transform.right * 15f);

                            // A tornado is pooled when it reaches a Wall. Other contacts do not
                            // remove it.
                            ec_IceTornado.AddOnTriggerEnterCallBack("Enter_Wall", (other) =>
                            {
                                // Only Wall contact pools the tornado.
                                if (other.transform.CompareTag("Wall"))
                                {
                                    // Returns the tornado to the pool.
                                    ec_IceTornado.PushPool();
                                }
                            });
                        });
                }
            },
            null, null, null);
    }

    // 骑士抛物线散射箭
    private void RiderParabolaScatterArcheryAttackMethod()
    {
        // Enters the parabola volley state. The entry needs the target at least 10 units away.
        Debug.Log("骑士抛物线散射箭");
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.RiderParabolaScatterArchery", 0.25f, 0);
    }

    // 骑士二连水平射箭
    private void RiderDoubleHorizontalArcheryAttackMethod()
    {
        // Enters the double horizontal shot state, also gated to 10 units or more.
        Debug.Log("骑士二连水平射箭");
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.RiderDoubleHorizontalArchery", 0.25f, 0);
    }

    // 骑士二连水平散射箭
    private void RiderDoubleHorizontalScatterArcheryAttackMethod()
    {
        // Enters the double scatter shot state, also gated to 10 units or more.
        Debug.Log("骑士二连水平散射箭");
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.RiderDoubleHorizontalScatterArchery", 0.25f, 0);
    }

    // 创建骑士射箭特效
    public void CreateArcheryEffect(int archeryIndex)
    {
        // Without the bow bone the draw effect has nowhere to attach.
        if (!archeryArrowPoint)
        {
            // Nothing is spawned.
            return;
        }

        // Stays empty for any index other than 1 to 3, which makes the method return without
        // spawning.
        string effectPrefabPath = string.Empty;
        // 1 is the parabola volley, 2 the double horizontal shot, 3 the double scatter shot.
        switch (archeryIndex)
        {
            // Index 1.
            case 1:
                // The parabola volley draw effect.
                effectPrefabPath = loadResourcesPrefabsPath + "Effect_RiderParabolaScatterArchery";
                // Leaves the switch.
                break;
            // Index 2.
            case 2:
                // The double horizontal shot draw effect.
                effectPrefabPath = loadResourcesPrefabsPath + "Effect_RiderDoubleHorizontalArchery";
                // Leaves the switch.
                break;
            // Index 3.
            case 3:
                // The double scatter shot draw effect.
                effectPrefabPath = loadResourcesPrefabsPath + "Effect_RiderDoubleHorizontalScatterArchery";
                // Leaves the switch.
                break;
        }
        // Unknown index.
        if (string.IsNullOrEmpty(effectPrefabPath))
        {
            // Nothing is spawned.
            return;
        }

        // The draw effect's world position is ignored because it is attached to the bow bone in
        // the callback.
        ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, Quaternion.identity,
            (ec_Archery) =>
            {
                // 音效创建
                SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Archery.gameObject, soundResourcesPrefabsPath + "RiderArcheryStart",
                    (audioSource) =>
                    {
                        // A null source is skipped.
                        if (!audioSource)
                        {
                            return;
                        }
                        // Plays the draw sound.
                        audioSource.Play();
                    }, true);

                // 添加受伤淡出特效
                AddBeHurtHideEffect(ec_Archery);
                // Attached to archeryArrowPoint with zero local offset and rotation, so it tracks
                // the bow through the animation.
                ec_Archery.transform.SetParent(archeryArrowPoint);
                // Zero local offset.
                ec_Archery.transform.localPosition = Vector3.zero;
                // Zero local rotation.
                ec_Archery.transform.localRotation = Quaternion.identity;
            },
            false, true);
    }

    // 创建骑士抛物线散射箭特效
    public void CreateRiderParabolaScatterArcheryArrowEffect()
    {
        // 音效创建
        SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "RiderParabolaScatterArchery",
            (audioSource) =>
            {
                // A null source is skipped.
                if (!audioSource)
                {
                    return;
                }

                // Plays the volley sound.
                audioSource.Play();
            }, true);

        // Five arrows share one spawn point and a launch angle of 30° above the facing direction.
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_RiderParabolaScatterArchery_Arrow";
        // Taken from arrowPoint, with z set to 0.
        Vector3 createPosition = (Vector2)arrowPoint.position;
        // The volley size.
        int createCount = 5;
        // 30° above the facing direction.
        Quaternion quaternion = BodyDirection.rotation * Quaternion.AngleAxis(30f, Vector3.forward);
        // Forces fall by 7.5 per arrow: 50, 42.5, 35, 27.5 and 20. With gravity on, each lands at
        // a different range.
        for (int i = 0; i < createCount; i++)
        {
            // Each lambda captures its own force value, since it is declared inside the loop.
            float force = 50f - i * 7.5f;
            // Spawns one arrow of the volley.
            ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, quaternion,
                (ec_Arrow) =>
                {
                    // 开启碰撞体
                    ec_Arrow.OpenClosedCollider(true, true);
                    // 设置伤害
                    ec_Arrow.SetHurtValue(20f + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);
                    // Gravity turns the straight push into an arc.
                    ec_Arrow.rb.useGravity = true;
                    // 添加力
                    ec_Arrow.AddForce(force * ec_Arrow.transform.right);
                    // 更新旋转朝向
                    ec_Arrow.SetUpdateCallBack(() =>
                    {
                        // Each update turns the arrow to the angle of its current velocity, so the
                        // tip follows the curve as it falls.
                        float angle = ToolExpand.ClampAngle(ec_Arrow.rb.velocity, Vector3.right, Vector3.forward, -360f, 360f);
                        // Applies that angle about z.
                        ec_Arrow.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                    });
                },
                false, true);
        }
    }

    // 创建骑士二连水平箭特效
    public void CreateRiderDoubleHorizontalArcheryArrowEffect(int attackIndex)
    {
        // 音效创建
        SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "RiderDoubleHorizontalArchery",
            (audioSource) =>
            {
                // A null source is skipped.
                if (!audioSource)
                {
                    return;
                }

                // Plays the shot sound.
                audioSource.Play();
            }, true);

        // The arrow prefab path.
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_RiderDoubleHorizontalArchery_Arrow";
        // Taken from arrowPoint, with z set to 0.
        Vector3 createPosition = (Vector2)arrowPoint.position;
        // attackIndex 1 gives force 40 and attackIndex 2 gives 20, so the two shots of the pair
        // land at different distances.
        float force = 40f - 20 * (attackIndex - 1);
        // Same 30° launch angle as the parabola volley.
        Quaternion quaternion = BodyDirection.rotation * Quaternion.AngleAxis(30f, Vector3.forward);
        // 创建箭
        ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, quaternion,
            (ec_Arrow) =>
            {
                // 开启碰撞体
                ec_Arrow.OpenClosedCollider(true, true);
                // 设置伤害
                ec_Arrow.SetHurtValue(20f + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);
                // Gravity turns the push into an arc.
                ec_Arrow.rb.useGravity = true;
                // 添加力
                ec_Arrow.AddForce(force * ec_Arrow.transform.right);
                // 更新旋转朝向
                ec_Arrow.SetUpdateCallBack(() =>
                {
                    // Keeps the arrow aligned with its velocity while it flies.
                    float angle = ToolExpand.ClampAngle(ec_Arrow.rb.velocity, Vector3.right, Vector3.forward, -360f, 360f);
                    // Applies that angle about z.
                    ec_Arrow.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                });

                // On ground impact the arrow is pooled and two tornadoes spread from the landing
                // point.
                ec_Arrow.AddOnTriggerEnterCallBack("Enter_Ground", (other) =>
                {
                    // Only Ground contact spawns the tornadoes.
                    if (other.transform.tag == "Ground")
                    {
                        // Returns the arrow to the pool.
                        ec_Arrow.PushPool();

                        // 创建冰龙卷风
                        effectPrefabPath = loadResourcesPrefabsPath + "Effect_RiderDoubleHorizontalArchery_IceTornado";
                        // 创建位置
                        Vector3 createPosition_IceTornado = new Vector3(ec_Arrow.transform.position.x, other.bounds.max.y);
                        // 创建冰龙卷风
                        int createCount = 2;
                        // Same pairing as the breath tornadoes: one rotated 180° about y so the
                        // two run opposite ways.
                        for (int i = 0; i < createCount; i++)
                        {
                            // 0° and 180° about y.
                            Quaternion createQuaternion = Quaternion.AngleAxis(180 * i, Vector3.up);
                            // Spawns one tornado at the arrow's x on the top face of the ground
                            // collider.
                            ToolExpand.CreateEffect(effectPrefabPath, this, createPosition_IceTornado, createQuaternion,
                                (ec_IceTornado) =>
                                {
                                    // 音效创建
                                    SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, ec_IceTornado.gameObject, soundResourcesPrefabsPath + "IceTornado", (audioSource) =>
                                    {
                                        // A null source is skipped.
                                        if (!audioSource)
                                        {
                                            return;
                                        }
                                        // Looping sound on each tornado.
                                        audioSource.loop = true;
                                        // Starts the looping sound.
                                        audioSource.Play();
                                    }, true);

                                    // 开启碰撞体
                                    ec_IceTornado.OpenClosedCollider(true, true);
                                    // 设置伤害
                                    ec_IceTornado.SetHurtValue(20f + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);
                                    // 添加力
                                    ec_IceTornado.AddForce(ec_IceTornado.transform.right * 15f);

                                    // Pooled when it reaches a Wall.
                                    ec_IceTornado.AddOnTriggerEnterCallBack("Enter_Wall", (other_IceTornado) =>
                                    {
                                        // Only Wall contact pools the tornado.
                                        if (other_IceTornado.transform.CompareTag("Wall"))
                                        {
                                            // Returns the tornado to the pool.
                                            ec_IceTornado.PushPool();
                                        }
                                    });
                                });
                        }
                    }
                });
            },
            false, true);
    }

    // 创建骑士二连水平散射箭
    public void CreateRiderDoubleHorizontalScatterArcheryArrow(int attackIndex)
    {
        // Only attackIndex 1 and 2 set a count. Any other value leaves 0 and returns before
        // spawning.
        int createCount = 0;
        // Default start angle, used by attackIndex 2.
        float createAngle_Start = -10f;
        // Default angle step.
        float createAngle_IntervalRange = 5f;
        // Overrides the defaults per shot.
        switch (attackIndex)
        {
            // First shot.
            case 1:
                // Two arrows.
                createCount = 2;
                // Starts at -5°.
                createAngle_Start = -5f;
                // Keeps the 5° step.
                createAngle_IntervalRange = 5f;
                // Leaves the switch.
                break;
            // Second shot.
            case 2:
                // Four arrows with the -10° start and 5° step.
                createCount = 4;
                // Leaves the switch.
                break;
        }
        // Unknown index.
        if (createCount <= 0)
        {
            // Nothing is spawned.
            return;
        }

        // The scatter arrow prefab path.
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_RiderDoubleHorizontalScatterArchery_Arrow";
        // Taken from arrowPoint, with z set to 0.
        Vector3 createPosition = (Vector2)arrowPoint.position;
        // Spawns createCount arrows fanned around the facing direction.
        for (int i = 0; i < createCount; i++)
        {
            // Base angle for arrow i.
            float quaternionAngle = (createAngle_Start + createAngle_IntervalRange * i);
            // createCount / 2 is integer division, so the CeilToInt changes nothing. The second
            // half of the arrows gets one extra step, leaving a gap at 0°. Four arrows come out at
            // -10, -5, 5 and 10; two arrows at -5 and 5.
            if (i >= Mathf.CeilToInt(createCount / 2))
            {
                // Adds the extra step that opens the gap.
                quaternionAngle += createAngle_IntervalRange;
            }

            // The fan angle is applied relative to the facing rotation, so it mirrors when the
            // boss turns.
            Quaternion quaternion = BodyDirection.rotation * Quaternion.AngleAxis(quaternionAngle, Vector3.forward);
            // These arrows get a flat push of 35. No gravity or rotation update is set here,
            // unlike the arcing shots.
            ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, quaternion,
                (ec_Arrow) =>
                {
                    // 开启碰撞体
                    ec_Arrow.OpenClosedCollider(true, true);
                    // 设置伤害
                    ec_Arrow.SetHurtValue(20f + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);
                    // 添加力
                    ec_Arrow.AddForce(ec_Arrow.transform.right * 35f);
                },
                false, true);
        }

        // 音效创建
        SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "RiderDoubleHorizontalScatterArchery",
            (audioSource) =>
            {
                // A null source is skipped.
                if (!audioSource)
                {
                    return;
                }

                // The sound plays after all the arrows have been spawned.
                audioSource.Play();
            }, true);
    }

    // 前突刺空中射箭
    private void ForwardStabAirArcheryAttackMethod()
    {
        // Logs the attack name.
        Debug.Log("前突刺空中射箭");
        // Enters the Disappear sub-state. The sequence continues through the stop callbacks in the
        // disappear and stab effects.
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.ForwardStabAirArchery.Disappear", 0.25f, 0);
    }
    // 创建前突刺空中射箭消失特效
    public void CreateForwardStabAirArcheryDisappearEffect()
    {
        // The body is hidden while the vanish effect plays. The stab step shows it again.
        ShowHideBody(false);
        // Facing-dependent vanish effect at the boss position.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_ForwardStabAirArchery_Disappear" + (BodyDirection.right.x > 0f ? "_Right" : "_Left"),
            this, transform.position, Quaternion.identity,
            (ec_ForwardStabAirArcheryDisappear) =>
            {
                // 音效创建
                SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, ec_ForwardStabAirArcheryDisappear.gameObject, soundResourcesPrefabsPath + "ForwardStabAirArchery_Disappear",
                    (audioSource) =>
                    {
                        // A null source is skipped.
                        if (!audioSource)
                        {
                            return;
                        }
                        // Plays the vanish sound.
                        audioSource.Play();
                    }, true);
                // 添加受伤淡出特效
                AddBeHurtHideEffect(ec_ForwardStabAirArcheryDisappear);
                // When the vanish effect stops, the stab dash begins.
                ec_ForwardStabAirArcheryDisappear.SetStopCallBack(() =>
                {
                    // Starts the stab step.
                    ForwardStabAirArcheryForwardStabAttack();
                });
            },
            false, true);
    }
    // 前突刺空中射箭前突刺攻击
    private void ForwardStabAirArcheryForwardStabAttack()
    {
        // 晕眩
        if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
        {
            // A stun at any step ends the whole sequence instead of continuing.
            AttackEnd();
            // The dash does not start.
            return;
        }

        // 攻击位置
        float forwardPositionY = transform.position.y;
        // The dash runs at ground height when the init ground hit exists, otherwise at the current
        // y.
        if (groundHitInfo.transform)
        {
            // Takes the y of the ground hit.
            forwardPositionY = groundHitInfo.point.y;
        }
        // Starts 5 units beyond the left edge of the camera range, off screen.
        Vector3 forwardPosition = new Vector3(CameraManage.Instance.CameraRangePosition.RangeLeft.x - 5f, forwardPositionY);
        // Teleports the boss to the start point.
        transform.position = forwardPosition;
        // Shows the body again.
        ShowHideBody(true);
        // Turns the boss's collider off for the dash.
        OpenCloseCollider(false);
        // Faces right for the dash.
        FaceToTarget(Vector3.right, isAttacking, true);
        // Any previous x force is cancelled before the forced push of 50 to the right.
        CancelAttackForceX();
        // Forced push of 50 to the right.
        AttackMandatoryForceX(50f);
        // Plays from time 0 rather than crossfading, since the boss has just been teleported.
        CharacterAnimator.Play("Base Layer.ForwardStabAirArchery.ForwardStab", 0, 0);
        // 创建特效
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_ForwardStabAirArchery_ForwardStab",
            this, forwardPosition, BodyDirection.rotation,
            (ec_ForwardStab) =>
            {
                // 音效创建
                SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, ec_ForwardStab.gameObject, soundResourcesPrefabsPath + "ForwardStabAirArchery_ForwardStab",
                    (audioSource) =>
                    {
                        // A null source is skipped.
                        if (!audioSource)
                        {
                            return;
                        }
                        // Plays the dash sound.
                        audioSource.Play();
                    }, true);
                // 添加受伤淡出特效
                AddBeHurtHideEffect(ec_ForwardStab);
                // The stab hitbox rides along with the boss during the dash.
                ec_ForwardStab.transform.SetParent(transform);
                // Snapped to the boss position with z set to 0.
                ec_ForwardStab.transform.position = (Vector2)transform.position;
                // 开启碰撞体
                ec_ForwardStab.OpenClosedCollider(true, true);
                // 设置伤害
                ec_ForwardStab.SetHurtValue(30f + (AtMapIndex - 1) * 30 * CharacterData.AdditionalAttackPowerPercentage);
                // The stab effect is limited to 2 seconds, which fixes when the next step starts.
                ec_ForwardStab.SetAllowExistTime(2f);
                // Its stop callback moves on to the air-archery pass.
                ec_ForwardStab.SetStopCallBack(() =>
                {
                    // Starts the air-archery step.
                    ForwardStabAirArcheryAirArcheryAttack();
                });
            },
            false, true);
    }
    // 前突刺空中射箭空中射箭攻击
    private void ForwardStabAirArcheryAirArcheryAttack()
    {
        // 晕眩
        if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
        {
            // A stun ends the sequence.
            AttackEnd();
            // The air pass does not start.
            return;
        }

        // 攻击位置
        float forwardPositionY = transform.position.y;
        // The air pass is measured from ground height when available.
        if (groundHitInfo.transform)
        {
            // Takes the y of the ground hit.
            forwardPositionY = groundHitInfo.point.y;
        }
        // Re-enters 5 units past the right edge of the camera range, 14 units above that ground
        // height.
        Vector3 forwardPosition = new Vector3(CameraManage.Instance.CameraRangePosition.RangeRight.x + 5f, forwardPositionY + 14f);
        // Teleports the boss to that point.
        transform.position = forwardPosition;
        // Faces left and is pushed with force 30, crossing back over the arena while the arrow
        // volley fires.
        FaceToTarget(Vector3.left, isAttacking, true);
        // Cancels any previous x force.
        CancelAttackForceX();
        // Forced push of 30.
        AttackMandatoryForceX(30f);
        // Plays the AirArchery sub-state from time 0.
        CharacterAnimator.Play("Base Layer.ForwardStabAirArchery.AirArchery", 0, 0);
        SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "ForwardStabAirArchery_AirArchery",
            (audioSource) =>
            {
                // A null source is skipped.
                if (!audioSource)
                {
                    return;
                }

                // Plays the air pass sound.
                audioSource.Play();
            }, true);
    }
    // 前突刺空中射箭攻击出场特效
    public void CreateForwardStabAirArcheryAppearEffect()
    {
        // 攻击目标不存在 || 晕眩状态
        if (!targetController || IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
        {
            // Without a target, or when stunned, the sequence ends here.
            AttackEnd();
            // No landing is set up.
            return;
        }
        SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "ForwardStabAirArchery_Appear",
            (audioSource) =>
            {
                // A null source is skipped.
                if (!audioSource)
                {
                    return;
                }

                // Plays the landing cue sound.
                audioSource.Play();
            }, true);
        // 获取攻击目标的位置x
        float targetPositionX = targetController.transform.position.x;
        // 获取y
        float forwardPositionY = transform.position.y;
        // The landing spot uses the init ground height when available.
        if (groundHitInfo.transform)
        {
            // Takes the y of the ground hit.
            forwardPositionY = groundHitInfo.point.y;
        }
        // Probe start: the left limit x at the top of the camera range.
        Vector3 forwardPosition = new Vector3(CameraManage.Instance.LimitRangePosition.RangeLeft.x, CameraManage.Instance.CameraRangePosition.RangeTop.y);
        // A ray cast 45° downward to the right from that corner finds where a diagonal dive from
        // the left would first meet ground.
        if (GetGround(out RaycastHit forwardPositionHit, forwardPosition, Quaternion.AngleAxis(-45f, Vector3.forward) * Vector3.right, 100f))
        {
            // The landing x is pushed right to at least that point, so the dive path is not
            // blocked.
            targetPositionX = Mathf.Max(forwardPositionHit.point.x, targetPositionX);
        }
        // The landing point on the ground at the chosen x.
        Vector3 currentPosition = new Vector3(targetPositionX, forwardPositionY);
        // The drop point is 35 units from the landing spot at 135°, about 24.7 left and 24.7 up,
        // so the dive comes in diagonally down-right.
        Vector3 topCreatePosition = currentPosition + Quaternion.AngleAxis(135f, Vector3.forward) * Vector3.right * 35f;
        // A warning marker appears at the landing point first.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_ForwardStabAirArchery_AppearWarning", this, currentPosition, Quaternion.identity,
            (ec_AppearWarning) =>
            {
                // At key 50 of the warning the boss is teleported to the drop point, faced right,
                // has its collider re-enabled and plays Appear.
                ec_AppearWarning.SetEventActionDictionary(new System.Collections.Generic.Dictionary<int, UnityAction>()
                {
                    {50, () =>
                    {
                        // Cancels any previous x force.
                        CancelAttackForceX();
                        // Faces right for the dive.
                        FaceToTarget(Vector3.right, isAttacking, true);
                        // Teleports the boss to the drop point.
                        transform.position = topCreatePosition;
                        // Re-enables the boss's collider, turned off in the stab step.
                        OpenCloseCollider(true);
                        // Plays the Appear sub-state from time 0.
                        CharacterAnimator.Play("Base Layer.ForwardStabAirArchery.Appear", 0, 0);
                    }}
                });
            });
    }
    // 前突刺空中射箭攻击出场命中特效
    public void CreateCreateForwardStabAirArcheryAppearHurtEffect()
    {
        // Impact hitbox for the dive, placed and parented in the callback.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_ForwardStabAirArchery_AppearHurt", this, Vector3.negativeInfinity, Quaternion.identity,
            (ec_AppearHurt) =>
            {
                // 添加受伤淡出特效
                AddBeHurtHideEffect(ec_AppearHurt);
                // Parented so it follows the boss.
                ec_AppearHurt.transform.SetParent(transform);
                // Snapped to the boss position with z set to 0.
                ec_AppearHurt.transform.position = (Vector2)transform.position;
                // 设置伤害
                ec_AppearHurt.SetHurtValue(30f + (AtMapIndex - 1) * 30 * CharacterData.AdditionalAttackPowerPercentage);
                // 设置动画事件
                ec_AppearHurt.SetEventActionDictionary(new System.Collections.Generic.Dictionary<int, UnityAction>()
                {
                    {0, () =>
                    {
                        // Open from key 0 to key 25.
                        ec_AppearHurt.OpenClosedCollider(true, true);
                    }},
                    {25, () =>
                    {
                        // Closes at key 25.
                        ec_AppearHurt.OpenClosedCollider(false, true);
                    }}
                });
            });
    }
    // 前突刺空中射箭落地特效
    public void CreateForwardStabAirArcheryAppearGroundEffect()
    {
        // 创建高度
        Vector3 createPosition = transform.position;
        // Moved down to the init ground point when one exists, so the impact effect sits on the
        // floor.
        if (groundHitInfo.transform)
        {
            // Takes the y of the ground hit.
            createPosition.y = groundHitInfo.point.y;
        }
        // Only the path, owner and position are passed. This effect has no damage or callback
        // setup here.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_ForwardStabAirArchery_AppearCollisionGround", this, createPosition);
    }
    // 前突刺空中射箭箭特效
    public void CreateAirArcheryArrowEffect()
    {
        // The rain needs the arrow bone.
        if (!arrowPoint)
        {
            // Nothing is fired.
            return;
        }

        // 25 arrows at 0.1 s intervals, so the rain lasts about 2.5 seconds while the boss crosses
        // the arena.
        int createCount = 25;
        // Interval between arrows.
        float createInterval = 0.1f;
        // The rain arrow prefab path.
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_AirArchery_Arrow";
        // The timer is given the interval and the count of 25.
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "CreateAirArcheryArrowEffect",
            createInterval, createCount,
            () =>
            {
                // The bone position is read on every tick, so the rain follows the moving boss.
                Vector3 createPosition = (Vector2)arrowPoint.position;
                // Rotated -90° about z so the arrow's right axis points straight down.
                ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, Quaternion.AngleAxis(-90f, Vector3.forward),
                (ec_Arrow) =>
                {
                    // 开启碰撞体
                    ec_Arrow.OpenClosedCollider(true, true);
                    // 设置伤害
                    ec_Arrow.SetHurtValue(20f + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);
                    // Pushed downward with force 25. Damage is 20 + 80 *
                    // AdditionalAttackPowerPercentage at map index 5.
                    ec_Arrow.AddForce(ec_Arrow.transform.right * 25f);
                },
                false, true);
            });
    }
}
