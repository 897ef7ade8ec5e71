/*
 * Sets up and drives a ranged enemy that fires arrows and may first teleport past its target.
 * Attack either plays the attack animation directly or, half the time when the target is almost
 * straight ahead, calls Flash. Flash hides the body, moves it on an effect frame, and plays the
 * animation once the arrival effect finishes. Animation frame events then run in order:
 * StartAiming sets the aim flags, OnAnimatorIK turns the chest toward the target and stores
 * AimRotation on each IK pass, and ReleaseArrow spawns the arrow along AimRotation and ends the
 * chest override. The aiming, aimingRotation, AimRotation and IKboneLocalRotation fields carry
 * this state between the events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 崖壁弓箭手敌人控制器类
/// </summary>
public class Enemy_CliffArcherController : EnemyController
{
    #region 字段
    /// <summary>
    /// 箭矢放置点对象变量
    /// </summary>
    private Transform arrowPoint;

    /// <summary>
    /// 手部 创建箭矢点对象变量
    /// </summary>
    private Transform handCreateArrowPoint;

    /// <summary>
    /// 正在瞄准标识
    /// </summary>
    bool aiming;

    /// <summary>
    /// 瞄准过程中的旋转标识
    /// </summary>
    bool aimingRotation;


    /// <summary>
    /// IK骨骼局部旋转记录变量
    /// </summary>
    private Quaternion IKboneLocalRotation;

    /// <summary>
    /// 瞄准方向
    /// </summary>
    private Quaternion AimRotation;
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
        ResourcePrefabPath = "Prefabs/RandomMap/Cliff/EnemyPrefabs/Cliff_Archer";
        loadResourcesPrefabsPath = "Prefabs/Enemy/Cliff/Archer/";
        soundResourcesPrefabsPath = "Enemy/Cliff/Archer/";
        #endregion

        #region 角色常规字段变量数值及组件类型设置参数
        // FightingMoveSpeed copies the rolled Speed, so the archer moves at the same pace, between
        // 2.0 and 3.0, in and out of combat.
        Speed = 2.5f + Random.Range(-0.5f, 0.5f);
        FightingMoveSpeed = Speed;
        AttackIntervalTime = Random.Range (0.25f, 1);
        WaitMoveTime = Random.Range (0.5f, 1);
        AllowMovingTime = Random.Range (5f, 10f);

        beHurtToDizzyThreshold = 0.3f;

        fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.左手;


        // Either point may be absent; the frame events check them and skip the matching effects
        // when they are null.
        arrowPoint = transform.FindTransformByName("ArrowPoint");
        handCreateArrowPoint = transform.FindTransformByName("HandCreateArrowPoint");

        AtMapIndex = 2;

        // A saved enemy keeps its stored CharacterData; only fresh spawns roll stats.
        if (characterSaveFileData != null)
        {
            CharacterData = characterSaveFileData.CharacterData;
            RestoreToughness();
        }
        else
        {
            // With AtMapIndex 2 the scale factor is 1. An HP roll of 0.2 gives 60 + 60 * 0.2 = 72,
            // and an attack roll of 0.1 gives 15 + 15 * 0.1 = 16.5.
            float hp = 60;
            CharacterData = new CharacterDataClass()
            {
                MaxHP = hp + (AtMapIndex - 1) * hp * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),

                AttackPower = 15,
                AdditionalAttackPowerPercentage = Random.Range (randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),

                MaxToughness = 10,
                RestoreToughnessTime = 20,
                RestoreToughnessValue = 10,
                BeHurtLevel = 2,
            };

            #region 基础数据调整
            /// 攻击力 进行属性点增加后的调整计算
            CharacterData.AttackPower += (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;
            #endregion

            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }
        #endregion

        // Called last, after the fields above are set.
        base.InitCharacterController(characterSaveFileData);
    }

    /// <summary>
    /// 超出移动边界 行为
    /// </summary>
    protected override void ExceedMoveBorderBehavior()
    {
        // The archer first returns to idle. It then moves on through the base behavior only while
        // the target is horizontally beyond AttackDistance; within range it attacks in place if an
        // attack is ready.
        BackToIdle(false);
        if (Mathf.Abs(transform.position.x - targetController.transform.position.x) > AttackDistance)
        {
            base.ExceedMoveBorderBehavior ();
        }
        else if (isReadyAttack)
        {
            // The flag is cleared before Attack so a later call does not start a second attack.
            isReadyAttack = false;
            Attack();
        }
    }



    /// <summary>
    /// 攻击方法
    /// </summary>
    /// <param name="needChangeBodyRotation">是否需要改变身体朝向</param>
    protected override void Attack(bool needChangeBodyRotation = true)
    {
        // These flags lock out interruption and turning. They are set before any flash, so the
        // teleport delay is covered too.
        isAttacking = true;
        allowBreakAnimation = false;
        isAllowChangeDirection = false;

        if (needChangeBodyRotation)
        {
            ChangeBodyRotation();
        }

        // The interval is re-rolled around its initial value by up to half either way; for
        // example, 1 gives a value from 0.5 to 1.5.
        AttackIntervalTime = initialAttackIntervalTime + Random.Range(-(initialAttackIntervalTime / 2), (initialAttackIntervalTime / 2));

        // Horizontal velocity stops while vertical velocity is kept.
        rb.velocity = new Vector3(0, rb.velocity.y);

        #region 表演攻击方式 闪现 
        if (ToolExpand.RandomProbability(50))
        {
            // The offset is taken in 2D, and the flash is tried only when the target lies within 5
            // degrees of the archer's facing.
            Vector3 direction = (Vector2)targetController.BodyDirection.position - (Vector2)BodyDirection.position;
            if (Vector3.Angle(direction, BodyDirection.right) <= 5)
            {
                RaycastHit raycastHit;
                // The landing point is 10 units past the target along the same line. GetGround
                // must find ground there, and the archer keeps its own y and z, moving only in x.
                Vector3 endPoint = targetController.BodyDirection.position + direction.normalized * 10;
                if (GetGround(out raycastHit, endPoint))
                {
                    Flash(new Vector3(raycastHit.point.x, transform.position.y, transform.position.z), () =>
                    {
                        if (IsDeath || IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩, CharacterEffectStatusEnum.冰冻))
                        {
                            return;
                        }

                        PlayAttackAnimation();
                    });
                    // The return skips the immediate animation; Flash's callback plays it on
                    // arrival unless IsDeath or the 晕眩 or 冰冻 status holds by then. If no ground is
                    // found, the attack plays in place.
                    return;
                }
            }
        }
        #endregion

        PlayAttackAnimation();
    }

    /// <summary>
    /// 播放攻击动画方法
    /// </summary>
    protected override void PlayAttackAnimation()
    {
        // Rebind resets the animator before the facing is written. Rounding right.x makes
        // Direction 1 when facing right and -1 when facing left.
        CharacterAnimator.Rebind();
        CharacterAnimator.SetFloat("Direction", Mathf.RoundToInt(BodyDirection.right.x));

        CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 0.25f);
    }
    #endregion

    #region 动画帧事件方法
    /// <summary>
    /// 开始创建箭矢 方法
    /// </summary>
    public void StartCreateArrow()
    {
        // Returning here when the hand point is missing also skips the arrow-point effect and the
        // sound below.
        if (!handCreateArrowPoint)
        {
            return;
        }

        string handCreateArrowEffectPath = loadResourcesPrefabsPath + "Effect_HandStartCreateArrow";
        ToolExpand.CreateEffect(handCreateArrowEffectPath, this, Vector3.negativeInfinity, default(Quaternion), (effectController) =>
        {
            AddBeHurtHideEffect(effectController);

            // The effect is attached to the hand point with its local transform reset, so it
            // follows the hand during the clip.
            effectController.transform.SetParent(handCreateArrowPoint);
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.localRotation = Quaternion.identity;
            effectController.transform.localScale = Vector3.one;
        }, false, true);

        if (!arrowPoint)
        {
            return;
        }

        string startCreateArrowEffectPath = loadResourcesPrefabsPath + "Effect_StartCreateArrow";
        ToolExpand.CreateEffect(startCreateArrowEffectPath, this, Vector3.negativeInfinity, default(Quaternion), (effectController) =>
        {
            AddBeHurtHideEffect(effectController);

            effectController.transform.SetParent(arrowPoint);
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.localRotation = Quaternion.identity;
            effectController.transform.localScale = Vector3.one;
        }, false, true);

        #region 创建音效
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
    /// 释放箭矢
    /// </summary>
    public void ReleaseArrow()
    {
        // aimingRotation is cleared before the null check, so the chest override stops even if no
        // arrow is spawned.
        aimingRotation = false;

        if (!arrowPoint)
        {
            return;
        }

        string effectPrefabName = loadResourcesPrefabsPath + "Effect_Arrow";
        // The arrow starts at the arrow point with z dropped and is rotated by the AimRotation
        // that OnAnimatorIK last stored.
        ToolExpand.CreateEffect(effectPrefabName, this, (Vector2)arrowPoint.position, AimRotation, (effectController) =>
        {
            effectController.SetAllowExistTime(2);
            effectController.SetIsTriggerDisappear(true);

            effectController.SetEventActionDictionary (new Dictionary<int, UnityAction> () {
                {0, () => {
                    // On frame 0 the arrow is pushed 30 along its own right axis, which
                    // AimRotation set, and its collider opens.
                    effectController.AddForce(30 * effectController.transform.right);
                    effectController.OpenClosedCollider(true, true, new Vector3(10, 0), 0.1f, Vector2.one * 10, true);
                }},
            });

            // Ground ThroughGround GroundSlope
            effectController.AddOnTriggerEnterCallBack("Enter_Ground_ThroughGround_GroundSlope_Wall_Ceiling", (other) =>
            {
                // Hitting any of these terrain tags returns the arrow to the pool.
                if (other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround") || other.transform.CompareTag("GroundSlope") || other.transform.CompareTag("Wall") || other.transform.CompareTag("Ceiling"))
                {
                    effectController.PushPool();
                }
            });
        }, false, false);
    }


    /// <summary>
    /// 开始瞄准方法
    /// </summary>
    public void StartAiming()
    {
        aiming = true;

        // Both flags start the IK chest override. AimRotation begins as plain facing, which is
        // also the value kept while the target is behind.
        aimingRotation = true;

        AimRotation = BodyDirection.rotation;
    }

    /// <summary>
    /// 结束瞄准方法
    /// </summary>
    public void EndAiming()
    {
        // Only aiming is cleared. OnAnimatorIK keeps applying the last IKboneLocalRotation until
        // ReleaseArrow clears aimingRotation, so the pose holds between the two events.
        aiming = false;
    }

    #endregion

    #region 内部方法
    /// <summary>
    /// 动画IK 事件方法
    /// </summary>
    /// <param name="layerIndex">层索引</param>
    private void OnAnimatorIK(int layerIndex)
    {
        // Unity calls this during the animator's IK pass for each IK-enabled layer.
        if (!AllowAction)
        {
            return;
        }


        if (aimingRotation)
        {
            if (!targetController)
            {
                return;
            }

            HumanBodyBones humanBodyBones = HumanBodyBones.Chest;
            Transform targetAimBoneTransform = CharacterAnimator.GetBoneTransform(humanBodyBones);
            if (!targetAimBoneTransform)
            {
                return;
            }

            if (aiming)
            {
                // CeilToInt makes this true exactly when the dot product is zero or negative,
                // meaning the target is level with or behind the facing. For example, -0.3 rounds
                // up to 0 and returns, while 0.1 rounds to 1 and aims. AimRotation then falls back
                // to facing, and the bone is left untouched on this pass.
                if (Mathf.CeilToInt(Vector3.Dot((Vector2)targetController.BodyDirection.position - (Vector2)BodyDirection.position, BodyDirection.right)) <= 0)
                {
                    AimRotation = BodyDirection.rotation;
                    return;
                }

                // ClampAngle is given -15 and 15 as limits, and the result tilts AimRotation about
                // the z axis.
                float angle = ToolExpand.ClampAngle((Vector2)targetController.BodyDirection.position - (Vector2)BodyDirection.position, BodyDirection.right, BodyDirection.forward, -15, 15);

                AimRotation = BodyDirection.rotation * Quaternion.AngleAxis(angle, Vector3.forward);

                // The chest keeps its current local x and z angles and takes its y angle from the
                // aim. Multiplying by right.x mirrors the bend when the archer faces left.
                IKboneLocalRotation = Quaternion.Euler(targetAimBoneTransform.localRotation.eulerAngles.x, Quaternion.AngleAxis(BodyDirection.right.x * angle, targetAimBoneTransform.right).eulerAngles.y, targetAimBoneTransform.localRotation.eulerAngles.z);
            }
            // Applied on every IK pass while aimingRotation is set, even after EndAiming, using
            // the last stored rotation.
            CharacterAnimator.SetBoneLocalRotation(humanBodyBones, IKboneLocalRotation);

            return;
        }
    }

    #region 攻击技能闪现方法
    /// <summary>
    /// 闪现方法
    /// </summary>
    /// <param name="flashPosition">闪现位置</param>
    /// <param name="callBack">回调方法</param>
    private void Flash(Vector3 flashPosition, UnityAction callBack = null)
    {
        // A dead, 晕眩 or 冰冻 archer cancels the flash, and callBack is then never called.
        if (IsDeath || IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩, CharacterEffectStatusEnum.冰冻))
        {
            return;
        }

        #region 创建音效
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "Flash", (audioSource) =>
        {
            if (!audioSource)
            {
                return;
            }

            audioSource.Play();
        });
        #endregion


        // The start effect is chosen by the current facing and placed at the old position.
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_FlashStart" + (BodyDirection.right.x > 0 ? "_Right" : "_Left");
        ToolExpand.CreateEffect(effectPrefabPath, this, transform.position, Quaternion.identity, (ec_FlashStart) =>
        {
            // The body stays hidden from here until the end effect reaches frame 30.
            ShowHideBody (false);
            ec_FlashStart.SetEventActionDictionary (new Dictionary<int, UnityAction> () {
                {10, () => {
                    // On frame 10 of the start effect the archer moves and turns toward the
                    // target. The end effect is then chosen by the new facing, because
                    // effectPrefabPath is reassigned inside the closure.
                    transform.position = flashPosition;
                    FaceToTarget((Vector2)targetController.BodyDirection.position - (Vector2)BodyDirection.position, false);

                    effectPrefabPath = loadResourcesPrefabsPath + "Effect_FlashEnd" + (BodyDirection.right.x > 0 ? "_Right" : "_Left");
                    ToolExpand.CreateEffect(effectPrefabPath, this, transform.position, Quaternion.identity, (ec_FlashEnd) =>
                    {
                        ec_FlashEnd.SetEventActionDictionary (new Dictionary<int, UnityAction> () {
                            {30, () => {
                                // Showing the body before invoking callBack means the attack
                                // animation starts only once the archer is visible again.
                                ShowHideBody(true);

                                callBack?.Invoke();
                            }},
                        });
                    }, false, true);
                }},
            });
        }, false, true);
    }
    #endregion
    #endregion
    #endregion
}
