/*
 * Configures and drives a ranged goblin enemy that either fires an arrow or lobs a grenade at its
 * target. Initialization sets randomized movement timing and, for a new enemy, fresh stats.
 * PlayAttackAnimation picks a normal shot or a skill throw, optionally in a backstep variant gated
 * by a cooldown. StartAiming, CreateAttackEffect, ShowWeaponGrenade and CreateSkillAttackEffect
 * are public and not called inside the class; they share the aiming flags and AimRotation, which
 * OnAnimatorIK updates on each IK pass. AttackFinish clears aiming, hides the grenade and starts
 * the backstep cooldown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering.Universal;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.EventSystems;
using System.Security.Cryptography;

/// <summary>
/// 森林哥布林弓箭手
/// </summary>
public class Enemy_ForestGoblinArcherController : EnemyController
{
    /// <summary>
    /// Seconds before the backstep variant can be chosen again, counted from the AttackFinish that
    /// follows a backstep.
    /// </summary>
    private float backCDTime = 6.0f;
    /// <summary>
    /// Cleared when PlayAttackAnimation picks a "_Back" animation and set again only by the
    /// countdown started in AttackFinish.
    /// </summary>
    private bool allowBack = true;
    private Transform weapon_Grenade;

    /// <summary>
    /// Arrow spawn point; if it is not found, CreateAttackEffect does nothing.
    /// </summary>
    private Transform createArrowPoint;
    /// <summary>
    /// While true, OnAnimatorIK recomputes the aim on every pass; it is cleared at the moment of
    /// firing, so the arrow keeps the last computed aim.
    /// </summary>
    private bool aiming;
    /// <summary>
    /// Enables the chest bone override in OnAnimatorIK and stays set after firing, so the pose
    /// holds until EndAiming.
    /// </summary>
    private bool aimingRotation;
    /// <summary>
    /// Last chest rotation computed in OnAnimatorIK; it is reapplied unchanged while aimingRotation
    /// is true but aiming is false.
    /// </summary>
    private Quaternion IKboneLocalRotation;
    /// <summary>
    /// Rotation an arrow is spawned with: the body's facing, tilted toward the target by
    /// OnAnimatorIK.
    /// </summary>
    private Quaternion AimRotation;

    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        ResourcePrefabPath = "Prefabs/RandomMap/Forest/EnemyPrefabs/Forest_GoblinArcher";
        loadResourcesPrefabsPath = "Prefabs/Enemy/Forest/GoblinArcher/";
        soundResourcesPrefabsPath = "Enemy/Forest/GoblinArcher/";

        // Walking speed falls between 4.5 and 5.5, and the fighting speed uses the same value.
        Speed = 5.0f + UnityEngine.Random.Range(-0.5f, 0.5f);
        FightingMoveSpeed = Speed;
        AttackIntervalTime = UnityEngine.Random.Range(0.25f, 1f);
        WaitMoveTime = UnityEngine.Random.Range(0.5f, 1f);
        AllowMovingTime = UnityEngine.Random.Range(5.0f, 10f);

        isCloseCombatEnemy = false;
        beHurtToDizzyThreshold = 0.3f;
        fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.右手;

        createArrowPoint = transform.FindTransformByName("CreateArrowPoint");
        weapon_Grenade = transform.FindTransformByName("Forest_GoblinArcher_Grenade");

        ShowHideWeaponGrenade(false);

        // With AtMapIndex fixed at 1, every (AtMapIndex - 1) scaling term below is zero, so a new
        // archer gets exactly 60 MaxHP and 10 AttackPower whatever the random percentages are.
        AtMapIndex = 1;
        // A save supplies its stored stats and only toughness is restored; otherwise a new archer
        // starts at full HP and toughness.
        if (characterSaveFileData != null)
        {
            CharacterData = characterSaveFileData.CharacterData;

            RestoreToughness();
        }
        else
        {
            float HP = 60;

            CharacterData = new CharacterDataClass
            {
                MaxHP = HP + (AtMapIndex - 1) * HP * UnityEngine.Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 10,
                AdditionalAttackPowerPercentage = UnityEngine.Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                MaxToughness = 10,
                RestoreToughnessTime = 20,
                RestoreToughnessValue = 10,
                BeHurtLevel = 1
            };
            CharacterData.AttackPower = CharacterData.AttackPower + (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;

            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }

        // Called after CharacterData is assigned, so the base initialization runs with these
        // stats.
        base.InitCharacterController(characterSaveFileData);
    }
    /// <summary>
    /// Returns the nearest Player-tagged hit, or null for a null or empty array. An InteractiveItem
    /// hit closer than any player stops the search, so InteractiveItem at 3 and Player at 5 gives
    /// null, while Player at 3 gives that player.
    /// </summary>
    protected override Transform GetTargetTransformByRaycastHit(RaycastHit[] hitInfos)
    {
        if (hitInfos != null && hitInfos.Length != 0)
        {
            List<RaycastHit> hitInfoList = new List<RaycastHit>();
            hitInfoList.AddRange(hitInfos);
            // Ascending distance order; sorting the list copy leaves the caller's array untouched.
            hitInfoList.Sort((a, b) => a.distance > b.distance ? 1 : -1);
            foreach (var item in hitInfoList)
            {
                if (item.transform)
                {
                    if (item.transform.tag == "InteractiveItem")
                    {
                        break;
                    }
                    else
                    {
                        if (item.transform.tag == "Player")
                        {
                            return item.transform;
                        }
                    }
                }
            }
        }
        return null;
    }
    protected override void ExceedMoveBorderBehavior()
    {
        // At the movement border the archer first returns to idle. If the horizontal gap to the
        // target still exceeds AttackDistance, the base border handling runs; otherwise a pending
        // attack fires from where it stands.
        BackToIdle(false);

        if (Mathf.Abs(transform.position.x - targetController.transform.position.x) > AttackDistance)
        {
            base.ExceedMoveBorderBehavior();
        }
        else
        {
            if (isReadyAttack)
            {
                // Cleared before Attack(true), so later border checks cannot start a second attack
                // from the same readiness.
                isReadyAttack = false;
                Attack(true);
            }
        }
    }
    protected override void PlayAttackAnimation()
    {
        string path = string.Empty;
        // Only the horizontal gap counts, so a target directly above or below is treated as close.
        float distance = Mathf.Abs(transform.position.x - targetController.transform.position.x);
        // The backstep variant needs the cooldown to be free, a target within CloseAttackDistance,
        // and GetGround finding ground 10 units behind the body, using a length of the body's
        // local height plus 2. The suffix selects states such as "Base Layer.Attack_Back".
        if (allowBack && distance <= CloseAttackDistance && GetGround(out RaycastHit ground2, BodyDirection.position - BodyDirection.right * 10f, Vector3.down, BodyDirection.localPosition.y + 2))
        {
            path = "_Back";
            allowBack = false;
        }

        // A forced skill throw skips the 50% roll below.
        if (OnlySkillAttackDetect())
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack" + path, 0.25f, 0, 0);
            allowBreakAnimation = true;
            return;
        }

        if (ToolExpand.RandomProbability(50.0f))
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack" + path, 0.25f, 0, 0);
            allowBreakAnimation = true;
        }
        else
        {
            // The normal shot rebinds the animator, then sets Direction to the rounded x of the
            // facing (1 facing right, -1 facing left) and FightingStatus back to 1.
            CharacterAnimator.Rebind();
            CharacterAnimator.SetFloat("Direction", Mathf.RoundToInt(BodyDirection.right.x));
            CharacterAnimator.SetFloat("FightingStatus", 1);

            CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack" + path, 0.25f, 0, 0);
        }
    }
    protected override void AttackFinish()
    {
        base.AttackFinish();

        EndAiming();
        // The cooldown starts only when a backstep used up allowBack; 6 seconds later the backstep
        // is available again.
        if (!allowBack)
        {
            this.StartCountdownTiming("BackCDTime", backCDTime, 0, () =>
            {
                allowBack = true;
            });
        }
        ShowHideWeaponGrenade(false);
    }

    /// <summary>
    /// 检测是否仅技能攻击
    /// </summary>
    /// <returns></returns>
    private bool OnlySkillAttackDetect()
    {
        // Forces the grenade when the ground under the archer and the ground under the target
        // differ in height by at least 2 (for example y 0 and y 2.5), or when the archer stands on
        // its move border. If either ground probe fails, only onMoveBorder decides.
        if (GetGround(out RaycastHit ground1, BodyDirection.position, default, BodyDirection.localPosition.y + 2))
        {
            if (GetGround(out RaycastHit ground2, targetController.BodyDirection.position, default, targetController.BodyDirection.localPosition.y + 2))
            {
                if (Mathf.Abs(ground1.point.y - ground2.point.y) >= 2)
                {
                    return true;
                }
            }
        }
        if (onMoveBorder)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 创建攻击开始效果
    /// </summary>
    public void CreateAttackStartEffect()
    {
        // The spawn position passed in is replaced in the callback: the effect is parented to the
        // archer at local zero, so it follows the archer.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_AttackStart", this, Vector3.negativeInfinity, BodyDirection.rotation, (effectController) =>
        {
            effectController.transform.SetParent(transform);
            effectController.transform.localPosition = Vector3.zero;
        });
    }

    /// <summary>
    /// 创建攻击效果
    /// </summary>
    public void CreateAttackEffect()
    {
        if (!createArrowPoint) { return; }
        // Freezes AimRotation for this shot while OnAnimatorIK keeps holding the last chest pose.
        aiming = false;
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "Attack", (audioSource) =>
        {
            if (!audioSource) { return; }
            audioSource.Play();
        }, true);

        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_Arrow";
        // The Vector2 cast drops z, so arrows spawn at z = 0.
        Vector3 createPosition = (Vector2)createArrowPoint.position;

        ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, AimRotation, (effectController) =>
        {
            effectController.OpenClosedCollider(true, true, new Vector3(15, 0), 0, default, true);
            // The push follows the arrow's own right axis, which is the direction set by
            // AimRotation.
            effectController.AddForce(effectController.transform.right * 30);
            effectController.SetIsTriggerDisappear(true);
            // Each update adds a small downward force and turns the arrow to its velocity angle,
            // so it points along its curved path.
            effectController.SetUpdateCallBack(() =>
            {
                effectController.AddForce(Vector3.down * 0.15f);
                float angle = ToolExpand.ClampAngle(effectController.rb.velocity, Vector3.right, Vector3.forward, -360, 360, false);
                effectController.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
            });
            // The arrow returns to the pool on touching any of the three ground tags.
            effectController.AddOnTriggerEnterCallBack("Enter_Ground_ThroughGround_GroundSlope", (other) =>
            {
                if (other.transform.tag == "Ground" || other.transform.tag == "ThroughGround" || other.transform.tag == "GroundSlope")
                {
                    effectController.PushPool();
                }
            });
        }, false, false);
    }

    /// <summary>
    /// 开始瞄准
    /// </summary>
    public void StartAiming()
    {
        aiming = true;

        // Starting from the body's facing means a shot fired before any IK pass flies straight
        // ahead.
        AimRotation = BodyDirection.rotation;
        aimingRotation = true;
    }
    /// <summary>
    /// 结束瞄准
    /// </summary>
    public void EndAiming()
    {
        aiming = false;

        aimingRotation = false;
    }
    /// <summary>
    /// Unity calls this during the animator IK pass; it overrides the chest bone's local rotation
    /// so the upper body leans toward the target.
    /// </summary>
    private void OnAnimatorIK(int layerIndex)
    {
        if (!AllowAction) { return; }

        if (aimingRotation)
        {
            if (!targetController)
            {
                return;
            }
            HumanBodyBones humanBodyBones = HumanBodyBones.Chest;
            Transform humanBodyBonesTransform = CharacterAnimator.GetBoneTransform(humanBodyBones);
            if (aiming)
            {
                // The dot of the 2D offset with the facing is rounded up, so any positive value
                // counts as in front. At or behind the archer, the aim resets to the facing and
                // this pass skips the bone override.
                if (Mathf.CeilToInt(Vector3.Dot((Vector3)((Vector2)targetController.BodyDirection.position - (Vector2)BodyDirection.position), BodyDirection.right)) <= 0)//在攻击方向之外
                {
                    AimRotation = BodyDirection.rotation;
                    return;
                }

                // Offset angle clamped to ±45 degrees.
                float angle = ToolExpand.ClampAngle((Vector3)((Vector2)targetController.BodyDirection.position - (Vector2)BodyDirection.position), BodyDirection.right, BodyDirection.forward, -45, 45, true);
                AimRotation = BodyDirection.rotation * Quaternion.AngleAxis(angle, Vector3.forward);
                // Multiplying by right.x flips the lean when facing left: a 30 degree aim becomes
                // -30 degrees about the forward axis.
                IKboneLocalRotation = Quaternion.AngleAxis(BodyDirection.right.x * angle, BodyDirection.forward);
            }
            // Applied on every pass while aimingRotation is set, including after firing, when
            // IKboneLocalRotation no longer changes.
            CharacterAnimator.SetBoneLocalRotation(humanBodyBones, IKboneLocalRotation);
        }
    }

    /// <summary>
    /// 显示手雷
    /// </summary>
    public void ShowWeaponGrenade()
    {
        ShowHideWeaponGrenade(true);
    }
    /// <summary>
    /// 显示隐藏手雷
    /// </summary>
    /// <param name="isShow"></param>
    private void ShowHideWeaponGrenade(bool isShow)
    {
        if (!weapon_Grenade) { return; }
        weapon_Grenade.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// 创建技能攻击效果
    /// </summary>
    public void CreateSkillAttackEffect()
    {
        // Without a grenade object no skill effect is created.
        if (!weapon_Grenade)
        {
            return;
        }
        ShowHideWeaponGrenade(false);
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_Grenade";

        Transform transform = weapon_Grenade;
        if (!transform)
        {
            transform = BodyDirection.right.x > 0 ? CharacterAnimator.GetBoneTransform(HumanBodyBones.LeftShoulder).FindTransformByTag("WeaponTake_LeftHand") : CharacterAnimator.GetBoneTransform(HumanBodyBones.RightShoulder).FindTransformByTag("WeaponTake_RightHand");
        }
        // Spawn point with z dropped to 0.
        Vector3 createPosition = (Vector2)transform.position;

        // Snapshot of the target's position; the throw is sized for it and detonation is tested
        // against its height, even if the target moves.
        Vector3 targetPosition = targetController.transform.position;

        ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, Quaternion.identity, (effectController_Grenade) =>
        {
            // Set to false once the grenade exists, reversing the true set when the skill
            // animation started.
            allowBreakAnimation = false;
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController_Grenade.gameObject, soundResourcesPrefabsPath + "SkillAttack", (audioSource) =>
            {
                if (!audioSource) { return; }
                audioSource.Play();
            }, true);
            effectController_Grenade.SetAllowExistTime(-1);
            effectController_Grenade.SetEventActionDictionary(new Dictionary<int, UnityAction>
            {
                {0,()=>
                {
                    effectController_Grenade.OpenClosedCollider(true, true, default, 0, default, true);

                    // Example: grenade at y 0, target at y 3, horizontal gap 10. Then yLength = 8,
                    // ySpeed = sqrt(8 / 0.02) = 20, raised to 30 because the grenade is lower, and
                    // x = 10 / ((30 + 8) * 0.02) ≈ 13.2.
                    float xLength = Mathf.Abs(effectController_Grenade.transform.position.x - targetPosition.x);

                    float yLength = Mathf.Abs(effectController_Grenade.transform.position.y - targetPosition.y) + 5;
                    float ySpeed = Mathf.Sqrt(yLength / 0.02f);//使物体到达攻击高度

                    // This compares against the target's current position, not the snapshot; a
                    // grenade level with or above it always gets a vertical speed of 10.
                    ySpeed = effectController_Grenade.transform.position.y < targetController.transform.position.y ? ySpeed + 10 : 10;
                    float x = xLength / ((ySpeed + yLength) * 0.02f);

                    // Horizontal direction follows the archer's facing.
                    effectController_Grenade.AddForce(new Vector3(x * BodyDirection.right.x, ySpeed));
                }}
            });
            effectController_Grenade.AddOnTriggerEnterCallBack("Enter_Ground_ThroughGround", (other) =>
            {
                if (other.transform.tag == "Ground" || other.transform.tag == "ThroughGround")
                {
                    if (!effectController_Grenade)
                    {
                        return;
                    }
                    // Ground contact detonates only when the grenade is falling and at or below
                    // the snapshot height; touches on the way up or above the target are ignored.
                    if (effectController_Grenade.transform.position.y <= targetPosition.y && effectController_Grenade.rb.velocity.y < 0)
                    {
                        effectController_Grenade.rb.velocity = Vector3.zero;

                        // Velocity is zeroed and the grenade is snapped onto the touched surface,
                        // so the explosion spawns there.
                        ToolExpand.SetTransformOnGroundWallCeiling(effectController_Grenade.transform, other, effectController_Grenade.Colliders[0]);

                        effectPrefabPath = loadResourcesPrefabsPath + "Effect_GrenadeExplosion";
                        Vector3 explosionPosition = effectController_Grenade.transform.position;

                        ToolExpand.CreateEffect(effectPrefabPath, this, explosionPosition, default, (effectController_GrenadeExplosion) =>
                        {
                            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController_GrenadeExplosion.gameObject, soundResourcesPrefabsPath + "SkillAttack_Explosion", (audioSource) =>
                            {
                                if (!audioSource) { return; }
                                audioSource.Play();
                            }, true);

                            BaseSingleManage<CameraManage>.Instance.Shake(0.25f, new Vector3(10, 50));

                            // Damage is 15 while AtMapIndex is 1, since the scaling term is zero.
                            effectController_GrenadeExplosion.SetHurtValue(15 + (AtMapIndex - 1) * 15 * CharacterData.AdditionalAttackPowerPercentage);
                            // The explosion's collider is open from event 0 until event 12, which
                            // limits its hit window.
                            effectController_GrenadeExplosion.SetEventActionDictionary(new Dictionary<int, UnityAction>
                            {
                                {0,()=>
                                {
                                    effectController_GrenadeExplosion.OpenClosedCollider(true, true, new Vector3(15, 0), 0, default, true);
                                }},
                                {12,()=>
                                {
                                    effectController_GrenadeExplosion.OpenClosedCollider(false, true, default, 0, default, true);
                                }},
                            });
                        }, false, false);

                        // The grenade returns to the pool once its explosion has been requested.
                        effectController_Grenade.PushPool();
                    }
                }
            });
        }, false, false);
    }
}
