/*
 * Controls a cliff-map sword enemy that stays hidden until a fight begins, then appears through a
 * teleport effect and disappears again when the fight ends. When the target gets too far away or
 * the enemy crosses its movement border, TeleportChase casts a ray near the target and, if it hits
 * ground, TeleportSwordsman moves the enemy there. This can happen at most one or two times per
 * fight, after which the fight ends. The isTeleporting flag is shared by the chase,
 * attack-animation and ready-attack code so that no attack starts mid-teleport. The normal attack
 * spawns a left- or right-facing slash effect whose collider is switched on and off on animation
 * frames, and the skill spawns a ring of eight shurikens and starts an 8-second cooldown.
 * InitCharacterController sets the resource paths that every effect and sound method builds on, so
 * it has to run first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

// 敌人-悬崖地图-剑
public class Enemy_CliffSwordsmanController : EnemyController
{
    /// <summary>
    /// 技能攻击的冷却时间
    /// </summary>
    private readonly float skillAttackCDTime = 8;

    /// <summary>
    /// 允许释放技能
    /// </summary>
    private bool allowSkillAttack = true;

    /// <summary>
    /// 标记是否正在释放瞬移
    /// </summary>
    private bool isTeleporting;

    /// <summary>
    /// 最大瞬移次数
    /// </summary>
    private int maxTeleportCount;

    /// <summary>
    /// 技能攻击飞镖效果控制器（旋转特效，监听碰撞）
    /// </summary>
    private readonly List<EffectController> skillShurikenEffectList = new List<EffectController>();

    /// <summary>
    /// 瞬移次数（用完次数后回到待机战斗模式）
    /// </summary>
    private int teleportCount;

    /// <summary>
    /// 是否处于显现状态
    /// </summary>
    private bool isShowUp;


    /// <summary>
    /// Sets the randomized movement and timing values (for example Speed falls between 2.5 and
    /// 3.5). maxTeleportCount uses the integer Random.Range overload, so its value is 1 or 2. The
    /// stats come from save data if it is given, otherwise they are generated. The enemy is then
    /// snapped to the ground and starts hidden.
    /// </summary>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        // loadResourcesPrefabsPath and soundResourcesPrefabsPath are the prefixes for every effect
        // and sound name that the later methods build.
        ResourcePrefabPath = "Prefabs/RandomMap/Cliff/EnemyPrefabs/Cliff_Swordsman";
        // 设置预制体路径
        loadResourcesPrefabsPath = "Prefabs/Enemy/Cliff/Swordsman/";
        // 设置预制体音效路径
        soundResourcesPrefabsPath = "Enemy/Cliff/Swordsman/";
        // 设置移动速度
        Speed = 3 + Random.Range(-0.5f, 0.5f);
        // 设置战斗模式下移动速度
        FightingMoveSpeed = 15 + Random.Range(-0.5f, 0.5f);
        // 设置攻击间隔（准备进行攻击的时间，远程和近战需要作为设置区分）
        AttackIntervalTime = Random.Range(0.25f, 1f);
        // 设置等待的时间
        WaitMoveTime = Random.Range(0.5f, 1);
        // 设置允许移动的时间
        AllowMovingTime = Random.Range(5, 10f);
        // 设置受击僵直减少韧性度
        beHurtToDizzyThreshold = 0.9f;
        // 设置固定的攻击方式
        fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.左手;
        // 设置允许瞬移的最大次数
        maxTeleportCount = Random.Range(1, 3);
        // 设置允许瞬移的剩余次数
        teleportCount = maxTeleportCount;
        // 设置角色所在的地图中的位置
        AtMapIndex = 2;

        // 如果有角色存档数据，就直接使用存档数据创建出对应的角色
        if (characterSaveFileData != null)
        {
            // A saved character keeps its stored stats, so none of the generated values below are
            // applied to it.
            CharacterData = characterSaveFileData.CharacterData;
            // Only toughness is recovered for a loaded character. HP stays at the saved value.
            RestoreToughness(); // 恢复韧性度
        }
        else // 没有角色存档数据，就进行初始化
        {
            // With AtMapIndex fixed at 2, the factor (AtMapIndex - 1) is 1, so MaxHP = 60 + 60 *
            // r. For example, r = 0.5 gives 90.
            float initMaxHP = 60; // 初始化生命数值
            // 根据数值创建出角色数据
            CharacterData = new CharacterDataClass
            {
                MaxHP = initMaxHP + (AtMapIndex - 1) * initMaxHP * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 10,
                AdditionalAttackPowerPercentage = Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                MaxToughness = 40,
                RestoreToughnessTime = 20,
                RestoreToughnessValue = 10,
                BeHurtLevel = 2
            };
            // Scales attack by the same map factor. With a 0.2 bonus percentage, AttackPower = 10
            // + 1 * 10 * 0.2 = 12.
            CharacterData.AttackPower = CharacterData.AttackPower + (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;
            // A new enemy starts at full HP and full toughness, so the damage check before showing
            // the UI in ToFighting is false on first appearance.
            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }

        // Runs after CharacterData has been assigned on both branches. The ground snap that
        // follows casts up to 100 units and keeps the current x and z.
        base.InitCharacterController(characterSaveFileData);
        // 创建时，取到地面高度，取到后对角色位置进行指定的矫正
        if (GetGround(out groundHitInfo, Vector3.zero, Vector3.zero, 100))
            transform.position = new Vector3(transform.position.x, groundHitInfo.point.y, transform.position.z);

        // 开始时隐藏身体
        HideBody();
        // 默认允许执行动作
        AllowAction = true;
    }


    /// <summary>
    ///     每帧更新
    /// </summary>
    protected override void Update()
    {
        // 不是死亡状态，默认在显现阶段都允许执行动作
        if (!IsDeath)
            if (!isShowUp)
                AllowAction = true;
        // While the enemy is alive and still hidden, AllowAction is forced back to true every
        // frame before the base update runs.
        base.Update();
    }


    /// <summary>
    ///     切换到战斗模式
    /// </summary>
    public override void ToFighting()
    {
        // The base switch to fighting happens first. The reveal below only happens when the enemy
        // is still hidden.
        base.ToFighting();
        // Being hidden is the only condition for the reveal. The enemy is hidden after init and
        // again after every fight.
        if (!isShowUp) // 如果没有显现，就直接显现
        {
            // The flag is set right away, not when the effect finishes, so a second ToFighting
            // call during the reveal animation cannot spawn a second reveal.
            isShowUp = true;
            // The body stays invisible until frame 12 of this teleport effect. The sound and the
            // frame event are attached only after the effect has loaded.
            ToolExpand.CreateEffect(
                loadResourcesPrefabsPath + "Effect_Teleport",
                this,
                transform.position,
                Quaternion.identity,
                effectController =>
                {
                    // The "Show" sound is parented to the effect object, so it plays at the reveal
                    // position.
                    BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject,
                        soundResourcesPrefabsPath + "Show", audioSource => { audioSource.Play(); }, true);
                    // Frame 12 is the visible moment of the reveal. The body appears and the
                    // animator is switched back on, since HideBody turned it off.
                    effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                    {
                        {
                            12, () =>
                            {
                                // 显示身体、UI
                                ShowHideBody(true);
                                // The health UI is shown only if the enemy is already damaged, so
                                // an unhurt enemy appears without bars.
                                if (CharacterData.HP < CharacterData.MaxHP)
                                    ShowHideUIList(true);
                                // 允许执行动作
                                if (!AllowAction)
                                    AllowAction = true;
                                // Animator组件恢复正常
                                CharacterAnimator.enabled = true;
                            }
                        }
                    });
                });
        }
    }

    #region 行为重写

    /// <summary>
    /// 超过允许追逐的距离时的行为
    /// </summary>
    protected override void ExceedChaseDistanceBehavior()
    {
        // 瞬移追赶目标
        TeleportChase();
    }


    /// <summary>
    /// 超过允许移动的边界时的行为
    /// </summary>
    protected override void ExceedMoveBorderBehavior()
    {
        // Crossing the border gets the same response as losing the target: a teleport toward the
        // target, or the end of the fight if no teleports are left.
        TeleportChase();
    }


    /// <summary>
    /// 播放攻击动画
    /// </summary>
    protected override void PlayAttackAnimation()
    {
        // While a teleport is in progress, the attack is ended immediately and no animation plays.
        if (isTeleporting)
        {
            // Ending the attack here lets the base attack cycle continue instead of waiting for an
            // animation that never starts.
            AttackEnd();
            return;
        }

        // AttackWayIndex is always set to 1 here. CreateAttackEffect reads it back, so the normal
        // attack always uses the AttackWayA effect.
        CharacterAnimator.SetFloat("AttackWayIndex", 1);
        // 过渡到攻击动作
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 0.25f, 0);
    }


    /// <summary>
    ///     战斗结束
    /// </summary>
    protected override void FightingFinish()
    {
        // Refills the teleport budget so that each fight gets 1 or 2 chases again. The enemy then
        // hides until the next ToFighting.
        base.FightingFinish();
        // 更新瞬移次数
        teleportCount = maxTeleportCount;
        // 隐藏身体
        HideBody();
    }


    /// <summary>
    /// 准备攻击的计时（瞬移过程中暂停计时）
    /// </summary>
    protected override void ReadyAttackTiming()
    {
        // The "ReadyAttack" countdown lasts AttackIntervalTime and is given defaultAttackTime as
        // its starting value. The !isTeleporting condition holds the countdown while a teleport
        // runs.
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "ReadyAttack", AttackIntervalTime, 0, () =>
        {
            // If an attack is already running when the countdown completes, the enemy is not
            // marked ready, so a second attack is not queued.
            if (isAttacking)
                return;
            // Setting isReadyAttack lets the base logic start the next attack. defaultAttackTime
            // is reset so the next countdown starts from zero.
            isReadyAttack = true;
            defaultAttackTime = 0;
        }, null, () => !isTeleporting, null, null, defaultAttackTime);
    }


    /// <summary>
    /// 隐藏身体
    /// </summary>
    private void HideBody()
    {
        // 隐藏身体
        ShowHideBody(false);
        // 锁定动画播放
        CharacterAnimator.enabled = false;
        // 设置为没有显现
        isShowUp = false;
        // 隐藏UI（血条和韧性槽）
        ShowHideUIList(false);

        // 播放隐藏时的效果（只有效果需要隐藏，身体同样隐藏）
        ToolExpand.CreateEffect(
            loadResourcesPrefabsPath + "Effect_Teleport",
            this, transform.position, Quaternion.identity,
            effectController =>
            {
                // The callback first returns if the audio source is missing. The "Hide" sound
                // plays only when the enemy is within 35 units (2D distance) of the camera, so a
                // far-off enemy hiding makes no sound.
                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject,
                    soundResourcesPrefabsPath + "Hide", audioSource =>
                    {
                        // 播放音效前，最好进行判断（如果加载到音频资源只有几分之一秒取消了加载或者对象被销毁）
                        if (!audioSource) return;
                        // 不是环境音效，音量大小受音频源组件和摄像机位置控制
                        // 如果摄像机距离音频对象比较远，就听不到了
                        if (Vector2.Distance(transform.position, BaseSingleManage<CameraManage>.Instance.CameraTransform.position) < 35)
                            audioSource.Play();
                    }, true);
            }
        );
    }


    /// <summary>
    ///     受击行为开始
    /// </summary>
    public override void BeHurtStart()
    {
        // 允许打断动作，并且正在攻击时（必须是攻击的固定时长内，攻击结束后不允许打断动作）
        if (allowBreakAnimation && isAttacking)
        {
            // 结束技能的持续计时
            ToolExpand.TimeExpand.StopCountdownTiming(this, "SkillAttack");
            // 重新开启技能的持续计时（只需重新计时，因为被打断动作后，还是需要进行技能的间隔计时的）
            ToolExpand.TimeExpand.StartCountdownTiming(this, this, "SkillAttack", skillAttackCDTime, 0, () => { allowSkillAttack = true; });
        }

        // 调用基类
        base.BeHurtStart();
    }

    #endregion

    #region 自定义行为

    /// <summary>
    /// 瞬移追逐
    /// </summary>
    private void TeleportChase()
    {
        // 如果正在瞬移过程当中，就返回不再执行
        if (isTeleporting)
            return;
        // 重置为idle状态
        ResetToIdle(false);

        // 没有瞬移的次数后，就回到待机战斗状态
        if (teleportCount <= 0)
        {
            // When no teleports are left, the fight ends instead of chasing. FightingFinish then
            // refills the count and hides the body.
            EndFighting();
            return;
        }

        // The ray starts at the target's body and points along the target's right direction tilted
        // by 60 degrees about its forward axis. A coin flip picks one of two mirrored sides.
        Ray ray; // 用于检测的射线
        // 随机生成一个方向（从玩家身后一定距离处选择一个点出现）
        var angleSym = ToolExpand.RandomProbability(50f) ? 1 : -1;
        // Flipping both the rotation axis and the right vector by angleSym gives the same tilt
        // with the sideways component reversed. For example, when angleSym is -1 the ray goes to
        // the target's other side at the same angle.
        ray = new Ray(targetController.BodyDirection.position,
            Quaternion.AngleAxis(-60, targetController.BodyDirection.forward * angleSym)
            * targetController.BodyDirection.right * angleSym);

        // A teleport happens only if something tagged Ground or ThroughGround on SceneObjectLayer
        // lies within 5 units. If the cast misses, nothing changes and the teleport count is not
        // spent.
        if (Physics.Raycast(ray, out var hitInfo, 5f, LayerMask.GetMask("SceneObjectLayer")))
            if (hitInfo.transform.tag == "Ground" || hitInfo.transform.tag == "ThroughGround")
            {
                // 设置正在瞬移状态
                isTeleporting = true;
                // 减少次数
                teleportCount -= 1;
                // 停止攻击
                AttackEnd();

                // The enemy arrives at the hit x on top of the hit collider. The callback ends the
                // attack again and clears isTeleporting, which also lets the ReadyAttack countdown
                // run again.
                TeleportSwordsman(hitInfo.point.x, hitInfo.collider, () => { AttackEnd(); isTeleporting = false; });
            }
    }


    /// <summary>
    /// 创建攻击效果
    /// </summary>
    public void CreateAttackEffect()
    {
        // Frame numbers are animation events counted at 12 per second. For example, frames 5 to 10
        // keep the hitbox open from about 0.42 s to about 0.83 s.
        int startColliderFrame = 0; // 自定义动画的帧数值（每12帧为1秒）
        int endColliderFrame = 0;
        Vector3 attackForce = Vector3.zero;
        // 自定义抖动属性
        float cameraShakeTime = 0;
        // The shake strength defaults to negative infinity. Only case 1 replaces it, and every
        // other case returns before it is used.
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;


        // An empty effect name means the current attack way has no effect, and the method stops at
        // the check below.
        var effect_attackWayName = string.Empty; // 效果预制体的名称
        // 资源包-音效路径
        var soundPreabsPath = string.Empty;
        // The index is read back from the animator, where PlayAttackAnimation sets it to 1.
        switch (CharacterAnimator.GetFloat("AttackWayIndex"))
        {
            // Case 1 pushes hit targets with a force of (10, 0). Its shake strength of Vector2.one
            // * 10 becomes (10, 10, 0) when stored as a Vector3.
            case 1:
                effect_attackWayName = "Effect_AttackWayA";
                soundPreabsPath = "AttackWayA";
                startColliderFrame = 05;
                endColliderFrame = 10;
                attackForce = new Vector3(10, 0);
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector2.one * 10;
                break;
            // Case 2 assigns nothing, so an index of 2 produces no effect at all.
            case 2:
                break;
        }

        // Stops here when the index matched no case that set a name.
        if (string.IsNullOrEmpty(effect_attackWayName))
            return;
        // The suffix follows the body's facing: a positive right.x selects the _Right prefab and
        // anything else selects _Left.
        effect_attackWayName += BodyDirection.right.x > 0 ? "_Right" : "_Left";
        // The path prefix is added after the suffix, so the final name is the folder, then the
        // attack way, then the side.
        effect_attackWayName = loadResourcesPrefabsPath + effect_attackWayName;
        // The effect is created at negative infinity and placed in the callback. There it becomes
        // a child of the enemy at the enemy's x and y with z set to 0, because of the Vector2
        // cast.
        ToolExpand.CreateEffect(effect_attackWayName,
            this, Vector3.negativeInfinity, Quaternion.identity,
            effectController =>
            {
                // 添加受击隐藏逻辑（隐藏角色身体就不在显示了）
                AddBeHurtHideEffect(effectController);

                // 将特效变换为敌人的子对象
                effectController.transform.SetParent(transform);
                // 更换位置
                effectController.transform.position = (Vector2)transform.position;
                // 如果起止帧数相同，就直接返回
                if (startColliderFrame == endColliderFrame)
                    return;

                // 监听动画中的事件
                effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                {
                    {
                        startColliderFrame, () =>
                        {
                            // 显示碰撞
                            effectController.OpenClosedCollider(true, true, attackForce, cameraShakeTime, cameraShakeStrength);
                        }
                    },
                    {
                        endColliderFrame, () =>
                        {
                            // 关闭碰撞
                            effectController.OpenClosedCollider(false);
                        }
                    }
                });
                // The attack sound is attached only if the case set a sound name, and it is
                // parented to the slash effect.
                if (!string.IsNullOrEmpty(soundPreabsPath))
                    BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject,
                        soundResourcesPrefabsPath + soundPreabsPath, audioSource => { audioSource.Play(); }, true);
            });
    }


    /// <summary>
    /// 创建技能攻击的效果
    /// </summary>
    public void CreateSkillAttackEffect()
    {
        // 创建技能攻击的起始效果
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_SkillAttackStart",
            this, transform.position, BodyDirection.rotation,
            effectController =>
            {
                // Everything happens only when the start effect stops. Interruption is turned off
                // first, so hits during the shurikens do not restart the cooldown in BeHurtStart.
                effectController.SetStopCallBack(() =>
                {
                    // 不允许打断动作（保障技能效果不会因为受击被打断）
                    allowBreakAnimation = false;
                    // 技能攻击冷却时间，允许技能攻击
                    ToolExpand.TimeExpand.StartCountdownTiming(this, this, "SkillAttack", skillAttackCDTime, 0,
                        () => { allowSkillAttack = true; });
                    // 创建固定数量（基础特效数量是8，要使用依据基础特效的除法处理技能数量）的飞镖
                    var skillAttackEffectName = loadResourcesPrefabsPath + "Effect_SkillAttackShuriken";
                    // Integer division gives a step of 1, so the loop creates all eight shurikens.
                    var offsetAngle = 8 / 8; // 偏移的角度
                    // With i from 0 to 7 and 360 / 8 = 45, the shurikens point at 0, 45, 90, and
                    // so on up to 315 degrees around the forward axis.
                    for (var i = 0; i < 8; i += offsetAngle)
                    {
                        // Each shuriken's rotation turns its local right axis, so the push at
                        // frame 0 sends it straight outward along its own ray of the ring.
                        var rotation = Quaternion.AngleAxis(360 / 8 * i, Vector3.forward);
                        // Each shuriken is moved to the body's x and y, lives 0.5 seconds, and at
                        // frame 0 turns on its collider and is pushed 25 units along its right.
                        ToolExpand.CreateEffect(skillAttackEffectName, this, Vector3.negativeInfinity, rotation,
                            skillShuriken_effectController =>
                            {
                                // 移动位置
                                skillShuriken_effectController.transform.position = (Vector2)BodyDirection.position;
                                // 修改存在时间
                                skillShuriken_effectController.SetAllowExistTime(0.5f);
                                // 监听动画事件
                                skillShuriken_effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                                {
                                    {
                                        0, () =>
                                        {
                                            // 特效对象开启碰撞体
                                            skillShuriken_effectController.OpenClosedCollider(true);
                                            // 给特效对象添加推力
                                            skillShuriken_effectController.AddForce(skillShuriken_effectController
                                                .transform.right * 25);
                                        }
                                    }
                                });
                            });
                    }
                });
            });
    }


    /// <summary>
    /// 剑敌人的瞬移
    /// </summary>
    /// <param name="teleportPointX">出现的位置X</param>
    /// <param name="teleportPointCollider">出现位置所在的碰撞体</param>
    /// <param name="callBack">瞬移完成后的回调</param>
    private void TeleportSwordsman(float teleportPointX, Collider teleportPointCollider,
        UnityAction callBack = null)
    {
        // The rigidbody collider is turned off before the enemy moves, so the glide toward the
        // target point is not blocked by collisions.
        ShowHideRigidbodyCollider(false);
        // The tailing effect is created first so that it can follow the enemy during the glide.
        var effectPreabsPath = loadResourcesPrefabsPath + "Effect_Teleport_Tailing";
        // Both effects are nested: the teleport effect is created only after the tailing effect
        // has loaded, so ec_TeleportTailing is always set when frame 12 fires.
        ToolExpand.CreateEffect(effectPreabsPath,
            this, transform.position, default, ec_TeleportTailing =>
            {
                // This reassigns the captured variable, so the arrival effect created later in the
                // finish callback also uses "Effect_Teleport".
                effectPreabsPath = loadResourcesPrefabsPath + "Effect_Teleport";
                // The departure effect plays the "Hide" sound. Its frame 12 makes the body
                // invisible and starts the glide.
                ToolExpand.CreateEffect(effectPreabsPath, this,
                    transform.position, default,
                    ec_Teleport =>
                    {
                        // 播放音效
                        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Teleport.gameObject,
                            soundResourcesPrefabsPath + "Hide",
                            audioSource => { audioSource.Play(); },
                            true);
                        // 给瞬移特效设置帧事件
                        ec_Teleport.SetEventActionDictionary(new Dictionary<int, UnityAction>
                        {
                            {
                                12, () =>
                                {
                                    // 在第12帧，隐藏对象
                                    ShowHideBody(false);
                                    // 让尾巴效果跟随角色
                                    ec_TeleportTailing.transform.SetParent(transform);
                                    // The tail is attached at the enemy's origin so it travels
                                    // with the hidden body.
                                    ec_TeleportTailing.transform.localPosition = Vector3.zero;

                                    // 计算最后一次移动的目标点
                                    var teleportPosition = new Vector3(teleportPointX, teleportPointCollider.bounds.max.y,
                                        transform.position.z); // 对应X位置的模型最高点
                                    // 计算方向
                                    Vector3 direction = (teleportPosition - transform.position).normalized;
                                    // The "Teleport" countdown repeats the step callback. The
                                    // finish callback runs once the last predicate returns true.
                                    ToolExpand.TimeExpand.StartCountdownTiming(this, this, "Teleport", 0, -1, () =>
                                        {
                                            // 一直向目标点移动
                                            teleportPosition = new Vector3(teleportPointX,
                                                teleportPointCollider.bounds.max.y, transform.position.z); // 对应X位置的模型最高点
                                            // Each step moves 0.75 units (0.05 * 15) toward the
                                            // top of the collider at the chosen x. The target is
                                            // recomputed every step because the collider bounds
                                            // are read each time.
                                            transform.Translate(
                                                (teleportPosition - transform.position).normalized * (0.05f * 15f),
                                                Space.World);
                                        },
                                        () =>
                                        {
                                            // 移动位置
                                            transform.position = new Vector3(teleportPointX,
                                                teleportPointCollider.bounds.max.y, transform.position.z);
                                            // 创建显示对应位置的效果
                                            ToolExpand.CreateEffect(effectPreabsPath,
                                                this, transform.position, default,
                                                ec_Teleport_new =>
                                                {
                                                    // 播放音效
                                                    BaseSingleManage<SoundManage>.Instance.CreateSound(
                                                        SoundTypeEnum.特效音效, ec_Teleport_new.gameObject,
                                                        soundResourcesPrefabsPath + "Show",
                                                        audioSource => { audioSource.Play(); },
                                                        true);
                                                    // 设置第12帧显示身体
                                                    ec_Teleport_new.SetEventActionDictionary(
                                                        new Dictionary<int, UnityAction>
                                                        {
                                                            {12, () => { ShowHideBody(true); }},
                                                            {
                                                                14, () =>
                                                                {
                                                                    // 让尾巴效果脱离父对象
                                                                    ec_TeleportTailing.transform.SetParent(null);
                                                                    // Detaching at frame 14 leaves the tail where the
                                                                    // enemy reappeared. The completion callback waits
                                                                    // until frame 24.
                                                                    ec_TeleportTailing.transform.position =
                                                                        transform.position;
                                                                }
                                                            },
                                                            {
                                                                24, () =>
                                                                {
                                                                    // 设置位置的回调
                                                                    // 攻击动作过渡回来后，执行后续的回调操作
                                                                    callBack?.Invoke();
                                                                }
                                                            }
                                                        });
                                                });
                                        }, null, () =>
                                        {
                                            // 距离目标点的方向
                                            var dotDirection = Vector3.Dot(
                                                (teleportPosition - transform.position).normalized, direction);
                                            // 如果接近目标点了，或者方向变化了（已经远超目标点了）就完成
                                            if (Vector3.Distance(teleportPosition, transform.position) <= 0.1f || dotDirection <= 0)
                                                return true;
                                            // The glide ends when the enemy is within 0.1 units of
                                            // the target or the dot product drops to zero or
                                            // below. That happens when a 0.75-unit step overshoots
                                            // the target and reverses the remaining direction.
                                            return false;
                                        });
                                }
                            }
                        });
                    });
            });
    }

    #endregion
}
