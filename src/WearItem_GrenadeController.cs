/*
 * Implements a plain grenade wearable: it is thrown in an arc and explodes for damage when it
 * lands. A key press passes the AllowUse gate, starts the cooldown and spawns the grenade with an
 * upward throw. Landing on ground, through-ground or a slope pools the grenade and spawns the
 * explosion. The explosion computes damage and crit at that moment and keeps its hit collider open
 * only between its keyed actions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;

public class WearItem_GrenadeController : PlayerWearItemController
{
    //待命状态前的操作
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
		//控制器初始化
        PlayerWearItemData = playerWearItemData;
        // The item data must be set before this line reads its cooldown.
        UseWearItemCDTime = PlayerWearItemData.ItemCDTime;
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        return this;
    }


    //使用装扮物品时的按下操作
    protected override void UseWearItemGetKeyDownAction(IPlayerWearItemController playerWearItemController = null)
    {
        if (playerWearItemController == null) { playerWearItemController = this; }
        if (playerWearItemController is PlayerWearItemController)
        {
            PlayerWearItemController wearItemController = playerWearItemController as PlayerWearItemController;
            // Presses while the item is blocked do nothing; clearing AllowUse before EnterCDState
            // keeps repeated presses from throwing more grenades.
            if (wearItemController.AllowUse == false) return;
            wearItemController.AllowUse = false;
            wearItemController.EnterCDState(wearItemController.UseWearItemCDTime);

			//爆炸范围特效
            string effectPrefabPath = LoadResourcesPrefabsPath + "Grenade/Effect_Grenade";
            ToolExpand.CreateEffect(effectPrefabPath, ownerPlayerController, ownerPlayerController.BodyDirection.position, Quaternion.identity, (ec_Grenade) =>
           {
               ec_Grenade.SetAllowExistTime(-1);
               ec_Grenade.OpenClosedCollider(true);
               // The horizontal push is half the owner's x speed plus 15 in the facing x
               // direction, with 15 upward; owner speed -4 while facing left gives (-17, 15).
               ec_Grenade.AddForce(new Vector3(ownerPlayerController.rb.velocity.x / 2 + ownerPlayerController.BodyDirection.right.x * 15, 15));

			   //撞击地面等障碍物的回调
               ec_Grenade.AddOnTriggerEnterCallBack("Enter_GroundThroughGroundGroundSlopeWall", (other) =>
               {
                   if (other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround") || other.transform.CompareTag("GroundSlope"))
                   {
                       // The grenade is stopped, pooled and snapped onto the surface before the
                       // explosion position is read from it.
                       ec_Grenade.rb.velocity = Vector3.zero;
                       ec_Grenade.PushPool();
                       ToolExpand.SetTransformOnGroundWallCeiling(ec_Grenade.transform, other);

                       // Explosion x comes from the snapped grenade and y from the top of the
                       // collider it landed on.
                       Vector3 v = new Vector3(ec_Grenade.transform.position.x, other.bounds.max.y);
                       // Overwrites the captured path local with the explosion prefab path.
                       effectPrefabPath = LoadResourcesPrefabsPath + "Grenade/Effect_Explosion";
                       ToolExpand.CreateEffect(effectPrefabPath, ownerPlayerController, v, Quaternion.identity, (ec_Explosion) =>
                      {
                          BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Explosion.gameObject, SoundResourcesPrefabsPath + "Grenade/GrenadeExplosion", (audioSource) =>
                          {
                              //到爆炸范围音效
                              if (!audioSource) return;
                              audioSource.Play();
                          }, true);

                          //计算伤害
                          float attackPower = PlayerWearItemData.ItemHurtValue;
                          float totalAttackPowerStrengthenPercentage = 0;
                          float critProbability = PlayerWearItemData.ItemCritProbability;
                          if (ownerPlayerController)
                          {
                              totalAttackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                              critProbability += ownerPlayerController.TotalCritProbability;
                          }
                          // Damage is computed when the explosion spawns, so it uses the owner's
                          // bonuses at that moment: base 40 with 0.25 strengthening deals 50.
                          attackPower = attackPower + attackPower * totalAttackPowerStrengthenPercentage;

                          ec_Explosion.SetHurtValue(attackPower);
                          // Crit is rolled once for the whole blast.
                          ec_Explosion.SetIsCrit(ToolExpand.RandomProbability(critProbability));
                          ec_Explosion.SetIsNeedHitGoundWallEffect(false);
                          ec_Explosion.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "Grenade/Effect_Hit");
                          // The action keyed 0 shakes the camera and enables the hit collider, and
                          // the one keyed 12 disables it; hits land only between them.
                          ec_Explosion.SetEventActionDictionary(new Dictionary<int, UnityAction>() { { 0,
                              () =>{
                                    BaseSingleManage<CameraManage>.Instance.Shake(0.15f, new Vector3(15, 15));
                                    ec_Explosion.OpenClosedCollider(true);
                                 } },
                              { 12,
                              () =>{ec_Explosion.OpenClosedCollider(false);} 
                          } });
                      });
                   }

                   // Walls only reposition the grenade; they never set off the explosion.
                   if (other.transform.CompareTag("Wall"))
                   {
                       ToolExpand.SetTransformOnGroundWallCeiling(ec_Grenade.transform, other);
                   }
               });

			   //撞击地面等障碍物的回调
               ec_Grenade.AddOnTriggerStayCallBack("Stay_GroundThroughGroundGroundSlopeWall", (other) =>
               {
                   // While the grenade overlaps any ground, slope or wall tag, it keeps being
                   // snapped onto that surface.
                   if (other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround") || other.transform.CompareTag("GroundSlope") || other.transform.CompareTag("Wall"))
                   {
                       ToolExpand.SetTransformOnGroundWallCeiling(ec_Grenade.transform, other);
                   }
               });
           });

        }
    }
}
