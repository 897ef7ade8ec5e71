/*
 * Runs a large boss enemy: it sets its stats, resource paths and body points, then fills a list of
 * seven attack entries. Fighting waits on an "Attack" countdown, picks a random entry whose
 * distance and repeat rules fit the target, and calls that entry's method, which mostly starts an
 * animator state. The animator then calls the public Create…Sound and Create…Effect methods. Those
 * spawn effect prefabs with a hurt value and collider on/off actions keyed by frame. They share
 * the ground hit recorded at initialisation, the prefab and sound path prefixes, and the hand and
 * foot points, so InitCharacterController must run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 冰原地图枪盾骑士
/// </summary>
public class Enemy_IceFieldBoss_GunShieldKnightHugeStageController : EnemyBossController
{
    #region 角色对象-成员变量
    /// <summary>
    /// These four points are looked up by name under this transform during initialisation and may
    /// stay unset. The hand points set where the collect-energy ice bullets start. The foot points
    /// set where the trample effect starts. Both methods stop early when either point of a pair is
    /// missing.
    /// </summary>
    private Transform leftHandPoint;                //左手点
    private Transform rightHandPoint;               //右手点
    private Transform leftFootPoint;                //左脚点
    private Transform rightFootPoint;               //右脚点
    #endregion

    /// <summary>
    /// The order matters. The paths, body points and CharacterData are filled before the base
    /// initialisation runs. The ground lookup and the attack list come after it.
    /// </summary>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        // Effect and sound names are appended straight onto these prefixes, so each prefix keeps
        // its trailing slash.
        loadResourcesPrefabsPath = "Prefabs/Enemy/IceField/Boss_GunShieldKnight_HugeStage/";    //Resources加载资源预制体路径
        soundResourcesPrefabsPath = "Enemy/IceField/Boss_GunShieldKnight/HugeStage/";
        leftHandPoint = base.transform.FindTransformByName("LeftHandPoint");
        rightHandPoint = base.transform.FindTransformByName("RightHandPoint");
        leftFootPoint = base.transform.FindTransformByName("LeftFootPoint");
        rightFootPoint = base.transform.FindTransformByName("RightFootPoint");
        FightingMoveSpeed = Speed;
        // The first attack delay is drawn from 0 to 0.5 seconds. After each attack, Fighting
        // replaces it with a value around initialAttackIntervalTime.
        AttackIntervalTime = Random.Range(0, 0.5f);
        // This 15 serves as InsideDistance for trample, beat-ground, collect-energy and
        // jump-down-shock, and as OutsideDistance for roar.
        CloseAttackDistance = 15f;
        AtMapIndex = 5;
        nextGameScene = GameSceneEnum.赛博;
        unlockWearItemResourcePath = "Prefabs/Item/WeaponItem/FrostGunShield/Item_SceneIcon_FrostGunShield";

        //基础数值
        float originalMaxHP = 1400;
        // Max HP grows with the map index: 1400 + (5 - 1) × 1400 × r, where r is drawn from the
        // random HP range. For example, r = 0.5 gives 1400 + 2800 = 4200.
        CharacterData = new CharacterDataClass()
        {
            MaxHP = originalMaxHP + (AtMapIndex - 1) * originalMaxHP * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),                  //最大血量
            AttackPower = 10,                        //攻击力
            AdditionalAttackPowerPercentage = Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),     //额外攻击力百分比（0~999）
            CritProbability = 50,                    //暴击率（0~100）
            MaxToughness = 400,                     //韧性最大值
            RestoreToughnessTime = 20,               //恢复韧性间隔（0~99）
            RestoreToughnessValue = 50,              //恢复韧性值（0~999）
            BeHurtLevel = 4f                        //受击等级
        };
        // HP and toughness start full, after the maxima above exist.
        CharacterData.HP = CharacterData.MaxHP;
        CharacterData.Toughness = CharacterData.MaxToughness;
        isRandomBodyDirection = false;                      //允许随机角色朝向
        #region Boss战交互控制器
        // The interaction controller is taken from the children only when none is assigned. It is
        // then detached to the scene root, so it stops following the boss's transform.
        if (!bossFightInteractiveController)
        {
            bossFightInteractiveController = transform.GetChildComponent<BossFightInteractiveController>();
        }
        if (bossFightInteractiveController)
        {
            bossFightInteractiveController.transform.SetParent(null);
        }
        #endregion
        // The base initialisation runs only after CharacterData and the paths are in place.
        base.InitCharacterController(characterSaveFileData);
        // The ground hit is captured once here. Later effects use its point.y as floor height, and
        // fall back to their own height when no ground transform was hit.
        GetGround(out groundHitInfo);                      //获取地板
        // Entries without distances can always be picked by Fighting. An InsideDistance of 15
        // requires the target within 15 units horizontally. Roar's OutsideDistance of 15 requires
        // the target at least 15 units away.
        attackMethods = new WeaponAttackMethod();
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate() { AttackMethodAction = ForwardSweepAttackMethod });       //前横扫
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate() { AttackMethodAction = BackSweepAttackMethod });         //后横扫
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate() { AttackMethodAction = TrampleAttackMethod, InsideDistance = CloseAttackDistance });             //践踏
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate() { AttackMethodAction = BeatGroundAttackMethod, InsideDistance = CloseAttackDistance });           //捶地板
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate() { AttackMethodAction = CollectEnergyAttackMethod,InsideDistance = CloseAttackDistance,ReadyAttackCDTime = 15f });    //聚能
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate() { AttackMethodAction = RoarAttackMethod, OutsideDistance = CloseAttackDistance, ReadyAttackCDTime = 15f });          //怒吼
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate() { AttackMethodAction = JumpDownShockAttackMethod, InsideDistance = CloseAttackDistance, ReadyAttackCDTime = 15f });    //起跳下落震击
        // A single downward impulse of 47.5 is applied on spawn.
        rb.AddForce(new Vector3(0, -47.5f), ForceMode.Impulse);
        IsAvoidBeHurt = false;
    }

    /// <summary>
    /// Fighting returns early without a target or while actions are blocked. It drops a dead target
    /// and resets to idle. While no attack is running, it arms the "Attack" countdown that chooses
    /// and starts the next one.
    /// </summary>
    protected override void Fighting()
    {
        if (!targetController || !AllowAction) return;
        if (targetController.IsDeath)
        {
            targetController = null;
            ResetToIdle(false);
            return;
        }
        if (isAllowChangeDirection)
        {
            // Only x and y are compared when turning toward the target.
            FaceToTarget((Vector2)targetController.transform.position - (Vector2)base.transform.position, isAttacking, true);
        }
        // Facing is still updated during an attack if allowed, but a new attack is not scheduled
        // until isAttacking is cleared.
        if (isAttacking) return;
        if (attackMethods == null || attackMethods.AttackMethodDateList.Count <= 0) return;
        // The countdown is keyed by "Attack" on this object and waits AttackIntervalTime. The
        // later lambda passed to it is true only when actions are allowed, the animation is not
        // hurt or death, and the boss is not stunned.
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "Attack", AttackIntervalTime, 0, () =>
        {
            #region 攻击前判断
            if (!AllowAction) return;
            WeaponAttackMethodDate currentAttackDate = RandomWeaponAttackMethod(attackMethods);
            int checkLoopNum;
            checkLoopNum = 25;
            // The loop runs while the chosen entry has any distance rule, or repeats the last
            // entry, or both entries are marked not-continuous. For example, with the target 20
            // units away, Trample (inside 15) is rerolled, while Roar (outside 15) passes and
            // breaks out.
            while (currentAttackDate.InsideDistance != 0 || currentAttackDate.OutsideDistance != 0 || (lastAttackMethodDate != null && (lastAttackMethodDate.Equals(currentAttackDate) || (lastAttackMethodDate.IsNotAllowContinuous && currentAttackDate.IsNotAllowContinuous))))
            {
                checkLoopNum--;
                // The cap starts at 25 and is decremented first, so at most 24 checks run. After
                // that, whatever entry is current is used even if it breaks a rule.
                if (checkLoopNum <= 0) break;
                //重复选择了上一次的方法
                if (lastAttackMethodDate != null)
                {
                    // A repeat or a back-to-back not-continuous pair is rerolled before any
                    // distance test runs.
                    if (lastAttackMethodDate.Equals(currentAttackDate) || (lastAttackMethodDate.IsNotAllowContinuous && currentAttackDate.IsNotAllowContinuous))
                    {
                        currentAttackDate = RandomWeaponAttackMethod(attackMethods);
                        continue;
                    }
                }
                // Only horizontal distance counts, so a target high above at the same x reads as
                // 0.
                float targetDistance = Mathf.Abs(transform.position.x - targetController.transform.position.x);
                if (currentAttackDate.InsideDistance != 0)
                {
                    // A negative InsideDistance means a ray cast behind the body, opposite its
                    // right axis, for |value| units. A tagged Wall on the scene layer rejects the
                    // entry. The entries registered in InitCharacterController all use 0 or 15.
                    if (currentAttackDate.InsideDistance < 0)
                    {
                        //小于执行距离防止太近
                        if (
                            Physics.Raycast(
                                new Ray(BodyDirection.position, -BodyDirection.right), out RaycastHit raycastHit,
                                Mathf.Abs(currentAttackDate.InsideDistance), LayerMask.GetMask("SceneObjectLayer")
                                ) && raycastHit.transform.CompareTag("Wall"))
                        {
                            currentAttackDate = RandomWeaponAttackMethod(attackMethods);
                            continue;
                        }
                    }
                    else
                    {
                        // A positive InsideDistance is a maximum range: a target farther away
                        // forces a reroll.
                        if (currentAttackDate.InsideDistance > 0 && targetDistance > currentAttackDate.InsideDistance)
                        {
                            //大于执行距离防止太远
                            currentAttackDate = RandomWeaponAttackMethod(attackMethods);
                            continue;
                        }
                    }
                }
                // A positive OutsideDistance is a minimum range: a target nearer than it forces a
                // reroll.
                if (currentAttackDate.OutsideDistance > 0)
                {
                    if (targetDistance < currentAttackDate.OutsideDistance)
                    {
                        //小于外部执行距离防止太近
                        currentAttackDate = RandomWeaponAttackMethod(attackMethods);
                        continue;
                    }
                }
                // Reaching this point means the entry passed every rule that applies to it.
                break;
            }
            #endregion
            // The choice is stored as both current and last, so the next round's repeat check
            // compares against it.
            currentAttackMethodDate = currentAttackDate;
            lastAttackMethodDate = currentAttackMethodDate;
            if (currentAttackMethodDate == null) return;
            isAttacking = true;                                                     //攻击中
            isAllowChangeDirection = false;                                         //不允许改变面朝向
            noForceDirection = 0;
            allowBreakAnimation = false;
            defaultAttackTime = 0;
            // The next delay varies by up to half the initial interval either way. For example, an
            // initial 2 gives a value from 1 to 3.
            AttackIntervalTime = initialAttackIntervalTime + Random.Range(-(initialAttackIntervalTime / 2), (initialAttackIntervalTime / 2));
            //实现回调方法
            currentAttackMethodDate.AttackMethodAction?.Invoke();
        }, null, () =>
        {
            return AllowAction && !CurrentAnimationStatus.IsInEnumParams(new CharacterAnimationStatusEnum[] { CharacterAnimationStatusEnum.受伤, CharacterAnimationStatusEnum.死亡 })
                && !IsCurrentInCharacterEffectStatus(new CharacterEffectStatusEnum[] { CharacterEffectStatusEnum.晕眩 }); ;
        }, null, null, defaultAttackTime);
    }

    /// <summary>
    /// The repel force is always replaced with 0 before the base call, whatever the caller passed.
    /// </summary>
    protected override void RepelOther(Collider other, float repelForce = 2f)
    {
        repelForce = 0f;
        base.RepelOther(other, repelForce);
    }

    /// <summary>
    /// 死亡
    /// </summary>
    protected override void Death()
    {
        // The enemy save data dictionary is cleared before the base death logic runs.
        BaseSingleManage<EnemyManage>.Instance.ClearEnemySaveFileDataDictionary();
        base.Death();
    }

    /// <summary>
    /// 开始移动
    /// </summary>
    public void StartMoving()
    {
        // Horizontal speed follows the facing sign and objectTimeScale, while the vertical
        // velocity is kept so gravity and jumps continue.
        rb.velocity = new Vector3(FightingMoveSpeed * BodyDirection.right.x * objectTimeScale, rb.velocity.y);
    }

    /// <summary>
    /// 结束移动
    /// </summary>
    public void EndMoving()
    {
        // Only horizontal motion is stopped; the y velocity is kept.
        rb.velocity = new Vector3(0, rb.velocity.y);
    }
    #region 降落地面效果动画事件
    /// <summary>
    /// 创建降落碰撞地面效果
    /// </summary>
    public void CreateBornCollisionGroundEffect()
    {
        // The effect is placed at the boss's x and at the recorded floor height when a ground hit
        // exists.
        Vector3 effectCreatePos = transform.position;
        //碰撞地面坐标
        if (groundHitInfo.transform)
        {
            effectCreatePos.y = groundHitInfo.point.y;
        }
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_BornCollisionGround", this, effectCreatePos, BodyDirection.rotation);
        BaseSingleManage<CameraManage>.Instance.Shake(0.2f, new Vector3(15f, 65f));
    }
    #endregion
    #region 前横扫动画事件
    /// <summary>
    /// The base MoveToCloseRangeAttack receives 5 and a callback. The callback stops horizontal
    /// motion and restarts the ForwardSweep state from time 0 on layer 0.
    /// </summary>
    private void ForwardSweepAttackMethod()
    {
        Debug.Log("前横扫");
        MoveToCloseRangeAttack(5, () =>
        {
            EndMoving();        //强制结束移动
            CharacterAnimator.Play("Base Layer.ForwardSweep", 0, 0f);
        });
    }

    /// <summary>
    /// 创建前横扫音效
    /// </summary>
    public void CreateForwardSweepSound()
    {
        BaseSingleManage<SoundManage>.Instance
            .CreateSound(
            SoundTypeEnum.特效音效, gameObject,
            soundResourcesPrefabsPath + "ForwardSweep",
            (audioSource) =>
            {
                if (!audioSource) return;
                audioSource.Play();
            });
    }

    /// <summary>
    /// 创建前横扫效果
    /// </summary>
    public void CreateForwardSweepEffect()
    {
        // The requested position is replaced in the callback. The effect is parented to the boss
        // and placed at its x and y, with z set to 0 by the Vector2 cast.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_ForwardSweep", this, Vector3.negativeInfinity, BodyDirection.rotation, (effectController) =>
        {
            AddBeHurtHideEffect(effectController);
            effectController.transform.SetParent(transform);
            effectController.transform.position = (Vector2)transform.position;
            // The hurt value is 25 + (5 - 1) × 25 × the extra attack percentage. A percentage of 1
            // gives 125.
            effectController.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);

            #region  添加特效动画事件
            // Keys are frames of the effect's animation: the camera shakes at frame 10, and the
            // hit collider is open from frame 20 to 40.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>() {
                {10,
                    () =>
                    {
                        BaseSingleManage<CameraManage>.Instance.Shake(0.35f, new Vector3(25f, 15f));    //镜头震动
                    }
                },
                {20,
                    () =>
                    {
                        effectController.OpenClosedCollider(true);
                    }
                },
                {40,
                    () =>
                    {
                        effectController.OpenClosedCollider(false);
                    }
                }
            });
            #endregion
        });
    }
    #endregion
    #region 后横扫动画事件
    /// <summary>
    /// This mirrors the forward sweep, but plays the BackSweep state.
    /// </summary>
    private void BackSweepAttackMethod()
    {
        Debug.Log("后横扫");
        MoveToCloseRangeAttack(5, () =>
        {
            EndMoving();        //强制结束移动
            CharacterAnimator.Play("Base Layer.BackSweep", 0, 0f);
        });
    }

    /// <summary>
    /// 创建后横扫音效
    /// </summary>
    public void CreateBackSweepSound()
    {
        BaseSingleManage<SoundManage>.Instance
            .CreateSound(
            SoundTypeEnum.特效音效, gameObject,
            soundResourcesPrefabsPath + "BackSweep",
            (audioSource) =>
            {
                if (!audioSource) return;
                audioSource.Play();
            });
    }

    /// <summary>
    /// 创建后横扫效果
    /// </summary>
    /// <param name="attackIndex">伤害序号</param>
    public void CreateBackSweepEffect(int attackIndex)
    {
        // attackIndex selects one of two hits: 1 opens the collider from frame 1 to 9 with a short
        // strong shake, and 2 from frame 5 to 25 with a longer one. The attack force stays zero
        // and the hurt-shake values keep their initial values.
        int startColliderFrame = 0;
        int endColliderFrame = 0;
        int cameraShakeFrame = -1;
        Vector3 attackForce = Vector3.zero;
        float cameraShakeTimeHurt = 0;
        float cameraShakeTime = 0;
        Vector3 cameraShakeStrengthHurt = Vector3.negativeInfinity;
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;
        string effectPrefabPath = string.Empty;
        switch (attackIndex)
        {
            case 1:
                effectPrefabPath = loadResourcesPrefabsPath + "Effect_BackSweep_AttackA";
                startColliderFrame = 1;
                endColliderFrame = 9;
                cameraShakeFrame = 4;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = new Vector3(15f, 65f);
                break;
            case 2:
                effectPrefabPath = loadResourcesPrefabsPath + "Effect_BackSweep_AttackB";
                startColliderFrame = 5;
                endColliderFrame = 25;
                cameraShakeFrame = 8;
                cameraShakeTime = 0.25f;
                cameraShakeStrength = new Vector3(25f, 15f);
                break;
            default:
                break;
        }
        // Any index other than 1 or 2 leaves the path empty, and nothing is spawned.
        if (string.IsNullOrEmpty(effectPrefabPath)) return;
        ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, BodyDirection.rotation, (effectController) =>
        {
            AddBeHurtHideEffect(effectController);
            effectController.transform.SetParent(transform);
            effectController.transform.position = (Vector2)transform.position;
            effectController.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);

            #region  添加特效动画事件
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>() {
                {startColliderFrame,
                    ()=>
                    {
                        effectController.OpenClosedCollider(true,attackForce:attackForce,cameraShakeTime:cameraShakeTimeHurt,cameraShakeStrength:cameraShakeStrengthHurt);
                    }
                },
                {endColliderFrame,
                    ()=>
                    {
                        effectController.OpenClosedCollider(false);
                    }
                }
            });

            // The shake is added as a separate frame action only when the chosen case set a frame.
            // The initial -1 means no shake.
            if (cameraShakeFrame >= 0)
            {
                effectController.AddEventAction(cameraShakeFrame, () =>
                {
                    BaseSingleManage<CameraManage>.Instance.Shake(cameraShakeTime, cameraShakeStrength);    //镜头震动
                });
            }
            #endregion
        });
    }
    #endregion
    #region 践踏动画事件
    private void TrampleAttackMethod()
    {
        Debug.Log("践踏");
        // The animator float is set to 1 or 2 with even odds before the Trample state starts, so
        // its value is ready when the state begins.
        CharacterAnimator.SetFloat("AttackWayIndex", ToolExpand.RandomProbability(50) ? 1 : 2);
        // The cross-fade takes 0.25 seconds of real time rather than a fraction of the clip.
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.Trample", 0.25f, 0);
    }

    /// <summary>
    /// 创建践踏音效
    /// </summary>
    /// <param name="attackIndex">伤害序号</param>
    public void CreateTrampleSound(int attackIndex)
    {
        // Index 1 and 2 select the first and second stomp sounds; any other index plays nothing.
        string soundName = string.Empty;
        switch (attackIndex)
        {
            case 1:
                soundName = "TrampleFirst";
                break;
            case 2:
                soundName = "TrampleSecond";
                break;
            default:
                break;
        }
        if (string.IsNullOrEmpty(soundName)) return;

        BaseSingleManage<SoundManage>.Instance
            .CreateSound(
            SoundTypeEnum.特效音效, gameObject,
            soundResourcesPrefabsPath + soundName,
            (audioSource) =>
            {
                if (!audioSource) return;
                audioSource.Play();
            });
    }

    /// <summary>
    /// 创建践踏效果
    /// </summary>
    /// <param name="attackIndex">伤害序号</param>
    public void CreateTrampleEffect(int attackIndex)
    {
        // Which foot is used depends on both the hit index and the facing. Hit 1 uses the left
        // foot when facing +x, otherwise the right foot. Hit 2 uses the opposite foot.
        if (!leftFootPoint || !rightFootPoint) return;
        Transform effectParentTransform = null;
        switch (attackIndex)
        {
            case 1:
                effectParentTransform = BodyDirection.right.x > 0 ? leftFootPoint : rightFootPoint;
                break;
            case 2:
                effectParentTransform = BodyDirection.right.x > 0 ? rightFootPoint : leftFootPoint;
                break;
            default:
                break;
        }
        if (!effectParentTransform) return;
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_Trample";
        //用于创建的坐标。根据面朝向确定创建的脚
        Vector3 originalCreatePosition = (Vector2)effectParentTransform.position;
        //碰撞地面坐标
        if (groundHitInfo.transform)
        {
            originalCreatePosition.y = groundHitInfo.point.y;
        }
        ToolExpand.CreateEffect(effectPrefabPath, this, originalCreatePosition, BodyDirection.rotation, (effectController) =>
        {
            // The shake fires as soon as the stomp effect exists, not on a frame action.
            BaseSingleManage<CameraManage>.Instance.Shake(0.15f, new Vector3(10, 55));    //镜头震动

            AddBeHurtHideEffect(effectController);
            effectController.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);

            #region  添加特效动画事件
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>() {
                {0,
                    ()=>
                    {
                        effectController.OpenClosedCollider(true);
                    }
                },
                {8,
                    ()=>
                    {
                        effectController.OpenClosedCollider(false);
                    }
                }
            });
            #endregion
        });


        #region 冰刺
        // The ice thorns spread outward from the stomp point. Every 0.05 seconds, for a count of
        // 10, one thorn is tried on each side at 1.5 × createIndex units. Since createIndex rises
        // before use, the first pair is at ±1.5 and the third at ±4.5.
        float timeInterval = 0.05f;     //创建间隔时间
        int originalCycleCount = 10;     //一个方向循环次数
        int createIndex = 0;            //创建索引值
        bool noCreateLeftDirection = false;
        bool noCreateRightDirection = false;

        effectPrefabPath = loadResourcesPrefabsPath + "Effect_Trample_IceThorn";
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "CreateTrampleEffectIcThorn", timeInterval, originalCycleCount, () =>
        {
            createIndex++;
            //循环左右
            for (int i = 0; i < 2; i++)
            {
                // A side that has met a wall is skipped for all later ticks, so thorns do not
                // continue beyond it.
                if ((i == 0) & noCreateLeftDirection) continue;
                if ((i == 1) & noCreateRightDirection) continue;
                //创建坐标方向
                Vector3 createDirection = Vector3.right * (2 * i - 1);
                //最终创建坐标
                Vector3 createPosition = originalCreatePosition + 1.5f * createIndex * createDirection;

                //检查坐标是否可用
                bool isAllowCreate = false;
                //碰撞检查
                foreach (Collider checkHitCollider in Physics.OverlapSphere(createPosition, 0.5f, LayerMask.GetMask("SceneObjectLayer")))
                {
                    //撞墙停止创建
                    if (checkHitCollider.transform.tag == "Wall")
                    {
                        if (i == 0)
                        {
                            noCreateLeftDirection = true;
                        }
                        else
                        {
                            noCreateRightDirection = true;
                        }
                        isAllowCreate = false;
                        break;
                    }
                    //检查碰撞体是否是地
                    if (checkHitCollider.transform.tag == "Ground" || checkHitCollider.transform.tag == "ThroughGround")
                    {
                        isAllowCreate = true;
                    }
                }
                if (isAllowCreate)
                {
                    // Each thorn's collider is open from frame 1 to 23 of its animation and uses
                    // the base hurt of 25.
                    ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, new Quaternion(), (ec_IcThorn) =>
                    {
                        ec_IcThorn.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
                        ec_IcThorn.SetEventActionDictionary(new Dictionary<int, UnityAction>() {
                        {1,
                            ()=>
                            {
                                ec_IcThorn.OpenClosedCollider(true);
                            }
                        },
                        {23,
                            ()=>
                            {
                                ec_IcThorn.OpenClosedCollider(false);
                            }
                        }
                        });
                    });
                }
            }
        });
        #endregion
    }
    #endregion
    #region 捶地板动画事件
    /// <summary>
    /// The BeatGround state is cross-faded in over 0.25 seconds. The ground effect and snowballs
    /// come later, from the animation's calls.
    /// </summary>
    private void BeatGroundAttackMethod()
    {
        Debug.Log("捶地板");
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.BeatGround", 0.25f, 0);
    }

    /// <summary>
    /// 创建地板音效
    /// </summary>
    public void CreateBeatGroundSound()
    {
        BaseSingleManage<SoundManage>.Instance
            .CreateSound(
            SoundTypeEnum.特效音效, gameObject,
            soundResourcesPrefabsPath + "BeatGround",
            (audioSource) =>
            {
                if (!audioSource) return;
                audioSource.Play();
            });
    }

    /// <summary>
    /// 创建地板效果
    /// </summary>
    public void CreateBeatGroundEffect()
    {
        // The slam effect follows the boss, deals a base hurt of 30 with its collider open from
        // frame 0 to 8, and also launches a fan of snowballs.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_BeatGround", this, Vector3.negativeInfinity, BodyDirection.rotation, (effectController) =>
        {
            AddBeHurtHideEffect(effectController);
            effectController.transform.SetParent(transform);
            effectController.transform.position = (Vector2)transform.position;
            BaseSingleManage<CameraManage>.Instance.Shake(0.15f, new Vector3(10, 55));    //镜头震动
            effectController.SetHurtValue(30 + (AtMapIndex - 1) * 30 * CharacterData.AdditionalAttackPowerPercentage);

            #region  添加特效动画事件
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>() {
                {0,
                    ()=>
                    {
                        effectController.OpenClosedCollider(true);
                    }
                },
                {8,
                    ()=>
                    {
                        effectController.OpenClosedCollider(false);
                    }
                }
            });
            #endregion

            //地板中心发射雪球
            Vector3 emissionPosition = (Vector2)effectController.transform.position;
            //碰撞地面坐标
            if (groundHitInfo.transform)
            {
                emissionPosition.y = groundHitInfo.point.y;
            }
            // The 2.5-unit lift puts the launch point above the floor, so the snowballs start
            // clear of the ground they explode on.
            emissionPosition += Vector3.up * 2.5f;                                // 发射器中心坐标。向上偏移用于能发射到想要的区域
            int emissionCount = 4;                                                  // 发射总数量
            float startAngle = 45f;                                                 // 起始发射角度
            float offsetAngle = 30;                                                 // 每次间隔发射角度
            // Four snowballs leave at 45, 75, 105 and 135 degrees around z. Each is pushed with
            // force 40 along its rotated right axis, with gravity on, giving an upward fan over
            // the boss.
            for (int i = 0; i < emissionCount; i++)
            {
                Quaternion emissionQuaternion = Quaternion.AngleAxis(startAngle, Vector3.forward);
                CreateSnowBallEffect(emissionPosition, emissionQuaternion, true, 40f);
                startAngle += offsetAngle;
            }
        });
    }
    #endregion
    #region 聚能动画事件
    /// <summary>
    /// The CollectEnergy state is cross-faded in over 0.25 seconds. The bullet bursts start when
    /// its effect is created.
    /// </summary>
    private void CollectEnergyAttackMethod()
    {
        Debug.Log("聚能");
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.CollectEnergy", 0.25f, 0);
    }

    /// <summary>
    /// 创建聚能音效
    /// </summary>
    public void CreateCollectEnergySound()
    {
        BaseSingleManage<SoundManage>.Instance
            .CreateSound(
            SoundTypeEnum.特效音效, gameObject,
            soundResourcesPrefabsPath + "CollectEnergy",
            (audioSource) =>
            {
                if (!audioSource) return;
                audioSource.Play();
            });
    }

    /// <summary>
    /// 创建聚能效果
    /// </summary>
    public void CreateCollectEnergyEffect()
    {
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_CollectEnergy";
        ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, BodyDirection.rotation, (ec_CollectEnergy) =>
        {
            AddBeHurtHideEffect(ec_CollectEnergy);
            ec_CollectEnergy.transform.SetParent(transform);
            ec_CollectEnergy.transform.position = transform.position;

            // The charge effect is still kept when a hand point is missing; only the bullets are
            // skipped.
            if (!leftHandPoint || !rightHandPoint) return;
            // The left hand is used when facing +x, otherwise the right hand.
            Transform parent = BodyDirection.right.x > 0 ? leftHandPoint : rightHandPoint;
            if (!parent) return;
            int originalCycleNum = 10;                                              //循环总数
            int createCount = 5;                                                    //一次性创建个数
            float startAngle = 0;                                                   //初始创建角度
            // The integer division gives exactly 72, so the five bullets form even spokes.
            float offsetAngle = 360 / createCount;                                           //每次间隔
            effectPrefabPath = loadResourcesPrefabsPath + "Effect_Spell_IceBullet";
            // Every 0.5 seconds, for a count of 10, five bullets start from the hand's position at
            // that moment. startAngle grows by 30 each tick, so the spokes turn: 0, 72, 144… then
            // 30, 102, 174….
            ToolExpand.TimeExpand.StartCountdownTiming(this, this, "CreateCollectEnergyIceBulletEffect", 0.5f, originalCycleNum,
                () =>
                {
                    // A stun stops the named countdown, so no further bursts come from this cast.
                    if (IsCurrentInCharacterEffectStatus(new CharacterEffectStatusEnum[] { CharacterEffectStatusEnum.晕眩 }))
                    {
                        ToolExpand.TimeExpand.StopCountdownTiming(this, "CreateCollectEnergyIceBulletEffect");
                        return;
                    }
                    for (int i = 0; i < createCount; i++)
                    {
                        Quaternion quaternion = Quaternion.AngleAxis(startAngle + i * offsetAngle, Vector3.forward);
                        ToolExpand.CreateEffect(effectPrefabPath, this, parent.position, quaternion, (ec_IceBullet) =>
                        {
                            // Each bullet lasts 2.5 seconds, is pushed with force 15 along its
                            // spoke, and can hit at once.
                            ec_IceBullet.SetAllowExistTime(2.5f);
                            ec_IceBullet.AddForce(ec_IceBullet.transform.right * 15);
                            ec_IceBullet.OpenClosedCollider(true);
                            ec_IceBullet.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
                            ec_IceBullet.SetUpdateCallBack(() =>
                            {
                                // Each update adds a small force at right angles to the current
                                // velocity, rotated -90 degrees about z. This makes the bullets
                                // curve clockwise. Their rotation is then turned to follow the new
                                // heading.
                                ec_IceBullet.AddForce(Quaternion.AngleAxis(-90, Vector3.forward) * ec_IceBullet.rb.velocity.normalized * 0.35f);
                                
                                float angle = ToolExpand.ClampAngle(ec_IceBullet.rb.velocity, Vector3.right, Vector3.forward);
                                ec_IceBullet.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                            });
                        });
                    }
                    startAngle += 30;
                });
        });
    }
    #endregion
    #region 怒吼动画事件
    private void RoarAttackMethod()
    {
        Debug.Log("怒吼");
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.Roar", 0.25f, 0);
    }

    /// <summary>
    /// 创建怒吼音效
    /// </summary>
    public void CreateRoarSound()
    {
        BaseSingleManage<SoundManage>.Instance
            .CreateSound(
            SoundTypeEnum.特效音效, gameObject,
            soundResourcesPrefabsPath + "Roar",
            (audioSource) =>
            {
                if (!audioSource) return;
                audioSource.Play();
            });
    }

    /// <summary>
    /// 创建怒吼效果
    /// </summary>
    public void CreateRoarEffect()
    {
        // The roar prefab variant matches the facing. It is parented at the boss's local origin
        // with identity rotation.
        string effectParentPath = loadResourcesPrefabsPath;
        ToolExpand.CreateEffect(effectParentPath + "Effect_Roar" + (BodyDirection.right.x > 0 ? "_Right" : "_Left"), this, Vector3.negativeInfinity, Quaternion.identity, (effectController) =>
        {
            AddBeHurtHideEffect(effectController);
            effectController.transform.SetParent(transform);
            effectController.transform.localPosition = Vector3.zero;
        });
        BaseSingleManage<CameraManage>.Instance.Shake(2.5f, new Vector3(10, 55));    //镜头震动

        int originalCycleNum = 4;                                               //循环总数
        int hadCycleCount = 0;
        int createCount = 2;                                                    //一次性创建个数
        float intervalDistance = 7.5f;                                          //间隔距离
        float timeInterval = 0.55f;                                             //每次循环间隔时间
        // Snowballs drop from 7.5 units above the camera range's top. x is fixed at the boss's
        // position when the roar starts.
        Vector3 createPosition = new Vector3(transform.position.x, BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeTop.y + intervalDistance);
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "CreateRoarEffect", timeInterval, originalCycleNum,
            () =>
            {
                if (IsCurrentInCharacterEffectStatus(new CharacterEffectStatusEnum[] { CharacterEffectStatusEnum.晕眩 }))
                {
                    ToolExpand.TimeExpand.StopCountdownTiming(this, "CreateRoarEffect");
                    return;
                }
                // The height is re-read every tick, so drops stay above the camera range even if
                // it has moved.
                createPosition.y = BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeTop.y + intervalDistance;
                // The offset shrinks each tick: (4 - n + 1) × 7.5 gives 37.5, 30, 22.5, then 15
                // for n = 0 to 3. Each tick drops one snowball on each side of the start x, so the
                // pairs close inward.
                Vector3 nextCreateDistance = Vector3.right * (originalCycleNum - hadCycleCount + 1) * intervalDistance;
                for (int i = 0; i < createCount; i++)
                {
                    CreateSnowBallEffect(createPosition + nextCreateDistance, Quaternion.identity);
                    // Negating the offset puts the second snowball of the pair on the opposite
                    // side.
                    nextCreateDistance = -nextCreateDistance;
                }
                hadCycleCount++;
            }, null, null, null, null, timeInterval);
    }

    /// <summary>
    /// 创建雪球效果
    /// </summary>
    /// <param name="createPosition">创建坐标</param>
    /// <param name="quaternion">角度</param>
    /// <param name="isUseGravity">是否使用重力</param>
    /// <param name="addForce">力</param>
    private void CreateSnowBallEffect(Vector3 createPosition, Quaternion quaternion, bool isUseGravity = true, float addForce = 0)
    {
        // Velocity is zeroed first, so the only motion comes from the new force and gravity.
        // Gravity stays on by default and force defaults to 0, which makes a plain drop.
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_SnowBall";
        ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, quaternion, (ec_SnowBall) =>
        {
            ec_SnowBall.rb.velocity = Vector3.zero;
            ec_SnowBall.rb.useGravity = isUseGravity;
            ec_SnowBall.AddForce(ec_SnowBall.transform.right * addForce);
            ec_SnowBall.OpenClosedCollider(true);
            ec_SnowBall.SetHurtValue(30 + (AtMapIndex - 1) * 30 * CharacterData.AdditionalAttackPowerPercentage);
            ec_SnowBall.AddOnTriggerEnterCallBack("Enter_Ground", (other) =>
            {
                // Only colliders tagged Ground end the flight, so a snowball passes through
                // ThroughGround.
                if (other.transform.CompareTag("Ground"))
                {
                    ec_SnowBall.rb.useGravity = false;
                    ec_SnowBall.rb.velocity = Vector3.zero;
                    //添加爆炸特效
                    effectPrefabPath = loadResourcesPrefabsPath + "Effect_SnowBall_Explosion";
                    // The explosion sits at the snowball's x and at the top of the ground
                    // collider's bounds.
                    Vector3 effectCreatePos = new Vector3(ec_SnowBall.transform.position.x, other.bounds.max.y);
                    ToolExpand.CreateEffect(effectPrefabPath, this, effectCreatePos, Quaternion.identity, (ec_Explosion) =>
                    {
                        BaseSingleManage<CameraManage>.Instance.Shake(0.15f, new Vector3(15, 15));    //镜头震动
                        //播放音效
                        BaseSingleManage<SoundManage>.Instance
                        .CreateSound(
                        SoundTypeEnum.特效音效, ec_Explosion.gameObject,
                        soundResourcesPrefabsPath + "SnowBallExplosion",
                        (audioSource) =>
                        {
                            if (!audioSource) return;
                            audioSource.Play();
                        });
                        // The explosion has its own base hurt of 30, with its collider open from
                        // frame 0 to 8.
                        ec_Explosion.SetHurtValue(30 + (AtMapIndex - 1) * 30 * CharacterData.AdditionalAttackPowerPercentage);
                        #region  添加特效动画事件
                        ec_Explosion.SetEventActionDictionary(new Dictionary<int, UnityAction>() {
                                    {0,
                                        ()=>
                                        {
                                            ec_Explosion.OpenClosedCollider(true);
                                        }
                                    },
                                    {8,
                                        ()=>
                                        {
                                            ec_Explosion.OpenClosedCollider(false);
                                        }
                                    }
                                });
                        #endregion
                    }, false, false);

                    // The snowball is returned to its pool after the explosion is requested.
                    ec_SnowBall.PushPool();
                }
            });
        }, false, false);
    }
    #endregion
    #region 起跳下落震击动画事件
    /// <summary>
    /// The JumpDownShock state is cross-faded in over 0.25 seconds. The landing and thorn effects
    /// are triggered later by the animation.
    /// </summary>
    private void JumpDownShockAttackMethod()
    {
        Debug.Log("起跳下落震击");
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.JumpDownShock", 0.25f, 0);
    }

    /// <summary>
    /// 创建起跳下落震击音效
    /// </summary>
    public void CreateJumpDownShockSound()
    {
        BaseSingleManage<SoundManage>.Instance
            .CreateSound(
            SoundTypeEnum.特效音效, gameObject,
            soundResourcesPrefabsPath + "JumpDownShock",
            (audioSource) =>
            {
                if (!audioSource) return;
                audioSource.Play();
            });
    }

    /// <summary>
    /// 创建起跳会落震击碰撞落地效果
    /// </summary>
    public void CreateJumpDownShockCollisionGroundEffect()
    {
        // The landing burst is placed at the boss's x and at the recorded floor height when one
        // exists.
        Vector3 effectCreatePos = transform.position;
        //碰撞地面坐标
        if (groundHitInfo.transform)
        {
            effectCreatePos.y = groundHitInfo.point.y;
        }
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_JumpDownShockCollisionGround", this, effectCreatePos, BodyDirection.rotation);
        BaseSingleManage<CameraManage>.Instance.Shake(0.1f, new Vector3(10, 55));    //镜头震动
    }

    /// <summary>
    /// 创建起跳下落震击效果
    /// </summary>
    public void CreateJumpDownShockEffect()
    {
        // All thorns are placed in one call, up to 50 steps per side and 1.5 units apart, from a
        // point 3 units ahead. At i = 0 both sides test that same starting point.
        int attackIndex = 50;        //攻击下标
        bool noCreateLeftDirection = false;
        bool noCreateRightDirection = false;
        //原始创建坐标
        Vector3 originalCreatePosition = (Vector2)transform.position + (Vector2)BodyDirection.right * 3;
        //碰撞地面坐标
        if (groundHitInfo.transform)
        {
            originalCreatePosition.y = groundHitInfo.point.y;
        }
        BaseSingleManage<CameraManage>.Instance.Shake(0.25f, new Vector3(15, 25));    //镜头震动
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_JumpDownShock_IceThorn";
        for (int i = 0; i < attackIndex; i++)
        {
            //循环左右
            for (int j = 0; j < 2; j++)
            {
                if ((j == 0) & noCreateLeftDirection) continue;
                if ((j == 1) & noCreateRightDirection) continue;
                //创建坐标方向
                Vector3 createDirection = Vector3.right * (2 * j - 1);
                //最终创建坐标
                Vector3 createPosition = originalCreatePosition + 1.5f * i * createDirection;

                //检查坐标是否可用
                bool isAllowCreate = false;
                //碰撞检查
                foreach (Collider checkHitCollider in Physics.OverlapSphere(createPosition, 0.5f, LayerMask.GetMask("SceneObjectLayer")))
                {
                    //撞墙停止创建
                    if (checkHitCollider.transform.tag == "Wall")
                    {
                        // Walls close a side for the remaining steps, the same way the trample
                        // thorns do.
                        if (j == 0)
                        {
                            noCreateLeftDirection = true;
                        }
                        else
                        {
                            noCreateRightDirection = true;
                        }
                        isAllowCreate = false;
                        break;
                    }
                    //检查碰撞体是否是地
                    if (checkHitCollider.transform.tag == "Ground" || checkHitCollider.transform.tag == "ThroughGround")
                    {
                        isAllowCreate = true;
                    }
                }
                if (isAllowCreate)
                {
                    ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, Quaternion.identity, (ec_IcThorn) =>
                    {
                        // These thorns hit harder, with a base of 40, and their collider is open
                        // from frame 1 to 23.
                        ec_IcThorn.SetHurtValue(40 + (AtMapIndex - 1) * 40 * CharacterData.AdditionalAttackPowerPercentage);
                        #region  添加特效动画事件
                        ec_IcThorn.SetEventActionDictionary(new Dictionary<int, UnityAction>() {
                                {1,
                                    ()=>
                                    {
                                        ec_IcThorn.OpenClosedCollider(true);
                                    }
                                },
                                {23,
                                    ()=>
                                    {
                                        ec_IcThorn.OpenClosedCollider(false);
                                    }
                                }
                        });
                        #endregion
                    });
                }
            }
        }
    }
    #endregion
}
