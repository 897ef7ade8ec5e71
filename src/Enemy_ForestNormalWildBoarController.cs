/*
 * Sets up a forest boar enemy with randomized movement and attack timing and either restored or
 * freshly built stats, then drives its two attacks. PlayAttackAnimation picks a melee or a charge
 * animation from the horizontal gap to the target. The public Create methods spawn the matching
 * effects and sounds: a charge-up effect pinned to the head point, a melee effect whose collider
 * is switched by frame events, and a charge effect that calls AttackForceX(25) and, when it stops,
 * cancels that force and cross-fades to SkillAttackEnd. Effect and sound paths are built from the
 * two prefixes set in InitCharacterController, so that method must run before any Create method.
 */
using UnityEngine;

/// <summary>
/// 丛林野猪 E类Enemy
/// </summary>
public class Enemy_ForestNormalWildBoarController : EnemyController
{
    /// <summary>
    /// 头部位置
    /// </summary>
    Transform headPoint;

    /// <summary>
    /// Fills this enemy's tuning fields, then builds or restores CharacterData, and hands off to
    /// the base initializer last.
    /// </summary>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        ResourcePrefabPath = "Prefabs/RandomMap/Forest/EnemyPrefabs/Forest_NormalWildBoar";

        // Prefix for every effect prefab created below, for example "Effect_Attack" becomes
        // "Prefabs/Enemy/Forest/NormalWildBoar/Effect_Attack".
        loadResourcesPrefabsPath = "Prefabs/Enemy/Forest/NormalWildBoar/";
        soundResourcesPrefabsPath = "Enemy/Forest/NormalWildBoar/";

        // 这是初始移动速度
        Speed = 6 + Random.Range(-0.5f, 0.5f);

        // 战斗移动速度
        FightingMoveSpeed = Speed;

        // 攻击间隔时间
        AttackIntervalTime = Random.Range(0.25f, 1f);

        // 等待移动时间
        WaitMoveTime = Random.Range(0.5f, 1f);

        // 允许移动时间
        AllowMovingTime = Random.Range(5f, 10f);

        // 受击进入眩晕的阈值,[0-1]是无眩晕,[大于1]是必眩晕
        beHurtToDizzyThreshold = 0.9f;

        // Set to false even though PlayAttackAnimation also has a close-range branch; the boar
        // uses both its melee and its charge attack.
        isCloseCombatEnemy = false;

        // 获取头部位置点
        headPoint = ToolExpand.FindTransformByName(transform, "HeadPoint");

        // 初始化
        AtMapIndex = 1;

        // 存档恢复
        if (characterSaveFileData != null)
        {
            // The saved data object is assigned as is, so HP and toughness carry over instead of
            // being refilled.
            CharacterData = characterSaveFileData.CharacterData;

            // Called only on the restore path; the fresh path below sets Toughness to MaxToughness
            // directly.
            RestoreToughness();
        }
        else
        {
            // 默认80血量
            float normalMaxHp = 80;
            // With AtMapIndex fixed at 1 the bonus term is zero, so MaxHP is exactly 80;
            // Random.Range is still called but its result is multiplied by 0.
            CharacterData = new CharacterDataClass()
            {
                MaxHP = normalMaxHp + (AtMapIndex - 1) * normalMaxHp * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 15,
                AdditionalAttackPowerPercentage = Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                MaxToughness = 60,
                RestoreToughnessTime = 20,
                RestoreToughnessValue = 10,
                BeHurtLevel = 2
            };
            // Scales attack by map depth: at AtMapIndex 1 it stays 15, while at index 3 with a
            // percentage of 0.2 it would be 15 + 2 * 15 * 0.2 = 21.
            CharacterData.AttackPower += (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;
            // A new enemy starts at full HP and full toughness.
            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }

        // Runs only after CharacterData is assigned on either path, so the base initializer sees
        // this enemy's values.
        base.InitCharacterController(characterSaveFileData);
    }

