/*
 * Drives a ranged enemy on map index 4 that picks between a scatter-arrow skill and a direct aimed
 * shot, either of which may use a backstep variant. PlayAttackAnimation chooses the animation
 * state, and the public Create and Release methods spawn the arrows, effects and sounds.
 * ReleaseDirectArrow calls StartAiming, after which OnAnimatorIK bends the chest toward the target
 * on each IK pass and records AimRotation. The direct arrow takes that rotation when it fires.
 * AttackFinish clears the aiming and, if a backstep was used, starts the cooldown that re-enables
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Enemy_VolcanicLavaArcherController : EnemyController
{
    /// <summary>
    /// Seconds the backstep stays locked after being used: PlayAttackAnimation clears allowBack,
    /// and the countdown started in AttackFinish sets it back.
    /// </summary>
    private float backCDTime = 6;
    private bool allowBack = true;
    private Transform scatterArrowPoint;//射散箭点位
    private Transform directArrowPoint;//直射箭点位

    /// <summary>
    /// aiming lets OnAnimatorIK recompute the aim on each pass. aimingRotation on its own keeps
    /// reapplying the last chest rotation, so the pose holds between EndAiming and the end of the
    /// attack.
    /// </summary>
    private bool aiming;//瞄准中
    private bool aimingRotation;//瞄准旋转中
    /// <summary>
    /// Chest local rotation written by OnAnimatorIK. AimRotation is the body rotation tilted by the
    /// same clamped angle, and it becomes the heading of the direct arrow.
    /// </summary>
    private Quaternion IKboneLocalRotation;
    private Quaternion AimRotation;
    /// <summary>
    /// Without save data, stats grow with AtMapIndex. With a random HP factor of 0.1, MaxHP is 60 +
    /// 3 * 60 * 0.1 = 78, and with an attack factor of 0.1, AttackPower is 15 + 3 * 15 * 0.1 =
    /// 19.5. Base init runs last, after CharacterData is set.
    /// </summary>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        //初始化参数
        ResourcePrefabPath = "Prefabs/RandomMap/Volcanic/EnemyPrefabs/Volcanic_LavaArcher";
        loadResourcesPrefabsPath = "Prefabs/Enemy/Volcanic/LavaArcher/";
        soundResourcesPrefabsPath = "Enemy/Volcanic/LavaArcher/";

        Speed = 5f + Random.Range(-0.5f, 0.5f);
        FightingMoveSpeed = Speed;
        AttackIntervalTime = Random.Range(0, 0.75f);
        WaitMoveTime = Random.Range(1f, 2f);
        AllowMovingTime = Random.Range(5f, 10f);//可以非战斗移动时间
        beHurtToDizzyThreshold = 0.6f;
        fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.左手;

        isCloseCombatEnemy = false;//该敌人是远程战斗

        // Either point may be missing; the methods that use them return early when their point is
        // null.
        scatterArrowPoint = this.transform.FindTransformByName("ScatterArrowPoint");
        directArrowPoint = this.transform.FindTransformByName("DirectArrowPoint");

        //初始至第4层
        AtMapIndex = 4;

        if (characterSaveFileData != null)
        {
            CharacterData = characterSaveFileData.CharacterData;
            RestoreToughness();
        }
        else
        {
            float _maxHP = 60;
            CharacterData = new CharacterDataClass()
            {
                MaxHP = _maxHP + (AtMapIndex - 1) * _maxHP * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 15f,
                AdditionalAttackPowerPercentage=Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                MaxToughness = 10,
                RestoreToughnessTime = 20f,
                RestoreToughnessValue = 10,
                BeHurtLevel = 1
            };

            CharacterData.AttackPower += (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;

            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }

        base.InitCharacterController(characterSaveFileData);
    }

    protected override void ExceedMoveBorderBehavior()
    {
        //运动至边界后停止播放移动动画，并改变朝向面对目标

        BackToIdle(false);
        // If the target is still beyond AttackDistance at the border, the base behaviour runs.
        // Otherwise the enemy attacks at once and consumes isReadyAttack so it fires only once.
        if (Mathf.Abs(this.transform.position.x - targetController.transform.position.x) > AttackDistance)
        {
            base.ExceedMoveBorderBehavior();
        }
        else if (isReadyAttack)
        {
            isReadyAttack = false;
            Attack(true);
        }
    }

    protected override void AttackFinish()
    {
        base.AttackFinish();

        // Also ends the chest override, in case the attack finishes before the direct arrow's
        // release event has done so.
        aimingRotation = false;
        EndAiming();

        // Only a backstep attack clears allowBack, so only a backstep starts this cooldown.
        if (!allowBack)
        {
            this.StartCountdownTiming(this, "BackCDTime", backCDTime, 0, () =>
            {
                allowBack = true;
            });
        }
    }

    protected override void PlayAttackAnimation()
    {
        // Rebind resets the animator before the crossfade. Direction is the facing's x component
        // rounded to an integer, for example 1 when facing right.
        CharacterAnimator.Rebind();

        CharacterAnimator.SetFloat("Direction", Mathf.RoundToInt(BodyDirection.right.x));
        CharacterAnimator.SetFloat("FightingStatus", 1);

        string kindAdd = string.Empty;
        float attackDistance = Mathf.Abs(this.transform.position.x - targetController.transform.position.x);
        // The backstep needs allowBack, the target within CloseAttackDistance, and ground found by
        // a ray cast down from 10 units behind the body with length equal to the body's local
        // height plus 2.
        if (allowBack && attackDistance <= CloseAttackDistance)
        {
            if (GetGround(out _, BodyDirection.position - BodyDirection.right * 10f, Vector3.down, BodyDirection.localPosition.y + 2f))
            {
                kindAdd = "_Back";
                allowBack = false;
            }
        }

        // Even odds between the skill state and the normal attack state; kindAdd appends _Back to
        // either one.
        if (ToolExpand.RandomProbability(50f))
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack" + kindAdd, 0.25f);
        }
        else
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack" + kindAdd, 0.25f);
        }
    }

    /// <summary>
    /// Unity IK callback. It overrides the chest bone only while aimingRotation is set and both a
    /// target and a chest bone exist.
    /// </summary>
    private void OnAnimatorIK(int layerIndex)
    {
        if (!AllowAction)
        {
            return;
        }

        if (aimingRotation)
        {
            if (targetController == null)
            {
                return;
            }
            HumanBodyBones bodyBone = HumanBodyBones.Chest;
            Transform bone = CharacterAnimator.GetBoneTransform(bodyBone);

            if (bone == null)
            {
                return;
            }

            if (aiming)
            {
                // If the dot product, rounded up, is zero or less, the target is level with or
                // behind the facing. The aim then resets to straight ahead and this pass leaves
                // the chest alone.
                if (Mathf.CeilToInt(Vector3.Dot((Vector2)targetController.BodyDirection.position - (Vector2)BodyDirection.position, BodyDirection.right)) <= 0)
                {
                    AimRotation = BodyDirection.rotation;
                    return;
                }

                // The angle to the target is clamped to between -15 and 15 degrees, so even a
                // steep target tilts the aim and the chest's y rotation by at most 15 degrees,
                // signed by the facing.
                float clampAngle = ToolExpand.ClampAngle((Vector2)targetController.BodyDirection.position - (Vector2)BodyDirection.position, BodyDirection.right, BodyDirection.forward, -15, 15, true);
                AimRotation = BodyDirection.rotation * Quaternion.AngleAxis(clampAngle, Vector3.forward);
                IKboneLocalRotation = Quaternion.Euler(bone.localRotation.eulerAngles.x, Quaternion.AngleAxis(BodyDirection.right.x * clampAngle, bone.right).eulerAngles.y, bone.localRotation.eulerAngles.z);
            }

            // Runs even after aiming is off, reapplying the last computed rotation.
            CharacterAnimator.SetBoneLocalRotation(bodyBone, IKboneLocalRotation);
        }
    }

    /// <summary>
    /// 开始瞄准
    /// </summary>
    private void StartAiming()
    {
        // Resets AimRotation to straight ahead, so a shot fired before any IK pass flies level.
        aiming = true;
        aimingRotation = true;
        AimRotation = BodyDirection.rotation;
    }

    /// <summary>
    /// 停止瞄准
    /// </summary>
    private void EndAiming()
    {
        aiming = false;
    }

    /// <summary>
    /// 创建攻击射箭特效
    /// </summary>
    public void CreateAttackReleaseArrowEffect()
    {
        // The callback parents the effect to the archer and zeroes its local transform, so the
        // effect follows the body.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_Attack_ReleaseScatterArrow", this, Vector3.negativeInfinity, Quaternion.identity, (effectController) =>
        {
            //添加受伤隐藏特效
            AddBeHurtHideEffect(effectController);

            effectController.transform.SetParent(this.transform);
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.localRotation = Quaternion.identity;
            effectController.transform.localScale = Vector3.one;
        }, false, true);
    }

    /// <summary>
    /// 创建攻击弓箭特效
    /// </summary>
    public void CreateAttackBowEffect()
    {
        if (!scatterArrowPoint)
        {
            return;
        }

        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_Attack_Bow", this, Vector3.negativeInfinity, Quaternion.identity, (effectController) =>
        {
            //添加受伤隐藏特效
            AddBeHurtHideEffect(effectController);

            effectController.transform.SetParent(scatterArrowPoint);
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.localRotation = Quaternion.identity;
            effectController.transform.localScale = Vector3.one;
        }, false, true);
    }

    /// <summary>
    /// 释放射散箭
    /// </summary>
    public void ReleaseScatterArrow()
    {
        if (!scatterArrowPoint)
        {
            return;
        }

        //射散箭数量
        int nubmer = 4;

        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_ScatterArrow";
        // Arrows start 2 units ahead of the scatter point in the facing direction, within the 2D
        // plane. createY keeps that height for the landing check.
        Vector3 createPosition = (Vector2)scatterArrowPoint.position + (Vector2)BodyDirection.right * 2;
        float createY = createPosition.y;
        //创建射散箭
        Quaternion quaternion = BodyDirection.rotation * Quaternion.AngleAxis(30, Vector3.forward);
        for (int i = 0; i < nubmer; i++)
        {
            //y=ax+b
            float force = 40 - i * 7.5f;
            ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, quaternion, (effectController) =>
            {
                effectController.SetIsTriggerDisappear(true);
                effectController.OpenClosedCollider(true, true);
                effectController.rb.useGravity = true;
                effectController.AddForce(force * effectController.transform.right);
                // Each update turns the arrow to match its velocity, so it points along its arc.
                effectController.SetUpdateCallBack(() =>
                {
                    float clampAngle = ToolExpand.ClampAngle(effectController.rb.velocity, Vector3.right, Vector3.forward, -360, 360, false);
                    effectController.transform.rotation = Quaternion.AngleAxis(clampAngle, Vector3.forward);
                });

                effectController.AddOnTriggerEnterCallBack("Enter_Ground_ThroughGround", (other) =>
                {
                    if (other.transform.tag == "Ground" || other.transform.tag == "ThroughGround")
                    {
                        // The callback returns for ground whose transform sits above the launch
                        // height, so arrows pass through higher platforms and stop only on ground
                        // at or below their start.
                        if (other.transform.position.y > createY)
                        {
                            return;
                        }

                        // Landing freezes the arrow by stopping its update callback, collider,
                        // gravity and velocity.
                        effectController.SetUpdateCallBack(null);
                        effectController.OpenClosedCollider(false, true);
                        effectController.rb.useGravity = false;
                        effectController.rb.velocity = Vector3.zero;
                    }
                });
            });
        }
    }

    /// <summary>
    /// 释放直射箭
    /// </summary>
    public void ReleaseDirectArrow()
    {
        if (!directArrowPoint)
        {
            return;
        }

        //开始瞄准
        StartAiming();

        // The arrow waits on directArrowPoint until its event key 30, and during that time the IK
        // pass keeps updating AimRotation.
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_DirectArrow";
        ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, Quaternion.identity, (effectController) =>
        {
            effectController.transform.SetParent(directArrowPoint);
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.localRotation = Quaternion.identity;
            effectController.transform.localScale = Vector3.one;
            effectController.SetIsTriggerDisappear(true);
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
            {
                {30, () =>
                {
                    // At event 30 the aim freezes and the arrow detaches. It takes the latest
                    // AimRotation and is pushed with force 35 along that heading.
                    aimingRotation = false;
                    EndAiming();
                    effectController.transform.SetParent(null);
                    effectController.transform.rotation = AimRotation;
                    effectController.OpenClosedCollider(true, true);
                    float force = 35;
                    effectController.AddForce(force * effectController.transform.right);
                } }
            });
        }, false, true);
    }

    /// <summary>
    /// 创建释放射散箭音效并播放
    /// </summary>
    public void CreateReleaseScatterArrowSound()
    {
        SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, this.gameObject, soundResourcesPrefabsPath + "ReleaseScatterArrow",
         (audioSource) =>
         {
             // Plays only when a source is delivered; a null source is skipped.
             if (!audioSource)
             {
                 return;
             }

             audioSource.Play();
         });
    }

    /// <summary>
    /// 创建释放直射箭音效并播放
    /// </summary>
    public void CreateReleaseDirectArrowSound()
    {
        SoundManage.Instance.CreateSound(SoundTypeEnum.特效音效, this.gameObject, soundResourcesPrefabsPath + "ReleaseDirectArrow",
         (audioSource) =>
         {
             if (!audioSource)
             {
                 return;
             }

             audioSource.Play();
         });
    }
}
