/*
 * Implements a frost grenade wearable that is thrown in an arc, explodes when it lands and freezes
 * the enemies it hits. A key press passes the AllowUse gate, starts the cooldown and spawns the
 * grenade, whose damage and crit chance are fixed at throw time from the item data and the owner's
 * bonuses. Trigger callbacks keep the grenade snapped to walls and floors. Touching ground,
 * through-ground or a slope ends the grenade and spawns the explosion effect; its keyed actions
 * open and close the hit collider, and its hurt-end callback applies the 冰冻 status.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static ToolExpand;

public class WearItem_FrostGrenadeController : PlayerWearItemController
{
    //待命状态前的操作
    public override IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
		//控制器初始化
        PlayerWearItemData = playerWearItemData;
        UseWearItemCDTime = PlayerWearItemData.ItemCDTime;
        // Freeze duration handed to each surviving enemy by the explosion's hurt-end callback.
        EffectiveUsingTime = 2;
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
            // Ignored while the item is blocked; clearing AllowUse before EnterCDState stops
            // repeated presses from spawning more grenades.
            if (wearItemController.AllowUse == false) return;
            wearItemController.AllowUse = false;
            wearItemController.EnterCDState(wearItemController.UseWearItemCDTime);

			//爆炸范围特效
            string effectPrefabPath = LoadResourcesPrefabsPath + "FrostGrenade/Effect_FrostGrenade";
            ToolExpand.CreateEffect(effectPrefabPath, ownerPlayerController, ownerPlayerController.BodyDirection.position, Quaternion.identity, (ec_Grenade) =>
           {
               //计算伤害
               float attackPower = PlayerWearItemData.ItemHurtValue;
               float totalAttackPowerStrengthenPercentage = 0;
               float critProbability = PlayerWearItemData.ItemCritProbability;
               if (ownerPlayerController)
               {
                   totalAttackPowerStrengthenPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                   critProbability += ownerPlayerController.TotalCritProbability;
               }
               // Computed once per throw and captured by the explosion callback, so bonuses gained
               // after the throw do not change this grenade: base 20 with 0.5 strengthening deals
               // 30.
               attackPower = attackPower + attackPower * totalAttackPowerStrengthenPercentage;

               ec_Grenade.SetAllowExistTime(-1);
               ec_Grenade.OpenClosedCollider(true);
               // Throws with half the owner's horizontal speed plus 15 in the facing x direction,
               // and 15 upward; an owner moving at 6 while facing right gives (18, 15).
               ec_Grenade.AddForce(new Vector3(ownerPlayerController.rb.velocity.x / 2 + ownerPlayerController.BodyDirection.right.x * 15, 15));

			   //撞击地面等障碍物的回调
               ec_Grenade.AddOnTriggerEnterCallBack("Enter_GroundThroughGroundGroundSlopeWall", (other) =>
               {
                   if (other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround") || other.transform.CompareTag("GroundSlope"))
                   {
                       // The grenade is stopped, pooled and snapped to the surface it hit before
                       // the explosion is placed.
                       ec_Grenade.rb.velocity = Vector3.zero;
                       ec_Grenade.PushPool();
                       ToolExpand.SetTransformOnGroundWallCeiling(ec_Grenade.transform, other);

                       // The explosion sits at the grenade's x on the top face of the collider it
                       // landed on.
                       Vector3 v = new Vector3(ec_Grenade.transform.position.x, other.bounds.max.y);
                       // Reassigns the captured local, so the path variable now holds the
                       // explosion prefab path.
                       effectPrefabPath = LoadResourcesPrefabsPath + "FrostGrenade/Effect_FrostGrenadeExplosion";
                       ToolExpand.CreateEffect(effectPrefabPath, ownerPlayerController, v, Quaternion.identity, (ec_Explosion) =>
                      {
                          BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Explosion.gameObject, SoundResourcesPrefabsPath + "FrostGrenade/FrostGrenadeExplosion", (audioSource) =>
                          {
                              audioSource.Play();
                          }, true);

                          ec_Explosion.SetHurtValue(attackPower);
                          // One roll decides crit for the whole explosion, not once per enemy.
                          ec_Explosion.SetIsCrit(ToolExpand.RandomProbability(critProbability));
                          ec_Explosion.SetIsNeedHitGoundWallEffect(false);
                          ec_Explosion.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "FrostGrenade/Effect_Hit");

                          // The action keyed 10 shakes the camera and enables the hit collider,
                          // and the one keyed 60 disables it, so damage applies only between these
                          // two keys.
                          ec_Explosion.SetEventActionDictionary(new Dictionary<int, UnityAction>() { { 10,
                              () =>{
                                    BaseSingleManage<CameraManage>.Instance.Shake(0.15f, new Vector3(15, 15));
                                    ec_Explosion.OpenClosedCollider(true);
                                 } },
                              { 60,
                              () =>{ec_Explosion.OpenClosedCollider(false);}
                          } });

                          ec_Explosion.SetHurtEndCallBack((enemyController) =>
                          {
                              // Enemies killed by the blast get no status; survivors are frozen
                              // for EffectiveUsingTime.
                              if (enemyController && !enemyController.IsDeath)
                              {
                                  enemyController.AddCharacterEffectStatus(CharacterEffectStatusEnum.冰冻, EffectiveUsingTime, 0);
                              }
                          });
                      });
                   }

                   // A wall only repositions the grenade and never triggers the explosion.
                   if (other.transform.CompareTag("Wall"))
                   {
                       ToolExpand.SetTransformOnGroundWallCeiling(ec_Grenade.transform, other);
                   }
               });

			   //撞击地面等障碍物的回调
               ec_Grenade.AddOnTriggerStayCallBack("Stay_GroundThroughGroundGroundSlopeWall", (other) =>
               {
                   // Repeats the snap for as long as the grenade overlaps any of the four surface
                   // tags, walls included.
                   if (other.transform.CompareTag("Ground") || other.transform.CompareTag("ThroughGround") || other.transform.CompareTag("GroundSlope") || other.transform.CompareTag("Wall"))
                   {
                       ToolExpand.SetTransformOnGroundWallCeiling(ec_Grenade.transform, other);
                   }
               });
           });

        }
    }
}
