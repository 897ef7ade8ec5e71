/*
 * Sets up a cliff-map elite melee enemy and spawns the frame-timed effects that its animations
 * call for. InitCharacterController fills in movement and combat stats, either from a save or
 * freshly rolled, then hands over to the base class. PlayAttackAnimation picks one of four attack
 * animations from the horizontal distance to the target, random rolls and a back-jump cooldown
 * flag. That flag is cleared when the back jump is chosen and set again by a countdown that
 * AttackFinish starts. The public Create*Effect methods spawn pooled effects whose frame
 * dictionaries open and close hit colliders and chain into the hand glow, flying projectiles and
 * tailing trail.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using System.Collections.Generic;

public class Enemy_CliffMonkEliteController : EnemyController
{
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        // The ResourcePrefabPath, effect and sound prefixes must be set before
        // base.InitCharacterController runs, and every effect path in this class is built by
        // appending a file name to loadResourcesPrefabsPath.
        ResourcePrefabPath = "Prefabs/RandomMap/Cliff/EnemyPrefabs/Cliff_MonkElite";
        loadResourcesPrefabsPath = "Prefabs/Enemy/Cliff/MonkElite/";
        soundResourcesPrefabsPath = "Enemy/Cliff/MonkElite/";

        // Walking speed is rolled in the range 4.5 to 5.5 per instance, and in combat the enemy
        // moves at that same speed.
        Speed = 5f + Random.Range(-0.5f, 0.5f);
        FightingMoveSpeed = Speed;
        AttackIntervalTime = Random.Range(0.25f, 1f);
        WaitMoveTime = Random.Range(0.5f, 1f);
        AllowMovingTime = Random.Range(5f, 10f);
        beHurtToDizzyThreshold = 0.1f;

        // The hand transforms are looked up once here; if either tag is missing, both
        // hand-anchored effects and the close-range projectiles are skipped later.
        rightHand = this.transform.FindTransformByTag("WeaponTake_RightHand");
        leftHand = this.transform.FindTransformByTag("WeaponTake_LeftHand");

        // Map index 2 means every scaling term of the form (AtMapIndex - 1) * base * factor adds
        // exactly one base times the random factor.
        AtMapIndex = 2;

        // A save file replaces the whole stat block, so HP and toughness come back as saved rather
        // than being rerolled.
        if (characterSaveFileData != null)
        {
            CharacterData = characterSaveFileData.CharacterData;
            RestoreToughness();
        }
        else
        {
            // For example, with a random HP factor of 0.2, MaxHP becomes 150 + 1 * 150 * 0.2 =
            // 180.
            float MaxhHP = 150f;

            CharacterData = new CharacterDataClass()
            {
                MaxHP = MaxhHP + (AtMapIndex - 1) * MaxhHP * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 15f,
                AdditionalAttackPowerPercentage = Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                MaxToughness = 80f,
                RestoreToughnessTime = 20f,
                RestoreToughnessValue = 10f,
                BeHurtLevel = 2,
            };

            // This scales the 15 base attack by the rolled percentage; for example, 0.1 gives 15 +
            // 1 * 15 * 0.1 = 16.5.
            CharacterData.AttackPower += (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;

            // A freshly spawned enemy starts at full HP and full toughness.
            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }

        base.InitCharacterController(characterSaveFileData);
        // The body buff effect is created only after base initialisation has run.
        CreateBodyBuffEffect(loadResourcesPrefabsPath + "Effect_BodyBuff");
    }

    protected override void PlayAttackAnimation()
    {
        // Only horizontal distance counts, so a target straight above or below is still treated as
        // being in close range.
        if (Mathf.Abs(transform.position.x - targetController.transform.position.x) <= CloseAttackDistance)
        {
            // At close range this first roll picks the close-range skill; otherwise a second,
            // independent roll plus the cooldown flag decides whether the back jump is even tried.
            if (ToolExpand.RandomProbability(50))
            {
                CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack_CloseRange", 0.25f, 0, 0);
            }
            else if (ToolExpand.RandomProbability(50) && allowFarRangeSkillAttackBack)
            {
                // The back jump is chosen only when GetGround finds ground at a point 5.5 units
                // behind the body, probed over a length of the body's local height plus 2;
                // otherwise a plain attack is played, so the enemy does not jump back over a drop.
                if (GetGround(out RaycastHit hit, BodyDirection.position - BodyDirection.right * 5.5f, Vector3.zero, BodyDirection.localPosition.y + 2))
                {
                    CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack_FarRange.SkillAttack_FarRange_BackJump", 0.25f, 0, 0);
                    // Clearing the flag blocks further back jumps until the countdown that
                    // AttackFinish starts sets it again.
                    allowFarRangeSkillAttackBack = false;
                }
                else
                {
                    CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 0.25f, 0, 0);
                }
            }
            else
            {
                CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 0.25f, 0, 0);
            }
        }
        else
        {
            // Outside CloseAttackDistance, the far-range skill is always played.
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack_FarRange.SkillAttack_FarRange", 0.25f, 0, 0);
        }
    }
    protected override void AttackFinish()
    {
        base.AttackFinish();

        // The countdown starts only while the back jump is locked, and after
        // farRangeSkillAttackBackCDtime seconds its callback re-enables the jump.
        if (!allowFarRangeSkillAttackBack)
        {
            ToolExpand.TimeExpand.StartCountdownTiming(this, this, "FarRangeSkillAttackBackCD", farRangeSkillAttackBackCDtime, 0, () => { allowFarRangeSkillAttackBack = true; });
        }
    }
    /// <summary>
    /// This is true when the back jump may be chosen. PlayAttackAnimation clears it, and the
    /// countdown in AttackFinish restores it.
    /// </summary>
    private bool allowFarRangeSkillAttackBack = true;
    /// <summary>
    /// This is the number of seconds the back jump stays locked after it is used.
    /// </summary>
    private float farRangeSkillAttackBackCDtime = 6f;

    public void CreateAttackEffect()
    {
        // A left or right prefab is picked from the facing direction, because the effect is not
        // mirrored when it is spawned.
        ToolExpand.CreateEffect
        (
            loadResourcesPrefabsPath + (BodyDirection.right.x > 0 ? "Effect_Attack_Right" : "Effect_Attack_Left"), this, Vector3.negativeInfinity, Quaternion.identity,
            (effectController) =>
            {
                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "Attack", (item) =>{item.Play();},true);

                AddBeHurtHideEffect(effectController);

                effectController.transform.SetParent(transform);
                // Casting to Vector2 zeroes z, so the effect sits on the character's x and y at
                // depth 0.
                effectController.transform.position = (Vector2)transform.position;
                // The keys are animation frames. The collider is open from frame 2 to 10 and again
                // from 35 to 44, which gives two separate hit windows in one swing.
                effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                {
                    { 2, () => { effectController.OpenClosedCollider(true, true, new Vector3(10, 0), 0.15f, Vector2.one * 10, true); } },
                    { 10, () => { effectController.OpenClosedCollider(false, true); } },
                    { 35, () => { effectController.OpenClosedCollider(true, true, new Vector3(10, 0), 0.15f, Vector2.one * 10, true); } },
                    { 44, () => { effectController.OpenClosedCollider(false, true); } }
                });
            }
        );
    }

    #region 技能攻击
    /// <summary>
    /// This holds the single live hand-glow effect, so that it can be pooled early by
    /// EndSkillAttackHandEffect.
    /// </summary>
    private EffectController ec_SkillAttackHand;
    private Transform rightHand;
    private Transform leftHand;
    private void StartSkillAttackHandEffect()
    {
        // Any glow still alive is released first, so that at most one hand effect is tracked at a
        // time.
        EndSkillAttackHandEffect();

        if (!rightHand || !leftHand)
            return;

        ToolExpand.CreateEffect(
            loadResourcesPrefabsPath + (BodyDirection.right.x > 0 ? "Effect_SkillAttack_Hand_Right" : "Effect_SkillAttack_Hand_Left"), this, Vector3.negativeInfinity, Quaternion.identity,
            (effectController) =>
            {
                ec_SkillAttackHand = effectController;
                AddBeHurtHideEffect(effectController);

                effectController.SetAllowExistTime(-1);

                // The glow is parented to the hand on the side the body faces and reset to that
                // hand's origin, so that it follows the hand through the animation.
                effectController.transform.SetParent(BodyDirection.right.x > 0 ? rightHand : leftHand);
                effectController.transform.localPosition = Vector3.zero;
                effectController.transform.localRotation = Quaternion.identity;
            }
        );
    }
    /// <summary>
    /// This is safe to call when no glow exists, and it clears the reference so that a second call
    /// does nothing.
    /// </summary>
    private void EndSkillAttackHandEffect()
    {
        if (ec_SkillAttackHand)
        {
            ec_SkillAttackHand.PushPool();
            ec_SkillAttackHand = null;
        }
    }

    public void CreateSkillAttackCloseRangeEffect()
    {
        ToolExpand.CreateEffect(
            loadResourcesPrefabsPath + "Effect_SkillAttack_CloseRange", this, Vector3.negativeInfinity, Quaternion.identity,
            (effectController) =>
            {
                AddBeHurtHideEffect(effectController);

                effectController.transform.SetParent(transform);
                effectController.transform.position = (Vector2)transform.position;
                // The skill's damage scales in the same way as attack power; for example, a
                // percentage of 0.1 gives 20 + 1 * 20 * 0.1 = 22.
                effectController.SetHurtValue(20 + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);

                // The hand glow starts at frame 15, and the collider opens at 55. At frame 60 the
                // collider closes and the two projectiles are released.
                effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                {
                    { 15, () => { StartSkillAttackHandEffect(); } },
                    {
                        55, () =>
                        {
                            effectController.OpenClosedCollider(true, true, new Vector3(10, 0), 0.15f, Vector2.one * 10, true);
                        }
                    },
                    {
                        60, () =>
                        {
                            effectController.OpenClosedCollider(false, true);

                            CreateSkillAttackCloseRangeFlyingObjectEffect();
                        }
                    }
                });

                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "SkillAttack_CloseRange", (item) => { item.Play(); }, true);
            }
        );
    }

    private void CreateSkillAttackCloseRangeFlyingObjectEffect()
    {
        // The projectiles replace the hand glow, so it is pooled before they spawn.
        EndSkillAttackHandEffect();

        if (!rightHand || !leftHand)
            return;

        int Num = 2;

        // The projectiles start at the x of the hand the body faces, but at the body's own y.
        float positionX = BodyDirection.right.x > 0 ? rightHand.position.x : leftHand.position.x;
        Vector3 position = new Vector3(positionX, transform.position.y);
        string effectPath = loadResourcesPrefabsPath + "Effect_SkillAttack_CloseRangeFlyingObject";
        for (int i = 0; i < Num; i++)
        {
            // Rotations of 0 and 180 degrees about the up axis flip transform.right, so the two
            // projectiles, pushed along their own right by 15, fly in opposite directions.
            Quaternion rotation = Quaternion.AngleAxis(i * 180, Vector3.up);
            ToolExpand.CreateEffect(
                effectPath, this, position, rotation,
                (effectController) =>
                {
                    effectController.OpenClosedCollider(true, true);
                    effectController.AddForce(effectController.transform.right * 15);
                    effectController.SetHurtValue(20 + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);

                    // On entering a collider, a Wall sends the projectile back to the pool, while
                    // ground, pass-through ground and slopes snap it onto that surface.
                    effectController.AddOnTriggerEnterCallBack("TriggerEnter_GroundThroughGroundWall", (other) =>
                    {
                        if (other.transform.CompareTag("Wall"))
                        {
                            effectController.PushPool();
                        }

                        if (other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround") || other.CompareTag("GroundSlope"))
                        {
                            effectController.transform.SetTransformOnGroundWallCeiling(other, null);
                        }
                    });

                    // While the projectile stays on a walkable surface, its vertical velocity is
                    // zeroed each callback, so it slides along the ground instead of bouncing or
                    // sinking.
                    effectController.AddOnTriggerStayCallBack("TriggerStay_GroundThroughGroundWall", (other) =>
                    {
                        if (other.transform.CompareTag("Wall"))
                        {
                            effectController.PushPool();
                        }

                        if (other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround") || other.CompareTag("GroundSlope"))
                        {
                            effectController.transform.SetTransformOnGroundWallCeiling(other, null);

                            if (other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround") || other.CompareTag("GroundSlope"))
                            {
                                effectController.rb.velocity = new Vector3(effectController.rb.velocity.x, 0);
                            }
                        }
                    });
                }, false, false
            );
        }
    }

    public void CreateSkillAttackFarRangeEffect()
    {
        ToolExpand.CreateEffect(
            loadResourcesPrefabsPath + "Effect_SkillAttack_FarRange", this, Vector3.negativeInfinity, Quaternion.identity,
            (effectController) =>
            {
                AddBeHurtHideEffect(effectController);

                effectController.transform.SetParent(transform);
                effectController.transform.position = (Vector2)transform.position;
                effectController.SetHurtValue(20 + (AtMapIndex - 1) * 20 * CharacterData.AdditionalAttackPowerPercentage);

                // The hand glow starts at frame 30. At frame 70 the character is pushed forward,
                // the collider opens and the trail spawns; at frame 85 the push, the collider and
                // the glow all end.
                effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
                {
                    { 30, () => { StartSkillAttackHandEffect(); } },
                    {
                        70, () =>
                        {
                            AttackForceX(50);

                            effectController.OpenClosedCollider(true, true, new Vector3(10, 0), 0.15f, Vector2.one * 10, true);

                            CreateSkillAttackFarRangeTailingEffect();
                        }
                    },
                    {
                        85, () =>
                        {
                            CancelAttackForceX();

                            effectController.OpenClosedCollider(false, true);

                            EndSkillAttackHandEffect();
                        }
                    }
                });

                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "SkillAttack_FarRange",(item)=> { item.Play(); },true);
            }
        );
    }

    private void CreateSkillAttackFarRangeTailingEffect() 
    {
        ToolExpand.CreateEffect(
            loadResourcesPrefabsPath + "Effect_SkillAttack_FarRangeTailing", this, transform.position, Quaternion.identity,
            (effectController) =>
            {
                effectController.transform.SetParent(transform);
                // The trail is parented at the character's origin, so it travels with the forward
                // lunge.
                effectController.transform.localPosition = Vector3.zero;
            }
        );
    }
    #endregion
}
