/*
 * Sets up a melee castle enemy and spawns its two sword-swing attack effects.
 * InitCharacterController gives the movement timings small random spreads, finds the sword
 * transform, builds or restores CharacterData, and only then hands off to the base initialization.
 * CreateAttackEffect maps an attack index to an effect prefab and a table of animation-frame
 * events: a collider window that opens with knockback and camera shake and later closes, plus, for
 * the second swing, a flying sword spawned partway through. The swing effect is parented to the
 * enemy and follows its owner's disappearance, while the flying sword is created independently of
 * its owner and is pushed back to the pool when it touches a Wall-tagged object.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 城堡中的盔甲战士角色敌人控制器
/// </summary>
public class Enemy_CastleArmorWarriorController : EnemyController
{
    /// <summary>
    /// 技能攻击停留的时间
    /// </summary>
    private readonly float skillAttackStayTime = 2.5f;
    /// <summary>
    /// 是否已经攻击了
    /// </summary>
    private static bool isSkillAttackHit = false;
    /// <summary>
    /// 武器——剑
    /// </summary>
    private Transform weapon_Sword = null;
    /// <summary>
    /// 初始化角色控制器类
    /// </summary>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        // 资源预制体路径
        ResourcePrefabPath = "Prefabs/RandomMap/Castle/EnemyPrefabs/Castle_ArmorWarrior";
        // 加载资源预制体路径
        loadResourcesPrefabsPath = "Prefabs/Enemy/Castle/ArmorWarrior/";
        // 声音资源预制体路径
        soundResourcesPrefabsPath = "Enemy/Castle/ArmorWarrior/";
        // 移动速度
        Speed = 5f + Random.Range(-0.5f, 0.5f);
        // 战斗时移动速度
        FightingMoveSpeed = 13f + Random.Range(-0.25f, 0.25f);
        // 攻击间隔
        AttackIntervalTime = Random.Range(0f, 0.75f);
        // 等待移动时间
        WaitMoveTime = Random.Range(0.5f, 1f);
        // 允许移动时间
        AllowMovingTime = Random.Range(5f, 10f);
        // 被击晕阈值
        beHurtToDizzyThreshold = 0.9f;
        // 固定武器攻击手的属性
        fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        // 武器——剑
        weapon_Sword = ToolExpand.FindTransformByName(transform, "Castle_ArmorWarrior_Sword");

        // 地图的编号
        AtMapIndex = 3;
        // 当角色档存在时
        if (characterSaveFileData != null)
        {
            // 角色数据
            CharacterData = characterSaveFileData.CharacterData;
            // 恢复韧性
            RestoreToughness();
        }
        else
        {
            // 最大生命值
            float maxHP = 100f;
            // A fresh character scales its stats by map index. With AtMapIndex 3 the multiplier is
            // 2, so MaxHP = 100 + 2 × 100 × r, where r is drawn from the base class's HP range; r
            // = 0.1 gives 120. AttackPower starts at 15 here and is rescaled just after the
            // initializer, because the random percentage has to exist before it can be used: a
            // percentage of 0.2 gives 15 + 2 × 15 × 0.2 = 21. HP and Toughness then start full. A
            // loaded save skips all of this: it takes CharacterData as stored and only restores
            // toughness.
            CharacterData = new CharacterDataClass()
            {
                // 最大生命值
                MaxHP = maxHP + (AtMapIndex - 1) * maxHP * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                // 攻击力
                AttackPower = 15f,
                // 随机增加攻击力百分比的值
                AdditionalAttackPowerPercentage = Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                // 最大韧性值
                MaxToughness = 80f,
                // 恢复韧性时间
                RestoreToughnessTime = 20f,
                // 默认恢复韧性值
                RestoreToughnessValue = 10f,
                // 被击等级
                BeHurtLevel = 3f
            };
            // 攻击力
            CharacterData.AttackPower = CharacterData.AttackPower + (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;
            // 生命值
            CharacterData.HP = CharacterData.MaxHP;
            // 韧性值
            CharacterData.Toughness = CharacterData.MaxToughness;
        }
        // This call comes last, after CharacterData is assigned in both branches. Whatever the
        // base initialization does with the character data therefore sees the stats chosen here,
        // and it receives the same save argument this method got, null for a fresh spawn.
        base.InitCharacterController(characterSaveFileData);

    }

    /// <summary>
    /// 播放攻击动画
    /// </summary>
    protected override void PlayAttackAnimation()
    {
        // 动画状态器 交叉渐变道动画状态
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 0.25f);
    }

    /// <summary>
    /// 攻击完成时的方法
    /// </summary>
    protected override void AttackFinish()
    {
        // The override adds nothing of its own and only forwards to the base behaviour. Any
        // per-enemy work at the end of an attack would belong here, before or after this call.
        base.AttackFinish();
    }

    /// <summary>
    /// 创建攻击效果
    /// </summary>
    /// <param name="attackIndex">攻击的索引值</param>
    public void CreateAttackEffect(int attackIndex)
    {
        // 开启碰撞器开始的帧数
        int startColliderFrame = 0;
        // 开启碰撞器结束的帧数
        int endColliderFrame = 0;
        // 创建剑飞行物体的帧数（小于0时表示不允许创建的意思）
        int createSwordFlyingObjectFrame = -1;
        // 攻击时的作用力
        Vector3 attackForce = Vector3.zero;
        // 相机摇动的时间
        float cameraShakeTime = 0f;
        // 相机摇动的强度
        Vector3 cameraShakeStrength = -Vector3.positiveInfinity;

        // 资源预制体的路径名称（为空时表示不能生成攻击效果）
        string effectPrefabPath = string.Empty;
        // 根据攻击的索引值来判断
        switch (attackIndex)
        {
            // 第一个攻击
            case 1:
                // 资源预制体的路径名称
                effectPrefabPath = "Effect_AttackB";
                // 开启碰撞器开始的帧数
                startColliderFrame = 4;
                // 开启碰撞器结束的帧数
                endColliderFrame = 10;
                // 创建一个剑飞行物体的帧数
                createSwordFlyingObjectFrame = -1;
                // 攻击时的作用力
                attackForce = new Vector3(10f, 0f);
                // 相机摇动的时间
                cameraShakeTime = 0.15f;
                // 相机摇动的强度
                cameraShakeStrength = Vector2.one * 10f;
                // 创建挥动的声音
                SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "Attack", (audioSource) =>
                {
                    // 无音频源时
                    if (!audioSource)
                    {
                        // The sound manager may hand back no AudioSource. Unity's implicit bool
                        // check treats a null and a destroyed source alike, and either case skips
                        // playback without affecting the effect setup that follows.
                        return;
                    }
                    // 播放
                    audioSource.Play();
                });
                // First swing: the damage collider is active from effect frame 4 to frame 10, with
                // knockback (10, 0) and a 0.15 s shake of strength 10. There is no flying sword
                // (-1). Only this swing plays the swing sound, and it starts immediately, before
                // the effect prefab is even requested.
                break;
            // 第二个攻击
            case 2:
                // 资源预制体的路径名称
                effectPrefabPath = "Effect_AttackA";
                // 开启碰撞器开始的帧数
                startColliderFrame = 11;
                // 开启碰撞器结束的帧数
                endColliderFrame = 19;
                // 创建一个剑飞行物体的帧数
                createSwordFlyingObjectFrame = 16;
                // 攻击时的作用力
                attackForce = new Vector3(10f, 0f);
                // 相机摇动的时间
                cameraShakeTime = 0.15f;
                // 相机摇动的强度
                cameraShakeStrength = Vector2.one * 10f;
                // Second swing: the collider window runs from frame 11 to frame 19, and a flying
                // sword spawns at frame 16, inside that window. Any index other than 1 or 2 leaves
                // the path empty, so the method returns without spawning anything. Start and end
                // frames differ in both cases, so the equal-frame early return below does not fire
                // for them. The flying sword starts at the enemy's 2D position with the body's
                // rotation and is pushed 35 units along its own right axis. It plays a looping
                // sound on itself.
                break;

        }

        // 资源预制体的路径名称为空的名称时
        if (string.IsNullOrEmpty(effectPrefabPath))
        {
            // 不能生成攻击效果
            return;
        }

        // 资源预制体的路径名称
        effectPrefabPath = loadResourcesPrefabsPath + effectPrefabPath;
        // 创建特效
        ToolExpand.CreateEffect(effectPrefabPath, this, -Vector3.positiveInfinity, BodyDirection.rotation, (effectController) =>
        {
            // 添加当受伤就隐藏特效物体功能
            AddBeHurtHideEffect(effectController);
            // 添加子集
            effectController.transform.SetParent(transform);
            // 设置坐标
            effectController.transform.position = (Vector2)transform.position;
            // 设置需要跟随的变换
            effectController.SetAttackTransform(transform);

            // 当开始的帧数与结束的帧数相等时
            if (startColliderFrame == endColliderFrame)
            {
                // 不在处理
                return;
            }
            // 设置事件带有的字典
            effectController.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>()
            {
                // 开启碰撞器开始的帧数
                { startColliderFrame, () =>
                    {
                        // 开启碰撞器
                        effectController.OpenClosedCollider(true, true, attackForce, cameraShakeTime, cameraShakeStrength);
                    }
                },
                // 开启碰撞器结束的帧数
                { endColliderFrame, () =>
                    {
                        // 关闭碰撞器
                        effectController.OpenClosedCollider(false);
                    }
                },
            });

            // 以下是创建剑飞行物体的处理（当创建剑飞行物体的帧数大于等于0时，需要创建剑飞行物体）
            if (createSwordFlyingObjectFrame >= 0)
            {
                // 添加一个事件
                effectController.AddEventAction(createSwordFlyingObjectFrame, () =>
                {
                    // 资源预制体的路径名称
                    effectPrefabPath = loadResourcesPrefabsPath + "Effect_AttackSwordFlyingObject";
                    // 创建特效
                    ToolExpand.CreateEffect(effectPrefabPath, this, (Vector2)transform.position, BodyDirection.rotation, (ec_AttackSwordFlyingObject) =>
                    {
                        // 播放飞行剑的声音
                        SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, ec_AttackSwordFlyingObject.gameObject, soundResourcesPrefabsPath + "Attack_SwordFlyingObject", (audioSource) =>
                        {
                            // 无音频源时
                            if (!audioSource)
                            {
                                return;
                            }
                            // 循环
                            audioSource.loop = true;
                            // 播放
                            audioSource.Play();
                        });

                        // 设置允许存在的时间
                        ec_AttackSwordFlyingObject.SetAllowExistTime(1f);
                        // 开启碰撞器
                        ec_AttackSwordFlyingObject.OpenClosedCollider(true);
                        // 添加作用力
                        ec_AttackSwordFlyingObject.AddForce(ec_AttackSwordFlyingObject.transform.right * 35);
                        // 添加进入触发器时的方法
                        ec_AttackSwordFlyingObject.AddOnTriggerEnterCallBack("Enter_Wall", (other) =>
                        {
                            // 触碰到墙物体时
                            if (other.transform.CompareTag("Wall"))
                            {
                                // 推入池子
                                ec_AttackSwordFlyingObject.PushPool();
                            }
                        });
                    }, needSaveFileData: false, followOwnerDisappear: false);
                });
            }
        }, needSaveFileData: false, followOwnerDisappear: true);
    }
}
