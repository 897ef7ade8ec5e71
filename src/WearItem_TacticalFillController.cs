/*
 * Gives the owner a timed 无限弹药 status when the item is used and plays a sound at the player's
 * position. Use is locked and the cooldown started before the owner check.
 */
using static ToolExpand;

/// <summary>
/// 效果标题: 战术填充的作用效果。
/// </summary>
public class WearItem_TacticalFillController:PlayerWearItemController
{
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        PlayerWearItemData = playerWearItemData;
        UseWearItemCDTime = PlayerWearItemData.ItemCDTime;
        // Duration passed to AddCharacterEffectStatus on each use.
        EffectiveUsingTime = 5.0f;
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        return this;
    }

    protected override void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController = null)
    {
        if (playerWearItemController == null) playerWearItemController = this;
        if (playerWearItemController is PlayerWearItemController == false) return;
        PlayerWearItemController wearItemController = playerWearItemController as PlayerWearItemController;
        if (wearItemController.AllowUse == false) return;
        wearItemController.AllowUse = false;
        // Gating matches the other items: a null argument means this controller, and a locked item
        // ignores the press.
        wearItemController.EnterCDState(wearItemController.UseWearItemCDTime);

        if (ownerPlayerController)
        {
            ownerPlayerController.AddCharacterEffectStatus(CharacterEffectStatusEnum.无限弹药, EffectiveUsingTime);
            BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, ownerPlayerController.transform.position,
                SoundResourcesPrefabsPath + "TacticalFill/TacticalFill", ownerPlayerController, (audioSource) =>
                  {
                      audioSource.Play();
                      EffectController ec_Sound = ToolExpand.GetChildComponent<EffectController>(audioSource.transform);
                      // The sound's EffectController, if there is one, gets an allowed time of
                      // 7.5.
                      if (ec_Sound) ec_Sound.SetAllowExistTime(7.5f);
                  });
        }
    }
}