    /// <summary>
    /// 播放攻击动画
    /// </summary>
    protected override void PlayAttackAnimation()
    {
        // 攻击时
        // 如果在近身距离
        if (Mathf.Abs(transform.position.x - targetController.transform.position.x) <= CloseAttackDistance)
        {
            // Only the x gap is compared, so height difference is ignored; for example, with the
            // boar at x 3 and the target at x 5 the gap is 2, which plays the melee Attack if
            // CloseAttackDistance is at least 2.
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 0.25f);
        }
        else
        {
            // 播放远程技能攻击动画
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack.SkillAttackStart", 0.25f);
        }
    }

    /// <summary>
    /// 攻击结束时后
    /// </summary>
    protected override void AttackFinish()
    {
        base.AttackFinish();
    }

    /// <summary>
    /// 创建攻击开始特效
    /// </summary>
    public void CreateAttackStartEffect()
    {
        // Without a "HeadPoint" child neither the charge-up effect nor its sound is created.
        if (!headPoint) return;

        // 创建头部攻击蓄力特效
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_AttackStart", this, Vector3.negativeInfinity, new Quaternion(),
            effectController =>
            {
                // 设置父类到头部点
                effectController.transform.SetParent(headPoint);

                // 设置本地坐标
                effectController.transform.localPosition = Vector3.zero;

                // 设置头部旋转
                effectController.transform.localRotation = Quaternion.identity;
            }, false, true);

        // 创建攻击蓄力特效音效
        SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "Attack", audioSource =>
        {
            // Skips playback when no audio source is supplied to the callback.
            if (!audioSource) return;

            audioSource.Play();

        }, true);
    }

    /// <summary>
    /// 创建攻击特效
    /// </summary>
    public void CreateAttackEffect()
    {
        // 开启碰撞体的帧数
        int startColliderFrame = 2;

        // 关闭碰撞体的帧数
        int endColliderFrame = 10;

        // 攻击力
        Vector3 attackForce = new Vector3(15, 0);

        // 抖动时间
        float cameraShakeTime = 0.15f;

        // 相机抖动幅度
        Vector3 cameraShakeStrength = Vector2.one * 10;

        // 创建攻击特效
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_Attack", this, Vector3.negativeInfinity, new Quaternion(),
            effectController =>
            {
                // 添加受击掉落效果
                AddBeHurtHideEffect(effectController);

                // 设置父类到自身
                effectController.transform.SetParent(transform);

                // 设置位置
                effectController.transform.position = (Vector2)transform.position;

                // 设置角度
                effectController.transform.rotation = BodyDirection.rotation;

                // 播放效果时的关键帧事件
                if (startColliderFrame == endColliderFrame) return;

                // The equality check just above matters because a Dictionary collection
                // initializer throws ArgumentException on duplicate keys; here the collider opens
                // at frame 2 with force (15, 0) and a 0.15 s shake of strength (10, 10, 0), and
                // closes at frame 10.
                effectController.SetEventActionDictionary(new System.Collections.Generic.Dictionary<int, UnityEngine.Events.UnityAction>()
                {
                    { startColliderFrame, () => effectController.OpenClosedCollider(true,true,attackForce,cameraShakeTime,cameraShakeStrength) },
                    { endColliderFrame, () => effectController.OpenClosedCollider(false) }
                });
            }, false, true);
    }

    /// <summary>
    /// 技能攻击停留时间
    /// </summary>
    private readonly float skillAttackStayTime = 1f;

    /// <summary>
    /// 创建技能攻击开始的特效
    /// </summary>
    public void CreateSkillAttackStartEffect()
    {
        // 创建技能攻击开始特效
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_SkillAttackStart", this, transform.position, BodyDirection.rotation,
            null, false, true);

        // 创建技能攻击音效
        SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "SkillAttack", audioSource =>
        {
            if (!audioSource) return;

            audioSource.Play();

        }, true);
    }

    /// <summary>
    /// 创建技能攻击特效
    /// </summary>
    public void CreateSkillAttackEffect()
    {
        // 创建技能攻击特效
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_SkillAttack", this, Vector3.negativeInfinity, BodyDirection.rotation,
            effectController =>
            {
                // 设置父类到自身
                effectController.transform.SetParent(transform);

                // 设置位置
                effectController.transform.position = (Vector2)transform.position;

                // Limits the charge effect to skillAttackStayTime, 1 second; its stop callback
                // below is what cancels the force and plays the end animation.
                effectController.SetAllowExistTime(skillAttackStayTime);

                // 赋予剧烈的速度进行翻转
                AttackForceX(25);

                // 设置实体化执行时回调
                effectController.SetUpdateCallBack(() =>
                {
                    // 开启碰撞体攻击
                    effectController.OpenClosedCollider(true, true, new Vector3(30, 0), 0f, Vector3.zero);

                    // 摄像机进行抖动
                    if (!CameraManage.Instance.IsShake)
                    {
                        // Checks IsShake first, so this light 0.02 s shake of strength 5 is
                        // requested only when no shake is already running and never cuts a
                        // stronger one short.
                        CameraManage.Instance.Shake(0.02f, Vector2.one * 5);
                    }
                });

                // 设置停止时回调
                effectController.SetStopCallBack(() =>
                {
                    // 关闭碰撞体攻击
                    effectController.OpenClosedCollider(false);

                    // 取消攻击力
                    CancelAttackForceX();

                    // 切换动画为攻击结束之后
                    CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack.SkillAttackEnd", 0.25f);
                });
            }, false, true);
    }
}
