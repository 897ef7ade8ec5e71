/*
 * Sets up a sword-wielding enemy that chases by teleporting instead of walking back when it
 * exceeds chase or move limits. Initialization rolls stats and a teleport budget of 1 or 2, which
 * is refilled each time a fight finishes. TeleportChase casts a ray downward beside the target to
 * find ground. TeleportSwordsman then runs a chain of effects: flash-out, a move at frame 20, and
 * flash-in whose frame 20 shows the body again. The isTeleporting field blocks repeat teleports
 * and gates the attack-ready timer for the whole chain, and animation events spawn the three
 * attack sounds and two attack effects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Enemy_VolcanicSwordsmanController : EnemyController
{
    /// <summary>
    /// Set at the start of TeleportSwordsman and cleared only by the flash-end effect's event 20.
    /// </summary>
    private bool isTeleporting;
    private int maxTeleportCount;
    private int teleportCount;

    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        ResourcePrefabPath = "Prefabs/RandomMap/Volcanic/EnemyPrefabs/Volcanic_Swordsman";
        loadResourcesPrefabsPath = "Prefabs/Enemy/Volcanic/Swordsman/";
        soundResourcesPrefabsPath = "Enemy/Volcanic/Swordsman/";

        // Patrol speed falls between 9.5 and 10.5, and fighting speed between 14.5 and 15.5.
        Speed = 10 + Random.Range(-0.5f, 0.5f);
        FightingMoveSpeed = 15 + Random.Range(-0.5f, 0.5f);
        AttackIntervalTime = Random.Range(0, 0.75f);
        WaitMoveTime = Random.Range(1, 2f);
        AllowMovingTime = Random.Range(5, 10f);

        fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.左手;
        // The integer overload of Random.Range excludes its upper bound, so the budget is 1 or 2
        // teleports per fight.
        maxTeleportCount = Random.Range(1, 3);
        teleportCount = maxTeleportCount;

        AtMapIndex = 4;

        if (characterSaveFileData != null)
        {
            CharacterData = characterSaveFileData.CharacterData;
            RestoreToughness();
        }
        else
        {
            // For example, with an HP roll of 0.5, MaxHP = 100 + 3 × 100 × 0.5 = 250, and a 0.2
            // attack roll gives AttackPower = 15 + 45 × 0.2 = 24.
            float characterMaxHP = 100;
            CharacterData = new CharacterDataClass
            {
                MaxHP = characterMaxHP + (AtMapIndex - 1) * characterMaxHP * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 15,
                AdditionalAttackPowerPercentage = Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                MaxToughness = 80,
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

    protected override void PlayAttackAnimation()
    {
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 0.25f, 0, 0);
    }

    protected override void ReadyAttackTiming()
    {
        // The predicate returns false while a teleport is in progress, which ties this countdown
        // to the teleport state. defaultAttackTime is passed as the last argument and reset to 0
        // once the attack is ready.
        this.StartCountdownTiming(this, "ReadyAttack", AttackIntervalTime, 0, () =>
        {
            // If an attack is already running when the timer ends, isReadyAttack is left
            // unchanged.
            if (isAttacking)
            {
                return;
            }

            isReadyAttack = true;
            defaultAttackTime = 0;
        }, null, () => { return !isTeleporting; }, null, null, defaultAttackTime);
    }

    protected override void FightingFinish()
    {
        base.FightingFinish();

        // Each new fight starts with the full teleport budget rolled at initialization.
        teleportCount = maxTeleportCount;
    }

    protected override void ExceedChaseDistanceBehavior()
    {
        // Both limit cases share one response, so going out of range or past the border leads to a
        // teleport or to the end of the fight.
        TeleportChase();
    }

    protected override void ExceedMoveBorderBehavior()
    {
        TeleportChase();
    }

    // 动画事件
    public void CreateAttackSound(int attackIndex)
    {
        string soundPrefabPath = string.Empty;
        // Indices 1, 2 and 3 map to the three attack sounds. Any other index plays nothing.
        switch (attackIndex)
        {
            case 1:
                soundPrefabPath = "AttackA";
                break;
            case 2:
                soundPrefabPath = "AttackB";
                break;
            case 3:
                soundPrefabPath = "AttackC";
                break;
        }
        if (!string.IsNullOrEmpty(soundPrefabPath))
        {
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + soundPrefabPath, (audioSource) =>
            {
                if (null == audioSource)
                {
                    return;
                }
                audioSource.Play();
            });
        }
    }

    // 动画事件
    public void CreateAttackEffect(int attackIndex)
    {
        string effectPrefabPath = string.Empty;
        Quaternion rotation = Quaternion.identity;
        UnityAction<EffectController> callBack = null;
        // Only indices 1 and 2 produce an effect. Any other index returns before anything is
        // created.
        switch (attackIndex)
        {
            case 1:
                effectPrefabPath = "Effect_AttackA";
                // Effect A takes the body's rotation and hits on frames 5 to 27. Effect B keeps
                // identity rotation and picks a left or right prefab instead.
                rotation = BodyDirection.rotation;
                callBack = ((effectController) =>
                {
                    effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                    {
                        { 5, () => { effectController.OpenClosedCollider(true, true, new Vector3(10, 0), 0.15f, Vector2.one * 10); } },
                        { 27, () => { effectController.OpenClosedCollider(false, true); } },
                    });
                });
                break;
            case 2:
                effectPrefabPath = "Effect_AttackB" + (BodyDirection.right.x > 0 ? "_Right" : "_Left");
                callBack = ((effectController) =>
                {
                    // Effect B has two separate hit windows: frames 1 to 8 and frames 38 to 54.
                    effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                    {
                        { 1, () => { effectController.OpenClosedCollider(true, true, new Vector3(10, 0), 0.15f, Vector2.one * 10); } },
                        { 8, () => { effectController.OpenClosedCollider(false, true); } },
                        { 38, () => { effectController.OpenClosedCollider(true, true, new Vector3(10, 0), 0.15f, Vector2.one * 10); } },
                        { 54, () => { effectController.OpenClosedCollider(false, true); } },
                    });
                });
                break;
        }
        if (string.IsNullOrEmpty(effectPrefabPath))
        {
            return;
        }

        effectPrefabPath = loadResourcesPrefabsPath + effectPrefabPath;
        ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, rotation,
        ((effectController) =>
        {
            AddBeHurtHideEffect(effectController);
            effectController.transform.SetParent(transform);
            effectController.transform.position = (Vector2)transform.position;

            callBack?.Invoke(effectController);
        }));
    }

    private void TeleportChase()
    {
        // This prevents a second teleport from starting while one is still running.
        if (isTeleporting)
        {
            return;
        }

        // The enemy returns to idle even if no teleport follows, that is, when the raycast below
        // misses.
        ResetToIdle(false);

        // Once the budget is spent, the enemy gives up the fight instead of teleporting.
        if (teleportCount <= 0)
        {
            EndFighting();
            return;
        }

        float teleportDirection = ToolExpand.RandomProbability(50) ? 1 : -1;
        // The ray starts at the target and points 60° below the target's right axis, mirrored to
        // the other side when teleportDirection is -1. For example, with right = (1,0,0) and
        // forward = (0,0,1), the direction is about (0.5, -0.87, 0) or (-0.5, -0.87, 0).
        Ray teleportRay = new Ray(targetController.BodyDirection.position, Quaternion.AngleAxis(-60, targetController.BodyDirection.forward * teleportDirection) * targetController.BodyDirection.right * teleportDirection);
        if (Physics.Raycast(teleportRay, out RaycastHit teleportHitInfo, 5, LayerMask.GetMask("SceneObjectLayer")))
        {
            // Only ground-tagged hits within 5 units are accepted. Any other hit, or a miss,
            // leaves the enemy where it is.
            if (teleportHitInfo.transform.tag == "Ground" || teleportHitInfo.transform.tag == "ThroughGround")
            {
                TeleportSwordsman(teleportHitInfo.point);
            }
        }
    }

    private void TeleportSwordsman(Vector3 teleportPosition)
    {
        AttackEnd();

        isTeleporting = true;
        // The budget is spent when the teleport starts, before any of the effects play.
        teleportCount--;

        Vector3 teleportStartPosition = transform.position;
        // groundHitInfo is a shared field, and this probe writes to it before the probe at the
        // destination does. The start flash goes at ground height when ground is found.
        if (GetGround(out groundHitInfo))
        {
            teleportStartPosition.y = groundHitInfo.point.y;
        }

        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_FlashStart";
        ToolExpand.CreateEffect(effectPrefabPath, this, teleportStartPosition, BodyDirection.rotation,
        (ec_TeleportStart) =>
        {
            BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, transform.position, soundResourcesPrefabsPath + "FlashStart", this, (audioSource) =>
            {
                if (null == audioSource)
                {
                    return;
                }
                audioSource.Play();
            });

            CharacterAnimator.Play("Base Layer.Idle", 0, 0);
            // The body stays hidden from here until the flash-end effect reaches event 20.
            ShowHideBody(false);
            ec_TeleportStart.SetEventActionDictionary(new Dictionary<int, UnityAction>
            {
                {20, () =>
                    {
                        // Moving first means a ground probe that depends on the current position
                        // runs at the destination, and the result snaps the enemy to that ground
                        // height.
                        transform.position = teleportPosition;
                        Vector3 teleportEndPosition = teleportPosition;
                        if (GetGround(out groundHitInfo))
                        {
                            teleportEndPosition.y = groundHitInfo.point.y;
                        }
                        transform.position = teleportEndPosition;
                        FaceToTarget((Vector2)targetController.BodyDirection.position - (Vector2)BodyDirection.position);
                        
                        // This reassigns the captured local, which the outer path no longer needs
                        // at this point.
                        effectPrefabPath = loadResourcesPrefabsPath + "Effect_FlashEnd";
                        ToolExpand.CreateEffect(effectPrefabPath, this, teleportEndPosition, BodyDirection.rotation, (ec_TeleportEnd) =>
                        {
                            BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, transform.position, soundResourcesPrefabsPath + "FlashEnd", this, (audioSource) =>
                            {
                                if (null == audioSource)
                                {
                                    return;
                                }
                                audioSource.Play();
                            });

                            ec_TeleportEnd.SetEventActionDictionary(new Dictionary<int, UnityAction>
                            {
                                {20, () =>
                                    {
                                        // Only here does the teleport finish: attack state is
                                        // ended again, the body is shown, isTeleporting is
                                        // cleared, and the enemy turns to face the target once
                                        // more.
                                        AttackEnd();
                                        ShowHideBody(true);
                                        isTeleporting = false;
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
