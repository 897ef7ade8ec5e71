/*
 * Sets up a fire-lizard enemy and drives its attacks: a skill attack whose 10-second cooldown is
 * handled by an instance flag, and two randomly chosen normal attacks. InitCharacterController
 * either loads saved stats or rolls new ones, then calls the base setup. PlayAttackAnimation picks
 * the skill whenever the flag allows it, and AttackFinish starts the countdown that turns the flag
 * back on. The animation events then read the animator's AttackWayIndex, or fire at skill frames,
 * to spawn effects with hit windows, damage, the fireball projectile and sounds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Enemy_VolcanicLizardController : EnemyController
{
    /// <summary>
    /// Cooldown in seconds. It starts when an attack finishes while the skill flag is off.
    /// </summary>
    private readonly float skillAttackCDTime = 10f;
    /// <summary>
    /// Starts true, so the first attack a lizard makes is always the skill attack.
    /// </summary>
    private bool allowSkillAttack = true;
    private Transform skillAttackPoint;
    private Transform tailPoint;

    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        ResourcePrefabPath = "Prefabs/RandomMap/Volcanic/EnemyPrefabs/Volcanic_Lizard";
        loadResourcesPrefabsPath = "Prefabs/Enemy/Volcanic/Lizard/";
        soundResourcesPrefabsPath = "Enemy/Volcanic/Lizard/";

        // Each instance gets jittered movement values. For example, Speed falls between 2.0 and
        // 3.0.
        Speed = 2.5f + Random.Range(-0.5f, 0.5f);
        FightingMoveSpeed = 13 + Random.Range(-0.5f, 0.5f);
        AttackIntervalTime = Random.Range(0, 0.75f);
        WaitMoveTime = Random.Range(1, 2f);
        AllowMovingTime = Random.Range(5, 10f);

        skillAttackPoint = transform.FindTransformByName("SkillAttackPoint");
        tailPoint = transform.FindTransformByName("TailPoint");

        // Must be set before the stat rolls below, which scale by AtMapIndex - 1, a factor of 3
        // here.
        AtMapIndex = 4;

        // Saved data replaces the roll entirely, so a reloaded lizard keeps its stats and only has
        // its toughness restored.
        if (characterSaveFileData != null)
        {
            CharacterData = characterSaveFileData.CharacterData;
            RestoreToughness();
        }
        else
        {
            // For example, with an HP roll of 0.5, MaxHP = 80 + 3 × 80 × 0.5 = 200.
            float characterMaxHP = 80;
            CharacterData = new CharacterDataClass
            {
                MaxHP = characterMaxHP + (AtMapIndex - 1) * characterMaxHP * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 10,
                AdditionalAttackPowerPercentage = Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                MaxToughness = 50,
                RestoreToughnessTime = 20,
                RestoreToughnessValue = 10,
                BeHurtLevel = 1
            };
            // This uses the percentage rolled just above. For example, with 0.2, AttackPower = 10
            // + 3 × 10 × 0.2 = 16.
            CharacterData.AttackPower += (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;
            // A new lizard starts at full HP and full toughness.
            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }

        base.InitCharacterController(characterSaveFileData);
    }

    protected override void PlayAttackAnimation()
    {
        // The flag is cleared as the skill begins, so later attacks fall to the normal branch
        // until the cooldown callback sets it again.
        if (allowSkillAttack)
        {
            allowSkillAttack = false;
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack", 0.25f, 0, 0);
        }
        else
        {
            // AttackWayIndex is stored on the animator so that CreateAttackEffect can read back
            // which of the two variants is playing.
            CharacterAnimator.SetFloat("AttackWayIndex", ToolExpand.RandomProbability(50) ? 1 : 2);
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 0.25f, 0, 0);
        }
    }

    protected override void AttackFinish()
    {
        base.AttackFinish();

        // Only runs after a skill use, when the flag is off. After a normal attack with the flag
        // still on, no timer starts.
        if (!allowSkillAttack)
        {
            this.StartCountdownTiming("SkillAttackCDTime", skillAttackCDTime, 0, () =>
            {
                allowSkillAttack = true;
            });
        }
    }

    // 动画事件
    public void CreateAttackEffect()
    {
        int startColliderFrame = 0;
        int endColliderFrame = 0;
        Vector3 attackForce = Vector3.zero;
        float cameraShakeTime = 0;
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;
        string effectPrefabPath = string.Empty;
        UnityAction<EffectController> createCallBack = null;

        // Any value other than 1 or 2 leaves the prefab path empty, and the method returns without
        // spawning anything.
        float attackWayIndex = CharacterAnimator.GetFloat("AttackWayIndex");
        if (1 == attackWayIndex)
        {
            // A right vector with x exactly 0 counts as facing left.
            effectPrefabPath = "Effect_AttackWayA" + (BodyDirection.right.x > 0 ? "_Right" : "_Left");
            startColliderFrame = 0;
            endColliderFrame = 4;
            attackForce = new Vector3(10, 0);
            // The lambdas capture the local frame numbers and force, so each branch's values
            // travel into the effect's event dictionary. Variant A hits on frames 0 to 4.
            createCallBack = (EffectController effectController) =>
            {
                effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                {
                    { startColliderFrame, () => { effectController.OpenClosedCollider(true, true, attackForce, cameraShakeTime, cameraShakeStrength); } },
                    { endColliderFrame, () => { effectController.OpenClosedCollider(false, true); } },
                });
            };
        }
        else if (2 == attackWayIndex)
        {
            // Variant B opens its hit window later, on frames 3 to 8, and shakes the camera when
            // the window closes instead of when it opens.
            effectPrefabPath = "Effect_AttackWayB" + (BodyDirection.right.x > 0 ? "_Right" : "_Left");
            startColliderFrame = 3;
            endColliderFrame = 8;
            attackForce = new Vector3(10, 0);
            createCallBack = (EffectController effectController) =>
            {
                effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                {
                    { startColliderFrame, () => { effectController.OpenClosedCollider(true, true, attackForce); } },
                    { endColliderFrame, () =>
                        {
                            effectController.OpenClosedCollider(false, true);
                            BaseSingleManage<CameraManage>.Instance.Shake(0.15f, Vector2.one * 20);
                        }
                    },
                });
            };
        }

        if (string.IsNullOrEmpty(effectPrefabPath))
        {
            return;
        }

        effectPrefabPath = loadResourcesPrefabsPath + effectPrefabPath;
        ToolExpand.CreateEffect(effectPrefabPath, this, Vector3.negativeInfinity, default(Quaternion),
        ((effectController) =>
        {
            AddBeHurtHideEffect(effectController);
            effectController.transform.SetParent(transform);
            // Casting to Vector2 sets z to 0, so the effect sits at the lizard's x and y on the z
            // = 0 plane.
            effectController.transform.position = (Vector2)transform.position;

            createCallBack?.Invoke(effectController);
        }));
    }

    // 动画事件
    public void CreateSkillAttackStartEffect()
    {
        // If the model has no TailPoint child, neither the start effect nor its sound is created.
        if (null == tailPoint)
        {
            return;
        }

        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_SkillAttackStart";
        ToolExpand.CreateEffect(effectPrefabPath, this, tailPoint.position, Quaternion.identity,
        ((effectController) =>
        {
            AddBeHurtHideEffect(effectController);
            // Parenting to the tail with zeroed local position and rotation makes the effect
            // follow the tail as it animates.
            effectController.transform.SetParent(tailPoint);
            effectController.transform.localPosition = Vector3.zero;
            effectController.transform.localRotation = Quaternion.identity;
        }));

        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "SkillAttack", (audioSource) =>
        {
            if (null == audioSource)
            {
                return;
            }
            audioSource.Play();
        });
    }

    // 动画事件
    public void CreateSkillAttackEffect()
    {
        // The skill effect plus a separate fireball projectile.
        string effectPrefabPath = loadResourcesPrefabsPath + "Effect_SkillAttack" + (BodyDirection.right.x > 0 ? "_Right" : "_Left");
        ToolExpand.CreateEffect(effectPrefabPath, this, transform.position, Quaternion.identity,
        ((effectController) =>
        {
            AddBeHurtHideEffect(effectController);
            effectController.transform.SetParent(transform);
            effectController.transform.position = (Vector2)transform.position;
            // Skill damage does not use AttackPower. For example, with a percentage of 0.2 it is
            // 25 + 3 × 25 × 0.2 = 40.
            effectController.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
            {
                { 4, () => { effectController.OpenClosedCollider(true, true, new Vector3(10, 0), 0.15f, Vector2.one * 10); } },
                { 12, () => { effectController.OpenClosedCollider(false, true); } },
            });
        }));

        effectPrefabPath = loadResourcesPrefabsPath + "Effect_SkillAttack_FireBall";
        // The spawn point is one unit along the body's facing, with z dropped by the Vector2 cast.
        Vector3 createPosition = (Vector2)(BodyDirection.position + BodyDirection.right);
        // The fireball is not parented, so it moves on its own after it spawns.
        ToolExpand.CreateEffect(effectPrefabPath, this, new Vector3
        (
            createPosition.x,
            createPosition.y,
            createPosition.z
        ), BodyDirection.rotation,
        ((effectController) =>
        {
            effectController.SetHurtValue(25 + (AtMapIndex - 1) * 25 * CharacterData.AdditionalAttackPowerPercentage);
            // The collider opens at once, so the projectile can hit anything from the moment it is
            // created. It is then pushed along its own right axis.
            effectController.OpenClosedCollider(true, true);
            effectController.AddForce(effectController.transform.right * 25);
        }));
    }
}
