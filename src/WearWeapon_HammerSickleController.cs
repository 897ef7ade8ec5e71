/*
 * Drives a melee weapon with a four-step combo. GetAttackAnimation chooses the clip from the
 * animator's AttackIndex and wraps it back to 1 after the fourth. Animation events then call
 * CreateWearItemEffect and CreateWearItemSound with the same index. These pick the slash effect,
 * the collider frame windows and the sound for that step. The slash effect is parented to the
 * player. Its collider windows are scaled by attack speed and switched on through frame-keyed
 * event actions. Installing the weapon adds a 0.2 attack power bonus to the owner, and
 * uninstalling removes it.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using static ToolExpand;

/// <summary>
/// 玩家佩戴物控制器类
/// --镰刀锤
/// </summary>
public class WearWeapon_HammerSickleController : PlayerWeaponController
{
    /// <summary>
    /// 初始化玩家佩戴物
    /// </summary>
    /// <param name="playerWearItemData">玩家佩戴物属性</param>
    /// <returns></returns>
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        WeaponType = WeaponTypeEnum.近战;
        weaponPrefabPath = LoadResourcesPrefabsPath + "HammerSickle/HammerSickle_Hammer";

        WeaponAttackHandAttribute = WeaponAttackHandEnum.右手;

        AttackRangeX = 3;
        // Upper bound of the combo, used by GetAttackAnimation to wrap AttackIndex back to 1.
        maxAttackIndex = 4;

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
        // Writes the wrapped value back into the animator. Example: AttackIndex 5 becomes 1 and
        // plays AttackA.
        if (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex") > maxAttackIndex)
            ownerPlayerController.CharacterAnimator.SetInteger("AttackIndex", 1);

        switch (ownerPlayerController.CharacterAnimator.GetInteger("AttackIndex"))
        {
            case 1:
                attackAnimation = "Base Layer.WeaponAnimation.HammerSickle.AttackA";
                break;
            case 2:
                attackAnimation = "Base Layer.WeaponAnimation.HammerSickle.AttackB";
                break;
            case 3:
                attackAnimation = "Base Layer.WeaponAnimation.HammerSickle.AttackC";
                break;
            case 4:
                attackAnimation = "Base Layer.WeaponAnimation.HammerSickle.AttackD";
                break;
            // An index of 0 or less returns an empty string instead of a clip path.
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
        // The second window stays 0/0 unless attack 3 sets it, and equal values skip it further
        // down.
        int openColliderFrame = 0, closedColliderFrame = 0, secondOpenColliderFrame = 0, secondClosedColliderFrame = 0;
        float cameraShakeTime = 0f, attackBeAddForce = 0f;
        // Any index outside 1–4 leaves the path empty, and the method returns before these
        // defaults are used.
        Vector3 cameraShakeStrength = Vector3.negativeInfinity;

        switch (attackIndex)
        {
            case 1:
                // The prefab variant follows facing: a positive x on the body's right axis picks
                // "_Right", otherwise "_Left".
                effectPrefabPath = LoadResourcesPrefabsPath + "HammerSickle/Effect_AttackA" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                openColliderFrame = 0;
                closedColliderFrame = 6;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                break;
            case 2:
                effectPrefabPath = LoadResourcesPrefabsPath + "HammerSickle/Effect_AttackB" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                openColliderFrame = 0;
                closedColliderFrame = 8;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 5f;
                attackBeAddForce = 0f;
                break;
            case 3:
                effectPrefabPath = LoadResourcesPrefabsPath + "HammerSickle/Effect_AttackC" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                openColliderFrame = 0;
                closedColliderFrame = 6;
                // Attack 3 alone has two hit windows, frames 0–6 and 10–16.
                secondOpenColliderFrame = 10;
                secondClosedColliderFrame = 16;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 10f;
                attackBeAddForce = 0f;
                break;
            case 4:
                effectPrefabPath = LoadResourcesPrefabsPath + "HammerSickle/Effect_AttackD" + (ownerPlayerController.BodyDirection.right.x > 0f ? "_Right" : "_Left");
                openColliderFrame = 0;
                closedColliderFrame = 9;
                cameraShakeTime = 0.15f;
                cameraShakeStrength = Vector3.one * 10f;
                attackBeAddForce = 0f;
                break;
        }
        if (string.IsNullOrEmpty(effectPrefabPath)) return;

        // The same damage formula as the other weapons: base hurt plus base × the owner's total
        // strengthen percentage, which includes the 0.2 bonus added at install.
        float attackPower = PlayerWearItemData.ItemHurtValue, totalAttackPowerStrengthenPercentage = 0f;
        float critProbability = PlayerWearItemData.ItemCritProbability;
        if (ownerPlayerController)
        {
            totalAttackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }
        attackPower += (attackPower * totalAttackPowerStrengthenPercentage);

        // The character's multiplier is applied only when it is positive. Otherwise the weapon's
        // own multiplier is used alone.
        float weaponAttackSpeed = WeaponAttackSpeedMultiple;
        if (ownerPlayerController.CharacterData != null && ownerPlayerController.CharacterData.AttackSpeedMultiple > 0)
            weaponAttackSpeed *= ownerPlayerController.CharacterData.AttackSpeedMultiple;

        // Frames are divided by speed, so faster attacks close the window sooner. Example: speed
        // 1.5 turns closing frame 6 into 4 and frame 9 into 6.
        openColliderFrame = Mathf.RoundToInt(openColliderFrame / weaponAttackSpeed);
        openColliderFrame = openColliderFrame < 1 ? 0 : openColliderFrame;
        closedColliderFrame = Mathf.RoundToInt(closedColliderFrame / weaponAttackSpeed);
        // Example at speed 1.25: 10/1.25 = 8 and 16/1.25 = 12.8 → 13.
        secondOpenColliderFrame = Mathf.RoundToInt(secondOpenColliderFrame / weaponAttackSpeed);
        secondClosedColliderFrame = Mathf.RoundToInt(secondClosedColliderFrame / weaponAttackSpeed);

        ToolExpand.CreateEffect(effectPrefabPath,
            ownerPlayerController, Vector3.negativeInfinity, Quaternion.identity,
            (effectController) =>
            {
                currentWeaponEffect = effectController;
                // The effect is parented to the player, so it follows movement. Its world position
                // is set to the player's x/y with z set to 0.
                effectController.transform.SetParent(ownerPlayerController.transform);
                effectController.transform.position = (Vector2)ownerPlayerController.transform.position;
                effectController.transform.rotation = Quaternion.identity;
                effectController.transform.localScale = Vector3.one;
                // currentWeaponEffect is set so other members can reach this slash. The force and
                // hit settings are applied before any collider window opens.
                effectController.SetAttackBeAddForce(attackBeAddForce);
                effectController.SetAttackTransform(ownerPlayerController.BodyDirection);
                effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "HammerSickle/Effect_Hit");
                effectController.SetHurtValue(attackPower);
                effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
                effectController.SetHurtLevel(PlayerWearItemData.ItemHurtLevel);
                effectController.SetIsCrit(ToolExpand.RandomProbability(critProbability));
                effectController.SetHitDizzyTime(defaultHitDizzyTime);

                // Opening passes the weapon's attack force and the camera shake. Closing disables
                // the collider and calls CancelWeaponAttackForce.
                effectController.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>()
                {
                    {openColliderFrame,()=>{ effectController.OpenClosedCollider(true, true, new Vector3(weaponAttackForceX, weaponAttackForceY), cameraShakeTime, cameraShakeStrength); } },
                    {closedColliderFrame,()=>
                    {
                        effectController.OpenClosedCollider(false, true);
                        CancelWeaponAttackForce();
                    } }
                });
                // The second window of AttackC is frames 10–16 and is scaled by attack speed,
                // like the first window.
                if (secondOpenColliderFrame != secondClosedColliderFrame)
                {
                    effectController.AddEventAction(secondOpenColliderFrame, () =>
                    {
                        effectController.OpenClosedCollider(true, true, new Vector3(weaponAttackForceX, weaponAttackForceY), cameraShakeTime, cameraShakeStrength);
                    });
                    effectController.AddEventAction(secondClosedColliderFrame, () =>
                    {
                        effectController.OpenClosedCollider(false, true);
                        CancelWeaponAttackForce();
                    });
                }
            }, false, true);
    }

    /// <summary>
    /// 安装玩家佩戴物
    /// </summary>
    /// <param name="ownerController">安装玩家佩戴物的控制器对象</param>
    /// <param name="isShow">是否显示玩家佩戴物</param>
    /// <param name="CDTime">玩家佩戴物冷却时间，默认值为0秒</param>
    /// <param name="effectiveUsingTime">玩家佩戴物有效使用时长，为0秒则使用全局配置， 默认值为0秒</param>
    /// <param name="iconPanel">玩家佩戴物图标展示的面板</param>
    /// <returns></returns>
    public override void InstallPlayerWearItem(PlayerController ownerController, bool isShow, float CDTime = 0f, float effectiveUsingTime = 0f, Transform iconPanel = null)
    {
        // The bonus is checked only after the base install has run, and is added only when an
        // owner is set.
        base.InstallPlayerWearItem(ownerController, isShow, CDTime, effectiveUsingTime, iconPanel);

        if (ownerPlayerController)
        {
            ownerPlayerController.AdditionalAttackPowerStrengthenPercentage += 0.2f;
        }
    }

    /// <summary>
    /// 卸下玩家佩戴物
    /// </summary>
    /// <param name="wearItemIndex">玩家佩戴物索引</param>
    /// <param name="playerWearItemController">玩家佩戴物控制器</param>
    public override void UninstallPlayerWearItem(int wearItemIndex, IPlayerWearItemController playerWearItemController = null)
    {
        base.UninstallPlayerWearItem(wearItemIndex, playerWearItemController);

        if (ownerPlayerController)
        {
            // Takes back exactly the 0.2 added at install. An install and uninstall on the same
            // owner must pair up for the owner's total to return to its old value.
            ownerPlayerController.AdditionalAttackPowerStrengthenPercentage -= 0.2f;
        }
    }

    /// <summary>
    /// 创建玩家佩戴物声音
    /// --由动画事件进行触发
    /// </summary>
    /// <param name="attackIndex">攻击索引</param>
    /// <param name="soundIndex">声音索引</param>
    /// <param name="playerWearItemController">玩家佩戴物控制器</param>
    public override void CreateWearItemSound(int attackIndex, int soundIndex, IPlayerWearItemController playerWearItemController = null)
    {
        if (!ownerPlayerController) return;
        string soundPath = string.Empty;
        // A second value passed to CreateWeaponAttackSound for each attack (8, 15, 8, 18). An
        // unknown index leaves -1 and an empty path.
        int soundTime = -1;
        switch (attackIndex)
        {
            case 1:
                soundPath = SoundResourcesPrefabsPath + "HammerSickle/AttackA";
                soundTime = 8;
                break;
            case 2:
                soundPath = SoundResourcesPrefabsPath + "HammerSickle/AttackB";
                soundTime = 15;
                break;
            case 3:
                soundPath = SoundResourcesPrefabsPath + "HammerSickle/AttackC";
                soundTime = 8;
                break;
            case 4:
                soundPath = SoundResourcesPrefabsPath + "HammerSickle/AttackD";
                soundTime = 18;
                break;
        }
        // No sound is created for an index outside 1–4.
        if (!string.IsNullOrEmpty(soundPath)) CreateWeaponAttackSound(soundPath, soundTime);
    }
}
