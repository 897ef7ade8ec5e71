/*
 * Configures a melee goblin whose shield blocks hits from the front and who turns around slowly.
 * In combat or hurt states, FaceToTarget delays turning toward a target behind it by a one-second
 * countdown, and MoveToBodyDirection stays idle during that delay. BeHurt ignores hits coming at
 * its front while it is in fighting stance and not attacking, hurt or dizzy, and spawns a
 * bounce-off effect instead. CreateAttackEffect spawns a spear effect attached to the body, whose
 * hit window is opened and closed by numbered events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering.Universal;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.EventSystems;
using System.Security.Cryptography;

/// <summary>
/// 森林哥布林盾兵
/// </summary>
public class Enemy_ForestGoblinShieldSoldierController : EnemyController
{
    private Transform weapon_Spear;

    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        ResourcePrefabPath = "Prefabs/RandomMap/Forest/EnemyPrefabs/Forest_GoblinShieldSoldier";
        loadResourcesPrefabsPath = "Prefabs/Enemy/Forest/GoblinShieldSoldier/";
        soundResourcesPrefabsPath = "Enemy/Forest/GoblinShieldSoldier/";

        // Walking speed is 2.5 to 3.5, while fighting speed is 4.5 to 5.5.
        Speed = 3.0f + UnityEngine.Random.Range(-0.5f, 0.5f);
        FightingMoveSpeed = 5.0f + UnityEngine.Random.Range(-0.5f, 0.5f);
        AttackIntervalTime = UnityEngine.Random.Range(0.25f, 1f);
        WaitMoveTime = UnityEngine.Random.Range(0.5f, 1f);
        AllowMovingTime = UnityEngine.Random.Range(5.0f, 10f);

        beHurtToDizzyThreshold = 0.9f;
        fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.右手;

        weapon_Spear = transform.FindTransformByName("Forest_GoblinShieldSoldier_Spear");

        // As with a new archer, AtMapIndex 1 zeroes the scaling terms, giving 60 MaxHP and 10
        // AttackPower.
        AtMapIndex = 1;
        if (characterSaveFileData != null)
        {
            CharacterData = characterSaveFileData.CharacterData;

            RestoreToughness();
        }
        else
        {
            float HP = 60;

            CharacterData = new CharacterDataClass
            {
                MaxHP = HP + (AtMapIndex - 1) * HP * UnityEngine.Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 10,
                AdditionalAttackPowerPercentage = UnityEngine.Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                MaxToughness = 10,
                RestoreToughnessTime = 20,
                RestoreToughnessValue = 10,
                BeHurtLevel = 1
            };
            CharacterData.AttackPower = CharacterData.AttackPower + (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;

            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }

        base.InitCharacterController(characterSaveFileData);
    }
    /// <summary>
    /// False while a delayed turnaround is pending; it blocks both new turn requests and movement.
    /// </summary>
    private bool isAllowFaceToTarget = true;
    private float allowFaceToTargetCDTime = 1f;
    public override void FaceToTarget(Vector3 toTargetVector, bool isChange, bool needDOTween = true)
    {
        if (!AllowAction) { return; }
        // The delay applies only in combat or hurt states, when the target lies behind the facing
        // (negative dot).
        if (CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.战斗, CharacterAnimationStatusEnum.受伤) && Vector3.Dot(BodyDirection.right, toTargetVector) < 0)
        {
            // When dizzy or frozen, the request is dropped without starting a delay, so turning
            // stays possible later.
            if (isAllowFaceToTarget && !IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩, CharacterEffectStatusEnum.冰冻))
            {
                isAllowFaceToTarget = false;
                // After the delay it turns only if still in combat or hurt, using the vector
                // captured at request time. The last delegate is false while attacking, dead,
                // hurt, dizzy or frozen.
                this.StartCountdownTiming(this, "AllowFaceToTargetCDTime", allowFaceToTargetCDTime, 0, () =>
                {
                    isAllowFaceToTarget = true;
                    if (CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.战斗, CharacterAnimationStatusEnum.受伤))
                    {
                        base.FaceToTarget(toTargetVector, isChange, needDOTween);
                    }
                }, null, () =>
                {
                    return !isAttacking && !CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.死亡, CharacterAnimationStatusEnum.受伤) && !IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩, CharacterEffectStatusEnum.冰冻);
                });
            }
        }
        else
        {
            // Targets in front, and all other states, turn at once with no delay.
            base.FaceToTarget(toTargetVector, isChange, needDOTween);
        }
    }
    protected override void MoveToBodyDirection()
    {
        // Holds position until the delayed turnaround finishes.
        if (!isAllowFaceToTarget) { return; }
        base.MoveToBodyDirection();
    }

    public override void BeHurt(CharacterHurtData characterHurtData)
    {
        // The shield blocks when FightingStatus is at least 1, it is not attacking, hurt or dizzy,
        // and the attack direction opposes the facing. Facing right against an attack moving left
        // gives a dot of -1, so that hit is blocked.
        if (!(CharacterAnimator.GetFloat("FightingStatus") >= 1 && !isAttacking && !CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.受伤) && !IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩) && Vector3.Dot(BodyDirection.right, characterHurtData.BeAttackDirection) < 0))
        {
            base.BeHurt(characterHurtData);
        }
        else
        {
            // The bounce-off effect variant matches the facing side.
            ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_ShieldBounceOff" + (BodyDirection.right.x > 0 ? "_Right" : "_Left"), this, transform.position, Quaternion.identity);
        }
    }

    protected override void PlayAttackAnimation()
    {
        // The shield soldier has one attack animation, whatever the distance.
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack", 0.25f, 0, 0);
    }

    /// <summary>
    /// 创建攻击效果
    /// </summary>
    public void CreateAttackEffect()
    {
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + (BodyDirection.right.x > 0 ? "Effect_Attack_Right" : "Effect_Attack_Left"), this, transform.position, Quaternion.identity, (effectController) =>
        {
            AddBeHurtHideEffect(effectController);
            // Parented to the soldier with z flattened, so the thrust follows the body.
            effectController.transform.SetParent(transform);
            effectController.transform.position = (Vector2)transform.position;

            effectController.SetAttackTransform(transform);

            // The collider opens at event 1 and closes at event 10, which gives the thrust its hit
            // window.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>
            {
                {1,()=>
                {
                    effectController.OpenClosedCollider(true, true, new Vector3(15, 0), 0.15f, Vector2.one * 10, true);
                }},
                {10,()=>
                {
                    effectController.OpenClosedCollider(false, true, default, 0, default, true);
                }}
            });

            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, soundResourcesPrefabsPath + "Attack", (audioSource) =>
            {
                if (!audioSource) { return; }
                audioSource.Play();
            }, true);
        }, false, true);
    }
}
