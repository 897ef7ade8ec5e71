/*
 * Runs a boss enemy that switches between a sword and a bow. InitCharacterController sets stats
 * and resource paths, finds the weapon and arrow-spawn transforms by name, and registers a list of
 * attack delegates. Fighting then turns the boss toward the target and, once HP falls to 65
 * percent, adds a forward-slash attack. Through a countdown it lets ChooseAttack pick a random
 * delegate that passes distance, wall and no-repeat checks. Each attack method only swaps the
 * visible weapon and cross-fades an animator state; the public Create methods, mostly not called
 * from within the class, spawn pooled effects whose frame-keyed callbacks open colliders, add
 * force and chain impact effects or thunder strikes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;
//雌纷绯魔剑圣
public class Enemy_CliffBoss_FamaleSwordsmanController : EnemyBossController
{
    /// <summary>
    /// Sword, sheath and bow transforms, looked up by name in InitCharacterController.
    /// ChangeWeaponToSword shows the sword and sheath and hides the bow, ChangeWeaponToBow does the
    /// reverse, and HideAllWeapon hides all three.
    /// </summary>
    private Transform weapon_Sword; //剑-武器
    private Transform weapon_SwordSheath; //剑鞘
    private Transform weapon_Bow; //弓-武器

    /// <summary>
    /// Spawn anchor for arrows and the parent of the archery start effects. ChangeWeaponToSword and
    /// HideAllWeapon return every EffectController beneath it to the pool, which removes any bow
    /// effect still attached when the weapon changes. The arrow spawners return early when it was
    /// not found.
    /// </summary>
    private Transform createArrowPoint; //创建箭的点

    /// <summary>
    /// Sets resource paths and stats, calls the base initializer, then resolves the ground,
    /// transforms and attacks. The attack list starts with seven entries: four with InsideDistance
    /// -5 (straight arrows, oblique split arrows, double crescent slash, thunder skill), the plain
    /// sword attack with no distance rule, and two that need the target within CloseAttackDistance
    /// (sword thunder and the aerial dart slash). Fighting appends an eighth, the forward slash, in
    /// its second stage.
    /// </summary>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        //预制体数据
        ResourcePrefabPath = "Prefabs/RandomMap/BossScene_Cliff_FamaleSwordsman/BossPrefab/Cliff_Boss_FamaleSwordsman"; //预制体资源路径
        // Prefix for most effect prefab paths built below; sound clips are looked up under
        // soundResourcesPrefabsPath instead. The shuriken spawners spell the same prefix out as a
        // literal string.
        loadResourcesPrefabsPath = "Prefabs/Enemy/Cliff/Boss_FamaleSwordsman/"; //读取特效预制体内容
        soundResourcesPrefabsPath = "Enemy/Cliff/Boss_FamaleSwordsman/"; //读取音效内容

        //敌人数据
        fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.右手; //武器持有方式
        EnemyName = "感染体剑术大师"; //名称
        FightingMoveSpeed = Speed; //移动速度0
        // Ten units of horizontal distance. It is reused as the InsideDistance of two attacks and,
        // in the sword methods, as the gap beyond which the boss walks or teleports closer before
        // swinging.
        CloseAttackDistance = 10f; //近战攻击距离
        // Starting delay between attacks, drawn from 0 to 0.5 seconds. ChooseAttack redraws it
        // around initialAttackIntervalTime after every attack, and the second stage replaces it
        // with a 0 to 0.3 draw.
        AttackIntervalTime = Random.Range(0f, 0.5f);
        // With AtMapIndex 2 the scaling factor (AtMapIndex - 1) is 1. The HP formula below
        // therefore adds one extra multiple of its base times a random roll, and every damage
        // formula in the class adds one extra multiple of its base times
        // AdditionalAttackPowerPercentage.
        AtMapIndex = 2; //在第几个地图
        nextGameScene = GameSceneEnum.城堡; //下一个游戏场景
        unlockWearItemResourcePath = "Prefabs/Item/WeaponItem/SwordMasterSword/Item_SceneIcon_SwordMasterSword"; //解锁装备-预制资源路径
        // Base HP. MaxHP becomes hp + (AtMapIndex - 1) * hp * roll; with a roll of 0.5 that is
        // 1700 + 850 = 2550, and the stage change in Fighting then fires at 2550 * 0.65 = 1657.5
        // HP.
        float hp = 1700;
        //角色数据(存储数据)
        CharacterData = new CharacterDataClass()
        {
            MaxHP = hp + (AtMapIndex - 1) * hp * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax), //
            AttackPower = 10, //攻击力
            AdditionalAttackPowerPercentage = Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax), //额外攻击力比
            CritProbability = 50, //暴击概率
            MaxToughness = 400, //最大韧性值
            RestoreToughnessTime = 20, //韧性恢复时间
            RestoreToughnessValue = 50, //韧性恢复值
            BeHurtLevel = 2, //受击等级
        };

        // HP and toughness start full. They read the maximums computed in the initializer just
        // above, so they must come after it.
        CharacterData.HP = CharacterData.MaxHP; //
        CharacterData.Toughness = CharacterData.MaxToughness; //

        // Assigned before base.InitCharacterController, like the stats above, so the base call
        // runs with these values already in place.
        isRandomBodyDirection = false; //不随机身体角度

        base.InitCharacterController(characterSaveFileData);

        //初始化方向(默认状态先是朝地面方向)
        GetGround(out groundHitInfo);

        // Initial wait handed to the attack countdown as its last argument: the interval minus
        // half a second, floored at zero. An interval of 0.3 gives max(0, -0.2) = 0. ChooseAttack
        // sets it to 0 once the first attack is chosen.
        defaultAttackTime = Mathf.Max(0, AttackIntervalTime - 0.5f);

        //生成箭点
        createArrowPoint = transform.FindTransformByName("CreateArrowPoint");
        //弓
        weapon_Sword = transform.FindTransformByName("FamaleSwordsman_Sword");
        weapon_SwordSheath = transform.FindTransformByName("FamaleSwordsman_SwordSheath");
        weapon_Bow = transform.FindTransformByName("Bow");

        //创建身体buff
        CreateBodyBuffEffect(loadResourcesPrefabsPath + "Effect_BodyBuff");

        //创建攻击方式数据
        attackMethods = new WeaponAttackMethod();

        //直射射箭
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = ArcheryHorizontalAttackMethod,
            InsideDistance = -5, //攻击距离内
        });

        //斜射分裂追踪箭
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = ArcheryObliqueSplitTrackingAttackMethod,
            InsideDistance = -5, //攻击距离内
            ReadyAttackCDTime = 10, //准备攻击CD时间
        });

        //月半斩(二重)
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = CrescentSlashDoubleAttackMethod, //攻击方法方式
            InsideDistance = -5, //攻击距离内
            ReadyAttackCDTime = 10, //准备攻击CD时间
        });

        //剑术攻击
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = SwordAttackMethod, //攻击方法方式
        });

        //落雷技能攻击
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = ThunderSkillAttackMethod,
            InsideDistance = -5, //攻击距离内
        });

        //剑气落雷
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = SwordThunderAttackMethod,
            InsideDistance = CloseAttackDistance, //攻击距离内
        });

        //剑术气元斩空中扔飞镖
        attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
        {
            AttackMethodAction = SwordAttackAirThrowDartsAttackMethod,
            InsideDistance = CloseAttackDistance, //攻击距离内
        });
    }

    /// <summary>
    /// Per-update combat step. It bails out when there is no target or actions are blocked, drops a
    /// dead target, and turns toward the target unless an attack has locked direction. It then
    /// applies the one-time second stage and, when no attack is running, requests the countdown
    /// keyed "Attack" that calls ChooseAttack.
    /// </summary>
    protected override void Fighting()
    {
        if (targetController == null || !AllowAction)
            return;

        // A dead target is dropped and the boss returns to idle, so Fighting does nothing more
        // until a new target is set.
        if (targetController.IsDeath)
        {
            targetController = null;
            ResetToIdle(false);
            return;
        }

        //不是强制转向状态并且允许转向
        if (isAllowChangeDirection)
            FaceToTarget((Vector2)targetController.transform.position - (Vector2)transform.position, isAttacking, true);

        // Second stage, entered once: stage is raised to 2 here, so the check fails on later
        // calls. It adds the forward slash (ready cooldown 15) to the attack pool and shortens the
        // interval to a 0 to 0.3 second draw, which also becomes the base for later redraws.
        if (stage <= 1 && CharacterData.HP <= CharacterData.MaxHP * 0.65f)
        {
            //剑-前冲斩击
            attackMethods.AddAttackMethodDate(new WeaponAttackMethodDate()
            {
                AttackMethodAction = SwordForwardSlashAttackMethod, //攻击方法方式
                ReadyAttackCDTime = 15, //准备攻击CD时间
            });
            AttackIntervalTime = Random.Range(0f, 0.3f); //攻击间隔时间
            initialAttackIntervalTime = AttackIntervalTime; //初始攻击间隔时间
            stage = 2;
        }

        //不能正在攻击    
        if (isAttacking)
            return;

        //没有攻击方式则
        if (attackMethods == null || attackMethods.AttackMethodDateList.Count <= 0)
            return;

        #region 攻击

        // Starts a countdown keyed "Attack" on this component, using the current interval and
        // ChooseAttack as the action. Its condition lambda combines AllowAction, the hurt and
        // death animation states and the stun status, and defaultAttackTime is passed last.
        // Because isAttacking is checked above, the countdown is only requested between attacks.
        TimeExpand.StartCountdownTiming(this, this, "Attack", AttackIntervalTime, 0, ChooseAttack, null, () =>
        {
            //受伤、死亡、晕眩时不计时
            return AllowAction
                && !ToolExpand.IsInEnumParams(CurrentAnimationStatus, new CharacterAnimationStatusEnum[] { CharacterAnimationStatusEnum.受伤, CharacterAnimationStatusEnum.死亡 })
                && !IsCurrentInCharacterEffectStatus(new CharacterEffectStatusEnum[] { CharacterEffectStatusEnum.晕眩 });
        }, null, null, defaultAttackTime);
        //攻击
        void ChooseAttack()
        {
            // Actions may have been blocked while the countdown ran, so the flag is checked again
            // before an attack is picked.
            if (!AllowAction)
                return;

            //随机攻击方法
            WeaponAttackMethodDate attackMethodDate = RandomWeaponAttackMethod(attackMethods);

            // Retry budget for the reroll loop. The counter is decremented before each check and
            // the loop breaks when it reaches 0, so up to 24 rerolls are made, and the candidate
            // from the final reroll is kept without being checked.
            int randomAttackMethodTime = 25;
            //有距离要求或与上次攻击方式一样则随机重新取一次
            while (attackMethodDate.InsideDistance != 0
                || attackMethodDate.OutsideDistance != 0
                || (lastAttackMethodDate != null
                    && (lastAttackMethodDate.Equals(attackMethodDate)
                    || (lastAttackMethodDate.IsNotAllowContinuous && attackMethodDate.IsNotAllowContinuous))))
            {
                randomAttackMethodTime--;
                if (randomAttackMethodTime <= 0)
                    break;

                // A candidate is rerolled before any distance test if it equals the previous
                // attack, or if both it and the previous attack are flagged IsNotAllowContinuous.
                if (lastAttackMethodDate != null
                && (lastAttackMethodDate.Equals(attackMethodDate)
                    || (lastAttackMethodDate.IsNotAllowContinuous && attackMethodDate.IsNotAllowContinuous)))
                {
                    attackMethodDate = RandomWeaponAttackMethod(attackMethods);
                    continue;
                }

                //距离
                float distance = Mathf.Abs(transform.position.x - targetController.transform.position.x);

                // A negative InsideDistance asks for free space behind the boss. A ray of length
                // |InsideDistance| (5 units for the -5 entries) is cast backwards along
                // -BodyDirection.right on SceneObjectLayer, and a Wall within that range forces a
                // reroll. The attack methods later use the same magnitude to decide whether the
                // _Back or BackJump animation variant plays.
                if (attackMethodDate.InsideDistance < 0)
                {
                    if (Physics.Raycast(new Ray(BodyDirection.position, -BodyDirection.right),
                        out RaycastHit hit, Mathf.Abs(attackMethodDate.InsideDistance), LayerMask.GetMask("SceneObjectLayer"))
                        && hit.transform.CompareTag("Wall")) //撞墙
                    {
                        attackMethodDate = RandomWeaponAttackMethod(attackMethods);
                        continue;
                    }
                }
                //攻击距离在内大于0的距离攻击方式
                else if (attackMethodDate.InsideDistance > 0 && distance > attackMethodDate.InsideDistance)
                {
                    // A positive InsideDistance is a maximum horizontal range. With the target 12
                    // units away an entry with InsideDistance 10 is rerolled; at 8 units it
                    // passes.
                    attackMethodDate = RandomWeaponAttackMethod(attackMethods);
                    continue;
                }

                //攻击距离在外则
                if (attackMethodDate.OutsideDistance > 0 && distance < attackMethodDate.OutsideDistance)
                {
                    // A positive OutsideDistance is a minimum range, and a closer target causes a
                    // reroll. No entry registered in this class sets OutsideDistance.
                    attackMethodDate = RandomWeaponAttackMethod(attackMethods);
                    continue;
                }

                // Every rule passed, so the candidate is accepted.
                break;
            }

            // The chosen entry becomes both current and last. The attack methods read
            // currentAttackMethodDate, and the next ChooseAttack compares against
            // lastAttackMethodDate to avoid repeats.
            currentAttackMethodDate = attackMethodDate;
            lastAttackMethodDate = currentAttackMethodDate;

            if (currentAttackMethodDate == null)
                return;

            // Locks the boss into the attack: later Fighting calls return before the countdown,
            // facing is frozen and animation interruption is disabled.
            isAttacking = true; //攻击中     
            isAllowChangeDirection = false; //强制方向中
            noForceDirection = 0; //无力方向
            allowBreakAnimation = false; //不允许打断动画
            defaultAttackTime = 0; //默认等待时间
            // The next interval is the stage base plus a uniform jitter of up to half of it either
            // way; with a base of 0.2 it falls between 0.1 and 0.3 seconds.
            AttackIntervalTime = initialAttackIntervalTime + Random.Range(-(initialAttackIntervalTime / 2f), initialAttackIntervalTime / 2f);

            //攻击请看事件
            currentAttackMethodDate.AttackMethodAction?.Invoke();
        }
        #endregion
    }

    #region 公共方法

    #region 武器类
    /// <summary>
    /// 更改武器为剑
    /// </summary>
    private void ChangeWeaponToSword()
    {
        // Swapping to the sword hides the bow and returns to the pool any effect still parented
        // under createArrowPoint, such as an archery start effect, so it goes away with the bow.
        weapon_Bow.gameObject.SetActive(false); //弓-武器

        if (createArrowPoint)
        {
            EffectController[] ecArr = createArrowPoint.GetComponentsInChildren<EffectController>();
            foreach (EffectController item in ecArr)
                item.PushPool();
        }

        // Sword and sheath are shown together; ChangeWeaponToBow hides both.
        weapon_Sword.gameObject.SetActive(true); //剑武器
        weapon_SwordSheath.gameObject.SetActive(true); //剑武器-剑鞘关闭
    }
    /// <summary>
    /// 更改武器为弓
    /// </summary>
    private void ChangeWeaponToBow()
    {
        // Bow mode hides the sword and sheath. Effects under the arrow spawn point are cleared on
        // the way back to the sword, not here.
        weapon_Sword.gameObject.SetActive(false); //剑武器
        weapon_SwordSheath.gameObject.SetActive(false); //剑武器-剑鞘打开
        weapon_Bow.gameObject.SetActive(true); //弓-武器
    }
    /// <summary>
    /// 隐藏所有武器
    /// </summary>
    public void HideAllWeapon()
    {
        // Used before the split shield and aerial dart attacks, which play with no weapon visible.
        // It also clears effects under createArrowPoint, like the sword swap does.
        weapon_Bow.gameObject.SetActive(false); //弓-武器
        weapon_Sword.gameObject.SetActive(false); //剑武器
        weapon_SwordSheath.gameObject.SetActive(false); //剑武器-剑鞘关闭
        if (createArrowPoint)
        {
            EffectController[] ecArr = createArrowPoint.GetComponentsInChildren<EffectController>();
            foreach (EffectController item in ecArr)
                item.PushPool();
        }
    }
    #endregion

    #endregion

    #region 射箭攻击1(hotfix11.21更改) 暂时废案
    /// <summary>
    /// 射箭攻击
    /// </summary>
    private void ArcheryAttackMethod()
    {
        // A missing current entry ends the attack at once, since the distance test below reads its
        // InsideDistance.
        if (currentAttackMethodDate == null)
        {
            AttackEnd();
            return;
        }

        ChangeWeaponToBow();
        // Rebind resets the animator before the archery state is chosen. Direction gets the
        // rounded facing: -1 when facing left, 1 when facing right.
        CharacterAnimator.Rebind();
        CharacterAnimator.SetFloat("Direction", Mathf.RoundToInt(BodyDirection.right.x));

        // Even chance of the triple horizontal shot state or the oblique shot state.
        string animationLayerName = (RandomProbability(50) ? "Base Layer.ArcheryHorizontalTriple.ArcheryHorizontalTriple" : "Base Layer.ArcheryOblique.ArcheryOblique");

        // Within |InsideDistance| horizontally (5 units for the -5 entries) the _Back variant of
        // the chosen state plays, otherwise the normal one; a target 3 units away gets _Back.
        if (Mathf.Abs(transform.position.x - targetController.transform.position.x) <= Mathf.Abs(currentAttackMethodDate.InsideDistance))
            CharacterAnimator.CrossFadeInFixedTime(animationLayerName + "_Back", 0.25f);
        else
            CharacterAnimator.CrossFadeInFixedTime(animationLayerName, 0.25f);

        Debug.Log("射箭攻击:" + animationLayerName);
    }
    #endregion

    #region 射箭攻击2 (hotfix11.21更改)
    /// <summary>
    /// 射箭直
    /// </summary>
    private void ArcheryHorizontalAttackMethod()
    {
        Debug.Log("直射箭");

        if (currentAttackMethodDate == null)
        {
            AttackEnd();
            return;
        }

        ChangeWeaponToBow();
        //拉弓
        CharacterAnimator.Rebind();
        CharacterAnimator.SetFloat("Direction", Mathf.RoundToInt(BodyDirection.right.x));
        // Same close-range rule as the other archery methods: at 5 units or less the _Back state
        // of the triple horizontal shot plays.
        if (Mathf.Abs(transform.position.x - targetController.transform.position.x) <= Mathf.Abs(currentAttackMethodDate.InsideDistance))
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.ArcheryHorizontalTriple.ArcheryHorizontalTriple_Back", 0.25f);
        else
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.ArcheryHorizontalTriple.ArcheryHorizontalTriple", 0.25f);
    }

    /// <summary>
    /// 创建射箭拉弓音效
    /// </summary>
    public void CreateArcheryDrawTheBowSound()
    {
        // Plays the bow-draw clip on an audio source that SoundManage creates on the boss's
        // GameObject.
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "Archery_DrawTheBow",
            (AudioSource audioSource) =>
            {
                audioSource.Play();
            });
    }

    /// <summary>
    /// 创建射箭发射特效
    /// </summary>
    private void CreateArcheryLaunchEffect()
    {
        // Launch flash at the boss's position with the body rotation; its launch sound is attached
        // to the effect object, not to the boss.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_Archery_Launch", this, transform.position, BodyDirection.rotation, (EffectController effectController) =>
        {
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "Archery_Launch",
                (AudioSource audioSource) =>
                {
                    audioSource.Play();
                });
        });
    }

    /// <summary>
    /// 创建射箭横箭
    /// </summary>
    public void CreateArcheryHorizontalArrow(float offsetAngle)
    {
        // Without an arrow spawn point no launch effect or arrow is produced.
        if (!createArrowPoint)
            return;

        CreateArcheryLaunchEffect();

        // The arrow is turned offsetAngle degrees about Z on top of the body rotation, so a call
        // with 10 tilts it 10 degrees from straight ahead. Its position is cast to 2D, which
        // zeroes Z.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_ArcheryHorizontalArrow", this,
            (Vector2)createArrowPoint.position, BodyDirection.rotation * Quaternion.AngleAxis(offsetAngle, Vector3.forward), (EffectController effectController) =>
            {
                effectController.rb.useGravity = false;
                effectController.SetIsTriggerDisappear(true);
                // Damage is 20 plus 20 times the additional attack percentage while AtMapIndex is
                // 2; a percentage of 0.3 gives 26.
                effectController.SetHurtValue(20 + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);
                // With gravity off, the force of 50 along the arrow's own right axis gives a
                // straight flight. The collider opens after the force is applied.
                effectController.AddForce(50 * effectController.transform.right);
                effectController.OpenClosedCollider(true);
            });
    }
    #endregion

    #region 空中散射箭 hotfix11.21更改
    /// <summary>
    /// 生成扇形箭
    /// </summary>
    private void ArcheryToAirAttackMethod()
    {
        Debug.Log("空中散射箭");
        ChangeWeaponToBow();
        //拉弓
        CharacterAnimator.Rebind();
        CharacterAnimator.SetFloat("Direction", Mathf.RoundToInt(BodyDirection.right.x));
        // Unlike the other archery methods, this one has no close-range _Back variant and no null
        // check on the current entry.
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.ArcheryToAir", 0.25f);
    }

    /// <summary>
    /// 创建空中箭
    /// </summary>
    public void CreateArcheryToAirArrow()
    {
        if (!createArrowPoint)
            return;

        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_ArcheryToAirArrow";
        // The arrow starts with default rotation and is driven by its frame events. At frame 0 it
        // is pushed 75 along createArrowPoint's right axis; at frame 12 it spawns the falling
        // bolts.
        ToolExpand.CreateEffect(effectPrefabPath, this, createArrowPoint.position, default, (EffectController effectController) =>
        {
            EffectController ec = effectController;
            ec.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                { 0,delegate ()
                    {
                        effectController.AddForce(75 * createArrowPoint.right);
                    }
                },

                { 12,delegate ()
                    {
                        // Random.Range with ints excludes the upper bound, so 3 to 6 bolts are
                        // created.
                        int sumArrow = Random.Range(3, 7); //总箭数
                        for (int j = 0; j < sumArrow; j++)
                        {
                            //计算
                            TransformRangePosition trp = BaseSingleManage<CameraManage>.Instance.CameraRangePosition;
                            // Each bolt starts 1 to 15 units left or right of the target, picked
                            // by a coin flip. A target at x 10 with a roll of 4 on the left side
                            // gives x 6.
                            float posX = UnityEngine.Random.Range(1f, 15f);

                            posX = targetController.transform.position.x + (RandomProbability(50) ? 1 : -1) * posX;

                            // Bolts start 2.5 units above the top of the camera range.
                            float posY = trp.RangeTop.y + 2.5f;

                            //角度
                            Vector3 targetControllerPos = targetController.BodyDirection.position + 7.5f * Random.Range(-1f, 1f) * Vector3.right;
                            // The bolt is rotated about Z by the ClampAngle result between
                            // Vector3.right and the line from the spawn point to an aim point up
                            // to 7.5 units either side of the target's body.
                            Vector3 spawnPosition = new Vector3(posX, posY);
                            Quaternion quaternion = Quaternion.AngleAxis(ToolExpand.ClampAngle(targetControllerPos - spawnPosition, Vector3.right, Vector3.forward), Vector3.forward);

                            // effectPrefabPath is one local captured by all the nested lambdas. It
                            // is reassigned right before each CreateEffect call, so each call
                            // reads the path set just before it.
                            effectPrefabPath = loadResourcesPrefabsPath + "Effect_TrackThunderAttack";
                            ToolExpand.CreateEffect(effectPrefabPath, this, new Vector3(posX, posY, 0), quaternion, (EffectController trackThunderAttack_ec) =>
                            {
                                trackThunderAttack_ec.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                                {
                                    { 12,delegate ()
                                        {
                                            // At frame 12 the bolt is pushed 35 along its own
                                            // right axis, toward the aim point, and its collider
                                            // opens. It may exist for 10 seconds and disappears on
                                            // trigger.
                                            trackThunderAttack_ec.AddForce(35 * trackThunderAttack_ec.transform.right);
                                            trackThunderAttack_ec.OpenClosedCollider(true);
                                        }
                                    },
                                });

                                trackThunderAttack_ec.SetAllowExistTime(10);
                                trackThunderAttack_ec.SetIsTriggerDisappear(true);

                                trackThunderAttack_ec.AddOnTriggerEnterCallBack("Enter_Ground", delegate (Collider other)
                                     {
                                         // On touching Ground the bolt closes its collider and
                                         // stops. An explosion is then created at the bolt's x on
                                         // the top face of the ground collider's bounds.
                                         if (other.transform.tag == "Ground")
                                         {
                                             trackThunderAttack_ec.OpenClosedCollider(false);
                                             trackThunderAttack_ec.rb.velocity = Vector3.zero;

                                             effectPrefabPath = loadResourcesPrefabsPath + "Effect_TrackThunderExplosion";
                                             Vector3 createPos = new Vector3(trackThunderAttack_ec.transform.position.x, other.bounds.max.y);
                                             ToolExpand.CreateEffect(effectPrefabPath, this, createPos, default, (EffectController trackThunderExplosion_ec) =>
                                             {
                                                 trackThunderExplosion_ec.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                                                 {
                                                     { 8,delegate ()
                                                        {
                                                            // At explosion frame 8 the camera shakes and the
                                                            // stopped bolt, if it still exists, is returned to
                                                            // the pool.
                                                            BaseSingleManage<CameraManage>.Instance.Shake(0.1f, new Vector3(10f, 25f));
                                                            if (trackThunderAttack_ec != null)
                                                                trackThunderAttack_ec.PushPool();
                                                        }
                                                     },
                                                 });
                                             });
                                         }
                                     });
                            });
                        }
                    }
                },
            });
        });
    }
    #endregion

    #region 创建箭起始特效和结束特效

    /// <summary>
    /// 创建射箭射击起始特效
    /// </summary>
    public void CreateArcheryStartEffect()
    {
        // Picks the right- or left-facing start prefab from the sign of BodyDirection.right.x;
        // nothing is created without an arrow spawn point.
        if (!createArrowPoint)
            return;
        // Created at negative infinity, then parented to createArrowPoint with zero local position
        // and rotation so it follows the bow anchor. The weapon swap methods clear this anchor's
        // children for that reason.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + (BodyDirection.right.x > 0 ? "Effect_ArcheryStart_Right" : "Effect_ArcheryStart_Left"), this, Vector3.negativeInfinity, default, (EffectController effectController) =>
        {
            effectController.transform.SetParent(createArrowPoint); //父物体 
            effectController.transform.localPosition = Vector3.zero; //位置
            effectController.transform.localRotation = Quaternion.identity;//角度
        });
    }
    /// <summary>
    /// 创建射箭射击结束特效
    /// </summary>
    public void CreateArcheryEndEffect()
    {
        // The end effect is parented to the boss root at its origin but takes the body's world
        // rotation.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_ArcheryEnd", this, Vector3.negativeInfinity, default, (EffectController effectController) =>
        {
            effectController.transform.SetParent(transform); //父物体
            effectController.transform.localPosition = Vector3.zero; //位置
            effectController.transform.rotation = BodyDirection.rotation;//角度
        });
    }
    #endregion

    #region 横向飞镖-散射
    /// <summary>
    /// 横向飞镖
    /// </summary>
    private void ThrowDartsHorizontalAttackMethod()
    {
        Debug.Log("直射飞镖");

        CharacterAnimator.CrossFadeInFixedTime("Base Layer.ThrowDartsHorizontal", 0.25f);
    }

    /// <summary>
    /// 横向飞镖散射创建
    /// </summary>
    public void CreateDartsHorizontal()
    {
        // Three shurikens leave the hand on the facing side. The rotation applies -10, 0 and +10
        // degrees (10 * (i - 1)) about BodyDirection.forward before the body rotation.
        int sumDartsValue = 3; //飞镖生成数量
        HumanBodyBones bone = BodyDirection.right.x > 0 ? HumanBodyBones.RightHand : HumanBodyBones.LeftHand;
        Vector3 createPosition = CharacterAnimator.GetBoneTransform(bone).position; //飞镖生成位置

        for (int i = 0; i < sumDartsValue; i++)
        {
            Quaternion quaternion = Quaternion.AngleAxis(10 * (i - 1), BodyDirection.forward) * BodyDirection.rotation;

            //飞镖特效创建
            ToolExpand.CreateEffect("Prefabs/Enemy/Cliff/Boss_FamaleSwordsman/Effect_Shuriken", this, createPosition, quaternion, delegate (EffectController effectController)
            {
                effectController.SetIsTriggerDisappear(true);
                EffectController ec = effectController;
                ec.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                {
                    {
                        0, delegate()
                        {
                            // Motion starts at effect frame 0: a force of 35 along the shuriken's
                            // right axis, with the collider opening at the same time.
                            effectController.AddForce(35 * effectController.transform.right);
                            effectController.OpenClosedCollider(true);
                        }
                    },
                });

                effectController.AddOnTriggerEnterCallBack("Enter_Ground", delegate (Collider other)
                {
                    // On Ground the shuriken stops, spawns a collision effect at the point on the
                    // ground collider closest to it, and is returned to the pool.
                    if (other.transform.tag == "Ground")
                    {
                        effectController.rb.velocity = Vector3.zero;
                        ToolExpand.CreateEffect("Prefabs/Enemy/Cliff/Boss_FamaleSwordsman/Effect_ShurikenCollisionGround",
                            this, other.ClosestPoint(effectController.transform.position), default);

                        //结束飞镖
                        effectController.PushPool();
                    }
                });
            });
        }
    }
    #endregion

    #region 空中飞镖

    /// <summary>
    /// 空中飞镖
    /// </summary>
    private void ThrowDartsFromAirAttackMethod()
    {
        Debug.Log("空中散射飞镖");

        CharacterAnimator.CrossFadeInFixedTime("Base Layer.ThrowDartsFromAir", 0.25f);
    }

    /// <summary>
    /// 横向飞镖散射创建
    /// </summary>
    public void CreateDartsFromAir()
    {
        int sumDartsValue = 3; //飞镖生成数量
        HumanBodyBones bone = BodyDirection.right.x > 0 ? HumanBodyBones.RightHand : HumanBodyBones.LeftHand;
        Vector3 createPosition = CharacterAnimator.GetBoneTransform(bone).position; //飞镖生成位置

        for (int i = 0; i < sumDartsValue; i++)
        {
            // Same pattern as CreateDartsHorizontal, but the three shurikens are turned -30, -60
            // and -90 degrees (-30 * (i + 1)) about BodyDirection.forward, all to one side of the
            // facing direction.
            Quaternion quaternion = Quaternion.AngleAxis(-30 * (i + 1), BodyDirection.forward) * BodyDirection.rotation;

            //飞镖特效创建
            ToolExpand.CreateEffect("Prefabs/Enemy/Cliff/Boss_FamaleSwordsman/Effect_Shuriken", this, createPosition, quaternion, delegate (EffectController effectController)
            {
                effectController.SetIsTriggerDisappear(true);
                EffectController ec = effectController;
                ec.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                {
                    {
                        0, delegate()
                        {
                            effectController.AddForce(35 * effectController.transform.right);
                            effectController.OpenClosedCollider(true);
                        }
                    },
                });

                effectController.AddOnTriggerEnterCallBack("Enter_Ground", delegate (Collider other)
                 {
                     if (other.transform.tag == "Ground")
                     {
                         effectController.rb.velocity = Vector3.zero;
                         ToolExpand.CreateEffect("Prefabs/Enemy/Cliff/Boss_FamaleSwordsman/Effect_ShurikenCollisionGround",
                             this, other.ClosestPoint(effectController.transform.position), default);

                         //结束飞镖
                         effectController.PushPool();
                     }
                 });
            });
        }
    }
    #endregion

    #region 双重月牙斩 hotfix11.21更改
    /// <summary>
    /// 双重月牙斩
    /// </summary>
    private void CrescentSlashDoubleAttackMethod()
    {
        Debug.Log("双重月牙斩");

        // Crescent slash is a sword attack, so the sword is shown before the animator state
        // starts.
        ChangeWeaponToSword();
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.SwordCrescentSlash", 0.25f);
    }

    /// <summary>
    /// 创建月牙攻击音效
    /// </summary> 
    public void CreateCrescentSlashDoubleAttackSound()
    {
        // Plays on the boss; also called at the end of CreateCrescentSlashSwordFlashEffect.
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "SwordCrescentSlash",
            (AudioSource audioSource) =>
            {
                audioSource.Play();
            });
    }

    /// <summary>
    /// 创建月牙剑术斩特效
    /// </summary>
    public void CreateCrescentSlashSwordFlashEffect()
    {
        //创建特效 - SwordCrescentSlash_SwordFlash
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_SwordCrescentSlash_SwordFlash" + (BodyDirection.right.x > 0 ? "_Right" : "_Left"), this, transform.position, Quaternion.identity, (EffectController effectController) =>
        {
            // The flash is registered with AddBeHurtHideEffect and parented to the boss at its
            // origin, so it moves with the boss.
            AddBeHurtHideEffect(effectController); //被受击隐藏特效
            effectController.transform.SetParent(transform); //改变父物体
            effectController.transform.localPosition = Vector3.zero; //改变位置
        });

        CreateCrescentSlashDoubleAttackSound();
    }

    /// <summary>
    /// 创建月牙剑光特效
    /// </summary> 
    public void CreateCrescentSlashSwordLightEffect(int attackIndex)
    {
        //判断
        string loadPath = string.Empty; //路径
        // Frame settings default to zero and the shake strength to negative infinity. They are
        // only used when attackIndex is 1 or 2, because any other index leaves loadPath empty and
        // the method returns.
        int openColliderFrame = 0; //开启碰撞器帧数
        int closedColliderFrame = 0; //关闭碰撞器帧数
        float cameraShakeTime = 0; //摄像机震动时间
        Vector3 cameraShakeStrength = Vector3.negativeInfinity; //摄像机震动强度
        switch (attackIndex)
        {
            // Indexes 1 and 2 differ only in the A or B prefab. Both open the collider at frame 0,
            // close it at frame 8 and shake the camera for 0.15 s at strength 5.
            case 1:
                loadPath = loadResourcesPrefabsPath + "Effect_SwordCrescentSlash_SwordLightA"; //路径
                openColliderFrame = 0;
                closedColliderFrame = 8;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5;
                break;
            case 2:
                loadPath = loadResourcesPrefabsPath + "Effect_SwordCrescentSlash_SwordLightB"; //路径
                openColliderFrame = 0;
                closedColliderFrame = 8;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5;
                break;
            default:
                break;
        }

        if (string.IsNullOrEmpty(loadPath))
            return;

        // The facing suffix is appended after the empty-path check, giving for example
        // ..._SwordLightA_Right when BodyDirection.right.x is positive.
        loadPath += BodyDirection.right.x > 0 ? "_Right" : "_Left";
        ToolExpand.CreateEffect(loadPath, this, Vector3.negativeInfinity, Quaternion.identity, delegate (EffectController effectController)
        {
            AddBeHurtHideEffect(effectController); //被受击隐藏特效
            effectController.transform.SetParent(transform); //改变父物体
            // Parented to the boss but placed at its 2D position, so its Z is zero.
            effectController.transform.position = (Vector2)transform.position; //改变位置

            // 25-based damage; an additional percentage of 0.4 gives 25 + 25 * 0.4 = 35.
            effectController.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage); //设置特效伤害

            EffectController ec = effectController;
            // Frame numbers are dictionary keys, so the open and close frames must differ or the
            // initializer throws on a duplicate key; here they are 0 and 8. The opening call also
            // passes the vector (15,0,0) and the shake values.
            ec.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                {
                    openColliderFrame, delegate(){effectController.OpenClosedCollider(true,true,new Vector3(15,0,0),cameraShakeTime,cameraShakeStrength);}
                },
                {
                    closedColliderFrame, delegate()
                    {
                        effectController.OpenClosedCollider(false);
                    }
                },
            });
        });
    }

    /// <summary>
    /// 创建月半-剑术斩
    /// </summary> 
    public void CreateCrescentSlashEffect()
    {
        //创建特效 - 月光斩
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_SwordCrescentSlash", this, (Vector2)transform.position, BodyDirection.rotation, delegate (EffectController effectController)
        {
            // A moving projectile, not an attached hitbox. It lives 1.5 seconds, deals 40-based
            // damage (52 at a percentage of 0.3), is pushed 50 along its right axis and opens its
            // collider immediately.
            effectController.SetAllowExistTime(1.5f);
            effectController.SetHurtValue(40 + (AtMapIndex - 1) * 40 * CharacterData.AdditionalAttackPowerPercentage);
            effectController.AddForce(50 * effectController.transform.right);
            effectController.OpenClosedCollider(true);

            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "SwordCrescentSlash_CrescentSlash",
            (AudioSource audioSource) =>
            {
                // The flight sound loops on the projectile's own object.
                audioSource.loop = true;
                audioSource.Play();
            });
        }, false, false);
    }
    #endregion

    #region 剑术攻击_Old 暂时废案
    private void SwordNormalAttackMethod_Old()
    {
        Debug.Log("剑术普通攻击_Old");

        CharacterAnimator.CrossFadeInFixedTime("Base Layer.SwordNormalAttack_Old", 0.25f);
    }
    #endregion

    #region 从天而降斩 hotfix11.21更改
    /// <summary>
    /// 从天而降斩
    /// </summary>
    private void LandingSlashAttackMethod()
    {
        Debug.Log("落地斩击");

        ChangeWeaponToSword();
        // Set to 0 here as in ChooseAttack, because this method is also reached from
        // SwordForwardSlashEnd, which bypasses ChooseAttack.
        noForceDirection = 0;

        //隐藏身体
        ShowHideBody(false);

        //跳的准备-特效
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_LandingSlashJumpStart", this, transform.position, Quaternion.identity, (EffectController effectController) =>
        {
            // The jump-start sound plays on the boss. The repositioning happens at frame 5 of the
            // jump-start effect, while the body is still hidden.
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "Flash",
              (AudioSource audioSource) =>
              {
                  audioSource.Play();
              });
            EffectController ec = effectController;
            ec.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                {5, delegate()
                    {
                        // The landing side is a coin flip. A 5-unit ray from the target's body
                        // toward that side on SceneObjectLayer flips the side if it hits a Wall.
                        float direction = RandomProbability(50) ? 1 : -1; //方向
                        if (Physics.Raycast(new Ray(targetController.BodyDirection.position, Vector3.right * direction), out RaycastHit hit, 5, LayerMask.GetMask("SceneObjectLayer"))
                            && hit.transform.tag == "Wall") //撞墙则换方向
                            direction = -direction;
                        // Lands 1.5 to 2.5 units beside the target and 11 units above the stored
                        // ground hit. With the target at x 10, side +1 and a roll of 2, the boss
                        // reappears at x 12, ground y + 11, faces the target and starts
                        // LandingSlash.
                        float landingPointX = targetController.transform.position.x + direction * Random.Range(1.5f,2.5f);
                        Vector3 position = new Vector3(landingPointX, groundHitInfo.point.y + 11);
                        transform.position = position;
                        ShowHideBody(true);
                        FaceToTarget((Vector2)targetController.transform.position - (Vector2)transform.position, isAttacking, true);
                        CharacterAnimator.CrossFadeInFixedTime("Base Layer.LandingSlash", 0.25f);
                    }
                },
            });
        });
    }

    /// <summary>
    /// 创建剑术剑光
    /// </summary>   
    public void CreateLandingSlashSwordLightEffect()
    {
        // The sword light is parented to the sword with zero local offset and rotation, so it
        // follows the blade; nothing is created without a sword.
        if (!weapon_Sword)
            return;

        //创建特效
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_LandingSlashSwordLight", this, Vector3.negativeInfinity, Quaternion.identity, (EffectController effectController) =>
        {
            effectController.transform.SetParent(weapon_Sword.transform); //陈设地
            effectController.transform.localPosition = Vector3.zero; //位置
            effectController.transform.localRotation = Quaternion.identity; //角度
        });
    }

    /// <summary>
    /// 创建从天而降斩特效
    /// </summary>   
    public void CreateLandingSlashJumpDownEffect()
    {
        // The landing sound uses a separate sound object placed at the boss's position instead of
        // one attached to the boss.
        BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, transform.position, soundResourcesPrefabsPath + "SwordForwardStab_LandingSlashJumpDown", this,
            (AudioSource audioSource) =>
            {
                audioSource.Play();
            });

        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_LandingSlashJumpDown";
        // The impact is placed at the boss's x and the y stored in groundHitInfo; this method does
        // not probe the ground again.
        Vector3 createPos = new Vector3(transform.position.x, groundHitInfo.point.y);
        Quaternion quaternion = BodyDirection.rotation;
        ToolExpand.CreateEffect(effectPrefabPath, this, createPos, quaternion, (EffectController ec_LandingSlashJumpDown) => //创建特效
        {
            // 30-based damage. The collider opens at frame 6 together with a camera shake and
            // closes at frame 15, which also starts the thunder sequence.
            ec_LandingSlashJumpDown.SetHurtValue(30 + (AtMapIndex - 1) * 30 * CharacterData.AdditionalAttackPowerPercentage); //设置特效伤害
            EffectController ec = ec_LandingSlashJumpDown;
            ec.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                {6, delegate()
                    {
                        BaseSingleManage<CameraManage>.Instance.Shake(0.125f, new Vector3(10, 100)); //摄像机震动
                        ec_LandingSlashJumpDown.OpenClosedCollider(true); //开启碰撞器
                    }
                 },
                {15, delegate()
                    {
                        ec_LandingSlashJumpDown.OpenClosedCollider(false); //关闭碰撞器

                        // Four thunder rounds 0.15 s apart around the impact point, each offset
                        // 3.5 units further out. Round 0 strikes once at the centre, round 1 at
                        // -3.5 and +3.5, round 2 at -7 and +7, round 3 at -10.5 and +10.5, seven
                        // strikes if all rounds run.
                        int cycle_ThunderAttack = 4; //次数
                        int hadCreateCount = 0; //已创建的次数
                        float intervalTime_ThunderAttack = 0.15f; //间隔时间
                        // The centre is captured once, so later rounds stay at the impact spot
                        // even if the effect object moves or is pooled.
                        Vector3 initialPosition_ThunderAttack = ec_LandingSlashJumpDown.transform.position; //落雷附着物体GameObject的初始位置 

                        TimeExpand.StartCountdownTiming(this, this, "LandingSlashThunderAttack", intervalTime_ThunderAttack, cycle_ThunderAttack, delegate ()
                         {
                             int attackCount = hadCreateCount == 0 ? 1 : 2; //攻击数量
                             Vector3 distanceV3 = Vector3.right * 3.5f * hadCreateCount; //距离
                             for (int j = 0; j < attackCount; j++)
                             {
                                 // Negating before use alternates the side, so with two strikes
                                 // per round the left one comes first.
                                 distanceV3 = -distanceV3; //
                                 Vector3 createPosition = initialPosition_ThunderAttack + distanceV3;
                                 CreateThunderEffect(createPosition); //创建落雷特效
                             }

                             hadCreateCount++;
                         });
                    }
                },
            });
        });
    }
    #endregion

    #region 落雷技能攻击 hotfix11.21更改
    /// <summary>
    /// 落雷技能攻击
    /// </summary>
    private void ThunderSkillAttackMethod()
    {
        Debug.Log("落雷技能攻击");

        if (currentAttackMethodDate == null)
        {
            AttackEnd();
            return;
        }

        // Uses full 2D distance, not just x: at 5 units or more the thunder skill plays directly;
        // closer than that, the BackJump state plays instead.
        if (Vector3.Distance((Vector2)targetController.transform.position, (Vector2)transform.position) >= Mathf.Abs(currentAttackMethodDate.InsideDistance))
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.ThunderSkillAttack.ThunderSkillAttack", 0.25f);
        else
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.ThunderSkillAttack.BackJump", 0.25f);
    }

    /// <summary>
    /// 创建落雷技能特效
    /// </summary>  
    public void CreateThunderSkillAttackEffect()
    {
        // The start sound plays on the boss. Two effects follow: one on the casting hand and one
        // damaging effect on the body.
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "ThunderSkillAttack_Start",
         (AudioSource audioSource) =>
         {
             audioSource.Play();
         });

        //创建发射手部落雷特效
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_ThunderSkillAttackStart_Hand";
        ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, Quaternion.identity, delegate (EffectController effectController)
        {
            // The hand anchor is the child tagged WeaponTake_RightHand or WeaponTake_LeftHand
            // under the matching hand bone, picked by facing.
            Transform createPoint = BodyDirection.right.x > 0 ? ToolExpand.FindTransformByTag(CharacterAnimator.GetBoneTransform(HumanBodyBones.RightHand), "WeaponTake_RightHand") :
            ToolExpand.FindTransformByTag(CharacterAnimator.GetBoneTransform(HumanBodyBones.LeftHand), "WeaponTake_LeftHand");

            AddBeHurtHideEffect(effectController); //把被受击隐藏脚本加到特效上
            effectController.transform.SetParent(createPoint);
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.localRotation = Quaternion.identity; //调整身子
        });

        //创建特效
        effectPrefabPath = loadResourcesPrefabsPath + "Effect_ThunderSkillAttackStart";
        // Parented to the boss at its position with the body rotation. It deals 20-based damage
        // with the collider open from frame 60 to frame 70, after which the falling bolts begin.
        ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, BodyDirection.rotation, delegate (EffectController effectController)
        {
            AddBeHurtHideEffect(effectController); //把被受击隐藏脚本加到特效上
            effectController.transform.SetParent(transform);
            effectController.transform.position = transform.position;

            effectController.SetHurtValue(20 + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage); //设置特效伤害
            EffectController ec = effectController;
            ec.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                {
                    60,delegate ()            //开启落雷攻击
                        {
                            effectController.OpenClosedCollider(true);
                        }
                },

                {
                    70,delegate ()            //关闭落雷攻击
                        {
                            effectController.OpenClosedCollider(false);

                            //循环5-7次
                            int cycle = UnityEngine.Random.Range(5, 8);
                            //延迟循环时间
                            float delayTime = 0.35f;

                            // Five to seven bolts (Random.Range(5, 8) excludes 8), one every 0.35
                            // seconds under the countdown key ThunderSkillAttack. A bolt is
                            // skipped if the target is gone.
                            TimeExpand.StartCountdownTiming(this, this, "ThunderSkillAttack", delayTime, cycle, delegate ()//生成追踪落雷
                                 {
                                     if (!targetController)
                                         return;

                                     //距离
                                     TransformRangePosition cameraRange = BaseSingleManage<CameraManage>.Instance.CameraRangePosition;
                                     // Spawn x is 1 to 15 units either side of the target; if that
                                     // falls outside the camera's horizontal range, the offset is
                                     // mirrored to the other side. With the target at 20, an
                                     // offset of +8 and RangeRight 25, x = 28 is outside and
                                     // becomes 28 - 16 = 12.
                                     float offsetX = (RandomProbability(50) ? 1 : -1) * UnityEngine.Random.Range(1f, 15f);
                                     float cameraPosX = targetController.transform.position.x + offsetX;
                                     //避免超出在摄像机图
                                     if (cameraPosX < cameraRange.RangeLeft.x || cameraPosX > cameraRange.RangeRight.x)
                                         cameraPosX -= 2 * offsetX;

                                     float positionY = cameraRange.RangeTop.y + 2.5f;

                                     //角度
                                     Vector3 offsetPos = UnityEngine.Random.Range(-10f, 10f) * Vector3.right;
                                     // The aim point is up to 10 units either side of the target
                                     // and is mirrored the same way when it leaves the camera
                                     // range. The rotation is the ClampAngle of the spawn-to-aim
                                     // vector, applied about Z.
                                     Vector3 targetControllerPos = targetController.transform.position + offsetPos;
                                     //避免超出在摄像机图
                                     if (targetControllerPos.x < cameraRange.RangeLeft.x || targetControllerPos.x > cameraRange.RangeRight.x)
                                         targetControllerPos -= 2 * offsetPos;
                                     Vector3 spawnPosition = new Vector3(cameraPosX, positionY);
                                     Quaternion quaternion = Quaternion.AngleAxis(ToolExpand.ClampAngle(targetControllerPos - spawnPosition, Vector3.right, Vector3.forward), Vector3.forward);

                                     effectPrefabPath = loadResourcesPrefabsPath + "Effect_ThunderSkillAttack";
                                     ToolExpand.CreateEffect(effectPrefabPath, this, new Vector3(cameraPosX, positionY, 0), quaternion, (EffectController ec_trackThunderAttack) =>
                                     {
                                         BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_trackThunderAttack.gameObject, soundResourcesPrefabsPath + "ThunderSkillAttack_Thunder",
                                         (AudioSource audioSource) =>
                                         {
                                             audioSource.Play();
                                         });

                                         ec_trackThunderAttack.SetHurtValue(20 + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);
                                         ec_trackThunderAttack.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                                         {
                                             {12, delegate ()
                                                {
                                                    // At frame 12 the bolt is pushed 70 along its right
                                                    // axis, twice the push in CreateArcheryToAirArrow,
                                                    // and its collider opens.
                                                    ec_trackThunderAttack.AddForce(70 * ec_trackThunderAttack.transform.right);
                                                    ec_trackThunderAttack.OpenClosedCollider(true);
                                                }
                                             },
                                         });

                                         // Each bolt may exist 10 seconds and disappears on
                                         // trigger; touching Ground first stops it and closes its
                                         // collider.
                                         ec_trackThunderAttack.SetAllowExistTime(10);
                                         ec_trackThunderAttack.SetIsTriggerDisappear(true);

                                         ec_trackThunderAttack.AddOnTriggerEnterCallBack("Enter_Ground", delegate (Collider other) //首次攻击落地
                                         {
                                             if (other.transform.tag == "Ground")
                                             {
                                                 ec_trackThunderAttack.OpenClosedCollider(false); //关闭攻击碰撞器
                                                 ec_trackThunderAttack.rb.velocity = Vector3.zero; //速度值为0

                                                 //触地创建特效-落雷爆炸
                                                 effectPrefabPath = loadResourcesPrefabsPath + "Effect_ThunderSkillAttackExplosion";
                                                 // The explosion sits at the bolt's x on the top face
                                                 // of the ground collider. At explosion frame 8 the
                                                 // camera shakes and the stopped bolt is pooled.
                                                 Vector3 createPos = new Vector3(ec_trackThunderAttack.transform.position.x, other.bounds.max.y); //创建位置
                                                 ToolExpand.CreateEffect(effectPrefabPath, this, createPos, default, (EffectController ec_trackThunderExplosion) =>
                                                 {
                                                     ec_trackThunderExplosion.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                                                     {
                                                         {
                                                             8, delegate ()
                                                                {
                                                                    BaseSingleManage<CameraManage>.Instance.Shake(0.1f, new Vector3(10, 20)); //摄像机震动
                                                                    if (ec_trackThunderAttack != null)
                                                                        ec_trackThunderAttack.PushPool();
                                                                }
                                                         },
                                                     });

                                                     BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_trackThunderExplosion.gameObject, soundResourcesPrefabsPath + "ThunderSkillAttack_ThunderExplosion",
                                                     (AudioSource audioSource) =>
                                                     {
                                                         audioSource.Play();
                                                     });
                                                 }, false, false);
                                             }
                                         });
                                     }, false, false);
                                 });
                        }
                },
            });
        }, false, true);
    }
    #endregion

    #region 剑术-前冲斩击
    /// <summary>
    /// 剑术-前冲斩击
    /// </summary>
    private void SwordForwardSlashAttackMethod()
    {
        Debug.Log("剑前冲斩击");

        ChangeWeaponToSword();

        //判断前方没有墙没有则前冲斩击有则后跳前冲斩击
        if (Physics.Raycast(new Ray(BodyDirection.position, BodyDirection.right), out RaycastHit hit, 20, LayerMask.GetMask("SceneObjectLayer"))
            && hit.transform.CompareTag("Wall")) //撞墙
        {
            // A Wall within 20 units ahead on SceneObjectLayer selects the BackJump state of the
            // forward slash; otherwise the dash state starts directly.
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SwordForwardSlash.BackJump", 0.25f);
        }
        else
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SwordForwardSlash.SwordForwardSlash", 0.25f);
        }
    }

    /// <summary>
    /// 创建剑前冲斩击预警特效
    /// </summary>    
    public void CreateSwordForwardSlashAttackWarningEffect()
    {
        // Warning marker at the boss's 2D position with the body rotation; it carries no damage or
        // callbacks.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_SwordForwardSlash_AttackWarning", this, (Vector2)transform.position, BodyDirection.rotation);
    }

    /// <summary>
    /// 创建剑前冲斩击施展闪光特效
    /// </summary>
    public void CreateSwordForwardSlashSwordFlashingEffect()
    {
        //创建特效 - 施展闪光
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_SwordForwardSlash_SwordFlashing" + (BodyDirection.right.x > 0 ? "_Right" : "_Left"), this, (Vector2)transform.position, BodyDirection.rotation, (EffectController effectController) =>
        {
            AddBeHurtHideEffect(effectController); //被受击隐藏特效          
        });

        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "SwordForwardSlash",
             (AudioSource audioSource) =>
             {
                 audioSource.Play();
             });
    }

    /// <summary>
    /// 创建剑前冲斩击特效
    /// </summary>
    public void CreateSwordForwardSlashEffect()
    {
        //创建特效 - 剑前冲斩击      
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_SwordForwardSlash" + (BodyDirection.right.x > 0 ? "_Right" : "_Left"), this, Vector3.negativeInfinity, Quaternion.identity, (EffectController effectController) =>
        {
            // The slash stays attached to the boss until frame 1, when the dash happens;
            // SetAllowExistTime(-1) is applied before parenting.
            AddBeHurtHideEffect(effectController); //被受击隐藏特效
            effectController.SetAllowExistTime(-1);
            effectController.transform.SetParent(transform); //改变父物体
            effectController.transform.localPosition = Vector3.zero; //改变位置
            EffectController ec = effectController;
            ec.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                {
                    1, delegate()
                    {
                        // The dash destination starts at the camera range edge in the facing
                        // direction.
                        float forwardSlashTargetPosX = BodyDirection.right.x > 0 ?
                        BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeRight.x : BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeLeft.x;

                        if (Physics.Raycast(new Ray(BodyDirection.position, BodyDirection.right), out RaycastHit hit, 500, LayerMask.GetMask("SceneObjectLayer"))
                            && hit.transform.tag == "Wall") //撞墙
                        {
                            // A Wall hit within 500 units ahead pulls the destination in to the
                            // nearer of the edge and the wall: Min when facing right, Max when
                            // facing left.
                            forwardSlashTargetPosX = BodyDirection.right.x > 0 ? Mathf.Min(forwardSlashTargetPosX, hit.point.x) : Mathf.Max(forwardSlashTargetPosX, hit.point.x);
                        }

                        // Stepping back by BodyDirection.right.x keeps the boss off the wall.
                        // Facing right with a wall at x 25 and the camera edge at 30, the boss
                        // lands at 25 - 1 = 24 when right.x is 1.
                        forwardSlashTargetPosX -= BodyDirection.right.x; //减去敌人右角度值才能突进到墙面

                        Vector3 orPos = transform.position;
                        Vector3 targetPos = new Vector3(forwardSlashTargetPosX, transform.position.y, transform.position.z);
                        // The boss is moved instantly, not by physics. The effect is unparented
                        // and placed at the destination so it stays there.
                        transform.position = targetPos;

                        effectController.transform.SetParent(null);//取消父物体
                        effectController.transform.position = targetPos; //改变位置                      

                        // Damage comes from a linecast over the dashed path on the Player layer;
                        // the effect's collider is never opened in this method. A Player-tagged
                        // hit whose PlayerController is not IsNotBeHurt takes 40-based damage
                        // through Hurt. The early return leaves only this frame callback.
                        if (Physics.Linecast((Vector2)orPos, (Vector2)targetPos, out RaycastHit hit2, LayerMask.GetMask("Player")))
                        {
                            if (hit2.transform)
                            {
                                if (hit2.transform.CompareTag("Player"))
                                {
                                    PlayerController playerController = hit2.transform.GetComponent<PlayerController>();
                                    if (playerController == null || playerController.IsNotBeHurt)
                                        return;

                                    effectController.SetHurtValue(40 + (AtMapIndex - 1) * 40 * CharacterData.AdditionalAttackPowerPercentage); //设置特效伤害
                                    effectController.Hurt(playerController);
                                }
                            }
                        }
                    }
                },
            });
        }, false, true);
    }

    /// <summary>
    /// 剑-前冲斩击创建结束
    /// </summary>
    public void SwordForwardSlashEnd()
    {
        // Ends the dash by chaining straight into the landing slash, so a vanish-and-drop follows
        // the forward slash without another ChooseAttack.
        LandingSlashAttackMethod();
    }
    #endregion

    #region 斜射分裂追踪箭 hotfix11.21更改
    /// <summary>
    /// 斜向分裂追踪箭
    /// </summary>
    private void ArcheryObliqueSplitTrackingAttackMethod()
    {
        Debug.Log("斜射分裂追踪箭");

        // Same setup as the straight shot: the bow is shown, the animator rebound and Direction
        // set, and the oblique _Back state plays when the target is within |InsideDistance|
        // horizontally.
        ChangeWeaponToBow();
        //拉弓
        CharacterAnimator.Rebind();
        CharacterAnimator.SetFloat("Direction", Mathf.RoundToInt(BodyDirection.right.x));
        if (Mathf.Abs(transform.position.x - targetController.transform.position.x) <= Mathf.Abs(currentAttackMethodDate.InsideDistance))
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.ArcheryOblique.ArcheryOblique_Back", 0.25f);
        else
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.ArcheryOblique.ArcheryOblique", 0.25f);
    }

    /// <summary>
    /// 创建斜射箭
    /// </summary>
    public void CreateArcheryObliqueArrowEffect()
    {
        if (!createArrowPoint)
            return;

        CreateArcheryLaunchEffect();

        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_ArcheryHorizontalArrow", this,
            (Vector2)createArrowPoint.position, BodyDirection.rotation * Quaternion.AngleAxis(10, Vector3.forward), (EffectController effectController) =>
            {
                // Same prefab as the straight arrow but tilted 10 degrees about Z, with gravity on
                // and a weaker push of 35, so it arcs.
                effectController.rb.useGravity = true;
                effectController.SetIsTriggerDisappear(true);
                effectController.AddForce(35 * effectController.transform.right);
                effectController.SetHurtValue(20 + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);
                effectController.OpenClosedCollider(true);

                //动态设置角度
                effectController.SetUpdateCallBack(delegate ()
                {
                    // Each update the arrow is rotated to the angle of its velocity from
                    // Vector3.right, so it points along the arc.
                    float angle = ToolExpand.ClampAngle(effectController.rb.velocity, Vector3.right, Vector3.forward);
                    effectController.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                });

                effectController.AddOnTriggerEnterCallBack("Enter_Ground", delegate (Collider other)
                {
                    if (other.CompareTag("Ground"))
                    {
                        BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, effectController.transform.position, soundResourcesPrefabsPath + "ArcheryObliqueArrow", this,
                            (AudioSource audioSource) =>
                            {
                                audioSource.Play();
                            });

                        // On Ground the arrow plays an impact sound at its position, and it splits
                        // only if its x lies strictly inside the camera's limit range; either way
                        // it is then pooled.
                        if (effectController.transform.position.x < BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeRight.x &&
                        effectController.transform.position.x > BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeLeft.x)
                        {
                            Vector3 createPosition = (Vector2)effectController.transform.position;
                            int sum = 5; //创建的总数量
                            for (int j = 0; j < sum; j++)
                            {
                                // Five split arrows at 30, 60, 90, 120 and 150 degrees about Z.
                                // These are world angles, not relative to the boss's facing.
                                Quaternion quaternion = Quaternion.AngleAxis((j + 1) * 30, Vector3.forward);
                                CreateSplitTrackingArrowEffect(createPosition, quaternion);
                            }
                        }

                        //箭结束
                        effectController.PushPool();
                    }
                });
            });
    }

    /// <summary>
    /// 创建分裂追踪箭特效
    /// </summary> 
    private void CreateSplitTrackingArrowEffect(Vector3 createPosition, Quaternion createQuaternion)
    {
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_ArcheryHorizontalArrow", this, createPosition, createQuaternion, delegate (EffectController effectController)
        {
            // Split arrows fly without gravity, pushed 25 along their own right axis, with
            // 20-based damage and the collider open from the start.
            effectController.rb.useGravity = false;
            effectController.SetIsTriggerDisappear(true);
            effectController.SetHurtValue(20 + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);
            effectController.OpenClosedCollider(true);
            effectController.AddForce(25 * effectController.transform.right);

            EffectController ec = effectController;
            // At frame 35 an arrow outside the limit range is pooled; the rest stop and spin 30
            // degrees per update. At frame 45 the spinning stops and the arrow is turned toward
            // the target's body and pushed 25 again.
            ec.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                {35,delegate ()
                    {
                        //超出摄像机攻击范围则回收
                        if (effectController.transform.position.x > BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeRight.x ||
                        effectController.transform.position.x < BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeLeft.x)
                        {
                            effectController.PushPool();
                            return;
                        }

                        effectController.rb.velocity = Vector3.zero; //速度值为0

                        //动态设置角度
                        effectController.SetUpdateCallBack(delegate ()
                        {
                            effectController.transform.Rotate(Vector3.forward, 30);
                        });
                    }},
                {45, delegate()
                    {
                        //动态设置角度
                        effectController.SetUpdateCallBack(null);
                        // If the target is gone at frame 45 the arrow stays stopped; ground
                        // contact still pools it.
                        if (!targetController)
                            return;
                        float angle = ToolExpand.ClampAngle(((Vector2)targetController.BodyDirection.position-(Vector2)effectController.transform.position).normalized, Vector3.right, Vector3.forward);
                        effectController.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                        effectController.AddForce(25 * effectController.transform.right);
                    } },
            });

            effectController.AddOnTriggerEnterCallBack("Enter_Ground", delegate (Collider other)
            {
                if (other.CompareTag("Ground"))
                {
                    effectController.PushPool();
                }
            });
        });
    }
    #endregion

    #region 分裂护盾
    /// <summary>
    /// 分裂护盾
    /// </summary>
    private void SplitShieldAttackMethod()
    {
        Debug.Log("分裂护盾");

        // All weapons are hidden for this attack; the projectiles come from
        // CreateSplitShieldEffect.
        HideAllWeapon();
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.SplitShield", 0.25f);
    }

    /// <summary>
    /// 创建分裂护盾特效
    /// </summary>
    public void CreateSplitShieldEffect()
    {
        // Two crescent projectiles from the crescent-slash prefab, turned 0 and 180 degrees about
        // Y so their right axes point opposite ways along X. Each is pushed 50 along its right
        // axis, and no damage value is set here.
        int sumParticle = 2;
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_SwordCrescentSlash";
        for (int i = 0; i < sumParticle; i++)
        {
            Quaternion quaternion = Quaternion.AngleAxis(i * 180, Vector3.up);
            ToolExpand.CreateEffect(effectPrefabPath, this, (Vector2)transform.position, quaternion, (EffectController effectController) =>
            {
                effectController.OpenClosedCollider(true);
                effectController.AddForce(50 * effectController.transform.right);
            }, false, false);
        }
    }
    #endregion

    #region 剑术攻击
    /// <summary>
    /// 剑术普通攻击
    /// </summary>
    private void SwordAttackMethod()
    {
        ChangeWeaponToSword();

        // Animation odds are 50% combo, then 50% of the remainder each for the normal attack and
        // the forward stab, so 50%, 25% and 25%.
        string swordAttackAnimation = RandomProbability(50) ? "Base Layer.SwordCombosAttack" : RandomProbability(50) ? "Base Layer.SwordNormalAttack" : "Base Layer.SwordForwardStab";
        // Beyond CloseAttackDistance horizontally the boss first closes in, half the time by
        // walking and otherwise by teleporting; within range it swings at once.
        if (Mathf.Abs(transform.position.x - targetController.transform.position.x) > CloseAttackDistance)
        {
            float attackDistanceX = 3.5f; //偏移值
            if (RandomProbability(50))
            {
                // Walking runs under the countdown key MoveToSwordAttack with zero interval. Each
                // tick faces the target and moves unless already within 3.5 units, and the
                // condition lambda applies the same 3.5-unit test. The second lambda then zeroes
                // horizontal velocity and starts the chosen animation.
                TimeExpand.StartCountdownTiming(this, this, "MoveToSwordAttack", 0, -1, () =>
                {
                    if (Mathf.Abs(transform.position.x - targetController.transform.position.x) <= attackDistanceX)
                        return;

                    FaceToTarget((Vector2)targetController.transform.position - (Vector2)transform.position, isAttacking, true);
                    MoveToBodyDirection();
                }, () =>
                {
                    rb.velocity = new Vector3(0, rb.velocity.y);
                    CharacterAnimator.CrossFadeInFixedTime(swordAttackAnimation, 0.25f);
                }, null, () =>
                {
                    return Mathf.Abs(transform.position.x - targetController.transform.position.x) <= attackDistanceX;
                }, null);
            }
            else
            {
                // The teleport target is 3.5 units in front of or behind the target, by coin flip
                // relative to the target's facing, and the side flips if that lands within 3.5
                // units of a camera edge. A target at 20 facing right with +3.5 gives 23.5; with
                // RangeRight 25 this exceeds 21.5, so it becomes 16.5.
                float targetX = (RandomProbability(50) ? 1 : -1) * attackDistanceX * targetController.BodyDirection.right.x;
                if (targetController.transform.position.x + targetX > BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeRight.x - attackDistanceX ||
                    targetController.transform.position.x + targetX < BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeLeft.x + attackDistanceX)
                    targetX = -targetX;

                Vector3 position = new Vector3(targetController.transform.position.x + targetX, transform.position.y);
                // The animation starts in the teleport callback, after the boss reappears and
                // turns to the target.
                Teleport(position, () =>
                {
                    FaceToTarget((Vector2)targetController.transform.position - (Vector2)transform.position, isAttacking, true);
                    CharacterAnimator.CrossFadeInFixedTime(swordAttackAnimation, 0.25f);
                });
            }
        }
        else
        {
            CharacterAnimator.CrossFadeInFixedTime(swordAttackAnimation, 0.25f);
        }

        Debug.Log("剑术攻击:" + swordAttackAnimation);
    }

    /// <summary>
    /// 创建剑术-剑倒施展攻击音效
    /// </summary>
    public void CreateSwordCombosAttackSound()
    {
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "SwordCombosAttack",
           (AudioSource audioSource) =>
           {
               audioSource.Play();
           });
    }
    #endregion

    #region 剑术连击 hotfix11.22编写
    /// <summary>
    /// 剑术连击
    /// </summary>
    private void SwordCombosAttackMethod()
    {
        Debug.Log("剑术连击");

        ChangeWeaponToSword();

        // Same approach as SwordAttackMethod, except that out of range it always teleports, with a
        // 5-unit offset, and it plays only the combo state.
        if (Mathf.Abs(transform.position.x - targetController.transform.position.x) > CloseAttackDistance)
        {
            float attackDistanceX = 5; //偏移值
            float targetX = (RandomProbability(50) ? 1 : -1) * attackDistanceX * targetController.BodyDirection.right.x;
            if (targetController.transform.position.x + targetX > BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeRight.x - attackDistanceX ||
                targetController.transform.position.x + targetX < BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeLeft.x + attackDistanceX)
                targetX = -targetX;

            Vector3 position = new Vector3(targetController.transform.position.x + targetX, transform.position.y);
            Teleport(position,
                    () =>
                    {
                        FaceToTarget((Vector2)targetController.transform.position - (Vector2)transform.position, isAttacking, true);
                        CharacterAnimator.CrossFadeInFixedTime("Base Layer.SwordCombosAttack", 0.25f);
                    });
        }
        else
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SwordCombosAttack", 0.25f);
        }
    }

    /// <summary>
    /// 创建剑术攻击-跳
    /// </summary>
    public void CreateSwordCombosAttackJumpEffect()
    {
    }

    /// <summary>
    /// 创建剑术攻击
    /// </summary> 
    public void CreateSwordCombosAttackEffect(int attackIndex)
    {
        //判断
        string loadPath = string.Empty; //路径
        // Indexes 1 to 3 choose the A, B or C prefab and its timing: collider open and close at
        // frames 3/10, 2/10 and 2/15, camera shake of 0.1, 0.125 and 0.15 s at strength 3.5, 4 and
        // 5, each with force vector (10,0,0). Other indexes leave loadPath empty and return.
        int colliderStartFrame = 0; //开始碰撞器帧
        int colliderEndFrame = 0; //结束碰撞器帧
        Vector3 attackForce = Vector3.zero; //攻击力
        float cameraShakeTime = 0; //摄像机震动时间
        Vector3 cameraShakeStrength = Vector3.negativeInfinity; //摄像机振幅强度
        switch (attackIndex)
        {
            case 1:
                loadPath = BodyDirection.right.x > 0 ? "Effect_SwordCombosAttackA" : "Effect_SwordCombosAttackA"; //路径
                colliderStartFrame = 3;
                colliderEndFrame = 10;
                attackForce = new Vector3(10, 0, 0);
                cameraShakeTime = 0.1f;
                cameraShakeStrength = Vector2.one * 3.5f;
                break;
            case 2:
                loadPath = BodyDirection.right.x > 0 ? "Effect_SwordCombosAttackB" : "Effect_SwordCombosAttackB"; //路径
                colliderStartFrame = 2;
                colliderEndFrame = 10;
                attackForce = new Vector3(10, 0, 0);
                cameraShakeTime = 0.125f;
                cameraShakeStrength = Vector2.one * 4;
                break;
            case 3:
                loadPath = BodyDirection.right.x > 0 ? "Effect_SwordCombosAttackC" : "Effect_SwordCombosAttackC"; //路径
                colliderStartFrame = 2;
                colliderEndFrame = 15;
                attackForce = new Vector3(10, 0, 0);
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector2.one * 5;
                break;
            default:
                break;
        }

        if (string.IsNullOrEmpty(loadPath))
            return;

        // The relative name is prefixed, then given the facing suffix, for example
        // loadResourcesPrefabsPath + Effect_SwordCombosAttackC_Left when facing left.
        loadPath = loadResourcesPrefabsPath + loadPath;//路径

        loadPath = loadPath + (BodyDirection.right.x > 0 ? "_Right" : "_Left");
        ToolExpand.CreateEffect(loadPath, this, transform.position, Quaternion.identity, delegate (EffectController effectController)
        {
            AddBeHurtHideEffect(effectController); //被受击隐藏特效
            effectController.transform.SetParent(transform); //改变父物体
            effectController.transform.position = (Vector2)transform.position; //改变位置

            // 25-based damage, the same for all three hits.
            effectController.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage); //设置特效伤害

            EffectController ec = effectController;
            // As with the crescent light, the open and close frames are dictionary keys and must
            // differ.
            ec.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                {colliderStartFrame,delegate()
                    {
                        effectController.OpenClosedCollider(true,true,attackForce,cameraShakeTime,cameraShakeStrength);
                    }
                },
                {colliderEndFrame,delegate()
                    {
                        effectController.OpenClosedCollider(false);
                    }
                },
            });
        });
    }
    #endregion

    #region 剑术普通攻击
    /// <summary>
    /// 剑术普通攻击
    /// </summary>
    private void SwordNormalAttackMethod()
    {
        Debug.Log("剑术普通攻击");

        ChangeWeaponToSword();

        // Out of CloseAttackDistance the boss teleports 5 units beside the target, with the side
        // flipped near a camera edge, and then plays SwordNormalAttack; otherwise it plays at
        // once.
        if (Mathf.Abs(transform.position.x - targetController.transform.position.x) > CloseAttackDistance)
        {
            float attackDistanceX = 5; //偏移值
            float targetX = (RandomProbability(50) ? 1 : -1) * attackDistanceX * targetController.BodyDirection.right.x;
            if (targetController.transform.position.x + targetX > BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeRight.x - attackDistanceX ||
                targetController.transform.position.x + targetX < BaseSingleManage<CameraManage>.Instance.CameraRangePosition.RangeLeft.x + attackDistanceX)
                targetX = -targetX;

            Vector3 position = new Vector3(targetController.transform.position.x + targetX, transform.position.y);
            Teleport(position,
                    () =>
                    {
                        FaceToTarget((Vector2)targetController.transform.position - (Vector2)transform.position, isAttacking, true);
                        CharacterAnimator.CrossFadeInFixedTime("Base Layer.SwordNormalAttack", 0.25f);
                    });
        }
        else
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SwordNormalAttack", 0.25f);
        }
    }

    /// <summary>
    /// 创建剑术-普通攻击
    /// </summary> 
    public void CreateSwordNormalAttackEffect()
    {
        // Attached slash hitbox with 25-based damage. The collider is open from frame 0 to 7 with
        // force (10,0) and a 0.15 s shake at strength 5, and the sound plays on the effect object.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_SwordNormalAttack" + (BodyDirection.right.x > 0 ? "_Right" : "_Left"), this,
            transform.position, Quaternion.identity, delegate (EffectController effectController)
            {
                AddBeHurtHideEffect(effectController); //被受击隐藏特效
                effectController.transform.SetParent(transform); //改变父物体
                effectController.transform.position = (Vector2)transform.position; //改变位置
                effectController.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage); //设置特效伤害
                EffectController ec = effectController;
                ec.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                {
                    {0,delegate()
                        {
                            effectController.OpenClosedCollider(true,true,new Vector3(10,0),0.15f,Vector2.one * 5);
                        }
                    },
                    {7,delegate()
                        {
                            effectController.OpenClosedCollider(false);
                        }
                    },
                });

                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "SwordNormalAttack",
                 (AudioSource audioSource) =>
                 {
                     audioSource.Play();
                 });
            });
    }

    /// <summary>
    /// 传送
    /// </summary>
    /// <param name="teleportPosition"></param>
    /// <param name="callBack"></param>
    public override void Teleport(Vector3 teleportPosition, UnityAction callBack = null)
    {
        // Teleport runs in two halves driven by the Flash effect. The departure flash goes at the
        // ground below the current position when GetGround succeeds, else at the boss's own
        // height, and the body is hidden as it starts.
        Vector3 createPosition = transform.position;
        if (GetGround(out groundHitInfo))
        {
            createPosition.y = groundHitInfo.point.y; //创建位置的Y按地面高度            
        }

        //传送开始特效
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_Flash";
        ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, Quaternion.identity, (EffectController ec_TeleportStart) =>
        {
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "Flash",
            (AudioSource audioSource) =>
            {
                audioSource.Play();
            });

            ShowHideBody(false);
            EffectController ec = ec_TeleportStart;
            ec.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                {8, delegate()
                    {
                        // At departure-flash frame 8 the boss is moved, groundHitInfo is refreshed
                        // at the new spot, and an arrival flash is made there with the same
                        // prefab.
                        transform.position = teleportPosition;

                        Vector3 createPos = transform.position;
                        if (GetGround(out groundHitInfo))
                        {
                            createPos.y = groundHitInfo.point.y; //创建位置的Y按地面高度            
                        }

                        //传送结束特效
                        ToolExpand.CreateEffect(effectPrefabPath, this, createPos, Quaternion.identity,  (EffectController ec_TeleportEnd) =>
                        {
                            ec_TeleportEnd.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                            {
                                { 8, delegate()
                                    {
                                        // At arrival-flash frame 8 the body is shown again and
                                        // callBack runs, so callers' animations start only after
                                        // the boss is visible.
                                        ShowHideBody(true);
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
    #endregion

    #region 剑术雷击
    /// <summary>
    /// 剑术雷击
    /// </summary>
    private void SwordThunderAttackMethod()
    {
        Debug.Log("剑术雷击");

        ChangeWeaponToSword();

        CharacterAnimator.CrossFadeInFixedTime("Base Layer.SwordThunderAttack", 0.25f);
    }

    /// <summary>
    /// 创建剑术雷击
    /// </summary>
    public void CreateSwordThunderAttackEffect()
    {
        //剑特效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "SwordThunderAttack",
          (AudioSource audioSource) =>
          {
              audioSource.Play();
          });

        // The sword effect is attached to the boss at its origin. The damaging strikes come later,
        // from CreateThunderEffect.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_SwordThunderAttack" + (BodyDirection.right.x > 0 ? "_Right" : "_Left"), this, transform.position, Quaternion.identity, (EffectController effectController) =>
        {
            AddBeHurtHideEffect(effectController); //被受击隐藏特效
            effectController.transform.SetParent(transform); //改变父物体
            effectController.transform.localPosition = Vector3.zero; //改变位置
        });

        // Waves of paired strikes. After a 2.5 s delay an outer countdown (count 2) starts an
        // inner one that fires 3 times, 0.5 s apart; each firing adds 6 to distance and strikes at
        // plus and minus that distance from the boss. The first wave hits 7, 13 and 19; its end
        // callback sets startDistance to 1 + 3 = 4, so a following wave hits 10, 16 and 22.
        int cycle_SwordThunderAttack = 3; //次数
        int createCount = 2; ////创建次数
        float intervalTime_SwordThunderAttack = 0.5f; //间隔时间
        float delayTime = 2.5f; //延迟时间

        float startDistance = 1; //开始距离位置距离
        float intervalDistance = 6; //间隔距离位置距离
        float distance = startDistance; //距离

        TimeExpand.StartCountdownTiming(this, this, "CreateSwordThunderAttackEffect", delayTime, 2, () =>
        {
            TimeExpand.StartCountdownTiming(this, this, "SwordThunderAttack", intervalTime_SwordThunderAttack, cycle_SwordThunderAttack,
            delegate ()
            {
                // The centre is re-read from the boss's current position on each firing; y drops
                // to the stored ground hit only when groundHitInfo has a transform.
                Vector3 position = (Vector2)transform.position;
                if (groundHitInfo.transform)
                    position.y = groundHitInfo.point.y;

                distance += intervalDistance;
                for (int j = 0; j < createCount; j++)
                {
                    // j % 2 alternates the sign, so with createCount 2 one strike lands on each
                    // side.
                    CreateThunderEffect(position + Vector3.right * (j % 2 == 0 ? 1 : -1) * distance);
                }
            }, () =>
            {
                startDistance += intervalDistance / 2f;
                distance = startDistance;
            }, null, null, null, intervalTime_SwordThunderAttack);
        }, null, null, null, null, delayTime);
    }
    #endregion

    #region 剑术气元斩空中散射飞镖
    /// <summary>
    /// 剑术气元斩空中扔飞镖
    /// </summary>
    private void SwordAttackAirThrowDartsAttackMethod()
    {
        Debug.Log("剑术气元斩空中扔飞镖");

        HideAllWeapon();

        CharacterAnimator.CrossFadeInFixedTime("Base Layer.SwordAttackAirThrowDarts", 0.25f);
    }

    /// <summary>
    /// 创建剑术气元斩开始斩击音效   
    /// </summary>
    public void CreateSwordAttackAirThrowDartsSwordAttackStartSound()
    {
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "SwordAttackAirThrowDarts_SwordAttackStart",
           (AudioSource audioSource) =>
           {
               audioSource.Play();
           });
    }

    /// <summary>
    /// 创建剑术气元斩开始斩击特效
    /// </summary>
    public void CreateSwordAttackAirThrowDartsSwordAttackStartEffect()
    {
        //创建特效
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_SwordAttackAirThrowDarts_SwordAttackStart", this, transform.position, BodyDirection.rotation, (EffectController ec_SwordAttackStart) =>
        {
            AddBeHurtHideEffect(ec_SwordAttackStart); //被受击隐藏特效
            ec_SwordAttackStart.transform.SetParent(transform); //改变父物体
            ec_SwordAttackStart.transform.localPosition = Vector3.zero; //改变位置
        });
    }

    /// <summary>
    /// 创建剑术气元斩斩击特效
    /// </summary>
    public void CreateSwordAttackAirThrowDartsSwordAttackEffect()
    {
        //创建特效
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_SwordAttackAirThrowDarts_SwordAttack", this, (Vector2)BodyDirection.position, BodyDirection.rotation, (EffectController effectController) =>
        {
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "SwordAttackAirThrowDarts_SwordAttack",
            (AudioSource audioSource) =>
            {
                audioSource.loop = true;
                audioSource.Play();
            });

            // 30-based damage wave, pushed 25 along its right axis with the collider open from the
            // start.
            effectController.SetHurtValue(30 + (AtMapIndex - 1) * 30 * CharacterData.AdditionalAttackPowerPercentage); //设置特效伤害
            effectController.OpenClosedCollider(true);
            effectController.AddForce(effectController.transform.right * 25);
            bool isBack = false;

            effectController.AddOnTriggerEnterCallBack("Enter_Wall", delegate (Collider other)
            {
                if (other.transform.CompareTag("Wall"))
                {
                    // On meeting a Wall whose right axis opposes the wave's (negative dot
                    // product), the horizontal velocity is reversed and the vertical velocity
                    // zeroed; isBack allows this bounce only once.
                    float player_Wall_Angle = Vector3.Dot(effectController.transform.right, other.transform.right);
                    if (!isBack && player_Wall_Angle < 0)
                    {
                        effectController.rb.velocity = new Vector3(-effectController.rb.velocity.x, 0);
                        isBack = true;
                    }
                }
            });
        });
    }

    /// <summary>
    /// 创建剑术气元斩移动音效
    /// </summary>
    public void CreateSwordAttackAirThrowDartsMoveSound()
    {
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "SwordAttackAirThrowDarts_Move",
          (AudioSource audioSource) =>
          {
              audioSource.Play();
          });
    }

    /// <summary>
    /// 飞镖上升
    /// </summary>
    public void SwordAttackAirThrowDartsMove()
    {
        // Lifts the boss 12.5 units in steps of 2.5 per tick, with gravity off and vertical
        // velocity zeroed. The condition ends the lift once 12.5 is reached (five steps), and the
        // end lambda snaps the position to exactly 12.5 above the start.
        float distance = 12.5f; //最大高度
        Vector3 originalPosition = transform.position;

        TimeExpand.StartCountdownTiming(this, this, "SwordAttackAirThrowDartsMove", 0, -1, () =>
        {
            rb.useGravity = false;
            rb.velocity = new Vector3(rb.velocity.x, 0);
            transform.position += Vector3.up * 2.5f;
        }, () =>
        {
            transform.position = originalPosition + Vector3.up * distance;
        }, null, () =>
        {
            return Vector3.Distance(originalPosition, transform.position) >= distance;
        }, null);
    }

    /// <summary>
    /// 创建剑术气元斩散射飞 
    /// </summary>
    public void CreateSwordAttackAirThrowDartsThrowDartsEffect(int attackIndex)
    {
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "SwordAttackAirThrowDarts_ThrowDarts",
         (AudioSource audioSource) =>
         {
             audioSource.Play();
         });

        // Fan of six darts; 160 / 6 is integer division, giving 26 degrees between darts.
        // startAngle is 10 plus half a step per attackIndex, so index 1 gives 23 and the darts
        // point at -23, -49, -75, -101, -127 and -153 degrees about Z; index 2 shifts the fan by
        // another 13.
        int totalAngle = 160; //扇形飞刀总角度
        int sumDarts = 6; //飞刀总数量
        float intervalAngle = totalAngle / sumDarts;
        float startAngle = 10; //初始角度
        startAngle += attackIndex * (intervalAngle / 2);
        Vector3 createPosition = (Vector2)BodyDirection.position;

        for (int i = 0; i < sumDarts; i++)
        {
            Quaternion quaternion = Quaternion.AngleAxis(-(startAngle + i * intervalAngle), Vector3.forward);
            CreateDartsEffect(createPosition, quaternion);
        }

    }
    #endregion

    #region 剑术前刺
    /// <summary>
    /// 剑术-前刺
    /// </summary>
    private void SwordForwardStabAttackMethod()
    {
        Debug.Log("剑术前刺");

        ChangeWeaponToSword();

        CharacterAnimator.CrossFadeInFixedTime("Base Layer.SwordForwardStab", 0.25f);
    }

    /// <summary>
    /// 创建剑术-前刺
    /// </summary>
    public void CreateSwordForwardStabEffect()
    {
        // Attached stab hitbox with 25-based damage and the collider open from frame 1 to 9; its
        // sound plays on the effect.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_SwordForwardStab" + (BodyDirection.right.x > 0 ? "_Right" : "_Left"), this, transform.position, Quaternion.identity, (EffectController effectController) =>
        {
            AddBeHurtHideEffect(effectController); //被受击隐藏特效
            effectController.transform.SetParent(transform); //改变父物体
            effectController.transform.position = (Vector2)transform.position; //改变位置

            effectController.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage); //设置特效伤害

            EffectController ec = effectController;
            ec.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                {
                    1,delegate()
                        {
                            effectController.OpenClosedCollider(true);
                        }
                },
                {
                    9,delegate()
                        {
                            effectController.OpenClosedCollider(false);
                        }
                },
            });

            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "SwordForwardStab",
            (AudioSource audioSource) =>
            {
                audioSource.Play();
            });
        });
    }
    #endregion

    #region 创建雷获事件
    /// <summary>
    /// 创建雷电效果
    /// </summary>
    /// <param name="createPosition"></param>
    private void CreateThunderEffect(Vector3 createPosition)
    {
        // Thunder comes in two steps: the ThunderStart effect's stop callback creates the damaging
        // Thunder at the same position, so the strike lands only after the warning effect stops.
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_ThunderStart";
        ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, Quaternion.identity, (EffectController ec_ThunderStart) => //创建特效
        {
            ec_ThunderStart.SetStopCallBack(delegate () //停止回调函数
            {
                effectPrefabPath = loadResourcesPrefabsPath + "Effect_Thunder";
                ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, Quaternion.identity, (EffectController ec_Thunder) => //创建Thunder落雷攻击
                {
                    // 30-based damage; the collider opens with a camera shake at frame 10 and
                    // closes at frame 20.
                    ec_Thunder.SetHurtValue(30 + (AtMapIndex - 1) * 30 * CharacterData.AdditionalAttackPowerPercentage); //设置特效伤害
                    EffectController ec = ec_Thunder;
                    ec.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                    {
                        {10,delegate ()//开启落雷攻击
                            {
                                    ec_Thunder.OpenClosedCollider(true); //开启落雷碰撞器

                                    BaseSingleManage<CameraManage>.Instance.Shake(0.15f, new Vector3(10, 30)); //摄像机震动
                                }
                            },
                        {20,delegate ()//关闭落雷攻击
                            {
                                ec_Thunder.OpenClosedCollider(false);
                            }
                        },
                    });
                });
            });
        });
    }

    /// <summary>
    /// 创建
    /// </summary>
    /// <param name="createPosition"></param>
    /// <param name="quaternion"></param>
    private void CreateDartsEffect(Vector3 createPosition, Quaternion quaternion)
    {
        // The boss's y at throw time is captured. A dart is removed on ground or wall contact only
        // once it is below that height, so contacts above it are ignored.
        float currentPositionY = transform.position.y;
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_Darts";
        ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, quaternion, (EffectController ec_Darts) => //创建特效
        {
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Darts.gameObject, soundResourcesPrefabsPath + "Darts",
            (AudioSource audioSource) =>
            {
                if (!audioSource)
                    return;
                audioSource.loop = true;
                audioSource.Play();
            });

            ec_Darts.SetHurtValue(20 + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage); //设置特效伤害
            ec_Darts.OpenClosedCollider(true); //工具碰撞器
            ec_Darts.AddForce(ec_Darts.transform.right * 25); //工具右方向力

            ec_Darts.AddOnTriggerEnterCallBack("Enter_Ground_Wall", delegate (Collider other) //进入地面或墙
            {
                if (other.transform.CompareTag("Ground") || other.transform.CompareTag("Wall")) //地面
                {
                    if (ec_Darts.transform.position.y < currentPositionY)
                    {
                        ec_Darts.rb.velocity = Vector3.zero;
                        ec_Darts.PushPool(); //归还池中

                        //生成特效
                        Vector3 genratePosition = ec_Darts.transform.position;

                        // The hit effect is placed on the surface: the top of a ground collider,
                        // or the side of a wall chosen by the wall's right axis (max x when it
                        // points right, min x otherwise). It is then nudged 0.1 on both axes.
                        if (other.transform.CompareTag("Ground"))
                        {
                            genratePosition.y = other.bounds.max.y;
                        }

                        if (other.transform.CompareTag("Wall"))
                        {
                            genratePosition.x = other.transform.right.x > 0 ? other.bounds.max.x : other.bounds.min.x;
                        }

                        genratePosition += (Vector3)((Vector2.one) * 0.1f);

                        effectPrefabPath = loadResourcesPrefabsPath + "Effect_DartsHit";
                        ToolExpand.CreateEffect(effectPrefabPath, this, genratePosition, Quaternion.identity, (EffectController ec_Hit) =>
                        {
                            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Hit.gameObject, soundResourcesPrefabsPath + "Darts_Hit",
                            (AudioSource audioSource) =>
                            {
                                if (!audioSource)
                                    return;
                                audioSource.Play();
                            });
                        }, false, true);
                    }
                }
            });
        });
    }


    #endregion
}
