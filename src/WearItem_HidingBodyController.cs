/*
 * Makes the owner invisible for a fixed six seconds on a key press, then puts the item into
 * cooldown when the effect ends. EndUsing removes the invisibility status and stops the effective
 * state of any recorded controller still active, starting its cooldown. It runs when the effective
 * state ends, on hurt or death events for the owner, from UpdateBehavior while the owner may not
 * hide, and at uninstall. UpdateBehavior records each controller it sees so EndUsing can reach it;
 * install adds the event listeners and uninstall removes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 隨身物品-隱身
/// </summary>
public class WearItem_HidingBodyController : PlayerWearItemController
{
    /// <summary>
    /// 初始化玩家隨身物品的數據
    /// </summary>
    /// <param name="playerWearItemData"></param>
    public override ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        PlayerWearItemData = playerWearItemData; // 獲取隨身物品的數據

        UseWearItemCDTime = PlayerWearItemData.ItemCDTime; // 使用隨身物品的CD時間
        // The duration is fixed at 6 seconds rather than read from the item data.
        EffectiveUsingTime = 6; // 使用物品持續的時間

        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction; // 使用隨身物品獲取KeyDown

        return this;
    }

    /// <summary>
    /// Filled by UpdateBehavior with each controller it sees, without duplicates; EndUsing walks it
    /// to stop the ones still active.
    /// </summary>
    private List<PlayerWearItemController> usingPlayerWearItemList = new List<PlayerWearItemController>();

    /// <summary>
    /// 更新行為
    /// </summary>
    /// <param name="playerWearItemController"></param>
    public override void UpdateBehavior(ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        // Nothing is recorded or checked until the item has an owner.
        if(!ownerPlayerController) { return; }

        if (playerWearItemController == null)
        {
            playerWearItemController = this;
        }

        if (playerWearItemController is PlayerWearItemController)
        {
            var wearItemController = playerWearItemController as PlayerWearItemController;

            // 使用中的物品
            if (playerWearItemController != null && !usingPlayerWearItemList.Contains(wearItemController))
            {
                usingPlayerWearItemList.Add(wearItemController);
            }

            // 禁止使用角色效果
            if (ownerPlayerController.IsNotAllowHidingBody)
            {
                // This is checked on every update, so invisibility ends as soon as the owner is
                // barred from hiding.
                EndUsing(ownerPlayerController);
            }
        }
    }

    /// <summary>
    /// 使用隨身物品獲取KeyDown 行為
    /// </summary>
    /// <param name="playerWearItemController"></param>
    protected override void UseWearItemGetKeyDownAction(ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        if(playerWearItemController == null)
        {
            playerWearItemController= this;
        }

        if (playerWearItemController is PlayerWearItemController)
        {
            var wearItemController = playerWearItemController as PlayerWearItemController;

            if (!wearItemController.AllowUse)
            {
                return;
            }

            // 開始隱身
            ownerPlayerController.AddCharacterEffectStatus(CharacterEffectStatusEnum.隐身, EffectiveUsingTime); // 時間到後 結束隱身

            wearItemController.AllowUse = false;

            wearItemController.EnterEffectiveUsingState(EffectiveUsingTime); // 進入使用效果持續狀態

            BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, 
                ownerPlayerController.transform.position, SoundResourcesPrefabsPath + "HidingBody/HidingBody", ownerPlayerController, audioSource =>
            {
                audioSource.Play();
            });
        }
    }

    /// <summary>
    /// 結束效果使用狀態 回調
    /// </summary>
    /// <param name="playerWearItemController"></param>
    public override void StopEffectiveUsingStateCallBack(ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        if (playerWearItemController == null)
        {
            playerWearItemController = this;
        }

        if (playerWearItemController is PlayerWearItemController)
        {
            var wearItemController = playerWearItemController as PlayerWearItemController;

            // The controller's own owner is passed; EndUsing acts only when that is this
            // instance's owner.
            EndUsing(wearItemController.ownerPlayerController);
        }
    }

    /// <summary>
    /// 結束使用
    /// </summary>
    /// <param name="characterController"></param>
    private void EndUsing(CharacterController characterController)
    {
        // 結束這個人的 隱身
        if (ownerPlayerController && characterController.Equals(ownerPlayerController) && ownerPlayerController.IsCurrentInCharacterEffectStatus(CharacterEffectStatusEnum.隐身))
        {
            // Removal happens only when the status is present, so a hurt event with no
            // invisibility active leaves the status list unchanged.
            ownerPlayerController.RemoveCharacterEffectStatus(CharacterEffectStatusEnum.隐身);
        }

        // A use end for the owner puts every recorded controller that is still active into cooldown;
        // this also runs on each damage event of the owner.
        if (ownerPlayerController && characterController == ownerPlayerController && usingPlayerWearItemList != null && usingPlayerWearItemList.Count > 0)
        {
            foreach (var item in usingPlayerWearItemList)
            {
                // Only controllers still in the effective state are stopped, so one already
                // cooling down does not have its cooldown restarted.
                if (!ReferenceEquals(item, null) && item.IsActivatingUsing)
                {
                    var stopPlayerController = item;
                    if (stopPlayerController == null) stopPlayerController = this;
                    // The effective state is stopped before the cooldown starts, so the cooldown
                    // counts from this early end.
                    stopPlayerController.StopEffectiveUsingState(); // 準備進入CD
                    stopPlayerController.EnterCDState(stopPlayerController.UseWearItemCDTime);
                }
            }
        }
    }

    /// <summary>
    /// 安裝玩家隨身物品
    /// </summary>
    /// <param name="ownerController">該物品的擁有者</param>
    /// <param name="isShow">是否顯示在面板</param>
    /// <param name="effectiveUsingTime">使用效果持續時間</param>
    /// <param name="CDTime">CD時間</param>
    public override void InstallPlayerWearItem(PlayerController ownerController, bool isShow, float CDTime = 0, float effectiveUsingTime = 0, Transform iconPanel = null)
    {
        // The events pass the affected character to EndUsing, which filters for this owner, so
        // hurt or death events for other characters do nothing.
        base.InstallPlayerWearItem(ownerController, isShow, CDTime, effectiveUsingTime, iconPanel);

        // 添加監聽
        // 角色受傷
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener<CharacterController>(EventEnum.角色受伤, EndUsing);
        // 角色死亡
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener<CharacterController>(EventEnum.角色死亡, EndUsing);
    }

    /// <summary>
    /// 卸載角色身上的隨身物品
    /// </summary>
    /// <param name="wearItemIndex"></param>
    public override void UninstallPlayerWearItem(int wearItemIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        base.UninstallPlayerWearItem(wearItemIndex, playerWearItemController);

        // Runs before the listeners are removed, so an active invisibility ends and the item goes
        // into cooldown on uninstall.
        EndUsing(ownerPlayerController);

        // 移除監聽
        BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener<CharacterController>(EventEnum.角色受伤, EndUsing);
        // Removal uses the same method and event types as in install, so both registrations are
        // matched.
        BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener<CharacterController>(EventEnum.角色死亡, EndUsing);
    }
}
