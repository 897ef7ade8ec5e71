/*
 * Sets up a castle knight on map index 3 that turns slowly, blocks frontal hits with a bounce-off
 * effect, and chooses between a close attack, a back jump and a long skill attack. FaceToTarget
 * delays turning around in combat by a one-second countdown. MoveToBodyDirection refuses to move
 * while that turn is pending, since both share isAllowFaceToTarget. BeHurt swallows hits that come
 * at its front while it is in fighting stance. PlayAttackAnimation clears allowBack when it
 * chooses the back jump, and AttackFinish starts a six-second cooldown that restores it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Enemy_CastleKnightController : EnemyController
{
    /// <summary>
    /// False while a deferred turn-around is pending; it blocks both turning and
    /// MoveToBodyDirection.
    /// </summary>
    private bool isAllowFaceToTarget = true;
    private float allowFaceToTargetCDTime = 1f;
    private float backCDtime = 6f;
    private bool allowBack = true;
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        ResourcePrefabPath = "Prefabs/RandomMap/Castle/EnemyPrefabs/Castle_Knight";
        loadResourcesPrefabsPath = "Prefabs/Enemy/Castle/Knight/";
        soundResourcesPrefabsPath = "Enemy/Castle/Knight/";

        // Walks at about 3.5 to 4.5 but moves at about 6.25 to 6.75 while fighting, so it closes
        // distance faster once engaged.
        Speed = 4f + UnityEngine.Random.Range(-0.5f, 0.5f);
        FightingMoveSpeed = 6.5f + UnityEngine.Random.Range(-0.25f, 0.25f);
        AttackIntervalTime = UnityEngine.Random.Range(0f, 0.75f);
        WaitMoveTime = UnityEngine.Random.Range(0.5f, 1f);
        AllowMovingTime = UnityEngine.Random.Range(5f, 10f);
        beHurtToDizzyThreshold = 0.6f;
        isCloseCombatEnemy = false;
        fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.右手;

        AtMapIndex = 3;
        if (characterSaveFileData != null)
        {
            CharacterData = characterSaveFileData.CharacterData;
            RestoreToughness();
        }
        else
        {
            // Uses the same map scaling as the other castle enemies: base 80 HP and 15 attack
            // scaled by AtMapIndex - 1 = 2 times a random share. For example, 15 attack with a 0.2
            // roll becomes 15 + 2 × 15 × 0.2 = 21.
            float maxHP = 80;
            CharacterData = new CharacterDataClass
            {
                MaxHP = maxHP + (AtMapIndex - 1) * maxHP * UnityEngine.Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 15,
                AdditionalAttackPowerPercentage = UnityEngine.Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                MaxToughness = 50,
                RestoreToughnessTime = 20,
                RestoreToughnessValue = 10,
                BeHurtLevel = 2
            };
            CharacterData.AttackPower += (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;
            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }

        base.InitCharacterController(characterSaveFileData);
    }

    public override void FaceToTarget(Vector3 toTargetVector, bool isChange, bool needDOTween = true)
    {
        // No turning at all while actions are disallowed.
        if (!AllowAction)
        {
            return;
        }

        // In 战斗 or 受伤, a negative dot product means the target is behind the knight. Facing right
        // (1,0) with the target at (-3,0) gives -3, so the turn is deferred instead of instant.
        if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.战斗, CharacterAnimationStatusEnum.受伤) &&
            Vector3.Dot(BodyDirection.right, toTargetVector) < 0)
        {
            // Only one countdown runs at a time, and none starts while 晕眩 or 冰冻. Later calls
            // during the wait reach the return below and are dropped, so the turn uses the
            // toTargetVector captured by the first call.
            if (isAllowFaceToTarget && !IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩, CharacterEffectStatusEnum.冰冻))
            {
                isAllowFaceToTarget = false;
                ToolExpand.TimeExpand.StartCountdownTiming(this, this, "AllowFaceToTargetCDTime", allowFaceToTargetCDTime, 0, () =>
                {
                    // Turning is re-enabled first, and the deferred turn only happens if the
                    // knight is still in 战斗 or 受伤 when the countdown ends.
                    isAllowFaceToTarget = true;
                    if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.战斗, CharacterAnimationStatusEnum.受伤))
                    {
                        base.FaceToTarget(toTargetVector, isChange, needDOTween);
                    }
                }, null, () =>
                {
                    // The last delegate is a condition handed to the timer: the knight must not be
                    // attacking, not be in 死亡 or 受伤, and not be 晕眩 or 冰冻.
                    return !isAttacking && !ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.死亡, CharacterAnimationStatusEnum.受伤) && !IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩, CharacterEffectStatusEnum.冰冻);
                });
            }
            return;
        }

        // Targets in front, and any target outside 战斗 and 受伤, are faced immediately.
        base.FaceToTarget(toTargetVector, isChange, needDOTween);
    }

    protected override void MoveToBodyDirection()
    {
        // Holds position while a deferred turn is pending, so it does not walk forward while the
        // target is behind it.
        if (!isAllowFaceToTarget)
        {
            return;
        }

        base.MoveToBodyDirection();
    }

    public override void BeHurt(CharacterHurtData characterHurtData)
    {
        // Block rule: fighting stance (FightingStatus at least 1), not attacking, not already in
        // 受伤, not 晕眩, and an attack direction opposing the facing. Facing right with
        // BeAttackDirection (-1, 0) gives a dot of -1, so the hit is blocked.
        if (CharacterAnimator.GetFloat("FightingStatus") >= 1 && !isAttacking && !ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.受伤) && !IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩) &&
            Vector3.Dot(BodyDirection.right, characterHurtData.BeAttackDirection) < 0)
        {
            // A bounce-off effect for the facing side is spawned and base.BeHurt is skipped, so
            // the hit goes no further here.
            ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_ShieldBounceOff" + (BodyDirection.right.x > 0 ? "_Right" : "_Left"), this, transform.position, Quaternion.identity);
            return;
        }

        base.BeHurt(characterHurtData);
    }

    protected override void PlayAttackAnimation()
    {
        // Uses horizontal distance only: within CloseAttackDistance the knight picks a close move,
        // and farther away it uses the skill attack.
        if (Mathf.Abs(transform.position.x - targetController.transform.position.x) <= CloseAttackDistance)
        {
            if (ToolExpand.RandomProbability(50) && allowBack)
            {
                RaycastHit hitInfo;
                // The back jump needs ground under a point 10 units behind the body; facing right
                // at x = 0, it probes x = -10. Without ground, or when the 50% roll fails or
                // allowBack is false, it falls back to the normal attack.
                if (GetGround(out hitInfo, BodyDirection.position - BodyDirection.right * 10, default, BodyDirection.localPosition.y + 2))
                {
                    CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack.SkillAttack_BackJump", 0.25f, 0);
                    // Cleared here and restored by the cooldown that AttackFinish starts.
                    allowBack = false;
                    return;
                }
            }

            // AttackWayIndex 1 selects way A in CreateAttackEffect.
            CharacterAnimator.SetFloat("AttackWayIndex", 1);
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 0.25f, 0);
        }
        else
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack.SkillAttack", 0.25f, 0);
        }
    }

    protected override void AttackFinish()
    {
        base.AttackFinish();

        if (!allowBack)
        {
            // Each AttackFinish that finds allowBack false starts the BackCDTime countdown, which
            // re-enables the back jump after backCDtime (6 s).
            ToolExpand.TimeExpand.StartCountdownTiming(this, this, "BackCDTime", backCDtime, 0, () =>
            {
                allowBack = true;
            });
        }
    }

    public void CreateAttackEffect()
    {
        int startColliderFrame = 0;
        int endColliderFrame = 0;
        Vector3 attackForce = Vector3.zero;
        float cameraShakeTime = 0f;
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;
        string effectPrefabPath = string.Empty;
        string soundPreabsPath = string.Empty;

        // Way 1 uses Effect_AttackWayA with the Attack sound and a collider open from frame 2 to
        // 15. Way 2 uses Effect_AttackWayB with no sound and frames 1 to 5. Any other value makes
        // nothing.
        float attackWayIndex = CharacterAnimator.GetFloat("AttackWayIndex");
        if (1f.Equals(attackWayIndex))
        {
            effectPrefabPath = "Effect_AttackWayA";
            soundPreabsPath = "Attack";
            startColliderFrame = 2;
            endColliderFrame = 15;
            attackForce = new Vector3(10f, 0f);
            cameraShakeTime = 0.15f;
            cameraShakeStrength = Vector2.one * 10f;
        }
        else if (2f.Equals(attackWayIndex))
        {
            effectPrefabPath = "Effect_AttackWayB";
            startColliderFrame = 1;
            endColliderFrame = 5;
            attackForce = new Vector3(10f, 0f);
            cameraShakeTime = 0.15f;
            cameraShakeStrength = Vector2.one * 10f;
        }

        if (string.IsNullOrEmpty(effectPrefabPath))
        {
            return;
        }

        effectPrefabPath = loadResourcesPrefabsPath + effectPrefabPath;
        // This effect is oriented by the body rotation rather than a side suffix, then parented at
        // the knight's position with z set to 0.
        ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, BodyDirection.rotation, (effectController) =>
        {
            AddBeHurtHideEffect(effectController);

            effectController.transform.SetParent(transform);
            effectController.transform.position = (Vector2)transform.position;

            // Equal frames would duplicate a dictionary key and throw, so the collider events are
            // skipped.
            if (startColliderFrame == endColliderFrame)
            {
                return;
            }
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                 {
                     startColliderFrame, () =>
                     {
                         effectController.OpenClosedCollider(true, true, attackForce, cameraShakeTime, cameraShakeStrength);
                     }
                 },
                {
                    endColliderFrame, () =>
                    {
                        effectController.OpenClosedCollider(false, true);
                    }
                }
            });

            // Only way A sets a sound name, so way B plays without one.
            if (!string.IsNullOrEmpty(soundPreabsPath))
            {
                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + soundPreabsPath, (audioSource) =>
                {
                    if (!audioSource)
                    {
                        return;
                    }

                    audioSource.Play();
                });
            }
        });
    }

    public void CreateSkillAttackEffect()
    {
        // The skill sound plays on the knight's own object, not on an effect.
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "SkillAttack", (audioSource) =>
        {
            if (!audioSource)
            {
                return;
            }

            audioSource.Play();
        });

        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_SkillAttack_Tailing";
        // The tailing effect is created first; the main skill effect is created inside its
        // callback, so the stop callback below can reach the tailing.
        ToolExpand.CreateEffect(effectPrefabPath, this, transform.position, Quaternion.identity, (ec_SkillAttack_Tailing) =>
        {
            AddBeHurtHideEffect(ec_SkillAttack_Tailing);

            ec_SkillAttack_Tailing.transform.SetParent(transform);
            ec_SkillAttack_Tailing.transform.position = (Vector2)transform.position;

            effectPrefabPath = loadResourcesPrefabsPath + "Effect_SkillAttack";
            ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, BodyDirection.rotation, (ec_SkillAttack) =>
            {
                AddBeHurtHideEffect(ec_SkillAttack);

                ec_SkillAttack.transform.SetParent(transform);
                ec_SkillAttack.transform.position = (Vector2)transform.position;
                // The collider opens at event 0 with force (15, 0) and a 0.3 s shake of strength
                // (35, 15). At event 20 it closes and the effect returns to the pool.
                ec_SkillAttack.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                {
                    {
                        0, () =>
                        {
                            ec_SkillAttack.OpenClosedCollider(true, true, new Vector2(15f, 0f), 0.3f, new Vector2(35, 15f));
                        }
                    },
                    {
                        20, () =>
                        {
                            ec_SkillAttack.OpenClosedCollider(false, true);
                            ec_SkillAttack.PushPool();
                        }
                    }
                });
                // After the effect hurts a character, CancelAttackForceX is called and the effect
                // is pooled, so a landed hit ends the skill before event 20.
                ec_SkillAttack.SetHurtEndCallBack((CharacterController characterController) =>
                {
                    CancelAttackForceX();
                    ec_SkillAttack.PushPool();
                });
                // When the skill effect stops, the tailing is unparented if it still exists, so it
                // stays where it is instead of following the knight.
                ec_SkillAttack.SetStopCallBack(() =>
                {
                    if (ec_SkillAttack_Tailing)
                    {
                        ec_SkillAttack_Tailing.transform.SetParent(null);
                    }
                });
            });
        });
    }
}
