/*
 * Gives the owner a timed attack damage boost on key press. It adds the 攻击伤害提升 status for
 * EffectiveUsingTime with a value of 0.5, and plays a sound at the owner's position.
 */
using UnityEngine;
using static ToolExpand;
public class WearItem_AttackPowerCarrotController:PlayerWearItemController
{
	/// <summary>
	/// ๅๅงๅ้ ๆ็ฉๅๆฐๆฎ
	/// </summary>
	public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData=null)
	{
		PlayerWearItemData=playerWearItemData;
		UseWearItemCDTime=PlayerWearItemData.ItemCDTime;
		// This duration of 8 is passed to AddCharacterEffectStatus as the boost's length.
		EffectiveUsingTime=8;
		UseWearItemGetKeyDown=UseWearItemGetKeyDownAction;
		return this;
	}
	
	#region ้่ฃ | ้ๆจๆฝๅคง่็ฎ็ธๅ ณๅๆฐ
	/// <summary>
	/// ้ๅ ็ๆปๅปๅ็พๅๆฏ
	/// </summary>
	private float additionalAttackPowerPercentage=0.5f;
	#endregion
	
	/// <summary>
	/// ๆฅๆถๅฐๆๆ ทๆ้ฎ้ๆฟๆดปๅจๅ่ฐๅฝๆฐ
	/// </summary>
	/// <param name="playerWearItemController">็ฉๅๆไฝๅจ</param>
	protected override void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController=null)
	{
		if(playerWearItemController==null){playerWearItemController=this;}
		if(!(playerWearItemController is PlayerWearItemController)){return;}
		PlayerWearItemController playerWearItemControllerInstance=playerWearItemController as PlayerWearItemController;
		if(!playerWearItemControllerInstance.AllowUse){return;}
		playerWearItemControllerInstance.AllowUse=false;
		// The cooldown starts even when there is no owner, and in that case no boost or sound is
		// applied.
		playerWearItemControllerInstance.EnterCDState(playerWearItemControllerInstance.UseWearItemCDTime);
		if(ownerPlayerController)
		{
			ownerPlayerController.AddCharacterEffectStatus(CharacterEffectStatusEnum.攻击伤害提升,EffectiveUsingTime,additionalAttackPowerPercentage);
			BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效,ownerPlayerController.transform.position,SoundResourcesPrefabsPath+"AttackPowerCarrot/AttackPowerCarrot",ownerPlayerController,(AudioSource audioSource)=>
			{
				audioSource.Play();
				EffectController ec_= ToolExpand.GetChildComponent<EffectController>(audioSource.transform);
				if(ec_)
				{
					// If the sound object has a child EffectController, that controller's
					// existence time is set to 10.
					ec_.SetAllowExistTime(10f);
				}
			});
		}
	}
}
