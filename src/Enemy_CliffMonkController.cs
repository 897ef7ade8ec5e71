/*
 * A ranged monk enemy that picks between a melee swing and a returning skill ball. Init randomises
 * its movement timings and, without save data, scales HP and attack by map index 2 and random
 * percentages. PlayAttackAnimation chooses the attack. CreateAttackEffect then reads the
 * animator's AttackWayIndex to build the matching hitbox, and CreateSkillAttackEffect launches the
 * ball. The allowSkillAttack field links the skill attack to its ball: launching the skill clears
 * it, and only the ball coming back to this monk sets it again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using XInputDotNetPure;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine.Rendering;
using static ToolExpand;

/// <summary>
/// Enemy_CliffMonkController 敌人崖地僧人
/// </summary>
public class Enemy_CliffMonkController : EnemyController
{
    /// <summary>
    /// 允许技能攻击
    /// </summary>
    bool allowSkillAttack = true;

    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        ResourcePrefabPath = "Prefabs/RandomMap/Cliff/EnemyPrefabs/Cliff_Monk";

        loadResourcesPrefabsPath = "Prefabs/Enemy/Cliff/Monk/";
        soundResourcesPrefabsPath = "Enemy/Cliff/Monk/";

        // This gives a speed between 2 and 3, which is also used as the fighting move speed.
        Speed = 2.5f + Random.Range(-0.5f, 0.5f);
        FightingMoveSpeed = Speed;
        AttackIntervalTime = Random.Range(0.25f, 1f);
        WaitMoveTime = Random.Range(0.5f, 1f);
        AllowMovingTime = Random.Range(5f, 10f);
        // Writing 30f keeps this a float division (0.3) instead of the integer division 30 / 100 =
        // 0.
        beHurtToDizzyThreshold = 30f / 100;
        isCloseCombatEnemy = false;
        fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.右手;
        // With AtMapIndex 2, the (AtMapIndex - 1) factor in the scaling formulas below equals 1.
        AtMapIndex = 2;

        if (characterSaveFileData != null)
        {
            CharacterData = characterSaveFileData.CharacterData;

            // Toughness is restored only when loading from save data.
            RestoreToughness();
        }
        else
        {
            float maxHP = 80;

            CharacterData = new CharacterDataClass()
            {
                MaxHP = maxHP + (AtMapIndex - 1) * maxHP * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 10,
                AdditionalAttackPowerPercentage = Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                MaxToughness = 50,
                RestoreToughnessTime = 20,
                RestoreToughnessValue = 10,
                BeHurtLevel = 1f
            };
            // This works because AdditionalAttackPowerPercentage is already set in the
            // initializer. A percentage of 0.3 makes attack 10 + 1 × 10 × 0.3 = 13.
            CharacterData.AttackPower = CharacterData.AttackPower + (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;
            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }

        base.InitCharacterController(characterSaveFileData);
    }

    protected override void PlayAttackAnimation()
    {
        // Only horizontal distance counts. Random.Range(1, 3) on ints excludes 3, giving 1 or 2,
        // which are exactly the two cases CreateAttackEffect handles.
        if (Mathf.Abs(transform.position.x - targetController.transform.position.x) <= CloseAttackDistance && ToolExpand.RandomProbability(50))
        {
            CharacterAnimator.SetFloat("AttackWayIndex", Random.Range(1, 3));
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 1 / 4f, 0, 0);
        }
        else if (allowSkillAttack)
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack", 1 / 4f, 0, 0);
            // The skill stays locked until its ball comes back to this monk.
            allowSkillAttack = false;
        }
        else
        {
            // With no usable attack, the cycle ends at once and the monk is marked ready to attack
            // again.
            AttackEnd();

            isReadyAttack = true;
        }
    }

    public void CreateAttackEffect()
    {
        int startColliderFrame = 0, endColliderFrame = 0;
        Vector3 attackForce = Vector3.zero;
        float cameraShakeTime = 0;
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;

        string effectPath = loadResourcesPrefabsPath;
        Quaternion createRotation = Quaternion.identity;

        switch (CharacterAnimator.GetFloat("AttackWayIndex"))
        {
            case 1:
                // Way A picks a left or right prefab by facing. Way B uses a single prefab rotated
                // to the body instead.
                effectPath += BodyDirection.right.x > 0 ? "Effect_AttackWayA_Right" : "Effect_AttackWayA_Left";
                startColliderFrame = 2;
                endColliderFrame = 8;
                attackForce = new Vector3(10, 0);
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector2.one * 8;
                break;

            case 2:
                effectPath += "Effect_AttackWayB";
                createRotation = BodyDirection.rotation;
                startColliderFrame = 3;
                endColliderFrame = 11;
                attackForce = new Vector3(10, 0);
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector2.one * 8;
                break;
        }

        // The effect is created with no spawn position, then parented and moved onto the monk's 2D
        // position below.
        ToolExpand.CreateEffect(effectPath, this, Vector3.negativeInfinity, createRotation, (EffectController effectController) =>
        {
            AddBeHurtHideEffect(effectController);

            effectController.transform.SetParent(transform);
            effectController.transform.position = (Vector2)transform.position;

            // The hitbox is open from frame 2 to 8 for way A, and from frame 3 to 11 for way B.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                { startColliderFrame, () =>effectController.OpenClosedCollider(true,true,attackForce,cameraShakeTime,cameraShakeStrength,true) },
                { endColliderFrame, () => effectController.OpenClosedCollider(false) }
            });

            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "Attack", (AudioSource audioSource) => { audioSource.Play(); }, true);
        });
    }

    public void CreateSkillAttackEffect()
    {
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_SkillAttackStart", this, transform.position, BodyDirection.rotation);

        string effectPath = loadResourcesPrefabsPath + "Effect_SkillAttackBall";
        // The ball starts at a hand bone: the left hand when facing right, the right hand
        // otherwise.
        Vector3 createPosition = (Vector2)CharacterAnimator.GetBoneTransform(BodyDirection.right.x > 0 ? HumanBodyBones.LeftHand : HumanBodyBones.RightHand).position;

        ToolExpand.CreateEffect(effectPath, this, createPosition, BodyDirection.rotation, (EffectController effectController) =>
        {
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "SkillAttack", (AudioSource audioSource) => { audioSource.Play(); }, true);

            // This per-ball flag is shared by the frame events and the trigger callback, so only
            // one of them turns the ball around.
            bool isSkillBallBack = false;

            effectController.SetAllowExistTime(-1);

            // The collider stays closed until the frame 0 event opens it and launches the ball.
            effectController.OpenClosedCollider(false);
            // Skill damage is 15 + (AtMapIndex − 1) × 15 × the extra attack percentage.
            effectController.SetHurtValue(15 + (AtMapIndex - 1) * 15 * CharacterData.AdditionalAttackPowerPercentage);

            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                {0,() =>
                {
                    isSkillBallBack = false;

                    effectController.OpenClosedCollider(true,true);
                    effectController.AddForce(20 * effectController.transform.right);
                } },
                {50,() =>
                {
                    // At frame 50 the ball turns back, unless a wall or ceiling already turned it.
                    // Rotating by 180 degrees makes its right axis point back along the path.
                    if (!isSkillBallBack)
                    {
                        isSkillBallBack = true;

                        effectController.rb.velocity = Vector3.zero;
                        effectController.transform.rotation *= Quaternion.AngleAxis(180f, Vector3.forward);
                        effectController.AddForce(20 * effectController.transform.right);
                    }
                } }
            });

            // Removing by key before adding keeps a reused pooled effect from stacking the same
            // callback.
            effectController.RemoveOnTriggerEnterCallBack("Enter_WallCeiling_BackThis_Enemy");
            effectController.AddOnTriggerEnterCallBack("Enter_WallCeiling_BackThis_Enemy", (Collider other) =>
            {
                if (!isSkillBallBack)
                {
                    if (other.transform.tag == "Wall" || other.transform.tag == "Ceiling")
                    {
                        isSkillBallBack = true;

                        effectController.rb.velocity = Vector3.zero;
                        effectController.transform.rotation *= Quaternion.AngleAxis(180f, Vector3.forward);
                        effectController.AddForce(20 * effectController.transform.right);
                    }
                }
                else if (other.transform.Equals(transform))
                {
                    allowSkillAttack = true;

                    effectController.PushPool();
                }

                // This runs in both directions of flight. Any other enemy the ball touches gets
                // the 减免伤害 status, unless it already has it.
                if (other.transform.tag == "Enemy")
                {
                    EnemyController enemyController = other.transform.GetComponent<EnemyController>();
                    if (!enemyController || enemyController.Equals(this)) return;

                    if (!enemyController.IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.减免伤害))
                        enemyController.AddCharacterEffectStatus(CharacterEffectStatusEnum.减免伤害, 3, 50, null);
                }
            });
        });
    }
}
