/*
 * Gives the owner a timed speed status when the item is used, shows a start effect attached to the
 * player and plays a sound. The cooldown is started before the owner check, so a press with no
 * owner still uses up the cooldown.
 */
using UnityEngine;
using static ToolExpand;

/// <summary>
/// 效果标题: 速度蘑菇的作用效果。
/// </summary>
public class WearItem_SpeedMushroomController:PlayerWearItemController
{
    /// <summary>
    /// Passed to AddCharacterEffectStatus as the status value, with EffectiveUsingTime as its
    /// duration.
    /// </summary>
    private float additionalSpeed = 5.0f;

    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        PlayerWearItemData = playerWearItemData;
        UseWearItemCDTime = PlayerWearItemData.ItemCDTime;
        EffectiveUsingTime = 8.0f;
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        return this;
    }

    /// <summary>
    /// Same gating as the other items: a null argument means this controller, and a press while
    /// AllowUse is false is ignored.
    /// </summary>
    protected override void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController = null)
    {
        if (playerWearItemController == null) playerWearItemController = this;
        if (playerWearItemController is PlayerWearItemController == false) return;
        PlayerWearItemController wearItemController = playerWearItemController as PlayerWearItemController;
        if (wearItemController.AllowUse == false) return;
        wearItemController.AllowUse = false;
        wearItemController.EnterCDState(wearItemController.UseWearItemCDTime);

        if (ownerPlayerController)
        {
            // The effect is parented to the player and reset to local zero, so it follows the
            // player at the player's origin.
            CreateEffect(ownerPlayerController.LoadResourcesPrefabsPath + "Effect_AdditionalSpeedStart", ownerPlayerController, Vector3.negativeInfinity, Quaternion.identity, (effectController) =>
            {
                effectController.transform.name = "Effect_AdditionalSpeedStart";
                effectController.transform.SetParent(ownerPlayerController.transform);
                effectController.transform.localPosition = Vector3.zero;
            });

            ownerPlayerController.AddCharacterEffectStatus(CharacterEffectStatusEnum.移动速度提升, EffectiveUsingTime, additionalSpeed);
            BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, ownerPlayerController.transform.position,
                SoundResourcesPrefabsPath + "SpeedMushroom/SpeedMushroom", ownerPlayerController, (audioSource) =>
                  {
                      audioSource.Play();
                      EffectController ec_Sound = ToolExpand.GetChildComponent<EffectController>(audioSource.transform);
                      // The sound's EffectController, if there is one, gets an allowed time of
                      // 10.0.
                      if (ec_Sound) ec_Sound.SetAllowExistTime(10.0f);
                  });
        }
    }
}
