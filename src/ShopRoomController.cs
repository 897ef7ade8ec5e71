/*
 * Builds a shop room in the random map and plays shop music while the player is inside its area.
 * CreateRoomPrefab shows only the shop object for the current game scene, on every build. On the
 * first build it also places the teleport points and lays out six distinct random weapons or items
 * for sale, plus a medical kit. No enemies are created here. Start works out the room's area from
 * its RectTransform and creates a stopped background-music source. Update then plays that music
 * and mutes the main camera's audio while the player is inside the area, and reverses this when
 * they leave.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 随机地图商店控制脚本
/// </summary>
public class ShopRoomController : RandomMapRoomController
{
    /// <summary>
    /// 商店商品数据列表
    /// </summary>
    private List<PlayerWearItemDataClass> shopItemDataList;

    /// <summary>
    /// The room area comes from the RectTransform, and the music source arrives later through the
    /// SoundManage callback; Update does nothing until that source exists.
    /// </summary>
    private void Start()
    {
        // 获取矩形数据
        RectTransform selfRect = GetComponent<RectTransform>();
        if (selfRect)
        {
            // Rect wants its lower-left corner, so half the size is taken off the centre. An
            // anchoredPosition of (100, 50) with size (40, 20) covers x 80..120 and y 40..60.
            shopRoomRect = new Rect(selfRect.anchoredPosition - selfRect.rect.size / 2, selfRect.rect.size);
        }
        // The source is created stopped, with playOnAwake off, so music starts only when Update
        // finds the player inside the shop.
        BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, gameObject, "BackGroundMusic/Shop", (audioSource) =>
        {
            backGroundMusicAudioSource = audioSource;
            backGroundMusicAudioSource.playOnAwake = false;
            backGroundMusicAudioSource.mute = BaseSingleManage<SettingManage>.Instance.SettingSoundData.IsBackGroundMusicMute;
            backGroundMusicAudioSource.Stop();
        });
    }

    private void Update()
    {
        if (!backGroundMusicAudioSource || !BaseSingleManage<PlayerManage>.IsExistInstance || !BaseSingleManage<PlayerManage>.Instance.PlayerControl)
        {
            return;
        }
        PlayerController bPlayer = BaseSingleManage<PlayerManage>.Instance.PlayerControl;
        // Rect.Contains takes the player's X and Y, so Z has no effect on whether the player
        // counts as inside.
        if (shopRoomRect.Contains(bPlayer.transform.position))
        {
            // 静音设置
            backGroundMusicAudioSource.mute = BaseSingleManage<SettingManage>.Instance.SettingSoundData.IsBackGroundMusicMute;
            BaseSingleManage<SoundManage>.Instance.SetMainCameraAudioSourceMute(true);
            // 控制播放
            if (!backGroundMusicAudioSource.isPlaying)
            {
                backGroundMusicAudioSource.Play();
            }
        }
        else
        {
            if (backGroundMusicAudioSource.isPlaying)
            {
                backGroundMusicAudioSource.mute = true;
                backGroundMusicAudioSource.Stop();
                // Only the frame the music is stopped gives the main camera audio back, muted or
                // not according to the background-music setting.
                BaseSingleManage<SoundManage>.Instance.SetMainCameraAudioSourceMute(BaseSingleManage<SettingManage>.Instance.SettingSoundData.IsBackGroundMusicMute);
            }
        }
    }
    public override void CreateRoomPrefab(int trophyMoneyCount, GameObject[] createEnemyPrefabs, bool isFirstCreate = true)
    {
        #region 商店控制
        // Every sibling of the shop object for the current scene is hidden and that one is shown,
        // so a single scene's shop stays visible. This runs on every build, before the first-build
        // check.
        Transform shopObjectParent = transform.FindTransformByName("Shop_" + BaseSingleManage<GameManage>.Instance.CurrentGameSceneName);
        if (shopObjectParent)
        {
            for (int i = 0; i < shopObjectParent.parent.childCount; i++)
            {
                shopObjectParent.parent.GetChild(i)?.gameObject.SetActive(false);
            }
            shopObjectParent.gameObject.SetActive(true);
        }
        #endregion
        // 如果不是第一次创建，则取消执行
        if (!isFirstCreate)
        {
            // Items and teleport points are created once; later builds only redo the shop
            // visibility above.
            return;
        }
        #region 传送点
        // 获取道具传送点创建点列表
        Transform teleportCreatePointListParent = transform.FindTransformByName("ItemTeleportCreatePoints");
        // 如果存在道具传送点列表
        if (teleportCreatePointListParent && teleportCreatePointListParent.childCount > 0)
        {
            // 遍历所有道具传送点
            for (int i = 0; i < teleportCreatePointListParent.childCount; i++)
            {
                // 获取道具传送点坐标
                Vector3 teleportPoint = teleportCreatePointListParent.GetChild(i).position;
                // 射线侦测地面坐标
                if (Physics.Raycast(new Ray(teleportPoint, Vector3.down), out RaycastHit hit, 100, LayerMask.GetMask("SceneObjectLayer")))
                {
                    // 如果侦测到的物体存在
                    if (hit.transform)
                    {
                        // 如果侦测到的物体为地面，则获取精确的Y轴高度
                        if (hit.transform.CompareTag("Ground") || hit.transform.CompareTag("ThroughGround"))
                        {
                            // Same ground snapping as the base room: a Ground or ThroughGround hit
                            // within 100 units sets the height.
                            teleportPoint.y = hit.point.y;
                        }
                    }
                }
                // 创建房间传送点
                BaseSingleManage<RandomMapManage>.Instance.CreateRoomTeleportPoint(teleportPoint);
            }
        }
        #endregion

        #region 商品创建
        List<PlayerWearItemDataClass> totalItemDataList = BaseSingleManage<GameManage>.Instance.TotalItemData;
        Vector3 shopItemCreateCenterPoint = transform.position;
        Transform shopItemCreatePoint = transform.FindTransformByName("ShopItemCreatePoint");
        if (shopItemCreatePoint)
        {
            shopItemCreateCenterPoint = shopItemCreatePoint.position;
        }
        // The list holds this shop's picks so the same item cannot be offered twice.
        shopItemDataList = new List<PlayerWearItemDataClass>();
        Vector3 shopCreatePoint = shopItemCreateCenterPoint;
        for (int i = 0; i < maxShopWearItemCount; i++)
        {
            // Each slot redraws up to 1000 times until the item is unlocked, not already in the
            // shop, not already created, not worn by the player, and a weapon or item. When the
            // count runs out, the last draw is used as it is.
            int forCount = 1000;
            PlayerWearItemDataClass shopItemData = totalItemDataList[Random.Range(0, totalItemDataList.Count)];
            while ((shopItemDataList.Contains(shopItemData)
                || !shopItemData.IsUnlock
                || BaseSingleManage<GameManage>.Instance.TotalHadCreatedItemData.Exists(item => item.ItemSceneIconResourcePath == shopItemData.ItemSceneIconResourcePath)
                || CheckPlayerWearItem(shopItemData)
                || (shopItemData.PlayerWearItemType != ItemTypeEnum.武器 && shopItemData.PlayerWearItemType != ItemTypeEnum.道具)) && forCount > 0)
            {
                forCount--;
                shopItemData = totalItemDataList[Random.Range(0, totalItemDataList.Count)];
            }
            Debug.Log(forCount);
            shopItemDataList.Add(shopItemData);
            // Integer halving spreads slots out from the centre in steps of 5. For i = 0..5 the
            // offsets are 0, -5, +5, -10, +10, -15.
            shopCreatePoint = shopItemCreateCenterPoint + Vector3.right * ((i + 1) / 2) * 5 * (i % 2 == 0 ? 1 : -1);

            BaseSingleManage<PoolManage>.Instance.Get<GameObject>(shopItemData.ItemSceneIconResourcePath, shopCreatePoint, (go) =>
            {
                ItemController itemController = go.GetComponent<ItemController>();
                if (itemController)
                {
                    // Shop goods are marked as costing money before InitialItem, unlike free items
                    // elsewhere that set this flag to false.
                    shopItemData.IsNeedCostMoney = true;
                    itemController.InitialItem(shopItemData);
                }

                // 控制道具显示
                go.SetActive(true);
            });
        }

        PlayerWearItemDataClass shopItemData_ShopMedicalKit = BaseSingleManage<GameManage>.Instance.TotalItemData.Find(item => item.ItemSceneIconResourcePath == "Prefabs/Item/Item_ShopMedicalKit");
        // With six slots the kit goes at ((6 + 2) / 2) * 5 = 20 to the left, one step past the
        // last left slot at -15.
        shopCreatePoint = shopItemCreateCenterPoint + Vector3.right * ((maxShopWearItemCount + 2) / 2) * 5 * -1;
        // 创建医药箱
        BaseSingleManage<PoolManage>.Instance.Get<GameObject>(shopItemData_ShopMedicalKit.ItemSceneIconResourcePath, shopCreatePoint, (go) =>
        {
            ItemController itemController = go.GetComponent<ItemController>();
            if (itemController)
            {
                shopItemData_ShopMedicalKit.IsNeedCostMoney = true;
                itemController.InitialItem(shopItemData_ShopMedicalKit);
            }

            // 控制道具显示
            go.SetActive(true);
        });
        #endregion
    }

    /// <summary>
    /// 最大商店装备数量
    /// </summary>
    private int maxShopWearItemCount = 6;
    /// <summary>
    /// 商店背景音乐音频源脚本
    /// </summary>
    private AudioSource backGroundMusicAudioSource;
    /// <summary>
    /// 商店范围
    /// </summary>
    private Rect shopRoomRect;
    /// <summary>
    /// 检查商店装备是否存在角色已装备装备
    /// </summary>
    /// <param name="shopItemData">商店装备数据</param>
    private bool CheckPlayerWearItem(PlayerWearItemDataClass shopItemData)
    {
        // An item counts as worn when its scene resource path matches the prefab path of any
        // non-null equipped item.
        foreach (ToolExpand.IPlayerWearItemController wearItemController in BaseSingleManage<PlayerManage>.Instance.PlayerData.PlayerWearItem)
        {
            if (wearItemController != null)
            {
                if (shopItemData.ItemSceneIconResourcePath == wearItemController.AttachedItemPrefabsPath)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
