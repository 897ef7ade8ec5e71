/*
 * Runs the volcanic devil boss. InitCharacterController sets its stats, resource paths and
 * attach-point transforms, and fills an attack pool. Each Fighting call turns the boss toward its
 * target. While no attack is running, Fighting also arms an "Attack" countdown that picks a random
 * pool entry, trying to avoid a repeat, and invokes it. Most attack methods only cross-fade an
 * animator state; the public Create* methods spawn effects through ToolExpand.CreateEffect, scale
 * their damage by AtMapIndex and AdditionalAttackPowerPercentage, and open or close colliders on
 * effect frame numbers. The summoned slimes are kept in a list so that Death can kill them.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

/***
 *
 *  Title: "UnityGameFramework" 项目
 *         感染体熔岩魔头 敌人控制器类
 *
 *  Description:
 *         功能:
 *            1)初始化角色控制器
 *
 */
public class Enemy_VolcanicBoss_DevilController : EnemyBossController
{
    /// <summary>
    /// 左手位置
    /// </summary>
    private Transform leftHandPoint;

    /// <summary>
    /// 右手位置
    /// </summary>
    private Transform rightHandPoint;
    
    /// <summary>
    /// 召唤怪物列表
    /// </summary>
    private List<EnemyController> SummonMonstersList = new List<EnemyController>();
    
    /// <summary>
    /// 嘴巴位置
    /// </summary>
    private Transform mouthPoint;

    /// <summary>
    /// 左角位置
    /// </summary>
    private Transform leftHornPoint;

    /// <summary>
    /// 右角位置
    /// </summary>
    private Transform rightHornPoint;
    
    #region 边界方法

    /// <summary>
    /// 初始化角色控制器(使用这个方法可以初始化一些完成其他阶段才有效的任务,没有特殊情况,不要重写Start方法)
    /// </summary>
    /// <param name="characterSaveFileData"></param>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        //设置资源预制体和音频资源路径
        ResourcePrefabPath = "Prefabs/RandomMap/BossScene_Volcanic_Devil/BossPrefab/Volcanic_Boss_Devil";
        // Effect and sound lookups elsewhere append a prefab or clip name to these two prefixes,
        // so both must end with a slash.
        loadResourcesPrefabsPath = "Prefabs/Enemy/Volcanic/Boss_Devil/";
        soundResourcesPrefabsPath = "Enemy/Volcanic/Boss_Devil/";

        //初始化战斗下的移动速度
        FightingMoveSpeed = Speed;

        //初始化敌人名称
        EnemyName = "感染体熔岩恶魔";
        
        //设置默认攻击间隔时间
        AttackIntervalTime = Random.Range(0.5f, 1f);

        //初始化地图索引
        AtMapIndex = 4;

        //设置下一个场景
        nextGameScene = GameSceneEnum.冰原;

        //设置解锁穿戴物品的资源路径
        unlockWearItemResourcePath = "Prefabs/Item/WeaponItem/LavaClaw/Item_SceneIcon_LavaClaw";

        //初始化角色数据
        float baseHP = 1800f;
        // MaxHP grows with the map index. With AtMapIndex 4 it is 1800 + 3 * 1800 * r, so a random
        // factor r of 0.5 gives 4500. The r range comes from the randomAdditionalHP fields.
        CharacterData = new CharacterDataClass()
        {
            MaxHP = baseHP + (AtMapIndex - 1) * baseHP * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
            AttackPower = 10,
            AdditionalAttackPowerPercentage = Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
            CritProbability = 50,
            MaxToughness = 400,
            RestoreToughnessTime = 20f,
            RestoreToughnessValue = 50,
            BeHurtLevel = 4
        };
        // HP and toughness start full. They are copied after the object initializer, because MaxHP
        // is random and only known once it has been built.
        CharacterData.HP = CharacterData.MaxHP;
        CharacterData.Toughness = CharacterData.MaxToughness;

        //是否设置随机身体朝向
        isRandomBodyDirection = false;

        //是否不设置移动位置
        IsNotMovePosition = true;

        //初始化角色控制器
        base.InitCharacterController(characterSaveFileData);
        
        //初始化左手位置
        leftHandPoint = ToolExpand.FindTransformByName(transform, "LeftHandPoint");
        //初始化右手位置
        rightHandPoint = ToolExpand.FindTransformByName(transform, "RightHandPoint");
        //初始化嘴巴位置
        mouthPoint = ToolExpand.FindTransformByName(transform, "MouthPoint");
        //初始化左角位置
        leftHornPoint = ToolExpand.FindTransformByName(transform, "LeftHornPoint");
        //初始化右角位置
        rightHornPoint = ToolExpand.FindTransformByName(transform, "RightHornPoint");
        //寻找地面
        GetGround(out groundHitInfo, (Vector2)(transform.position + Vector3.up * 10));
        
        //初始化默认攻击时间
        defaultAttackTime = Mathf.Max(0f, AttackIntervalTime - 0.5f);
        
