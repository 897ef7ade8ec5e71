/*
 * Configures and drives an ice-field lion enemy built on EnemyController. InitCharacterController
 * sets resource paths and randomized movement timings. It then either restores saved stats or
 * rolls new ones scaled by map index, and hands off to the base. PlayAttackAnimation either starts
 * the skill animation, allowed once per cooldown, or walks the lion toward its target and picks
 * one of two melee variants through the animator float AttackWayIndex. The key-frame methods read
 * that same float to choose the sound clip, effect prefab and hit window, so it must be set before
 * those events fire. AttackFinish re-arms the skill after a 15-second countdown.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;
using XInputDotNetPure;

/// <summary>
/// Enemy_IceField狮控制器
/// </summary>
public class Enemy_IceFieldLionController : EnemyController
{
    /// <summary>
    /// Seconds AttackFinish waits before allowSkillAttack is set back to true.
    /// </summary>
    private readonly float skillAttackCDTime = 15f;
    /// <summary>
    /// Cleared when the skill animation starts and restored by the cooldown timer; while false,
    /// PlayAttackAnimation only takes the melee path.
    /// </summary>
    private bool allowSkillAttack = true;

    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        ResourcePrefabPath = "Prefabs/RandomMap/IceField/EnemyPrefabs/IceField_Lion";
        loadResourcesPrefabsPath = "Prefabs/Enemy/IceField/Lion/";
        soundResourcesPrefabsPath = "Enemy/IceField/Lion/";
        // Randomized per instance: walking speed falls between 2.5 and 3.5, chase speed between
        // 14.5 and 15.5, and the attack interval between 0 and 0.5 seconds.
        Speed = 3 + Random.Range(-0.5f, 0.5f);
        FightingMoveSpeed = 15 + Random.Range(-0.5f, 0.5f);
        AttackIntervalTime = Random.Range(0, 0.5f);
        WaitMoveTime = Random.Range(1f, 2f);
        AllowMovingTime = Random.Range(5f, 10f);
        // Map index 5 makes the (AtMapIndex - 1) multiplier in the stat formulas below equal 4.
        AtMapIndex = 5;

        // Saved data replaces the rolled stats entirely, and RestoreToughness is then called on
        // the loaded data.
        if (characterSaveFileData != null)
        {
            CharacterData = characterSaveFileData.CharacterData;
            RestoreToughness();
        }
        else
        {
            float initialMaxHP = 80;//初始敌生命值
            // MaxHP is 80 plus 4 × 80 × a random factor; if the roll were 0.5, MaxHP would be 80 +
            // 160 = 240.
            CharacterData = new CharacterDataClass()
            {
                MaxHP = initialMaxHP + (AtMapIndex - 1) * initialMaxHP * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 15,
                AdditionalAttackPowerPercentage = Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                MaxToughness = 60,
                RestoreToughnessTime = 20f,
                RestoreToughnessValue = 10,
                BeHurtLevel = 2,
            };
            // Attack uses the same scaling: with a rolled percentage of 0.2, the result is 15 + 4
            // × 15 × 0.2 = 27.
            CharacterData.AttackPower = CharacterData.AttackPower + (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;

            // Freshly rolled enemies start at full HP and full toughness.
            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }

        base.InitCharacterController(characterSaveFileData);
    }

    protected override void PlayAttackAnimation()
    {
        // A 50% roll picks the skill, but only while allowSkillAttack is true; otherwise the melee
        // approach below runs.
        if (ToolExpand.RandomProbability(50) && allowSkillAttack)
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack", 0.25f, 0, 0);

            // Locks the skill until the cooldown started in AttackFinish restores it.
            allowSkillAttack = false;

            return;
        }

        // The callbacks passed to the "MoveToAttack" timing move the lion along BodyDirection,
        // then either attack or call AttackEnd; the final lambda returns true when the approach
        // should stop.
        ToolExpand.TimeExpand.StartCountdownTiming(this, this, "MoveToAttack", 0, -1, () => { MoveToBodyDirection(); }, () =>
        {
            // Horizontal velocity is zeroed before attacking, while vertical velocity is kept.
            rb.velocity = new Vector3(0, rb.velocity.y);

            // Range is checked again because the approach also stops for target death, chase
            // distance or the move border, and those cases must not attack.
            if (targetController && Mathf.Abs(transform.position.x - targetController.transform.position.x) <= CloseAttackDistance)
            {
                if (CharacterData != null)
                {
                    // Animator speed is the object time scale multiplied by the character's attack
                    // speed multiple.
                    CharacterAnimator.speed = objectTimeScale * CharacterData.AttackSpeedMultiple;
                }

                // AttackWayIndex is 1 or 2 with equal odds; CreateAttackSound and
                // CreateAttackEffect read it back so the sound and hit window match the chosen
                // clip.
                CharacterAnimator.SetFloat("AttackWayIndex", ToolExpand.RandomProbability(50) ? 1 : 2);
                CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 0.25f, 0, 0);
            }
            else
            {
                // Out of range, the attack ends without playing any attack animation.
                AttackEnd();
            }

        }, null, () =>
        {
            // A missing target counts as a stop condition and also guards the distance reads
            // below.
            if (!targetController)
            {
                return true;
            }
            //Abs：绝对值
            float distance = Mathf.Abs(transform.position.x - targetController.transform.position.x);
            distance = Mathf.Abs(transform.position.x - targetController.transform.position.x);

            //停止行动
            return distance <= CloseAttackDistance || !targetController || targetController.IsDeath || distance >= ChaseDistance || onMoveBorder;
        });
    }

    protected override void AttackFinish()
    {
        base.AttackFinish();

        // Only a skill attack leaves the flag false, so only it starts the 15-second cooldown;
        // melee finishes leave the flag untouched.
        if (!allowSkillAttack)
        {
            //开始技能攻击CD
            ToolExpand.TimeExpand.StartCountdownTiming(this, this, "SkillAttackCDTime", skillAttackCDTime, 0, () =>
            {
                allowSkillAttack = true;
            });
        }
    }
    /// <summary>
    /// 关键帧播放攻击声音
    /// </summary>
    /// <param name="attackIndex"></param>
    public void CreateAttackSound(int attackIndex)
    {
        string attackClipName = string.Empty;
        // The float is compared against 1 and 2; any other value leaves the clip name empty, and
        // no sound is created.
        switch (CharacterAnimator.GetFloat("AttackWayIndex"))
        {
            case 1:
                attackClipName = "AttackWayA";
                break;
            case 2:
                attackClipName = "AttackWayB";
                break;
        }

        //播放攻击声音
        if (!string.IsNullOrEmpty(attackClipName))
        {
            // The sound is created on this gameObject and played only if an AudioSource is handed
            // back.
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + attackClipName, (audioSource) =>
            {
                if (!audioSource)
                {
                    return;
                }

                audioSource.Play();
            }, true);
        }
    }
    /// <summary>
    /// 关键帧创建攻击特效
    /// </summary>
    public void CreateAttackEffect()
    {
        //startColliderFrame：开始碰撞帧
        //endColliderFrame：结束碰撞帧
        //attackForce：攻击时被攻击目标会收到攻击者施加的力
        //cameraShake：相机震动

        int startColliderFrame = 0;
        int endColliderFrame = 0;

        Vector3 attackForce = Vector3.zero;
        float cameraShakeTime = 0;
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;

        string effectName = string.Empty;
        // Variant 1 opens the collider on frames 1 to 6 and variant 2 on frames 5 to 10; both push
        // with force 10 along +x and shake the camera for 0.15 s at strength 5.
        switch (CharacterAnimator.GetFloat("AttackWayIndex"))
        {
            case 1:
                effectName = "Effect_AttackWayA";
                startColliderFrame = 1;
                endColliderFrame = 6;
                attackForce = Vector3.right * 10;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector2.one * 5;
                break;
            case 2:
                effectName = "Effect_AttackWayB";
                startColliderFrame = 5;
                endColliderFrame = 10;
                attackForce = Vector3.right * 10;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector2.one * 5;
                break;
        }

        // An unmatched AttackWayIndex creates no effect.
        if (string.IsNullOrEmpty(effectName))
        {
            return;
        }
        // The prefab is picked by facing: a positive BodyDirection.right.x selects, for example,
        // Effect_AttackWayA_Right under loadResourcesPrefabsPath.
        effectName = loadResourcesPrefabsPath + effectName + (BodyDirection.right.x > 0 ? "_Right" : "_Left");

        //创建特效
        ToolExpand.CreateEffect(effectName, this, Vector3.negativeInfinity, Quaternion.identity, (effectController) =>
        {
            AddBeHurtHideEffect(effectController);

            // The effect is parented to the lion, then placed at the lion's x and y with z set to
            // 0.
            effectController.transform.SetParent(transform);
            effectController.transform.position = (Vector2)transform.position;

            // Equal start and end frames mean no hit window, so no collider events are registered.
            if (startColliderFrame == endColliderFrame)
            {
                return;
            }
            // These frame-keyed events open the damaging collider, with knockback and camera
            // shake, at the start frame and close it at the end frame.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
            {
                { startColliderFrame, () => { effectController.OpenClosedCollider(true, true, attackForce, cameraShakeTime, cameraShakeStrength, true); }},
                { endColliderFrame, () => { effectController.OpenClosedCollider(false); } },
            });
        });
    }


    /// <summary>
    /// 关键帧播放技能攻击声音
    /// </summary>
    public void CreateSkillAttackSound()
    {
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, soundResourcesPrefabsPath + "SkillAttack", (audioSource) =>
        {
            if (!audioSource)
            {
                return;
            }

            audioSource.Play();
        }, true);
    }
    /// <summary>
    /// 关键帧创建技能攻击特效
    /// </summary>
    public void CreateSkillAttackEffect()
    {
        // The skill effect is chosen by facing like the melee one and is placed at the lion's x
        // and y when created.
        string effectName = loadResourcesPrefabsPath + "Effect_SkillAttack" + (BodyDirection.right.x > 0 ? "_Right" : "_Left");

        //创建特效
        ToolExpand.CreateEffect(effectName, this, (Vector2)transform.position, Quaternion.identity, (effectController) =>
        {
            AddBeHurtHideEffect(effectController);

            // The skill's collider is active from frame 15 to frame 30 of the effect.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
            {
                { 15, () => { effectController.OpenClosedCollider(true); } },
                { 30, () => { effectController.OpenClosedCollider(false); } },
            });

            // After a hit, a living player receives the 冰冻 status with arguments 6 and 0; dead
            // players are skipped.
            effectController.SetHurtEndCallBack((playerController) =>
            {
                if (playerController.IsDeath)
                {
                    return;
                }

                playerController.AddCharacterEffectStatus(CharacterEffectStatusEnum.冰冻, 6, 0);
            });
        });
    }
}
