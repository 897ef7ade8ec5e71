/*
 * Sets up a non-close-combat castle enemy on map index 3 whose attacks are a side-specific effect
 * and a projectile skill. Stats are loaded from a save or rolled from map-scaled bases. The
 * SkillAttackCreatePoint child is looked up during init because the projectile spawns from it.
 * Target acquisition keeps only a Player hit that lies nearer than any InteractiveItem hit.
 * CreateAttackEffect reads the animator's AttackWayIndex to pick one of two effects, and
 * CreateSkillAttackEffect fires a projectile toward the current target at a set event of its start
 * effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Enemy_CastleFemalePriestController : EnemyController
{
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        ResourcePrefabPath = "Prefabs/RandomMap/Castle/EnemyPrefabs/Castle_FemalePriest";
        loadResourcesPrefabsPath = "Prefabs/Enemy/Castle/FemalePriest/";
        soundResourcesPrefabsPath = "Enemy/Castle/FemalePriest/";

        Speed = 5f + UnityEngine.Random.Range(-0.5f, 0.5f);
        FightingMoveSpeed = Speed;
        AttackIntervalTime = UnityEngine.Random.Range(0f, 0.75f);
        WaitMoveTime = UnityEngine.Random.Range(0.5f, 1f);
        AllowMovingTime = UnityEngine.Random.Range(5f, 10f);
        isCloseCombatEnemy = false;
        fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.左手;

        AtMapIndex = 3;
        if (characterSaveFileData != null)
        {
            // A save restores the stored stats unchanged and only calls RestoreToughness; nothing
            // is rerolled.
            CharacterData = characterSaveFileData.CharacterData;
            RestoreToughness();
        }
        else
        {
            // This enemy has a 10 base attack, only 10 toughness and BeHurtLevel 1; scaling
            // matches the other castle enemies, e.g. AttackPower 10 with a 0.3 roll becomes 10 + 2
            // × 10 × 0.3 = 16.
            float maxHP = 80;
            CharacterData = new CharacterDataClass
            {
                MaxHP = maxHP + (AtMapIndex - 1) * maxHP * UnityEngine.Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 10,
                AdditionalAttackPowerPercentage = UnityEngine.Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                MaxToughness = 10,
                RestoreToughnessTime = 20,
                RestoreToughnessValue = 10,
                BeHurtLevel = 1
            };
            CharacterData.AttackPower += (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;
            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }

        // If this child is missing, CreateSkillAttackEffect still plays the start effect but never
        // fires the projectile.
        skillAttackCreatePoint = ToolExpand.FindTransformByName(transform, "SkillAttackCreatePoint");

        base.InitCharacterController(characterSaveFileData);
    }

    /// <summary>
    /// Cooldown in seconds that AttackFinish waits before setting allowBack true again.
    /// </summary>
    private float backCDtime = 6f;
    private bool allowBack = true;
    protected override Transform GetTargetTransformByRaycastHit(RaycastHit[] hitInfos)
    {
        if (hitInfos != null && hitInfos.Length > 0)
        {
            // Hits are copied into a list and sorted nearest first, so the walk below sees them in
            // distance order.
            List<RaycastHit> hitInfoList = new List<RaycastHit>();
            hitInfoList.AddRange(hitInfos);
            hitInfoList.Sort((a, b) =>
            {
                return a.distance > b.distance ? 1 : -1;
            });
            foreach (RaycastHit hitInfo in hitInfoList)
            {
                if (hitInfo.transform)
                {
                    // An InteractiveItem in front of the player blocks the view: the loop stops
                    // and the method returns null. Example: an item at 2 and the player at 5 gives
                    // null, while the player at 2 and an item at 5 returns the player.
                    if (hitInfo.transform.tag == "InteractiveItem")
                    {
                        break;
                    }
                    if (hitInfo.transform.tag == "Player")
                    {
                        return hitInfo.transform;
                    }
                }
            }
        }

        // Also reached for a null or empty hit array, or when no hit is tagged Player.
        return null;
    }

    protected override void PlayAttackAnimation()
    {
        // Every attack uses the skill state, with no random choice between states.
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack.SkillAttack", 0.25f, 0);
    }
    protected override void AttackFinish()
    {
        base.AttackFinish();

        // Starts a countdown named BackCDTime of backCDtime (6 s) that sets allowBack true again.
        if (!allowBack)
        {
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

        // AttackWayIndex is an animator float. A value of 1 selects way A (collider frames 4 to
        // 11) and 2 selects way B (2 to 8); any other value leaves the path empty, so no effect is
        // made.
        float attackWayIndex = CharacterAnimator.GetFloat("AttackWayIndex");
        if (1f.Equals(attackWayIndex))
        {
            effectPrefabPath = "Effect_AttackWayA";
            startColliderFrame = 4;
            endColliderFrame = 11;
            attackForce = new Vector3(10f, 0f);
            cameraShakeTime = 0.15f;
            cameraShakeStrength = Vector2.one * 5f;
        }
        else if (2f.Equals(attackWayIndex))
        {
            effectPrefabPath = "Effect_AttackWayB";
            startColliderFrame = 2;
            endColliderFrame = 8;
            attackForce = new Vector3(10f, 0f);
            cameraShakeTime = 0.15f;
            cameraShakeStrength = Vector2.one * 5f;
        }

        if (string.IsNullOrEmpty(effectPrefabPath))
        {
            return;
        }

        // Direction comes from the prefab choice: the suffix is _Right when the body faces
        // positive x and _Left otherwise, e.g. Effect_AttackWayA_Right. The rotation passed is
        // default rather than the body rotation.
        effectPrefabPath = loadResourcesPrefabsPath + effectPrefabPath + (BodyDirection.right.x > 0f ? "_Right" : "_Left");
        ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, default, (effectController) =>
        {
            AddBeHurtHideEffect(effectController);

            effectController.transform.SetParent(transform);
            effectController.transform.position = (Vector2)transform.position;

            // Equal start and end frames would put a duplicate key in the dictionary initializer,
            // which throws, so the collider events are skipped instead.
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
        });
    }

    private Transform skillAttackCreatePoint;
    public void CreateSkillAttackEffect()
    {
        CreateAttackCommonGameObjectSound(soundResourcesPrefabsPath + "SkillAttack", 43);

        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_SkillAttackStart";
        ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, BodyDirection.rotation, (ec_SkillAttackStart) =>
        {
            AddBeHurtHideEffect(ec_SkillAttackStart);

            ec_SkillAttackStart.transform.SetParent(transform);
            ec_SkillAttackStart.transform.position = (Vector2)transform.position;
            // Without the create point the start effect still plays, but no event is registered,
            // so nothing is fired.
            if (!skillAttackCreatePoint)
            {
                return;
            }
            ec_SkillAttackStart.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                {
                    50, () =>
                    {
                        // Checked when event 50 fires, not when the skill began, so a target lost
                        // during the wind-up cancels the shot.
                        if (!targetController)
                        {
                            return;
                        }

                        // Reassigns the captured outer variable; the start effect's path has
                        // already been used by then.
                        effectPrefabPath = loadResourcesPrefabsPath + "Effect_SkillAttack";
                        Vector3 createPosition = (Vector2)skillAttackCreatePoint.position;
                        ToolExpand.CreateEffect(effectPrefabPath, this, createPosition, default, (ec_SkillAttack) =>
                        {
                            ec_SkillAttack.SetIsTriggerDisappear(true);

                            Vector3 toRightVector = BodyDirection.right;
                            if (targetController)
                            {
                                // The aim vector runs from the spawn point to the target's body in
                                // the XY plane. ClampAngle turns it into a tilt relative to the
                                // body's right about its forward axis, limited to -360..360.
                                toRightVector = (Vector2)targetController.BodyDirection.position - (Vector2)createPosition;
                            }
                            float newTiltValue = ToolExpand.ClampAngle(toRightVector, BodyDirection.right, BodyDirection.forward, -360, 360);
                            // The tilt is applied on top of the body rotation, and the velocity is
                            // 5 units along the rotated right, aiming at where the target was at
                            // spawn.
                            ec_SkillAttack.transform.rotation = BodyDirection.rotation * Quaternion.AngleAxis(newTiltValue, Vector3.forward);
                            ec_SkillAttack.rb.velocity = 5 * ec_SkillAttack.transform.right;
                            // SetIsTriggerDisappear above and a 6 s lifetime here bound how long
                            // the projectile exists. Its collider opens at once, with no force or
                            // shake arguments.
                            ec_SkillAttack.SetAllowExistTime(6f);

                            ec_SkillAttack.OpenClosedCollider(true, true);
                        }, false, false);
                    }
                },
            });
        });
    }
}
