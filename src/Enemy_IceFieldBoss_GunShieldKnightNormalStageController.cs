/*
 * Runs the first stage of the ice field gun-shield knight boss: it sets up stats, resource paths
 * and six attacks, picks one attack at a time in combat, and replaces itself with the second-stage
 * enemy on death. InitCharacterController fills in paths, hand and muzzle nodes and CharacterData,
 * then registers four melee entries (InsideDistance 10) and two ranged entries (OutsideDistance
 * 10). Fighting starts an "Attack" countdown owned by this controller. Its callback rerolls a
 * random entry until it suits the target's horizontal distance and differs from the last one, then
 * sets isAttacking and invokes the entry. The public Create*Sound and Create*Effect methods spawn
 * the hit effects for each attack step, and their colliders open and close at fixed frame keys.
 * Death, CreateDeathEffect and DeathAnimationEnd run in that order to hide this stage and spawn,
 * place and activate the pooled second-stage prefab.
 */
using System;
using UnityEngine;
using DG.Tweening;
/// <summary>
/// 敌人冰原Boss铳盾骑士一阶段控制器
/// </summary>
public class Enemy_IceFieldBoss_GunShieldKnightNormalStageController : EnemyBossController
{
    /// <summary>
    /// Hand and muzzle transforms are found by name in InitCharacterController and may be null if
    /// the child is missing. Every effect method that parents to them checks for null first.
    /// </summary>
    private Transform leftHandPoint;    //左手节点
    private Transform rightHandPoint;    //右手节点
    private Transform gunFirePoint; //枪口节点

    /// <summary>
    /// 初始化角色控制器
    /// </summary>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        // The two folder paths are joined with file names throughout the class. For example,
        // loadResourcesPrefabsPath + "Effect_ShieldBlast" gives the shield blast effect prefab.
        ResourcePrefabPath = "Prefabs/RandomMap/BossScene_IceField_GunShieldKnight/BossPrefab/IceField_Boss_GunShieldKnight";
        loadResourcesPrefabsPath = "Prefabs/Enemy/IceField/Boss_GunShieldKnight_NormalStage/";
        soundResourcesPrefabsPath = "Enemy/IceField/Boss_GunShieldKnight/NormalStage/";

        fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.右手;   //设置武器攻击手属性

        // ToolExpand.FindTransformByName searches under this transform, so the prefab must contain
        // children with these exact names for the gun light, shield light and bullet effects to
        // appear.
        leftHandPoint = ToolExpand.FindTransformByName(transform, "LeftHandPoint");  //获取左手节点
        rightHandPoint = ToolExpand.FindTransformByName(transform, "RightHandPoint");    //获取右手节点
        gunFirePoint = ToolExpand.FindTransformByName(transform, "GunFirePoint");    //获取枪口节点

        EnemyName = "感染体冰霜骑士";   //设置敌人名称

        FightingMoveSpeed = Speed;  //设置战斗时的移动速度
        // The first interval is rolled in [0, 0.7), so the boss can strike soon after activation.
        // After each attack, Fighting replaces it with a value based on initialAttackIntervalTime.
        AttackIntervalTime = UnityEngine.Random.Range(0, 0.7f);   //设置攻击间隔时间
        // CloseAttackDistance splits the attacks. The entries below use it as InsideDistance
        // (melee) or OutsideDistance (ranged), and Fighting compares it with the horizontal gap to
        // the target.
        CloseAttackDistance = 10;   //设置近战攻击距离

        // AtMapIndex scales both HP and every damage value in this class through the factor
        // (AtMapIndex - 1), which is 4 here.
        AtMapIndex = 5; //设置所在地图索引

        float data = 1200;

