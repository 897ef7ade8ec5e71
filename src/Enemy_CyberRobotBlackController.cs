/*
 * Sets up a shield-carrying enemy and overrides how it turns, moves, takes hits and picks attacks.
 * InitCharacterController fills resource paths and randomized speed and timing. Without save data
 * it also rolls stats scaled by AtMapIndex: attack 15 with a rolled 0.2 becomes 15 + 5*15*0.2 =
 * 30. The base initializer runs last. FaceToTarget and MoveToBodyDirection share
 * isAllowFaceToTarget, so during a one-second turn delay the robot neither turns nor advances.
 * BeHurt turns frontal hits into a shield-bounce effect; PlayAttackAnimation chooses melee, back
 * jump or ranged skill, and AttackFinish starts the back-jump cooldown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using XInputDotNetPure;

/// <summary>
/// 地图６敌人，机器人_黑色
/// </summary>
public class Enemy_CyberRobotBlackController : EnemyController
{
    #region 数值变量
    //光盾武器变换组件
    private Transform weapon_LaserShield;
    #endregion

    #region 状态变量
    /// <summary>
    /// 允许面向目标
    /// </summary>
    private bool isAllowFaceToTarget = true;
    /// <summary>
    /// 允许面对目标CD时间
    /// </summary>
    private float allowFaceToTargetCDTime = 1f;

    /// <summary>
    /// 返回CD时间
    /// </summary>
    private float backCDtime = 6f;
    /// <summary>
    /// 允许返回
    /// </summary>
    private bool allowBack = true;
    #endregion

    #region 可变数据
    /// <summary>
    /// 初始化角色控制器
    /// </summary>
    /// <param name="characterSaveFileData">角色保存文件数据</param>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        //资源预设体路径
        ResourcePrefabPath = "Prefabs/RandomMap/Cyber/EnemyPrefabs/Cyber_RobotBlack";
        //加载资源预设体路径
        loadResourcesPrefabsPath = "Prefabs/Enemy/Cyber/RobotBlack/";
        ////声音资源预设体路径
        soundResourcesPrefabsPath = "Enemy/Cyber/RobotBlack/";
        ////初始化速度（随机浮动）
        Speed = 6f + UnityEngine.Random.Range(-0.5f,0.5f);
        ////战斗时移动速度
        FightingMoveSpeed = Speed;
        ////攻击间隔时间
        AttackIntervalTime = UnityEngine.Random.Range(0f,0.5f);
        ////待移动时间
        WaitMoveTime = UnityEngine.Random.Range(0.5f, 1f);
        ////允许移动时间
        AllowMovingTime = UnityEngine.Random.Range(5f,10f);
        ////受到伤害变眩晕阔值（生命值比例）
        beHurtToDizzyThreshold = 0.6f;
        ////改变武器攻击手（按照顺序改变）
        isChangeWeaponHandByOrderIndex = false;
        ////固定武器攻击手属性
        fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.左手;
        //光盾武器变换组件
        weapon_LaserShield = ToolExpand.FindTransformByName(transform, "Cyber_RobotBlack_LaserShield");
        ////地图索引
        AtMapIndex = 6;
        ////如果有角色保存文件数据
        if (characterSaveFileData != null)
        {
            ////角色数据
            CharacterData = characterSaveFileData.CharacterData;
            ////恢复韧性
            RestoreToughness();
        }
        else
        {
            ////基础最大生命值
            float baseMaxHP = 80;
            ////角色数据
            CharacterData = new CharacterDataClass
            {
                ////最大生命值（存在随机性）
                MaxHP = baseMaxHP + ((AtMapIndex - 1) * baseMaxHP * UnityEngine.Random.Range(randomAdditionalHPMin, randomAdditionalHPMax)),
                ////攻击力
                AttackPower = 15,
                ////附加攻击力百分比（随机生成）
                AdditionalAttackPowerPercentage = UnityEngine.Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                ////最大韧性
                MaxToughness = 60,
                ////恢复韧性时间
                RestoreToughnessTime = 20,
                ////恢复韧性值
                RestoreToughnessValue = 10,
                ////受击等级
                BeHurtLevel = 2,
            };
            //根据附加属性改变攻击力
            ////攻击力
            CharacterData.AttackPower += ((AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage);
            ////生命值
            CharacterData.HP = CharacterData.MaxHP;
            ////韧性
            CharacterData.Toughness = CharacterData.MaxToughness;
        }

        //基类初始化
        base.InitCharacterController(characterSaveFileData);
    }
    #endregion

    #region 重写变量
    /// <summary>
    /// 面向目标
    /// </summary>
    /// <param name="toTargetVector">去目标向量</param>
    /// <param name="isChange">改变人物朝向</param>
    /// <param name="needDOTween">需要DOTween</param>
    public override void FaceToTarget(UnityEngine.Vector3 toTargetVector, bool isChange, bool needDOTween = true)
    {

        //不允许动作
        if (AllowAction == false)
        {
            // With AllowAction false the call ends here, before both the delayed-turn logic and
            // base.FaceToTarget, so the current facing is kept unchanged.
            return;
        }

        //如果在指定角色动画状态中
        if (ToolExpand.IsInEnumParams<CharacterAnimationStatusEnum>(CurrentAnimationStatus, CharacterAnimationStatusEnum.战斗, CharacterAnimationStatusEnum.受伤) == true)
        {
            //人物方向右方向与去目标向量点积小于０（方向相反）
            if (UnityEngine.Vector3.Dot(BodyDirection.right, toTargetVector) < 0)
            {
                //允许面向目标
                if (isAllowFaceToTarget == true)
                {
                    //当前不处于指定的角色效果状态中
                    if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩, CharacterEffectStatusEnum.冰冻) == false)
                    {
                        //变更为不允许面向目标
                        isAllowFaceToTarget = false;
                        //倒计时计时
                        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "AllowFaceToTargetCDTime", allowFaceToTargetCDTime, 0
                            //倒计时结束触发
                        , () =>
                        {
                            //变更为允许面向目标
                            isAllowFaceToTarget = true;

                            //如果在指定角色动画状态中
                            if (ToolExpand.IsInEnumParams<CharacterAnimationStatusEnum>(CurrentAnimationStatus, CharacterAnimationStatusEnum.战斗, CharacterAnimationStatusEnum.受伤) == true)
                            {
                                //面向目标
                                base.FaceToTarget(toTargetVector, isChange, needDOTween);
                            }
                        },
                            //倒计时进行中触发
                            null,
                            //自身倒计时计时条件
                            () =>
                            {
                                //当前不处于指定角色动画状态中
                                return !(isAttacking || ToolExpand.IsInEnumParams<CharacterAnimationStatusEnum>(CurrentAnimationStatus, CharacterAnimationStatusEnum.死亡, CharacterAnimationStatusEnum.受伤)
                                || IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩, CharacterEffectStatusEnum.冰冻));
                            }
                            , null, null);
                    }
                }
                // Reached only when the target lies behind during the 战斗 or 受伤 animation, meaning
                // the dot of the body's right vector and toTargetVector is negative. The turn is
                // never immediate. If turning is allowed and neither 晕眩 nor 冰冻 is active, a
                // countdown of allowFaceToTargetCDTime starts. It only ticks while not attacking,
                // not in 死亡 or 受伤 and not 晕眩 or 冰冻. When it ends it re-enables turning and calls
                // base.FaceToTarget with the vector captured now, not the target's later position.
                // Repeat calls while it runs also return here, so at most one delayed turn is
                // pending.
                return;
            }
        }
        //面向目标
        base.FaceToTarget(toTargetVector, isChange, needDOTween);
    }

    /// <summary>
    /// 朝向身体方向移动
    /// </summary>
    protected override void MoveToBodyDirection()
    {
        //不允许面向目标
        if (isAllowFaceToTarget == false)
        {
            // While isAllowFaceToTarget is false a delayed turn from FaceToTarget is pending.
            // base.MoveToBodyDirection is skipped so the robot stays put instead of walking along
            // its current body direction, away from a target that is behind it.
            return;
        }
        //朝向身体方向移动
        base.MoveToBodyDirection();
    }

    /// <summary>
    /// 受伤
    /// </summary>
    /// <param name="characterHurtData">角色受伤数据</param>
    public override void BeHurt(CharacterHurtData characterHurtData)
    {
        //战斗状态&&不是正在攻击&&当前不处于指定角色动画状态中&&当前不处于指定的角色效果状态中
        if (CharacterAnimator.GetFloat("FightingStatus") >= (int)CharacterFightingStatusEnum.战斗状态 && isAttacking == false
            && ToolExpand.IsInEnumParams<CharacterAnimationStatusEnum>(CurrentAnimationStatus, CharacterAnimationStatusEnum.受伤) == false
            && IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩) == false)
        {
            //人物方向右与角色受伤数据攻击方向点积小于０
            if (UnityEngine.Vector3.Dot(BodyDirection.right, characterHurtData.BeAttackDirection) < 0)
            {
                //创建特效
                ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_ShieldBounceOff", this, transform.position, BodyDirection.rotation);
                // The hit is blocked when all of these hold: the animator's FightingStatus is at
                // least 战斗状态, no attack is in progress, the 受伤 animation is not playing, no 晕眩
                // status is active (冰冻 is not checked here), and the attack direction opposes the
                // body's right vector. Only the bounce-off effect is created and base.BeHurt is
                // skipped. Example: facing +x, BeAttackDirection (-1,0,0) gives dot -1 and is
                // blocked. The same hit with direction (1,0,0), striking from behind, gives dot 1
                // and falls through to base.BeHurt.
                return;
            }
        }
        //受伤
        base.BeHurt(characterHurtData);
    }

    /// <summary>
    /// 播放攻击动画
    /// </summary>
    protected override void PlayAttackAnimation()
    {
        //当前位置与目标位置的绝对值小于近战攻击距离
        if (Mathf.Abs(transform.position.x - targetController.transform.position.x) <= CloseAttackDistance)
        {
            //概率为真
            if (ToolExpand.RandomProbability(50f))
            {
                //允许回退
                if (allowBack == true)
                {

                    //射线碰撞信息
                    RaycastHit raycastHit;
                    //回退位置存在地板时
                    if (GetGround(out raycastHit, BodyDirection.position - (BodyDirection.right * 10), default(Vector3), BodyDirection.localPosition.y + 2))
                    {
                        ////触发回退的动画组件
                        CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack.SkillAttack_BackJump", 0.25f, 0, 0);
                        //不允许回退
                        allowBack = false;
                        // The back jump needs three things: the 50 percent roll, allowBack, and
                        // GetGround finding floor from a point ten units behind the body, with
                        // BodyDirection.localPosition.y + 2 as its last argument. Clearing
                        // allowBack here means later close-range attacks go straight to melee
                        // until AttackFinish's countdown of backCDtime (6 s) sets it true again.
                        // Returning skips the melee crossfade below.
                        return;
                    }
                }
            }
            //切换动画（锁定过度）
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 0.25f, 0, 0);
            // This is the melee fallback when the roll fails, the back jump is cooling down or no
            // floor lies behind. The return keeps the skill crossfade below from overriding it.
            // Only the horizontal gap is compared, so a target far above or below but within
            // CloseAttackDistance on x still gets melee, and anything farther on x gets the skill
            // attack.
            return;
        }
        //切换动画（锁定过度）
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack.SkillAttack", 0.25f, 0, 0);
    }

    /// <summary>
    /// 攻击结束
    /// </summary>
    protected override void AttackFinish()
    {
        //调用基类方法
        base.AttackFinish();

        //不允许回退
        if (allowBack == false)
        {
            //开始倒计时计时
            ToolExpand.TimeExpand.StartCountdownTiming(this, this, "BackCDTime", backCDtime, 0
                , () =>
                {
                    //允许回退
                    allowBack = true;
                }
               );
        }
    }
    #endregion

    #region 外部变量
    /// <summary>
    /// 创建攻击特效
    /// </summary>
    public void CreateAttackEffect()
    {
        //播放音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath+"Attack",(audioSource)=>{
            //音频源为空
            if(!audioSource)
            {
                // !audioSource uses Unity's object truthiness, so a null or destroyed source just
                // skips playback; nothing in the effect creation below depends on this sound.
                return;
            }
            // The attack effect below is spawned at Vector3.negativeInfinity and only then
            // parented and moved to the robot's position, with z dropped by the Vector2 cast. Its
            // frame events open the collider at frame 16 with (15,0), 0.15 and Vector2.one*5,
            // spawn the projectile at 18 and close the collider at 22. The hitbox is therefore
            // live only between frames 16 and 22.
            audioSource.Play();
        });

        /*-------------------创建特效------------------*/
        
        //特效预设体路径
        string effectPreabsPath = loadResourcesPrefabsPath + "Effect_Attack";
        //创建特效
        ToolExpand.CreateEffect(effectPreabsPath, this, Vector3.negativeInfinity, BodyDirection.rotation
            , (effectController) =>
            {
                //加入受伤时隐藏特效
                AddBeHurtHideEffect(effectController);
                //设置父物体
                effectController.transform.SetParent(transform);
                //设置位置
                effectController.transform.position = (Vector2)transform.position;
                //设置事件动作字典
                effectController.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>
                {
                    ////添加事件（帧，动作）开启关闭碰撞器、摄像机抖动
                    {16,()=>{
                        //开启关闭碰撞器
                        effectController.OpenClosedCollider(true,true,new Vector3(15,0),0.15f,Vector2.one*5);
                    }},
                    ////添加事件（帧，动作）创建飞行物
                    {18,()=>{
                        //位置（水平与自身一致）
                        Vector3 position = (Vector2)transform.position;
                        //特效预设体路径
                        effectPreabsPath = loadResourcesPrefabsPath + "Effect_Attack_FlyingObject";
                        //创建特效
                        ToolExpand.CreateEffect(effectPreabsPath, this, position, BodyDirection.rotation
                            ,(ec_FlyingObject)=>{
                            //播放音效
                            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_FlyingObject.gameObject, soundResourcesPrefabsPath + "Attack_FlyingObject", (audioSource) =>
                            {
                                //音频源为空
                                if (!audioSource)
                                {
                                    // The projectile's sound is set to loop rather than play once.
                                    // The projectile starts at the robot's flattened position with
                                    // the body rotation, so AddForce along its own right (x25)
                                    // sends it the way the robot faces. It lives 1.5 s unless a
                                    // trigger tagged Wall returns it to the pool first. Its damage
                                    // is 20 + (AtMapIndex-1)*20*AdditionalAttackPowerPercentage,
                                    // e.g. 20 + 5*20*0.1 = 30 for a 0.1 roll. effectPreabsPath
                                    // here is the captured outer local, reassigned inside the
                                    // frame-18 event.
                                    return;
                                }
                                //循环
                                audioSource.loop = true;
                                //播放
                                audioSource.Play();
                            });
                            //允许存在时间
                            ec_FlyingObject.SetAllowExistTime(1.5f);
                            //受伤伤害值
                            ec_FlyingObject.SetHurtValue(20+((AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage));
                            //开启关闭碰撞器
                            ec_FlyingObject.OpenClosedCollider(true,true);
                            //添加力
                            ec_FlyingObject.AddForce(ec_FlyingObject.transform.right*25);
                            //添加进入触发器回调函数
                            ec_FlyingObject.AddOnTriggerEnterCallBack("Enter_Wall", (other)=>{
                                //标签为墙壁(Wall)
                                if (other.transform.CompareTag("Wall") == true) 
                                {
                                    //回池
                                    ec_FlyingObject.PushPool();
                                }
                            });
                        });
                    }},
                    ////添加事件（帧，动作）开关闭碰撞器
                    {22,()=>{
                        //开启关闭碰撞器
                        effectController.OpenClosedCollider(false,true);
                    }},
                });
            });
    }

    /// <summary>
    /// 创建技能攻击开始特效
    /// </summary>
    public void CreateSkillAttackStartEffect()
    {
        //特效预设体路径
        string effectPreabsPath = loadResourcesPrefabsPath + "Effect_SkillAttackStart";
        //光盾武器变换组件为空
        if (!weapon_LaserShield)
        {
            // Without the shield transform, which InitCharacterController looks up by name,
            // nothing is spawned. Otherwise the effect is registered with AddBeHurtHideEffect and
            // parented to the shield at local origin with identity local rotation, so it moves
            // with the shield rather than the robot's root.
            return;
        }
        //创建特效
        ToolExpand.CreateEffect(effectPreabsPath, this, Vector3.negativeInfinity, default
            , (effectController) =>
            {
                //加入受伤时隐藏特效
                AddBeHurtHideEffect(effectController);
                //设置父物体
                effectController.transform.SetParent(weapon_LaserShield);
                //设置局部位置
                effectController.transform.localPosition = Vector3.zero;
                //设置局部旋转
                effectController.transform.localRotation = Quaternion.identity;
            }
        );
    }

    /// <summary>
    /// 创建技能攻击特效
    /// </summary>
    public void CreateSkillAttackEffect()
    {
        //播放音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "SkillAttack", (audioSource) =>
        {
            //音频源为空
            if (!audioSource)
            {
                // This is the same null-or-destroyed guard as the attack sound, and playback is
                // independent of the two skill effects created below. Their prefab names take a
                // _Right suffix when BodyDirection.right.x is positive and _Left otherwise,
                // including at exactly 0.
                return;
            }
            // The main skill effect is created inside the tailing effect's callback so its
            // frame-15 and hit callbacks can reach ec_SkillAttackTailing. Its collider opens at
            // once with (25,0). At frame 15 it closes the collider, unparents the tailing and
            // pools the skill effect. A hit instead calls CancelAttackForceX, unparents the
            // tailing, spawns the hit effect at the flattened position, shakes the camera for 0.25
            // with (25,15) and pools it. Unparenting leaves the tailing where it is in the world
            // instead of following the robot.
            audioSource.Play();
        });

        /*-------------------创建特效------------------*/

        //特效预设体路径
        string effectPreabsPath = loadResourcesPrefabsPath + "Effect_SkillAttackTailing" +(BodyDirection.right.x>0? "_Right":"_Left");
        //创建特效
        ToolExpand.CreateEffect(effectPreabsPath, this, Vector3.negativeInfinity, Quaternion.identity
            , (ec_SkillAttackTailing) =>
            {
                //加入受伤时隐藏特效
                AddBeHurtHideEffect(ec_SkillAttackTailing);
                //设置父物体
                ec_SkillAttackTailing.transform.SetParent(transform);
                //设置位置
                ec_SkillAttackTailing.transform.position = (Vector2)transform.position;

                //特效预设体路径
                effectPreabsPath = loadResourcesPrefabsPath + "Effect_SkillAttack" + (BodyDirection.right.x > 0 ? "_Right" : "_Left");
                //创建特效
                ToolExpand.CreateEffect(effectPreabsPath, this, Vector3.negativeInfinity, Quaternion.identity
                    , (ec_SkillAttack) =>
                    {
                        //加入受伤时隐藏特效
                        AddBeHurtHideEffect(ec_SkillAttack);
                        //设置父物体
                        ec_SkillAttack.transform.SetParent(transform);
                        //设置位置
                        ec_SkillAttack.transform.position = (Vector2)transform.position;

                        //开启关闭碰撞器
                        ec_SkillAttack.OpenClosedCollider(true, true, new Vector3(25, 0));
                        //设置事件动作字典
                        ec_SkillAttack.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>
                    {
                        ////添加事件（帧，动作）开关闭碰撞器
                        {15,()=>{
                            //开启关闭碰撞器
                            ec_SkillAttack.OpenClosedCollider(false,true);
                            //取消父物体
                            ec_SkillAttackTailing.transform.SetParent(null);
                            //回池
                            ec_SkillAttack.PushPool();
                        }},
                    });

                        //设置受伤后回调函数
                        ec_SkillAttack.SetHurtEndCallBack((characterController) =>
                        {
                        //取消攻击Ｘ轴上的力
                        CancelAttackForceX();
                        //取消父物体
                        ec_SkillAttackTailing.transform.SetParent(null);
                        //特效预设体路径
                        effectPreabsPath = loadResourcesPrefabsPath + "Effect_SkillAttackHit";
                        //创建特效
                        ToolExpand.CreateEffect(effectPreabsPath, this, (Vector2)transform.position, BodyDirection.rotation, null, false, false);
                        //摄像机抖动
                        CameraManage.Instance.Shake(0.25f , new Vector3(25, 15));
                        //回池
                        ec_SkillAttack.PushPool();
                        });
                    });
            }
        );
    }
    #endregion
}
