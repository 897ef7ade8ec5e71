/*
 * A treasure box that offers the player a draw of three additional-attribute items taken from the
 * player's list, then opens a selection panel. The first open makes the draw. After that,
 * RandomChoosePlayerAdditionalAttributeItem can draw again while the box's AllowRandomCount is
 * above zero, and each draw uses up one. Items being offered are marked IsAttributeItemAppear so
 * that later draws skip them. EndInteractive clears those marks, stops the box from being used and
 * drops its list, and it also runs when the object is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static ToolExpand;

public class ChoosePlayerAdditionalAttributeInteractiveController : TreasureBoxInteractiveController
{
    /// <summary>
    /// 宝箱物体
    /// </summary>
    private Transform treasureBox;

    /// <summary>
    /// 允许进行随机的次数
    /// </summary>
    private readonly int allowRandomMaxCount = 2;

    /// <summary>
    /// 开箱子
    /// </summary>
    protected override void OpenTreasureBox()
    {
        // Opening needs interaction allowed and box data; the draw happens only when the box holds
        // no items yet, so reopening shows the same offer.
        if (!AllowInteractive) { return; }
        if (RandomMapTreasureBoxData == null) { return; }

        //如果为初次交互，则首先进行PlayerAdditionalAttributeItem属性物品的随机
        if (RandomMapTreasureBoxData.PlayerAdditionalAttributeItemList == null || RandomMapTreasureBoxData.PlayerAdditionalAttributeItemList.Count <= 0) { RandomChoosePlayerAdditionalAttributeItem(); }

        //显示角色附加属性物品的选取界面
        BaseSingleManage<GameManage>.Instance.ShowChoosePlayerAdditionalAttributePanel(this);
    }

    /// <summary>
    /// 初始化宝箱
    /// </summary>
    /// <param name="randomMapTreasureBoxData">这个宝箱的数据</param>
    public override void InitTreasureBox(RandomMapTreasureBoxDataClass randomMapTreasureBoxData)
    {
        //设定这个宝箱的数据
        base.InitTreasureBox(randomMapTreasureBoxData);
        // A negative AllowRandomCount counts as unset and becomes allowRandomMaxCount (2), which
        // allows two draws in total including the first.
        if (RandomMapTreasureBoxData == null) { return; }

        //初始化允许进行随机的次数
        if (RandomMapTreasureBoxData.AllowRandomCount < 0) { RandomMapTreasureBoxData.AllowRandomCount = allowRandomMaxCount; }

        //查找到宝箱物体
        if (!treasureBox) { treasureBox = ToolExpand.FindTransformByName(transform, $"TreasureBox_{BaseSingleManage<GameManage>.Instance.CurrentGameSceneName}"); }

        //激活宝箱物体
        if (treasureBox)
        {
            // Every sibling under the shared parent is turned off, so only the model matching the
            // current scene name stays visible.
            for (int i = 0; i < treasureBox.parent.childCount; i++) { treasureBox.parent.GetChild(i)?.gameObject.SetActive(false); }
            treasureBox.gameObject.SetActive(true);
        }

        //更新StrengthenTreasure的显示
        UpdateChoosePlayerAdditionalAttributeTreasure();
    }

    /// <summary>
    /// 更新ChooseStrengthenTreasure的显示
    /// </summary>
    private void UpdateChoosePlayerAdditionalAttributeTreasure()
    {
        // The active effect is visible exactly while AllowInteractive is true, so it goes off once
        // EndInteractive runs.
        if (treasureBox)
        {
            //显示宝箱打开效果
            ToolExpand.FindTransformByName(treasureBox, "Effect_Active")?.gameObject.SetActive(AllowInteractive);
        }
    }

    /// <summary>
    /// 随机选取角色附加属性物品
    /// </summary>
    public void RandomChoosePlayerAdditionalAttributeItem()
    {
        // The method does nothing without a player, the player's item list, box data, or draws
        // remaining.
        if (!BaseSingleManage<PlayerManage>.IsExistInstance || !BaseSingleManage<PlayerManage>.Instance.PlayerControl || BaseSingleManage<PlayerManage>.Instance.PlayerControl.FixedTotalPlayerAdditionalAttributeItemList == null || RandomMapTreasureBoxData == null || RandomMapTreasureBoxData.AllowRandomCount <= 0) { return; }

        //获取所有的可以抽取的PlayerAdditionalAttributeItemSaveFileDataClass
        List<PlayerAdditionalAttributeItemSaveFileDataClass> allCanUsePAAIList = new List<PlayerAdditionalAttributeItemSaveFileDataClass>();
        foreach (PlayerAdditionalAttributeItemSaveFileDataClass playerAdditionalAttributeItemSaveFileData in BaseSingleManage<PlayerManage>.Instance.PlayerControl.FixedTotalPlayerAdditionalAttributeItemList)
        {
            // Items flagged as checked, or already on offer in a box, are left out of the pool.
            if (playerAdditionalAttributeItemSaveFileData.IsAttributeItemCheck || playerAdditionalAttributeItemSaveFileData.IsAttributeItemAppear) { continue; }
            allCanUsePAAIList.Add(playerAdditionalAttributeItemSaveFileData);
        }
        // An empty pool leaves the box's list and draw count unchanged.
        if (allCanUsePAAIList.Count <= 0) { return; }

        //获取要抽取的PlayerAdditionalAttributeItem数量
        int randomMaxCount = 3;

        //获取随机的PlayerAdditionalAttributeItemList列表数据
        int tryRandomCount = 100;
        // The loop keeps adding until three items are collected. One budget of 100 retries is
        // shared by all picks, so once it runs out, the current pick is added without redrawing.
        List<PlayerAdditionalAttributeItemSaveFileDataClass> randomItemList = new List<PlayerAdditionalAttributeItemSaveFileDataClass>();
        PlayerAdditionalAttributeItemSaveFileDataClass playerAdditionalAttributeItemSaveFileData_Child = allCanUsePAAIList[UnityEngine.Random.Range(0, allCanUsePAAIList.Count)];
        while (randomItemList.Count < randomMaxCount)
        {
            // An item already in this draw is redrawn, and each redraw costs one retry.
            while (randomItemList.Contains(playerAdditionalAttributeItemSaveFileData_Child) && tryRandomCount > 0)
            {
                playerAdditionalAttributeItemSaveFileData_Child = allCanUsePAAIList[UnityEngine.Random.Range(0, allCanUsePAAIList.Count)];
                tryRandomCount--;
            }

            // Each chosen item is marked as on offer before it is added.
            playerAdditionalAttributeItemSaveFileData_Child.IsAttributeItemAppear = true;
            randomItemList.Add(playerAdditionalAttributeItemSaveFileData_Child);
        }

        //重置角色附加属性物品出现的状态
        ResetPlayerAdditionalAttributeItemAppear();

        RandomMapTreasureBoxData.PlayerAdditionalAttributeItemList = randomItemList;
        // With the default of 2, the first open leaves one draw, and a second draw leaves none.
        RandomMapTreasureBoxData.AllowRandomCount--;
    }

    /// <summary>
    /// 重置角色附加属性物品出现的状态
    /// </summary>
    private void ResetPlayerAdditionalAttributeItemAppear()
    {
        if (RandomMapTreasureBoxData != null && RandomMapTreasureBoxData.PlayerAdditionalAttributeItemList != null && RandomMapTreasureBoxData.PlayerAdditionalAttributeItemList.Count > 0)
        {
            foreach (PlayerAdditionalAttributeItemSaveFileDataClass playerAdditionalAttributeItemSaveFileData in RandomMapTreasureBoxData.PlayerAdditionalAttributeItemList)
            {
                // Clearing the marks returns these items to the pool for later draws.
                playerAdditionalAttributeItemSaveFileData.IsAttributeItemAppear = false;
            }
        }
    }

    /// <summary>
    /// 结束交互
    /// </summary>
    public void EndInteractive()
    {
        //不允许进行操作
        AllowInteractive = false;

        //重置角色附加属性物品出现的状态
        ResetPlayerAdditionalAttributeItemAppear();

        //不允许使用宝箱并清除相关数据
        if (RandomMapTreasureBoxData != null) { RandomMapTreasureBoxData.IsAllowUse = false; RandomMapTreasureBoxData.PlayerAdditionalAttributeItemList = null; }

        //更新ChooseStrengthenTreasure的显示
        UpdateChoosePlayerAdditionalAttributeTreasure();
    }

    /// <summary>
    /// 在物体销毁时释放资源
    /// </summary>
    private void OnDestroy()
    {
        //结束交互
        EndInteractive();
    }
}
