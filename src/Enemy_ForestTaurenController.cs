/*
 * Sets up a forest tauren enemy with slow roaming and fast combat movement and either restored or
 * freshly built stats, then runs its attacks. PlayAttackAnimation picks the skill attack at random
 * only while allowSkillAttack is true and clears the flag when it does; AttackFinish starts a 5
 * second countdown that sets the flag again. CreateAttackEffect builds one of two melee effects,
 * picked by index and facing, with collider windows keyed to animation frames.
 * CreateSkillAttackEffect spawns a damaging effect that shakes the camera, opens its collider over
 * a frame range and puts a hit effect on a player it touches who is not dodging.
 */
using UnityEngine;

/// <summary>
/// 森林牛头人 IG类Enemy 
/// </summary>
public class Enemy_ForestTaurenController : EnemyController
{
    /// <summary>
    /// Same flow as the other forest enemies, but FightingMoveSpeed is drawn separately, about 15
    /// against a roaming Speed of about 4.
    /// </summary>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        ResourcePrefabPath = "Prefabs/RandomMap/Forest/EnemyPrefabs/Forest_Tauren";

        loadResourcesPrefabsPath = "Prefabs/Enemy/Forest/Tauren/";
        soundResourcesPrefabsPath = "Enemy/Forest/Tauren/";

        // 这是初始移动速度
        Speed = 4 + Random.Range(-0.5f, 0.5f);

        // 战斗移动速度
        FightingMoveSpeed = 15 + Random.Range(-0.5f, 0.5f);

        // 攻击间隔时间
        AttackIntervalTime = Random.Range(0.25f, 1f);

        // 等待移动时间
        WaitMoveTime = Random.Range(0.5f, 1f);

        // 允许移动时间
        AllowMovingTime = Random.Range(5f, 10f);

        // 受击进入眩晕的阈值,[0-1]是无眩晕,[大于1]是必眩晕
        beHurtToDizzyThreshold = 0.9f;

        // 初始化
        AtMapIndex = 1;

        // 存档恢复
        if (characterSaveFileData != null)
        {
            // The saved data object is assigned as is, so HP and toughness carry over instead of
            // being refilled.
            CharacterData = characterSaveFileData.CharacterData;

            // Called only on the restore path; the fresh path sets Toughness to MaxToughness
            // directly.
            RestoreToughness();
        }
        else
        {
            // 默认80血量
            float normalMaxHp = 80;

            // With AtMapIndex fixed at 1 the bonus term is zero, so MaxHP is exactly 80.
            CharacterData = new CharacterDataClass()
            {
                MaxHP = normalMaxHp + (AtMapIndex - 1) * normalMaxHp * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 13,
                AdditionalAttackPowerPercentage = Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                MaxToughness = 50,
                RestoreToughnessTime = 20,
                RestoreToughnessValue = 10,
                BeHurtLevel = 2
            };
            // At AtMapIndex 1 attack stays 13; at index 2 with a percentage of 0.5 it would be 13
            // + 1 * 13 * 0.5 = 19.5.
            CharacterData.AttackPower += (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;
            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }

        // Runs only after CharacterData is assigned on either path.
        base.InitCharacterController(characterSaveFileData);
    }

    /// <summary>
    /// 技能攻击cd时间
    /// </summary>
    private readonly float skillAttackCDTime = 5f;

    /// <summary>
    /// 是否允许技能攻击
    /// </summary>
    private bool allowSkillAttack = true;

