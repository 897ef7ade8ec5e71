/*
 * Implements the crit tomato wear item. A key press puts it on cooldown and gives the owner a
 * crit-rate status of 50 for EffectiveUsingTime (8). It also plays a sound on the owner and gives
 * the child effect under that sound object an existence time of 10. InitialPlayerWearItem must run
 * first, because it sets the cooldown and duration and binds the key-down handler.
 */
using System;

using DG.Tweening;

using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 道具-暴击西红柿
/// </summary>
[Serializable]
public class WearItem_CritTomatoController : PlayerWearItemController
{
    //附加的暴击率
    private float additionalCritProbability = 50f;


    public override ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        this.PlayerWearItemData = playerWearItemData;
        this.UseWearItemCDTime = this.PlayerWearItemData.ItemCDTime;
        // This is the duration passed as the crit-rate status length. Copying controllers read it
        // through UpdateBehavior.
        this.EffectiveUsingTime = 8;

        this.UseWearItemGetKeyDown =new UnityAction<ToolExpand.IPlayerWearItemController>(this.UseWearItemGetKeyDownAction);

        return this;
    }

    /// <summary>
    /// 使用道具佩戴道按键按下动作
    /// </summary>
    /// <param name="playerWearItemController"></param>
    protected override void UseWearItemGetKeyDownAction(ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        if (playerWearItemController == null) playerWearItemController = this;
        if (!(playerWearItemController is PlayerWearItemController)) return;
        PlayerWearItemController playerWearItemBase = playerWearItemController as PlayerWearItemController;

        // AllowUse is cleared before the cooldown starts so that a second press in the same frame
        // is ignored.
        if (!playerWearItemBase.AllowUse) return;

        playerWearItemBase.AllowUse = false;
        // The cooldown length is read from this instance, not from the controller passed in. A
        // copy uses the tomato's value, which equals its copied one anyway.
        playerWearItemBase.EnterCDState(this.UseWearItemCDTime);

        // Without an owner the cooldown is still spent, but no buff or sound is produced.
        if (this.ownerPlayerController)
        {
            //添加暴击率提升状态效果
            this.ownerPlayerController.AddCharacterEffectStatus(CharacterEffectStatusEnum.暴击率提升, this.EffectiveUsingTime, this.additionalCritProbability);
            //角色身上状态特效
            BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(
                SoundTypeEnum.特效音效,
                this.ownerPlayerController.transform.position,
                this.SoundResourcesPrefabsPath + "CritTomato/CritTomato",
                this.ownerPlayerController,
                (audioSource) =>
                {
                    audioSource.Play();

                    // The visual is a child of the spawned sound object, and it is found and timed
                    // from here.
                    EffectController effectController = audioSource.transform.GetChildComponent<EffectController>();
                    if (effectController) effectController.SetAllowExistTime(10);
                });
        }
        

    }
}
