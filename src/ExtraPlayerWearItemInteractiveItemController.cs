/*
 * A treasure box variant that drops one free wearable item. On init it shows only the child model
 * named after the current scene and sets its usable or used marker. On open it marks the box as
 * used for this map. It then draws a random unlocked weapon or prop 70% of the time, or a medical
 * kit otherwise, and launches the item from the object pool upward out of the box.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 额外玩家穿戴物品交互物品控制器
/// </summary>
public class ExtraPlayerWearItemInteractiveItemController : TreasureBoxInteractiveController
{
    /// <summary>
    /// Cached the first time InitTreasureBox finds it; null if no child matches the scene name.
    /// </summary>
    private Transform treasureBox;

    /// <summary>
    /// 初始化宝箱
    /// </summary>
    public override void InitTreasureBox(RandomMapTreasureBoxDataClass randomMapTreasureBoxData)
    {
        // The base call runs first, so the null check below sees the data it stores.
        base.InitTreasureBox(randomMapTreasureBoxData);
        // 判断随机地图宝箱数据是否为空
        if (RandomMapTreasureBoxData == null)
            return;
        if (!treasureBox)
        {
            treasureBox = transform.FindTransformByName("TreasureBox_" + BaseSingleManage<GameManage>.Instance.CurrentGameSceneName);
        }
        if (treasureBox)
        {
            // Every sibling under the shared parent is hidden, the chosen one included, and only
            // the chosen one is turned back on, so a single scene variant stays visible.
            for (int i = 0; i < treasureBox.parent.childCount; i++)
            {
                treasureBox.parent.GetChild(i)?.gameObject.SetActive(false);
            }
            treasureBox.gameObject.SetActive(true);
        }
        UpdateChooseStrengthenTreasure();
    }
    /// <summary>
    /// 开启宝箱
    /// </summary>
    protected override void OpenTreasureBox()
    {
        // 判断随机地图宝箱数据是否为空
        if (RandomMapTreasureBoxData == null)
            return;
        if (!AllowInteractive || IsInteractiveing)
            return;
        // Setting both flags before the item spawns stops a second open, and marks this box's map
        // data as used.
        IsInteractiveing = true;
        RandomMapTreasureBoxData.IsAllowUse = false;
        PlayerWearItemDataClass itemData = null;
        // A 70% draw picks a random weapon or prop; the other 30% gives the medical kit.
        if (ToolExpand.RandomProbability(70))
        {
            List<PlayerWearItemDataClass> totalItemData = BaseSingleManage<GameManage>.Instance.TotalItemData;
            // 确保物品数据不为空且有可用物品数据
            if (totalItemData != null && totalItemData.Count > 0)
            {
                // 进入随机判断物品类型是否为武器或者道具，否则重新取一次随机武器
                int maxCount = 1000;
                // Redraws while the pick is locked or is neither a weapon nor a prop. After 1000
                // redraws the loop stops and keeps the last pick as it is.
                itemData = totalItemData[UnityEngine.Random.Range(0, totalItemData.Count)];
                while ((!itemData.IsUnlock || (itemData.PlayerWearItemType != ItemTypeEnum.武器 && itemData.PlayerWearItemType != ItemTypeEnum.道具)) && maxCount > 0)
                {
                    maxCount--;
                    itemData = totalItemData[UnityEngine.Random.Range(0, totalItemData.Count)];
                }
            }
        }
        else
        {
            // Find returns null when no entry has that path, and then nothing spawns.
            itemData = BaseSingleManage<GameManage>.Instance.TotalItemData.Find((item) => { return item.ItemSceneIconResourcePath == "Prefabs/Item/Item_ShopMedicalKit"; });
        }
        if (itemData != null)
        {
            // 从对象池中获取物品
            BaseSingleManage<PoolManage>.Instance.Get<GameObject>(itemData.ItemSceneIconResourcePath, (Vector2)transform.position, (go) =>
            {
                ItemController itemController = go.GetComponent<ItemController>();
                if (itemController)
                {
                    // itemData is the same object held in TotalItemData, so this clears the cost
                    // on that shared entry before the item is set up.
                    itemData.IsNeedCostMoney = false;
                    itemController.InitialItem(itemData);
                }
                go.SetActive(true);
                Rigidbody rb = go.GetComponent<Rigidbody>();
                if (rb)
                {
                    // Gives the spawned item an upward speed of 17.5 so it pops out of the box.
                    rb.velocity = new Vector3(0f, 17.5f);
                }
            }, true);
        }
        // Runs after IsInteractiveing was set, so an opened box switches to its used marker.
        UpdateChooseStrengthenTreasure();
    }
    private void UpdateChooseStrengthenTreasure()
    {
        if (treasureBox)
        {
            // AllowUse shows while the box is unopened and NotAllowUse after, and a missing child
            // is skipped.
            treasureBox.FindTransformByName("AllowUse")?.gameObject.SetActive(!IsInteractiveing);
            treasureBox.FindTransformByName("NotAllowUse")?.gameObject.SetActive(IsInteractiveing);
        }
    }
}
