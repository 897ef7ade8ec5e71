/*
 * Sets up a cliff-map spear enemy and spawns the effects for its four numbered attack steps.
 * InitCharacterController rolls movement and stats, or restores them from a save, before calling
 * the base initialiser. PlayAttackAnimation always plays the same attack state, and
 * CreateAttackEffect is public with an integer argument that selects one step. Each step maps to a
 * prefab, a sound, a collider frame window, a knockback force and a camera shake, which are wired
 * into a pooled effect.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Enemy_CliffSpearmanController : EnemyController
{
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        ResourcePrefabPath = "Prefabs/RandomMap/Cliff/EnemyPrefabs/Cliff_Spearman";
        loadResourcesPrefabsPath = "Prefabs/Enemy/Cliff/Spearman/";
        soundResourcesPrefabsPath = "Enemy/Cliff/Spearman/";

        // The spearman walks at a rolled 2.5 to 3.5, but moves at about 15 while fighting.
        Speed = 3f + Random.Range(-0.5f, 0.5f);
        FightingMoveSpeed = 15f + Random.Range(-0.5f, 0.5f);
        AttackIntervalTime = Random.Range(0.25f, 1f);
        WaitMoveTime = Random.Range(0.5f, 1f);
        AllowMovingTime = Random.Range(5f, 10f);
        beHurtToDizzyThreshold = 0.9f;
        // The attack hand is fixed to the enum value shown instead of being left to the base
        // class.
        fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.左手;

        AtMapIndex = 2;

        // A save restores the saved stat block and toughness; otherwise stats are rolled as below.
        if (characterSaveFileData != null)
        {
            CharacterData = characterSaveFileData.CharacterData;
            RestoreToughness();
        }
        else
        {
            // For example, with a random HP factor of 0.25, MaxHP is 80 + 1 * 80 * 0.25 = 100.
            float MaxhHP = 80f;

            CharacterData = new CharacterDataClass()
            {
                MaxHP = MaxhHP + (AtMapIndex - 1) * MaxhHP * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 10f,
                AdditionalAttackPowerPercentage = Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                MaxToughness = 50f,
                RestoreToughnessTime = 20f,
                RestoreToughnessValue = 10f,
                BeHurtLevel = 2,
            };

            // For example, a percentage of 0.2 gives an attack power of 10 + 1 * 10 * 0.2 = 12.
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

    /// <summary>
    /// attackIndex must be 1 to 4. Any other value leaves effectPath empty, and the method returns
    /// without spawning anything.
    /// </summary>
    public void CreateAttackEffect(int attackIndex)
    {
        bool isTriggerStayHurt = false;
        int startColliderFrame = 0, endColliderFrame = 0;
        Vector3 attackForce = Vector3.zero;
        float cameraShakeTime = 0;
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;
        string effectPath = string.Empty, soundPreabsPath = string.Empty;
        // Steps 1 and 2 differ only in prefab and frame window. Step 3 hurts on trigger stay over
        // the long window of frames 5 to 21, with lighter force and shake. Step 4 has the
        // strongest force and shake and sets no sound.
        switch (attackIndex)
        {
            case 1:
                effectPath = "Effect_AttackA";
                soundPreabsPath = "AttackA";
                startColliderFrame = 3;
                endColliderFrame = 10;
                attackForce = new Vector3(15, 0);
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector2.one * 10;
                break;
            case 2:
                effectPath = "Effect_AttackB";
                soundPreabsPath = "AttackB";
                startColliderFrame = 4;
                endColliderFrame = 8;
                attackForce = new Vector3(15, 0);
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector2.one * 10;
                break;
            case 3:
                effectPath = "Effect_AttackC";
                soundPreabsPath = "AttackC";
                isTriggerStayHurt = true;
                startColliderFrame = 5;
                endColliderFrame = 21;
                attackForce = new Vector3(10, 0);
                cameraShakeTime = 0.1f;
                cameraShakeStrength = Vector2.one * 5;
                break;
            case 4:
                effectPath = "Effect_AttackD";
                startColliderFrame = 3;
                endColliderFrame = 13;
                attackForce = new Vector3(30, 0);
                cameraShakeTime = 0.2f;
                cameraShakeStrength = Vector2.one * 12.5f;
                break;
        }

        if (string.IsNullOrEmpty(effectPath))
        {
            return;
        }

        // For example, step 2 while facing right loads
        // "Prefabs/Enemy/Cliff/Spearman/Effect_AttackB_Right".
        effectPath = loadResourcesPrefabsPath + effectPath + (BodyDirection.right.x > 0 ? "_Right" : "_Left");
        ToolExpand.CreateEffect
        (
            effectPath, this, Vector3.negativeInfinity, Quaternion.identity,
            (effectController) =>
            {
                AddBeHurtHideEffect(effectController);

                effectController.transform.SetParent(transform);
                effectController.transform.position = (Vector2)transform.position;

                // Only step 3 turns this on, so its collider keeps dealing damage while a target
                // stays inside it.
                effectController.SetIsTriggerStayHurt(isTriggerStayHurt);

                // Equal frames would give the dictionary a duplicate key, so the window and sound
                // are set up only when the two frames differ.
                if (startColliderFrame != endColliderFrame)
                {
                    effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
                    {
                        { startColliderFrame, () => { effectController.OpenClosedCollider(true, true,attackForce,cameraShakeTime,cameraShakeStrength); } },
                        { endColliderFrame, () => { effectController.OpenClosedCollider(false, true); } },
                    });

                    // Step 4 leaves the sound path empty, so it plays without a sound.
                    if (!string.IsNullOrEmpty(soundPreabsPath))
                    {
                        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + soundPreabsPath, (item)=> { item.Play(); }, true);
                    }
                }
            }
        );
    }
}