        //初始化攻击方法包
        attackMethods = new WeaponAttackMethod();
        // Seven attacks are registered. Fighting draws from this list at random. The summon attack
        // is added later, when the boss passes into stage 2.
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = PoundAttackMethod
        });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = SpitFireAttackMethod
        });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = CollectEnergyExplodeAttackMethod
        });
        // This attack and the next two carry a ReadyAttackCDTime of 10. The other entries keep the
        // default value.
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = TripleComboAttackAttackMethod,
            ReadyAttackCDTime = 10f
        });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = TripleComboPoundAttackAttackMethod,
            ReadyAttackCDTime = 10f
        });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = DoubleRayShootingAttackMethod,
            ReadyAttackCDTime = 10f
        });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = NormalAttackAttackMethod
        });
    }

    /// <summary>
    /// 战斗中
    /// </summary>
    protected override void Fighting()
    {
        // 检查是否存在目标控制器且允许行动
        if (!targetController || !AllowAction) {
            // With no target, or while actions are blocked, nothing is scheduled, so no attack can
            // start.
            return;
        }
        // 检查目标控制器是否已经死亡
        if (targetController.IsDeath)
        {
            // 将目标控制器设置为空
            targetController = null;
            
            // 将当前状态设置为闲置状态
            ResetToIdle();
            // A dead target is dropped and the boss goes back to idle, so the next attack never
            // aims at a corpse.
            return;
        }
        // 使角色朝向目标控制器
        FaceToTarget((Vector2)targetController.transform.position - (Vector2)transform.position, isAttacking, true);
        
        //第一阶段和士气半数状态
        if (stage <= 1 && CharacterData.HP <= CharacterData.MaxHP * 0.5f)
        {
            //添加默认攻击方法包
            attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
            {
                AttackMethodAction = SummonMonstersAttackMethod,
                ReadyAttackCDTime = -1f
            });
            // The stage is entered once. When HP first falls to half of MaxHP or lower during
            // stage 1 or earlier (for example 2250 of 4500), the summon attack is added with a
            // ReadyAttackCDTime of -1 and the attack interval is re-rolled.
            AttackIntervalTime = Random.Range(0.5f, 1f);
            initialAttackIntervalTime = AttackIntervalTime;
            // Setting stage to 2 makes the condition above false from now on, so the summon entry
            // is never added twice.
            stage = 2;
        }
        
        // 如果正在攻击中，则不执行方法
        if (isAttacking) {
            return;
        }
        
        //如果攻击方法包为空或者没有默认攻击方法时,返回
        if (attackMethods == null || attackMethods.AttackMethodDateList.Count <= 0) {
            return;
        }
        
        //开始倒计时
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "Attack", AttackIntervalTime, 0, () =>
        {
            // The callback runs after the countdown, so AllowAction is checked again in case it
            // changed while waiting.
            if (!AllowAction) return;
            
            // 计算当前角色与目标之间的距离
            float distance = Vector3.Distance((Vector2)targetController.transform.position, (Vector2)transform.position);
            
            // 获取攻击方法数据
            CharacterController.WeaponAttackMethodDate attackMethodDate = RandomWeaponAttackMethod(attackMethods);
            // The redraw loop is capped. The counter runs from 25 down to 0, which allows at most
            // 24 redraws. If every draw still repeats the last attack, or pairs two
            // IsNotAllowContinuous attacks, the last draw is used anyway.
            int loopCount = 25;
            // On the first attack lastAttackMethodDate is null, so the first draw is always kept.
            while (lastAttackMethodDate != null &&
                   (lastAttackMethodDate.Equals(attackMethodDate) || lastAttackMethodDate.IsNotAllowContinuous && attackMethodDate.IsNotAllowContinuous))
            {
                loopCount--;
                if (loopCount <= 0)
                {
                    break;
                }
                attackMethodDate = RandomWeaponAttackMethod(attackMethods);
            }
            
            // The choice is stored as the last attack before the null check. A null draw therefore
            // also clears the repeat filter for the next round.
            currentAttackMethodDate = attackMethodDate;
            lastAttackMethodDate = currentAttackMethodDate;
            
            // On a null draw isAttacking stays false, so a later Fighting call can arm the
            // countdown again.
            if (currentAttackMethodDate == null)
            {
                return;
            }
        
            // 正在攻击中
            isAttacking = true;
        
            // 设置是否允许改变方向
            isAllowChangeDirection = false;
            
            // 设置无敌方向
            noForceDirection = 0;
            
            //设置允许打断动画
            allowBreakAnimation = false;
            
            // 设置默认攻击时间
            defaultAttackTime = 0;
            
            // The next interval varies by up to half of the base interval in either direction. A
            // base of 0.8 gives a value between 0.4 and 1.2 seconds.
            AttackIntervalTime = initialAttackIntervalTime + Random.Range(-initialAttackIntervalTime / 2f, initialAttackIntervalTime / 2f);
            
            // 调用攻击方法
            currentAttackMethodDate.AttackMethodAction?.Invoke();
        }, null, () =>
        {
            // The predicate passed to the timer is true only while actions are allowed, the
            // animation status is neither hurt nor death, and the boss is not stunned.
            return (AllowAction && (!ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.受伤, CharacterAnimationStatusEnum.死亡) &&
                                    !IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩)));
        }, null, null, defaultAttackTime);
    }

    /// <summary>
    /// 受到伤害
    /// </summary>
    /// <param name="characterHurtData">角色受伤数据类</param>
    public override void BeHurt(CharacterHurtData characterHurtData)
    {
        // Every hit skips the hurt animation and cannot break the current animation, so attacks in
        // progress are not cut off by damage.
        allowBreakAnimation = false;
        characterHurtData.IsPlayBeHurtAnimation = false;
        
        // A hit that lands within 5 units of the mouth, measured in 2D, doubles the toughness
        // damage (30 becomes 60) before the base class applies it. If the mouth point was not
        // found, there is no bonus.
        if (mouthPoint && Vector3.Distance((Vector2)characterHurtData.HitPosition, (Vector2)mouthPoint.position) <= 5f)
        {
            characterHurtData.HurtToughnessValue *= 2;
        }
        
        base.BeHurt(characterHurtData);
    }

    /// <summary>
    /// 昏迷状态受伤
    /// </summary>
    protected override void DizzyBeHurt()
    {
    }

    /// <summary>
    /// 碰撞开始时调用
    /// </summary>
    /// <param name="collision">碰撞的相关信息</param>
    protected override void OnCollisionEnter(Collision collision)
    {
    }

    /// <summary>
    /// 碰撞持续时调用
    /// </summary>
    /// <param name="collision">碰撞的相关信息</param>
    protected override void OnCollisionStay(Collision collision)
    {
    }

    /// <summary>
    /// 碰撞结束时调用
    /// </summary>
    /// <param name="collision">碰撞的相关信息</param>
    protected override void OnCollisionExit(Collision collision)
    {
    }

    /// <summary>
    /// 触发器开始时调用
    /// </summary>
    /// <param name="other">触发器</param>
    protected override void OnTriggerEnter(Collider other)
    {
    }

    /// <summary>
    /// 触发器持续时调用
    /// </summary>
    /// <param name="other">触发器</param>
    protected override void OnTriggerStay(Collider other)
    {
    }

    /// <summary>
    /// 触发器结束时调用
    /// </summary>
    /// <param name="other">触发器</param>
    protected override void OnTriggerExit(Collider other)
    {
    }

    /// <summary>
    /// 改变身体朝向
    /// </summary>
    /// <param name="isChange">是否改变方向</param>
    /// <param name="needDOTween">是否需要补间动画</param>
    public override void ChangeBodyRotation(bool isChange = false, bool needDOTween = true)
    {
    }
    
    #endregion

    #region 普通攻击

    /// <summary>
    /// 锤击
    /// </summary>
    private void PoundAttackMethod()
    {
        // The attack only picks a side. The damage comes from CreatePoundAttackEffect, which reads
        // the side back from the animator.
        Debug.Log("锤击");
        
        // The dot product of the boss's right axis with the offset to the target is zero or more
        // when the target is on the boss's right.
        float angle = Vector3.Dot(transform.right, (Vector2)targetController.BodyDirection.position - (Vector2)BodyDirection.position);
        // AttackWayIndex 1 makes CreatePoundEffect use the right hand and 2 the left hand. The
        // value is kept in the animator so that CreatePoundAttackEffect can read it later.
        CharacterAnimator.SetFloat("AttackWayIndex", angle >= 0 ? 1 : 2);
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.PoundAttack", 0.25f, 0, 0);
    }

    /// <summary>
    /// 创建锤击特效
    /// </summary>
    public void CreatePoundAttackEffect()
    {
        // If either hand point is missing, the attack ends at once instead of spawning at a null
        // transform.
        if (!leftHandPoint || !rightHandPoint) {
            AttackEnd();
            return;
        }

        // The callback runs on the pound effect's first event frame and receives the impact point.
        // Both the sound and the fireballs start from there.
        CreatePoundEffect(CharacterAnimator.GetFloat("AttackWayIndex"), (createPosition) =>
        {
            // 播放锤击音效
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "PoundAttack", (audioSource) =>
            {
                if (!audioSource)
                {
                    return;
                }
                audioSource.Play();
            }, true);
            
            //创建火球效果
            int createCount = 4;
            string effectPrefabPath = loadResourcesPrefabsPath + "Effect_PoundAttack_FireBall";
            for (int i = 0; i < createCount; i++)
            {
                // Four fireballs fan out at 45, 75, 105 and 135 degrees about Z. Each is then
                // pushed along its own right axis.
                Quaternion quaternion = Quaternion.AngleAxis(45 + i * 30, Vector3.forward);
                ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, quaternion, (ec_FireBall) =>
                {
                    // Damage scales the same way in every attack: base + (AtMapIndex - 1) * base *
                    // AdditionalAttackPowerPercentage. With base 20, map 4 and 0.5, that is 20 +
                    // 60 * 0.5 = 50.
                    ec_FireBall.SetHurtValue(20 + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);
                    ec_FireBall.OpenClosedCollider(true, true, default, 0f, default, true);
                    
                    // AddForce is given the fireball's rotated right axis, so each ball travels in
                    // the direction set by its spawn angle.
                    ec_FireBall.AddForce(ec_FireBall.transform.right * 35);
                });
            }
        });
    }
    
    /// <summary>
    /// 创建锤击效果
    /// </summary>
    /// <param name="attackIndex">攻击下标,播放左手锤击或右手锤击</param>
    /// <param name="callBack">产生位置</param>
    private void CreatePoundEffect(float attackIndex, UnityAction<Vector3> callBack)
    {
        // 震动
        BaseSingleManage<CameraManage>.Instance.Shake(0.25f, new Vector3(25f, 50, 0f));

        //攻击时手的位置
        Transform handTransform = attackIndex == 1 ? rightHandPoint : leftHandPoint;
        // The position is flattened to 2D by casting to Vector2, which drops Z before the ground
        // probe.
        Vector3 createPosition = (Vector2)handTransform.position;

        // 设置攻击时手的位置Y坐标为地面坐标
        RaycastHit hitInfo;
        // When ground is found, the impact point is moved onto it. Otherwise the hand position is
        // used as it is.
        if (GetGround(out hitInfo, createPosition))
        {
            createPosition = (Vector2)hitInfo.point;
        }
        
        // 创建锤击攻击伤害特效
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_Pound";
        // The pound effect opens its collider on frame 0 and closes it on frame 12. It also hands
        // the impact point to the callback on frame 0, so any extra projectiles appear when the
        // hit becomes active.
        ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, Quaternion.identity, (ec_Pound) =>
        {
            ec_Pound.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
            // The keys are effect frame numbers. Each action runs when the effect reaches that
            // frame.
            ec_Pound.SetEventActionDictionary(new Dictionary<int, UnityAction>
            {
                { 0, () =>
                    {
                        ec_Pound.OpenClosedCollider(true, true, default, 0f, default, true);
                        callBack?.Invoke(createPosition);
                    }
                },
                { 12, () =>
                    {
                        ec_Pound.OpenClosedCollider(false, true, default, 0f, default, true);
                    }
                },
            });
        });
    }

    /// <summary>
    /// 喷火横扫
    /// </summary>
    private void SpitfireSweepAttackMethod()
    {
        // This method only starts the sweep animation. CreateSpitfireSweepEffect builds the beam.
        Debug.Log("喷火横扫");
        
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.SpitfireSweep", 0.25f, 0, 0);
    }

    /// <summary>
    /// 创建喷火横扫特效
    /// </summary>
    public void CreateSpitfireSweepEffect()
    {
        if (!mouthPoint) {
            AttackEnd();
            return;
        }
        
        // 创建射线特效
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_SpitfireSweep";
        // The effect is created at negative infinity and then parented to the mouth. Its position
        // is set right after, so it follows the mouth as the head turns.
        ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, default, (effectController) =>
        {
            effectController.transform.SetParent(mouthPoint);
            effectController.transform.position = (Vector2)mouthPoint.position;
            effectController.transform.localRotation = Quaternion.identity;
            
            // The beam lives for 4.5 seconds. During that time the update callback redraws it and
            // tests it for hits on every update.
            effectController.SetAllowExistTime(4.5f);

            float maxDistance = 100;
            effectController.SetUpdateCallBack(() =>
            {
                // 获取射线的起始点和方向
                Vector3 origin = (Vector2)mouthPoint.position;
                Vector3 direction = (Vector2)effectController.transform.right;
                
                // The beam is always drawn at its full length of 100 from the mouth. Unlike the
                // other beams here, the line is not shortened at the first thing it hits.
                effectController.LineRenderersSetPositions(new Vector3[] { origin, origin + direction * 100 });
                
                // 射线投射
                RaycastHit hit;
                // Only the Player layer is tested, within maxDistance 100. A hit counts when the
                // collider carries the Player tag and its player is not currently immune.
                if (Physics.Raycast(new Ray(origin, direction),out hit, maxDistance, LayerMask.GetMask("Player")))
                {
                    if (hit.transform && hit.transform.CompareTag("Player"))
                    {
                        PlayerController playerController = hit.transform.GetComponent<PlayerController>();
                        if (!playerController || playerController.IsNotBeHurt)
                        {
                            return;
                        }
                        effectController.Hurt(playerController);
                    }
                }
            });
        });
    }
    
    #endregion

    #region 追击攻击
    
    /// <summary>
    /// 喷火
    /// </summary>
    private void SpitFireAttackMethod()
    {
        Debug.Log("喷火");
        
        CharacterAnimator.Play("Base Layer.SpitFire", 0, 0f);
    }

    /// <summary>
    /// 创建喷火特效
    /// </summary>
    public void CreateSpitFireEffect()
    {
        // The flame is centred on the boss's X. Its Y snaps to the ground point found at init by
        // the probe started 10 units above the boss, or stays at the boss height if that probe
        // found nothing.
        Vector3 tempCreateVector = (Vector2)transform.position;
        if (groundHitInfo.transform)
        {
            tempCreateVector.y = groundHitInfo.point.y;
        }
        
        // 创建喷火效果
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_SpitFire";
        ToolExpand.CreateEffect(effectPrefabPath, this, tempCreateVector, Quaternion.identity, (ec_SpitFire) =>
        {
            // 播放喷火音效
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_SpitFire.gameObject, soundResourcesPrefabsPath + "SpitFire", (audioSource) =>
            {
                audioSource.Play();
            }, true);
            
            AddBeHurtHideEffect(ec_SpitFire);

            // 创建攻击伤害
            ec_SpitFire.SetHurtValue(10 + (AtMapIndex - 1) * 10 * CharacterData.AdditionalAttackPowerPercentage);
            
            //设置可以转身伤害
            ec_SpitFire.SetIsTriggerStayHurt(true);
            
            // The collider is open from frame 25 to frame 85. Because SetIsTriggerStayHurt is on,
            // a player who stays in the flame can be hurt during that window, not only on entry.
            ec_SpitFire.SetEventActionDictionary(new Dictionary<int, UnityAction>
            {
                { 25, () =>
                    {
                        ec_SpitFire.OpenClosedCollider(true, true, default, 0f, default, true);
                    }
                },
                { 85, () =>
                    {
                        ec_SpitFire.OpenClosedCollider(false, true, default, 0f, default, true);
                    }
                },
            });
        });
    }
    #endregion

    #region 追击远程攻击
    
    /// <summary>
    /// 创建火球风暴特效
    /// </summary>
    public void CreateFireballStormEffect()
    {
        if (!mouthPoint) {
            AttackEnd();
            return;
        }
        // The fireball starts at the mouth, rotated -90 degrees, so its right axis points straight
        // down.
        Vector3 createPosition = (Vector2)mouthPoint.position;
        // This quaternion is captured by the trigger callback below and reused for the storm
        // rotations.
        Quaternion quaternion = Quaternion.AngleAxis(-90f, Vector3.forward);
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_FireballStorm_FireBall";
        
        // 创建火球
        ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, quaternion, (ec_FireBall) =>
        {
            ec_FireBall.OpenClosedCollider(true, true, default, 0f, default, true);
            // All of the follow-up happens when the fireball first touches a collider tagged
            // Ground. Contacts with anything else are ignored.
            ec_FireBall.AddOnTriggerEnterCallBack("Enter_Ground", other =>
            {
                if (other.CompareTag("Ground"))
                {
                    createPosition = (Vector2)ec_FireBall.transform.position;
                    effectPrefabPath = loadResourcesPrefabsPath + "Effect_FireballStorm_FireBallExplosion";
                    
                    // 震动
                    BaseSingleManage<CameraManage>.Instance.Shake(0.15f, new Vector3(25f, 50, 0f));
                    
                    // 创建火球爆炸效果
                    ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, Quaternion.identity, (ec_FireBallExplosion) =>
                    {
                    });
                    
                    // createPosition and effectPrefabPath are outer locals captured by the
                    // callback. Reassigning them here switches the later CreateEffect calls to the
                    // storm prefab at the landing point.
                    effectPrefabPath = loadResourcesPrefabsPath + "Effect_FireballStorm_Storm";
                    //创建风暴特效
                    int createCount = 2;
                    for (int i = 0; i < createCount; i++)
                    {
                        // Storm 0 keeps its rotation and storm 1 is turned 180 degrees about Y,
                        // which flips its right axis. The two storms therefore move off in
                        // opposite directions at speed 20.
                        quaternion = Quaternion.AngleAxis(i * 180, Vector3.up);
                        ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, quaternion, (ec_Storm) =>
                        {
                            ec_Storm.SetAllowExistTime(3.5f);
                            ec_Storm.SetIsTriggerStayHurt(true);
                            ec_Storm.OpenClosedCollider(true, true, default, 0f, default, true);
                            ec_Storm.AddForce(ec_Storm.transform.right * 20);
                            // On frame 50 each storm turns around and reverses its velocity, so
                            // both come back toward the landing point.
                            ec_Storm.SetEventActionDictionary(new Dictionary<int, UnityAction>
                            {
                                { 50, () =>
                                    {
                                        ec_Storm.transform.rotation *= Quaternion.AngleAxis(180, Vector3.up);
                                        ec_Storm.rb.velocity = -ec_Storm.rb.velocity;
                                    }
                                }
                            });

                            ec_Storm.SetUpdateCallBack(() =>
                            {
                                // While a storm is inside the camera's horizontal range and no
                                // shake is running, it adds a small 0.02-second shake. Because the
                                // check skips running shakes, these tiny shakes keep restarting as
                                // each one ends instead of stacking.
                                if (BaseSingleManage<CameraManage>.Instance.IsShake || ec_Storm.transform.position.x >= BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeRight.x ||
                                    ec_Storm.transform.position.x <= BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeLeft.x)
                                {
                                    return;
                                }
                                BaseSingleManage<CameraManage>.Instance.Shake(0.02f, new Vector3(5f, 5f));
                            });
                        });
                    }

                    // The fireball is returned to the pool after spawning its follow-up effects,
                    // so it cannot land a second time.
                    ec_FireBall.PushPool();
                }
            });
        });
    }

    #endregion

    /// <summary>
    /// 龙吼落石
    /// </summary>
    private void RoarFallingRockAttackMethod()
    {
        Debug.Log("龙吼落石");
        
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.RoarFallingRock", 0.25f, 0, 0);
    }

    /// <summary>
    /// 创建落石特效
    /// </summary>
    public void CreateRoarFallingRockEffect()
    {
        // Ten rocks fall 0.25 seconds apart. The camera shake is given 10 * 0.25 = 2.5 seconds,
        // which matches the whole volley.
        int createCount = 10;
        float intervalTime = 0.25f;
        // 震动
        BaseSingleManage<CameraManage>.Instance.Shake(createCount * intervalTime, new Vector3(15f, 15, 0f));
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_RoarFallingRock_FallingRock";
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, nameof(CreateRoarFallingRockEffect), intervalTime, createCount, () =>
        {
            // Random.Range(-3, 4) on ints gives -3 to 3. Multiplied by 5, each rock lands in one
            // of seven columns from -15 to +15 around the boss. It spawns 5 units above the
            // camera's top edge.
            Vector3 createPosition = new Vector3(transform.position.x + Random.Range(-3, 4) * 5,
                BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeTop.y + 5);

            ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, Quaternion.identity, (effectController) =>
            {
                effectController.OpenClosedCollider(true, true, default, 0f, default, true);
            });
        }, null, null, null, null, intervalTime);
    }
    
    #region 火球反射分裂(射线层)



    /// <summary>
    /// 火球反射分裂
    /// </summary>
    private void FireballReflectionSplitAttackMethod()
    {
        Debug.Log("火球反射分裂");
        
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.FireballReflectionSplit", 0.25f, 0, 0);
    }

    /// <summary>
    /// 创建火球反射分裂特效
    /// </summary>
    public void CreateFireballReflectionSplitEffect()
    {
        // This flag is shared by both ray update callbacks and by the wait timer's predicate. It
        // becomes true as soon as either ray finishes its sweep.
        bool isReadyFireballReflectionSplitAttack = false;
        
        //射线特效列表
        List<EffectController> ec_RayList = new List<EffectController>();
        
        //创建射线特效
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_FireballReflectionSplit_Ray";
        
        //创建射线
        int createCount = 2;
        for (int index = 0; index < createCount; index++)
        {
            int i = index;
            //射线方向角度
            float directionAngle = -1f + i * 2f;
            // Ray 0 uses direction -1, so it starts at -10 degrees and ends at 300. Ray 1 uses
            // direction +1, so it starts at -170 degrees and ends at 240. Each sweeps 50 degrees,
            // one degree per update.
            float startAngle = -180f * i - 10f * -directionAngle;
            float endAngle = startAngle + 360f + 50 * directionAngle;
            // The rays spawn 20 units above the boss, ray 0 at +3.5 in X and ray 1 at -3.5.
            Vector3 createPosition = (Vector2)(transform.position + new Vector3(-directionAngle * 3.5f, 20f));
            Quaternion quaternion = Quaternion.AngleAxis(startAngle, Vector3.forward);
            ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, quaternion, (ec_Ray) =>
            {
                ec_RayList.Add(ec_Ray);
                
                // The ray is put in ec_RayList and given an existence time of -1 here.
                ec_Ray.SetAllowExistTime(-1);
                ec_Ray.OpenClosedCollider(true, false, default, 0f, default, false);
                ec_Ray.SetUpdateCallBack(() =>
                {
                    // The test reads eulerAngles.z in the 0 to 360 range. Ray 0 starts at 350 and
                    // stops once it has decreased to 300. Ray 1 starts at 190 and stops once it
                    // has increased to 240. After that the ray no longer turns or redraws.
                    if ((ec_Ray.transform.rotation.eulerAngles.z * -directionAngle) <= endAngle * -directionAngle)
                    {
                        isReadyFireballReflectionSplitAttack = true;
                        return;
                    }
                    //设置角度
                    ec_Ray.transform.rotation *= Quaternion.AngleAxis(directionAngle, Vector3.forward);
                    
                    float distance = 50;
                    //创建射线投射的位置数组
                    Vector3[] rayPosition = {
                        ec_Ray.transform.position,
                        ec_Ray.transform.position + ec_Ray.transform.right * distance
                    };
                    RaycastHit rh;
                    // 执行射线投射
                    if (Physics.Raycast(new Ray(ec_Ray.transform.position, ec_Ray.transform.right), out rh,
                            distance, LayerMask.GetMask("SceneObjectLayer")))
                    {
                        if (rh.transform && rh.transform.CompareTag("Ground"))
                        {
                            rayPosition[1] = rh.point;
                        }
                    }
                    ec_Ray.LineRenderersSetPositions(rayPosition);
                });
            });
        }
        
        // The timer gets no tick action and an empty second callback. Its last argument is a
        // predicate that becomes true once a ray has finished its sweep.
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "WaitToFireballReflectionSplitAttack",
            0, -1, null,() =>
            {
            }, null, () =>
            {
                return isReadyFireballReflectionSplitAttack;
            });
    }

    /// <summary>
    /// 创建火球特效
    /// </summary>
    public void CreateFireballReflectionSplitFireballEffect()
    {
        if (!leftHandPoint || !rightHandPoint) {
            AttackEnd();
            return;
        }
        
        int createCount = 2;
        float intervalTime = 1.5f;
        //创建火球
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_FireballReflectionSplit_FireBall";
        // Two fireballs are fired 1.5 seconds apart. The same value is passed as the final timer
        // argument.
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "FireballReflectionSplitAttack", intervalTime, createCount, () =>
        {
            Vector3 leftCreatePosition = leftHandPoint.position;
            Vector3 rightCreatePosition = rightHandPoint.position;
            // Each hand measures an angle to the target with ToolExpand.ClampAngle, using its own
            // reference axes. The hand with the larger angle fires, with a rotation built from
            // that angle.
            float leftTargetAngle = ToolExpand.ClampAngle((Vector2)targetController.BodyDirection.position - (Vector2)leftCreatePosition,
                Vector3.left, Vector3.back);
            float rightTargetAngle =
                ToolExpand.ClampAngle((Vector2)targetController.BodyDirection.position - (Vector2)rightCreatePosition, Vector3.right,
                    Vector3.forward);
            Vector3 createPosition = leftTargetAngle > rightTargetAngle ? leftCreatePosition : rightCreatePosition;
            Quaternion quaternion = leftTargetAngle > rightTargetAngle ? 
                Quaternion.AngleAxis(-180 - leftTargetAngle, Vector3.forward) : Quaternion.AngleAxis(rightTargetAngle, Vector3.forward);

            ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, quaternion, (ec_FireBall) =>
            {
                ec_FireBall.OpenClosedCollider(true, true, default, 0f, default, true);
                ec_FireBall.AddForce(ec_FireBall.transform.right * 25f);
                ec_FireBall.AddOnTriggerEnterCallBack("Enter_Ground", (other) =>
                {
                    if (other.CompareTag("Ground"))
                    {
                        ec_FireBall.rb.velocity = Vector3.zero;
                        ec_FireBall.transform.rotation = Quaternion.Inverse(ec_FireBall.transform.rotation);
                        ec_FireBall.AddForce(25f * ec_FireBall.transform.right);
                        
                        // The timer is owned by the fireball itself. It runs 0.75 seconds after
                        // the bounce, when the ball turns around and flies back.
                        ToolExpand.TimeExpand.StartCountdownTiming(ec_FireBall, ec_FireBall, "FireballReflectionSplit", 0.75f, 0, () =>
                        {
                            if (ec_FireBall.transform.position.x < BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeRight.x &&
                                ec_FireBall.transform.position.x > BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeLeft.x)
                            {
                                effectPrefabPath = loadResourcesPrefabsPath + "Effect_FireballReflectionSplit_FireBall";
                                float angle = Vector3.Dot((Vector2)targetController.BodyDirection.position - (Vector2)ec_FireBall.transform.position, Vector3.right);
                                int temp_createCount = 3;
                                for (int i = 0; i < temp_createCount; i++)
                                {
                                    // The split angles depend on the side the target is on. With
                                    // the target to the right (angle > 0) the three pieces go out
                                    // at -30, -60 and -90 degrees. Otherwise they go out at -150,
                                    // -120 and -90 degrees.
                                    Quaternion splitQuaternion = Quaternion.AngleAxis(-Mathf.Abs((angle > 0 ? 0 : -180) - -30 * (i + 1)), Vector3.forward);

                                    ToolExpand.CreateEffect(effectPrefabPath, this, (Vector2)ec_FireBall.transform.position, splitQuaternion, (ec_SplitFireBall) =>
                                    {
                                        ec_SplitFireBall.OpenClosedCollider(true, true, default, 0f, default, true);
                                        ec_SplitFireBall.AddForce(25f * ec_SplitFireBall.transform.right);
                                    });
                                }
                            }
                            // The fireball is pooled whether or not it split. It splits only while
                            // it is inside the camera's horizontal range.
                            ec_FireBall.PushPool();
                        });
                    }
                });
            });
        }, null, null, null, null, intervalTime);
    }
    #endregion

    #region 聚能爆发

    /// <summary>
    /// 聚能爆发
    /// </summary>
    private void CollectEnergyExplodeAttackMethod()
    {
        Debug.Log("聚能爆发");
        // The start state is played here. Effect frame 385 cross-fades into the end state.
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.CollectEnergyExplode.CollectEnergyExplodeStart", 0.25f, 0, 0);
    }

    /// <summary>
    /// 创建聚能爆发音效
    /// </summary>
    public void CreateCollectEnergyExplodeSound()
    {
        // 播放聚能爆发音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "CollectEnergyExplode", (audioSource) =>
        {
            if (!audioSource)
            {
                return;
            }
            audioSource.Play();
        }, true);
    }

    /// <summary>
    /// 创建聚能爆发特效
    /// </summary>
    public void CreateCollectEnergyExplodeEffect()
    {
        if (!leftHandPoint) {
            AttackEnd();
            return;
        }
        
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_CollectEnergyExplode";
        // 创建聚能爆发特效
        ToolExpand.CreateEffect(effectPrefabPath, this, transform.position, Quaternion.identity, (ec_CollectEnergyExplode) =>
        {
            AddBeHurtHideEffect(ec_CollectEnergyExplode);

            // time starts equal to intervalTime, so the first update fires a volley at once. After
            // that a volley follows about every second of scaled time.
            float intervalTime = 1;
            float time = intervalTime;
            // endPosition is fixed at spawn, 4 units above the left hand. All bullets home on it,
            // and the final beam starts there.
            Vector3 endPosition = (Vector2)(leftHandPoint.position + Vector3.up * 4);
            
            ec_CollectEnergyExplode.SetAllowExistTime(20f);
            // The timeline is: on frame 300 the volleys stop, on 385 the end animation starts,
            // from 390 a growing beam is cast, and on 425 the beam stops. The effect lives for at
            // most 20 seconds.
            ec_CollectEnergyExplode.SetEventActionDictionary(new Dictionary<int, UnityAction>
            {
                { 300, () =>
                    {
                        // Clearing the update callback removes the volley spawner set below, so no
                        // new bullets appear after this frame.
                        ec_CollectEnergyExplode.SetUpdateCallBack(null);
                    }
                },
                { 385, () =>
                    {
                        CharacterAnimator.CrossFadeInFixedTime("Base Layer.CollectEnergyExplode.CollectEnergyExplodeEnd", 0.25f, 0, 0);
                    }
                },
                { 390, () =>
                    {
                        // maxDistance is local to this action and starts at 0. Each update that
                        // runs to the end of the callback lengthens the beam by 1.25.
                        float maxDistance = 0f;
                        ec_CollectEnergyExplode.SetUpdateCallBack(() =>
                        {
                            // 射线投射
                            RaycastHit hit;
                            if (Physics.Raycast(new Ray(endPosition, (targetController.BodyDirection.position - endPosition).normalized),out hit, maxDistance, LayerMask.GetMask("Player")))
                            {
                                if (hit.transform && hit.transform.CompareTag("Player"))
                                {
                                    // Only a hit inside the newest 1.25-unit band counts. At
                                    // maxDistance 10, a hit at distance 9 hurts (9 > 8.75) and a
                                    // hit at 8 is skipped. Both early returns also skip the
                                    // lengthening step below.
                                    if (Vector3.Distance(endPosition, (Vector2)hit.point) <= maxDistance - 1.25f)
                                    {
                                        return;
                                    }
                                    
                                    PlayerController playerController = hit.transform.GetComponent<PlayerController>();
                                    if (!playerController || playerController.IsNotBeHurt)
                                    {
                                        return;
                                    }
                                    ec_CollectEnergyExplode.SetHurtValue(40 + (AtMapIndex - 1) * 40 * CharacterData.AdditionalAttackPowerPercentage);
                                    ec_CollectEnergyExplode.Hurt(playerController);
                                }
                            }
                            // The beam grows only on updates that reach this line.
                            maxDistance += 1.25f;
                        });
                    }
                },
                { 425, () =>
                    {
                        ec_CollectEnergyExplode.SetUpdateCallBack(null);
                    }
                },
            });

            // This is the volley spawner. It stays active until frame 300.
            ec_CollectEnergyExplode.SetUpdateCallBack(() =>
            {
                if (time >= intervalTime)
                {
                    time = 0;
                    effectPrefabPath = loadResourcesPrefabsPath + "Effect_CollectEnergyExplode_Bullet";
                    // Random.Range on ints excludes its upper bound, so a volley has 4 to 8
                    // bullets. They are spread evenly, each 360/n apart from a random start angle;
                    // 6 bullets are 60 degrees apart.
                    int tempAllowBulletCount = Random.Range(4, 9);
                    float randomStartAngle = Random.Range(0f, 360f);
                    float tempIntervalCreateAngle = 360f / tempAllowBulletCount;
                    for (int i = 0; i < tempAllowBulletCount; i++)
                    {
                        var tempDetectionAngle = Quaternion.AngleAxis(randomStartAngle + i * tempIntervalCreateAngle,
                            Vector3.forward);

                        // Bullets spawn on a ring around the camera, at the CameraHalf offset
                        // rotated by the bullet's angle. They are then aimed at endPosition.
                        Vector3 createPosition = (Vector2)BaseSingleManage<CameraManage>.Instance.CameraTransform.position +
                                             (Vector2)(tempDetectionAngle * BaseSingleManage<CameraManage>.Instance.CameraHalf);

                        var quaternion = Quaternion.AngleAxis(
                            ToolExpand.ClampAngle(endPosition - createPosition, Vector3.right, Vector3.forward),
                            Vector3.forward);

                        ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, quaternion, (ec_Bullet) =>
                        {
                            ec_Bullet.SetHurtValue(20 + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);
                            ec_Bullet.OpenClosedCollider(true, true, default, 0f, default, true);
                            ec_Bullet.AddForce(ec_Bullet.transform.right * 15);

                            // 子弹运动状态回调
                            ec_Bullet.SetUpdateCallBack(() =>
                            {
                                // C轨迹方向是否指向目标位置
                                float headingDot = Vector3.Dot(ec_Bullet.transform.right,
                                    (Vector2)endPosition - (Vector2)ec_Bullet.transform.position);
                                // A dot product of zero or less means the bullet has passed
                                // endPosition, so it is pooled as it converges.
                                if (headingDot <= 0)
                                {
                                    ec_Bullet.PushPool();
                                }
                            });
                        });
                    }
                }

                // time advances by scaled delta time, so objectTimeScale also slows or speeds up
                // the rate of volleys.
                time += Time.deltaTime * objectTimeScale;
            });
        });
    }

    /// <summary>
    /// 创建聚能爆发结束特效
    /// </summary>
    public void CreateCollectEnergyExplodeEndEffect()
    {
        if (!leftHandPoint) {
            return;
        }
        Vector3 startCreatePosition = (Vector2)leftHandPoint.position;
        float intervalTime = 0;
        float currentPointAngle = 0;
        float intervalAngle = 60;
        int createCount = 1;
        // RoundToInt(360 / 60) - 1 gives 5, so the fireballs sit at 0, 60, 120, 180 and 240
        // degrees. The 300-degree slot stays empty.
        int singleCreateCount = Mathf.RoundToInt(360 / intervalAngle) - 1;
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_CollectEnergyExplode_FireBall";
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "CollectEnergyExplodeEnd", intervalTime, createCount, () =>
        {
            for (int i = 0; i < singleCreateCount; i++)
            {
                Quaternion quaternion = Quaternion.AngleAxis(currentPointAngle + i * intervalAngle, Vector3.forward);
                // Each fireball starts 5 units from the left hand along its own angle and is
                // launched outward at 30.
                Vector3 createPosition = startCreatePosition + quaternion * Vector3.right * 5;

                ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, quaternion, (effectController) =>
                {
                    effectController.OpenClosedCollider(true, true, default, 0f, default, true);
                    effectController.AddForce(effectController.transform.right * 30);
                    effectController.SetUpdateCallBack(() =>
                    {
                        // 计算垂直方向(左侧)
                        Vector3 perpendicular = Quaternion.AngleAxis(90, Vector3.forward) * effectController.rb.velocity.normalized;
                            
                        // On every update a unit force is added at 90 degrees to the current
                        // velocity, so the fireball keeps curving to its left.
                        effectController.AddForce(perpendicular);
                    });
                });
            }

            // This offsets the ring by 10 degrees for the next tick. With a count of 1 it has no
            // effect within this call.
            currentPointAngle += 10;
        }, null, null, null, null, intervalTime);
        
        // 震动
        BaseSingleManage<CameraManage>.Instance.Shake(0.2f, new Vector3(15f, 75f));
    }
    
    #endregion

    /// <summary>
    /// 火球环绕射击
    /// </summary>
    private void FireballSurroundShootingAttackMethod()
    {
        Debug.Log("火球环绕射击");
        CreateFireballSurroundShootingEffect();
    }
    
    /// <summary>
    /// 创建火球环绕射击特效
    /// </summary>
    public void CreateFireballSurroundShootingEffect()
    {
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_FireballSurroundShooting_FireBall";
        int createCount = 8;
        int hadEmissionCount = 0;
        // Eight balls spaced 180/7 ≈ 25.7 degrees apart cover a half circle of radius 17.5,
        // centred 5 units above the boss.
        float singleIndexAngle = 180f / (createCount - 1);
        float startAngleIndex = 0;
        float emissionAngleIndex = 1;

        // Half of the time the arc starts at 180 degrees and steps backwards. This mirrors the
        // firing order from one side to the other.
        if (ToolExpand.RandomProbability(50))
        {
            startAngleIndex = 180;
            emissionAngleIndex = -emissionAngleIndex;
        }
        
        // 生成火球环绕射某个角度射规范化坐标
        for (int j = 0; j < createCount; j++)
        {
            int emissionFrame = 50 + j * 25;
            // Ball j fires on its effect frame 50 + 25j (frames 50 to 225). Balls nearer the start
            // of the arc therefore launch first.
            Vector3 pos = transform.position + (Vector3.up * 5) + Quaternion.AngleAxis(startAngleIndex + j * emissionAngleIndex * singleIndexAngle, Vector3.forward) * Vector3.right * 17.5f;
            //生成火球
            ToolExpand.CreateEffect(effectPrefabPath, this, pos, Quaternion.identity, (effectController) =>
            {
                effectController.SetAllowExistTime(25);
                
                effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                {
                    { emissionFrame, () =>
                        {
                            effectController.OpenClosedCollider(true, true, default, 0f, default, true);
                            
                            //目标位置角度
                            float targetPositionAngle = ToolExpand.ClampAngle((Vector2)targetController.BodyDirection.position - (Vector2)effectController.transform.position, Vector3.right, Vector3.forward);
                            effectController.transform.rotation = Quaternion.AngleAxis(targetPositionAngle, Vector3.forward);
                            effectController.AddForce(effectController.transform.right * 25);
                            
                            // The shared counter ends the attack when the eighth ball launches. If
                            // a ball never reaches its frame, AttackEnd is not called from here.
                            if (++hadEmissionCount >= createCount)
                            {
                                AttackEnd();
                            }
                        }
                    }
                });
            }); 
        }
    }

    /// <summary>
    /// 射线环绕
    /// </summary>
    private void RaySurroundAttackMethod()
    {
        Debug.Log("射线环绕");
        CreateRaySurroundEffect();
    }
    
    /// <summary>
    /// 创建射线环绕特效
    /// </summary>
    public void CreateRaySurroundEffect()
    {
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_RaySurround";
        Vector3 createPosition = (Vector2)(transform.position + (Vector3.up * 15f));
        //射线数量
        int rayCount = 10;
        //起始朝向
        int currentDirection = ToolExpand.RandomProbability(50) ? 1 : -1;
        //单次射线角度
        float singleRayAngle = 360 / rayCount;
        //射线起始角度
        float outsetRayAngle = Random.Range(-360f, 360f);
        //生成射线
        for (int rayIndex = 0; rayIndex < rayCount; rayIndex++)
        {
            // singleRayAngle is 360 / rayCount in integer division. With 10 rays this gives 36
            // degrees exactly; a count that does not divide 360 would leave a gap.
            Quaternion quaternion = Quaternion.AngleAxis(outsetRayAngle + rayIndex * singleRayAngle, Vector3.forward);
            ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, quaternion, (effectController) =>
            {
                // 计算射线投射的方向
                RaycastHit hitInfo;
                float maxDistance = 50f;
                Vector3[] rayPosition = {
                    effectController.transform.position,
                    effectController.transform.position + effectController.transform.right * maxDistance
                };

                // 执行射线投射
                if (Physics.Raycast(new Ray(effectController.transform.position, effectController.transform.right), out hitInfo, maxDistance, LayerMask.GetMask("SceneObjectLayer")))
                {
                    if (hitInfo.transform && hitInfo.transform.CompareTag("Ground"))
                    {
                        rayPosition[1] = hitInfo.point;
                    }
                }
                effectController.LineRenderersSetPositions(rayPosition);

                // Until frame 50 the ray stays as drawn at creation, clipped at the first Ground
                // hit. From frame 50 it turns one degree per update in currentDirection, which is
                // shared by all ten rays.
                effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                {
                    { 50, () =>
                        {
                            // Once rotating, the ray is also tested against the Player layer. It
                            // stops at either Ground or the player and hurts a player who is not
                            // immune.
                            effectController.SetUpdateCallBack(() =>
                            {
                                // 计算射线投射的方向
                                effectController.transform.rotation *= Quaternion.AngleAxis(currentDirection, Vector3.forward);

                                rayPosition = new[]
                                {
                                    effectController.transform.position,
                                    effectController.transform.position + effectController.transform.right * maxDistance
                                };

                                // 执行射线投射
                                if (Physics.Raycast(new Ray(effectController.transform.position, effectController.transform.right), out hitInfo, maxDistance, LayerMask.GetMask("SceneObjectLayer", "Player")))
                                {
                                    if (hitInfo.transform )
                                    {
                                        if ( hitInfo.transform.CompareTag("Ground") || hitInfo.transform.CompareTag("Player"))
                                        {
                                            rayPosition[1] = hitInfo.point;

                                            // 玩家造成伤害
                                            if (hitInfo.transform.CompareTag("Player"))
                                            {
                                                PlayerController playerController = hitInfo.transform.GetComponent<PlayerController>();
                                                if (!playerController || playerController.IsNotBeHurt)
                                                {
                                                    // This return also skips the redraw below. While the
                                                    // player is immune, the drawn line keeps its
                                                    // previous end point.
                                                    return;
                                                }
                                                effectController.Hurt(playerController);
                                            }
                                        }
                                    }
                                }

                                // 绘制射线
                                effectController.LineRenderersSetPositions(rayPosition);
                            });
                        }
                    }
                });

                // Each of the ten rays registers its own stop callback calling AttackEnd.
                effectController.SetStopCallBack(() =>
                {
                    // 攻击结束
                    AttackEnd();
                });
            });
        }
    }

    /// <summary>
    /// 火球循环射击
    /// </summary>
    private void FireballLoopingShootingAttackMethod()
    {
        Debug.Log("火球循环射击");
        CreateFireballLoopingShootingEffect();
    }
    
    /// <summary>
    /// 创建火球循环射击特效
    /// </summary>
    public void CreateFireballLoopingShootingEffect()
    {
        int emissionCount = 2;
        int createCount = 4;
        int hadMoveCount = createCount;
        // A random sign picks the side. It is flipped at the start of each round, so the two
        // rounds alternate sides.
        float offsetX = 22.5f * (ToolExpand.RandomProbability(50) ? 1 : -1);
        float offsetY = -5;
        Vector3 createPoint = (Vector2)(transform.position + Vector3.up * 10);
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_FireballLoopingShooting_Fireball";
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "FireballLoopingShootingAttack", 0, emissionCount, () =>
        {
            // hadMoveCount is reset here. The timer's predicates below compare it with
            // createCount, so a round counts as done only after all four balls have moved.
            offsetX = -offsetX;
            hadMoveCount = 0;
            for (int i = 1; i <= createCount; i++)
            {
                // Ball i is placed around createPoint, 10 units above the boss. Odd i use +offsetX
                // and even i use -offsetX. The first and last balls are 5 units lower. With
                // offsetX 22.5 this gives (22.5,-5), (-22.5,0), (22.5,0), (-22.5,-5).
                Vector3 emissionPosition = createPoint + new Vector3(i % 2 != 0 ? offsetX : -offsetX, i == 1 || i == createCount ? offsetY : 0);
                // A ball left of the boss faces right and one on the right is turned 180 degrees.
                // Each ball therefore flies across toward the boss's side.
                Quaternion quaternion = emissionPosition.x < transform.position.x ? Quaternion.identity : Quaternion.AngleAxis(180f, Vector3.forward);
                int moveFrame = i * 50;
                ToolExpand.CreateEffect(effectPrefabPath, this, emissionPosition, quaternion, (effectController) =>
                {
                    // The balls launch on frames 50, 100, 150 and 200. The existence time is 5 * 4
                    // = 20.
                    effectController.SetAllowExistTime(5 * createCount);
                    effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                    {
                        { moveFrame, () =>
                            {
                                hadMoveCount++;
                                effectController.OpenClosedCollider(true, true, default, 0f, default, true);
                                effectController.AddForce(effectController.transform.right * 25);
                            }
                        }
                    });
                });
            }
        }, AttackEnd, () =>
        {
            // hadMoveCount starts equal to createCount, so both predicates are already true before
            // the first round runs.
            return hadMoveCount >= createCount;
        }, () =>
        {
            return hadMoveCount >= createCount;
        });
    }
    
    /// <summary>
    /// 二连击
    /// </summary>
    private void TwoComboAttackAttackMethod()
    {
        Debug.Log("二连击");
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.TwoComboAttack", 0.25f, 0, 0);
    }

    /// <summary>
    /// 三连击
    /// </summary>
    private void TripleComboAttackAttackMethod()
    {
        Debug.Log("三连击");
        
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.TripleComboAttack", 0.25f, 0, 0);
    }

    /// <summary>
    /// 创建三连击音效
    /// </summary>
    public void CreateTripleComboAttackSound()
    {
        // 播放三连击音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "TripleComboAttack", (audioSource) =>
        {
            if (!audioSource)
            {
                return;
            }
            audioSource.Play();
        }, true);
    }
    
    /// <summary>
    /// 创建三连击特效
    /// </summary>
    /// <param name="attackIndex">当前攻击下标</param>
    public void CreateTripleComboAttackEffect(int attackIndex)
    {
        int startColliderFrame = 0;
        int endColliderFrame = 0;
        Vector3 attackForce = Vector3.zero;
        float cameraShakeTime = 0;
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;
        string effectPrefabPath = string.Empty;
        // Index 0 only attaches claw trails to both hands. Indices 1 to 3 choose a hit prefab and
        // its collider frames. Any other index leaves both frames at 0.
        switch (attackIndex)
        {
            case 0:
                if (!leftHandPoint || !rightHandPoint) {
                    AttackEnd();
                    return;
                }
                for (int i = 0; i < 2; i++)
                {
                    effectPrefabPath = loadResourcesPrefabsPath+ "Effect_TripleComboAttack_Claw" + (i == 0 ? "_Left" : "_Right");
                    Transform createTransform = i == 0 ? leftHandPoint : rightHandPoint;
                    ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, default, (effectController) =>
                    {
                        AddBeHurtHideEffect(effectController);
                        effectController.transform.SetParent(createTransform);
                        effectController.transform.localPosition = Vector3.zero;
                        effectController.transform.localRotation = Quaternion.identity;
                    });
                }

                // The claw case returns here, so it never reaches the shared hit-effect code
                // below.
                return;
            case 1:
                effectPrefabPath = "Effect_TripleComboAttack_AttackA";
                startColliderFrame = 54;
                endColliderFrame = 59;
                break;
            case 2:
                effectPrefabPath = "Effect_TripleComboAttack_AttackB";
                startColliderFrame = 52;
                endColliderFrame = 57;
                break;
            case 3:
                effectPrefabPath = "Effect_TripleComboAttack_AttackC";
                startColliderFrame = 52;
                endColliderFrame = 57;
                break;
        }
        // The prefab name chosen above gets the resource prefix only at this point. The claw case
        // already used full paths.
        effectPrefabPath = loadResourcesPrefabsPath + effectPrefabPath;
        ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, Quaternion.identity, (effectController) =>
        {
            AddBeHurtHideEffect(effectController);
            effectController.transform.SetParent(transform);
            effectController.transform.position = (Vector2)transform.position;
            // Equal start and end frames mean no hit window. The effect is still parented to the
            // boss, but it deals no damage and has no collider events.
            if (startColliderFrame == endColliderFrame)
            {
                return;
            }
            effectController.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
            {
                { startColliderFrame, () =>
                    {
                        effectController.OpenClosedCollider(true, true, attackForce, cameraShakeTime, cameraShakeStrength, true);
                    }
                },
                { endColliderFrame, () =>
                    {
                        effectController.OpenClosedCollider(false, true, default, 0f, default, true);
                    }
                },
            });
        });
    }

    /// <summary>
    /// 召唤怪物
    /// </summary>
    private void SummonMonstersAttackMethod()
    {
        Debug.Log("召唤怪物");
        if (currentAttackMethodDate != null)
        {
            // IsReadyAttack on the current attack's data is cleared before the summon animation
            // starts.
            currentAttackMethodDate.IsReadyAttack = false;
        }
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.SummonMonsters", 0.25f, 0, 0);
    }

    /// <summary>
    /// 创建召唤怪物音效
    /// </summary>
    public void CreateSummonMonstersSound()
    {
        // 播放召唤怪物音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "SummonMonsters", (audioSource) =>
        {
            if (!audioSource)
            {
                return;
            }
            audioSource.Play();
        }, true);
    }

    /// <summary>
    /// 创建咆哮特效
    /// </summary>
    public void CreateRoarEffect()
    {
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_Roar", this, (Vector2)transform.position, Quaternion.identity,
            (effectController) =>
            {
                effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                {
                    {
                        10, () =>
                        {
                            BaseSingleManage<CameraManage>.Instance.Shake(2f, new Vector3(15f, 15, 0f));
                        }
                    }
                });
            });
    }

    /// <summary>
    /// 召唤怪物
    /// </summary>
    public void SummonMonsters()
    {
        int createCount = 4;
        string resourcePath = loadResourcesPrefabsPath + "Volcanic_Slime";
        var cameraRange = BaseSingleManage<CameraManage>.Instance.CameraRangePosition;
        for (int i = 0; i < createCount; i++)
        {
            // Even i spawn at the camera's right edge and odd i at the left, with an integer
            // jitter of -2 to 1, on the camera's bottom edge. Z gets a random 0 to 100 plus i.
            Vector3 createPosition = new Vector3(((i % 2 == 0 ? cameraRange.RangeRight.x : cameraRange.RangeLeft.x) + Random.Range(-2, 2)),
                cameraRange.RangeBottom.y) + Vector3.forward * (Random.Range(0, 101) + i);
            // 获取简单粘液对象
            BaseSingleManage<PoolManage>.Instance.Get<GameObject>(resourcePath, createPosition,
                (go) =>
                {
                    if (!go)
                    {
                        return;
                    }

                    EnemyController enemyController = go.GetComponent<EnemyController>();
                    if (!enemyController)
                    {
                        return;
                    }
                    enemyController.InitCharacterController();
                    // The collider is turned off before launch so that the slime can be thrown in.
                    // It is turned on again 0.85 seconds later by the timer below.
                    enemyController.OpenCloseCollider(false);
                    enemyController.FaceToTarget((Vector2)targetController.transform.position - (Vector2)enemyController.transform.position, true, true);
                    enemyController.rb.AddForce(new Vector3(enemyController.BodyDirection.right.x * 20, 30), ForceMode.Impulse);

                    go.SetActive(true);
                    
                    // The timer is owned by the slime, not by the boss.
                    ToolExpand.TimeExpand.StartCountdownTiming(enemyController, enemyController, "SummonOpenCollider", 0.85f, 0, () =>
                    {
                        enemyController.OpenCloseCollider(true);
                    });
                    
                    // Only slimes that loaded and carry an EnemyController are tracked. Death
                    // iterates over this list.
                    SummonMonstersList.Add(enemyController);
                }, true);
        }
    }

    /// <summary>
    /// 锤击三连
    /// </summary>
    private void TripleComboPoundAttackAttackMethod()
    {
        Debug.Log("锤击三连");
        
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.TripleComboPoundAttack", 0.25f, 0, 0);
    }
    
    /// <summary>
    /// 创建锤击三连音效
    /// </summary>
    public void CreateTripleComboPoundAttackSound()
    {
        // 播放锤击三连音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "TripleComboPoundAttack", (audioSource) =>
        {
            if (!audioSource)
            {
                return;
            }
            audioSource.Play();
        }, true);
    }
    
    /// <summary>
    /// 创建锤击三连击效果
    /// </summary>
    /// <param name="attackIndex">攻击下标</param>
    public void CreateTripleComboPoundAttackEffect(int attackIndex)
    {
        if (!leftHandPoint || !rightHandPoint) {
            AttackEnd();
            return;
        }
        switch (attackIndex)
        {
            case 1:
                CreatePoundEffect(1f, null);
                break;
            case 2:
                CreatePoundEffect(2f, null);
                break;
            case 3:
                // 震动
                BaseSingleManage<CameraManage>.Instance.Shake(0.3f, new Vector3(50f, 75, 0f));
                // The final blow pounds with both hands, each snapped to the ground. Unlike
                // CreatePoundEffect it gives no impact callback, so no fireballs follow.
                for (int i = 0; i < 2; i++)
                {
                    //攻击时手的位置
                    Transform handTransform = i == 0 ? rightHandPoint : leftHandPoint;
                    Vector3 createPosition = (Vector2)handTransform.position;
                    // 设置创建位置
                    RaycastHit hitInfo;
                    if (GetGround(out hitInfo, createPosition))
                    {
                        createPosition = (Vector2)hitInfo.point;
                    }
                    // 创建锤击攻击伤害特效
                    string effectPrefabPath = loadResourcesPrefabsPath + "Effect_Pound";
                    ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, Quaternion.identity, (ec_Pound) =>
                    {
                        ec_Pound.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
                        ec_Pound.SetEventActionDictionary(new Dictionary<int, UnityAction>
                        {
                            { 0, () =>
                                {
                                    ec_Pound.OpenClosedCollider(true, true, default, 0f, default, true);
                                }
                            },
                            { 12, () =>
                                {
                                    ec_Pound.OpenClosedCollider(false, true, default, 0f, default, true);
                                }
                            },
                        });
                    });
                }

                //创建落石效果
                int createCount = 8;
                float intervalTime = 0.25f;
                Vector3 lastCreatePosition = Vector3.zero;
                // Eight rocks fall 0.25 seconds apart after the double pound.
                ToolExpand.TimeExpand.StartCountdownTiming(this, this, "CreateFallingRockEffect", intervalTime, createCount, () =>
                {
                    // A stunned boss stops the rock timer, which cancels the remaining rocks.
                    if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
                    {
                        ToolExpand.TimeExpand.StopCountdownTiming(this, "CreateFallingRockEffect");
                        return;
                    }
                    Vector3 createPosition = new Vector3(transform.position.x + Random.Range(-4, 5) * 5,
                        BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeTop.y + 5);

                    int tempMaxLoopCount = 50;
                    // Columns are 5 units apart at the same height. Rerolling while the distance
                    // is 5 or less keeps each rock at least two columns (10 units) from the
                    // previous one, for up to 50 tries.
                    while (Vector3.Distance(createPosition, lastCreatePosition) <= 5f && tempMaxLoopCount > 0)
                    {
                        createPosition = new Vector3(transform.position.x + Random.Range(-4, 5) * 5,
                            BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeTop.y + 5);
                        tempMaxLoopCount--;
                    }

                    lastCreatePosition = createPosition;

                    ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_TripleComboPoundAttack_FallingRock", this, createPosition, Quaternion.identity,
                        (effectController) =>
                        {
                            // 播放掉落石头的音效
                            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "FallingRock", (audioSource) =>
                            {
                                if (!audioSource)
                                {
                                    return;
                                }
                                
                                audioSource.Play();
                            }, true);
                            
                            effectController.rb.velocity = Vector3.zero;
                            effectController.rb.useGravity = true;
                            effectController.AddForce(25 * Vector3.down);
                            effectController.SetHurtValue(20 + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);
                            effectController.OpenClosedCollider(true, true, default, 0f, default, true);
                        });
                    
                }, null, null, null, null, intervalTime);
                break;
        }
    }

    /// <summary>
    /// 双重激光射击
    /// </summary>
    private void DoubleRayShootingAttackMethod()
    {
        Debug.Log("双重激光射击");

        if (!leftHornPoint || !rightHornPoint) {
            AttackEnd();
            return;
        }
        
        // 播放双重激光轰炸音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "DoubleRayShooting", (audioSource) =>
        {
            if (!audioSource)
            {
                return;
            }
            audioSource.Play();
        }, true);
        
        int createCount = 10;
        float intervalTime = 0.25f;
        // The random side decides which horn fires first. The sides then alternate on each of the
        // ten ticks.
        int index = ToolExpand.RandomProbability(50) ? 1 : -1;
        // Starting at -45 (right) or -135 (left) degrees, the shots converge on straight down.
        // Starting right they go -45, -135, -55, -125, -65, -115, -75, -105, -85, -95.
        float startAngle = index > 0 ? -45 : -135;
        float angle = 90;
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "DoubleRayShooting", intervalTime, createCount, () =>
        {
            if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
            {
                ToolExpand.TimeExpand.StopCountdownTiming(this, "DoubleRayShooting");
                return;
            }
            
            // index is read at tick time. This picks the matching left or right muzzle prefab and
            // horn.
            string effectPrefabPath = loadResourcesPrefabsPath + "Effect_DoubleRayShooting" + (index > 0 ? "_Right" : "_Left");
            Transform createTransform = index > 0 ? rightHornPoint : leftHornPoint;
            ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, Quaternion.identity, (ec_DoubleRayShooting) =>
            {
                ec_DoubleRayShooting.transform.SetParent(createTransform);
                ec_DoubleRayShooting.transform.localPosition = Vector3.zero;
                //起始角度
                Quaternion quaternion = Quaternion.AngleAxis(startAngle, Vector3.forward);
                ec_DoubleRayShooting.SetEventActionDictionary(new Dictionary<int, UnityAction>
                {
                    { 5, () =>
                        {
                            effectPrefabPath = loadResourcesPrefabsPath + "Effect_DoubleRayShooting_Bullet";

                            // The bullet fires on the muzzle's frame 5, using the quaternion
                            // captured when the muzzle was created. Later changes to startAngle do
                            // not affect it.
                            ToolExpand.CreateEffect(effectPrefabPath, this, (Vector2)ec_DoubleRayShooting.transform.position, quaternion, (ec_Bullet) =>
                            {
                                ec_Bullet.SetHurtValue(20 + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);
                                ec_Bullet.OpenClosedCollider(true, true, default, 0f, default, true);
                                ec_Bullet.AddForce(ec_Bullet.transform.right * 35);
                                ec_Bullet.AddOnTriggerEnterCallBack("Enter_Ground", other =>
                                {
                                    if (other.CompareTag("Ground"))
                                    {
                                        ec_Bullet.rb.velocity = Vector3.zero;
                            
                                        effectPrefabPath = loadResourcesPrefabsPath + "Effect_DoubleRayShooting_Explosion";
                                        
                                        ToolExpand.CreateEffect(effectPrefabPath, this, (Vector2)ec_Bullet.transform.position, Quaternion.identity, (ec_Explosion) =>
                                        {
                                            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Explosion.gameObject, soundResourcesPrefabsPath + "DoubleRayShooting_Explosion", (audioSource) =>
                                            {
                                                if (!audioSource)
                                                {
                                                    return;
                                                }
                                                audioSource.Play();
                                            }, true);
                                            ec_Explosion.SetHurtValue(20 + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);
                                            
                                            ec_Explosion.SetEventActionDictionary(new Dictionary<int, UnityAction>
                                            {
                                                { 2, () =>
                                                    {
                                                        ec_Explosion.OpenClosedCollider(true, true, default, 0f, default, true);
                                                    }
                                                },
                                                { 10, () =>
                                                    {
                                                        ec_Explosion.OpenClosedCollider(false, true, default, 0f, default, true);
                                                    }
                                                }
                                            });
                                        });
                                        
                                        ec_Bullet.PushPool();
                                    }
                                });

                            });
                        }
                    }
                });
                
                // The angle steps to the other side of straight down by a gap that shrinks by 10
                // each time. The sign flips for the next horn.
                startAngle = startAngle - index * angle;
                index = -index;
                angle -= 10;
            });
        }, () =>
        {
            // The timer's end callback finishes the attack. A stun cuts the ticks short through
            // StopCountdownTiming.
            AttackEnd();
        }, null, null, null, intervalTime);
    }

    /// <summary>
    /// 普通攻击
    /// </summary>
    private void NormalAttackAttackMethod()
    {
        Debug.Log("普通攻击");
        
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.NormalAttack", 0.25f, 0, 0);
    }

    /// <summary>
    /// 创建普通攻击音效
    /// </summary>
    public void CreateNormalAttackSound()
    {
        // 播放普通攻击音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "NormalAttack", (audioSource) =>
        {
            if (!audioSource)
            {
                return;
            }
            audioSource.Play();
        }, true);
    }
    
    /// <summary>
    /// 创建普通攻击
    /// </summary>
    public void CreateNormalAttackEffect(int attackIndex)
    {
        switch (attackIndex)
        {
            // Index 1 only attaches the claw trail to the left hand. Without that point it
            // silently does nothing.
            case 1:
                if (!leftHandPoint) {
                    return;
                }
                ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_NormalAttack_Claw", this, Vector3.negativeInfinity, default, (effectController) =>
                {
                    AddBeHurtHideEffect(effectController);
                    effectController.transform.SetParent(leftHandPoint);
                    effectController.transform.localPosition = Vector3.zero;
                    effectController.transform.localRotation = Quaternion.identity;
                });
                break;
            // Index 2 is the damaging swing. It is parented to the boss, with its collider open
            // from frame 52 to 57.
            case 2:
                ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_NormalAttack", this, Vector3.negativeInfinity, Quaternion.identity, (effectController) =>
                {
                    AddBeHurtHideEffect(effectController);
                    effectController.transform.SetParent(transform);
                    effectController.transform.position = (Vector2)transform.position;
                    effectController.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
                    effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                    {
                        { 52, () =>
                            {
                                effectController.OpenClosedCollider(true, true, default, 0f, default, true);
                            }
                        },
                        { 57, () =>
                            {
                                effectController.OpenClosedCollider(false, true, default, 0f, default, true);
                            }
                        }
                    });
                });
                break;
        }
    }

    /// <summary>
    /// 死亡状态
    /// </summary>
    protected override void Death()
    {
        base.Death();
        
        if (SummonMonstersList != null && SummonMonstersList.Count > 0)
        {
            // The loop runs backwards because each step removes the current entry, which would
            // shift the later indices if it went forwards.
            for (int i = SummonMonstersList.Count - 1; i >= 0; i--)
            {
                EnemyController enemyController = SummonMonstersList[i];
                // A living slime gets a hit equal to its current HP, with no knockback, toughness
                // damage or hurt animation.
                if (!enemyController.IsDeath)
                {
                    enemyController.BeHurt(new CharacterHurtData()
                    {
                        BeHurter = enemyController,
                        HurtValue = enemyController.CharacterData.HP,
                        HurtToughnessValue = 0,
                        IsBeAttackForce = false,
                        BeAttackDirection = -enemyController.BodyDirection.right,
                        BeAttackForce = Vector3.zero,
                        IsCrit = false,
                        HitPosition = enemyController.BodyDirection.position,
                        IsPlayBeHurtAnimation = false
                    });
                }
                // Dead slimes are removed as well, so the list ends empty.
                SummonMonstersList.Remove(enemyController);
            }
        }
    }

    /// <summary>
    /// Shakes the camera for one second with a stronger strength vector.
    /// </summary>
    public void DeathShake()
    {
        // 震动
        BaseSingleManage<CameraManage>.Instance.Shake(1f, new Vector3(15f, 25, 0f));
    }
}
