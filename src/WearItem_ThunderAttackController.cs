/*
 * A wearable item that, on key down, drops a row of six thunder strikes onto the ground around the
 * player. InitialPlayerWearItem must run first: it stores the item data, copies its cooldown and
 * binds the key-down delegate to the action below. Each use checks AllowUse, starts the cooldown,
 * then for each strike position casts downward to find ground and spawns an effect there. Each
 * effect's damage and crit are computed from the item data plus the owner's bonuses at the moment
 * it is created, and enemies it hurts that are still alive get the 触电 status.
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

public class WearItem_ThunderAttackController : PlayerWearItemController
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
        // Binds the key press to this class's action, so using the item reaches the strike code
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
        var index = 6;
        var interval = -5f;
        var offset = interval;
        // Strikes are placed around the BodyDirection point, lifted 5 units so the ray starts
        // above the ground.
        var position = (Vector2)ownerPlayerController.BodyDirection.position;
        position += Vector2.up * 5;
        var effectPrefabPath = LoadResourcesPrefabsPath + "ThunderAttack/Effect_Thunder";
        for (var i = 0; i < index; i++)
        {
            var vector3 = position + Vector2.right * offset;
            // The ray starts at z 0 and reaches down 25 units, hitting only SceneObjectLayer; with
            // no hit, or a hit that is not ground, that strike is skipped.
            if (Physics.Raycast(new Ray(vector3, Vector3.down), out var raycastHit, 25,
                LayerMask.GetMask("SceneObjectLayer")))
            {
                if (raycastHit.transform.CompareTag("Ground") ||
                    raycastHit.transform.CompareTag("ThroughGround") || raycastHit.transform.CompareTag("GroundSlope"))
                {
                    // Moves the strike down to the hit point's height so it stands on the ground.
                    vector3.y = raycastHit.point.y;
                    ToolExpand.CreateEffect(effectPrefabPath, ownerPlayerController, vector3, Quaternion.identity,
                    (ec_Thunder) =>
                    {
                        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, ec_Thunder.gameObject, SoundResourcesPrefabsPath + "ThunderAttack/ThunderAttack", (audioSource) =>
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
                        // Damage is base times (1 + owner's strengthen percentage), e.g. 100 with
                        // 0.2 gives 120; crit chance adds the owner's total.
                        itemHurtValue += itemHurtValue * itemHurtPercentage;
                        ec_Thunder.SetHurtValue(itemHurtValue);
                        ec_Thunder.SetIsCrit(ToolExpand.RandomProbability(itemCritProbability));
                        ec_Thunder.SetIsNeedHitGoundWallEffect(false);
                        ec_Thunder.SetHitEffectPrefabPath(LoadResourcesPrefabsPath + "ThunderAttack/Effect_Hit");
                        // Key 0 opens the collider and key 20 closes it, so hits register only
                        // between those two events.
                        ec_Thunder.SetEventActionDictionary(new Dictionary<int, UnityEngine.Events.UnityAction>()
                        {
                            { 0, () =>
                                {ec_Thunder.OpenClosedCollider(true, true);}
                            },
                            {
                                20, () =>
                                { ec_Thunder.OpenClosedCollider(false, true); }
                            }
                        });
                        ec_Thunder.SetHurtEndCallBack(enemyController =>
                        {
                            // Destroyed or dead enemies are skipped; survivors get 触电 with the
                            // value 4.
                            if (enemyController && !enemyController.IsDeath)
                            {
                                enemyController.AddCharacterEffectStatus(CharacterEffectStatusEnum.触电, 4);
                            }
                        });
                    }, false, true);
                }
            }
            // Offsets run -5, 5, -10, 10, -15, 15: each pass flips the sign, and after every odd
            // pass the left offset grows by another 5.
            offset = -offset;
            if (i % 2 != 0)
                offset += interval;
        }
    }
    #endregion
}
