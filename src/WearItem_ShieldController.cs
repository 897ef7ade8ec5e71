/*
 * Gives the owner a temporary shield. A press locks the item and spawns a shield effect parented
 * to the player. It also grants damage immunity for EffectiveUsingTime and puts the item in its
 * effective-using state. The cooldown starts only when that state stops, or at once if the item is
 * uninstalled while still locked.
 */
using System.Collections.Generic;
using static ToolExpand;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 道具护盾控制器
/// </summary>
public class WearItem_ShieldController : PlayerWearItemController
{
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        PlayerWearItemData = playerWearItemData;
        UseWearItemCDTime = PlayerWearItemData.ItemCDTime;
        // Fixed length of 3, used for both the immunity status and the effective-using state so
        // they are given the same duration.
        EffectiveUsingTime = 3;
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        return this;
    }

    protected override void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController = null)
    {
        if (playerWearItemController == null)
            playerWearItemController = this;
        if (!(playerWearItemController is PlayerWearItemController))
            return;
        PlayerWearItemController wearItemController = playerWearItemController as PlayerWearItemController;
        if (!wearItemController.AllowUse)
            return;
        // Locks the item without starting the cooldown; the cooldown waits for the effective-using
        // state to stop.
        wearItemController.AllowUse = false;
        //获取攻击力和暴击率
        float attackPower = PlayerWearItemData.ItemHurtValue;
        float coefficientOfPower = 0;
        float critProbability = PlayerWearItemData.ItemCritProbability;
        if (ownerPlayerController)
        {
            coefficientOfPower += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
            critProbability += ownerPlayerController.TotalCritProbability;
        }
        attackPower += attackPower * coefficientOfPower;
        // The effect spawns at negative infinity and is moved onto the player in the callback,
        // after it is parented.
        CreateEffect(LoadResourcesPrefabsPath + "Shield/Effect_Shield", ownerPlayerController, Vector3.negativeInfinity, Quaternion.identity, effectController => {
            //创建道具
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, SoundResourcesPrefabsPath + "Shield/Shield", audioSource => {
                audioSource.Play();
            });
            ownerPlayerController.AddCharacterEffectStatus(CharacterEffectStatusEnum.免疫伤害, EffectiveUsingTime);
            effectController.transform.SetParent(ownerPlayerController.transform);
            // Casting to Vector2 drops z, so the shield sits at the player's x and y with z 0.
            effectController.transform.position = (Vector2)ownerPlayerController.transform.position;
            effectController.SetHurtValue(attackPower);
            effectController.SetIsCrit(RandomProbability(critProbability));
            effectController.SetIsNeedHitGoundWallEffect(false);
            effectController.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "Shield/Effect_Hit");
            // The shield's collider opens at event key 140 and closes at 160, so it deals damage
            // only in that window.
            effectController.SetEventActionDictionary(new Dictionary<int, UnityAction> {
                { 140, () => {
                    effectController.OpenClosedCollider(true);
                } },
                { 160, () => {
                    effectController.OpenClosedCollider(false);
                } },
            });
            // The effective-using state is entered last, after the effect is set up; the override
            // below starts the cooldown when this state stops.
            wearItemController.EnterEffectiveUsingState(EffectiveUsingTime);
        });
    }

    /// <summary>
    /// Starts the cooldown when the effective-using state stops, treating a null argument as this
    /// controller, as the use action does.
    /// </summary>
    public override void StopEffectiveUsingStateCallBack(IPlayerWearItemController playerWearItemController = null)
    {
        if (playerWearItemController == null)
            playerWearItemController = this;
        if (!(playerWearItemController is PlayerWearItemController))
            return;
        (playerWearItemController as PlayerWearItemController).EnterCDState((playerWearItemController as PlayerWearItemController).UseWearItemCDTime);
    }

    public override void UninstallPlayerWearItem(int wearItemIndex, IPlayerWearItemController playerWearItemController = null)
    {
        base.UninstallPlayerWearItem(wearItemIndex, playerWearItemController);
        if (playerWearItemController == null)
            playerWearItemController = this;
        if (!(playerWearItemController is PlayerWearItemController))
            return;
        PlayerWearItemController wearItemController = playerWearItemController as PlayerWearItemController;
        // If the shield is still locked at uninstall, its state is stopped and the cooldown starts
        // directly, so the item is not left mid-use.
        if (!wearItemController.AllowUse)
        {
            wearItemController.StopEffectiveUsingState();
            wearItemController.EnterCDState(wearItemController.UseWearItemCDTime);
        }
    }
}
