/*
 * Configures and drives a ranged ice-field scorpion enemy built on EnemyController.
 * InitCharacterController sets paths, randomized timings and stats, and caches two child
 * transforms by name that the effect methods later follow. PlayAttackAnimation plays melee when
 * the target is within CloseAttackDistance and the SkillAttack animation otherwise. The key-frame
 * methods then spawn effects. The melee effect tracks AttackEffectCreatePoint every update. The
 * skill builds a chain of nested effects (start point, ray, end point and ice); its ray is cast
 * again each update against the scene and player layers, and the ray and end point are pooled when
 * the start-point effect stops.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;
using XInputDotNetPure;

/// <summary>
/// Enemy_IceField蝎控制器
/// </summary>
public class Enemy_IceFieldScorpionController : EnemyController
{
    ///攻击特效生成点
    private Transform attackEffectCreatePoint;
    ///技能攻击特效生成点
    Transform skillAttackEffectCreatePoint;

    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        ResourcePrefabPath = "Prefabs/RandomMap/IceField/EnemyPrefabs/IceField_Scorpion";
        loadResourcesPrefabsPath = "Prefabs/Enemy/IceField/Scorpion/";
        soundResourcesPrefabsPath = "Enemy/IceField/Scorpion/";

        // Walking speed falls between 5.5 and 6.5, and FightingMoveSpeed copies that same rolled
        // value.
        Speed = 6 + Random.Range(-0.5f, 0.5f);
        FightingMoveSpeed = Speed;
        AttackIntervalTime = Random.Range(0, 0.5f);
        WaitMoveTime = Random.Range(0.5f, 1f);
        AllowMovingTime = Random.Range(5f, 10f);
        isCloseCombatEnemy = false;
        beHurtToDizzyThreshold = 0.9f;
        fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.右手;

        // Both points are looked up by name on every init; if a child is missing, its field is
        // null and the matching Create method returns without spawning anything.
        attackEffectCreatePoint = ToolExpand.FindTransformByName(transform, "AttackEffectCreatePoint");
        skillAttackEffectCreatePoint = ToolExpand.FindTransformByName(transform, "SkillAttackEffectCreatePoint");

        // Map index 5 gives the ×4 scaling in the formulas below; for example, an attack
        // percentage of 0.2 gives 15 + 4 × 15 × 0.2 = 27.
        AtMapIndex = 5;

        if (characterSaveFileData != null)
        {
            CharacterData = characterSaveFileData.CharacterData;
            RestoreToughness();
        }
        else
        {
            float initialMaxHP = 80;//初始敌生命值
            // Stats match the lion's formulas, with MaxHP of 80 + 4 × 80 × roll, except that
            // BeHurtLevel here is 1.
            CharacterData = new CharacterDataClass()
            {
                MaxHP = initialMaxHP + (AtMapIndex - 1) * initialMaxHP * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 15,
                AdditionalAttackPowerPercentage = Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                MaxToughness = 60,
                RestoreToughnessTime = 20f,
                RestoreToughnessValue = 10,
                BeHurtLevel = 1,
            };
            CharacterData.AttackPower = CharacterData.AttackPower + (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;

            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }

        base.InitCharacterController(characterSaveFileData);
    }

    protected override void PlayAttackAnimation()
    {
        //根据距离选择技能
        if (Mathf.Abs(transform.position.x - targetController.transform.position.x) <= CloseAttackDistance)
        {
            //攻击
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 0.25f, 0, 0);
        }
        else
        {
            //技能攻击
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack", 0.25f, 0, 0);

            // Set only on the skill branch; the melee branch leaves allowBreakAnimation as it was.
            allowBreakAnimation = true;
        }
    }

    /// <summary>
    /// 关键帧创建攻击特效
    /// </summary>
    public void CreateAttackEffect()
    {
        // Nothing is spawned without the cached point, which the update callback below reads every
        // frame.
        if (!attackEffectCreatePoint)
        {
            return;
        }

        // The collider is open on effect frames 20 to 30, with knockback 10 along +x and a camera
        // shake of 0.15 s at strength 10.
        int startColliderFrame = 20;
        int endColliderFrame = 30;

        Vector3 attackForce = new Vector3(10, 0);
        float cameraShakeTime = 0.15f;
        Vector3 cameraShakeStrength = Vector2.one * 10;


        //创建特效
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_Attack", this, Vector3.negativeInfinity, BodyDirection.rotation, (effectController) =>
        {
            AddBeHurtHideEffect(effectController);

            // The effect root is parented to the scorpion at its x and y; only its first child is
            // moved onto the attack point.
            effectController.transform.SetParent(transform);
            effectController.transform.position = (Vector2)transform.position;

            // GetChild(0) requires the prefab to have at least one child; it is fetched once and
            // reused by the update callback.
            Transform childTransform = effectController.transform.GetChild(0);

            // Each update copies the attack point's world position and rotation onto the child, so
            // the visual follows the animated point.
            effectController.SetUpdateCallBack(() =>
            {
                if (childTransform)
                {
                    childTransform.position = attackEffectCreatePoint.position;
                    childTransform.rotation = attackEffectCreatePoint.rotation;
                }
            });

            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
            {
                { startColliderFrame, () => { effectController.OpenClosedCollider(true, true, attackForce, cameraShakeTime, cameraShakeStrength, true); }},
                { endColliderFrame, () => { effectController.OpenClosedCollider(false); } },
            });


            // The attack sound is attached to the effect's gameObject rather than the scorpion's.
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "Attack", (audioSource) =>
            {
                if (!audioSource)
                {
                    return;
                }

                audioSource.Play();
            }, true);
        });
    }

    /// <summary>
    /// 关键帧创建技能攻击特效
    /// </summary>
    public void CreateSkillAttackEffect()
    {
        // Without the skill point there is no origin or direction for the ray, so neither the
        // sound nor any effect is created.
        if (!skillAttackEffectCreatePoint)
        {
            return;
        }

        //播放声音
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "SkillAttack", (audioSource) =>
        {
            if (!audioSource)
            {
                return;
            }

            audioSource.Play();
        }, true);

        #region 开始点特效

        //创建开始点特效
        string effectPreabsPath = loadResourcesPrefabsPath + "Effect_SkillAttack_StartPoint";
        // The start-point effect is parented to the skill point with zero local offset and
        // rotation; the rest of the chain is created from inside its callback.
        ToolExpand.CreateEffect(effectPreabsPath, this, Vector3.negativeInfinity, default(Quaternion), (EffectController ec_StartPoint) =>
        {
            AddBeHurtHideEffect(ec_StartPoint);

            ec_StartPoint.transform.SetParent(skillAttackEffectCreatePoint);
            ec_StartPoint.transform.localPosition = Vector3.zero;
            ec_StartPoint.transform.localRotation = Quaternion.identity;

            // The start effect's 0.86 s lifetime bounds the whole skill, because its stop callback
            // returns the ray and end point to the pool.
            ec_StartPoint.SetAllowExistTime(0.86f);

            #region 创建激光特效

            //创建激光特效
            effectPreabsPath = loadResourcesPrefabsPath + "Effect_SkillAttack_Ray";
            // The ray, end-point and ice effects are each spawned at the scorpion's position;
            // effectPreabsPath is shared by these lambdas and reassigned just before each
            // CreateEffect call.
            ToolExpand.CreateEffect(effectPreabsPath, this, transform.position, default(Quaternion), (EffectController ec_Ray) =>
            {
                AddBeHurtHideEffect(ec_Ray);

                // Filled in by the ice effect's callback and null until then, which is why the
                // update checks it before use.
                EffectController ec_RayIce = null;

                #region 创建结束点特效

                //创建结束点特效
                effectPreabsPath = loadResourcesPrefabsPath + "Effect_SkillAttack_EndPoint";
                ToolExpand.CreateEffect(effectPreabsPath, this, transform.position, default(Quaternion), (EffectController ec_EndPoint) =>
                {
                    AddBeHurtHideEffect(ec_EndPoint);

                    #region 冰特效

                    // The ice effect is only moved and activated when the ray lands on ground
                    // close to the scorpion's height.
                    effectPreabsPath = loadResourcesPrefabsPath + "Effect_SkillAttack_RayIce";
                    //创建特效
                    ToolExpand.CreateEffect(effectPreabsPath, this, transform.position, default(Quaternion), (effectController_RayIce) =>
                    {
                        ec_RayIce = effectController_RayIce;
                    }, false, false, null, false);

                    #endregion

                    // positions[0] is the ray origin and positions[1] its end; positions[1] keeps
                    // its last value on frames without a qualifying hit and starts at
                    // Vector3.zero.
                    Vector3[] positions = new Vector3[2];

                    // The firing direction is the skill point's negative right axis, flattened to
                    // x and y with z = 0.
                    Vector3 direction = -(Vector2)skillAttackEffectCreatePoint.transform.right;

                    //在特效更新前会处理特效逻辑，所以射线的更新不能放在OnUpdate()里面
                    ec_Ray.SetUpdateCallBack(() =>
                    {
                        if (positions == null || positions.Length < 2)
                        {
                            return;
                        }

                        // The origin follows the skill point every update, so the ray moves with
                        // the animation.
                        positions[0] = (Vector2)skillAttackEffectCreatePoint.position;

                        //射线
                        if (Physics.Raycast(new Ray(positions[0], direction), out RaycastHit hit, 25, LayerMask.GetMask("SceneObjectLayer", "Player")))
                        {
                            // A player hit ends the ray at the hit point and calls ec_Ray.Hurt on
                            // every update while the ray rests on that player.
                            if (hit.transform.CompareTag("Player"))
                            {
                                PlayerController hitTargetController = hit.transform.GetComponent<PlayerController>();
                                if (hitTargetController)
                                {
                                    direction = -(Vector2)skillAttackEffectCreatePoint.transform.right;
                                    positions[1] = (Vector2)hit.point;
                                    ec_Ray.Hurt(hitTargetController);
                                }
                            }

                            // The cast reaches up to 25 units against SceneObjectLayer and Player
                            // only; on ground tags, the first hit decides the end point.
                            if (hit.transform.CompareTag("Ground") || hit.transform.CompareTag("ThroughGround"))
                            {
                                //不超过1米才让转弯，防止高度跨越感太大
                                if (Mathf.Abs(hit.point.y - transform.position.y) <= 1)
                                {
                                    direction = -(Vector2)skillAttackEffectCreatePoint.transform.right;
                                    // The end keeps the hit's x but uses the scorpion's own y; for
                                    // example, a hit at (7, 0.6) with the scorpion at y 0 gives
                                    // (7, 0), while hits more than 1 unit above or below are
                                    // ignored.
                                    positions[1] = new Vector3(hit.point.x, transform.position.y);

                                    if (ec_RayIce)
                                    {
                                        ec_RayIce.transform.position = positions[1];
                                        ec_RayIce.gameObject.SetActive(true);
                                    }
                                }
                            }
                        }

                        // The end-point effect and the line renderer are updated after the cast,
                        // so both show the same end.
                        ec_EndPoint.transform.position = positions[1];
                        ec_Ray.LineRenderersSetPositions(positions);
                    });

                    //特效结束后回收激光特效
                    ec_StartPoint.SetStopCallBack(() =>
                    {
                        // Each effect is checked for existence before being pushed back to the
                        // pool.
                        if (ec_Ray)
                        {
                            ec_Ray.PushPool();
                        }

                        if (ec_EndPoint)
                        {
                            ec_EndPoint.PushPool();
                        }
                    });
                });

                #endregion
            }, false, true);

            #endregion
        }
        , false, true);

        #endregion
    }
}
