/*
 * Sets up a non-close-combat castle enemy on map index 3 that has two attacks.
 * InitCharacterController either reuses saved character data or rolls fresh map-scaled stats, then
 * hands off to the base controller. PlayAttackAnimation picks one of two animator states at
 * random. The public CreateAttackEffect and CreateSkillAttackEffect then spawn the matching effect
 * prefab, attach its sound, and open and close its damage collider at numbered effect events.
 * ChangeWeaponHand rebuilds the animator after the base swap while keeping the pose it was in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Enemy_CastleChainHammerController : EnemyController
{
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        // The last two paths are prefixes: the effect and sound methods below append asset names
        // to them.
        ResourcePrefabPath = "Prefabs/RandomMap/Castle/EnemyPrefabs/Castle_ChainHammer";
        loadResourcesPrefabsPath = "Prefabs/Enemy/Castle/ChainHammer/";
        soundResourcesPrefabsPath = "Enemy/Castle/ChainHammer/";

        // Each spawn gets random jitter, so Speed falls between about 4.5 and 5.5.
        // FightingMoveSpeed copies it, so the enemy moves at the same pace in and out of combat.
        Speed = 5f + UnityEngine.Random.Range(-0.5f, 0.5f);
        FightingMoveSpeed = Speed;
        AttackIntervalTime = UnityEngine.Random.Range(0f, 0.75f);
        WaitMoveTime = UnityEngine.Random.Range(0.5f, 1f);
        AllowMovingTime = UnityEngine.Random.Range(5f, 10f);
        isCloseCombatEnemy = false;
        fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.左手;

        // AtMapIndex must be set before the stat roll below, which scales by AtMapIndex - 1 = 2.
        AtMapIndex = 3;
        // A save restores the stored stats unchanged and only calls RestoreToughness; nothing is
        // rerolled.
        if (characterSaveFileData != null)
        {
            CharacterData = characterSaveFileData.CharacterData;
            RestoreToughness();
        }
        else
        {
            // MaxHP = 80 + 2 × 80 × r, with r drawn between randomAdditionalHPMin and
            // randomAdditionalHPMax; for r = 0.5 that is 80 + 80 = 160.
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
            // Attack is scaled after the object is built because it needs the rolled percentage:
            // with 0.25 it becomes 15 + 2 × 15 × 0.25 = 22.5. HP and Toughness then start full.
            CharacterData.AttackPower += (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;
            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }

        base.InitCharacterController(characterSaveFileData);
    }

    protected override void ChangeWeaponHand()
    {
        base.ChangeWeaponHand();

        // Rebind resets the animator's parameters and state, so FightingStatus, the current state
        // hash and its normalized time are read first. Afterwards Direction is rebuilt from the
        // body's facing (RoundToInt of right.x), FightingStatus is restored, and the state resumes
        // where it was.
        float fightingStatus = CharacterAnimator.GetFloat("FightingStatus");
        int currentStateHash = CharacterAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;
        float normalizedTime = CharacterAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        CharacterAnimator.Rebind();
        CharacterAnimator.SetFloat("Direction", Mathf.RoundToInt(BodyDirection.right.x));
        CharacterAnimator.SetFloat("FightingStatus", fightingStatus);
        CharacterAnimator.Play(currentStateHash, 0, normalizedTime);
    }

    protected override void PlayAttackAnimation()
    {
        // Even odds between the skill attack and the plain attack, each with a 0.25 s fixed-time
        // cross-fade on layer 0.
        if (ToolExpand.RandomProbability(50f))
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.SkillAttack", 0.25f, 0);
        }
        else
        {
            CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 0.25f, 0);
        }
    }

    public void CreateAttackEffect()
    {
        // The spawn position argument is overridden in the callback: the effect is parented to
        // this character and placed at its position, with z set to 0 by the Vector2 cast.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_Attack", this, Vector3.negativeInfinity, BodyDirection.rotation, (effectController) =>
        {
            // The sound is attached to the effect object and only played if an AudioSource comes
            // back.
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "Attack", (audioSource) =>
            {
                if (!audioSource)
                {
                    return;
                }

                audioSource.Play();
            });
            AddBeHurtHideEffect(effectController);

            effectController.transform.SetParent(transform);
            effectController.transform.position = (Vector2)transform.position;
            // The damage collider is open from effect event 3 to event 8, pushing with force (10,
            // 0) and shaking the camera for 0.15 s at strength 10.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                 { 3, () => {
                     effectController.OpenClosedCollider(true, true, new Vector2(10f, 0f), 0.15f, Vector2.one * 10f);
                 } },
                 { 8, () => {
                     effectController.OpenClosedCollider(false, true);
                 } },
            });
        });
    }

    public void CreateSkillAttackEffect()
    {
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_SkillAttack", this, Vector3.negativeInfinity, BodyDirection.rotation, (effectController) =>
        {
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "SkillAttack", (audioSource) =>
            {
                if (!audioSource)
                {
                    return;
                }

                audioSource.Play();
            });
            AddBeHurtHideEffect(effectController);

            effectController.transform.SetParent(transform);
            effectController.transform.position = (Vector2)transform.position;
            // Two hit windows, 7 to 21 and 22 to 35. Closing at 21 and reopening at 22 splits the
            // swing in two, each window with the same force and shake as the plain attack.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                 { 7, () => {
                     effectController.OpenClosedCollider(true, true, new Vector2(10f, 0f), 0.15f, Vector2.one * 10f);
                 } },
                 { 21, () => {
                      effectController.OpenClosedCollider(false, true);
                 } },
                 { 22, () => {
                    effectController.OpenClosedCollider(true, true, new Vector2(10f, 0f), 0.15f, Vector2.one * 10f);
                 } },
                 { 35, () => {
                     effectController.OpenClosedCollider(false, true);
                 } },
            });
        });
    }
}
