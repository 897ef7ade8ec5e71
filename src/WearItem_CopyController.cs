/*
 * Implements a wear item that copies whichever wear item the owner reports as near. Each
 * UpdateBehavior call either takes on the target's cooldown, effective time and key delegates, or
 * clears them all and marks itself unusable. Effect creation, the end of effective use and
 * uninstalling are forwarded to the current target, with this copy passed as the originator so
 * that the target's code acts on the copy. currentCopyPlayerWearItem is the shared state that
 * links these calls.
 */
using System;

using DG.Tweening;

using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 道具-复制
/// </summary>
[Serializable]
public class WearItem_CopyController : PlayerWearItemController
{
    //记录当前复制自哪个道具佩戴控制器
    private ToolExpand.IPlayerWearItemController currentCopyPlayerWearItem;

    /// <summary>
    /// Only stores the data and clears the target. The cooldown and key delegates stay empty until
    /// UpdateBehavior finds something to copy.
    /// </summary>
    public override ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        this.PlayerWearItemData = playerWearItemData;
        this.currentCopyPlayerWearItem = null;

        return this;
    }

    /// <summary>
    /// 更新道具行为
    /// </summary>
    /// <param name="playerWearItemController"></param>
    public override void UpdateBehavior(ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        // While the copy is cooling down or in active use it keeps its current target and
        // delegates, so a use is never rebound to another item halfway through.
        if (!this.AllowUse || this.IsActivatingUsing || !this.ownerPlayerController) return;

        ToolExpand.IPlayerWearItemController theCopyTarget = this.ownerPlayerController.GetNearPlayerWearItem(this);
        // Only a PlayerWearItemController target can be copied, because the key delegates are read
        // through that class.
        if (theCopyTarget != null && theCopyTarget is PlayerWearItemController)
        {
            this.currentCopyPlayerWearItem = theCopyTarget;
            //道具恢复可用
            BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.道具解除不可用状态, this as ToolExpand.IPlayerWearItemController);

            PlayerWearItemController theCopyTargetPlayerWearItemController = theCopyTarget as PlayerWearItemController;
            //复制关键思路  将自身数据设置为复制目标相同
            this.UseWearItemCDTime = theCopyTarget.UseWearItemCDTime;
            this.EffectiveUsingTime = theCopyTarget.EffectiveUsingTime;
            this.UseWearItemGetKeyDown = theCopyTargetPlayerWearItemController.UseWearItemGetKeyDown;
            this.UseWearItemGetKey = theCopyTargetPlayerWearItemController.UseWearItemGetKey;
            this.UseWearItemGetKeyUp = theCopyTargetPlayerWearItemController.UseWearItemGetKeyUp;

            //更新复制目标的道具行为
            theCopyTargetPlayerWearItemController.UpdateBehavior(this);
            return;
        }

        // With nothing near, all copied values go back to zero or null, so key presses do nothing
        // and the item is reported as unusable.
        this.currentCopyPlayerWearItem = null;
        //还原为原来的数据
        this.UseWearItemCDTime = 0;
        this.EffectiveUsingTime = 0;
        this.UseWearItemGetKeyDown = null;
        this.UseWearItemGetKey = null;
        this.UseWearItemGetKeyUp = null;

        //道具失去可用
        BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.道具进入不可用状态, this as ToolExpand.IPlayerWearItemController);
    }

    /// <summary>
    /// 创建道具特效
    /// </summary>
    /// <param name="attackIndex">攻击索引</param>
    /// <param name="effectIndex">效果索引</param>
    /// <param name="playerWearItemController">谁创建的特效</param>
    public override void CreateWearItemEffect(int attackIndex, int effectIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        // Without a target this does nothing, so no effect is created.
        if (this.currentCopyPlayerWearItem != null)
        {
            this.currentCopyPlayerWearItem.CreateWearItemEffect(attackIndex, effectIndex, this);
        }
    }

    /// <summary>
    /// 有效使用状态回调
    /// </summary>
    /// <param name="playerWearItemController"></param>
    public override void StopEffectiveUsingStateCallBack(ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        if (this.currentCopyPlayerWearItem != null)
        {
            (this.currentCopyPlayerWearItem as PlayerWearItemController).StopEffectiveUsingStateCallBack(this);
        }
    }


    /// <summary>
    /// 卸下佩戴道具
    /// </summary>
    /// <param name="wearItemIndex"></param>
    /// <param name="playerWearItemController"></param>
    public override void UninstallPlayerWearItem(int wearItemIndex, ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        // When copying, the target's uninstall runs with this copy as the controller. Otherwise
        // the base uninstall runs. In both cases the link is cleared afterwards.
        if (this.currentCopyPlayerWearItem != null)
        {
            this.currentCopyPlayerWearItem.UninstallPlayerWearItem(wearItemIndex, this);
        }
        else
        {
            base.UninstallPlayerWearItem(wearItemIndex, playerWearItemController);
        }

        this.currentCopyPlayerWearItem = null;
    }
}
