/*
 * Drives the elite castle armour warrior: the same two sword swings as the regular variant, plus
 * higher base stats, a body buff effect and a two-stage skill attack. Its attack animation enters
 * SkillAttackStart. CreateSkillAttackEffect spawns a lingering field that, once its collider
 * opens, either moves a distant player opposite to the enemy's facing or, within 4 units on X,
 * switches the animator to SkillAttackHit. The isSkillAttackHit field is the state shared by that
 * field's trigger and stop callbacks, and it decides whether the attack ends there or goes on.
 * CreateSkillAttackHitEffect spawns a damaging effect attached to the weapon.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 城堡中的精英盔甲战士角色敌人控制器
/// </summary>
public class Enemy_CastleArmorWarriorEliteController : EnemyController
{
    /// <summary>
    /// 技能攻击停留的时间（默认时间长一些）
    /// </summary>
    private readonly float skillAttackStayTime = 3f;
    /// <summary>
    /// 是否已经攻击了
    /// </summary>
    private bool isSkillAttackHit = false;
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
        ResourcePrefabPath = "Prefabs/RandomMap/Castle/EnemyPrefabs/Castle_ArmorWarriorElite";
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
            float maxHP = 150f;
            // Same scaling as the regular warrior but from higher bases. With AtMapIndex 3 the
            // multiplier is 2, so a random HP factor of 0.1 gives MaxHP = 150 + 2 × 150 × 0.1 =
            // 180. Just below, an attack percentage of 0.2 gives AttackPower = 20 + 2 × 20 × 0.2 =
            // 28. That rescale has to follow the initializer because it reads the freshly drawn
            // percentage.
            CharacterData = new CharacterDataClass()
            {
                // 最大生命值
                MaxHP = maxHP + (AtMapIndex - 1) * maxHP * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                // 攻击力
                AttackPower = 20f,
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
        // This runs after the base initialization in both the loaded and the fresh paths, so the
        // body buff is created on every initialization. It is loaded from the same armour-warrior
        // prefab folder as the attack effects.
        base.InitCharacterController(characterSaveFileData);

        // 创建身体Buff效果
        CreateBodyBuffEffect(loadResourcesPrefabsPath + "Effect_BodyBuff");
    }

    /// <summary>
    /// 播放攻击动画
    /// </summary>
    protected override void PlayAttackAnimation()
    {
        // 动画状态器 交叉渐变道动画状态
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack.SkillAttackStart", 0.25f);
    }

    /// <summary>
    /// 攻击完成时的方法
    /// </summary>
    protected override void AttackFinish()
    {
        // The override only forwards to the base. Skill-attack completion is instead driven from
        // the skill effect's stop callback through AttackEnd.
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
                        // A missing or destroyed AudioSource skips playback. The return leaves
                        // only this sound callback, so the swing effect below is still created.
                        return;
                    }
                    // 播放
                    audioSource.Play();
                });
                // First swing: the collider is active from effect frame 4 to frame 10, with
                // knockback (10, 0) and a 0.15 s shake of strength 10. No flying sword is spawned.
                // This is the only case that plays the swing sound, and it plays at once, before
                // the effect prefab is requested.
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
                // Second swing: the collider window runs from frame 11 to frame 19, and at frame
                // 16 a flying sword is spawned at the enemy's 2D position with the body rotation.
                // The sword gets a one-second allowed lifetime and a force of 35 along its own
                // right axis, and it is pooled on touching a Wall-tagged object. Indices other
                // than 1 and 2 leave the path empty and end the method without spawning. Start and
                // end frames differ here, so the event table is always set.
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
                                // The flying-sword sound is set to loop on the sword object itself
                                // rather than on the enemy, so it travels with the sword. A
                                // missing source simply skips playback.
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

    /// <summary>
    /// 创建一个技能攻击效果
    /// </summary>
    public void CreateSkillAttackEffect()
    {
        // 资源预制体的路径名称
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_SkillAttacking";
        // 创建特效
        ToolExpand.CreateEffect(effectPrefabPath, this, -Vector3.positiveInfinity, default, (effectController) =>
        {
            // 已经死亡了时
            if (IsDeath)
            {
                // 推入池子
                effectController.PushPool();
                // 不在处理
                return;
            }
            // 播放技能攻击的声音
            SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "SkillAttack", (audioSource) =>
            {
                // 无音频源时
                if (!audioSource)
                {
                    // The sound is attached to the skill effect object, and this return leaves
                    // only the sound callback. The IsDeath check above pools the effect when the
                    // enemy is already dead as the callback runs. Below, isSkillAttackHit is reset
                    // on every creation so an earlier hit cannot carry over. The stop callback
                    // calls AttackEnd only when the enemy is alive, not in the 受伤 animation
                    // status, and the skill did not hit.
                    return;
                }
                // 播放
                audioSource.Play();
            });

            // 添加当受伤就隐藏特效效果
            AddBeHurtHideEffect(effectController);
            // 设置技能攻击命中为false
            isSkillAttackHit = false;
            // 添加子集
            effectController.transform.SetParent(transform);
            // 设置坐标
            effectController.transform.position = (Vector2)transform.position;
            // 设置旋转
            effectController.transform.rotation = BodyDirection.rotation;
            // 设置允许存在的时间
            effectController.SetAllowExistTime(skillAttackStayTime);
            // 设置事件帧动作字典
            effectController.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>()
            {
                // 第40帧时
                { 40, () =>
                    {
                        // 开启碰撞器
                        effectController.OpenClosedCollider(true);
                    }
                },
            });
            // 添加当停留在碰撞器时的触发操作
            effectController.AddOnTriggerStayCallBack("Stay_Player", (other) =>
            {
                // 当已经死亡了时
                if (IsDeath)
                {
                    // 不再处理
                    return;
                }
                // 当触碰到了的物体时玩家（触发效果的只能是玩家）
                if (other.transform.tag == "Player")
                {
                    // 玩家的角色控制器
                    PlayerController playerController = other.GetComponent<PlayerController>();
                    // 无角色控制器时 || 玩家不允许被碰撞时
                    if (!playerController || playerController.IsNotBeHurt)
                    {
                        // 不再处理
                        return;
                    }
                    // 计算他们角色的X上的距离
                    float distance = Mathf.Abs(effectController.transform.position.x - playerController.transform.position.x);
                    // Only horizontal distance counts, and Y is ignored. The effect sits at the
                    // enemy's position. With the enemy at x = 0 facing right and the player at x =
                    // 6, each stay callback moves the player 0.5 along -BodyDirection.right: 5.5,
                    // 5.0, 4.5, 4.0. The next check finds 4 ≤ 4 and takes the hit branch. That
                    // branch sets the shared flag, blocks animation breaking, cross-fades to
                    // SkillAttackHit and pools the effect, so no further stay callbacks move the
                    // player.
                    if (distance <= 4)
                    {
                        // 设置为技能攻击已经命中
                        isSkillAttackHit = true;
                        // 不允许打断动画
                        allowBreakAnimation = false;
                        // 动画状态器 交叉渐变道动画状态
                        CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack.SkillAttackHit", 0.25f);
                        // 推入池子
                        effectController.PushPool();
                    }
                    else
                    {
                        // 距离的值
                        float distanceValue = 0.5f;
                        // 将玩家向反方向拉近
                        playerController.transform.position += -BodyDirection.right * distanceValue;
                    }
                }
            });
            // 添加播放时完成后的回调方法
            effectController.SetStopCallBack(() =>
            {
                // 当已经死亡了时
                if (IsDeath)
                {
                    // 不再处理
                    return;
                }
                // 当不是受伤状态，并且，技能攻击没有命中时
                if (!ToolExpand.IsInEnumParams<CharacterAnimationStatusEnum>(CurrentAnimationStatus, CharacterAnimationStatusEnum.受伤) && !isSkillAttackHit)
                {
                    // 攻击完成
                    AttackEnd();
                }
            });
        }, needSaveFileData: false, followOwnerDisappear: true);

    }

    /// <summary>
    /// 创建技能攻击命中效果
    /// </summary>
    public void CreateSkillAttackHitEffect()
    {
        // 资源预制体的路径名称
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_SkillAttackHit";
        // 创建特效
        ToolExpand.CreateEffect(effectPrefabPath, this, -Vector3.positiveInfinity, default, (effectController) =>
        {
            // The sword found during initialization is preferred. The damage is 15 + (AtMapIndex −
            // 1) × 15 × the attack percentage, so map 3 with 0.2 gives 15 + 30 × 0.2 = 21. The
            // effect is parented to the weapon at zero local offset and rotation so it follows the
            // blade. Its collider opens at frame 7 with knockback (30, 0) and a 0.15 s shake of
            // strength 35, and closes at frame 17.
            Transform weapon = weapon_Sword;
            // When no sword transform was found, the attach point is looked up under a shoulder
            // bone chosen by facing. A positive BodyDirection.right.x uses the right shoulder and
            // the WeaponTake_RightHand tag. Zero or negative uses the left shoulder and
            // WeaponTake_LeftHand.
            if (!weapon)
            {
                // 判断是不是朝向右
                weapon = BodyDirection.right.x > 0 ?
                    // 获取右肩部骨骼变换
                    ToolExpand.FindTransformByTag(CharacterAnimator.GetBoneTransform(HumanBodyBones.RightShoulder), "WeaponTake_RightHand") :
                    // 获取左肩部骨骼变换
                    ToolExpand.FindTransformByTag(CharacterAnimator.GetBoneTransform(HumanBodyBones.LeftShoulder), "WeaponTake_LeftHand");
            }
            // 设置伤害的值
            effectController.SetHurtValue(15 + ((AtMapIndex - 1) * 15) * CharacterData.AdditionalAttackPowerPercentage);
            // 添加到武器的子集
            effectController.transform.SetParent(weapon);
            // 设置坐标
            effectController.transform.localPosition = Vector3.zero;
            // 设置旋转
            effectController.transform.localRotation = Quaternion.identity;
            // 设置事件的帧动作
            effectController.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>()
            {
                // 第7帧时
                { 7, () =>
                    {
                        // 开启碰撞器
                        effectController.OpenClosedCollider(true, true, new Vector3(30, 0), 0.15f, Vector2.one * 35);
                    }
                },
                // 第17帧时
                { 17, () =>
                    {
                        // 关闭碰撞器
                        effectController.OpenClosedCollider(false);
                    }
                },
            });
        }, needSaveFileData: false, followOwnerDisappear: true);
    }
}
