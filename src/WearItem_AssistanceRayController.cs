/*
 * Fires a delayed ray attack on key press. A helper effect is spawned behind the owner, then a ray
 * effect is spawned at the same spot, and animation events open and close the ray's collider. When
 * the ray stops, a disappear effect is spawned, and that effect returns the helper to the pool.
 * Each effect is created inside the previous effect's creation callback, so the helper, ray and
 * disappear effects are created in that order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;
public class WearItem_AssistanceRayController:PlayerWearItemController
{
	/// <summary>
	/// ๅๅงๅ้ ๆ็ฉๅๆฐๆฎ
	/// </summary>
	public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData=null)
	{
		// The data argument must not be null, because ItemCDTime is read from it straight away.
		PlayerWearItemData=playerWearItemData;
		UseWearItemCDTime=PlayerWearItemData.ItemCDTime;
		UseWearItemGetKeyDown=UseWearItemGetKeyDownAction;
		return this;
	}
	/// <summary>
	/// ๆฅๆถๅฐๆๆ ทๆ้ฎ้ๆฟๆดปๅจๅ่ฐๅฝๆฐ
	/// </summary>
	/// <param name="playerWearItemController">็ฉๅๆไฝๅจ</param>
	protected override void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController=null)
	{
		if(!ownerPlayerController){return;}
		if(playerWearItemController==null){playerWearItemController=this;}
		if(!(playerWearItemController is PlayerWearItemController)){return;}
		PlayerWearItemController playerWearItemControllerInstance=playerWearItemController as PlayerWearItemController;
		// AllowUse is cleared before the cooldown starts, so a repeated press stops at this guard.
		if(!playerWearItemControllerInstance.AllowUse){return;}
		playerWearItemControllerInstance.AllowUse=false;
		playerWearItemControllerInstance.EnterCDState(playerWearItemControllerInstance.UseWearItemCDTime);
		// Both sides are cast to Vector2, so z becomes 0. The spot is 3 units behind the facing
		// direction: an owner at (10,2) facing right gives (7,2).
		Vector3 createPosition=(Vector2)ownerPlayerController.transform.position-(Vector2)ownerPlayerController.BodyDirection.right*3f;
		Quaternion createRotation=ownerPlayerController.BodyDirection.rotation;
		float createDirectionX=ownerPlayerController.BodyDirection.right.x;
		BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效,createPosition,SoundResourcesPrefabsPath+"AssistanceRay/AssistanceRay",ownerPlayerController,(AudioSource audioSource)=>
		{
			if(!audioSource){return;}
			audioSource.Play();
		});
		// Any positive facing x picks the _Right prefab, and zero or a negative x picks _Left.
		string effectPrefabPath=LoadResourcesPrefabsPath+"AssistanceRay/Effect_Helper"+(createDirectionX>0?"_Right":"_Left");
		CreateEffect(effectPrefabPath,ownerPlayerController,createPosition,Quaternion.identity,(EffectController ec_Helper)=>
		{
			Animator animator=ToolExpand.GetChildComponent<Animator>(ec_Helper.transform);
			if(animator)
			{
				// RoundToInt turns a facing x of 1 or -1 into a Direction value of 1 or -1.
				animator.SetFloat("Direction",Mathf.RoundToInt(createDirectionX));
				animator.Play("Base Layer.AssistanceRay",0,0f);
			}
			effectPrefabPath=LoadResourcesPrefabsPath+"AssistanceRay/Effect_AssistanceRay";
			CreateEffect(effectPrefabPath,ownerPlayerController,createPosition,createRotation,(EffectController ec_AssistanceRay)=>
			{
				float hurtValue=PlayerWearItemData.ItemHurtValue;
				float strengthenPercentage=0f;
				float critProbability=PlayerWearItemData.ItemCritProbability;
				if(ownerPlayerController)
				{
					strengthenPercentage+=ownerPlayerController.TotalAttackPowerStrengthenPercentage;
					critProbability+=ownerPlayerController.TotalCritProbability;
				}
				// Damage is scaled by the owner's strengthen percentage, so 100 with 0.2 becomes
				// 120. With no owner, the item's own values are used unscaled.
				hurtValue+=hurtValue*strengthenPercentage;
				ec_AssistanceRay.SetHurtValue(hurtValue);
				ec_AssistanceRay.SetIsCrit(RandomProbability(critProbability));
				ec_AssistanceRay.SetIsNeedHitGoundWallEffect(false);
				ec_AssistanceRay.SetHitEffectPrefabPath(LoadResourcesPrefabsPath+"AssistanceRay/Effect_Hit");
				// The ray can only hit between events 57 and 90.
				ec_AssistanceRay.SetEventActionDictionary(new Dictionary<int,UnityAction>()
				{
					{57,()=>{ec_AssistanceRay.OpenClosedCollider(true,true);}},
					{90,()=>{ec_AssistanceRay.OpenClosedCollider(false,true);}}
				});
				// The helper stays for the ray's whole life and is pooled at event 0 of the
				// disappear effect.
				ec_AssistanceRay.SetStopCallBack(()=>
				{
					effectPrefabPath=LoadResourcesPrefabsPath+"AssistanceRay/Effect_HelperDisappear"+(createDirectionX>0?"_Right":"_Left");
					CreateEffect(effectPrefabPath,ownerPlayerController,createPosition,Quaternion.identity,(EffectController ec_HelperDisappear)=>
					{
						ec_HelperDisappear.SetEventActionDictionary(new Dictionary<int,UnityAction>()
						{
							{0,()=>
							{
								ec_Helper.PushPool();
							}}
						});
					});
				});
			});
		});
	}
}
