/*
 * Sets up a spear-throwing enemy flagged as not close-combat, with a slower randomized speed (3.5
 * ± 0.5) and a 0.3 dizzy threshold. Otherwise it gets the same save-data or freshly rolled,
 * AtMapIndex-scaled stats as the black robot. PlayAttackAnimation crossfades to melee when the
 * horizontal gap is within CloseAttackDistance, else to the skill attack with allowBreakAnimation
 * set. Melee and skill each have a sound method and an effect method, called separately. The skill
 * effect hides weapon_Spear, launches a projectile at frame 70 and shows the spear again at frame
 * 80; AttackFinish also re-shows it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using XInputDotNetPure;

/// <summary>
/// 地图６敌人，机器人_白色
/// </summary>
public class Enemy_CyberRobotWhiteController : EnemyController
{
    #region 数值变量
    //长枪武器变换组件
    private Transform weapon_Spear;
    #endregion

    #region 可变数据
    /// <summary>
    /// 初始化角色控制器
    /// </summary>
    /// <param name="characterSaveFileData">角色保存文件数据</param>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        //资源预设体路径
        ResourcePrefabPath = "Prefabs/RandomMap/Cyber/EnemyPrefabs/Cyber_RobotWhite";
        //加载资源预设体路径
        loadResourcesPrefabsPath = "Prefabs/Enemy/Cyber/RobotWhite/";
        ////声音资源预设体路径
        soundResourcesPrefabsPath = "Enemy/Cyber/RobotWhite/";
        ////初始化速度（随机浮动）
        Speed = 3.5f + UnityEngine.Random.Range(-0.5f, 0.5f);
        ////战斗时移动速度
        FightingMoveSpeed = Speed;
        ////攻击间隔时间
        AttackIntervalTime = UnityEngine.Random.Range(0f, 0.5f);
        ////待移动时间
        WaitMoveTime = UnityEngine.Random.Range(0.5f, 1f);
        ////允许移动时间
        AllowMovingTime = UnityEngine.Random.Range(5f, 10f);
        ////固定武器攻击手属性
        fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        ////受到伤害变眩晕阔值（生命值比例）
        beHurtToDizzyThreshold = 0.3f;
        ////近战敌人为假
        isCloseCombatEnemy = false;
        //长枪武器变换组件
        weapon_Spear = ToolExpand.FindTransformByName(transform, "Cyber_RobotWhite_Spear");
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
    /// 播放攻击动画
    /// </summary>
    protected override void PlayAttackAnimation()
    {
        //当前位置与目标位置的绝对值小于近战攻击距离
        if (Mathf.Abs(transform.position.x - targetController.transform.position.x) <= CloseAttackDistance)
        {
            //切换动画（锁定过度）
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 0.25f, 0, 0);
        }
        else
        {
            //切换动画（锁定过度）
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack", 0.25f, 0, 0);

            //允许打断动画
            allowBreakAnimation = true;
        }

        
    }

    /// <summary>
    /// 攻击结束
    /// </summary>
    protected override void AttackFinish()
    {
        //长枪武器变换组件不为空
        if (weapon_Spear)
        {
            //显示长枪
            weapon_Spear.gameObject.SetActive(true);
        }

        //调用基类方法
        base.AttackFinish();
    }
    #endregion

    #region 外部变量
    /// <summary>
    /// 创建攻击声音
    /// </summary>
    public void CreateAttackSound()
    {
        //播放音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "Attack", (audioSource) =>
        {
            //音频源为空
            if (!audioSource)
            {
                // This guards against a null or destroyed source. The method only plays the melee
                // sound; CreateAttackEffect spawns the hitboxes without calling it.
                return;
            }
            // The clip plays on the robot's own gameObject, not on any effect instance, so it is
            // not affected by the effect's parenting or pooling.
            audioSource.Play();
        });
    }

    /// <summary>
    /// 创建攻击特效
    /// </summary>
    public void CreateAttackEffect()
    {
        //攻击推力
        Vector3 attackForce = new Vector3(15,0);
        //摄像机抖动时间
        float cameraShakeTime = 0.15f;
        //摄像机抖动强度
        Vector3 cameraShakeStrength = Vector2.one * 10;

        //特效预设体路径
        string effectPreabsPath = (BodyDirection.right.x>0?"Effect_Attack_Right":"Effect_Attack_Left");
        // The prefab is chosen by facing: BodyDirection.right.x > 0 gives Effect_Attack_Right,
        // zero or negative gives Effect_Attack_Left, and then the folder prefix is added. The
        // effect's rotation is later forced to identity, so facing comes only from this choice.
        // The frame events give two hit windows, frames 2–11 and 48–56. Both open with the same
        // push (15,0), shake time 0.15 and strength Vector2.one*10, held in the locals above that
        // the closures capture.
        effectPreabsPath = loadResourcesPrefabsPath + effectPreabsPath;
        //创建特效
        ToolExpand.CreateEffect(effectPreabsPath, this, Vector3.negativeInfinity, default(Quaternion)
            , (effectController) =>
            {
                //加入受伤时隐藏特效
                AddBeHurtHideEffect(effectController);
                //设置父物体
                effectController.transform.SetParent(transform);
                //设置位置
                effectController.transform.position = (Vector2)transform.position;
                //设置旋转
                effectController.transform.rotation = Quaternion.identity;
                //设置攻击Transform
                effectController.SetAttackTransform(transform);
                ////设置事件动作字典
                effectController.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>
                {
                    ////添加事件（帧，动作）开启关闭碰撞器
                    {2,()=>{
                        //开启关闭碰撞器
                        effectController.OpenClosedCollider(true,true, attackForce, cameraShakeTime, cameraShakeStrength);
                    }},
                    ////添加事件（帧，动作）开关闭碰撞器
                    {11,()=>{
                        //开启关闭碰撞器
                        effectController.OpenClosedCollider(false,true);
                    }},
                    ////添加事件（帧，动作）开启关闭碰撞器
                    {48,()=>{
                        //开启关闭碰撞器
                        effectController.OpenClosedCollider(true,true, attackForce, cameraShakeTime, cameraShakeStrength);
                    }},
                    ////添加事件（帧，动作）开关闭碰撞器
                    {56,()=>{
                        //开启关闭碰撞器
                        effectController.OpenClosedCollider(false,true);
                    }},
                });
            });
    }

    /// <summary>
    /// 创建技能攻击声音
    /// </summary>
    public void CreateSkillAttackSound()
    {
        //播放音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "SkillAttack", (audioSource) =>
        {
            //音频源为空
            if (!audioSource)
            {
                // This guards against a null or destroyed source before playing the skill clip on
                // the robot's own gameObject rather than on an effect.
                return;
            }
            // This requests the same SkillAttack clip path that CreateSkillAttackEffect also
            // requests on the spear effect's object, so calling both methods makes two sound
            // requests.
            audioSource.Play();
        });
    }

    /// <summary>
    /// 创建技能攻击特效
    /// </summary>
    public void CreateSkillAttackEffect()
    {
        //长枪武器变换组件为空
        if (!weapon_Spear)
        {
            // Returns before spawning when weapon_Spear was not found, because later steps hide
            // it, reparent to its parent and reshow it. While held, the effect sits at the local
            // origin of the spear's parent, turned 90° about z, with gravity off and
            // SetAllowExistTime(-1). It stays registered with AddBeHurtHideEffect only until frame
            // 70, when RemoveBeHurtHideEffect takes it off before launch.
            return;
        }
        //特效预设体路径
        string effectPreabsPath = loadResourcesPrefabsPath + "Effect_SkillAttack";
        //创建特效
        ToolExpand.CreateEffect(effectPreabsPath, this, Vector3.negativeInfinity, Quaternion.identity
            , (ec_SkillAttack) =>
            {
                //播放音效
                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_SkillAttack.gameObject, soundResourcesPrefabsPath + "SkillAttack", (audioSource) =>
                {
                    //音频源为空
                    if (!audioSource)
                    {
                        // This guards against a null or destroyed source; the sound plays on the
                        // effect object at spawn, while the spear is still held. At frame 70
                        // below, dx = |x gap| and v = sqrt((|y gap| + 5) / 0.02). The vertical
                        // force is v + 10 when the target is higher, otherwise 20, and the
                        // horizontal force is dx / ((vertical + v) * 0.02), signed by
                        // BodyDirection.right.x.
                        return;
                    }
                    // At frame 70 the projectile is detached, flattened to z 0, given
                    // BodyDirection's rotation and unit scale, and aimed at the target position
                    // captured at that moment. For example, dx 10 at equal height gives v =
                    // sqrt(250) ≈ 15.81, vertical 20 and horizontal 10 / (35.81 * 0.02) ≈ 13.96.
                    // With the target 4 higher, v = sqrt(450) ≈ 21.21, vertical 31.21 and
                    // horizontal 10 / (52.43 * 0.02) ≈ 9.54, a higher and slower throw.
                    audioSource.Play();
                });
                //加入受伤时隐藏特效
                AddBeHurtHideEffect(ec_SkillAttack);
                //隐藏长枪武器
                weapon_Spear.gameObject.SetActive(false);
                //设置父物体
                ec_SkillAttack.transform.SetParent(weapon_Spear.parent);
                //设置局部位置
                ec_SkillAttack.transform.localPosition = Vector3.zero;
                //设置局部旋转
                ec_SkillAttack.transform.localRotation = Quaternion.Euler(0,0,90);
                //不使用重力
                ec_SkillAttack.rb.useGravity = false;
                //设置允许存在时间
                ec_SkillAttack.SetAllowExistTime(-1);
                //设置事件动作字典
                ec_SkillAttack.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>
                {
                    ////添加事件（帧，动作）发射技能攻击
                    {70,()=>{

                        //移除受伤时隐藏特效
                        RemoveBeHurtHideEffect(ec_SkillAttack);
                        //设置父物体
                        ec_SkillAttack.transform.SetParent(null);
                        //设置位置
                        ec_SkillAttack.transform.position = (Vector2)ec_SkillAttack.transform.position;
                        //设置旋转
                        ec_SkillAttack.transform.rotation = BodyDirection.rotation;
                        //设置缩放
                        ec_SkillAttack.transform.localScale = Vector3.one;
                        //Collider变换组件
                        Transform transform_Colliders = ToolExpand.FindTransformByName(ec_SkillAttack.transform, "Colliders");
                        //目标位置
                        Vector3 target_Position = targetController.transform.position;
                        //开启关闭碰撞器
                        ec_SkillAttack.OpenClosedCollider(true, true);
                        //使用重力
                        ec_SkillAttack.rb.useGravity = true;
                        //轴偏移值
                        float offset_X = Mathf.Abs(ec_SkillAttack.transform.position.x- target_Position.x);
                        //忽略重力速度y轴
                        float ignore_Gravity_Speed_Y = Mathf.Sqrt((Mathf.Abs(ec_SkillAttack.transform.position.y - target_Position.y) + 5f) / 0.02f);
                        //跳跃y轴力
                        float jump_Force_Y = (ec_SkillAttack.transform.position.y < targetController.transform.position.y?ignore_Gravity_Speed_Y+ 10f:20);
                        //速度（（跳跃力+忽略重力速度y轴）*0.02秒）
                        float speed = offset_X / ((jump_Force_Y+ ignore_Gravity_Speed_Y) * 0.02f);
                        //添加力
                        ec_SkillAttack.AddForce(new Vector3(speed * BodyDirection.right.x, jump_Force_Y));
                        //设置更新回调函数
                        ec_SkillAttack.SetUpdateCallBack(()=> {
                            //朝向刚体线性速度方向
                            float angle = ToolExpand.ClampAngle(ec_SkillAttack.rb.velocity,Vector3.right,Vector3.forward,-360f,360f);
                            //设置旋转
                            ec_SkillAttack.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                            //碰撞器节点不为空
                            if (transform_Colliders)
                            {
                                //设置旋转
                                transform_Colliders.rotation = Quaternion.identity;
                            }
                        });
                        //添加进入触发器回调函数
                        ec_SkillAttack.AddOnTriggerEnterCallBack("Enter_Ground",(other)=>{
                            //标签为地面(Ground)
                            if (other.CompareTag("Ground") == true)
                            {
                                //特效预设体路径　
                                effectPreabsPath = loadResourcesPrefabsPath + "Effect_SkillAttackExplosion";
                                //创建特效
                                ToolExpand.CreateEffect(effectPreabsPath, this, Vector3.negativeInfinity, default(Quaternion)
                                    ,(ec_SkillAttackExplosion)=>
                                    {
                                        //播放音效
                                        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_SkillAttackExplosion.gameObject, soundResourcesPrefabsPath + "SkillAttackExplosion", (audioSource) =>
                                        {
                                            //音频源为空
                                            if (!audioSource)
                                            {
                                                // Each update turns the projectile to the angle of
                                                // its rigidbody velocity and holds the Colliders
                                                // child at identity rotation. Only triggers tagged
                                                // Ground end the flight; other triggers are ignored.
                                                // On Ground the explosion is placed at the
                                                // projectile's flattened position with its rotation,
                                                // and its Effects child is reset to identity. This
                                                // guard skips the explosion sound when the source is
                                                // null or destroyed.
                                                return;
                                            }
                                            // The explosion lasts 3 s and damages while targets
                                            // stay in its trigger, with (10,0) passed to its
                                            // collider. After it is created, the projectile is
                                            // snapped onto the hit surface using its first
                                            // collider and returned to the pool. The spear
                                            // reappears at frame 80 or in AttackFinish; both only
                                            // set it active, so either one restores it.
                                            audioSource.Play();
                                        });
                                        //设置允许存在时间
                                        ec_SkillAttackExplosion.SetAllowExistTime(3);
                                        //设置位置
                                        ec_SkillAttackExplosion.transform.position = (Vector2)ec_SkillAttack.transform.position;
                                        //设置旋转
                                        ec_SkillAttackExplosion.transform.rotation = ec_SkillAttack.transform.rotation;
                                        //特效节点
                                        Transform transform_Effects = ToolExpand.FindTransformByName(ec_SkillAttackExplosion.transform, "Effects");
                                        //特效节点不为空
                                        if (transform_Effects)
                                        {
                                            //设置旋转
                                            transform_Effects.rotation = Quaternion.identity;
                                        }
                                        //设置触发中停留可受伤
                                        ec_SkillAttackExplosion.SetIsTriggerStayHurt(true);
                                        //开启关闭碰撞器
                                        ec_SkillAttackExplosion.OpenClosedCollider(true, true, new Vector3(10,0));
                                    }, false, false);
                                //设置transform在墙壁上
                                ToolExpand.SetTransformOnGroundWallCeiling(ec_SkillAttack.transform, other, ec_SkillAttack.Colliders[0]);
                                //回池
                                ec_SkillAttack.PushPool();
                            }
                        });
                    }},
                    ////添加事件（帧，动作）显示长枪
                    {80,()=>{
                        //显示长枪武器
                        weapon_Spear.gameObject.SetActive(true);
                    }},
                });
            }, false, false
        );
    }
    #endregion
}
