/*
 * Drives a cliff wolf enemy: it rolls randomized stats or restores saved ones, then picks between
 * a once-per-cooldown skill attack and a chase that ends in a normal or back-jump bite. Animation
 * events call the public effect methods to spawn pooled hit boxes, eye trails, sounds and fading
 * afterimages. The skill flag is cleared in PlayAttackAnimation and set again by a five-second
 * timer started from AttackFinish. The afterimage timer runs from CreateAfterimageEffect until
 * EndAfterimageEffect or a stun stops it.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Enemy_CliffWolfController : EnemyController
{
    //攻击技能冷却时间
    private readonly float skillAttackCDTime = 5f;
    //是否允许使用技能攻击
    private bool allowSkillAttack = true;
    //头部坐标点
    private Transform headPoint;
    /// <summary>
    /// Fills in this class's paths, speeds, timings and data before calling the base initializer
    /// last, so the base sees finished values.
    /// </summary>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        ResourcePrefabPath = "Prefabs/RandomMap/Cliff/EnemyPrefabs/Cliff_Wolf";

        loadResourcesPrefabsPath = "Prefabs/Enemy/Cliff/Wolf/";
        soundResourcesPrefabsPath = "Enemy/Cliff/Wolf/";

        // Each wolf gets a slightly different speed in the range 4.5 to 5.5, so a group does not
        // move in lockstep.
        Speed = 5f + UnityEngine.Random.Range(-0.5f, 0.5f);
        FightingMoveSpeed = 15f + UnityEngine.Random.Range(-0.5f, 0.5f);
        //攻击间隔
        AttackIntervalTime = UnityEngine.Random.Range(0.25f, 1f);
        WaitMoveTime = UnityEngine.Random.Range(0.5f, 1f);
        AllowMovingTime = UnityEngine.Random.Range(5f, 10f);

        beHurtToDizzyThreshold = 0.3f;

        //特殊获取头部位置
        headPoint = transform.FindTransformByName("HeadPoint");

        // Used as a scaling tier below: with 2, (AtMapIndex - 1) is 1, so the random bonuses apply
        // once.
        AtMapIndex = 2;

        // Saved data is reused as is and only toughness is restored; fresh wolves roll new stats.
        if (characterSaveFileData != null)
        {
            CharacterData = characterSaveFileData.CharacterData;

            RestoreToughness();
        }
        else
        {
            //基础生命值
            float basicHP = 80f;
            //初始属性
            CharacterData = new CharacterDataClass
            {
                MaxHP = basicHP + (AtMapIndex - 1) * basicHP * (UnityEngine.Random.Range(randomAdditionalHPMin, randomAdditionalHPMax)),

                //攻击力
                AttackPower = 10f,
                //增加攻击力百分比
                AdditionalAttackPowerPercentage = UnityEngine.Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),

                //最大韧性
                MaxToughness = 50f,

                //韧性恢复时间
                RestoreToughnessTime = 20f,
                //韧性恢复值
                RestoreToughnessValue = 10f,
                //受击等级
                BeHurtLevel = 2,
            };

            //攻击力
            CharacterData.AttackPower = CharacterData.AttackPower + (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;

            // A new wolf starts at full HP and full toughness.
            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }

        base.InitCharacterController(characterSaveFileData);
    }

    /// <summary>
    /// Chooses the skill attack on a 50 percent roll when it is off cooldown; otherwise chases the
    /// target and then bites.
    /// </summary>
    protected override void PlayAttackAnimation()
    {
        if (ToolExpand.RandomProbability(50f) && allowSkillAttack)
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack", 0.25f);

            // Blocks further skill attacks until AttackFinish starts the cooldown that sets this
            // back to true.
            allowSkillAttack = false;

            return;
        }

        // Moves each tick toward the facing direction until the end condition below holds, then
        // runs the callback once.
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "MoveToAttack", 0f, cycle: -1,
        executionFunction: () =>
        {
            MoveToBodyDirection();
        }, callBack: () =>
        {
            // Stops horizontal sliding before choosing the bite, keeping vertical velocity for
            // gravity.
            rb.velocity = new Vector3(0, rb.velocity.y);

            // With no target the distance is treated as infinite, so the attack ends.
            float currentDistance = targetController ? Mathf.Abs(transform.position.x - targetController.transform.position.x) : float.MaxValue;

            if (currentDistance <= CloseAttackDistance)
            {
                // Matches animation speed to the object time scale and the attack speed
                // multiplier.
                if (CharacterData != null)
                    CharacterAnimator.speed = objectTimeScale * CharacterData.AttackSpeedMultiple;

                //后跳攻击
                if (currentDistance <= CloseAttackDistance / 2f)
                    CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack.Attack_BackJump", 0.25f);
                else
                    CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack.Attack", 0.25f);
            }
            else
            {
                // The chase stopped without reaching range, such as when the target fled or died,
                // so the attack is ended without a bite.
                AttackEnd();
            }
        }, addEndExecutionConditions: () =>
        {
            if (!targetController)
            {
                return true;
            }
            float currentDistance = Mathf.Abs(transform.position.x - targetController.transform.position.x);
            //计算当前距离

            currentDistance = Mathf.Abs(transform.position.x - targetController.transform.position.x);

            // Stops the chase when in range, when the target is gone or dead, when it is beyond
            // chase distance, or at a movement border.
            return currentDistance <= CloseAttackDistance || (!targetController || targetController.IsDeath || (currentDistance >= ChaseDistance || onMoveBorder));
        });
    }

    protected override void AttackFinish()
    {
        base.AttackFinish();

        // Only starts the cooldown after a skill attack was used; a normal attack leaves the flag
        // as it is.
        if (!allowSkillAttack)
            ToolExpand.TimeExpand.StartCountdownTiming(this, this, "SkillAttackCDTime", skillAttackCDTime, cycle: 0, executionFunction: () =>
            {
                allowSkillAttack = true;
            });
    }

    #region 挂载动作动画事件

    /// <summary>
    /// 创建攻击效果
    /// </summary>
    public void CreateAttackEffect()
    {
        // Spawns the bite hit box as a child of the wolf, so it follows the body while active.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_Attack", this, Vector3.negativeInfinity, BodyDirection.rotation, effectController =>
        {
            AddBeHurtHideEffect(effectController);

            effectController.transform.SetParent(transform);
            // The Vector2 cast sets z to zero, keeping the effect on the 2D gameplay plane.
            effectController.transform.position = (Vector2)transform.position;

            // The collider opens at key 0 with a push force and closes at key 25.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>
                {
                    { 0, () => effectController.OpenClosedCollider(true, true, new Vector3(50f, 0f), 0.15f, Vector2.one * 5f) },
                    { 25, () => effectController.OpenClosedCollider(false, true) },
                });
            // After a hit the attack's horizontal force is cancelled and the effect returns to its
            // pool.
            effectController.SetHurtEndCallBack(characterController =>
            {
                CancelAttackForceX();

                effectController.PushPool();
            });
        });
    }

    /// <summary>
    /// 创建攻击眼睛的效果
    /// </summary>
    public void CreateAttackEyeEffect()
    {
        // Without a head point there is nowhere to attach the trail, so neither the effect nor the
        // sound is created.
        if (!headPoint)
            return;

        // Picks the _Right or _Left prefab from the sign of the facing vector's x.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_AttackEye" + (BodyDirection.right.x > 0 ? "_Right" : "_Left"), this, Vector3.negativeInfinity, Quaternion.identity, effectController =>
        {
            effectController.transform.SetParent(headPoint);
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.localRotation = Quaternion.identity;

            // Clears trails left from a previous pooled use, so no streak is drawn from the old
            // spot.
            effectController.TrailRenderersClear();
            effectController.SetAllowExistTime(1.5f);
        });

        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "Attack", audioSource =>
        {
            audioSource.Play();
        });
    }

    /// <summary>
    /// 创建攻击时的残影
    /// </summary>
    public void CreateAfterimageEffect()
    {
        // Reloads renderers once if the list is empty and gives up if it is still empty.
        if (meshRendererList == null || meshRendererList.Count <= 0)
        {
            ReloadMesh();
        }

        if (meshRendererList == null || meshRendererList.Count <= 0)
            return;

        // Grows by one each tick, so each new batch of copies is placed one unit further along z
        // than the last.
        int positionZ = 0;

        string effectPreabsPath = loadResourcesPrefabsPath + "Effect_AttackAfterimage";

        // Every 0.02 seconds of scaled time, bakes each skinned mesh into a new snapshot, until a
        // stun or EndAfterimageEffect stops it.
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "CreateAfterimageEffect", countdownTime: 0.02f,
        cycle: -1, executionFunction: () =>
        {
            positionZ++;

            for (int i = 0; i < meshRendererList.Count; i++)
            {
                if (meshRendererList[i] is SkinnedMeshRenderer)
                {
                    // A fresh mesh per tick keeps every afterimage frozen in its own pose.
                    Mesh curMesh = new Mesh();
                    (meshRendererList[i] as SkinnedMeshRenderer).BakeMesh(curMesh);

                    ToolExpand.CreateEffect(effectPreabsPath, this,
                        meshRendererList[i].transform.position + Vector3.forward * positionZ, meshRendererList[i].transform.rotation, effectController =>
                        {

                            var meshFilter = effectController.GetComponent<MeshFilter>();

                            if (!meshFilter)
                            {
                                Destroy(curMesh);
                                effectController.PushPool();
                            }

                            meshFilter.mesh = curMesh;
                            // Destroys the baked mesh when the effect stops, since pooling the
                            // effect does not free it.
                            effectController.AddStopCallBackAction(() => { if (curMesh) Destroy(curMesh); });

                            var meshRenderer = effectController.GetComponent<UnityEngine.MeshRenderer>();

                            if (meshRenderer && meshRenderer.material != null)
                            {
                                var curMaterial = meshRenderer.material;
                                // Opacity starts at 1 and drops 0.25 per update: 0.75, 0.5, 0.25,
                                // then 0, when the copy is pooled on the fourth update.
                                curMaterial.SetFloat("_Opacity", 1f);

                                effectController.SetUpdateCallBack(() =>
                                {
                                    curMaterial.SetFloat("_Opacity", curMaterial.GetFloat("_Opacity") - 0.25f);

                                    if (curMaterial.GetFloat("_Opacity") <= 0)
                                    {
                                        effectController.PushPool();
                                    }
                                });
                            }
                        });
                }
            }
        }, addEndExecutionConditions: () => IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩), timeEnum: TimeEnum.deltaTime);

    }

    /// <summary>
    /// 结束攻击残影
    /// </summary>
    public void EndAfterimageEffect()
    {
        // Stops the timer by the same name used in CreateAfterimageEffect.
        ToolExpand.TimeExpand.StopCountdownTiming(this, "CreateAfterimageEffect");
    }

    /// <summary>
    /// 创建技能攻击效果
    /// </summary>
    public void CreateSkillAttackEffect()
    {
        // Unlike the bite, this effect is placed at the wolf's position but not parented, so it
        // stays put.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_SkillAttack", this, (Vector2)transform.position, BodyDirection.rotation, effectController =>
        {
            AddBeHurtHideEffect(effectController);

            // Example: a bonus percentage of 0.2 gives 15 + 1 * 15 * 0.2 = 18 damage.
            effectController.SetHurtValue(15f + (AtMapIndex - 1) * 15 * CharacterData.AdditionalAttackPowerPercentage);

            // Opens the hit box at key 42, shakes the camera at 45, and closes the hit box at 55.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>
                {
                    { 42, () => effectController.OpenClosedCollider(true, true, new Vector3(20f, 0f)) },
                    { 45, () => BaseSingleManage<CameraManage>.Instance.Shake(0.2f, Vector2.one * 25f) },
                    { 55, () => effectController.OpenClosedCollider(false, true) },
                });

            // The sound is attached to the effect object rather than the wolf, so it plays from
            // where the strike lands.
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "SkillAttack", audioSource =>
            {
                audioSource.Play();
            });

        });

    }

    #endregion

}
