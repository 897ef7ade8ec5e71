/*
 * Drives a three-step melee sword combo. GetAttackAnimation wraps the animator's AttackIndex to
 * pick a clip. CreateWearItemEffect, triggered by animation events with the same index, spawns a
 * slash effect facing the player's way. The slash is parented to the player, carries precomputed
 * damage, and opens its hit collider for a single window scaled by attack speed.
 */
using System.Collections.Generic;
using UnityEngine;
using static ToolExpand;

/// <summary>
/// 玩家佩戴物控制器类
/// --英雄直线剑
/// </summary>
public class WearWeapon_HeroStraightSwordController : PlayerWeaponController
{
    /// <summary>
    /// 初始化玩家佩戴物
    /// </summary>
    /// <param name="playerWearItemData">玩家佩戴物属性</param>
    /// <returns></returns>
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.近战;
        weaponPrefabPath = LoadResourcesPrefabsPath + "HeroStraightSword/HeroStraightSword";
        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;

        AttackRangeX = 3;
        // AttackIndex above 3 wraps to 1 in GetAttackAnimation.
        maxAttackIndex = 3;

        PlayerWearItemData = playerWearItemData;

        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;

        return this;
    }

    /// <summary>
    /// 获取攻击动画
    /// </summary>
    /// <returns></returns>
    protected override string GetAttackAnimation()
    {
        string attackAnimation = string.Empty;
        // Example: AttackIndex 4 is reset to 1 in the animator and AttackA plays. An index of 0 or
        // less gives an empty string.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex)
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);

        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
        {
            case 1:
                attackAnimation = "Base Layer.WeaponAnimation.HeroStraightSword.AttackA";
                break;
            case 2:
                attackAnimation = "Base Layer.WeaponAnimation.HeroStraightSword.AttackB";
                break;
            case 3:
                attackAnimation = "Base Layer.WeaponAnimation.HeroStraightSword.AttackC";
                break;
            default:
                attackAnimation = string.Empty;
                break;
        }
        return attackAnimation;
    }

    /// <summary>
    /// 创建玩家佩戴物特效
    /// --由动画事件进行触发
    /// </summary>
    /// <param name="attackIndex">攻击索引</param>
    /// <param name="effectIndex">特效索引</param>
    /// <param name="playerWearItemController">玩家佩戴物控制器</param>
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, IPlayerWearItemController playerWearItemController = null)
    {
        string effectPrefabPath = string.Empty;
        int openColliderFrame = 0, closedColliderFrame = 0;
        float cameraShakeTime = 0f, attackBeAddForce = 0f;
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;

        switch (attackIndex)
        {
            case 1:
                effectPrefabPath = LoadResourcesPrefabsPath + "HeroStraightSword/Effect_AttackA" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                // Each attack opens its collider at frame 0 and closes it at 5, 4 or 4. Only the
                // shake strength differs, 10 for the final hit.
                openColliderFrame = 0;
                closedColliderFrame = 5;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                break;
            case 2:
                effectPrefabPath = LoadResourcesPrefabsPath + "HeroStraightSword/Effect_AttackB" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                openColliderFrame = 0;
                closedColliderFrame = 4;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                break;
            case 3:
                effectPrefabPath = LoadResourcesPrefabsPath + "HeroStraightSword/Effect_AttackC" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                openColliderFrame = 0;
                closedColliderFrame = 4;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 10f;
                attackBeAddForce = 0f;
                break;
            default:
                break;
        }
        if (string.IsNullOrEmpty(effectPrefabPath)) return;

        // Example: ItemHurtValue 20 with a 0.5 owner strengthen gives 20 + 20 × 0.5 = 30.
        float attackPower = PlayerWearItemData.ItemHurtValue, totalAttackPowerStrengthenPercentage = 0f;
        float critProbability = PlayerWearItemData.ItemCritProbability;
        if (ownerPlayerController)
        {
            totalAttackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }
        attackPower += (attackPower * totalAttackPowerStrengthenPercentage);

        // The character's attack speed multiplier applies only when it is positive.
        float weaponAttackSpeed = WeaponAttackSpeedMultiple;
        if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0)
            weaponAttackSpeed *= ownerPlayerController.CharacterData.AttackSpeedMultiple;
        
        // Example at speed 2: closing frame 5 becomes round(2.5); frame 4 becomes 2.
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / weaponAttackSpeed);
        openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / weaponAttackSpeed);

        ToolExpand.CreateEffect(effectPrefabPath,
            ownerPlayerController, Vector3.negativeInfinity, Quaternion.identity,
            (effectController) =>
            {
                currentWeaponEffect = effectController;
                effectController.transform.SetParent(ownerPlayerController.transform);
                // Unlike the hammer, the slash sits exactly at the player's local origin, z
                // included.
                effectController.transform.localPosition = Vector3.zero;
                effectController.transform.rotation = Quaternion.identity;
                effectController.transform.localScale = Vector3.one;
                effectController.SetAttackBeAddForce(attackBeAddForce);
                effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
                effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "HeroStraightSword/Effect_Hit");
                effectController.SetHurtValue(attackPower);
                effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
                effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
                effectController.SetIsCrit(ToolExpand.RandomProbability(critProbability));
                // Hit dizzy time is a fixed 5 here rather than defaultHitDizzyTime.
                effectController.SetHitDizzyTime(5f);

                // Opening the collider applies the weapon force and camera shake. Closing disables
                // it and cancels the force.
                effectController.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>()
                {
                    {openColliderFrame,()=>{ effectController.OpenClosedCollider(true, true, new Vector3(weaponAttackForceX, weaponAttackForceY), cameraShakeTime, cameraShakeStrength); } },
                    {closedColliderFrame,()=>
                    {
                        effectController.OpenClosedCollider(false, true);
                        CancelWeaponAttackForce();
                    } }
                });
            }, false, true);
    }
}
