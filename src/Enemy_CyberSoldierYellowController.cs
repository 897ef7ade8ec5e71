/*
 * Sets up a yellow cyber soldier that attacks from a fire point. Init randomises its movement
 * timings, marks it as not close-combat and right-handed, and finds its FirePoint child. It then
 * either restores saved stats or rolls new ones scaled by map index before base init runs. The
 * attack animation only crossfades into a ready state, and the animation-event methods make the
 * sound and spawn a hit effect whose collider opens and closes at set keys. The effect's stop
 * callback ends the attack unless the soldier is hurt or dizzy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 赛博士兵 - 黄色 控制器
/// </summary>
public class Enemy_CyberSoldierYellowController : EnemyController
{
    #region 字段

    /// <summary>
    /// Found by name at init; when it is missing, CreateAttackEffect ends the attack without
    /// spawning anything.
    /// </summary>
    private Transform firePoint;
    #endregion
    #region 方法

    /// <summary>
    /// 初始化角色控制器
    /// </summary>
    /// <param name="characterSaveFileData"></param>
    public override void InitCharacterController(CharacterSaveFileDataClass characterSaveFileData = null)
    {
        ResourcePrefabPath = "Prefabs/RandomMap/Cyber/EnemyPrefabs/Cyber_SoldierYellow";
        loadResourcesPrefabsPath = "Prefabs/Enemy/Cyber/SoldierYellow/";
        soundResourcesPrefabsPath = "Enemy/Cyber/SoldierYellow/";

        // Base speed 4 with ±0.5 jitter, so 3.5 to 4.5, and the same value is used while fighting.
        Speed = 4f + Random.Range(-0.5f, 0.5f);
        FightingMoveSpeed = Speed;
        AttackIntervalTime = Random.Range(0f, 0.5f);
        WaitMoveTime = Random.Range(0.5f, 1f);
        AllowMovingTime = Random.Range(5f, 10f);
        beHurtToDizzyThreshold = 0.6f;

        isCloseCombatEnemy = false;
        fixedWeaponAttackHandAttribute = WeaponAttackHandEnum.右手;

        firePoint = ToolExpand.FindTransformByName(transform, "FirePoint");
        // Set before the stat rolls, because both HP and attack power scale by AtMapIndex - 1.
        AtMapIndex = 6;
        // Saved data is reused as is, and only toughness is restored.
        if (characterSaveFileData != null)
        {
            CharacterData = characterSaveFileData.CharacterData;
            RestoreToughness();
        }
        else
        {
            // MaxHP = 80 + 5 × 80 × r; for example, r = 0.1 gives 80 + 40 = 120.
            float hpValue = 80f;
            CharacterData = new CharacterDataClass()
            {
                MaxHP = hpValue + (AtMapIndex - 1) * hpValue * Random.Range(randomAdditionalHPMin, randomAdditionalHPMax),
                AttackPower = 20f,
                AdditionalAttackPowerPercentage = Random.Range(randomAdditionalAttackPowerMin, randomAdditionalAttackPowerMax),
                MaxToughness = 10f,
                RestoreToughnessTime = 20f,
                RestoreToughnessValue = 10f,
                BeHurtLevel = 1f,
            };
            // Attack power scales the same way: with percentage 0.2, 20 + 5 × 20 × 0.2 = 40.
            CharacterData.AttackPower += (AtMapIndex - 1) * CharacterData.AttackPower * CharacterData.AdditionalAttackPowerPercentage;
            CharacterData.HP = CharacterData.MaxHP;
            CharacterData.Toughness = CharacterData.MaxToughness;
        }
        // Base init runs last so the paths, timings and CharacterData set above are already in
        // place.
        base.InitCharacterController(characterSaveFileData);
    }

    /// <summary>
    /// 播放攻击动画
    /// </summary>
    protected override void PlayAttackAnimation()
    {
        // Crossfades over a fixed 0.25 seconds on layer 0 into the attack-ready state.
        CharacterAnimator.CrossFadeInFixedTime("Base Layer.Attack.AttackReady", 0.25f, 0);
    }

    /// <summary>
    /// 重置为待机动画状态
    /// </summary>
    /// <param name="immediately">立即进行状态重置</param>
    protected override void ResetToIdle(bool immediately = false)
    {
        float idleIndex = 0;
        // Only after walking is there a 50% chance of idle variant 1; any other previous status
        // uses variant 0.
        if (lastAnimationStatus == CharacterAnimationStatusEnum.行走) { idleIndex = ToolExpand.RandomProbability(50) ? 1 : 0; }
        CharacterAnimator.SetFloat("IdleIndex", idleIndex);
        base.ResetToIdle(immediately);
    }

    /// <summary>
    /// 当角色更换武器手时
    /// </summary>
    protected override void ChangeWeaponHand()
    {
        base.ChangeWeaponHand();
        // Rebind resets the animator, so the fighting status, current state hash and normalized
        // time are read first and reapplied after it.
        float fightingStatus = CharacterAnimator.GetFloat("FightingStatus");
        int hash = CharacterAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;
        float normalizedTime = CharacterAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        CharacterAnimator.Rebind();
        // Direction comes from the body's facing, rounded; right.x of -1 gives -1.
        CharacterAnimator.SetFloat("Direction", Mathf.RoundToInt(BodyDirection.right.x));
        CharacterAnimator.SetFloat("FightingStatus", fightingStatus);
        CharacterAnimator.Play(hash, 0, normalizedTime);
    }
    #endregion
    #region 动画事件方法

    /// <summary>
    /// 创建攻击触发声音
    /// </summary>
    public void CreateAttackSound()
    {
        BaseSingleManage<SoundManage>.Instance.CreateSound(
            SoundTypeEnum.特效音效,
            gameObject,
            soundResourcesPrefabsPath + "Attack",
            (audioSource) =>
            {
                if (audioSource)
                {
                    audioSource.Play();
                }
            });
    }

    /// <summary>
    /// 创建攻击效果
    /// </summary>
    public void CreateAttackEffect()
    {
        // Without a fire point the attack is closed off at once, so the soldier does not stay
        // stuck in it.
        if (!firePoint)
        {
            AttackEnd();
            return;
        }

        // Spawns at the fire point's 2D position, rotated to match the body.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Effect_Attack", this, (Vector2)firePoint.position, BodyDirection.rotation, (effectController) =>
        {
            AddBeHurtHideEffect(effectController);
            effectController.SetIsTriggerStayHurt(true);
            // Key 60 opens the hit collider with a (5, 0) vector and key 110 closes it.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction>()
            {
                {60, () =>
                    {
                        effectController.OpenClosedCollider(true, true, new Vector3(5, 0));
                    }
                },
                {110, () =>
                    {
                        effectController.OpenClosedCollider(false);
                    }
                },
            });
            effectController.SetStopCallBack(() =>
            {
                // While hurt or dizzy, the stop callback leaves the attack state untouched instead
                // of calling AttackEnd.
                if (ToolExpand.IsInEnumParams(CurrentAnimationStatus, CharacterAnimationStatusEnum.受伤))
                {
                    return;
                }
                if (IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.晕眩))
                {
                    return;
                }

                AttackEnd();
            });
        });
    }
    #endregion
}
