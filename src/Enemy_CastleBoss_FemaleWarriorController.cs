/*
 * Drives one castle boss: it fills in the boss's stats and attack table, then on each Fighting
 * call starts a keyed countdown that picks a random attack and runs it. The attack methods start
 * animations, teleports or timers. Animation events then call the public Create methods, which
 * spawn effects whose frame-keyed actions open and close hit colliders, set damage and push
 * projectiles. Fighting and the attack flow share isAttacking, isAllowChangeDirection and the last
 * chosen attack. groundHitInfo, cached at init, gives the ground height for the spawns, and damage
 * scales with AtMapIndex and AdditionalAttackPowerPercentage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Boss with a two-stage fight, where the attack gap shrinks below half HP. Its seven attacks are
/// three close combos, a long thrust, two teleport combos and a sword rain.
/// </summary>
public class Enemy_CastleBoss_FemaleWarriorController : EnemyBossController
{
    /// <summary>
    /// 初始化角色数据
    /// </summary>
    /// <param name="characterSaveFileData"></param>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        //角色预制体资源名称
        ResourcePrefabPath = "Prefabs/RandomMap/BossScene_Castle_FemaleWarrior/BossPrefab/Castle_Boss_FemaleWarrior";
        //预制资源加载路径
        loadResourcesPrefabsPath = $"Prefabs/Enemy/Castle/Boss_FemaleWarrior/";

        //预制资源加载路径
        soundResourcesPrefabsPath = $"Enemy/Castle/Boss_FemaleWarrior/";

        //默认持武器的手(需要在人物动画中持有武器的关键帧设置)
        fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.右手;

        //角色名称
        EnemyName = "感染体魔法剑士";

        //追踪速度
        FightingMoveSpeed = Speed;

        //近距离攻击距离
        CloseAttackDistance = 10f;

        //初始化攻击间隔时间
        AttackIntervalTime = UnityEngine.Random.Range(0f, 0.5f);

        //地图序号
        AtMapIndex = 3;

        //切换地图
        nextGameScene = GameSceneEnum.火山;

        //解锁的武器资源路径
        unlockWearItemResourcePath = "Prefabs/Item/WeaponItem/KnightStraightSword/Item_SceneIcon_KnightStraightSword";

        //角色数据
        float standardHP = 1400;  //角色标准的生命值,关卡经过了多少个地图,就增加标准生命值百分之多少
        // With standardHP 1400 and AtMapIndex 3, MaxHP = 1400 + 2 × 1400 × r, where r is drawn
        // between randomAdditionalHPMin and randomAdditionalHPMax; for r = 0.1 that gives 1680.
        // The same AtMapIndex − 1 factor scales every damage value below, together with
        // AdditionalAttackPowerPercentage.
        CharacterData = new CharacterDataClass()
        {
            MaxHP = standardHP + (AtMapIndex - 1) * standardHP * UnityEngine.Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),                                 //最大生命
            AttackPower = 10f,                             //攻击力
            AdditionalAttackPowerPercentage = UnityEngine.Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax), //额外攻击力百分比
            CritProbability = 50f,                          //暴击率
            MaxToughness = 400f,                            //最大韧性
            RestoreToughnessTime = 20f,                     //韧性恢复时间
            RestoreToughnessValue = 50f,                    //韧性恢复值
            BeHurtLevel = 2f,                               //被击退等级
        };

        // HP and toughness start full and are set before the base initializer runs, so it receives
        // complete CharacterData. The stage check in Fighting compares HP against half of this
        // MaxHP.
        CharacterData.HP = CharacterData.MaxHP;
        CharacterData.Toughness = CharacterData.MaxToughness;
        //不需要通过该值判断是否修改角色朝向
        isRandomBodyDirection = false;
        // Base initialization comes after all the boss fields above, including the resource paths,
        // are filled in, and before the ground probe and the attack table.
        base.InitCharacterController(characterSaveFileData);

        // Caches a ground hit. Later spawns read groundHitInfo.point.y when it hit something and
        // fall back to the boss's own y otherwise; this file only reads the cached value
        // afterwards.
        GetGround(out groundHitInfo);

        //角色攻击方式
        defaultAttackTime = UnityEngine.Mathf.Max(0f, AttackIntervalTime - 0.5f);
        // AttackIntervalTime was drawn from [0, 0.5], so the defaultAttackTime set just above is
        // always 0 here. In the table, an InsideDistance of 10 limits an entry to targets within
        // 10 units horizontally, an OutsideDistance of 10 limits it to targets at least 10 away,
        // and entries without either are free of range; Fighting applies these checks.
        attackMethods = new WeaponAttackMethod();
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate { AttackMethodAction = TripleContinuousAttackAttackMethod, InsideDistance = CloseAttackDistance });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate { AttackMethodAction = DoubleContinuousAttackAttackMethod, InsideDistance = CloseAttackDistance });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate { AttackMethodAction = StaggeredFallingSwordsAttackMethod, InsideDistance = CloseAttackDistance });
        // The long thrust carries only OutsideDistance, so Fighting keeps it for targets 10 or
        // more units away and rerolls it when the target is closer.
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate { AttackMethodAction = ForwardStabAttackMethod, OutsideDistance = CloseAttackDistance });
        // The two teleport combos carry ReadyAttackCDTime 15 and no distance, so Fighting's reroll
        // loop accepts them at any range as long as they do not clash with the previous pick.
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate { AttackMethodAction = RingFallingSwordsDownSlashAttackMethod, ReadyAttackCDTime = 15f });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate { AttackMethodAction = ForwardStabDownSlashAttackMethod, ReadyAttackCDTime = 15f });
        // The sword rain sets neither distance nor cooldown, so it is usable at any range.
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate { AttackMethodAction = ObliqueSwordRainAttackMethod });
    }

    /// <summary>
    /// 角色战斗行为
    /// </summary>
    protected override void Fighting()
    {
        //不能行动时=>no
        if (!targetController || !AllowAction)
        {
            // Without a target, or while actions are blocked, nothing happens and no attack timer
            // is started.
            return;
        }

        //是否追踪的角色死亡
        if (targetController.IsDeath)
        {
            // A dead target is dropped and the boss resets to idle. The first check then stops
            // Fighting until a new target is set.
            targetController = null;
            ResetToIdle(false);
            return;
        }

        //是否允许转变朝向
        if (isAllowChangeDirection)
        {
            // Facing follows the target's 2D offset, with isAttacking passed along.
            // isAllowChangeDirection is cleared when an attack starts, so the boss keeps its
            // facing through the attack.
            FaceToTarget((Vector2)targetController.transform.position - (Vector2)transform.position, isAttacking);
        }

        //阶段一额外增加判断
        if (stage <= 1)
        {
            // This is a one-way switch to stage 2 at half HP: with MaxHP 1680 it triggers at 840
            // or below. The new interval from [0, 0.3] also becomes initialAttackIntervalTime, the
            // base that each later attack jitters around. Nothing here sets stage back to 1.
            if (CharacterData.HP <= CharacterData.MaxHP * 0.5f)
            {
                //减少攻击CD时间
                AttackIntervalTime = UnityEngine.Random.Range(0f, 0.3f);
                initialAttackIntervalTime = AttackIntervalTime;

                //阶段二了
                stage = 2;
            }
        }

        //在攻击中=>no
        if (isAttacking)
        {
            // Past this point the keyed Attack countdown is started with defaultAttackTime as a
            // delay. Its callback acts only if AllowAction still holds. The timer's condition
            // delegate also requires that the boss is not in the hurt or death animation and is
            // not stunned.
            return;
        }

        //攻击方式集合存在=>yes
        if (attackMethods != null && attackMethods.AttackMethodDateList.Count > 0)
        {
            //自定义计时器
            ToolExpand.TimeExpand.StartCountdownTiming(this, this, "Attack", AttackIntervalTime, 0, () =>
            {
                //存活中=>yes
                if (AllowAction)
                {
                    //获取随机攻击方式
                    WeaponAttackMethodDate _attackMethodDate = RandomWeaponAttackMethod(attackMethods);

                    //随机25次攻击方式
                    int currentRandomAttackMethodDateCount = 25;
                    // The reroll loop runs only when the pick has a distance limit or clashes with
                    // the last attack, meaning it is the same entry or both are marked
                    // IsNotAllowContinuous. The counter drops before any check, so at most 24
                    // rerolls happen; when it runs out, the latest roll is used even if it fails.
                    // A pick that passes every check leaves through the final break.
                    while (_attackMethodDate.InsideDistance != 0f || _attackMethodDate.OutsideDistance != 0f || (lastAttackMethodDate != null && (lastAttackMethodDate.Equals(_attackMethodDate) || (lastAttackMethodDate.IsNotAllowContinuous && _attackMethodDate.IsNotAllowContinuous))))
                    {
                        currentRandomAttackMethodDateCount -= 1;
                        if (currentRandomAttackMethodDateCount <= 0)
                        {
                            break;
                        }

                        //存在上次攻击方式，并允许重复攻击=>否，重新随机攻击方式
                        if (lastAttackMethodDate != null && (lastAttackMethodDate.Equals(_attackMethodDate) || (lastAttackMethodDate.IsNotAllowContinuous && _attackMethodDate.IsNotAllowContinuous)))
                        {
                            // A clash with the previous attack is rerolled first, before any
                            // distance test runs.
                            _attackMethodDate = RandomWeaponAttackMethod(attackMethods);
                            continue;
                        }

                        //当前角色与追踪角色的距离
                        float _sqrMagnitudeDistance = UnityEngine.Mathf.Abs(transform.position.x - targetController.transform.position.x);

                        //包括攻击距离
                        if (_attackMethodDate.InsideDistance < 0f)
                        {
                            //Raycast方式射线
                            if (UnityEngine.Physics.Raycast(new UnityEngine.Ray(BodyDirection.position, -BodyDirection.right), out UnityEngine.RaycastHit hit, UnityEngine.Mathf.Abs(_attackMethodDate.InsideDistance), UnityEngine.LayerMask.GetMask("SceneObjectLayer")) && hit.transform.CompareTag("Wall"))
                            {
                                // A negative InsideDistance means a wall check instead of a range
                                // check. A ray of length |InsideDistance| is cast behind the body
                                // on SceneObjectLayer, and a hit tagged Wall rejects the pick. The
                                // distance used by the other checks is only the horizontal gap
                                // |Δx|, not a squared length.
                                _attackMethodDate = RandomWeaponAttackMethod(attackMethods);
                                continue;
                            }
                        }
                        else if (_attackMethodDate.InsideDistance > 0f && _sqrMagnitudeDistance > _attackMethodDate.InsideDistance)
                        {
                            // A positive InsideDistance is a maximum range: with 10 here, a target
                            // 12 units away rejects the three close combos.
                            _attackMethodDate = RandomWeaponAttackMethod(attackMethods);
                            continue;
                        }

                        //范围=>不超正无穷大
                        if (_attackMethodDate.OutsideDistance > 0f && _sqrMagnitudeDistance < _attackMethodDate.OutsideDistance)
                        {
                            // A positive OutsideDistance is a minimum range: a target 6 units away
                            // rejects the thrust, while one 10 or more away keeps it.
                            _attackMethodDate = RandomWeaponAttackMethod(attackMethods);
                            continue;
                        }

                        //满足条件随机到不是一样的攻击方法
                        break;
                    }

                    //获取随机值的攻击方法不为null=>yes,执行攻击方式
                    currentAttackMethodDate = _attackMethodDate;
                    // The pick is remembered even when null, so the next selection compares
                    // against it. A null pick returns here, leaving isAttacking false and no
                    // attack run.
                    lastAttackMethodDate = currentAttackMethodDate;
                    if (currentAttackMethodDate == null)
                    {
                        return;
                    }

                    //执行攻击方法后状态
                    isAttacking = true;
                    // Locking facing and zeroing noForceDirection hold the boss's orientation
                    // during the attack. defaultAttackTime, the delay passed to the Attack timer,
                    // stays 0 from the first attack on.
                    isAllowChangeDirection = false;
                    noForceDirection = 0f;
                    //应对Boss打断攻击解决卡在对应攻击动作问题
                    allowBreakAnimation = false;
                    defaultAttackTime = 0f;

                    //攻击间隔时间必须修改该时间
                    AttackIntervalTime = initialAttackIntervalTime + UnityEngine.Random.Range(-initialAttackIntervalTime/2f, initialAttackIntervalTime/2f);
                    // Each attack draws a fresh gap of initialAttackIntervalTime plus or minus
                    // half of it, so a base of 0.2 gives a next wait in [0.1, 0.3]. The action
                    // runs last, after all state is set, because the ring combo may call AttackEnd
                    // and overwrite AttackIntervalTime at once.
                    currentAttackMethodDate.AttackMethodAction?.Invoke();
                }
            }, null, () => AllowAction && !CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.受伤, CharacterAnimationStatusEnum.死亡) && !IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩), null, null, defaultAttackTime, TimeEnum.deltaTime);
        }
    }

    #region 二连击攻击方式
    /// <summary>
    /// 二连击攻击
    /// </summary>
    private void DoubleContinuousAttackAttackMethod()
    {
        // MoveToCloseRangeAttack receives 7.5, and the animation switch runs as its callback. The
        // hits themselves come from the animation-event methods below.
        UnityEngine.Debug.Log("二连击");

        //移动到近距离攻击（远了挨打）
        MoveToCloseRangeAttack(7.5f, () =>
        {
            //直接切换动画(同名动画切换的时候,必须指定时间,但编辑器播放正常)
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.DoubleContinuousAttack", 0.25f, 0);
        });
    }

    /// <summary>
    /// 创建二连击特效音效,动画事件使用
    /// </summary>
    public void CreateDoubleContinuousAttackSound()
    {
        // This method is called from an animation event. The sound is attached to the boss's
        // GameObject and plays once SoundManage hands over the AudioSource.
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, $"{soundResourcesPrefabsPath}DoubleContinuousAttack", (AudioSource audioSource) =>
        {
            audioSource.Play();
        });
    }

    /// <summary>
    /// 创建二连击特效
    /// </summary>
    /// <param name="attackIndex"></param>
    public void CreateDoubleContinuousAttackEffect(int attackIndex)
    {
        // attackIndex comes from the animation event: 1 and 2 pick the two swings, and any other
        // value leaves attackEffectName empty, so the method returns without spawning. The frame
        // numbers are keys into the effect's event table.
        int startColliderFrame = 0;
        int endColliderFrame = 0;
        int setParentNullFrame = 0;
        Vector3 attackForce = Vector3.zero;
        float cameraShakeTime = 0f;
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;
        string attackEffectName = string.Empty;
        switch (attackIndex)
        {
            case 1:
                attackEffectName = $"Effect_DoubleContinuousAttack_AttackA";
                startColliderFrame = 5;
                endColliderFrame = 20;
                // Each swing opens its collider at frame 5, detaches from the boss at frame 10 so
                // the slash stops following the boss, and closes at frame 20.
                setParentNullFrame = 10;
                attackForce = new Vector3(10f, 0f);
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector2.one * 10f;
                break;

            case 2:
                attackEffectName = $"Effect_DoubleContinuousAttack_AttackB";
                startColliderFrame = 5;
                endColliderFrame = 20;
                setParentNullFrame = 10;
                attackForce = new Vector3(10f, 0f);
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector2.one * 10f;
                break;
        }

        if (string.IsNullOrEmpty(attackEffectName))
        {
            return;
        }

        //定义特效加载路径
        attackEffectName = $"{loadResourcesPrefabsPath}{attackEffectName}{(BodyDirection.right.x > 0 ? "_Right" : "_Left")}";

        //加载资源（异步）
        ToolExpand.CreateEffect(attackEffectName, this, Vector3.negativeInfinity, Quaternion.identity, (EffectController effectController) =>
        {
            //添加受击隐藏的特效
            AddBeHurtHideEffect(effectController);
            // The effect loads asynchronously, so its parent and position are set in the callback.
            // It is parented to the boss and placed at the boss's x and y with z set to 0. The
            // _Right or _Left suffix chosen above from BodyDirection.right.x selects the mirrored
            // prefab.
            effectController.transform.SetParent(transform);
            effectController.transform.position = (Vector3)(Vector2)transform.position;
            // Equal start and end frames would leave a purely visual slash with no damage or
            // collider actions. This check also keeps the dictionary initializer below from adding
            // the same key twice, which Dictionary.Add rejects.
            if (startColliderFrame == endColliderFrame)
            {
                return;
            }

            //设置伤害值
            effectController.SetHurtValue(25f + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
            // Damage is 25 + (AtMapIndex − 1) × 25 × AdditionalAttackPowerPercentage, so at map 3
            // with 0.2 it is 25 + 50 × 0.2 = 35. Only the opening frame carries push force and
            // camera shake; the closing call passes empty values.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                    {
                        {
                            startColliderFrame,() =>
                            {
                                effectController.OpenClosedCollider(true, true,attackForce,cameraShakeTime,cameraShakeStrength,true);
                            }
                        },
                        {
                            endColliderFrame,() =>
                            {
                                effectController.OpenClosedCollider(false, true, Vector3.negativeInfinity, 0f, Vector3.negativeInfinity, true);
                            }
                        },
                        {
                            setParentNullFrame,() =>
                            {
                                effectController.transform.SetParent(null);
                            }
                        },
                    }
            );
        }, false, true);
    }
    #endregion

    #region 突刺攻击方式
    /// <summary>
    /// 突刺攻击
    /// </summary>
    private void ForwardStabAttackMethod()
    {
        UnityEngine.Debug.Log("突刺");
        // Fighting picks this long thrust for targets at least 10 units away. The warning, the hit
        // on the boss and the shadow clone are spawned by the animation-event methods below.
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.ForwardStab", 0.25f, 0);
    }

    /// <summary>
    /// 创建突刺攻击警示,动画事件使用
    /// </summary>
    public void CreateForwardStabAttackWarning()             
    { 
        //生成条状预警框
        ToolExpand.CreateEffect($"{loadResourcesPrefabsPath}Effect_ForwardStab_AttackWarning", this, transform.position, BodyDirection.rotation,null, false, true,null,true,true);

        //音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, $"{soundResourcesPrefabsPath}ForwardStab", (AudioSource audioSource) =>
        {
            // The warning bar spawned above sits at the boss's position with the body's rotation,
            // so it lies along the thrust. This sound is created at the same event.
            audioSource.Play();
        });
    }

    /// <summary>
    /// 创建突刺特效
    /// </summary>
    public void CreateForwardStabEffect()
    {
        // Position and body rotation are captured now, so the clone and its stab use the facing at
        // the moment of the event, even if the boss turns while the effects load.
        Vector3 createPosition = (Vector3)(Vector2)transform.position;
        Quaternion quaternion = this.BodyDirection.rotation;

        //生成实体
        string effectPreabsPath = $"{loadResourcesPrefabsPath}Effect_ForwardStabOnSelf";
        // The first effect is a hit attached to the boss itself. At its frame 32 the collider
        // closes and the effect detaches from the boss.
        ToolExpand.CreateEffect(effectPreabsPath, this, Vector3.negativeInfinity, quaternion, (EffectController effectController) =>
        {
            //添加受击隐藏的特效
            AddBeHurtHideEffect(effectController);
            effectController.transform.SetParent(transform);
            effectController.transform.position = (Vector3)(Vector2)transform.position;
            // The collider opens right after spawn, before any frame action, so this hit is live
            // from spawn until frame 32.
            effectController.OpenClosedCollider(true, true, Vector3.negativeInfinity, 0f, Vector3.negativeInfinity, true);
            // Damage is 20 + (AtMapIndex − 1) × 20 × AdditionalAttackPowerPercentage, which at map
            // 3 with 0.2 is 28.
            effectController.SetHurtValue(20f + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
           {
               //设置碰撞器
               {
                   32,() => {
                       effectController.OpenClosedCollider(false, true, Vector3.negativeInfinity, 0f, Vector3.negativeInfinity, true);
                        effectController.transform.SetParent(null);
                   }
               }
           }
            );
        }, false, true);

        //动作特效生成残影
        effectPreabsPath = $"{loadResourcesPrefabsPath}Effect_AShadowClone{(BodyDirection.right.x > 0 ? "_Right" : "_Left")}";
        // The second effect is a shadow clone at the captured position. Its Animator copies the
        // boss's Direction float so it faces the same way, a warning bar marks its path, and at
        // its frame 25 the actual stab spawns on it.
        ToolExpand.CreateEffect(effectPreabsPath, this, createPosition, transform.rotation, (EffectController ec_AShadowClone) =>
        {
            //设置残影特效动画方向与角色的一致(直接传值)
            Animator animator = ec_AShadowClone.GetComponent<Animator>();
            if (animator)
            {
                animator.SetFloat("Direction",CharacterAnimator.GetFloat("Direction"));
            }

            //生成残影特效警告框
            effectPreabsPath = $"{loadResourcesPrefabsPath}Effect_ForwardStab_AttackWarning";
            ToolExpand.CreateEffect(effectPreabsPath, this, ec_AShadowClone.transform.position, BodyDirection.rotation,null, false, true, null, true, true);
            ec_AShadowClone.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                //生成残影特效
                {
                    25,()=>
                    {
                        //生成残影(在残影位置生成)
                        effectPreabsPath = $"{loadResourcesPrefabsPath}Effect_ForwardStab";
                        ToolExpand.CreateEffect(effectPreabsPath, this, Vector3.negativeInfinity, quaternion, (EffectController ec_ForwardStab) =>
                        {
                            // The stab rides on the clone: parenting and a zero local position
                            // keep it there while the clone is pushed with force 45 along the
                            // stab's right axis, which follows the captured body rotation.
                            ec_ForwardStab.transform.SetParent(ec_AShadowClone.transform);
                            //特效重置
                            ec_ForwardStab.transform.localPosition = Vector3.zero;

                            //设置碰撞器
                            ec_AShadowClone.OpenClosedCollider(true, true, Vector3.negativeInfinity, 0f, Vector3.negativeInfinity, true);

                            //位移
                            ec_AShadowClone.AddForce(ec_ForwardStab.transform.right * 45f);

                            //攻击碰撞器关闭
                            ec_AShadowClone.AddEventAction(55, () => {
                                    //设置碰撞器
                                    ec_AShadowClone.OpenClosedCollider(false, true, Vector3.negativeInfinity, 0f, Vector3.negativeInfinity, true);
                                    // At clone frame 55 the hit ends. The collider turns off, the
                                    // clone's velocity is zeroed, and both the stab and the clone
                                    // are pushed back to the pool.
                                    ec_AShadowClone.rb.velocity = Vector3.zero;

                                    //推入对象池
                                    ec_ForwardStab.PushPool();
                                    ec_AShadowClone.PushPool();
                                });
                        }, false, true);
                    }
                }
            });
        }, false, true);
    }
    #endregion

    #region 斜剑雨攻击方式
    /// <summary>
    /// 斜剑雨攻击
    /// </summary>
    private void ObliqueSwordRainAttackMethod()
    {
        UnityEngine.Debug.Log("斜剑雨");
        // This attack works at any range. The start effect and the sword volleys come from the two
        // animation-event methods below.
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.ObliqueSwordRain", 0.25f, 0);
    }

    /// <summary>
    /// 创建斜剑雨攻击开始特效,动画关键帧使用
    /// </summary>
    public void CreateObliqueSwordRainStartEffect()
    {
        // The start effect mirrors with the facing and sits at the boss's local origin as a child,
        // so it follows the boss. The sound starts at the same event.
        ToolExpand.CreateEffect($"{loadResourcesPrefabsPath}Effect_ObliqueSwordRain{(BodyDirection.right.x > 0 ? "_Right" : "_Left")}", this, Vector3.negativeInfinity, Quaternion.identity, (EffectController effectController) =>
        {
            //添加受击隐藏的特效
            AddBeHurtHideEffect(effectController);
            effectController.transform.SetParent(transform);
            effectController.transform.localPosition = Vector3.zero;
        }, false, true);

        //音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, $"{soundResourcesPrefabsPath}ObliqueSwordRain", (AudioSource audioSource) =>
        {
            audioSource.Play();
        });
    }

    /// <summary>
    /// 创建斜剑雨攻击剑特效,动画关键帧使用
    /// </summary>
    public void CreateObliqueSwordRainEffect()
    {
        //示例生成位置
        string effectPreabsPath = $"{loadResourcesPrefabsPath}Effect_ObliqueSwordRain_FallingSword";
        // All swords share this rotation, the body rotation turned a further −45° about z. Each
        // sword is later pushed 50 along its own right axis, so the volley flies diagonally.
        Quaternion quaternion = this.BodyDirection.rotation * Quaternion.AngleAxis(-45f, Vector3.forward);

        //创建生成的基准位置(朝向一侧的镜头边界,与地面持平)
        float rightDirectionPointX = this.BodyDirection.right.x > 0 ? BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeRight.x : BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeLeft.x;
        // The base point is the camera edge on the side the boss faces, at ground height, or at
        // the boss's own y when no ground was cached.
        float rightDirectionPointY = transform.position.y;
        //获取地表高度(游戏启动时获取过一次地表信息,没有变动过地表的情况下读取上次射线信息)
        if (groundHitInfo.transform)
        {
            rightDirectionPointY = groundHitInfo.point.y;
        }

        //生成基准位置
        Vector3 rayPosition = new Vector3(rightDirectionPointX, rightDirectionPointY);

        //剑生成位置距基准位置的距离
        float distanceX = BaseSingleManage<CameraManage>.Instance.CameraHalf.x * 2.25f;

        //剑与剑的实例化间隔时间
        float perCreateIntervalTime = 0.25f;

        //执行次数
        int cycleCount = UnityEngine.Random.Range(5, 11);

        //每次剑实例化数量
        int singleCreateCount = 2;

        //额外增减值
        int additionalCount = 1;
        // Rounds alternate between two and three swords. At 50% odds the first round has three and
        // the step starts at −1, giving 3, 2, 3, and so on; otherwise the rounds go 2, 3, 2.
        // cycleCount from the int overload Random.Range(5, 11) is 5 to 10, because the upper bound
        // is excluded.
        if(ToolExpand.RandomProbability(50f))
        {
            singleCreateCount = 3;
            additionalCount = -additionalCount;
        }

        // The timer is keyed by this method's name, so the stun check inside can stop it. Each
        // tick spawns one round; a stun stops the timer and drops the current round.
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, nameof(CreateObliqueSwordRainEffect), perCreateIntervalTime, cycleCount, () =>
        {
            //晕眩停止后续角度计时器
            if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
            {
                ToolExpand.TimeExpand.StopCountdownTiming(this, nameof(CreateObliqueSwordRainEffect));
                return;
            }

            //发射了指定数量剑
            float intervalAngle = 60f / (singleCreateCount + 1);
            // Swords fan over 60°. With two swords the step is 60 / 3 = 20°, giving 20° and 40°;
            // with three it is 15°, giving 15°, 30° and 45°. Each position lies distanceX (2.25
            // camera half-widths) from the base point toward the boss's rear, tilted upward by its
            // angle. Facing right, the 20° sword sits up and to the left of the right camera edge.
            for (int i = 0; i < singleCreateCount; i++)
            {
                //获取生成的位置,角色面相的方向位置，角度延长偏移原点到创建位置
                Vector3 createPosition = rayPosition + Quaternion.AngleAxis(intervalAngle * (i + 1) * -BodyDirection.right.x, UnityEngine.Vector3.forward) * -BodyDirection.right * distanceX;

                //执行攻击
                ToolExpand.CreateEffect(effectPreabsPath, this, createPosition, quaternion, (EffectController effectController) =>
                {
                    // At frame 5 each sword opens its collider, gets a hurt value of 20 +
                    // (AtMapIndex − 1) × 20 × AdditionalAttackPowerPercentage, and is pushed 50
                    // along its right axis.
                    effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                    {
                        {
                            5, () =>
                            {
                                //生成碰撞器(动画关键帧使用)
                                effectController.OpenClosedCollider(true, true, Vector3.negativeInfinity, 0f, Vector3.negativeInfinity, true);

                                //设置伤害值
                                effectController.SetHurtValue(20f + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);

                                //设置剑位移
                                effectController.AddForce(effectController.transform.right * 50f);
                            }
                        }
                    });
                }, false, true);
            }

            //下一轮，数量增减交替
            singleCreateCount += additionalCount;
            //额外增减值
            additionalCount = -additionalCount;

        }, null, null, null, null, perCreateIntervalTime,TimeEnum.deltaTime);
    }
    #endregion

    #region 交错落剑攻击方式
    /// <summary>
    /// 交错落剑攻击
    /// </summary>
    private void StaggeredFallingSwordsAttackMethod()
    {
        UnityEngine.Debug.Log("交错落剑");
        // Fighting picks this attack for targets within 10 units. The swords are spawned by the
        // two animation-event methods below.
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.StaggeredFallingSwords", 0.25f, 0);
    }

    /// <summary>
    /// 创建交错落剑开始特效,动画关键帧使用
    /// </summary>
    public void CreateStaggeredFallingSwordsStartEffect()
    {
        // The start effect is parented at the boss's local origin. The sound is created
        // asynchronously at the boss's position and skipped if the AudioSource is already gone
        // when the callback runs.
        ToolExpand.CreateEffect($"{loadResourcesPrefabsPath}Effect_StaggeredFallingSwords", this, Vector3.negativeInfinity, Quaternion.identity, (EffectController effectController) =>
        {
            //添加受击隐藏的特效
            AddBeHurtHideEffect(effectController);
            effectController.transform.SetParent(transform);
            effectController.transform.localPosition = Vector3.zero;
        }, false, true);

        //异步方式创建音效
        BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, transform.position, $"{soundResourcesPrefabsPath}StaggeredFallingSwords", this, audioSource =>
        {
            //异步生成的音效已销毁=>不播放
            if (!audioSource)
            {
                return;
            }
            audioSource.Play();
        });
    }

    /// <summary>
    /// 创建交错落剑攻击剑特效,动画关键帧使用
    /// </summary>
    public void CreateStaggeredFallingSwordsEffect()
    {
        //目标角色不存在或晕眩=>结束攻击
        if(!targetController || IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
        {
            // No target or a stun ends the attack at once through AttackEnd, before any timer
            // starts.
            AttackEnd();
            return;
        }

        //循环次数
        int cycleNumber = 2;

        //循环计次
        int currentCycleNumber = 0;

        //首轮创建个数(每轮减少2把)
        int startCreateCount = 8;

        //每把剑与剑之间的区域间隔
        float intervalDistance = 10f;

        //记录生成的方向位置
        float positionX = targetController.transform.position.x - 15f;
        // createSwordsDistance is the x span of the first round: 8 / 2 × 10 + 8 / 2 × (10 / 3) ≈
        // 40 + 13.3 = 53.3. The start x is the target's x − 15, clamped between the left camera
        // edge + 5 and the right edge − 5 − 53.3, which keeps that whole first round inside the
        // camera range. The start x is fixed for both rounds.
        float createSwordsDistance = startCreateCount / 2 * intervalDistance + (startCreateCount / 2 * (intervalDistance / 3));
        //控制在地图范围内
        positionX = Mathf.Clamp(positionX, BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeLeft.x + 5f, BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeRight.x - 5f - createSwordsDistance);

        //每次执行间隔
        float perCycleTime = 1f;

        //自定义计时器
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, nameof(CreateStaggeredFallingSwordsEffect), perCycleTime, cycleNumber, () =>
        {
            // The timer runs two ticks, one second apart. A stun stops the timer by its key and
            // skips the round.
            if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
            {
                ToolExpand.TimeExpand.StopCountdownTiming(this, nameof(CreateStaggeredFallingSwordsEffect));
                return;
            }

            //数量必须降序且偶数方式指定剑数
            int currentStartCreateCount = startCreateCount - (currentCycleNumber * 2);

            // Round k spawns 8 − 2k swords, so 8 and then 6. Swords appear 20 above the ground
            // height, or above the boss's y when no ground was cached.
            float rayStartY = transform.position.y;
            //是否碰撞到地表(用于生成特效的Y坐标)
            if (groundHitInfo.transform)
            {
                rayStartY = groundHitInfo.point.y;
            }

            // Each round starts 5k further right; even indices then step by 10 / 3 and odd ones by
            // 10, so swords come in close pairs. Round 0 lands at offsets ≈3.3, 13.3, 16.7, 26.7
            // up to 53.3, and round 1 at ≈8.3, 18.3, 21.7, 31.7, 35 and 45.
            float intervalPositionX = (currentCycleNumber * 5f);
            for (int i = 0; i < currentStartCreateCount; i++)
            {
                float currentRotateAngle = 0f;
                // In each pair the even sword is tilted −45°, pointing down-right, and the odd one
                // −135°, pointing down-left from 10 units further right, so their paths cross.
                if (i % 2 != 0)
                {
                    currentRotateAngle = -90f;
                    intervalPositionX += intervalDistance;
                }
                else
                {
                    intervalPositionX += intervalDistance / 3f;
                }

                //生成位置(地表上方20的高度，为了有下落时间)
                Vector3 startShootPosition = new Vector3(positionX + intervalPositionX, rayStartY + 20f);
                //生成开始特效
                Quaternion currentQuaternion = Quaternion.AngleAxis(-45f + currentRotateAngle, UnityEngine.Vector3.forward);
                string effectPreabsPath = $"{loadResourcesPrefabsPath}Effect_StaggeredFallingSwordsStart";
                // The start effect marks the spot. At its frame 22 the falling sword spawns at the
                // marker's 2D position and rotation, opens its collider, gets the 20-based damage
                // and is pushed 45 along its right axis.
                ToolExpand.CreateEffect(effectPreabsPath, this, startShootPosition, currentQuaternion, (EffectController ec_StaggeredFallingSwordsStart) =>
                {
                    ec_StaggeredFallingSwordsStart.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                        {
                            {
                                22,()=>
                                {
                                    //生成下落特效
                                    effectPreabsPath = $"{loadResourcesPrefabsPath}Effect_StaggeredFallingSwords_FallingSword";
                                    ToolExpand.CreateEffect(effectPreabsPath, this, (Vector3)(Vector2)ec_StaggeredFallingSwordsStart.transform.position, ec_StaggeredFallingSwordsStart.transform.rotation, (EffectController ec_FallingSword) =>
                                    {
                                        //生成碰撞器(动画关键帧使用)
                                        ec_FallingSword.OpenClosedCollider(true, true, Vector3.negativeInfinity, 0f, Vector3.negativeInfinity, true);

                                        //设置伤害值
                                        ec_FallingSword.SetHurtValue(20f + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);

                                        ec_FallingSword.AddForce(ec_FallingSword.transform.right * 45f);
                                    }, false, true);
                                }
                            }
                        }
                    );
                }, false, true);
            }

            //完成本次剑创建
            currentCycleNumber += 1;

        }, null, null, null, null, perCycleTime, TimeEnum.deltaTime);
    }
    #endregion

    #region 三连击攻击方式
    /// <summary>
    /// 三连击攻击
    /// </summary>
    private void TripleContinuousAttackAttackMethod()
    {
        // MoveToCloseRangeAttack receives 7.5, and the animation switch runs as its callback. The
        // three hits come from the animation-event method below.
        UnityEngine.Debug.Log("三连击");

        //移动到近距离攻击（远了挨打）
        MoveToCloseRangeAttack(7.5f, () =>
        {
            //直接切换动画(同名动画切换的时候,必须指定时间,但编辑器播放正常)
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.TripleContinuousAttack", 0.25f, 0);
        });
    }

    /// <summary>
    /// 创建三连击特效音效,动画事件使用
    /// </summary>
    public void CreateTripleContinuousAttackSound()
    {
        // This is called from an animation event. The sound is attached to the boss's GameObject
        // and plays once the AudioSource is handed over.
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, $"{soundResourcesPrefabsPath}TripleContinuousAttack", (AudioSource audioSource) =>
        {
            audioSource.Play();
        });
    }
    /// <summary>
    /// 创建三连击特效
    /// </summary>
    /// <param name="attackIndex"></param>
    public void CreateTripleContinuousAttackEffect(int attackIndex)
    {
        // attackIndex 1 to 3 selects the swing: 1 and 2 hit from frame 5 to 13, and the third from
        // frame 7 to 17. Any other index returns without spawning. Unlike the double attack, these
        // effects are never detached from the boss.
        int startColliderFrame = 0;
        int endColliderFrame = 0;
        Vector3 attackForce = Vector3.zero;
        float cameraShakeTime = 0f;
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;
        string attackEffectName = string.Empty;
        switch (attackIndex)
        {
            case 1:
                attackEffectName = $"Effect_TripleContinuousAttack_AttackA";
                startColliderFrame = 5;
                endColliderFrame = 13;
                attackForce = new Vector3(10f, 0f);
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector2.one * 10f;
                break;
            case 2:
                attackEffectName = $"Effect_TripleContinuousAttack_AttackB";
                startColliderFrame = 5;
                endColliderFrame = 13;
                attackForce = new Vector3(10f, 0f);
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector2.one * 10f;
                break;
            case 3:
                attackEffectName = $"Effect_TripleContinuousAttack_AttackC";
                startColliderFrame = 7;
                endColliderFrame = 17;
                attackForce = new Vector3(10f, 0f);
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector2.one * 10f;
                break;
        }

        if (string.IsNullOrEmpty(attackEffectName))
        {
            return;
        }

        //定义特效加载路径
        attackEffectName = $"{loadResourcesPrefabsPath}{attackEffectName}{(BodyDirection.right.x > 0 ? "_Right" : "_Left")}";

        //加载资源（异步）
        ToolExpand.CreateEffect(attackEffectName, this, Vector3.negativeInfinity, Quaternion.identity, (EffectController effectController) =>
        {
            //添加受击隐藏的特效
            AddBeHurtHideEffect(effectController);
            effectController.transform.SetParent(transform);
            effectController.transform.position = (Vector3)(Vector2)transform.position;
            if (startColliderFrame == endColliderFrame)
            {
                return;
            }

            //设置伤害值
            effectController.SetHurtValue(25f + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
            // Damage uses the same 25-based formula as the double attack, 35 at map 3 with 0.2.
            // Knockback and camera shake come only with the opening frame.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                    {
                        {
                            startColliderFrame,() =>
                            {
                                effectController.OpenClosedCollider(true, true,attackForce,cameraShakeTime,cameraShakeStrength,true);
                            }
                        },
                        {
                            endColliderFrame,() =>
                            {
                                effectController.OpenClosedCollider(false, true, Vector3.negativeInfinity, 0f, Vector3.negativeInfinity, true);
                            }
                        },
                    }
            );
        }, false, true);
    }
    #endregion

    #region 环形落剑下斩击组合方式
    /// <summary>
    /// 环形落剑下斩击组合
    /// </summary>
    private void RingFallingSwordsDownSlashAttackMethod()
    {
        // Two 20-unit rays go right and left from the target's body on SceneObjectLayer, matching
        // the 20-unit radius of the sword ring. A hit on either side, or no target, cancels the
        // combo. AttackIntervalTime is set to 0 after AttackEnd, so the next attack timer starts
        // with a zero interval.
        float distance = 20f;

        //射线检测=>断言目标为null或在阻挡视线=>是
        if (!targetController || UnityEngine.Physics.Raycast(new UnityEngine.Ray(targetController.BodyDirection.position, Vector3.right), distance, LayerMask.GetMask("SceneObjectLayer")) ||UnityEngine.Physics.Raycast(new UnityEngine.Ray(targetController.BodyDirection.position, Vector3.left), distance, LayerMask.GetMask("SceneObjectLayer")))
        {
            Debug.Log("AttackEnd");
            AttackEnd();
            AttackIntervalTime = 0f;
            return;
        }

        Debug.Log("环形落剑下斩击组合");

        //降刀音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, $"{soundResourcesPrefabsPath}RingFallingSwordsDownSlash", (AudioSource audioSource) =>
        {
            audioSource.Play();
        });

        //闪现开始特效
        Flash($"{loadResourcesPrefabsPath}Effect_FlashStart", (EffectController effectController) =>
        {
            // The flash-start effect spawns at the boss. If the target is gone or the boss is
            // stunned by the time it loads, the attack ends there and the collider is left
            // untouched.
            if (!targetController || IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))  //目标角色不存在或晕眩=>结束攻击
            {
                AttackEnd();
                return;
            }

            //关闭碰撞器(避免在瞬移过程中伤害判定)
            OpenCloseCollider(false);

            //动画关键帧调用环形落剑攻击方法
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                    {
                        {
                            35,()=>{
                                // At flash frame 35, a missing target restores the collider and
                                // ends the attack. Otherwise the boss hides its body and starts
                                // the ring; it stays hidden until frame 20 of DownSlash's
                                // flash-end effect.
                                if (!targetController)
                                {
                                    OpenCloseCollider(true);
                                    AttackEnd();
                                    return;
                                }
                                ShowHideBody(false);

                                //执行环形落剑攻击方法
                                RingFallingSwords();
                            }
                        }
                    }
            );
        });
    }

    /// <summary>
    /// 环形落剑攻剑方法
    /// </summary>
    private void RingFallingSwords()
    {
        //每次生成的剑的生成个数
        int createCount = 7;
        //已经生成了的数量
        int hadCreateCount = 0;

        //发射间隔
        float perCreate = 0.5f;

        //每把剑围绕角色旋转偏移方向
        float offsetAngle = 15f;

        //每把剑的偏移距离
        float distance = 20f;

        //每把剑与剑之间的区域角度间隔
        float intervalAngle = 180f / createCount;

        //目标朝向位置(锁定创建中心位置)
        Vector3 bodyDirectionPosition = (Vector3)(Vector2)targetController.BodyDirection.position;
        //是否碰撞到地表(用于生成特效的Y坐标)
        if (groundHitInfo.transform)
        {
            // The ring centre is the target's body position at this moment, moved to ground
            // height, so the swords aim where the target stood when the ring began.
            bodyDirectionPosition.y = groundHitInfo.point.y;
        }

        //自定义计时器
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, nameof(RingFallingSwords), perCreate, createCount, () =>
        {
            //剑反转偏移
            float rotateAngle = ((createCount - hadCreateCount) * intervalAngle - offsetAngle);

            //反转偏移角度
            Quaternion rotateAngleQuaternion = Quaternion.AngleAxis(rotateAngle - 180f, UnityEngine.Vector3.forward);

            //生成位置(目标朝向位置，角度延长偏移原点到创建位置)
            Vector3 createEffectPosition = bodyDirectionPosition + Quaternion.AngleAxis(rotateAngle, UnityEngine.Vector3.forward) * UnityEngine.Vector3.right * distance;

            //创建飞剑预警框
            string effectPreabsPath = $"{loadResourcesPrefabsPath}Effect_RingFallingSwordsStart";
            // Tick k (0 to 6) uses angle (7 − k) × 180/7 − 15, which runs from 165° for the first
            // sword down to ≈10.7° for the last. One sword appears every 0.5 s, sweeping from
            // upper left to upper right on radius 20. Each is rotated by angle − 180°, which
            // points its right axis at the centre: at 165° it sits about (−19.3, +5.2) from the
            // centre, facing −15°.
            ToolExpand.CreateEffect(effectPreabsPath, this, createEffectPosition, rotateAngleQuaternion, (EffectController ec_RingFallingSwordsStart) =>
            {
                ec_RingFallingSwordsStart.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                {
                    {
                        22,()=>
                        {
                            //创建飞剑位置一致
                            effectPreabsPath = $"{loadResourcesPrefabsPath}Effect_RingFallingSwords_FallingSwords";
                            // At the warning's frame 22 the flying sword spawns in the warning's
                            // place, opens its collider, gets the 20-based damage and is pushed 45
                            // along its right axis toward the centre.
                            ToolExpand.CreateEffect(effectPreabsPath, this, (Vector3)(Vector2)ec_RingFallingSwordsStart.transform.position, ec_RingFallingSwordsStart.transform.rotation,(EffectController ec_FallingSword)=>
                            {
                                //生成碰撞器(动画关键帧使用)
                                ec_FallingSword.OpenClosedCollider(true, true, Vector3.negativeInfinity, 0f, Vector3.negativeInfinity, true);

                                //设置伤害值
                                ec_FallingSword.SetHurtValue(20f + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);

                                ec_FallingSword.AddForce(ec_FallingSword.transform.right * 45f);

                            }, false, true);
                        }
                    }
                });
            }, false, true);

            //本次创建结束
            hadCreateCount += 1;

        }, () =>
        {
            // This is the follow-up delegate passed to the ring timer. It starts another keyed
            // timer with interval 1.5 and count 0, whose action ends the combo with
            // DownSlash(true).
            ToolExpand.TimeExpand.StartCountdownTiming(this, this, $"{nameof(RingFallingSwords)}DownSlash", 1.5f, 0, () =>
            {
                // DownSlash(true) plays the DownSlashToIdle variant that this combo finishes on.
                RingFallingSwordsDownSlash();
            });

        }, null, null, null, perCreate, TimeEnum.deltaTime);
    }

    /// <summary>
    /// 环形落剑攻斩方法
    /// </summary>
    private void RingFallingSwordsDownSlash()
    {
        //执行降幕斩击
        DownSlash(true);
    }
    #endregion

    #region 突刺下斩击组合方式
    /// <summary>
    /// 突刺下斩击组合
    /// </summary>
    private void ForwardStabDownSlashAttackMethod()
    {
        // This combo runs six steps on a keyed timer, one every 2 s. Each step teleports the boss
        // above the target or sends a shadow thrust across the screen from a camera edge.
        Debug.Log("突刺下斩击组合");

        // No target or a stun ends the combo before anything spawns.
        if (!targetController || IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))  //目标角色不存在或晕眩=>结束攻击
        {
            AttackEnd();
            return;
        }
        //当前执行的步骤
        int cycleNumber = 1;

        //发射间隔
        float perCreate = 2f;

        //获取地表高度(游戏启动时获取过一次地表信息,没有变动过地表的情况下读取上次射线信息)
        float groundPositionY = transform.position.y;
        // Ground y is read once here, and every shadow thrust of this combo spawns at that height.
        if (groundHitInfo.transform)
        {
            groundPositionY = groundHitInfo.point.y;
        }

        //自定义计时器
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "ForwardStabDownSlashAttack", perCreate, 6, () =>
        {
            // This is checked on every tick: a lost target or a stun stops the remaining steps by
            // their key.
            if (!targetController || IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))  //目标角色不存在或晕眩=>停止计时器
            {
                ToolExpand.TimeExpand.StopCountdownTiming(this, "ForwardStabDownSlashAttack");
                return;
            }

            // The steps in order: 1 flash and slash onto the target, 2 thrust from the right edge,
            // 3 slash, 4 thrust from the left edge, 5 thrust from the right edge, 6 final slash
            // into idle.
            switch (cycleNumber)
            {
                case 1:
                    // Step 1 repeats the ring combo's teleport. The boss flashes and turns its
                    // collider off; at flash frame 35 it either restores the collider and ends (no
                    // target) or hides its body and calls DownSlash(false).
                    BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, transform.position, $"{soundResourcesPrefabsPath}ForwardStabDownSlashAttack_ShadowForwardStab", this, audioSource =>
                    {
                        if (!audioSource)
                        {
                            return;
                        }
                        audioSource.Play();
                    });

                    //闪现开始特效
                    Flash($"{loadResourcesPrefabsPath}Effect_FlashStart", (EffectController effectController) =>
                    {
                        if (!targetController || IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))  //目标角色不存在或晕眩=>结束攻击
                        {
                            AttackEnd();
                            return;
                        }

                        //关闭碰撞器(避免在瞬移过程中伤害判定)
                        OpenCloseCollider(false);

                        //动画关键帧调用下降斩击
                        effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                            {
                                {
                                    35,()=>{
                                        if (!targetController)
                                        {
                                            OpenCloseCollider(true);
                                            AttackEnd();
                                            return;
                                        }
                                        ShowHideBody(false);
                                        DownSlash(false);
                                    }
                                }
                            }
                        );
                    });
                    break;

                case 2:
                    // Rotating 180° about y mirrors the thrust so it travels right to left from
                    // the right camera edge; Quaternion.identity at the left edge sends it left to
                    // right.
                    ShadowForwardStab(new Vector3(BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeRight.x, groundPositionY), Quaternion.AngleAxis(180f, Vector3.up));
                    break;

                case 3:
                    // Step 3 has no flash-start effect, because DownSlash itself moves the boss
                    // above the target.
                    DownSlash(false);
                    break;

                case 4:
                    ShadowForwardStab(new Vector3(BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeLeft.x, groundPositionY), Quaternion.identity);
                    break;

                case 5:
                    ShadowForwardStab(new Vector3(BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeRight.x, groundPositionY), Quaternion.AngleAxis(180f, Vector3.up));
                    break;

                case 6:
                    // Only the last slash uses DownSlashToIdle.
                    DownSlash(true);
                    break;
            }

            // The step counter starts at 1, so the first tick runs case 1.
            cycleNumber++;

        }, null, null, null, null, perCreate, TimeEnum.deltaTime);
    }

    /// <summary>
    /// 闪现
    /// </summary>
    /// <param name="effectPrefabPath"></param>
    /// <param name="callBack"></param>
    private void Flash(string effectPrefabPath, UnityAction<EffectController> callBack = null)
    {
        // An empty path returns without spawning and without calling callBack, so nothing the
        // caller chained to the effect, such as a teleport or slash, happens.
        if (string.IsNullOrEmpty(effectPrefabPath))
        {
            return;
        }

        //生成闪烁效果
        ToolExpand.CreateEffect(effectPrefabPath, this, transform.position, Quaternion.identity, (EffectController effectController) =>
        {
            // The effect is placed at the boss's current position. Callers attach their frame
            // actions in this callback, because the effect only exists once loading finishes.
            callBack?.Invoke(effectController);
        }, false, true);
    }

    /// <summary>
    /// 创建特效
    /// </summary>
    /// <param name="createPosition"></param>
    /// <param name="quaternion"></param>
    private void ShadowForwardStab(Vector3 createPosition, Quaternion quaternion)
    {
        //生成条状预警框
        string effectPreabsPath = $"{loadResourcesPrefabsPath}Effect_ForwardStab_AttackWarningLong";
        // A long warning bar appears at the given edge point. At its frame 15 a looping thrust
        // spawns at the same point and rotation. At the thrust's frame 5 its collider opens,
        // damage is set, and it is pushed 70 along its right axis, the largest force used in this
        // class.
        ToolExpand.CreateEffect(effectPreabsPath, this, createPosition, quaternion, (EffectController ec_AttackWarningLong) =>
        {
            ec_AttackWarningLong.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                {
                    {
                        15,()=>
                        {
                            //生成突刺特效
                            effectPreabsPath = $"{loadResourcesPrefabsPath}Effect_ForwardStabLooping";
                            ToolExpand.CreateEffect(effectPreabsPath, this, createPosition, quaternion, (EffectController ec_ForwardStabLooping) =>
                            {
                                ec_ForwardStabLooping.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                                {
                                    {
                                        5,()=>
                                        {
                                            ec_ForwardStabLooping.OpenClosedCollider(true, true, Vector3.negativeInfinity, 0f, Vector3.negativeInfinity, true);
                                            //设置伤害值
                                            ec_ForwardStabLooping.SetHurtValue(20f + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);

                                            ec_ForwardStabLooping.AddForce(ec_ForwardStabLooping.transform.right * 70f);
                                        }
                                    }
                                });
                            }, false, true);
                        }
                    }
                });
        }, false, true);

        //音效
        BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, createPosition, $"{soundResourcesPrefabsPath}ForwardStabDownSlashAttack_ShadowForwardStab", this, audioSource =>
        {
            // The sound is created at the spawn point on the camera edge, not at the boss.
            if (!audioSource)
            {
                return;
            }
            audioSource.Play();
        });
    }

    /// <summary>
    /// 下降斩击
    /// </summary>
    /// <param name="isToIdle"></param>
    private void DownSlash(bool isToIdle)
    {
        //目标角色对象=>非null=>yes
        if (!targetController)
        {
            // Without a target the boss does not move and no slash plays.
            return;
        }

        //获取地表高度(游戏启动时获取过一次地表信息,没有变动过地表的情况下读取上次射线信息)
        float groundPositionY = transform.position.y;
        // The boss is placed 15 above the ground height at the target's x: with ground y 0 and
        // target x 12 it lands at (12, 15).
        if (groundHitInfo.transform)
        {
            groundPositionY = groundHitInfo.point.y;
        }

        //生成方位在对方头上，15为距地表的高度
        transform.position = new Vector3(targetController.transform.position.x, groundPositionY + 15f);

        //降幕斩击音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, $"{soundResourcesPrefabsPath}DownSlash", (AudioSource audioSource) =>
        {
            audioSource.Play();
        });

        //闪现结束特效
        Flash($"{loadResourcesPrefabsPath}Effect_FlashEnd", (EffectController effectController) =>
        {
            //动画关键帧显示角色并播放下降斩击动画
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                    {
                        {
                            20,()=>{
                                // At frame 20 of the flash-end effect the body reappears and the
                                // chosen slash animation starts; CreateDownSlashEffect spawns the
                                // hit itself.
                                ShowHideBody(true);

                                //下降斩击动画
                                CharacterAnimator.CrossFadeInFixedTime(isToIdle?"Base Layer.DownSlashToIdle":"Base Layer.DownSlash", 0.25f, 0);
                            }
                        }
                    }
            );
        });
    }

    /// <summary>
    /// 创建下斩击
    /// </summary>
    public void CreateDownSlashEffect()
    {
        //创建降幕斩击
        float groundPositionY = transform.position.y;
        if (groundHitInfo.transform)
        {
            groundPositionY = groundHitInfo.point.y;
        }
        // The slash lands on the ground below the boss's current x, or at the boss's y when no
        // ground was cached.
        string effectPreabsPath= $"{loadResourcesPrefabsPath}Effect_DownSlash";
        Vector3 createPosition = new Vector3(transform.position.x, groundPositionY);
        ToolExpand.CreateEffect(effectPreabsPath, this, createPosition, Quaternion.identity, (EffectController effectController) =>
        {
            //添加受击隐藏的特效
            AddBeHurtHideEffect(effectController);

            //设置伤害值
            effectController.SetHurtValue(25f + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);

            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                {
                    {
                        5,() => {
                            //打开碰撞器
                            effectController.OpenClosedCollider(true, true, Vector3.negativeInfinity, 0f, Vector3.negativeInfinity, true);

                            // Frame 5 opens the colliders and then turns off Colliders[1], so only
                            // the others hit at first; this index needs the effect to have at
                            // least two colliders. Frame 12 calls OpenClosedCollider(true, …)
                            // again, and frame 20 closes them.
                            effectController.Colliders[1].enabled = false;
                        }
                    },
                    {
                        10,() => {
                            // Frame 10 shakes the camera for 0.25 with strength (10, 40), stronger
                            // on y than on x.
                            BaseSingleManage<CameraManage>.Instance.Shake(0.25f, new Vector3(10f, 40f));
                        }
                    },
                    {
                        12,() => {
                            effectController.OpenClosedCollider(true, true, Vector3.negativeInfinity, 0f, Vector3.negativeInfinity, true);
                        }
                    },
                    {
                        20,() => {
                            //关闭碰撞器
                            effectController.OpenClosedCollider(false, true, Vector3.negativeInfinity, 0f, Vector3.negativeInfinity, true);
                        }
                    }
                }
            );
        }, false, true);
    }

    /// <summary>
    /// Hides the body again. ShowHideBody(true) in DownSlash's flash-end action is what shows it at
    /// the next slash.
    /// </summary>
    public void DownSlashEnd()
    {
        ShowHideBody(false);
    }
    #endregion
}
