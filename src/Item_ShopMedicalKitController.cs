/*
 * Implements a pickup that restores all of a player's HP when interacted with, and can be priced
 * in money. InitialItem looks up the catalogue entry whose resource path matches the given data
 * and sets the price to 200 when that entry needs payment. It also adds a record of this spawn to
 * the game's created-item list unless one already lies within 10 units in the current scene, then
 * toggles the store or free effect and the price label. InteractiveGetKeyDown checks and deducts
 * the price, heals, removes the matching created-item record and returns the object to the pool.
 * ShowInteractiveUI drives the introduction panel from the data cached by InitialItem.
 */
using System.Collections.Generic;
using UnityEngine;
using static ToolExpand;

/// <summary>
/// 购物治疗包道具控制器
///
/// *通过交互获取, 受花费金钱购买继承于ItemController
/// </summary>
public class Item_ShopMedicalKitController : ItemController
{
    //类内变量池
    private PlayerWearItemDataClass playerWearItemData;
    
    /// <summary>
    /// **重写** 玩家与物体交互并获取交互物的时候应该执行的代码
    /// </summary>
    /// <param name="playerController">玩家控制器</param>
    public override void InteractiveGetKeyDown(PlayerController playerController = null)
    {
        //当交互状态为已交互状态时, 说明交互完毕, 将不会运行该方法
        if (IsInteractiveing) return;
        
        // Without a player the method returns before any sound, charge or state change, so the
        // item stays interactable.
        if (!playerController) return;

        // The confirm sound is requested asynchronously and only plays inside the callback once a
        // source exists, so playback is not ordered with the rest of this method.
        BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.UI音效, transform.position, "UI/Confirm", null,
            (audioSource) =>
            {
                if (!audioSource) return;
                
                audioSource.Play();
            });
        
        // costMoney is above zero only when InitialItem found catalogue data marked as needing
        // payment; free kits skip straight to healing.
        if (costMoney > 0)
        {
            if (playerController.PlayerData == null) return;

            // Nothing is deducted or flagged when money is short, so the player can retry; e.g.
            // MoneyCount 150 against a price of 200 shows the tip and returns.
            if (playerController.PlayerData.MoneyCount < costMoney) //玩家金钱不足
            {
                ToolExpand.ShowTipsTextUI(playerController.TopPosition.position, "金币不足", Color.red);

                return;
            }
            
            // With 350 money and a price of 200, the player is left with 150; zeroing costMoney
            // afterwards makes the price label and the introduction panel treat the kit as free.
            playerController.PlayerData.MoneyCount -= costMoney;

            costMoney = 0;
            
            //当玩家金钱数量发生变化时, 应该更新金钱数量的相关显示
            BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.玩家金钱数目变化);

            //让物体增加向上的速度
            rb.velocity = new Vector3(rb.velocity.x, 15f);