    /// <summary>
    /// 播放攻击动画
    /// </summary>
    protected override void PlayAttackAnimation()
    {
        // The random check is evaluated on every attack, before the flag, because of the order of
        // the && operands; the skill is chosen only when both are true.
        if (ToolExpand.RandomProbability(50f) && allowSkillAttack)
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack", 0.25f);
            // Clearing the flag here blocks the skill until the countdown started in AttackFinish
            // sets it again.
            allowSkillAttack = false;
        }
        else
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 0.25f);
        }
    }

    /// <summary>
    /// 攻击结束时后
    /// </summary>
    protected override void AttackFinish()
    {
        base.AttackFinish();

        // 技能攻击cd时间结束后重新允许攻击
        if (!allowSkillAttack)
        {
            // Starts whenever an attack finishes while the flag is false, keyed by the name
            // "SkillAttackCDTime"; after skillAttackCDTime (5 seconds) the callback sets
            // allowSkillAttack back to true.
            ToolExpand.TimeExpand.StartCountdownTiming(this, this, "SkillAttackCDTime", skillAttackCDTime, 0, () => { allowSkillAttack = true; });
        }
    }

    /// <summary>
    /// 创建攻击特效
    /// </summary>
    public void CreateAttackEffect(int attackIndex)
    {
        // 攻击力
        Vector3 attackForce = Vector3.zero;

        // 抖动时间
        float cameraShakeTime = 0;

        // 相机抖动幅度
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;

        // 特效预制体
        string effectPreabsPath = string.Empty;

        // 音效预制体路径
        string soundPrefabPath = string.Empty;

        // 回调
        System.Action<EffectController> colliderCallBack = null;

        // Only indices 1 and 2 set a path; any other value leaves effectPreabsPath empty and the
        // method returns before creating anything.
        switch (attackIndex)
        {
            case 1:

                effectPreabsPath = "Effect_AttackWayA";
                soundPrefabPath = "AttackWayA";
                attackForce = Vector3.right * 10;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector2.one * 5;
                colliderCallBack = effectController =>
                      {
                          // Way A has a single hit window: the collider opens at frame 4 with
                          // force (10, 0, 0) and a 0.15 s shake of strength (5, 5, 0), and closes
                          // at frame 9.
                          effectController.SetEventActionDictionary(new System.Collections.Generic.Dictionary<int, UnityEngine.Events.UnityAction>()
                          {
                                { 4, () => effectController.OpenClosedCollider(true,true,attackForce,cameraShakeTime,cameraShakeStrength) },
                                { 9, () => effectController.OpenClosedCollider(false) }
                          }
                          );
                      };
                break;
            case 2:
                effectPreabsPath = "Effect_AttackWayB";
                soundPrefabPath = "AttackWayB";
                attackForce = Vector3.right * 10;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector2.one * 5;
                colliderCallBack = effectController =>
                {
                    // Way B hits twice: windows from frame 4 to 10 and from frame 12 to 16, each
                    // with the same force and shake.
                    effectController.SetEventActionDictionary(new System.Collections.Generic.Dictionary<int, UnityEngine.Events.UnityAction>()
                          {
                                { 4, () => effectController.OpenClosedCollider(true,true,attackForce,cameraShakeTime,cameraShakeStrength) },
                                { 10, () => effectController.OpenClosedCollider(false) },
                                { 12, () => effectController.OpenClosedCollider(true,true,attackForce,cameraShakeTime,cameraShakeStrength) },
                                { 16, () => effectController.OpenClosedCollider(false) }
                          }
                    );
                };
                break;
        }
        if (string.IsNullOrEmpty(effectPreabsPath)) return;

        // Picks a mirrored prefab by facing; facing right with index 1 gives
        // "Prefabs/Enemy/Forest/Tauren/Effect_AttackWayA_Right".
        effectPreabsPath = loadResourcesPrefabsPath + effectPreabsPath + (BodyDirection.right.x > 0 ? "_Right" : "_Left");

        // 创建攻击特效
        ToolExpand.CreateEffect(effectPreabsPath, this, Vector3.negativeInfinity, Quaternion.identity,
            effectController =>
            {
                // 添加受击掉落效果
                AddBeHurtHideEffect(effectController);

                // 设置父类到自身
                effectController.transform.SetParent(transform);

                // 设置位置
                effectController.transform.position = (Vector2)transform.position;

                // 设置技能攻击
                colliderCallBack?.Invoke(effectController);

                // 创建攻击特效音效
                if (!string.IsNullOrEmpty(soundPrefabPath))
                {
                    // The sound is attached to the effect's own GameObject, not to the tauren.
                    SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + soundPrefabPath, audioSource =>
                    {
                        if (!audioSource) return;

                        audioSource.Play();

                    }, true);
                }
            }, false, true);
    }

    /// <summary>
    /// 创建技能攻击特效后的声音
    /// </summary>
    public void CreateSkillAttackSound()
    {
        // 创建攻击特效音效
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
        string effectPreabsPath = loadResourcesPrefabsPath + "Effect_SkillAttack";
        // Spawned at the tauren's 2D position with its body rotation, and not parented to the
        // tauren.
        ToolExpand.CreateEffect(effectPreabsPath, this, (Vector2)transform.position, BodyDirection.rotation,
            ec_SkillAttack =>
            {
                // 添加受击掉落效果
                AddBeHurtHideEffect(ec_SkillAttack);

                // 设置攻击力
                ec_SkillAttack.SetHurtValue(15 + (AtMapIndex - 1) * 15 * CharacterData.AdditionalAttackPowerPercentage);

                // 设置碰撞体关键帧回调
                ec_SkillAttack.SetEventActionDictionary(new System.Collections.Generic.Dictionary<int, UnityEngine.Events.UnityAction>()
                {
                    // 开启攻击
                    { 32, () =>
                    {
                        // Frame 32 only shakes the camera (0.6 s, strength 20), ahead of the
                        // collider that opens at frame 35 and closes at frame 60.
                        CameraManage.Instance.Shake(0.6f,Vector2.one * 20);
                    }},
                    { 35, () => ec_SkillAttack.OpenClosedCollider(true) },
                    { 60, () => ec_SkillAttack.OpenClosedCollider(false) },
                }
                );

                // 碰撞体进入触发攻击
                ec_SkillAttack.AddOnTriggerEnterCallBack("Enter_Player", other =>
                {
                    // 玩家的碰撞触发
                    if (other.transform.tag == "Player")
                    {
                        // Players are matched by the "Player" tag before the component is fetched.
                        var playerController = other.GetComponent<PlayerController>();
                        // No hit effect appears when the PlayerController is absent or the player
                        // is dodging.
                        if (!playerController || playerController.IsDodge) return;

                        // 创建攻击特效
                        effectPreabsPath = loadResourcesPrefabsPath + "Effect_SkillAttackHit";
                        // The hit effect is parented to the player at local zero, so it follows
                        // the player instead of staying where the hit happened.
                        ToolExpand.CreateEffect(effectPreabsPath, playerController, Vector3.negativeInfinity, Quaternion.identity,
                            ec_SkillAttackHit =>
                            {
                                // 设置父类到玩家
                                ec_SkillAttackHit.transform.SetParent(playerController.transform);

                                // 设置位置
                                ec_SkillAttackHit.transform.localPosition = Vector3.zero;
                            }, false, true);
                    }
                });

                // 创建攻击特效音效
                SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "SkillAttack", audioSource =>
                {
                    // This sound plays when the skill effect is created; CreateSkillAttackSound
                    // plays the same clip separately on the tauren.
                    if (!audioSource) return;
                    audioSource.Play();

                }, true);

            }, false, true);
    }
}
