/*
 * Runs a ranged ice-field archer enemy. It rolls and scales the archer's stats, picks one of four
 * attack animations, bends the chest bone toward the target through IK, and spawns arrow effects
 * from animation events. PlayAttackAnimation picks a normal or skill attack, with or without a
 * backstep. ReleaseDirectArrow starts aiming and fires a straight arrow along AimRotation.
 * CreateSkillAttackEffect launches a falling arrow that, on landing, triggers an explosion and
 * then two tornadoes. OnAnimatorIK reads the aiming flags set by StartAiming, EndAiming,
 * AttackFinish and the arrow callbacks, and writes AimRotation. allowBack is cleared when a
 * backstep is chosen and restored by a countdown after an attack ends.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class Enemy_IceFieldArcherController : EnemyController
{
    #region 组件容器类型参数
    /// <summary>
    /// 武器箭发射点
    /// </summary>
    private Transform arrowPoint;
    #endregion
    #region CD参数
    /// <summary>
    /// 后撤步攻击冷却时间
    /// </summary>
    private float backCDTime = 6f;
    /// <summary>
    /// 是否允许后撤步
    /// </summary>
    private bool allowBack = true;
    #endregion
    #region 瞄准参数
    /// <summary>
    /// 是否正在瞄准(IK启用)
    /// </summary>
    private bool aiming;
    /// <summary>
    /// 瞄准是否处于启用状态
    /// </summary>
    private bool aimingRotation;
    /// <summary>
    /// 角色骨骼IK旋转值
    /// </summary>
    private Quaternion IKboneLocalRotation;
    /// <summary>
    /// 瞄准选择值
    /// </summary>
    private Quaternion AimRotation;
    #endregion

    /// <summary>
    /// 初始化角色属性
    /// </summary>
    /// <param name="characterSaveFileData"></param>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        ResourcePrefabPath = "Prefabs/RandomMap/IceField/EnemyPrefabs/IceField_Archer";
        loadResourcesPrefabsPath = "Prefabs/Enemy/IceField/Archer/";
        soundResourcesPrefabsPath = "Enemy/IceField/Archer/";
        // Random.Range with floats gives a speed between 3.5 and 4.5, and fighting movement uses
        // the same value.
        Speed = 4 + Random.Range(-0.5f, 0.5f);
        FightingMoveSpeed = Speed;
        AttackIntervalTime = Random.Range(0, 0.5f);
        WaitMoveTime = Random.Range(1f, 2f);
        AllowMovingTime = Random.Range(5f, 10f);
        fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.左手;
        isCloseCombatEnemy = false;
        arrowPoint = ToolExpand.FindTransformByName(transform, "ArrowPoint");
        // Stats scale by (AtMapIndex - 1), so 5 gives a factor of 4 in the formulas below.
        AtMapIndex = 5;
        //判断是否有初始化的存档数据
        if (characterSaveFileData != null)
        {
            // Saved data is used as it stands; only toughness is refreshed, and HP is not reset.
            CharacterData = characterSaveFileData.CharacterData;
            RestoreToughness();
        }
        else
        {
            float _maxHp = 80;
            // MaxHP is 80 + 4 * 80 * r with r drawn from the base-class range. For example, r =
            // 0.1 gives 80 + 32 = 112.
            this.CharacterData = new CharacterDataClass
            {
                MaxHP = _maxHp + (AtMapIndex - 1) * _maxHp * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 15f,
                AdditionalAttackPowerPercentage = Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                MaxToughness = 10f,
                RestoreToughnessTime = 20f,
                RestoreToughnessValue = 10f,
                BeHurtLevel = 1f
            };
            // This must follow the initializer, which sets the percentage it reads. For example,
            // with p = 0.2, AttackPower = 15 + 4 * 15 * 0.2 = 27.
            CharacterData.AttackPower += (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;
            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }
        // The base call comes last, after CharacterData exists on both branches.
        base.InitCharacterController(characterSaveFileData);
    }

    /// <summary>
    /// 超出移动边界时的行为
    /// </summary>
    protected override void ExceedMoveBorderBehavior()
    {
        // The archer drops to idle first. It hands off to the base behaviour only when the target
        // is outside AttackDistance on the x axis; otherwise it shoots from where it stands.
        BackToIdle();
        //在攻击范围内(面对超出移动边界也是如此)
        if (Mathf.Abs(transform.position.x - targetController.transform.position.x) > AttackDistance)
        {
            base.ExceedMoveBorderBehavior();
        }
        else
        {
            //设置为接近角色时执行
            if (isReadyAttack)
            {
                // Clearing isReadyAttack before Attack stops repeated calls at the border from
                // starting another attack.
                isReadyAttack = false;
                Attack(true);
            }
        }
    }

    /// <summary>
    /// 攻击完成时
    /// </summary>
    protected override void AttackFinish()
    {
        base.AttackFinish();
        // Clearing this ends the chest override, because EndAiming alone only stops recomputing
        // the angle.
        aimingRotation = false;
        //停止瞄准操作
        EndAiming();
        //限制后撤步使用频率
        if (!allowBack)
        {
            // The cooldown starts only when an attack ends with backstep disabled, and it
            // re-enables backstep after backCDTime (6 s). Choosing a backstep attack clears allowBack.
            ToolExpand.TimeExpand.StartCountdownTiming(this, this, "BackCDTime", backCDTime, 0, delegate { allowBack = true; });
        }
    }

    /// <summary>
    /// 播放攻击动画
    /// </summary>
    protected override void PlayAttackAnimation()
    {
        CharacterAnimator.Rebind();//用于解决强制停止某些动画时，删除目标值后出现的某些值与动画曲线不同、状态转换出生成子目标参数问题
        // Rounding right.x gives 1 or -1, telling the blend tree which way the body faces.
        CharacterAnimator.SetFloat("Direction", Mathf.RoundToInt(BodyDirection.right.x));
        CharacterAnimator.SetFloat("FightingStatus", 1);
        string stateName = string.Empty;
        // Only horizontal distance counts, so height difference does not affect the backstep
        // choice.
        float targetDistance = Mathf.Abs(transform.position.x - targetController.transform.position.x);
        //开启了后撤步 && 角色进入近战攻击范围内 && 2米内是否为地面并随机播放后撤步攻击动画
        if (allowBack && targetDistance <= CloseAttackDistance && GetGround(out RaycastHit _hit, BodyDirection.position - BodyDirection.right * 10, Vector3.down, BodyDirection.localPosition.y + 2))
        {
            // A backstep is chosen when the target is within CloseAttackDistance and a downward
            // ray from 10 units behind the body hits ground. The suffix turns either state into
            // its _Back variant, e.g. "Base Layer.Attack_Back", and clears allowBack until the
            // cooldown ends.
            stateName = "_Back";
            allowBack = false;
        }
        // There is an even chance between the skill attack and the normal attack.
        if (ToolExpand.RandomProbability(50))
        {
            //平滑播放动画 && 直接播放动画 两者区别:不会产生状态切换过渡时间 (目的:当受到技能冲击时，如果未这样做，会延迟播放而导致动画无法瞬间衔接)
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack" + stateName, 0.25f, 0);
            // The Play call with time 0 overrides the crossfade and starts the skill state at
            // once.
            CharacterAnimator.Play("Base Layer.SkillAttack" + stateName, 0, 0);
        }
        else
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack" + stateName, 0.25f, 0);
        }
    }

    /// <summary>
    /// 动画IK调用函数
    /// </summary>
    /// <param name="layerIndex"></param>
    private void OnAnimatorIK(int layerIndex)
    {
        if (!AllowAction)
        {
            return;
        }
        if (aimingRotation)
        {
            if (!targetController) { return; }

            HumanBodyBones humanBodyBones = HumanBodyBones.Chest;
            Transform boneTansform = CharacterAnimator.GetBoneTransform(humanBodyBones);
            if (!boneTansform) { return; }

            if (aiming)
            {
                // A ceiled dot product of 0 or less means the target is level with or behind the
                // facing direction, since any positive dot ceils to at least 1. The aim then goes
                // straight ahead, and the return skips the bone override for this pass.
                if (Mathf.CeilToInt(Vector3.Dot((Vector2)targetController.BodyDirection.position - (Vector2)BodyDirection.position, BodyDirection.right)) <= 0)
                {
                    AimRotation = BodyDirection.rotation;
                    return;
                }
                // The helper's result is used as degrees about the z axis, bounded between -15 and
                // 15.
                float angle = ToolExpand.ClampAngle((Vector2)targetController.BodyDirection.position - (Vector2)BodyDirection.position, BodyDirection.right, BodyDirection.forward, -15, 15);
                // The same angle tilts the chest. Multiplying by right.x mirrors it when the body
                // faces left, and the bone's own x and z angles are kept.
                AimRotation = BodyDirection.rotation * Quaternion.AngleAxis(angle, Vector3.forward);
                //初始IK旋转值为原始骨骼旋转值 + 在世界坐标轴Y轴的角度偏移值
                IKboneLocalRotation = Quaternion.Euler(boneTansform.localRotation.eulerAngles.x, Quaternion.AngleAxis(BodyDirection.right.x * angle, boneTansform.right).eulerAngles.y, boneTansform.localRotation.eulerAngles.z);
            }
            // This runs on every pass while aimingRotation is true, including after aiming stops,
            // so the last computed pose holds until aimingRotation is cleared.
            CharacterAnimator.SetBoneLocalRotation(humanBodyBones, IKboneLocalRotation);
        }
    }

    /// <summary>
    /// 开始瞄准
    /// </summary>
    private void StartAiming()
    {
        aiming = true;
        aimingRotation = true;
        // Resetting to the body rotation means an arrow released before any IK pass flies straight
        // ahead.
        AimRotation = BodyDirection.rotation;
    }

    /// <summary>
    /// 结束瞄准
    /// </summary>
    private void EndAiming()
    {
        // Only the recompute flag is cleared here; callers clear aimingRotation themselves to
        // release the bone.
        aiming = false;
    }

    /// <summary>
    /// 发射直线箭动画事件调用函数
    /// </summary>
    public void ReleaseDirectArrow()
    {
        if (!arrowPoint) { return; }
        //开始瞄准(产生IK)
        StartAiming();
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_AttackStart";
        // The negative-infinity position is replaced at once by parenting to arrowPoint with zero
        // local offset and rotation.
        ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, Quaternion.identity, delegate (EffectController ec_AttackStart)
        {
            ec_AttackStart.transform.SetParent(arrowPoint);
            ec_AttackStart.transform.localPosition = Vector3.zero;
            ec_AttackStart.transform.localRotation = Quaternion.identity;
            //3帧动画播放完成结束瞄准(停止IK)
            ec_AttackStart.SetStopCallBack(delegate
            {
                // When the start effect stops, the aim is frozen and the arrow fires along
                // whatever AimRotation holds at that moment.
                aimingRotation = false;
                EndAiming();
                //创建直线箭
                effectPrefabPath = loadResourcesPrefabsPath + "Effect_Attack_Arrow";
                // The Vector2 cast drops z, so the arrow spawns on the z = 0 plane.
                Vector3 createPosition_Arrow = (Vector2)arrowPoint.position;
                Quaternion createRotation_Arrow = AimRotation;
                ToolExpand.CreateEffect(effectPrefabPath, this, createPosition_Arrow, createRotation_Arrow, delegate (EffectController ec_Arrow)
                {
                    ec_Arrow.SetIsTriggerDisappear(true);
                    ec_Arrow.OpenClosedCollider(true, true);
                    // The force follows the arrow's own right axis, which comes from AimRotation.
                    ec_Arrow.AddForce(35 * ec_Arrow.transform.right);
                });
            });
        });
        //播放释放直线箭音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "ReleaseDirectArrow", delegate (AudioSource audioSource)
        {
            if (!audioSource) { return; }
            audioSource.Play();
        });
    }

    /// <summary>
    /// 创建技能攻击起始特效动画事件
    /// </summary>
    public void CreateSkillAttackStartEffect()
    {
        if (!arrowPoint) { return; }
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_SkillAttackStart", this, Vector3.negativeInfinity, Quaternion.identity, delegate (EffectController effectController)
        {
            AddBeHurtHideEffect(effectController);
            effectController.transform.SetParent(arrowPoint);
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.localRotation = Quaternion.identity;
        });
        //播放技能攻击起始特效音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "SkillAttack", delegate (AudioSource audioSource)
        {
            if (!audioSource) { return; }
            audioSource.Play();
        });
    }

    /// <summary>
    /// 发射技能攻击箭动画事件调用函数
    /// </summary>
    public void CreateSkillAttackEffect()
    {
        if (!arrowPoint) { return; }
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_SkillAttack_Arrow";
        Vector3 createPosition_Arrow = (Vector2)arrowPoint.position;
        // The launch height is stored for the landing check, so ground above the launch point is
        // ignored.
        float createY = createPosition_Arrow.y;
        float force = 40;
        //发射技能攻击箭
        ToolExpand.CreateEffect(effectPrefabPath, this, createPosition_Arrow, BodyDirection.rotation, delegate (EffectController ec_Arrow)
        {
            ec_Arrow.SetIsTriggerDisappear(true);
            ec_Arrow.OpenClosedCollider(true, true);
            ec_Arrow.rb.useGravity = true;
            // With gravity on and a push of 40 along the facing direction, the arrow flies in an
            // arc instead of a straight line.
            ec_Arrow.AddForce(force * ec_Arrow.transform.right);
            //旋转特效适配
            ec_Arrow.SetUpdateCallBack(delegate
            {
                // Each update turns the arrow to match its velocity, so it points along its path
                // as it rises and falls.
                float angle = ToolExpand.ClampAngle(ec_Arrow.rb.velocity, Vector3.right, Vector3.forward, -360, 360, false);
                ec_Arrow.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
            });
            //技能攻击箭碰撞回调
            ec_Arrow.AddOnTriggerEnterCallBack("Enter_Ground_ThroughGround", delegate (Collider other)
            {
                //碰撞对象为地面 && 地面高度不能低于攻击箭高度(防止角色跳低平台使其误判地面)
                if ((other.transform.tag == "Ground" || other.transform.tag == "ThroughGround") && other.transform.position.y <= createY)
                {
                    // On landing, the arrow stops rotating, its collider is closed, and gravity
                    // and velocity are cleared so it stays where it hit.
                    ec_Arrow.SetUpdateCallBack(null);
                    ec_Arrow.OpenClosedCollider(false, true);
                    ec_Arrow.rb.useGravity = false;
                    ec_Arrow.rb.velocity = Vector3.zero;
                    //创建技能攻击箭起始特效(拉伸特效)
                    effectPrefabPath = loadResourcesPrefabsPath + "Effect_SkillAttack_Explosion";
                    // The explosion sits at the arrow's x on the top surface of the ground
                    // collider hit.
                    Vector3 createPosition_Explosion = new Vector3(ec_Arrow.transform.position.x, other.bounds.max.y);
                    ToolExpand.CreateEffect(effectPrefabPath, this, createPosition_Explosion, Quaternion.identity, delegate (EffectController ec_Explosion)
                    {
                        //播放技能攻击箭拉伸特效音效
                        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Explosion.gameObject, soundResourcesPrefabsPath + "SkillAttack_Explosion", delegate (AudioSource audioSource)
                        {
                            if (!audioSource) { return; }
                            audioSource.Play();
                        });
                        // Only key 8 is registered; the explosion effect receives this dictionary
                        // and runs the action for that key.
                        Dictionary<int, UnityEngine.Events.UnityAction> eventDictionary = new Dictionary<int, UnityEngine.Events.UnityAction>
                        {
                            {
                                8,
                                delegate
                                {
                                    // The landed arrow returns to the pool before the tornadoes
                                    // appear.
                                    ec_Arrow.PushPool();
                                    //创建两个龙卷风
                                    effectPrefabPath = loadResourcesPrefabsPath + "Effect_SkillAttack_IceTornado";
                                    for (int i = 0, maxNum = 2; i < maxNum; i++)
                                    {
                                        // A rotation of 0 degrees for i = 0 and 180 degrees about
                                        // up for i = 1 flips the right axis, so the two tornadoes
                                        // travel in opposite directions.
                                        Quaternion createRotation_IceTornado = Quaternion.AngleAxis(i * 180, Vector3.up);
                                        ToolExpand.CreateEffect(effectPrefabPath, this, createPosition_Explosion, createRotation_IceTornado, delegate (EffectController ec_IceTornado)
                                        {
                                            //播放龙卷风生成音效
                                            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_IceTornado.gameObject, soundResourcesPrefabsPath + "SkillAttack_IceTornado", delegate (AudioSource audioSource)
                                            {
                                                if (!audioSource) { return; }
                                                audioSource.loop = true;
                                                audioSource.Play();
                                            });
                                            // Each tornado lasts 2.5 seconds and moves under
                                            // gravity with a sideways push of 15.
                                            ec_IceTornado.SetAllowExistTime(2.5f);
                                            ec_IceTornado.rb.useGravity = true;
                                            ec_IceTornado.OpenClosedCollider(true, true);
                                            ec_IceTornado.AddForce(ec_IceTornado.transform.right * 15);
                                            //龙卷风碰撞回调
                                            ec_IceTornado.AddOnTriggerEnterCallBack("Enter_GroundThroughGroundWall", delegate (Collider other_IceTornadoTrigger)
                                            {
                                                // Both checks run on their own, so a collider tagged
                                                // Wall sends the tornado back to the pool whatever
                                                // happens after.
                                                if (other_IceTornadoTrigger.transform.CompareTag("Wall"))
                                                {
                                                    ec_IceTornado.PushPool();
                                                }
                                                if (other_IceTornadoTrigger.transform.CompareTag("Ground") || other_IceTornadoTrigger.transform.CompareTag("ThroughGround") || other_IceTornadoTrigger.CompareTag("GroundSlope"))
                                                {
                                                    // Entering ground, through-ground or slope snaps the
                                                    // tornado onto that surface.
                                                    ToolExpand.SetTransformOnGroundWallCeiling(ec_IceTornado.transform, other_IceTornadoTrigger);
                                                }
                                            });
                                            //龙卷风检测碰撞回调(暂未采集到使用OnTriggerEnter回调检测状态适配地面、斜坡地面移动的适配方法，暂时使用OnTriggerStay检测执行无问题)
                                            ec_IceTornado.AddOnTriggerStayCallBack("Stay_GroundThroughGroundWall", delegate (Collider other_IceTornadoTrigger)
                                            {
                                                if (other_IceTornadoTrigger.transform.CompareTag("Wall"))
                                                {
                                                    ec_IceTornado.PushPool();
                                                }
                                                if (other_IceTornadoTrigger.transform.CompareTag("Ground") || other_IceTornadoTrigger.transform.CompareTag("ThroughGround") || other_IceTornadoTrigger.CompareTag("GroundSlope"))
                                                {
                                                    ToolExpand.SetTransformOnGroundWallCeiling(ec_IceTornado.transform, other_IceTornadoTrigger);
                                                    // After snapping, vertical speed is zeroed while
                                                    // horizontal speed is kept, so gravity cannot build
                                                    // up while the tornado follows the surface.
                                                    ec_IceTornado.rb.velocity = new Vector3(ec_IceTornado.rb.velocity.x, 0);
                                                }
                                            });
                                        });
                                    }
                                }
                            }
                        };
                        ec_Explosion.SetEventActionDictionary(eventDictionary);
                    });
                }
            });
        });
    }
}
