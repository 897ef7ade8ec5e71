/*
 * Sets up the transfer station room between scenes. On the first build of the first game scene it
 * gives free items. Every unlocked start item is laid out in a row, and extra weapons and items
 * drawn from the player's bonus counts are placed at chest points, opening each chest used. On
 * every build it shows as many chests open as the bonus counts cover. It also points the
 * load-scene interaction at the next scene and, until that tutorial has ended, opens the
 * pickup-key tutorial panel at the player's start point. Items are fetched from PoolManage and
 * marked as free.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 随机地图中转站控制脚本
/// </summary>
public class TransferStationRoomController : RandomMapRoomController
{
    public override void CreateRoomPrefab(int trophyMoneyCount, GameObject[] createEnemyPrefabs, bool isFirstCreate = true)
    {
        // Without GameManage nothing is set up, since scene and item data all come from it.
        if (!BaseSingleManage<GameManage>.IsExistInstance)
        {
            return;
        }

        // Bonus counts stay 0 when the player data or either count object is missing, so no extra
        // items or open chests result.
        int playerAdditionalWeaponCreateCount = 0, playerAdditionalItemCreateCount = 0;
        if (BaseSingleManage<PlayerManage>.IsExistInstance && BaseSingleManage<PlayerManage>.Instance.PlayerData != null)
        {
            if (BaseSingleManage<PlayerManage>.Instance.PlayerData.StartAdditionalWeaponCount != null)
            {
                playerAdditionalWeaponCreateCount += BaseSingleManage<PlayerManage>.Instance.PlayerData.StartAdditionalWeaponCount.CurrentCount;
            }
            if (BaseSingleManage<PlayerManage>.Instance.PlayerData.StartAdditionalItemCount != null)
            {
                playerAdditionalItemCreateCount += BaseSingleManage<PlayerManage>.Instance.PlayerData.StartAdditionalItemCount.CurrentCount;
            }
        }

        Transform playerAdditionalWeaponPointsParent = transform.FindTransformByName("PlayerAdditionalWeaponPoints");
        Transform playerAdditionalItemPointsParent = transform.FindTransformByName("PlayerAdditionalItemPoints");

        // 如果是第一次创建地图且是创建第一个游戏场景
        if (isFirstCreate && BaseSingleManage<GameManage>.Instance.NextGameScene == BaseSingleManage<GameManage>.Instance.BaseNextGameScene)
        {
            #region 角色装备创建
            // Start items are placed only when the room is first built for the base next scene,
            // which is read here as the start of a run.
            Transform startPlayerWearItemCreatePoint = transform.FindTransformByName("StartPlayerWearItemCreatePoint");
            List<PlayerWearItemDataClass> totalItemDataList = BaseSingleManage<GameManage>.Instance.TotalItemData;
            if (totalItemDataList != null && totalItemDataList.Count > 0)
            {
                if (startPlayerWearItemCreatePoint)
                {
                    // Items are spaced 2.5 units apart to the right, starting 2.5 from the point:
                    // the first at +2.5, the second at +5, the third at +7.5.
                    float createPointOffsetValue = 2.5f;
                    foreach (PlayerWearItemDataClass playerWearItemData in totalItemDataList)
                    {
                        if (playerWearItemData.IsUnlock && playerWearItemData.IsCreateAtStart)
                        {
                            PlayerWearItemDataClass playerWearItemData_Copy = playerWearItemData;
                            CreatePlayerWearItem(playerWearItemData_Copy, startPlayerWearItemCreatePoint.position + Vector3.right * createPointOffsetValue);
                            // 创建坐标偏移
                            createPointOffsetValue += 2.5f;
                        }
                    }
                }
                // 额外武器创建
                CreatePlayerAdditionalWearItem(playerAdditionalWeaponCreateCount, ItemTypeEnum.武器);
                // 额外道具创建
                CreatePlayerAdditionalWearItem(playerAdditionalItemCreateCount, ItemTypeEnum.道具);
            }
            #endregion
        }

        // 额外武器创建点
        if (playerAdditionalWeaponPointsParent && playerAdditionalWeaponPointsParent.childCount > 0)
        {
            // 额外武器创建
            for (int i = 0; i < playerAdditionalWeaponCreateCount && i < playerAdditionalWeaponPointsParent.childCount; i++)
            {
                // On every build the first N chests are shown open, capped by how many chest
                // points exist. A count of 2 with 3 points opens chests 0 and 1; a count of 5
                // opens all 3.
                Transform playerAdditionalWeaponPoint = playerAdditionalWeaponPointsParent.GetChild(i);
                if (playerAdditionalWeaponPoint)
                {
                    Transform boxSprite_Open = playerAdditionalWeaponPoint.FindTransformByName("BoxSprite_Open");
                    boxSprite_Open?.gameObject.SetActive(true);
                }
            }
        }

        // 额外道具创建点
        if (playerAdditionalItemPointsParent && playerAdditionalItemPointsParent.childCount > 0)
        {
            // 额外道具创建
            for (int i = 0; i < playerAdditionalItemCreateCount && i < playerAdditionalItemPointsParent.childCount; i++)
            {
                Transform playerAdditionalItemPoint = playerAdditionalItemPointsParent.GetChild(i);
                if (playerAdditionalItemPoint)
                {
                    Transform boxSprite_Open = playerAdditionalItemPoint.FindTransformByName("BoxSprite_Open");
                    boxSprite_Open?.gameObject.SetActive(true);
                }
            }
        }

        // 创建加载游戏场景交互
        Transform loadGameSceneInteractive_NextGameScene = transform.FindTransformByName("LoadGameSceneInteractive_NextGameScene");
        if (loadGameSceneInteractive_NextGameScene)
        {
            LoadGameSceneInteractiveController loadGameSceneInteractiveController = loadGameSceneInteractive_NextGameScene.GetComponent<LoadGameSceneInteractiveController>();
            if (loadGameSceneInteractiveController)
            {
                // The next-scene interaction is set up on every build, with
                // GameManage.NextGameScene as its target.
                loadGameSceneInteractiveController.InitLoadGameSceneInteractive(false, BaseSingleManage<GameManage>.Instance.NextGameScene, true);
            }
        }
        // 是否结束强制拾取按键教程
        if (!BaseSingleManage<GameManage>.Instance.IsEndTeachingGetKey)
        {
            // The tutorial panel opens on the bottom canvas layer while IsEndTeachingGetKey is
            // false; the callback then places it at the room's PlayerCreatePoint.
            BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_TeachingGetKeyPanelController>(BaseSingleManage<PlayerManage>.Instance.PlayerTransform, "Prefabs/UI/UI_TeachingGetKeyPanel", true, CanvasUILayerEnum.底层, BaseSingleManage<PlayerManage>.Instance.PlayerControl, (uic) =>
            {
                if (!uic)
                {
                    return;
                }
                // 获取玩家创建点Transform变量
                Transform playerCreatePoint = transform.FindTransformByName("PlayerCreatePoint");
                // Without a panel or a PlayerCreatePoint the panel is left uninitialised.
                if (!playerCreatePoint)
                {
                    return;
                }
                // 初始化强制拾取按键教程面板
                uic.InitTeachingGetKeyPanel(playerCreatePoint.position);
            });
        }
    }

    /// <summary>
    /// 创建玩家额外装备
    /// </summary>
    /// <param name="creatCount">装备创建数量</param>
    /// <param name="itemType">道具类型</param>
    public void CreatePlayerAdditionalWearItem(int creatCount, ItemTypeEnum itemType)
    {
        Transform createItemPoints = null;
        // Only weapon and item types have chest point groups; any other type finds none and
        // returns without creating anything.
        switch (itemType)
        {
            case ItemTypeEnum.武器:
                createItemPoints = transform.FindTransformByName("PlayerAdditionalWeaponPoints");
                break;
            case ItemTypeEnum.道具:
                createItemPoints = transform.FindTransformByName("PlayerAdditionalItemPoints");
                break;
            default:
                break;
        }
        if (!createItemPoints)
        {
            return;
        }
        List<PlayerWearItemDataClass> totalItemDataList = BaseSingleManage<GameManage>.Instance.TotalItemData;
        if (createItemPoints && createItemPoints.childCount > 0)
        {
            // 额外武器创建
            for (int i = 0; i < creatCount; i++)
            {
                // Up to 1000 redraws look for an unlocked item of the requested type that is not
                // already created, not worn, and not a start item. When the count runs out, the
                // last draw is used as it is.
                int forCount = 1000;
                PlayerWearItemDataClass playerWearItemData = totalItemDataList[Random.Range(0, totalItemDataList.Count)];
                while ((playerWearItemData.PlayerWearItemType != itemType
                    || (!playerWearItemData.IsUnlock)
                    || BaseSingleManage<GameManage>.Instance.TotalHadCreatedItemData.Exists(item => item.ItemSceneIconResourcePath == playerWearItemData.ItemSceneIconResourcePath)
                    || CheckPlayerWearItem(playerWearItemData)
                    || playerWearItemData.IsCreateAtStart) && forCount > 0)
                {
                    forCount--;
                    playerWearItemData = totalItemDataList[Random.Range(0, totalItemDataList.Count)];
                }

                // The first chest whose open sprite is still hidden supplies the position and is
                // marked open. Once every chest is open, the item falls back to the room's own
                // position.
                Vector3 createPosition = transform.position;
                // 获取首个未开启宝箱的创建位置并开启宝箱
                for (int j = 0; j < createItemPoints.childCount; j++)
                {
                    Transform createItemPoint = createItemPoints.GetChild(j);
                    if (createItemPoint)
                    {
                        Transform boxSprite_Open = createItemPoint.FindTransformByName("BoxSprite_Open");
                        if (boxSprite_Open && !boxSprite_Open.gameObject.activeSelf)
                        {
                            createPosition = createItemPoint.position;
                            boxSprite_Open.gameObject.SetActive(true);
                            break;
                        }
                    }
                }

                // The chosen item is spawned at once; placement only depends on which chests were
                // open beforehand.
                CreatePlayerWearItem(playerWearItemData, createPosition);
            }
        }
    }

    /// <summary>
    /// 创造玩家装备
    /// </summary>
    /// <param name="playerWearItemData">玩家装备数据类</param>
    /// <param name="createPosition">创建位置</param>
    private void CreatePlayerWearItem(PlayerWearItemDataClass playerWearItemData, Vector3 createPosition)
    {
        if (playerWearItemData != null)
        {
            // The item is looked up again by resource path in TotalItemData, so the matching entry
            // from that list is the one initialised; no match means nothing is created.
            playerWearItemData = BaseSingleManage<GameManage>.Instance.TotalItemData.Find(item => item.ItemSceneIconResourcePath == playerWearItemData.ItemSceneIconResourcePath);
        }

        if (playerWearItemData == null)
        {
            return;
        }
        string prefabsPath = playerWearItemData.ItemSceneIconResourcePath;
        BaseSingleManage<PoolManage>.Instance.Get<GameObject>(prefabsPath, createPosition, (go) =>
        {
            ItemController itemController = go.GetComponent<ItemController>();
            if (itemController)
            {
                // Transfer station items are marked as free, the opposite of shop goods.
                playerWearItemData.IsNeedCostMoney = false;
                itemController.InitialItem(playerWearItemData);
            }

            // 控制道具显示
            go.SetActive(true);
        });
    }

    /// <summary>
    /// 检查玩家装备
    /// </summary>
    /// <param name="itemData">道具数据</param>
    /// <returns>检查玩家装备布尔值</returns>
    private bool CheckPlayerWearItem(PlayerWearItemDataClass itemData)
    {
        // 搜索已装备装备列表
        foreach (ToolExpand.IPlayerWearItemController wearItemController in BaseSingleManage<PlayerManage>.Instance.PlayerData.PlayerWearItem)
        {
            // Same check as the shop: a match on the equipped prefab path means the player already
            // wears this item.
            if (wearItemController != null)
            {
                if (itemData.ItemSceneIconResourcePath == wearItemController.AttachedItemPrefabsPath)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