        // MaxHP = 1200 + 4 * 1200 * roll. If the roll between randomAdditionalHPMin and
        // randomAdditionalHPMax came out at 0.5, MaxHP would be 1200 + 2400 = 3600.
        // AdditionalAttackPowerPercentage is rolled once here and reused by every SetHurtValue
        // call below.
        CharacterData = new CharacterDataClass  //设置角色数据
        {
            MaxHP = data + (AtMapIndex - 1) * data * UnityEngine.Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),      //生命值上限
            AttackPower = 10,    //攻击力
            AdditionalAttackPowerPercentage = UnityEngine.Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),    //附加攻击力百分比
            CritProbability = 50,    //暴击率
            MaxToughness = 300,  //坚韧值上限
            RestoreToughnessTime = 20,    //恢复坚韧值时间
            RestoreToughnessValue = 50,  //恢复坚韧值数值
            BeHurtLevel = 3     //受伤等级
        };

        // HP and Toughness start at their maxima. This must come after CharacterData is built and
        // before base.InitCharacterController, which receives the finished data.
        CharacterData.HP = CharacterData.MaxHP;   //设置生命值
        CharacterData.Toughness = CharacterData.MaxToughness;    //设置坚韧值   

        isRandomBodyDirection = false;  //设置单位朝向朝向

        // The base initialisation runs after this class has set its own paths, name, stats and
        // flags, so it can use them. GetGround and the attack list are set up only afterwards.
        base.InitCharacterController(characterSaveFileData);

        GetGround(out groundHitInfo);   //获取地面信息

        // The value is AttackIntervalTime minus 0.5, floored at 0. An interval of 0.6 gives 0.1,
        // and anything up to 0.5 gives 0. It is passed to the first "Attack" countdown and set to
        // 0 once an attack has been chosen.
        defaultAttackTime = Mathf.Max(0, AttackIntervalTime - 0.5f);    //设置默认攻击时间

        // The order of these six entries has no effect on selection, because
        // RandomWeaponAttackMethod picks among them at random. Only their distance fields and the
        // repeat rules in Fighting limit which one runs.
        attackMethods = new WeaponAttackMethod();   //创建武器攻击方式集合对象
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate    //添加武器攻击方式数据
        {
            AttackMethodAction = TripleContinuousAttackAttackMethod,   //设置攻击方式委托
            InsideDistance = CloseAttackDistance,  //设置范围内距离
        });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate    //添加武器攻击方式数据
        {
            AttackMethodAction = DoubleContinuousAttackShieldSpellAttackMethod,   //设置攻击方式委托
            InsideDistance = CloseAttackDistance,  //设置范围内距离
        });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate    //添加武器攻击方式数据
        {
            AttackMethodAction = DoubleStabAttackShootingAttackMethod,   //设置攻击方式委托
            InsideDistance = CloseAttackDistance,  //设置范围内距离
        });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate    //添加武器攻击方式数据
        {
            AttackMethodAction = WindstormTrampleAttackMethod,   //设置攻击方式委托
            InsideDistance = CloseAttackDistance,  //设置范围内距离
        });
        // The last two entries use OutsideDistance instead, so Fighting keeps them only when the
        // target is at least CloseAttackDistance away.
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate    //添加武器攻击方式数据
        {
            AttackMethodAction = ShieldBlastAttackMethod,   //设置攻击方式委托
            OutsideDistance = CloseAttackDistance,  //设置范围外距离
        });
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate    //添加武器攻击方式数据
        {
            AttackMethodAction = GunShootingAttackMethod,   //设置攻击方式委托
            OutsideDistance = CloseAttackDistance,  //设置范围外距离
        });
    }


    /// <summary>
    /// 战斗
    /// </summary>
    protected override void Fighting()
    {
        // Nothing happens without a target or while actions are disabled. This also keeps the boss
        // idle until DeathAnimationEnd or other code sets AllowAction.
        if (!targetController || !AllowAction)
        {
            return;
        }
        // A dead target is dropped and the boss returns to idle, so the next target has to be
        // assigned from outside before combat resumes.
        if (targetController.IsDeath)
        {
            targetController = null;
            ResetToIdle();
            return;
        }

        // Only the horizontal and vertical components are used for facing. isAllowChangeDirection
        // is cleared when an attack starts, which locks the facing during the attack.
        if (isAllowChangeDirection)
        {
            FaceToTarget((Vector2)targetController.transform.position - (Vector2)transform.position, isAttacking, true);     //朝向目标              
        }

        // While an attack runs, no new countdown is started. isAttacking is set inside the
        // countdown callback just before the attack delegate is invoked.
        if (isAttacking)
        {
            return;
        }

        // The countdown after this check is registered under this controller with the key
        // "Attack". Its condition delegate only lets it proceed while AllowAction is true, the
        // animation is neither 受伤 nor 死亡, and the 晕眩 status is absent.
        if (attackMethods == null || attackMethods.AttackMethodDateList.Count <= 0)
        {
            return;
        }

        //倒计时计时开始
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "Attack", AttackIntervalTime, 0,
        () =>
        {
            // Start of the callback handed to the "Attack" countdown. AllowAction is checked again
            // because it may have changed while the countdown ran.
            if (!AllowAction)
            {
                return;
            }

            WeaponAttackMethodDate randomAttackMethodDate = RandomWeaponAttackMethod(attackMethods);
            // The reroll loop is capped at 25 passes. The counter drops before each check, so at
            // most 24 candidates are tested. After that the latest roll is used even if it breaks
            // the distance or repeat rules.
            int cycleNumber = 25;
            // The loop is entered when the candidate has any distance limit (all six entries here
            // have one) or repeats the previous pick. Two consecutive picks that are both
            // IsNotAllowContinuous also count as a repeat.
            while ((randomAttackMethodDate.InsideDistance != 0 || randomAttackMethodDate.OutsideDistance != 0) ||
            (lastAttackMethodDate != null && (lastAttackMethodDate.Equals(randomAttackMethodDate) ||
            (lastAttackMethodDate.IsNotAllowContinuous && randomAttackMethodDate.IsNotAllowContinuous))))
            {
                cycleNumber--;
                if (cycleNumber <= 0)
                {
                    break;
                }

                // The repeat rule is checked before distance, so an entry equal to
                // lastAttackMethodDate is rerolled without measuring the target.
                if (lastAttackMethodDate != null && (lastAttackMethodDate.Equals(randomAttackMethodDate) ||
                (lastAttackMethodDate.IsNotAllowContinuous && randomAttackMethodDate.IsNotAllowContinuous)))
                {
                    randomAttackMethodDate = RandomWeaponAttackMethod(attackMethods);
                    continue;
                }

                // Distance is horizontal only. For example, with the target 6 units away in x, the
                // melee entries (InsideDistance 10) pass and the ranged ones are rerolled. At 12
                // the opposite happens. At exactly 10 both kinds pass, because neither comparison
                // is strict.
                float distance = Mathf.Abs(transform.position.x - targetController.transform.position.x);    //获取当前与目标的距离
                // A negative InsideDistance means a backward raycast of that length against
                // SceneObjectLayer. A hit tagged "Wall" rejects the entry. None of the entries in
                // this class set a negative value.
                if (randomAttackMethodDate.InsideDistance < 0)
                {
                    if (Physics.Raycast(new Ray(BodyDirection.position, -BodyDirection.right), out RaycastHit hitInfo, Mathf.Abs(randomAttackMethodDate.InsideDistance), LayerMask.GetMask("SceneObjectLayer")))
                    {
                        if (hitInfo.transform.CompareTag("Wall"))   //如果射线检测武器物体是墙
                        {
                            randomAttackMethodDate = RandomWeaponAttackMethod(attackMethods);
                            continue;
                        }
                    }
                }
                else if (randomAttackMethodDate.InsideDistance > 0 && distance > randomAttackMethodDate.InsideDistance)
                {
                    // A melee entry is rejected when the target is farther than its
                    // InsideDistance.
                    randomAttackMethodDate = RandomWeaponAttackMethod(attackMethods);
                    continue;
                }

                // A ranged entry is rejected when the target is closer than its OutsideDistance.
                if (randomAttackMethodDate.OutsideDistance > 0 && distance < randomAttackMethodDate.OutsideDistance)
                {
                    randomAttackMethodDate = RandomWeaponAttackMethod(attackMethods);
                    continue;
                }

                // The candidate passed every check, so the loop stops and this pick is used.
                break;
            }

            // Recording the pick as lastAttackMethodDate is what makes the next selection avoid
            // repeating it.
            currentAttackMethodDate = randomAttackMethodDate;   //设置当前武器攻击方式数据
            lastAttackMethodDate = currentAttackMethodDate; //设置最后使用的武器攻击方式数据

            if (currentAttackMethodDate == null)
            {
                return;
            }

            //可以攻击
            isAttacking = true;
            // These flags are set before the attack delegate runs. Facing is locked,
            // defaultAttackTime is zeroed for later countdowns, and the next interval is rolled.
            isAllowChangeDirection = false;
            noForceDirection = 0;
            allowBreakAnimation = false;
            defaultAttackTime = 0;
            // The next interval is initialAttackIntervalTime plus or minus half of itself. With an
            // initial value of 2, it falls between 1 and 3.
            AttackIntervalTime = initialAttackIntervalTime + UnityEngine.Random.Range(-initialAttackIntervalTime / 2, initialAttackIntervalTime / 2);   //随机化下一次攻击间隔
            // The delegate only starts the attack animation, directly or through
            // MoveToCloseRangeAttack. The hits themselves come from the public Create* methods
            // below.
            currentAttackMethodDate.AttackMethodAction?.Invoke();   //调用当前武器攻击方式数据的武器攻击方式委托

        },
        null,
        () => { return AllowAction && !ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.受伤, CharacterAnimationStatusEnum.死亡) && !IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩); },
        null,
        null,
        defaultAttackTime,
        TimeEnum.deltaTime);
    }

    /// <summary>
    /// 死亡
    /// </summary>
    protected override void Death()
    {
        // Death first restarts paused timers. It then removes this controller's key from
        // ToolExpand.TimeExpand, the same owner key used by the "Attack" countdown in Fighting.
        PartialTimeRestart();   //局部计时重新启动所有暂停的计时器
        AllowAction = false;  //设置允许行动
        // Velocity is cleared and gravity is enabled so the body drops in place during the death
        // sequence.
        rb.velocity = Vector3.zero; //设置刚体速度
        rb.useGravity = true;  //设置使用重力

        ToolExpand.TimeExpand.RemoveDictionaryKey(this);  //时间扩展类移除键对应值
        // UIManage entries are removed by this transform.
        BaseSingleManage<UIManage>.Instance.RemoveDictionaryKey(transform);    //UI管理类移除键对应值

        // The loop always pushes the last element to the pool. It can only end if each PushPool
        // call removes that effect from ExistCreateEffectList.
        if (ExistCreateEffectList != null)  //如果已创建的特效集合不等于空
        {
            while (ExistCreateEffectList.Count > 0)     //遍历已创建的特效集合
            {
                ExistCreateEffectList[^1].PushPool();   //已创建特效集合中指定特效控制器对象压入对象池
            }
        }

        // Any sound playing on this object is stopped so attack audio does not continue over the
        // death sequence.
        AudioSource audioSource = BaseSingleManage<SoundManage>.Instance.GetGameObjectAudioSource(gameObject);    //获取游戏物体音频源
        if (audioSource)
        {
            audioSource.Stop(); //音频源停止
        }

        PlayDeathAnimation();   //播放死亡动画

        // The mask is shown (values 1 then 0.8) and the camera follow is changed here.
        // DeathAnimationEnd later reverses both, with a mask call from 0.8 to 1 and
        // ResetFollowTarget.
        BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(1, 0.8f);  //单例管理类<UI_LoadingMask面板管理类>实例.显示隐藏Mask面板
        BaseSingleManage<CameraManage>.Instance.SetFollowTarget(transform, false);  //单例管理类<相机管理类>实例.设置跟随目标
        BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, transform.position, "Environment/EnemyBossDeathLoadingMask", null,
        (audioSource) =>
        {
            if (!audioSource)
            {
                return;
            }
            audioSource.Play();    //音频源播放
        });
    }


    /// <summary>
    /// 创建一阶段死亡音效
    /// </summary>
    public virtual void CreateNormalStageDeathSound()
    {
        // The death sound is created at the current world position rather than on this object, so
        // it keeps playing after this object is deactivated.
        BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, transform.position, soundResourcesPrefabsPath + "NormalStageDeath", null,
        (audioSource) =>
        {
            if (!audioSource)
            {
                return;
            }
            audioSource.Play();    //音频源播放
        });
    }

    /// <summary>
    /// 创建死亡特效
    /// </summary>
    public void CreateDeathEffect()
    {
        // The effect is parented to the boss at local zero, so the Vector3.negativeInfinity
        // position argument is replaced straight away.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_NormalStageDeath", null, Vector3.negativeInfinity, Quaternion.identity,
        (effectController) =>
        {
            effectController.transform.SetParent(transform);    //特效控制器物体设置父物体
            effectController.transform.localPosition = Vector3.zero;    //特效控制器物体设置本地坐标
            // At frame key 25 the effect is detached before the boss object is deactivated, so the
            // effect keeps playing in the scene.
            effectController.SetEventActionDictionary(new () {
                {25,() =>{
                    effectController.transform.SetParent(null);    //特效控制器物体设置父物体
                    gameObject.SetActive(false);    //游戏物体设置激活状态
                 }},
            });       //设置事件时刻动作字典
            // The stop callback is the only place in this class that sets isDeathAnimationEnd.
            // DeathAnimationEnd therefore does nothing until this effect has stopped.
            effectController.SetStopCallBack(() =>
            {
                isDeathAnimationEnd = true; //设置死亡动画结束
                DeathAnimationEnd();    //死亡动画结束
            });  //设置停止回调
        }, false, true);
    }

    /// <summary>
    /// 死亡动画结束
    /// </summary>
    public override void DeathAnimationEnd()
    {
        // This guard makes DeathAnimationEnd a no-op when called before the death effect stops,
        // whether from base code or elsewhere.
        if (!isDeathAnimationEnd)
        {
            return; //返回
        }
        gameObject.SetActive(false);    //游戏物体设置激活状态

        // The second stage enters at the boss's x and the camera range's top y. The birth effect
        // uses this point, and the new enemy is placed one unit above it.
        Vector3 createPosition = new(transform.position.x, BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeTop.y);   //创建位置
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_HugeStageBirth", null, createPosition, Quaternion.identity, null, false, true);  //创建特效
        string hugeStagePrefabPath = loadResourcesPrefabsPath + "IceField_Boss_GunShieldKnight_HugeStage";    //二阶段预设资源路径

        // The second-stage prefab is fetched from the pool at the boss's position with z flattened
        // to 0. Each later step in the callback stops if the object or its EnemyController is
        // missing.
        BaseSingleManage<PoolManage>.Instance.Get<GameObject>(hugeStagePrefabPath, (Vector2)transform.position, (go) =>
        {
            if (!go)
            {
                return;
            }
            EnemyController enemyController = go.GetComponent<EnemyController>();   //获取敌人控制器
            if (!enemyController)
            {
                return;
            }

            // The boss fight interaction object is moved under the new enemy, so it stays active
            // after this object is disabled.
            if (bossFightInteractiveController)
            {
                bossFightInteractiveController.transform.SetParent(enemyController.transform);
            }
            // The new stage is initialised without save data before it is positioned, so the
            // position and rotations set below override anything the initialisation placed.
            enemyController.InitCharacterController();      //初始化角色控制器
            enemyController.transform.position = createPosition + Vector3.up;   //设置敌人控制器物体坐标
            enemyController.transform.rotation = transform.rotation;    //设置敌人控制器物体朝向

            // Copying BodyDirection's rotation and then calling ChangeBodyRotation keeps the
            // second stage facing the same way as the first.
            enemyController.BodyDirection.rotation = BodyDirection.rotation;
            enemyController.ChangeBodyRotation(false, true);

            // Player control, the camera follow, the target hand-off and the new enemy's
            // AllowAction are all restored only in the mask callback. Until then, both the player
            // and the new stage wait.
            BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(0.8f, 1,
            () =>
            {
                BaseSingleManage<CameraManage>.Instance.ResetFollowTarget();    //单例管理类<相机管理类>实例.重置跟随目标
                BaseSingleManage<PlayerManage>.Instance.SetAllowAction(true);  //单例管理类<玩家管理类>实例.设置允许行动
                BaseSingleManage<PlayerManage>.Instance.SetAllowInputEvent(true);  //单例管理类<玩家管理类>实例.设置允许输入事件
                BaseSingleManage<PlayerManage>.Instance.ShowHideUIList(true);  //单例管理类<玩家管理类>实例.显示隐藏UI列表
                enemyController.SetTarget(targetController);    //敌人控制器设置目标
                enemyController.AllowAction = true;  //敌人控制器设置允许行动
                enemyController.ShowHideUIList(true);  //敌人控制器显示隐藏UI列表
                gameObject.SetActive(false);    //游戏物体设置激活状态
            }, true, false, string.Empty, string.Empty, 5);
        }, true);
    }

    private bool isAllowFaceToTarget = true; //是否允许朝向目标
    private float allowFaceToTargetCDTime = 0.5f; //允许朝向目标冷却时间

    /// <summary>
    /// 三连续攻击攻击方式
    /// </summary>
    private void TripleContinuousAttackAttackMethod()
    {
        Debug.Log("三连击");
        // Melee attacks start their animation through a callback passed to MoveToCloseRangeAttack
        // along with a range (7.5 here), rather than playing it directly.
        MoveToCloseRangeAttack(7.5f, () =>
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.TripleContinuousAttack", 0.25f, 0);  //角色动画器平滑过渡动画
        });
    }

    /// <summary>
    /// 创建三连续攻击音效
    /// </summary>
    public void CreateTripleContinuousAttackSound()
    {
        // The sound is attached to the boss object, unlike the death sound, which is created at a
        // position.
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath +
        "TripleContinuousAttack", (audioSource) =>
        {
            if (!audioSource)
            {
                return;
            }
            audioSource.Play();    //音频源播放
        }, true);      //单例管理类<音频管理类>实例.创建音频物体
    }

    /// <summary>
    /// 创建三连续攻击特效
    /// </summary>
    public void CreateTripleContinuousAttackEffect(int attackIndex)
    {
        // Steps 1 and 2 only fill in these locals and fall through to the shared effect creation
        // at the end. Step 3 builds its own effects and returns.
        int startColliderFrame = 0;    //开启碰撞器帧
        int endColliderFrame = 0;    //结束碰撞器帧
        Vector3 attackForce = Vector3.zero; //攻击方向
        float cameraShakeTime = 0;  //相机震动时间
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;   //相机震动强度
        string effectPrefabPath = string.Empty; //特效预设资源路径

        // Any attackIndex other than 1 to 3 leaves effectPrefabPath empty, and the guard below
        // then returns without creating anything.
        switch (attackIndex)
        {
            case 1:
                // The left or right variant is chosen from the sign of BodyDirection.right.x. A
                // positive x selects "_Right".
                effectPrefabPath = loadResourcesPrefabsPath + "Effect_ContinuousAttack_AttackA" + (BodyDirection.right.x > 0 ? "_Right" : "_Left");  //特效预设资源路径
                startColliderFrame = 2;
                endColliderFrame = 10;
                break;
            case 2:
                effectPrefabPath = loadResourcesPrefabsPath + "Effect_TripleContinuousAttack_AttackB" + (BodyDirection.right.x > 0 ? "_Right" : "_Left");  //特效预设资源路径
                startColliderFrame = 10;
                endColliderFrame = 18;
                break;
            // The third hit reuses the gun light and the first stab effect from the double stab
            // attack, with its own collider keys 8 and 16. The gun light is skipped without a
            // right hand node, but the stab is still created.
            case 3:
                if (rightHandPoint)
                {
                    effectPrefabPath = loadResourcesPrefabsPath + "Effect_GunLight";  //特效预设资源路径

                    ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, Quaternion.identity,
                    (effectController) =>
                    {
                        AddBeHurtHideEffect(effectController);  //添加受伤后隐藏特效
                        effectController.transform.SetParent(rightHandPoint);  //特效控制器物体设置父物体
                        effectController.transform.localPosition = Vector3.zero;  //特效控制器物体设置本地位置
                        effectController.transform.localRotation = Quaternion.identity;  //特效控制器物体设置本地旋转
                    }, false, true);
                }

                effectPrefabPath = loadResourcesPrefabsPath + "Effect_DoubleStabAttack_AttackA";  //特效预设资源路径

                ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, BodyDirection.rotation,
                (effectController) =>
                {
                    AddBeHurtHideEffect(effectController);  //添加受伤后隐藏特效
                    effectController.transform.SetParent(transform);  //特效控制器物体设置父物体
                    // Casting to Vector2 keeps the effect at the boss's x and y but sets z to 0.
                    effectController.transform.position = (Vector2)transform.position;  //特效控制器物体设置坐标
                    // Damage is 25 + 4 * 25 * AdditionalAttackPowerPercentage. With a percentage
                    // of 0.2, that is 25 + 20 = 45.
                    effectController.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);  //设置伤害值
                    effectController.SetEventActionDictionary(new ()
                     {
                         {8,  ()=>
                             {
                                effectController.OpenClosedCollider(true,true, attackForce, cameraShakeTime, cameraShakeStrength);  //特效控制器开关碰撞器
                             }
                         },
                         {16, ()=>
                             {
                                effectController.OpenClosedCollider(false,true);  //特效控制器开关碰撞器
                             }
                         },
                    });     //设置事件时刻动作字典
                }, false, true);

                return;
            default:
                break;
        }

        // The shared path below serves steps 1 and 2. The effect follows the boss until its end
        // frame, when the collider closes and the effect is detached to finish in place.
        if (string.IsNullOrEmpty(effectPrefabPath))
        {
            return;
        }

        // Unlike the step 3 stab, these effects are created with identity rotation, because the
        // direction is already encoded in the _Left or _Right prefab.
        ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, Quaternion.identity,
        (effectController) =>
        {
            AddBeHurtHideEffect(effectController);  //添加受伤后隐藏特效
            effectController.transform.SetParent(transform);  //特效控制器物体设置父物体
            effectController.transform.position = (Vector2)transform.position;  //特效控制器物体设置坐标
            effectController.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);  //设置伤害值
            effectController.SetEventActionDictionary(new ()
             {
                {startColliderFrame,  ()=>
                    {
                        effectController.OpenClosedCollider(true,true, attackForce, cameraShakeTime, cameraShakeStrength);  //特效控制器开关碰撞器
                    }
                },
                {endColliderFrame, ()=>
                    {
                        effectController.OpenClosedCollider(false,true);  //特效控制器开关碰撞器
                        // Detaching after the collider closes stops the rest of the effect from
                        // following the boss's movement.
                        effectController.transform.SetParent(null);  //特效控制器物体设置父物体
                    }
                },
            });     //设置事件时刻动作字典
        }, false, true);
    }

    /// <summary>
    /// 双连续攻击举盾施法攻击方式
    /// </summary>
    private void DoubleContinuousAttackShieldSpellAttackMethod()
    {
        Debug.Log("二连击举盾施法");
        // Same approach and animation hand-off as the triple attack, with a 7.5 range.
        MoveToCloseRangeAttack(7.5f, () =>
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.DoubleContinuousAttackShieldSpell", 0.25f, 0);  //角色动画器平滑过渡动画
        });
    }

    /// <summary>
    /// 创建双连续攻击举盾施法音效
    /// </summary>
    public void CreateDoubleContinuousAttackShieldSpellSound()
    {
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath +
        "DoubleContinuousAttackShieldSpell", (audioSource) =>
        {
            if (!audioSource)
            {
                return;
            }
            audioSource.Play();    //音频源播放
        }, true);      //单例管理类<音频管理类>实例.创建音频物体
    }

    /// <summary>
    /// 创建双连续攻击举盾施法特效
    /// </summary>
    public void CreateDoubleContinuousAttackShieldSpellEffect(int attackIndex)
    {
        int startColliderFrame = 0;    //开启碰撞器帧
        int endColliderFrame = 0;    //结束碰撞器帧
        Vector3 attackForce = Vector3.zero; //攻击方向
        float cameraShakeTime = 0;  //相机震动时间
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;   //相机震动强度
        string effectPrefabPath = string.Empty; //特效预设资源路径

        switch (attackIndex)
        {
            case 1:
                effectPrefabPath = loadResourcesPrefabsPath + "Effect_ContinuousAttack_AttackA" + (BodyDirection.right.x > 0 ? "_Right" : "_Left");  //特效预设资源路径
                startColliderFrame = 2;
                endColliderFrame = 10;
                break;
            case 2:
                effectPrefabPath = loadResourcesPrefabsPath + "Effect_DoubleContinuousAttackShieldSpell_AttackB" + (BodyDirection.right.x > 0 ? "_Right" : "_Left");  //特效预设资源路径
                // Step 2 opens its collider at frame 4, earlier than step 2 of the triple attack
                // (frame 10).
                startColliderFrame = 4;
                endColliderFrame = 12;
                break;
            case 3:
                // Without the left hand node, step 3 creates nothing at all, neither the shield
                // light nor the bullet spell.
                if (!leftHandPoint)
                {
                    return;
                }
                effectPrefabPath = loadResourcesPrefabsPath + "Effect_DoubleContinuousAttackShieldSpell_ShieldLight";  //特效预设资源路径

                ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, Quaternion.identity,
                (effectController) =>
                {
                    AddBeHurtHideEffect(effectController);  //添加受伤后隐藏特效
                    effectController.transform.SetParent(leftHandPoint);    //特效控制器物体设置父物体
                    effectController.transform.localPosition = Vector3.zero;    //特效控制器物体设置本地位置
                    effectController.transform.localRotation = Quaternion.identity;    //特效控制器物体设置本地旋转
                }, false, true);

                // The spawn point is captured now, 7.5 units above the left hand. Bullets released
                // at frame 70 start from this point even if the boss has moved since.
                Vector3 createPosition = leftHandPoint.position + Vector3.up * 7.5f;    //创建位置

                effectPrefabPath = loadResourcesPrefabsPath + "Effect_DoubleContinuousAttackShieldSpell_AttackC";  //特效预设资源路径

                ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, BodyDirection.rotation,
                (ec_AttackC) =>
                {
                    AddBeHurtHideEffect(ec_AttackC);  //添加受伤后隐藏特效
                    ec_AttackC.transform.SetParent(transform);  //特效控制器物体设置父物体
                    ec_AttackC.transform.position = (Vector2)transform.position;  //特效控制器物体设置坐标
                    // The AttackC effect itself deals no damage and opens no collider. Its only
                    // job is to release the bullet fan at frame key 70.
                    ec_AttackC.SetEventActionDictionary(new ()
                    {
                        {70, () =>
                             {
                                int cycleNumber = 8;    //循环次数
                                float startAngle = -15;    //起始角度
                                float endAngle = -150;    //结束角度

                                // The step is -150 / 7, about -21.43 degrees. The eight bullets
                                // therefore point at -15, about -36.4, -57.9, and so on down to
                                // -165 degrees around the z axis.
                                float intervalAngle = endAngle / (cycleNumber - 1);    //间隔角度

                                // This reassigns the captured local, which is no longer read by
                                // the outer method by the time frame 70 runs.
                                effectPrefabPath = loadResourcesPrefabsPath + "Effect_Spell_IceBullet";  //特效预设资源路径

                                for (int i = 0; i < cycleNumber; i++)
                                 {
                                    Quaternion rotation = Quaternion.AngleAxis(startAngle + (intervalAngle) * i, Vector3.forward);    //旋转

                                    ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, rotation,
                                    (ec_IceBullet) =>
                                    {
                                        // Each bullet deals 20 + 4 * 20 *
                                        // AdditionalAttackPowerPercentage, which is 36 at a
                                        // percentage of 0.2.
                                        ec_IceBullet.SetHurtValue(20 + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);  //设置伤害值
                                        // Each bullet is pushed along its own rotated right axis
                                        // with strength 25, so the fan spreads from the launch
                                        // point. Its collider opens immediately.
                                        ec_IceBullet.AddForce(ec_IceBullet.transform.right * 25); //添加力

                                        ec_IceBullet.OpenClosedCollider(true,true); //开关碰撞器
                                    }, false, false);
                                 }
                             }
                        },
                    });     //设置事件时刻动作字典
                }, false, true);

                return;
            default:
                break;
        }

        if (string.IsNullOrEmpty(effectPrefabPath))
        {
            return;
        }

        // Unlike the triple attack, these effects stay parented to the boss after the collider
        // closes.
        ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, Quaternion.identity,
        (effectController) =>
        {
            AddBeHurtHideEffect(effectController);  //添加受伤后隐藏特效
            effectController.transform.SetParent(transform);  //特效控制器物体设置父物体
            effectController.transform.position = (Vector2)transform.position;  //特效控制器物体设置坐标
            effectController.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);  //设置伤害值
            effectController.SetEventActionDictionary(new ()
             {
                {startColliderFrame,  ()=>
                    {
                        effectController.OpenClosedCollider(true,true, attackForce, cameraShakeTime, cameraShakeStrength);  //特效控制器开关碰撞器
                    }
                },
                {endColliderFrame, ()=>
                    {
                        effectController.OpenClosedCollider(false,true);  //特效控制器开关碰撞器
                    }
                },
            });     //设置事件时刻动作字典
        }, false, true);
    }

    /// <summary>
    /// 双连续突刺攻击射击攻击方式
    /// </summary>
    private void DoubleStabAttackShootingAttackMethod()
    {
        Debug.Log("二连突刺攻击射击");
        // Same approach and animation hand-off as the other close-range attacks, with a 7.5 range.
        MoveToCloseRangeAttack(7.5f, () =>
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.DoubleStabAttackShooting", 0.25f, 0);  //角色动画器平滑过渡动画
        });
    }

    /// <summary>
    /// 创建双连续突刺攻击射击音效
    /// </summary>
    public void CreateDoubleStabAttackShootingSound()
    {
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath +
        "DoubleStabAttackShooting", (audioSource) =>
        {
            if (!audioSource)
            {
                return;
            }
            audioSource.Play();    //音频源播放
        }, true);      //单例管理类<音频管理类>实例.创建音频物体
    }

    /// <summary>
    /// 创建双连续突刺攻击射击特效
    /// </summary>
    public void CreateDoubleStabAttackShootingEffect(int attackIndex)
    {
        int startColliderFrame = 0;    //开启碰撞器帧
        int endColliderFrame = 0;    //结束碰撞器帧
        Vector3 attackForce = Vector3.zero; //攻击方向
        float cameraShakeTime = 0;  //相机震动时间
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;   //相机震动强度
        string effectPrefabPath = string.Empty; //特效预设资源路径

        // Steps 1 and 2 both use collider frames 8 to 16 and differ only in prefab. Both fall
        // through to the gun light and the stab effect below.
        switch (attackIndex)
        {
            case 1:
                effectPrefabPath = loadResourcesPrefabsPath + "Effect_DoubleStabAttack_AttackA";  //特效预设资源路径
                startColliderFrame = 8;
                endColliderFrame = 16;
                break;
            case 2:
                effectPrefabPath = loadResourcesPrefabsPath + "Effect_DoubleStabAttack_AttackB";  //特效预设资源路径
                startColliderFrame = 8;
                endColliderFrame = 16;
                break;
            // Step 3 fires the gun: a muzzle effect with no callback, plus a damaging attack
            // effect. Neither is parented, so both stay where they were spawned.
            case 3:
                effectPrefabPath = loadResourcesPrefabsPath + "Effect_GunShooting_Fire";  //特效预设资源路径(开枪)
                ToolExpand.CreateEffect(effectPrefabPath, this, transform.position, BodyDirection.rotation, null, false, true);

                effectPrefabPath = loadResourcesPrefabsPath + "Effect_GunShooting_Attack";  //特效预设资源路径(枪攻击)

                ToolExpand.CreateEffect(effectPrefabPath, this, (Vector2)transform.position, BodyDirection.rotation,
                (effectController) =>
                {
                    AddBeHurtHideEffect(effectController);  //添加受伤后隐藏特效
                    // Gun damage is 30 + 4 * 30 * AdditionalAttackPowerPercentage, which is 54 at
                    // a percentage of 0.2. Its collider stays open from frame 10 to 40.
                    effectController.SetHurtValue(30 + (AtMapIndex - 1) * 30 * CharacterData.AdditionalAttackPowerPercentage);  //设置伤害值
                    effectController.SetEventActionDictionary(new ()
                     {
                         {10,  ()=>
                             {
                                effectController.OpenClosedCollider(true,true, attackForce, cameraShakeTime, cameraShakeStrength);  //特效控制器开关碰撞器
                             }
                         },
                         {40, ()=>
                             {
                                effectController.OpenClosedCollider(false,true);  //特效控制器开关碰撞器
                             }
                         },
                    });     //设置事件时刻动作字典
                }, false, true);

                return;
            default:
                break;
        }

        // For steps 1 and 2, a gun light is attached to the right hand first. It is skipped
        // without the node, but the stab is still created.
        if (rightHandPoint)
        {
            ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_GunLight", this, Vector3.negativeInfinity, Quaternion.identity,
            (effectController) =>
            {
                AddBeHurtHideEffect(effectController);  //添加受伤后隐藏特效
                effectController.transform.SetParent(rightHandPoint);  //特效控制器物体设置父物体
                effectController.transform.localPosition = Vector3.zero;  //特效控制器物体设置本地位置
                effectController.transform.localRotation = Quaternion.identity;  //特效控制器物体设置本地旋转
            }, false, true);

        }

        // The stab effect takes BodyDirection's rotation, because these prefabs have no left or
        // right variants.
        ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, BodyDirection.rotation,
        (effectController) =>
        {
            AddBeHurtHideEffect(effectController);  //添加受伤后隐藏特效
            effectController.transform.SetParent(transform);  //特效控制器物体设置父物体
            effectController.transform.position = (Vector2)transform.position;  //特效控制器物体设置坐标
            effectController.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);  //设置伤害值
            effectController.SetEventActionDictionary(new ()
             {
                {startColliderFrame,  ()=>
                    {
                        effectController.OpenClosedCollider(true,true, attackForce, cameraShakeTime, cameraShakeStrength);  //特效控制器开关碰撞器
                    }
                },
                {endColliderFrame, ()=>
                    {
                        effectController.OpenClosedCollider(false,true);  //特效控制器开关碰撞器
                        effectController.transform.SetParent(null);  //特效控制器物体设置父物体
                    }
                },
            });     //设置事件时刻动作字典
        }, false, true);
    }

    /// <summary>
    /// 风暴践踏攻击方式
    /// </summary>
    private void WindstormTrampleAttackMethod()
    {
        Debug.Log("风暴践踏");
        // The trample closes to a tighter range of 5 before its animation starts.
        MoveToCloseRangeAttack(5, () =>
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.WindstormTrample", 0.25f, 0);  //角色动画器平滑过渡动画
        });
    }

    /// <summary>
    /// 创建风暴践踏音效
    /// </summary>
    public void CreateWindstormTrampleSound()
    {
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath +
        "WindstormTrample", (audioSource) =>
        {
            if (!audioSource)
            {
                return;
            }
            audioSource.Play();    //音频源播放
        }, true);      //单例管理类<音频管理类>实例.创建音频物体
    }

    /// <summary>
    /// 创建风暴践踏特效
    /// </summary>
    private void CreateWindstormTrampleEffect()
    {
        // The effect is placed once at the boss's flattened position and is not parented, so it
        // stays where it was created.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_WindstormTrample", this, (Vector2)transform.position, BodyDirection.rotation,
        (effectController) =>
        {
            AddBeHurtHideEffect(effectController);  //添加受伤后隐藏特效
            // Trigger-stay damage is enabled so a target inside the area can be hurt while the
            // collider is open from frame 15 to 60.
            effectController.SetIsTriggerStayHurt(true);    //设置是否触发器停留伤害
            effectController.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);  //设置伤害值
            effectController.SetEventActionDictionary(new ()
             {
                {15,  ()=>
                    {
                        effectController.OpenClosedCollider(true,true);  //特效控制器开关碰撞器
                    }
                },
                {60, ()=>
                    {
                        effectController.OpenClosedCollider(false,true);  //特效控制器开关碰撞器
                    }
                },
            });     //设置事件时刻动作字典
            // Besides damage, a player entering the area receives the 剥夺穿戴道具 status with a value
            // of 0, unless the player is dodging or dead. The callback is registered under the key
            // "Enter_Player".
            effectController.AddOnTriggerEnterCallBack("Enter_Player", (other) =>
            {
                if (other.transform.CompareTag("Player"))    //如果碰撞的是玩家
                {
                    PlayerController playerController = other.transform.GetComponent<PlayerController>();    //获取玩家控制器
                    if (!playerController || playerController.IsDodge || playerController.IsDeath)    //如果不存在玩家控制器,玩家控制器处于闪避且未死亡
                    {
                        return;
                    }
                    playerController.AddCharacterEffectStatus(CharacterEffectStatusEnum.剥夺穿戴道具, 0);  //玩家控制器添加角色效果状态
                }
            });    //添加触发器进入回调
        }, false, true);
    }

    /// <summary>
    /// 盾冲攻击方式
    /// </summary>
    private void ShieldBlastAttackMethod()
    {
        Debug.Log("盾冲");
        // Shield blast is one of the two ranged entries. It plays its animation at once, with no
        // approach step.
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.ShieldBlast", 0.25f, 0);  //角色动画器平滑过渡动画
    }

    /// <summary>
    /// 创建盾冲特效
    /// </summary>
    public void CreateShieldBlastEffect()
    {
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_ShieldBlast", this, Vector3.negativeInfinity, BodyDirection.rotation,
        (effectController) =>
        {
            // Here the sound is attached to the effect object rather than to the boss, so it plays
            // at the effect's position.
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath +
            "ShieldBlast", (audioSource) =>
            {
                if (!audioSource)
                {
                    return;
                }
                audioSource.Play();    //音频源播放
            }, true);      //单例管理类<音频管理类>实例.创建音频物体

            AddBeHurtHideEffect(effectController);  //添加受伤后隐藏特效
            effectController.transform.SetParent(transform);  //特效控制器物体设置父物体
            effectController.transform.position = (Vector2)transform.position;  //特效控制器物体设置坐标
            effectController.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);  //设置伤害值
            // The collider is open from frame 10 to 30. No force or camera shake values are
            // passed, unlike the melee effects.
            effectController.SetEventActionDictionary(new ()
             {
                {10,  ()=>
                    {
                        effectController.OpenClosedCollider(true,true);  //特效控制器开关碰撞器
                    }
                },
                {30, ()=>
                    {
                        effectController.OpenClosedCollider(false,true);  //特效控制器开关碰撞器
                    }
                },
            });     //设置事件时刻动作字典
        }, false, true);
    }

    /// <summary>
    /// 铳枪射击攻击方式
    /// </summary>
    private void GunShootingAttackMethod()
    {
        Debug.Log("铳枪射击");
        // The other ranged entry also plays its animation immediately, with no approach step.
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.GunShooting", 0.25f, 0);  //角色动画器平滑过渡动画
    }

    /// <summary>
    /// 创建铳枪射击音效
    /// </summary>
    public void CreateGunShootingSound()
    {
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath +
        "GunShooting", (audioSource) =>
        {
            if (!audioSource)
            {
                return;
            }
            audioSource.Play();    //音频源播放
        }, true);      //单例管理类<音频管理类>实例.创建音频物体
    }

    /// <summary>
    /// 创建铳枪射击特效
    /// </summary>
    public void CreateGunShootingEffect()
    {
        // The muzzle effect is spawned at the unflattened boss position even when there is no gun
        // fire point.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_GunShooting_Fire", this, transform.position, BodyDirection.rotation,
        null, false, true);

        // Without the muzzle node, no bullet is fired.
        if (!gunFirePoint)
        {
            return;
        }

        // A single bullet uses the same prefab as the shield spell fan. It is fired straight along
        // BodyDirection from the muzzle at a flattened z.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_Spell_IceBullet", this, (Vector2)gunFirePoint.position, BodyDirection.rotation,
        (ec_IceBullet) =>
        {
            ec_IceBullet.AddForce(ec_IceBullet.transform.right * 25); //添加力
            ec_IceBullet.OpenClosedCollider(true,true); //开关碰撞器

            // Damage is set after the collider opens, but it uses the same 20 + 4 * 20 *
            // percentage formula as the spell bullets.
            ec_IceBullet.SetHurtValue(20 + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);  //设置伤害值
        }, false, true);
    }


}
