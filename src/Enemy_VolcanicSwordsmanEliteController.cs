/*
 * Controls an elite melee enemy that fights with two attacks and teleports to stay near its
 * target. Initialization fills in asset paths, randomized movement timings and map-scaled stats
 * before the base setup runs. Attacks pick one of two animation states, and animation events call
 * the public Create* methods to spawn sounds, hit effects and a ring of fireballs. When the enemy
 * runs too far or leaves its move border, it teleports to a ground point beside the target, up to
 * a per-fight limit. The isTeleporting flag is shared by the attack, timer and teleport code, and
 * frame events on the two flash effects drive the whole teleport sequence.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;

public class Enemy_VolcanicSwordsmanEliteController : EnemyController
{
    /// <summary>
    /// True from the start of TeleportSwordsman until frame 20 of the end-flash effect; while set,
    /// attacks are cut short, the ready-attack countdown is held back and new teleports are
    /// refused.
    /// </summary>
    private bool isTeleporting;

    /// <summary>
    /// Per-fight teleport budget, chosen once at init.
    /// </summary>
    private int maxTeleportCount;
    /// <summary>
    /// Teleports left in the current fight: decremented on each teleport and refilled in
    /// FightingFinish; at zero, TeleportChase ends the fight instead of teleporting.
    /// </summary>
    private int teleportCount;

    /// <summary>
    /// Fireball spawn points; if either one is missing, CreateSkillAttackFireBallEffect spawns
    /// nothing.
    /// </summary>
    private Transform leftHandPoint;
    private Transform rightHandPoint;

    /// <summary>
    /// Paths, speeds and CharacterData are all assigned before the base call, so they are already
    /// set when base initialization runs.
    /// </summary>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        ResourcePrefabPath = "Prefabs/RandomMap/Volcanic/EnemyPrefabs/Volcanic_SwordsmanElite";
        loadResourcesPrefabsPath = "Prefabs/Enemy/Volcanic/Swordsman/";
        soundResourcesPrefabsPath = "Enemy/Volcanic/Swordsman/";

        // Each instance gets its own jitter, for example Speed in 9.5–10.5 and FightingMoveSpeed
        // in 14.5–15.5, so a group of these enemies does not move in lockstep.
        Speed = 10 + Random.Range(-0.5f, 0.5f);
        FightingMoveSpeed = 15 + Random.Range(-0.5f, 0.5f);
        AttackIntervalTime = Random.Range(0, 0.75f);
        WaitMoveTime = Random.Range(1f, 2f);
        AllowMovingTime = Random.Range(5f, 10f);

        fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.左手;

        // The int overload of Random.Range excludes its upper bound, so the budget is 1 or 2.
        maxTeleportCount = UnityEngine.Random.Range(1, 3);
        teleportCount = maxTeleportCount;

        leftHandPoint = ToolExpand.FindTransformByName(transform, "LeftHandPoint");
        rightHandPoint = ToolExpand.FindTransformByName(transform, "RightHandPoint");

        // Map index 4 gives the scaling factor (4 − 1) = 3 that the HP and attack formulas below
        // use.
        AtMapIndex = 4;

        // Loaded enemies keep their saved stats unchanged and only restore toughness; no rescaling
        // happens.
        if (characterSaveFileData != null)
        {
            CharacterData = characterSaveFileData.CharacterData;
            RestoreToughness();
        }
        else
        {
            float baseHP = 150;
            // MaxHP = 150 + 3 × 150 × r with r drawn from the random HP range; for example r = 0.1
            // gives 150 + 45 = 195.
            CharacterData = new CharacterDataClass()
            {
                MaxHP = baseHP + (AtMapIndex - 1) * baseHP * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 15,
                AdditionalAttackPowerPercentage = Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                MaxToughness = 80,
                RestoreToughnessTime = 20,
                RestoreToughnessValue = 10,
                BeHurtLevel = 2,
            };

            // Done after the initializer because it needs the percentage rolled there: 15 + 3 × 15
            // × p, so p = 0.2 gives 24.
            CharacterData.AttackPower += (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;

            // A fresh enemy starts at full HP and full toughness.
            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }

        base.InitCharacterController(characterSaveFileData);

        CreateBodyBuffEffect(loadResourcesPrefabsPath + "Effect_BodyBuff");
    }

    protected override void PlayAttackAnimation()
    {
        // Ending the attack at once keeps the attack cycle from stalling while the body is hidden
        // mid-teleport.
        if (isTeleporting)
        {
            AttackEnd();
            return;
        }

        // 50/50 choice between the normal and the skill attack state, each cross-faded over 0.25 s
        // from its start.
        if (ToolExpand.RandomProbability(50))
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 0.25f, 0, 0);
        }
        else
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack", 0.25f, 0, 0);
        }
    }

    protected override void ReadyAttackTiming()
    {
        // A countdown named "ReadyAttack" lasting AttackIntervalTime; when it completes, it flags
        // the enemy as ready unless an attack is already running.
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "ReadyAttack", AttackIntervalTime, 0, () =>
        {
            if (isAttacking)
            {
                return;
            }

            isReadyAttack = true;
            // Resetting to 0 makes later countdowns start from zero; defaultAttackTime is also
            // passed as the last timing argument below.
            defaultAttackTime = 0.0f;
        }, null, () =>
        {
            // Condition given to the countdown: it returns false while teleporting, which ties the
            // timer to the teleport state.
            return !isTeleporting;
        }, null, null, defaultAttackTime, TimeEnum.deltaTime);
    }

    protected override void FightingFinish()
    {
        base.FightingFinish();
        // Refills the teleport budget so every new fight gets the full allowance.
        teleportCount = maxTeleportCount;
    }

    //超过追击距离的行为
    protected override void ExceedChaseDistanceBehavior()
    {
        // Losing the target by distance and leaving the move border both lead to the same teleport
        // attempt.
        TeleportChase();
    }

    //超过移动边界的行为
    protected override void ExceedMoveBorderBehavior()
    {
        TeleportChase();
    }
    #region 动画结束回调方法
    /// <summary>
    /// Animation event: indexes 1–3 map to clip names AttackA–C; any other index leaves the path
    /// empty and plays nothing.
    /// </summary>
    public void CreateAttackSound(int attackIndex)
    {
        string soundAssetsPath = string.Empty;
        switch (attackIndex)
        {
            case 1:
                soundAssetsPath = "AttackA";
                break;
            case 2:
                soundAssetsPath = "AttackB";
                break;
            case 3:
                soundAssetsPath = "AttackC";
                break;
        }

        if (!string.IsNullOrEmpty(soundAssetsPath))
        {
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + soundAssetsPath, (AudioSource audioSource) =>
            {
                // The callback can receive no source, so it plays only when one exists.
                if (!audioSource)
                {
                    return;
                }

                audioSource.Play();
            }, true);
        }
    }

    /// <summary>
    /// Animation event: index 1 or 2 picks a prefab, a rotation and a frame-event setup; any other
    /// index returns before anything is spawned.
    /// </summary>
    public void CreateAttackEffect(int attackIndex)
    {
        string effectPrefabPath = string.Empty;
        Quaternion effectRotation = Quaternion.identity;
        UnityAction<EffectController> callBack = null;
        switch (attackIndex)
        {
            case 1:
                effectPrefabPath = "Effect_AttackA";
                // Attack A copies the body rotation; attack B keeps the identity rotation and
                // instead loads a prefab mirrored for the facing side.
                effectRotation = BodyDirection.rotation;
                callBack = (effectController) =>
                {
                    // Keyed by effect frame: the hit collider opens at frame 5 and closes at 27,
                    // giving one damage window.
                    effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                    {
                        {
                            5, () =>
                            {
                                effectController.OpenClosedCollider(true, true, new Vector3(10, 0), 0.15f, Vector2.one * 10, true);
                            }
                        },
                        {
                            27, () =>
                            {
                                effectController.OpenClosedCollider(false);
                            }
                        }
                    });
                };
                break;
            case 2:
                // A positive right.x (facing right) selects the _Right variant; otherwise _Left.
                effectPrefabPath = "Effect_AttackB" + (BodyDirection.right.x > 0 ? "_Right" : "_Left");
                callBack = (effectController) =>
                {
                    // Two separate hit windows: frames 1–8 and 38–54.
                    effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                    {
                        {
                            1, () =>
                            {
                                effectController.OpenClosedCollider(true, true, new Vector3(10, 0), 0.15f, Vector2.one * 10, true);
                            }
                        },
                        {
                            8, () =>
                            {
                                effectController.OpenClosedCollider(false);
                            }
                        },
                        {
                            38, () =>
                            {
                                effectController.OpenClosedCollider(true, true, new Vector3(10, 0), 0.15f, Vector2.one * 10, true);
                            }
                        },
                        {
                            54, () =>
                            {
                                effectController.OpenClosedCollider(false);
                            }
                        }
                    });
                };
                break;
        }

        if (string.IsNullOrEmpty(effectPrefabPath))
        {
            return;
        }

        effectPrefabPath = loadResourcesPrefabsPath + effectPrefabPath;
        // The spawn position is replaced in the callback: the effect is parented to the enemy and
        // moved to its position, with z set to 0 by the Vector2 cast.
        ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, effectRotation, (effectController) =>
        {
            AddBeHurtHideEffect(effectController);

            effectController.transform.SetParent(transform);
            effectController.transform.position = (Vector2)transform.position;

            // The attack-specific frame events are registered only after the effect has been
            // parented and positioned.
            callBack?.Invoke(effectController);
        });
    }

    public void CreateSkillAttackEffect()
    {
        // The direction-specific skill effect carries its own sound and is parented at local zero,
        // so it follows the enemy.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_SkillAttack" + (BodyDirection.right.x > 0 ? "_Right" : "_Left"), this, transform.position, Quaternion.identity, (effectController) =>
        {
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "SkillAttack", (AudioSource audioSource) =>
            {
                if (!audioSource)
                {
                    return;
                }

                audioSource.Play();
            }, true);

            AddBeHurtHideEffect(effectController);

            effectController.transform.SetParent(transform);
            effectController.transform.localPosition = Vector3.zero;
        });
    }

    public void CreateSkillAttackFireBallEffect()
    {
        // Both hand points must exist, even though only the one on the facing side is used.
        if (!leftHandPoint || !rightHandPoint)
        {
            return;
        }

        CreateAttackCommonGameObjectSound(soundResourcesPrefabsPath + "SkillAttack_ReleaseFireBall");

        int releaseNumber = 8;
        // The hand on the facing side is used, with z dropped through the Vector2 cast.
        Vector3 effectPosition = (Vector2)(BodyDirection.right.x > 0 ? rightHandPoint.position : leftHandPoint.position);
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_SkillAttack_FireBall";
        for (int i = 0; i < releaseNumber; i++)
        {
            // 360 / 8 is integer division giving 45, so fireballs point at 0°, 45° … 315° around
            // z; a count that does not divide 360 would be truncated, for example 7 gives 51°
            // steps.
            Quaternion effectQuaternion = Quaternion.AngleAxis(360 / releaseNumber * i, Vector3.forward);

            ToolExpand.CreateEffect(effectPrefabPath, this, effectPosition, effectQuaternion, (effectController) =>
            {
                effectController.OpenClosedCollider(true);

                // Each fireball's collider is opened and it is pushed along its own rotated right
                // axis with force 25, so the ring spreads outward.
                effectController.AddForce(effectController.transform.right * 25f);
            });
        }
    }
    #endregion

    //传送追击
    private void TeleportChase()
    {
        // Blocks re-entry while a teleport sequence is still running.
        if (isTeleporting)
        {
            return;
        }

        // Runs before the budget check, so the enemy returns to idle even when it has no teleports
        // left.
        ResetToIdle(false);

        if (teleportCount <= 0)
        {
            EndFighting();
            return;
        }

        // Randomly picks which side of the target to land on.
        float side = ToolExpand.RandomProbability(50) ? 1f : -1f;
        // 5-unit ray from the target's body on the scene layer; for side 1 it is the target's
        // right axis turned by −60° about its forward axis. With right = +x and forward = +z this
        // is (0.5, −0.866): down and outward. Side −1 mirrors it.
        if (Physics.Raycast(new Ray(targetController.BodyDirection.position, Quaternion.AngleAxis(-60, targetController.BodyDirection.forward * side) * targetController.BodyDirection.right * side), out RaycastHit hitInfo, 5, LayerMask.GetMask("SceneObjectLayer")))
        {
            // Only ground-tagged hits give a destination; on a miss nothing else happens, and the
            // budget is not spent.
            if (hitInfo.transform.tag == "Ground" || hitInfo.transform.tag == "ThroughGround")
            {
                TeleportSwordsman(hitInfo.point);
            }
        }
    }

    private void TeleportSwordsman(Vector3 teleportPosition)
    {
        // The attack is ended, the flag is set and a charge is spent before any effect loads, so
        // overlapping calls are rejected right away.
        AttackEnd();
        isTeleporting = true;
        teleportCount--;

        Vector3 startPosition = transform.position;
        // The start flash is snapped to the ground height below the enemy when ground is found.
        if (GetGround(out groundHitInfo, default, default, 100f))
        {
            startPosition.y = groundHitInfo.point.y;
        }

        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_FlashStart";
        ToolExpand.CreateEffect(effectPrefabPath, this, startPosition, BodyDirection.rotation, (ec_TeleportStart) =>
        {
            BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, transform.position, soundResourcesPrefabsPath + "FlashStart", this, (AudioSource audioSource) =>
            {
                if (!audioSource)
                {
                    return;
                }

                audioSource.Play();
            });

            // The body is hidden and forced to idle while the start flash plays.
            CharacterAnimator.Play("Base Layer.Idle", 0, 0f);
            ShowHideBody(false);

            ec_TeleportStart.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                {
                    20, () =>
                    {
                        // At frame 20 of the start flash the enemy moves, then re-snaps to the
                        // ground found below the new spot.
                        transform.position = teleportPosition;
                        Vector3 endPosition = teleportPosition;
                        if (GetGround(out groundHitInfo, default(Vector3), default, 100f))
                        {
                            endPosition.y = groundHitInfo.point.y;
                        }
                        transform.position = endPosition;
                        //朝向玩家
                        FaceToTarget((Vector2)targetController.BodyDirection.position - (Vector2)BodyDirection.position);

                        // Reuses the captured path variable for the end flash.
                        effectPrefabPath = loadResourcesPrefabsPath + "Effect_FlashEnd";
                        ToolExpand.CreateEffect(effectPrefabPath, this, endPosition, BodyDirection.rotation, (ec_TeleportEnd) =>
                        {
                            BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, transform.position, soundResourcesPrefabsPath + "FlashEnd", this, (AudioSource audioSource) =>
                            {
                                if (!audioSource)
                                {
                                    return;
                                }

                                audioSource.Play();
                            });

                            ec_TeleportEnd.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                            {
                                {
                                    20, () =>
                                    {
                                        // At frame 20 of the end flash the body reappears and
                                        // teleporting ends; the enemy turns to face the target
                                        // again because it may have moved during the flash.
                                        AttackEnd();
                                        ShowHideBody(true);
                                        isTeleporting = false;

                                        //朝向玩家
                                        FaceToTarget((Vector2)targetController.BodyDirection.position - (Vector2)BodyDirection.position);
                                    }
                                }
                            });
                        });
                    }
                }
            });
        });
    }
}
