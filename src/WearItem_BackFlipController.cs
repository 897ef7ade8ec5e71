/*
 * Plays a back flip on key press and throws a grenade effect that explodes on contact with ground.
 * The grenade's trigger callbacks snap it to whatever surface it touches. Ground-type contact ends
 * the grenade and spawns an explosion there. The explosion's animation events then shake the
 * camera and open its damage collider, then close it again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;
public class WearItem_BackFlipController:PlayerWearItemController
{
	/// <summary>
	/// ๅๅงๅ้ ๆ็ฉๅๆฐๆฎ
	/// </summary>
	public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData=null)
	{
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
		if(playerWearItemController==null){playerWearItemController=this;}
		if(!(playerWearItemController is PlayerWearItemController)){return;}
		PlayerWearItemController playerWearItemControllerInstance=playerWearItemController as PlayerWearItemController;
		if(!playerWearItemControllerInstance.AllowUse){return;}
		playerWearItemControllerInstance.AllowUse=false;
		playerWearItemControllerInstance.EnterCDState(playerWearItemControllerInstance.UseWearItemCDTime);
		// With no owner or animator nothing is spawned, but the cooldown above has already
		// started.
		if(ownerPlayerController && ownerPlayerController.CharacterAnimator)
		{
			ownerPlayerController.EndPlayerAnimation();
			ownerPlayerController.CharacterAnimator.Play("Base Layer.ItemAnimation.BackFlip",0,0);
			BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效,ownerPlayerController.gameObject,SoundResourcesPrefabsPath+"BackFlip/BackFlip",(AudioSource audioSource)=>
			{
				audioSource.Play();
			},true);
			string effectPrefabPath=LoadResourcesPrefabsPath+"BackFlip/Effect_Grenade";
			CreateEffect(effectPrefabPath,ownerPlayerController,ownerPlayerController.BodyDirection.position,Quaternion.identity,(EffectController ec_Grenade)=>
			{
				// Existence time is set to -1, and the grenade leaves play only through PushPool
				// in the ground branch below.
				ec_Grenade.SetAllowExistTime(-1);
				ec_Grenade.OpenClosedCollider(true,true);
				ec_Grenade.AddOnTriggerEnterCallBack("Enter_GroundThroughGroundGroundSlopeWall",(Collider other)=>
				{
					// Ground, ThroughGround and GroundSlope end the grenade: it is stopped, pooled
					// and snapped, and then an explosion is spawned. Wall contact only snaps the
					// grenade and spawns nothing.
					if(other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround") || other.transform.CompareTag("GroundSlope"))
					{
						ec_Grenade.rb.velocity=Vector3.zero;
						ec_Grenade.PushPool();
						ToolExpand.SetTransformOnGroundWallCeiling(ec_Grenade.transform,other);
						// The explosion uses the grenade's x after snapping and the top of the hit
						// collider. For example, a grenade at x 4 on ground whose bounds reach y 1
						// gives (4,1).
						Vector3 position_Explosion=new Vector3(ec_Grenade.transform.position.x,other.bounds.max.y);
						effectPrefabPath=LoadResourcesPrefabsPath+"BackFlip/Effect_Explosion";
						CreateEffect(effectPrefabPath,ownerPlayerController,position_Explosion,Quaternion.identity,(EffectController ec_Explosion)=>
						{
							BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效,ec_Explosion.gameObject,SoundResourcesPrefabsPath+"BackFlip/GrenadeExplosion",(AudioSource audioSource)=>
							{
								if(!audioSource){return;}
								audioSource.Play();
							},true);
							
							// Damage is the base value plus the base times the owner's strengthen
							// percentage, so 50 with 0.5 gives 75.
							float hurtValue=PlayerWearItemData.ItemHurtValue;
							float strengthenPercentage=0f;
							float critProbability=PlayerWearItemData.ItemCritProbability;
							if(ownerPlayerController)
							{
								strengthenPercentage+=ownerPlayerController.TotalAttackPowerStrengthenPercentage;
								critProbability+=ownerPlayerController.TotalCritProbability;
							}
							hurtValue+=hurtValue*strengthenPercentage;
							ec_Explosion.SetHurtValue(hurtValue);
							ec_Explosion.SetIsCrit(RandomProbability(critProbability));
							ec_Explosion.SetIsNeedHitGoundWallEffect(false);
							ec_Explosion.SetHitEffectPrefabPath(LoadResourcesPrefabsPath+"BackFlip/Effect_Hit");
							// The explosion can only hit between event 0, which also shakes the
							// camera, and event 12.
							ec_Explosion.SetEventActionDictionary(new Dictionary<int,UnityAction>()
							{
								{0,()=>
								{
									BaseSingleManage<CameraManage>.Instance.Shake(0.15f,new Vector3(15f,15f));
									ec_Explosion.OpenClosedCollider(true,true);
								}},
								{12,()=>
								{
									ec_Explosion.OpenClosedCollider(false,true);
								}}
							});
						});
					}else if(other.transform.CompareTag("Wall"))
					{
						ToolExpand.SetTransformOnGroundWallCeiling(ec_Grenade.transform,other);
					}
				});
				// While contact lasts, the stay handler keeps snapping the grenade to every listed
				// surface, including Wall.
				ec_Grenade.AddOnTriggerStayCallBack("Stay_GroundThroughGroundGroundSlopeWall",(Collider other)=>
				{
					if(other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround") || other.transform.CompareTag("GroundSlope") || other.transform.CompareTag("Wall"))
					{
						ToolExpand.SetTransformOnGroundWallCeiling(ec_Grenade.transform,other);
					}
				});
			});
		}
	}
}
