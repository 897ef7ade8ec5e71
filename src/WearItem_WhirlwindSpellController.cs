/*
 * A wearable item that, on key down, sends two whirlwinds from the player's position, one to the
 * left and one to the right. InitialPlayerWearItem must run first: it stores the item data, copies
 * its cooldown, sets EffectiveUsingTime to 1 and binds the key-down delegate. Each use checks
 * AllowUse and starts the cooldown, then spawns both effects with damage, crit and toughness taken
 * from the item data plus the owner's bonuses. Each whirlwind is pushed along its own right, falls
 * under gravity, lasts 1.5 seconds, rides along ground it touches and is returned to the pool when
 * it meets a wall.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;
using Random = UnityEngine.Random;
using System.Linq;
using XInputDotNetPure;

public class WearItem_WhirlwindSpellController : PlayerWearItemController
{
    #region 重写
    
    /// <summary>
    /// 外部初始化道具
    /// </summary>
    /// <param name="playerWearItemData"></param>
    public override ToolExpand.IPlayerWearItemController InitialPlayerWearItem(PlayerWearItemDataClass playerWearItemData = null)
    {
        PlayerWearItemData = playerWearItemData;
        UseWearItemCDTime = PlayerWearItemData.ItemCDTime;
        EffectiveUsingTime = 1f;
        // Binds the key press to this class's action, so using the item reaches the spawning code
        // below.
        UseWearItemGetKeyDown = UseWearItemGetKeyDownAction;
        return this;
    }

    /// <summary>
    /// 使用道具具体内容
    /// </summary>
    /// <param name="playerWearItemController"></param>
    protected override void UseWearItemGetKeyDownAction(ToolExpand.IPlayerWearItemController playerWearItemController = null)
    {
        if (playerWearItemController == null)
            playerWearItemController = this;
        // Only a PlayerWearItemController carries AllowUse and the cooldown, so any other
        // implementation is ignored.
        if (playerWearItemController is not PlayerWearItemController)
        {
            return;
        }
        var wearItemController = playerWearItemController as PlayerWearItemController;
        if (!wearItemController.AllowUse)
            return;
        // AllowUse is cleared before the cooldown starts, so a second press during this use
        // returns early.
        wearItemController.AllowUse = false;
        wearItemController.EnterCDState(wearItemController.UseWearItemCDTime);
        // Two passes: 0 spawns the left whirlwind and 1 the right one.
        var index = 2;
        // The path keeps its last value between passes, so the empty check below only skips a pass
        // that matches no case.
        var effectPrefabPath = string.Empty;
        var quaternion = Quaternion.identity;
        for (var i = 0; i < index; i++)
        {
            switch (i)
            {
                case 0:
                    effectPrefabPath = LoadResourcesPrefabsPath + "WhirlwindSpell/Effect_Whirlwind_Left";
                    // Turning 180° about the up axis makes transform.right point left, so the
                    // force below sends this whirlwind leftward.
                    quaternion = Quaternion.AngleAxis(180, Vector3.up);
                    break;
                case 1:
                    effectPrefabPath = LoadResourcesPrefabsPath + "WhirlwindSpell/Effect_Whirlwind_Right";
                    quaternion = Quaternion.identity;
                    break;
            }
            if (!string.IsNullOrEmpty(effectPrefabPath))
            {
                // Both effects start at the player's transform position flattened to 2D, so z is
                // 0.
                ToolExpand.CreateEffect(effectPrefabPath, ownerPlayerController, (Vector2)ownerPlayerController.transform.position,
                quaternion,
                (effectController) =>
                {
                    BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, SoundResourcesPrefabsPath + "WhirlwindSpell/Whirlwind", (audioSource) =>
                    {
                        if (!audioSource)
                            return;
                        audioSource.Play();
                    });
                    float itemHurtValue = PlayerWearItemData.ItemHurtValue;
                    var itemHurtPercentage = 0f;
                    float itemCritProbability = PlayerWearItemData.ItemCritProbability;
                    if (ownerPlayerController != null)
                    {
                        itemHurtPercentage += ownerPlayerController.TotalAttackPowerStrengthenPercentage;
                        itemCritProbability += ownerPlayerController.TotalCritProbability;
                    }
                    // Damage is base times (1 + owner's strengthen percentage), e.g. 50 with 0.5
                    // gives 75; crit chance adds the owner's total.
                    itemHurtValue += itemHurtValue * itemHurtPercentage;
                    effectController.SetHurtValue(itemHurtValue);
                    effectController.SetIsCrit(ToolExpand.RandomProbability(itemCritProbability));
                    effectController.SetHurtToughnessValue(PlayerWearItemData.ItemHurtToughnessValue);
                    // The whirlwind exists for 1.5 seconds unless a wall returns it to the pool
                    // sooner.
                    effectController.SetAllowExistTime(1.5f);
                    // The collider is open from the start, so the whirlwind can hurt enemies for
                    // its whole life.
                    effectController.OpenClosedCollider(true, true);
                    // A force of 20 along each effect's own right, so the two whirlwinds fly apart
                    // in opposite directions.
                    effectController.AddForce(effectController.transform.right * 20f);
                    // Gravity makes the whirlwind fall until it reaches a ground surface.
                    effectController.rb.useGravity = true;
                    effectController.AddOnTriggerEnterCallBack("TriggerEnter_GroundThroughGroundWallEnemy",
                        other =>
                        {
                            // A wall returns the effect to the pool right away; the ground check
                            // below still runs afterwards for the same contact.
                            if (other.transform.CompareTag("Wall"))
                            {
                                effectController.PushPool();
                            }
                            // Ground, pass-through ground and slopes all place the whirlwind on
                            // the surface it touched.
                            if (other.transform.CompareTag("Ground") ||
                                other.transform.CompareTag("ThroughGround") || 
                                other.CompareTag("GroundSlope"))
                            {
                                (effectController.transform).SetTransformOnGroundWallCeiling(other);
                            }
                        });
                    // The stay callback repeats the wall and ground handling for as long as the
                    // contact lasts.
                    effectController.AddOnTriggerStayCallBack("TriggerStay_GroundThroughGroundWall", 
                        other =>
                        {
                            if (other.transform.CompareTag("Wall"))
                            {
                                effectController.PushPool();
                            }
                            if (other.transform.CompareTag("Ground") ||
                                other.transform.CompareTag("ThroughGround") || 
                                other.CompareTag("GroundSlope"))
                            {
                                (effectController.transform).SetTransformOnGroundWallCeiling(other);
                                // Clears the vertical speed while grounded so gravity stops
                                // building up; the horizontal speed is kept, so the whirlwind
                                // keeps sliding along the surface.
                                effectController.rb.velocity = new Vector3(effectController.rb.velocity.x, 0);
                            }
                        });
                }, false, true);
            }
        }
    }

    #endregion
}
