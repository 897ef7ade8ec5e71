/*
 * Teleports the owner back to a marker in two presses. The first press drops a marker effect at
 * the owner's feet and opens an effective-use window of 10. A second press inside that window
 * hides the owner, moves them onto the marker and shows them again. Per-controller state is kept
 * in two dictionaries keyed by controller instance, so each handler can act on a controller passed
 * in as well as on this one. UpdateBehavior decides on each update whether placing is allowed, and
 * both the window's expiry callback and uninstalling pool the marker and start the cooldown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;
public class WearItem_BacktrackingTeleportController:PlayerWearItemController
{
	#region ้่ฃ | ้ๆจๆฝๅคง่็ฎ็ธๅ ณๅๆฐ
	/// <summary>
	/// ็นๆ็นๅฐๅฟๅจ็ปๅ็ฎๆ ๅญๅ
	/// </summary>
	private Dictionary<PlayerWearItemController,EffectController> ec_PointDictionary=new Dictionary<PlayerWearItemController,EffectController>();
	/// <summary>
	/// ๆฏๅฆๅฏไปฅไฝฟ็จ็ฎๆ ๅญๅ
	/// </summary>
	private Dictionary<PlayerWearItemController,bool> isAllowUseDictionary=new Dictionary<PlayerWearItemController,bool>();
	#endregion
	
	/// <summary>
	/// ๅๅงๅ้ ๆ็ฉๅๆฐๆฎ
	/// </summary>
	public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData=null)
	{
		PlayerWearItemData=playerWearItemData;
		UseWearItemCDTime=PlayerWearItemData.ItemCDTime;
		// This window of 10 is passed to EnterEffectiveUsingState once the marker exists.
		EffectiveUsingTime=10;
		UseWearItemGetKeyDown=UseWearItemGetKeyDownAction;
		return this;
	}
	/// <summary>
	/// ๆฅๆถๅฐๆ่กๆดๆฐๅฝๆฐ
	/// </summary>
	/// <param name="playerWearItemController">็ฉๅๆไฝๅจ</param>
	public override void UpdateBehavior(IPlayerWearItemController playerWearItemController=null)
	{
		if(playerWearItemController==null){playerWearItemController=this;}
		if(!(playerWearItemController is PlayerWearItemController)){return;}
		PlayerWearItemController playerWearItemControllerInstance=playerWearItemController as PlayerWearItemController;
		// While AllowUse is false, for example during the marker's async creation, nothing here
		// changes.
		if(!ownerPlayerController || !playerWearItemControllerInstance.AllowUse){return;}
		if(!isAllowUseDictionary.ContainsKey(playerWearItemControllerInstance))
		{
			isAllowUseDictionary.Add(playerWearItemControllerInstance,true);
		}
		if(!ec_PointDictionary.ContainsKey(playerWearItemControllerInstance))
		{
			ec_PointDictionary.Add(playerWearItemControllerInstance,null);
		}
		// With a marker placed, the second press is always allowed, whatever animation state the
		// owner is in.
		if(ec_PointDictionary[playerWearItemControllerInstance])
		{
			isAllowUseDictionary[playerWearItemControllerInstance]=true;
		}else
		{
			// No marker while the window is active means the marker was lost, so the window is
			// ended and the cooldown starts.
			if(playerWearItemControllerInstance.IsActivatingUsing)
			{
				playerWearItemControllerInstance.StopEffectiveUsingState();
				playerWearItemControllerInstance.EnterCDState(playerWearItemControllerInstance.UseWearItemCDTime);
			}else
			{
				// Without a marker, placing is allowed only in the 待机 and 行走 statuses. The
				// matching enable or disable event is triggered on every update, not only when the
				// value changes.
				isAllowUseDictionary[playerWearItemControllerInstance]=ToolExpand.IsInEnumParams(ownerPlayerController.CurrentAnimationStatus,new CharacterAnimationStatusEnum[]{CharacterAnimationStatusEnum.待机,CharacterAnimationStatusEnum.行走});
				if(isAllowUseDictionary[playerWearItemControllerInstance])
				{
					BaseSingleManage<EventCenterManage>.Instance.EventTrigger<IPlayerWearItemController>(EventEnum.道具解除不可用状态,playerWearItemControllerInstance);
				}else
				{
					BaseSingleManage<EventCenterManage>.Instance.EventTrigger<IPlayerWearItemController>(EventEnum.道具进入不可用状态,playerWearItemControllerInstance);
				}
			}
		}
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
		// Entries are also created here, because a press can arrive before the first
		// UpdateBehavior.
		if(!isAllowUseDictionary.ContainsKey(playerWearItemControllerInstance))
		{
			isAllowUseDictionary.Add(playerWearItemControllerInstance,true);
		}
		if(!ec_PointDictionary.ContainsKey(playerWearItemControllerInstance))
		{
			ec_PointDictionary.Add(playerWearItemControllerInstance,null);
		}
		if(!isAllowUseDictionary[playerWearItemControllerInstance] || !playerWearItemControllerInstance.AllowUse || !ownerPlayerController){return;}
		// AllowUse stays false while the marker is created asynchronously, and the creation
		// callback below restores it.
		playerWearItemControllerInstance.AllowUse=false;
		if(!ec_PointDictionary[playerWearItemControllerInstance])
		{
			string effectPrefabPath=LoadResourcesPrefabsPath+"BacktrackingTeleport/Effect_BacktrackingTeleport_Point";
			Vector3 createPosition=ownerPlayerController.transform.position;
			// The marker's y is moved to the ground hit of a downward ray from the body point,
			// reaching the body's local height plus 2. With no hit, the owner's own y is kept.
			if(ownerPlayerController.GetGround(out RaycastHit raycastHit,ownerPlayerController.BodyDirection.position,Vector3.down,ownerPlayerController.BodyDirection.localPosition.y+2f))
			{
				createPosition.y=raycastHit.point.y;
			}
			CreateEffect(effectPrefabPath,ownerPlayerController,createPosition,Quaternion.identity,(EffectController effectController)=>
			{
				BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效,effectController.gameObject,SoundResourcesPrefabsPath+"BacktrackingTeleport/Point",(AudioSource audioSource)=>
				{
					audioSource.Play();
				},true);
				// The marker is stored first, so later presses and UpdateBehavior see it as
				// placed.
				ec_PointDictionary[playerWearItemControllerInstance]=effectController;
				effectController.SetAllowExistTime(-1);
				effectController.OpenClosedCollider(true,true);
				// While the marker touches Ground, Wall or Ceiling, it is snapped to that surface.
				effectController.AddOnTriggerStayCallBack("Stay_GroundWall",(Collider other)=>
				{
					if(other.transform.CompareTag("Ground") || other.transform.CompareTag("Wall") || other.transform.CompareTag("Ceiling"))
					{
						ToolExpand.SetTransformOnGroundWallCeiling(effectController.transform,other);
					}
				});
				// The window of EffectiveUsingTime starts only once the marker exists.
				playerWearItemControllerInstance.AllowUse=true;
				playerWearItemControllerInstance.EnterEffectiveUsingState(EffectiveUsingTime);
			});
		}else
		{
			// The window is ended by clearing IsActivatingUsing and stopping the EffectiveUsing
			// countdown directly, then the cooldown starts. The marker is pooled only after the
			// move, by the end effect.
			playerWearItemControllerInstance.IsActivatingUsing=false;
			TimeExpand.StopCountdownTiming(playerWearItemControllerInstance,"EffectiveUsing");
			playerWearItemControllerInstance.EnterCDState(playerWearItemControllerInstance.UseWearItemCDTime);
			// Owner actions stay blocked until event 10 of the end effect, or until frame 15 of
			// the start effect if the marker is gone.
			ownerPlayerController.AllowAction=false;
			BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效,ownerPlayerController.transform.position,SoundResourcesPrefabsPath+"BacktrackingTeleport/Back",ownerPlayerController,(AudioSource audioSource)=>
			{
				audioSource.Play();
			});
			string effectPrefabPath=LoadResourcesPrefabsPath+"BacktrackingTeleport/Effect_BacktrackingTeleport_BackStart";
			CreateEffect(effectPrefabPath,ownerPlayerController,ownerPlayerController.transform.position,Quaternion.identity,(EffectController ec_BackStart)=>
			{
				ec_BackStart.SetEventActionDictionary(new Dictionary<int,UnityAction>()
				{
					{0,()=>
					{
						ownerPlayerController.ShowHideBody(false);
					}},
					{15,()=>
					{
						// The move happens at frame 15 of the start effect while the body is
						// hidden; if the marker is gone, the body is shown and actions are restored.
						if(!ec_PointDictionary[playerWearItemControllerInstance])
						{
							ownerPlayerController.ShowHideBody(true);
							ownerPlayerController.AllowAction=true;
							return;
						}
						ownerPlayerController.transform.position=ec_PointDictionary[playerWearItemControllerInstance].transform.position;
						effectPrefabPath=LoadResourcesPrefabsPath+"BacktrackingTeleport/Effect_BacktrackingTeleport_BackEnd";
						CreateEffect(effectPrefabPath,ownerPlayerController,ownerPlayerController.transform.position,Quaternion.identity,(EffectController ec_BackEnd)=>
						{
							ec_BackEnd.SetEventActionDictionary(new Dictionary<int,UnityAction>()
							{
								{0,()=>
								{
									// Event 0 pools the marker and clears its entry, so
									// UpdateBehavior sees no marker. Event 10 shows the body and
									// restores actions.
									if(ec_PointDictionary[playerWearItemControllerInstance])
									{
										ec_PointDictionary[playerWearItemControllerInstance].PushPool();
										ec_PointDictionary[playerWearItemControllerInstance]=null;
									}
								}},
								{10,()=>
								{
									ownerPlayerController.ShowHideBody(true);
									ownerPlayerController.AllowAction=true;
								}}
							});
						});
					}}
				});
			});
		}
	}
	/// <summary>
	/// ๅๆถๆฟๆดป็ถๆๅ็ๅ่ฐๅฝๆฐ
	/// </summary>
	/// <param name="playerWearItemController">็ฉๅๆไฝๅจ</param>
	public override void StopEffectiveUsingStateCallBack(IPlayerWearItemController playerWearItemController=null)
	{
		// Runs when the window ends: the cooldown starts, and any marker is pooled and cleared.
		// The indexer below expects an entry already added by UpdateBehavior or the key handler.
		if(playerWearItemController==null)
		{
			playerWearItemController=this;
		}
		if(!(playerWearItemController is PlayerWearItemController)){return;}
		PlayerWearItemController playerWearItemControllerInstance=playerWearItemController as PlayerWearItemController;
		playerWearItemControllerInstance.EnterCDState(playerWearItemControllerInstance.UseWearItemCDTime);
		if(ec_PointDictionary[playerWearItemControllerInstance])
		{
			ec_PointDictionary[playerWearItemControllerInstance].PushPool();
			ec_PointDictionary[playerWearItemControllerInstance]=null;
		}
	}
	/// <summary>
	/// ๅธ่ฝฝ็ฉๅๆงๅฑๆงๅผ็็ๅ่ฐๅฝๆฐ
	/// </summary>
	/// <param name="wearItemIndex">็ฉๅๆๆฝๅๆฐๆฎ็ดขๅผ</param>
	/// <param name="playerWearItemController">็ฉๅๆไฝๅจ</param>
	public override void UninstallPlayerWearItem(int wearItemIndex,IPlayerWearItemController playerWearItemController=null)
	{
		// The base uninstall runs first. Then a live marker, if there is one, ends the window,
		// starts the cooldown and is pooled. Using TryGetValue lets a controller with no entry
		// pass without error.
		base.UninstallPlayerWearItem(wearItemIndex,playerWearItemController);
		if(playerWearItemController==null){playerWearItemController=this;}
		if(!(playerWearItemController is PlayerWearItemController)){return;}
		PlayerWearItemController playerWearItemControllerInstance=playerWearItemController as PlayerWearItemController;
		if(ec_PointDictionary.TryGetValue(playerWearItemControllerInstance,out EffectController ec_Point)&&ec_Point)
		{
			playerWearItemControllerInstance.StopEffectiveUsingState();
			playerWearItemControllerInstance.EnterCDState(playerWearItemControllerInstance.UseWearItemCDTime);
			ec_Point.PushPool();
			ec_PointDictionary[playerWearItemControllerInstance]=null;
		}
	}
}
