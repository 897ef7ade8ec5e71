/*
 * Sets up and drives a heavy enemy with two attacks. A close swing is used when the target is
 * within CloseAttackDistance horizontally, and a skill attack is used otherwise.
 * InitCharacterController assigns resource paths and randomized movement values, then either
 * adopts saved CharacterData or rolls new stats before handing off to the base class. The public
 * methods below it are animation frame events that play sounds and spawn effects whose colliders
 * open and close on effect frames. CreateAttackEffect reads the animator's AttackWayIndex to pick
 * its variant, and the skill effect's stop callback moves the animator to the SkillAttackEnd
 * state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 城堡大锤敌人控制器类
/// </summary>
public class Enemy_CastleWarhammerController : EnemyController
{
    #region 字段
    /// <summary>
    /// 普通技能攻击停留时间
    /// </summary>
    private readonly float skillAttackStayTime = 2;
    #endregion

    #region 方法
    #region 父类方法重写

    /// <summary>
    /// 初始化角色控制器
    /// </summary>
    /// <param name="characterSaveFileData">角色存档数据</param>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        #region 资源数据相关字段变量赋值
        // loadResourcesPrefabsPath is prefixed to every effect prefab name and
        // soundResourcesPrefabsPath to every sound name, so both must keep their trailing slash.
        ResourcePrefabPath = "Prefabs/RandomMap/Castle/EnemyPrefabs/Castle_Warhammer";
        loadResourcesPrefabsPath = "Prefabs/Enemy/Castle/Warhammer/";
        soundResourcesPrefabsPath = "Enemy/Castle/Warhammer/";
        #endregion

        #region 角色常规字段变量数值及组件类型设置参数
        // Each instance rolls its own values: Speed lands between 3.5 and 4.5, and
        // FightingMoveSpeed between 5.75 and 6.25.
        Speed = 4 + Random.Range(-0.5f, 0.5f);
        FightingMoveSpeed = 6 + Random.Range(-0.25f, 0.25f);
        AttackIntervalTime = Random.Range (0, 0.75f);
        WaitMoveTime = Random.Range (0.5f, 1);
        AllowMovingTime = Random.Range (5f, 10f);

        beHurtToDizzyThreshold = 0.9f;

        isCloseCombatEnemy = false;

        fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.右手;

        AtMapIndex = 3;

        // A save file supplies the whole CharacterData object, so the stat rolls in the else
        // branch run only for a fresh spawn.
        if (characterSaveFileData != null)
        {
            CharacterData = characterSaveFileData.CharacterData;
            RestoreToughness();
        }
        else
        {
            // Stats scale with AtMapIndex 3, a factor of 2. With an HP roll of 0.2, MaxHP = 100 +
            // 2 * 100 * 0.2 = 140. The attack roll p gives AttackPower = 15 + 2 * 15 * p, which is
            // 18 when p is 0.1.
            float hp = 100;
            CharacterData = new CharacterDataClass()
            {
                MaxHP = hp + (AtMapIndex - 1) * hp * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),

                AttackPower = 15,
                AdditionalAttackPowerPercentage = Random.Range (randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),

                MaxToughness = 80,
                RestoreToughnessTime = 20,
                RestoreToughnessValue = 10,
                BeHurtLevel = 3,
            };

            #region 基础数据调整
            /// 攻击力 进行属性点增加后的调整计算
            CharacterData.AttackPower += (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;
            #endregion

            // A fresh enemy starts at full HP and toughness, set once the maximums are known.
            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }
        #endregion

        // Called last, after every field above has been assigned.
        base.InitCharacterController(characterSaveFileData);
    }

    /// <summary>
    /// 播放攻击动画方法
    /// </summary>
    protected override void PlayAttackAnimation()
    {
        // Only horizontal distance counts, so a target directly above or below still gets the
        // close swing.
        if (Mathf.Abs(transform.position.x - targetController.transform.position.x) <= CloseAttackDistance)
        {
            // CreateAttackEffect reads AttackWayIndex back when its frame event fires, so it must
            // be set before the attack state plays.
            CharacterAnimator.SetFloat("AttackWayIndex", 1);
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 0.25f);
        }
        else
        {
            // The far branch leaves AttackWayIndex at whatever value it already had.
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack.SkillAttackStart", 0.25f);
        }
    }
    /// <summary>
    /// 攻击完成方法
    /// </summary>
    protected override void AttackFinish()
    {
        base.AttackFinish ();
    }
    #endregion

    #region 动画帧事件方法
    /// <summary>
    /// 创建攻击方式A 音效方法
    /// </summary>
    public void CreateAttackWayASound()
    {
        #region 创建音效
        // The callback may receive no AudioSource, in which case nothing is played.
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "Attack", (audioSource) =>
        {
            if (!audioSource)
            {
                return;
            }

            audioSource.Play();
        });
        #endregion
    }

    /// <summary>
    /// 创建攻击特效的方法
    /// </summary>
    public void CreateAttackEffect()
    {
        int startColliderFrame = 0;
        int endColliderFrame = 0;
        Vector3 attackForce = Vector3.zero;
        float cameraShakeTime = 0;
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;

        string effectPrefabName = string.Empty;
        UnityAction<EffectController> createCallBack = null;
        // The switch compares the float to exactly 1 and 2. Any other value leaves
        // effectPrefabName empty, and the method returns below without spawning anything.
        switch (CharacterAnimator.GetFloat("AttackWayIndex"))
        {
            case 1:
                effectPrefabName = "Effect_AttackWayA";

                #region 参数设置
                // The collider is live from effect frame 6 to frame 20, and an extra, stronger
                // camera shake is keyed at frame 8 between them.
                startColliderFrame = 6;
                endColliderFrame = 20;

                attackForce = new Vector3(10, 0);

                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector2.one * 10;
                #endregion

                #region 事件注入
                createCallBack = (effectController) =>
                {
                    effectController.transform.SetParent(transform);
                    // Casting to Vector2 drops z, so the effect sits at the enemy's x and y with z
                    // = 0.
                    effectController.transform.position = (Vector2)transform.position;
                    effectController.transform.rotation = BodyDirection.rotation;

                    // The collection initializer calls Add, so the start, 8 and end frames must
                    // all differ or a duplicate key throws. The frame locals are read when this
                    // callback runs, after the switch has set them.
                    effectController.SetEventActionDictionary (new Dictionary<int, UnityAction> () {
                        {startColliderFrame, () => {
                            effectController.OpenClosedCollider(true, true, attackForce, cameraShakeTime, cameraShakeStrength, true);
                        }},
                        {8, () => {
                            BaseSingleManage<CameraManage>.Instance.Shake(0.2f, Vector2.one * 15);
                        }},
                        {endColliderFrame, () => {
                            effectController.OpenClosedCollider(false, true);
                        }},
                    });
                };
                #endregion
                break;

            case 2:
                // Variant B picks a left or right prefab by facing instead of copying
                // BodyDirection.rotation as variant A does. Its collider window is shorter, from
                // frame 5 to frame 10.
                effectPrefabName = "Effect_AttackWayB" + (BodyDirection.right.x > 0 ? "_Right" : "_Left");

                #region 参数设置
                startColliderFrame = 5;
                endColliderFrame = 10;

                attackForce = new Vector3(10, 0);

                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector2.one * 10;
                #endregion

                createCallBack = (effectController) =>
                {
                    effectController.transform.SetParent(transform);
                    effectController.transform.position = (Vector2)transform.position;

                    effectController.SetEventActionDictionary (new Dictionary<int, UnityAction> () {
                        {startColliderFrame, () => {
                            effectController.OpenClosedCollider(true, true, attackForce, cameraShakeTime, cameraShakeStrength, true);
                        }},
                        {endColliderFrame, () => {
                            effectController.OpenClosedCollider(false, true);
                        }},
                    });
                };
                break;
        }


        if (string.IsNullOrEmpty(effectPrefabName))
        {
            return;
        }

        effectPrefabName = loadResourcesPrefabsPath + effectPrefabName;
        ToolExpand.CreateEffect(effectPrefabName, this, Vector3.negativeInfinity, default(Quaternion), (effectController) =>
        {
            // Runs for both variants before the variant callback positions the effect and wires
            // its frame events.
            AddBeHurtHideEffect(effectController);

            createCallBack?.Invoke(effectController);
        }, false, true);
    }


    /// <summary>
    /// 创建普通技能攻击音效方法
    /// </summary>
    public void CreateSkillAttackSound()
    {
        #region 创建音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "SkillAttack", (audioSource) =>
        {
            if (!audioSource)
            {
                return;
            }

            audioSource.Play();
        });
        #endregion
    }

    /// <summary>
    /// 创建普通技能攻击特效的方法
    /// </summary>
    public void CreateSkillAttackEffect()
    {
        string effectPrefabName = loadResourcesPrefabsPath + "Effect_SkillAttack";
        ToolExpand.CreateEffect(effectPrefabName, this, Vector3.negativeInfinity, BodyDirection.rotation, (effectController) =>
        {
            AddBeHurtHideEffect(effectController);

            // Parented to the enemy so the damage area follows it for as long as it exists.
            effectController.transform.SetParent(transform);
            effectController.transform.position = (Vector2)transform.position;

            // The area lasts skillAttackStayTime seconds with its collider opened at once. Its
            // hurt value scales like AttackPower: 5 + 2 * 5 * p, which is 6 when the attack roll p
            // is 0.1.
            effectController.SetAllowExistTime(skillAttackStayTime);
            effectController.SetIsTriggerStayHurt(true);
            effectController.SetHurtValue(5 + (AtMapIndex - 1) * 5 * CharacterData.AdditionalAttackPowerPercentage);
            effectController.OpenClosedCollider(true, false);

            effectController.SetUpdateCallBack(() =>
            {
                // The IsShake check keeps each update from restarting a shake that is already
                // running.
                if (!BaseSingleManage<CameraManage>.Instance.IsShake)
                {
                    BaseSingleManage<CameraManage>.Instance.Shake(0.02f, Vector2.one * 5);
                }
            });

            // When the effect stops, its collider closes and the animator is sent to
            // SkillAttackEnd, so the end of the skill attack follows the effect's lifetime.
            effectController.SetStopCallBack(() =>
            {

                effectController.OpenClosedCollider(false, true);

                CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack.SkillAttackEnd", 0.25f);
            });
        }, false, true);
    }
    #endregion
    #endregion
}