            // The purchase sound is passed the player controller, unlike the confirm sound above,
            // and is also played only once its source loads.
            BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.特效音效, transform.position,
                "UI/BuyItemSucceed", playerController,
                (audioSource) =>
                {
                    if (!audioSource) return;
                
                    audioSource.Play();
                });
        }
        
        // Setting the flag before pooling makes the early return at the top block repeat
        // interactions, and the false argument to ShowInteractiveUI hides the introduction panel.
        IsInteractiveing = true;
        ShowInteractiveUI(false);
        
        // Healing happens for both free and bought kits, after any payment has succeeded.
        playerController.RecoveryAllHP();
        
        //销毁已创建物体数据
        if (BaseSingleManage<GameManage>.Instance.TotalHadCreatedItemData != null &&
            BaseSingleManage<GameManage>.Instance.TotalHadCreatedItemData.Count > 0)
        {
            // The record is matched by the same three keys InitialItem used when adding it:
            // resource path, current scene and a stored position within 10 units of this object.
            HadCreatedItemDataClass wantDestroyItemData = BaseSingleManage<GameManage>.Instance.TotalHadCreatedItemData.Find(
                (item) => item.ItemSceneIconResourcePath == ItemPrefabPath && item.AtGameScene == BaseSingleManage<GameManage>.Instance.CurrentGameScene &&
                          Vector3.Distance(transform.position, item.PlayerWearItemTransformPosition) <= 10f);

            if (wantDestroyItemData != null)
            {
                BaseSingleManage<GameManage>.Instance.TotalHadCreatedItemData.Remove(wantDestroyItemData);
            }
        }
        
        // Returning to the pool last means every earlier step still runs against this live object.
        PushPool();
    }

    /// <summary>
    /// **重写** 初始化物体
    /// </summary>
    /// <param name="wearItemData">实例化该物体时的自身数据</param>
    public override void InitialItem(PlayerWearItemDataClass wearItemData = null)
    {
        // The price is reset first, so a pooled instance reused with no matching data ends up
        // free.
        costMoney = 0;
        PlayerWearItemDataClass finalItemData = null;
        if (wearItemData != null)
        {
            // The catalogue entry, not the passed object, becomes the cached data; only
            // IsNeedCostMoney is copied from the argument. The result is null when no entry shares
            // the resource path.
            finalItemData = BaseSingleManage<GameManage>.Instance.TotalItemData.Find(
                (item) => item.ItemSceneIconResourcePath == wearItemData.ItemSceneIconResourcePath);
        }

        if (finalItemData != null)
        {
            finalItemData.IsNeedCostMoney = wearItemData.IsNeedCostMoney;
            // The price is fixed here: 200 when payment is needed, otherwise 0.
            finalItemData.BaseCostMoneyCount = finalItemData.IsNeedCostMoney ? 200 : 0;
            
            // A record is added only if none matches path, scene and distance, so initialising
            // again at the same spot adds no duplicate; the position is stored as a Vector2,
            // dropping z.
            if (BaseSingleManage<GameManage>.Instance.TotalHadCreatedItemData != null &&
                BaseSingleManage<GameManage>.Instance.TotalHadCreatedItemData.Find(
                    (item) => item.ItemSceneIconResourcePath == finalItemData.ItemSceneIconResourcePath &&
                              item.AtGameScene == BaseSingleManage<GameManage>.Instance.CurrentGameScene &&
                              Vector3.Distance(transform.position, item.PlayerWearItemTransformPosition) <= 10f) == null)
            {
                BaseSingleManage<GameManage>.Instance.TotalHadCreatedItemData.Add(new HadCreatedItemDataClass()
                {
                    ItemSceneIconResourcePath = finalItemData.ItemSceneIconResourcePath,
                    PlayerWearItemTransformPosition = (Vector2)transform.position,
                    AtGameScene = BaseSingleManage<GameManage>.Instance.CurrentGameScene,
                    IsNeedCostMoney = finalItemData.IsNeedCostMoney
                });
            }

            // This path is the pool key PushPool later uses.
            ItemPrefabPath = finalItemData.ItemSceneIconResourcePath;
            costMoney = finalItemData.BaseCostMoneyCount;
        }

        playerWearItemData = finalItemData;

        // Exactly one of the two effects is active, chosen by whether a price remains.
        ToolExpand.FindTransformByName(transform, "Effect_Stay")?.gameObject.SetActive(costMoney <= 0);
        ToolExpand.FindTransformByName(transform, "Effect_Store")?.gameObject.SetActive(costMoney > 0);
        
        //显示购买金额
        BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_ShopItemMoneyCountTextController>
            (transform, "Prefabs/UI/UI_MoneyCountText", costMoney > 0, CanvasUILayerEnum.中间层,
                null, (uic) =>
                {
                    // The price label receives this controller so it can read the price from it.
                    if (uic)
                    {
                        uic.InitMoneyCountText(this);
                    }
                }, false);
    }

    /// <summary>
    /// **重写** 将物体放回对象池当中
    /// </summary>
    public override void PushPool()
    {
        // When InitialItem never set a path, the object is only deactivated instead of being
        // handed to the pool.
        if (string.IsNullOrEmpty(ItemPrefabPath))
        {
            gameObject.SetActive(false);

            return;
        }
        
        BaseSingleManage<PoolManage>.Instance.Push(ItemPrefabPath, gameObject);
    }

    /// <summary>
    /// **重写** 显示交互UI
    /// 
    /// *显示的UI为物体简介 非购买金额显示UI!
    /// </summary>
    /// <param name="isShow"></param>
    public override void ShowInteractiveUI(bool isShow)
    {
        // Nothing is shown until InitialItem has cached catalogue data.
        if (playerWearItemData == null) return;

        // Showing needs every condition to hold, while a hide request always yields false.
        bool isShowUI = isShow ? AllowInteractive && !IsInteractiveing && NeedGetKey && AttachedTransform : false;
        
        // The panel is fetched with visibility false, and the callback's ShowHidePanel call
        // decides the final visibility.
        BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_ItemIntroductionPanelController>
            (BaseSingleManage<PlayerManage>.Instance.PlayerTransform, "Prefabs/UI/UI_ItemIntroductionPanel",
            false, CanvasUILayerEnum.中间层, null, (uic) =>
            {
                if (uic)
                {
                    if (isShowUI)
                    {
                        //计算UI出现的最右边不得超过画布的边界
                        float maxDistanceRangeX = uic.transform.GetComponent<RectTransform>().rect.width /
                                                  (BaseSingleManage<UIManage>.Instance.CanvasComponent
                                                      .referencePixelsPerUnit * 2f);
                        float posRangeX = Mathf.Clamp(BaseSingleManage<UIManage>.Instance.Canvas.position.x,
                            AttachedTransform.position.x - maxDistanceRangeX,
                            AttachedTransform.position.x + maxDistanceRangeX);
                        float posRangeY = AttachedTransform.position.y + 10f;
                        
                        // The panel root sits at the attached x, 10 units above the attached
                        // transform.
                        uic.transform.position = new Vector3(AttachedTransform.position.x, posRangeY);
                        // The clamped position and the current price go to the panel, so a bought
                        // kit reports a price of 0.
                        uic.ShowItemIntroduction(playerWearItemData, new Vector3(posRangeX, posRangeY), costMoney);
                    }
                    
                    uic.ShowHidePanel(isShowUI);
                }
            }, false);
    }
}
