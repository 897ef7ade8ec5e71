using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RandomMapController : MonoBehaviour
{
    /// <summary>
    /// Snapshot of the current map, recreated by every CreateRandomMap call; CreateTreasureBox and
    /// SaveRandomMapLoadGameSceneTeleportData append to it afterwards, and the
    /// SaveFileRandomMapData property exposes it through SaveFileData().
    /// </summary>
    private RandomMapDataClass saveFileRandomMapData;
    private GameObject[] mapStartingPointPrefabs;
    private GameObject[] randomMap_BranchPrefabs;
    private GameObject[] randomMap_NormalPrefabs;
    /// <summary>
    /// Holds only end-point groups that loaded at least one prefab, so a random index into it
    /// always yields a non-empty array.
    /// </summary>
    private List<GameObject[]> mapEndPointPrefabSets;
    private GameObject[] currentMapEndPointPrefabs;
    private GameObject[] enemyCreatePrefabs;
    /// <summary>
    /// Maps each loaded prefab array, by reference, to the Resources folder it came from; a room's
    /// saved path is that folder plus "/" plus the prefab name, so lookups only work with the exact
    /// arrays loaded in LoadRandomMapData.
    /// </summary>
    private Dictionary<GameObject[], string> resourcePrefabsPathDictionary;
    /// <summary>
    /// Every placed room in placement order; used for overlap tests and duplicate-name checks, and
    /// truncated from a failed room onward when CreateNextRandomMap backtracks.
    /// </summary>
    private List<RandomMapRectClass> randomMapRectClassList;
    private RectTransform mapContent;
    private UIController miniMapController;
    private RectTransform miniMap;
    private RectTransform miniMapContent;
    private RectTransform baseMiniMapContent;
    private RectTransform miniPlayerUI;
    private RectTransform additionalMiniMapContent;
    private RectTransform showUIPanel;
    /// <summary>
    /// Last marker position written by UpdateMiniPlayerUIPosition, used to skip all work when the
    /// player has not moved.
    /// </summary>
    private Vector3 playerUIPosition;
    /// <summary>
    /// Total scroll applied to miniMapContent to keep the marker near the centre; it is subtracted
    /// from world positions to get marker and icon coordinates, and CreateRandomMap resets it to
    /// zero.
    /// </summary>
    private Vector3 totalOffset;
    private RectTransform fogImageTransform;
    /// <summary>
    /// Fog mask with one pixel per mini-map unit; black pixels hide the map and pixels set to
    /// Color.clear reveal it.
    /// </summary>
    private Texture2D fogTexture;
    /// <summary>
    /// Zoom factor of the full map panel, kept within defaultMapZoom to 5 by ZoomMap.
    /// </summary>
    private float currentMapZoom;
    /// <summary>
    /// True while the full map panel shows the mini-map; it stops marker tracking and fog clearing
    /// until ResetMiniMap sets it back to false.
    /// </summary>
    private bool isShowMap;
    /// <summary>
    /// Set by ConfirmTargetTeleportPoint and cleared when the map panel is opened; while set,
    /// ChooseTeleportPoint does not restart the selection from the current point.
    /// </summary>
    private bool isConfirmTeleport;
    /// <summary>
    /// World position of the teleport point from which the map was opened in teleport mode;
    /// selection only works when this key is in allowTeleportPointDictionary.
    /// </summary>
    private Vector3 currentTeleportPoint;
    /// <summary>
    /// Currently highlighted teleport destination; Vector3.negativeInfinity means no selection and
    /// is written by CancelTeleportMode.
    /// </summary>
    private Vector3 targetTeleportPoint;
    private UIController teleportLineUIController;
    private int randomIndex;
    private GameObject shopRoomPrefab;
    /// <summary>
    /// Shop rooms still to place during generation; decremented when a shop is chosen and
    /// incremented again for each room named "ShopRoom" destroyed while backtracking.
    /// </summary>
    private int createShopRoomCount;
    /// <summary>
    /// Remaining quota of TreasureBoxTypeEnum.强化宝箱 boxes; CreateTreasureBox consumes it, and it is
    /// re-rolled to 4, 5 or 6 for each generated map.
    /// </summary>
    private int strengthenTreasureBoxMaxCount;
    /// <summary>
    /// Remaining quota of TreasureBoxTypeEnum.属性宝箱 boxes, refilled from
    /// additionalAttributeTreasureBoxMaxCount for each generated map.
    /// </summary>
    private int additionalAttributeTreasureBoxCount;
    /// <summary>
    /// Only used to derive the per-room enemy health increase, split evenly across the non-shop
    /// route rooms.
    /// </summary>
    private int totalEnemyTrophyMoneyCount;
    /// <summary>
    /// Route depth at which the branch group is used; -1 when the scene has no branch prefabs,
    /// which also disables early end-point rooms in CreateNextRandomMap.
    /// </summary>
    private int branchRandomMapIndex = -1;
    /// <summary>
    /// Teleport points the player may teleport to, keyed by world position; values are the same
    /// icon objects stored in teleportPointDictionary.
    /// </summary>
    private Dictionary<Vector3, RectTransform> allowTeleportPointDictionary = new Dictionary<Vector3, RectTransform>();
    /// <summary>
    /// Every teleport point that was spawned, keyed by the world position it was requested at,
    /// mapped to its mini-map icon.
    /// </summary>
    private Dictionary<Vector3, RectTransform> teleportPointDictionary = new Dictionary<Vector3, RectTransform>();
    /// <summary>
    /// Radius of fog cleared around the marker, in fog-texture pixels.
    /// </summary>
    private float clearFogRadius = 25f;
    private readonly float defaultMapZoom = 2f;
    /// <summary>
    /// These four flags make stick or key input select one teleport point per press; each is
    /// cleared when its direction fires and set again when that axis returns to zero.
    /// </summary>
    private bool allowUp = true;
    private bool allowDown = true;
    private bool allowLeft = true;
    private bool allowRight = true;
    /// <summary>
    /// Depth at which a route ends with an end-point room; generation overwrites it with 6 in the
    /// Forest scene and 7 elsewhere.
    /// </summary>
    private int totalRouteMapCount = 4;
    private readonly string shopRoomPrefabPath = "Prefabs/RandomMap/SpecialRoom/ShopRoom";
    /// <summary>
    /// Set during generation to false only when the active scene is TransferStation.
    /// </summary>
    private bool hadCreateBossRoom = true;
    private readonly int additionalAttributeTreasureBoxMaxCount = 2;

    /// <summary>
    /// Null until a map has been created, because of the null-conditional call.
    /// </summary>
    public RandomMapDataClass SaveFileRandomMapData => saveFileRandomMapData?.SaveFileData();

    public bool IsAllowTeleportInteractive
    {
        get
        {
            // More than one unlocked point is needed, because a point cannot be chosen as a
            // destination from itself.
            if (allowTeleportPointDictionary == null || allowTeleportPointDictionary.Count <= 1) return false;
            return true;
        }
    }

    public Vector2 MapSizeDelta => miniMapContent.sizeDelta;

    /// <summary>
    /// Pass saved data to rebuild that map, or null to generate a new one from the prefabs under
    /// "Prefabs/RandomMap/&lt;active scene name&gt;/".
    /// </summary>
    public void LoadRandomMapData(RandomMapDataClass randomMapData = null)
    {
        string prefabPath = "Prefabs/RandomMap/";
        Scene currentScene = SceneManager.GetActiveScene();
        prefabPath += currentScene.name + "/";

        #region 加载随机地图的预制体

        // Recreated on every call so that a load in another scene starts with no groups or folder
        // paths left over from the previous one.
        resourcePrefabsPathDictionary = new Dictionary<GameObject[], string>();
        mapEndPointPrefabSets = new List<GameObject[]>();

        // Cleared first so that a group missing from this scene's folder stays null and generation
        // skips it, rather than reusing the previous scene's prefabs.
        mapStartingPointPrefabs = null;
        randomMap_BranchPrefabs = null;
        randomMap_NormalPrefabs = null;
        enemyCreatePrefabs = null;

        // An end-point set is added only when it loaded at least one prefab, so any index drawn
        // from mapEndPointPrefabSets is a usable set.
        var mapEndPoint_A = BaseSingleManage<ResourceManage>.Instance.LoadAllResource<GameObject>(prefabPath + "MapEndPointWayA");
        if (mapEndPoint_A != null && mapEndPoint_A.Length > 0)
        {
            resourcePrefabsPathDictionary.Add(mapEndPoint_A, prefabPath + "MapEndPointWayA");
            mapEndPointPrefabSets.Add(mapEndPoint_A);
        }

        var mapEndPoint_B = BaseSingleManage<ResourceManage>.Instance.LoadAllResource<GameObject>(prefabPath + "MapEndPointWayB");
        if (mapEndPoint_B != null && mapEndPoint_B.Length > 0)
        {
            resourcePrefabsPathDictionary.Add(mapEndPoint_B, prefabPath + "MapEndPointWayB");
            mapEndPointPrefabSets.Add(mapEndPoint_B);
        }

        // Unlike the end-point sets, these groups are registered whenever the load returns
        // non-null, even if empty; CreateRandomMap checks their lengths before using them.
        mapStartingPointPrefabs = BaseSingleManage<ResourceManage>.Instance.LoadAllResource<GameObject>(prefabPath + "MapStartingPoint");
        if (mapStartingPointPrefabs != null)
        {
            resourcePrefabsPathDictionary.Add(mapStartingPointPrefabs, prefabPath + "MapStartingPoint");
        }

        randomMap_BranchPrefabs = BaseSingleManage<ResourceManage>.Instance.LoadAllResource<GameObject>(prefabPath + "RandomMap_Branch");
        if (randomMap_BranchPrefabs != null)
        {
            resourcePrefabsPathDictionary.Add(randomMap_BranchPrefabs, prefabPath + "RandomMap_Branch");
        }

        randomMap_NormalPrefabs = BaseSingleManage<ResourceManage>.Instance.LoadAllResource<GameObject>(prefabPath + "RandomMap_Normal");
        if (randomMap_NormalPrefabs != null)
        {
            resourcePrefabsPathDictionary.Add(randomMap_NormalPrefabs, prefabPath + "RandomMap_Normal");
        }

        enemyCreatePrefabs = BaseSingleManage<ResourceManage>.Instance.LoadAllResource<GameObject>(prefabPath + "EnemyPrefabs");
        if (enemyCreatePrefabs != null)
        {
            resourcePrefabsPathDictionary.Add(enemyCreatePrefabs, prefabPath + "EnemyPrefabs");
        }


        // The shop room lives outside the scene folder, so it is loaded only once and kept across
        // reloads.
        if (!shopRoomPrefab)
        {
            shopRoomPrefab = BaseSingleManage<ResourceManage>.Instance.LoadResource<GameObject>(shopRoomPrefabPath);
        }

        #endregion

        // The map is built before ShowHideRandomMap(true) activates this object and the mini-map
        // panel.
        CreateRandomMap(randomMapData);

        ShowHideRandomMap(true);
    }

    public void InitializationRandomMap()
    {
        // Caches the map container and opens the mini-map UI, then looks up its parts by name; if
        // UIPanel_PC or MiniMapPanel is missing, the remaining mini-map fields stay unset and most
        // public map methods return early on their null checks.
        mapContent = ToolExpand.FindTransformByName(transform, "MapContent") as RectTransform;
        miniMapController = BaseSingleManage<UIManage>.Instance.ShowHidePanel<UIController>(transform, "Prefabs/UI/UI_MiniMap", true);
        if (miniMapController)
        {
            showUIPanel = null;
            RectTransform UIPanel_PC = miniMapController.GetChildControl<RectTransform>("UIPanel_PC");
            if (UIPanel_PC)
            {
                UIPanel_PC.gameObject.SetActive(true);
                showUIPanel = ToolExpand.FindTransformByName(UIPanel_PC, "MiniMapPanel") as RectTransform;
            }

            if (!showUIPanel) return;
            miniMap = ToolExpand.FindTransformByName(showUIPanel, "MiniMap") as RectTransform;
            miniMapContent = ToolExpand.FindTransformByName(showUIPanel, "MiniMapContent") as RectTransform;
            baseMiniMapContent = ToolExpand.FindTransformByName(showUIPanel, "BaseMiniMapContent") as RectTransform;
            additionalMiniMapContent = ToolExpand.FindTransformByName(showUIPanel, "AdditionalMiniMapContent") as RectTransform;
            fogImageTransform = ToolExpand.FindTransformByName(showUIPanel, "FogImage") as RectTransform;
            
            miniPlayerUI = ToolExpand.FindTransformByName(showUIPanel, "MiniPlayerUI") as RectTransform;
            if (miniPlayerUI)
            {
                Image miniPlayerUIImage = miniPlayerUI.GetComponent<Image>();
                if (miniPlayerUIImage)
                {
                    // Pulses the marker's alpha towards 0.5 and back every half second, looping
                    // forever.
                    miniPlayerUIImage.DOFade(0.5f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutBack);
                }
            }
        }
    }

    public void ClearRandomMap()
    {
        // Passes the world-map container and then both mini-map containers to
        // ToolExpand.ClearAllChild and empties both teleport dictionaries; randomMapRectClassList
        // and the save snapshot are left alone because CreateRandomMap replaces them.
        ToolExpand.ClearAllChild(mapContent);

        teleportPointDictionary.Clear();
        allowTeleportPointDictionary.Clear();

        if (!miniMapController) return;
        ToolExpand.ClearAllChild(baseMiniMapContent);
        ToolExpand.ClearAllChild(additionalMiniMapContent);
    }

    /// <summary>
    /// 创建随机地图
    /// </summary>
    private void CreateRandomMap(RandomMapDataClass randomMapData = null)
    {
        // Clears the scroll offset and content position before anything is placed, so
        // CalculateRelativePosition and the bounds pass below start from an unshifted content
        // origin.
        totalOffset = Vector2.zero;
        miniMapContent.anchoredPosition = Vector2.zero;

        randomMapRectClassList = new List<RandomMapRectClass>();
        saveFileRandomMapData = new RandomMapDataClass();
        
        if (randomMapData != null)
        {
            // Saved data without rooms aborts the restore, leaving saveFileRandomMapData as a
            // fresh empty snapshot and the previous fog texture in place.
            if (randomMapData.RandomMapRectDataList == null || randomMapData.RandomMapRectDataList.Count <= 0) return;
            miniMapContent.sizeDelta = randomMapData.MapSizeDelta;
            miniMapContent.anchoredPosition = randomMapData.MapAnchoredPosition;

            // Moves the fog image into the content and puts it last so it draws over the room
            // tiles and icons, sized to cover the whole saved content area.
            fogImageTransform.SetParent(miniMapContent);
            fogImageTransform.SetAsLastSibling();
            fogImageTransform.sizeDelta = randomMapData.MapSizeDelta;
            fogImageTransform.anchoredPosition = Vector2.zero;
            // The texture size comes from the saved content size truncated to integers, so the
            // saved raw bytes must match that width, height and the texture's default format for
            // LoadRawTextureData to accept them.
            fogTexture = new Texture2D((int)randomMapData.MapSizeDelta.x, (int)randomMapData.MapSizeDelta.y);
            fogTexture.LoadRawTextureData(randomMapData.FogTextureByteData);
            fogTexture.Apply();

            Image fogImage = fogImageTransform.GetComponent<Image>();
            fogImage.color = Color.black;
            // Covers the whole texture with a bottom-left pivot; the black tint keeps hidden
            // pixels black, while pixels cleared to transparent let the map show through.
            fogImage.sprite = Sprite.Create(fogTexture, new Rect(0, 0, randomMapData.MapSizeDelta.x, randomMapData.MapSizeDelta.y), Vector2.zero);
            fogImage.type = Image.Type.Simple;

            foreach (var item_randomMapRectData in randomMapData.RandomMapRectDataList)
            {
                Vector3 prefabPosition = item_randomMapRectData.RandomMapGameObjectPosition;
                Vector3 miniMapPosition = item_randomMapRectData.RandomMapMiniMapPosition;
                // Each saved room is fetched from the pool by its stored prefab path at its stored
                // world position; the callback names it, moves its mini-map tile into the base
                // content, records it and builds its contents.
                BaseSingleManage<PoolManage>.Instance.Get<GameObject>(item_randomMapRectData.RandomMapGameObjectPrefabPath, prefabPosition, (go) =>
                {
                    if (!go) return;

                    GameObject gameObjectInstance = go;
                    // Keeps only the text after the last '/', e.g.
                    // "Prefabs/RandomMap/SpecialRoom/ShopRoom" becomes "ShopRoom", so name-based
                    // checks match those on generated rooms.
                    gameObjectInstance.name = item_randomMapRectData.RandomMapGameObjectPrefabPath.Remove(0, item_randomMapRectData.RandomMapGameObjectPrefabPath.LastIndexOf('/') + 1);
                    if (!baseMiniMapContent) return;

                    Transform ui_MiniMap_Transform = ToolExpand.FindTransformByName(gameObjectInstance.transform, "UIMiniMap");
                    if (ui_MiniMap_Transform)
                    {
                        ui_MiniMap_Transform.SetParent(baseMiniMapContent);
                        ui_MiniMap_Transform.position = miniMapPosition;
                    }

                    RectTransform rectTransform = gameObjectInstance.transform as RectTransform;
                    Vector3 sizeDelta = rectTransform.sizeDelta;
                    // Treats the transform position as the room centre; for a room at (100, 50)
                    // with size (40, 20), the rect spans (80, 40) to (120, 60).
                    Vector3 pos = rectTransform.position - sizeDelta / 2;
                    randomMapRectClassList.Add(new RandomMapRectClass(item_randomMapRectData.RandomMapGameObjectPrefabPath, gameObjectInstance, new Rect(pos, sizeDelta), ui_MiniMap_Transform.gameObject));

                    RandomMapRoomController randomMapRoomController = gameObjectInstance.GetComponent<RandomMapRoomController>();
                    if (!randomMapRoomController)
                    {
                        randomMapRoomController = gameObjectInstance.AddComponent<RandomMapRoomController>();
                    }
                    // Restored rooms are built with a health increase of 0, no enemy prefab list
                    // and false as the last argument, whereas generated rooms pass true.
                    randomMapRoomController?.CreateRoomPrefab(0, null, false);

                    gameObjectInstance.SetActive(true);
                }, false);
            }

            // Every saved teleport point is respawned; those in AllowTeleportPointList are
            // unlocked inside the callback, which runs after CreateRoomTeleportPoint has
            // registered the icon, so the unlock finds the key.
            foreach (var item_teleportPoint in randomMapData.TeleportPointList)
            {
                CreateRoomTeleportPoint(item_teleportPoint, (roomTeleportInteractiveController) =>
                {
                    if (randomMapData.AllowTeleportPointList.Contains(item_teleportPoint))
                    {
                        AddAllowTeleportPointDictionaryItem(item_teleportPoint);
                        if (roomTeleportInteractiveController)
                        {
                            roomTeleportInteractiveController.SetIsActiveTeleport();
                        }
                    }
                });
            }

            // Saved boxes keep their stored type, so CreateTreasureBox skips the random draw for
            // them.
            if (randomMapData.RandomMapTreasureBoxDataList != null)
            {
                foreach (var item_boxData in randomMapData.RandomMapTreasureBoxDataList)
                {
                    CreateTreasureBox(item_boxData);
                }
            }

            // CreateLoadGameSceneTeleport also writes each entry back into the new save snapshot.
            if (randomMapData.RandomMapLoadGameSceneTeleportDataList != null)
            {
                foreach (var item_teleportData in randomMapData.RandomMapLoadGameSceneTeleportDataList)
                {
                    CreateLoadGameSceneTeleport(item_teleportData);
                }
            }
        }
        else
        {
            // Generation with no starting prefabs places nothing and leaves an empty snapshot.
            if (mapStartingPointPrefabs == null || mapStartingPointPrefabs.Length <= 0) return;
            GameObject startingPointPrefab = mapStartingPointPrefabs[Random.Range(0, mapStartingPointPrefabs.Length)];
            GameObject startingPintInstance = Instantiate(startingPointPrefab);
            startingPintInstance.name = startingPointPrefab.name;
            // The starting room sits at the world origin and its tile at the base content's
            // origin, so world and mini-map layouts share the same zero point.
            startingPintInstance.transform.position = Vector3.zero;

            Transform ui_MiniMap_Transform = ToolExpand.FindTransformByName(startingPintInstance.transform, "UIMiniMap");
            if (ui_MiniMap_Transform && baseMiniMapContent)
            {
                ui_MiniMap_Transform.SetParent(baseMiniMapContent);
                ui_MiniMap_Transform.localPosition = Vector3.zero;
            }

            RectTransform rectTransform = startingPintInstance.transform as RectTransform;
            Vector3 sizeDelta = rectTransform.sizeDelta;
            Vector3 pos = rectTransform.position - sizeDelta / 2;
            // The saved path is the MapStartingPoint folder plus the prefab name, matching how
            // restored rooms are fetched.
            randomMapRectClassList.Add(new RandomMapRectClass(resourcePrefabsPathDictionary[mapStartingPointPrefabs] + "/" + startingPointPrefab.name, startingPintInstance, new Rect(pos, sizeDelta), ui_MiniMap_Transform.gameObject));

            int currentRouteMapCount = 0;
            int levelCreateEnemyHealthIncreasedValue = 0;
            // Routes are only grown when normal rooms and at least one end-point set exist;
            // otherwise the map consists of the starting room alone.
            if (randomMap_NormalPrefabs != null && randomMap_NormalPrefabs.Length != 0 && mapEndPointPrefabSets.Count > 0)
            {
                Scene currentScene = SceneManager.GetActiveScene();
                string sceneName = currentScene.name;
                createShopRoomCount = 1;
                hadCreateBossRoom = sceneName != "TransferStation";
                totalRouteMapCount = sceneName == "Forest" ? 6 : 7;
                // The strengthen-box quota is 6 when RandomProbability(20) succeeds, otherwise 5
                // when RandomProbability(30) succeeds, otherwise 4.
                strengthenTreasureBoxMaxCount = ToolExpand.RandomProbability(20) ? 6 : ToolExpand.RandomProbability(30) ? 5 : 4;
                additionalAttributeTreasureBoxCount = additionalAttributeTreasureBoxMaxCount;
                totalEnemyTrophyMoneyCount = sceneName == "AFirstGameScene" || sceneName == "TransferStation" ? 0 : 500;
                // Integer division over the non-shop route rooms: 500 / (7 - 1) gives 83 in most
                // scenes, 500 / (6 - 1) gives 100 in Forest, and AFirstGameScene and
                // TransferStation get 0.
                levelCreateEnemyHealthIncreasedValue = totalEnemyTrophyMoneyCount / (totalRouteMapCount - createShopRoomCount);

                branchRandomMapIndex = -1;
                if (randomMap_BranchPrefabs != null && randomMap_BranchPrefabs.Length != 0)
                {
                    // The upper bound of Random.Range is exclusive, so with 7 route rooms the
                    // branch depth is 1 to 6 and never equals the end depth.
                    branchRandomMapIndex = Random.Range(1, Mathf.Max(2, totalRouteMapCount));
                }

                currentRouteMapCount = 1;
                // Depth 1 is the room attached directly to the starting room; the call grows all
                // routes recursively from the starting room's access points.
                CreateNextRandomMap(startingPintInstance, currentRouteMapCount, ui_MiniMap_Transform);
            }

            // Finds the extent of all tiles relative to the base content's origin; the maxima and
            // minima start at 0, so the origin is always inside the result.
            float moveMaxUpwardsDistance = 0;
            float moveMaxDownDistance = 0;
            float moveMaxLeftDistance = 0;
            float moveMaxRightDistance = 0;
            foreach (var item in randomMapRectClassList)
            {
                RectTransform miniMapTransform = item.MiniMap.transform as RectTransform;
                float randomMapRectYMax = miniMapTransform.anchoredPosition.y + miniMapTransform.rect.yMax;
                float randomMapRectYMin = miniMapTransform.anchoredPosition.y + miniMapTransform.rect.yMin;
                float randomMapRectXMin = miniMapTransform.anchoredPosition.x + miniMapTransform.rect.xMin;
                float randomMapRectXMax = miniMapTransform.anchoredPosition.x + miniMapTransform.rect.xMax;

                if (randomMapRectYMax > moveMaxUpwardsDistance)
                {
                    moveMaxUpwardsDistance = randomMapRectYMax;
                }

                if (randomMapRectYMin < moveMaxDownDistance)
                {
                    moveMaxDownDistance = randomMapRectYMin;
                }

                if (randomMapRectXMin < moveMaxLeftDistance)
                {
                    moveMaxLeftDistance = randomMapRectXMin;
                }

                if (randomMapRectXMax > moveMaxRightDistance)
                {
                    moveMaxRightDistance = randomMapRectXMax;
                }

                // Detaches each tile while keeping its world position, so resizing and moving
                // miniMapContent below does not shift the tiles; the next loop re-parents them.
                miniMapTransform.SetParent(null);
            }

            int miniMapWidth = Mathf.RoundToInt(Mathf.Abs(moveMaxLeftDistance) + Mathf.Abs(moveMaxRightDistance));
            int miniMapHeight = Mathf.RoundToInt(Mathf.Abs(moveMaxUpwardsDistance) + Mathf.Abs(moveMaxDownDistance));
            Vector2 taskContentSize = new Vector2(miniMapWidth, miniMapHeight);
            // Centres the content on the tile bounds; tiles spanning x -120..80 and y -60..140
            // give a 200 x 200 content anchored at (-20, 40).
            Vector2 taskContentAnchoredPosition = new Vector2((moveMaxLeftDistance + moveMaxRightDistance) / 2f, (moveMaxUpwardsDistance + moveMaxDownDistance) / 2f);
            miniMapContent.sizeDelta = taskContentSize;
            miniMapContent.anchoredPosition = taskContentAnchoredPosition;

            List<Vector3> treasureBoxCreatePointList = null;
            for (int i = 0; i < randomMapRectClassList.Count; i++)
            {
                if (randomMapRectClassList[i] == null || !randomMapRectClassList[i].RandomMapGameObject) continue;
                if (randomMapRectClassList[i].MiniMap)
                {
                    randomMapRectClassList[i].MiniMap.transform.SetParent(baseMiniMapContent);
                }


                // Spawn points are collected from every room before any box is created, so all
                // boxes of the map are drawn from one shared pool.
                Transform boxCreatePoints_Transfrom = ToolExpand.FindTransformByName(randomMapRectClassList[i].RandomMapGameObject.transform, "TreasureBoxCreatePoints");
                if (boxCreatePoints_Transfrom)
                {
                    if (treasureBoxCreatePointList == null)
                    {
                        treasureBoxCreatePointList = new List<Vector3>();
                    }

                    for (int j = 0; j < boxCreatePoints_Transfrom.childCount; j++)
                    {
                        Vector3 position = boxCreatePoints_Transfrom.GetChild(j).position;
                        // Each point is cast 100 units downward against SceneObjectLayer and is
                        // kept only when it hits Ground or ThroughGround, with its height snapped
                        // to the hit point.
                        if (Physics.Raycast(new Ray(position, Vector3.down), out RaycastHit hit, 100, LayerMask.GetMask("SceneObjectLayer")))
                        {
                            if (hit.transform && (hit.transform.CompareTag("Ground") || hit.transform.CompareTag("ThroughGround")))
                            {
                                position.y = hit.point.y;
                                treasureBoxCreatePointList.Add(position);
                            }
                        }
                    }
                }

                RandomMapRoomController randomMapRoomController = randomMapRectClassList[i].RandomMapGameObject.GetComponent<RandomMapRoomController>();
                if (!randomMapRoomController)
                {
                    randomMapRoomController = randomMapRectClassList[i].RandomMapGameObject.AddComponent<RandomMapRoomController>();
                }

                int createEnemyHealthIncreasedValue = 0;
                if (levelCreateEnemyHealthIncreasedValue > 0)
                {
                    // Adds an integer jitter of -10 to 10 inclusive, so a level value of 83 gives
                    // each room between 73 and 93; with a level value of 0 every room gets 0.
                    createEnemyHealthIncreasedValue = levelCreateEnemyHealthIncreasedValue + Random.Range(-10, 11);
                }
                randomMapRoomController?.CreateRoomPrefab(createEnemyHealthIncreasedValue, enemyCreatePrefabs, true);
                randomMapRectClassList[i].RandomMapGameObject.SetActive(true);
            }

            //创建宝箱
            if (treasureBoxCreatePointList != null && treasureBoxCreatePointList.Count > 0)
            {
                // Boxes are created in random order because CreateTreasureBox spends its limited
                // quotas in call order, so which spawn points receive quota box types is random
                // too.
                while (treasureBoxCreatePointList.Count > 0)
                {
                    Vector3 boxPosition = treasureBoxCreatePointList[Random.Range(0, treasureBoxCreatePointList.Count)];
                    CreateTreasureBox(new RandomMapTreasureBoxDataClass()
                    {
                        TreasureBoxPosition = boxPosition,
                        IsAllowUse = true
                    });

                    // Remove deletes only the first equal entry, so a duplicated position is drawn
                    // again later.
                    treasureBoxCreatePointList.Remove(boxPosition);
                }
            }

            fogImageTransform.SetParent(miniMapContent);
            fogImageTransform.SetAsLastSibling();
            fogImageTransform.sizeDelta = taskContentSize;
            fogImageTransform.anchoredPosition = Vector2.zero;
            // A new fog texture with one pixel per content unit, filled entirely with black so the
            // whole generated map starts hidden.
            fogTexture = new Texture2D(miniMapWidth, miniMapHeight);
            Color[] color = new Color[miniMapWidth * miniMapHeight];
            for (int i = 0; i < miniMapWidth * miniMapHeight; i++)
            {
                color[i] = Color.black;
            }

            fogTexture.SetPixels(color);
            fogTexture.Apply();

            Image fogImage = fogImageTransform.GetComponent<Image>();
            fogImage.color = Color.black;
            fogImage.sprite = Sprite.Create(fogTexture, new Rect(0, 0, miniMapWidth, miniMapHeight), Vector2.zero);
            fogImage.type = Image.Type.Simple;

            // 拿玩家创建位置设为起始位置
            Transform playerCreatePoint = ToolExpand.FindTransformByName(startingPintInstance.transform, "PlayerCreatePoint");
            if (playerCreatePoint)
            {
                // Moves the player to the starting room's spawn marker when that marker exists.
                BaseSingleManage<PlayerManage>.Instance.PlayerTransform.position = playerCreatePoint.position;
            }
        }

        // The room part of the snapshot is rebuilt from randomMapRectClassList for both restored
        // and generated maps, storing each room's prefab path, world position and tile world
        // position.
        if (saveFileRandomMapData.RandomMapRectDataList == null)
        {
            saveFileRandomMapData.RandomMapRectDataList = new List<RandomMapRectDataClass>();
        }
        saveFileRandomMapData.RandomMapRectDataList.Clear();
        foreach (RandomMapRectClass item in randomMapRectClassList)
        {
            saveFileRandomMapData.RandomMapRectDataList.Add(new RandomMapRectDataClass()
            {
                RandomMapGameObjectPrefabPath = item.RandomMapPrefabPath,
                RandomMapGameObjectPosition = item.RandomMapGameObject.transform.position,
                RandomMapMiniMapPosition = item.MiniMap.transform.position
            });
        }

        // Content size and position are saved so a restore can rebuild the fog texture at the same
        // size and place the content where it was.
        saveFileRandomMapData.MapSizeDelta = miniMapContent.sizeDelta;
        saveFileRandomMapData.MapAnchoredPosition = miniMapContent.anchoredPosition;
        saveFileRandomMapData.FogTexture = fogTexture;
        saveFileRandomMapData.TeleportPointDictionary = teleportPointDictionary;
        saveFileRandomMapData.AllowTeleportPointDictionary = allowTeleportPointDictionary;
    }

    private void FixedUpdate()
    {
        // The marker follows the player at physics rate while the full map panel is closed.
        UpdateMiniPlayerUIPosition();
    }

    private bool CreateNextRandomMap(GameObject currentRandomMap, int routeMapCount, Transform currentUIMiniMap)
    {
        // Depth-first growth: each active door of this room gets a room picked by depth, placed
        // without overlap and grown further, and the method returns false as soon as one door
        // cannot be completed, so the caller can destroy this room and try another.
        List<Transform> currentRandomMapAccessPointList = ToolExpand.FindAllTransformByName(currentRandomMap.transform, "AccessPoint");
        List<Transform> currentUIMiniMapAccessPointList = null;
        if (currentUIMiniMap)
        {
            currentUIMiniMapAccessPointList = ToolExpand.FindAllTransformByName(currentUIMiniMap, "MiniMapAccessPoint");
        }

        for (int i = 0; i < currentRandomMapAccessPointList.Count; i++)
        {
            Transform item_currentRandomMapAccessPoint = currentRandomMapAccessPointList[i];
            if (!item_currentRandomMapAccessPoint.gameObject.activeSelf) continue;

            // The partner door must face the opposite way, i.e. this door's rotation turned 180
            // degrees about z; a door at 0 degrees needs a door at 180 degrees on the new room.
            var tempMatchEulerAngle = item_currentRandomMapAccessPoint.rotation * Quaternion.AngleAxis(180, Vector3.forward);
            Vector3 matchEulerAngle = tempMatchEulerAngle.eulerAngles;
            GameObject randomMapPrefab = null;
            GameObject[] randomPrefabArray = null;
            string randomMapResourcesPath = string.Empty;
            // Room choice by depth: end-point set at the final depth, branch group at the branch
            // depth, then a shop by chance, then an early end-point once an end-point already
            // exists, otherwise a normal room.
            if (routeMapCount == totalRouteMapCount)
            {
                randomPrefabArray = mapEndPointPrefabSets[Random.Range(0, mapEndPointPrefabSets.Count)];
                //防止重复
                if (randomPrefabArray.Length != 0)
                {
                    // Redraws the end-point set up to 50 times to find one with no member already
                    // on the map; if every draw collides, the last draw is kept.
                    for (int j = 50; j > 0; j--)
                    {
                        if (randomMapRectClassList.Exists(item =>
                            {
                                foreach (var item_mapEndPoint in randomPrefabArray)
                                {
                                    if (item.RandomMapGameObject.name == item_mapEndPoint.name)
                                    {
                                        return true;
                                    }
                                }

                                return false;
                            }))
                        {
                            randomPrefabArray = mapEndPointPrefabSets[Random.Range(0, mapEndPointPrefabSets.Count)];
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            else if (routeMapCount == branchRandomMapIndex)
            {
                randomPrefabArray = randomMap_BranchPrefabs;
            }
            else if (createShopRoomCount > 0 && ToolExpand.RandomProbability(25f + (routeMapCount - 1) * (75f / (totalRouteMapCount - 2))))
            {
                createShopRoomCount--;
                randomMapPrefab = shopRoomPrefab;
                randomMapResourcesPath = shopRoomPrefabPath;
            }
            //有分叉就做一个终点
            else if (branchRandomMapIndex >= 0 && randomMapRectClassList.Exists(item =>
                {
                    foreach (var mapEndPointArray in mapEndPointPrefabSets)
                    {
                        foreach (var item_mapEndPoint in mapEndPointArray)
                        {
                            if (item.RandomMapGameObject.name == item_mapEndPoint.name)
                            {
                                return true;
                            }
                        }
                    }

                    return false;
                }))
            {
                // Setting the depth to one below the end means rooms behind this one are at the
                // end depth; the change also applies to this room's remaining doors.
                routeMapCount = totalRouteMapCount - 1;
                randomPrefabArray = mapEndPointPrefabSets[Random.Range(0, mapEndPointPrefabSets.Count)];
                //防止重复
                if (randomPrefabArray.Length != 0)
                {
                    for (int j = 50; j > 0; j--)
                    {
                        if (randomMapRectClassList.Exists(item =>
                            {
                                foreach (var item_mapEndPoint in randomPrefabArray)
                                {
                                    if (item.RandomMapGameObject.name == item_mapEndPoint.name)
                                    {
                                        return true;
                                    }
                                }

                                return false;
                            }))
                        {
                            randomPrefabArray = mapEndPointPrefabSets[Random.Range(0, mapEndPointPrefabSets.Count)];
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                randomPrefabArray = randomMap_NormalPrefabs;
            }

            if (randomPrefabArray != null)
            {
                // Within a group with more than one prefab, up to 50 redraws avoid a prefab whose
                // name is already on the map; a single-prefab group can repeat.
                randomMapPrefab = randomPrefabArray[Random.Range(0, randomPrefabArray.Length)];
                //防止重复
                if (randomPrefabArray.Length > 1)
                {
                    for (int j = 50; j > 0; j--)
                    {
                        if (randomMapRectClassList.Exists(item => item.RandomMapGameObject.name == randomMapPrefab.name))
                        {
                            randomMapPrefab = randomPrefabArray[Random.Range(0, randomPrefabArray.Length)];
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }


            // A null pick happens when the chosen group is null or the shop prefab failed to load,
            // and it fails the whole room.
            if (randomMapPrefab == null)
            {
                return false;
            }

            bool goNext = false;
            // Up to 50 placement attempts, redrawing the prefab after each failure.
            for (int j = 50; j > 0; j--)
            {
                if (ToolExpand.FindAllTransformByName(randomMapPrefab.transform, "AccessPoint").Find(item_prefabAccessPoint =>
                    {
                        Vector3 sizeDelta = (randomMapPrefab.transform as RectTransform).sizeDelta;
                        // The new room's centre is this door's world position minus the partner
                        // door's local position; e.g. door at (200, 0), partner at local (-50, 0),
                        // size (100, 80) gives a rect from (200, -40) to (300, 40).
                        Vector3 pos = item_currentRandomMapAccessPoint.position - item_prefabAccessPoint.localPosition - sizeDelta / 2;
                        Rect randomMapPrefabRect = new Rect(pos, sizeDelta);
                        if (item_prefabAccessPoint.gameObject.activeSelf && item_prefabAccessPoint.rotation.eulerAngles == matchEulerAngle)
                        {
                            bool isOverlaps = randomMapRectClassList.Exists((item_randomMapRect) =>
                            {
                                // Rect.Overlaps uses strict comparisons, so rooms sharing an edge
                                // at a joined door are not counted as overlapping.
                                bool isRectOverlaps = item_randomMapRect.RandomMapRect.Overlaps(randomMapPrefabRect);
                                return isRectOverlaps;
                            });
                            return isOverlaps == false;
                        }

                        return false;
                    }))
                {
                    GameObject randomMapPrefabInstance = Instantiate(randomMapPrefab);
                    randomMapPrefabInstance.name = randomMapPrefab.name;
                    // The matching door is searched again on the instance with the same angle
                    // test, taking the first active match.
                    Transform prefabMatchAccessPoint = ToolExpand.FindAllTransformByName(randomMapPrefabInstance.transform, "AccessPoint").Find((item_AccessPoint) =>
                    {
                        return item_AccessPoint.gameObject.activeSelf && item_AccessPoint.rotation.eulerAngles == matchEulerAngle;
                    });
                    // The door used for the connection is deactivated so the recursive call does
                    // not try to grow back through it.
                    prefabMatchAccessPoint.gameObject.SetActive(false);
                    randomMapPrefabInstance.transform.position = item_currentRandomMapAccessPoint.position - prefabMatchAccessPoint.localPosition;

                    Transform ui_MiniMap_MachAccessPoint = null;
                    Transform ui_MiniMap_Transform = null;
                    if (currentUIMiniMapAccessPointList != null)
                    {
                        // This room's mini-map door is matched by the same rotation as its world
                        // door, and the new tile is placed so its opposite-facing door lands on
                        // it.
                        ui_MiniMap_MachAccessPoint = currentUIMiniMapAccessPointList.Find((item_AccessPoint) =>
                        {
                            return item_AccessPoint.gameObject.activeSelf && item_AccessPoint.rotation == item_currentRandomMapAccessPoint.rotation;
                        });

                        ui_MiniMap_Transform = ToolExpand.FindTransformByName(randomMapPrefabInstance.transform, "UIMiniMap");
                        if (ui_MiniMap_Transform && baseMiniMapContent)
                        {
                            Transform ui_PrefabMatchMiniMapAccessPoint = ToolExpand.FindAllTransformByName(ui_MiniMap_Transform, "MiniMapAccessPoint").Find((item_AccessPoint) =>
                            {
                                return item_AccessPoint.gameObject.activeSelf && item_AccessPoint.rotation.eulerAngles == matchEulerAngle;
                            });
                            if (ui_PrefabMatchMiniMapAccessPoint)
                            {
                                ui_PrefabMatchMiniMapAccessPoint.gameObject.SetActive(false);
                                ui_MiniMap_Transform.SetParent(baseMiniMapContent);
                                ui_MiniMap_Transform.position = ui_MiniMap_MachAccessPoint.position - ui_PrefabMatchMiniMapAccessPoint.localPosition;
                            }
                        }
                    }

                    RectTransform rectTransform = randomMapPrefabInstance.transform as RectTransform;
                    Vector3 sizeDelta = rectTransform.sizeDelta;
                    Vector3 pos = randomMapPrefabInstance.transform.position - sizeDelta / 2;
                    Rect newRandomMapRect = new Rect(pos, sizeDelta);

                    if (randomMapResourcesPath != shopRoomPrefabPath)
                    {
                        // Non-shop rooms are saved by their group folder plus the prefab name;
                        // shop rooms keep shopRoomPrefabPath.
                        randomMapResourcesPath = resourcePrefabsPathDictionary[randomPrefabArray] + "/" + randomMapPrefab.name;
                    }
                    RandomMapRectClass newRandomMapRectClass = new RandomMapRectClass(randomMapResourcesPath, randomMapPrefabInstance, newRandomMapRect, ui_MiniMap_Transform?.gameObject);
                    randomMapRectClassList.Add(newRandomMapRectClass);
                    // On success, this door and its mini-map door are deactivated to mark the
                    // connection, and later loop iterations skip inactive doors.
                    if (CreateNextRandomMap(randomMapPrefabInstance, routeMapCount + 1, ui_MiniMap_Transform))
                    {
                        item_currentRandomMapAccessPoint.gameObject.SetActive(false);
                        if (ui_MiniMap_MachAccessPoint)
                        {
                            ui_MiniMap_MachAccessPoint.gameObject.SetActive(false);
                        }

                        goNext = true;
                        break;
                    }
                    else
                    {
                        // On failure, the new room and every room added after it, which is its
                        // whole subtree, are destroyed newest first, restoring the shop count for
                        // each destroyed "ShopRoom" before the next attempt.
                        int index = randomMapRectClassList.IndexOf(newRandomMapRectClass);
                        if (index != -1)
                        {
                            for (int destroyIndex = randomMapRectClassList.Count - 1; destroyIndex >= index; destroyIndex--)
                            {
                                Debug.Log("Destroy:" + randomMapRectClassList[destroyIndex].RandomMapGameObject);
                                if (randomMapRectClassList[destroyIndex].RandomMapGameObject.name == "ShopRoom")
                                {
                                    createShopRoomCount++;
                                }

                                DestroyImmediate(randomMapRectClassList[destroyIndex].RandomMapGameObject);
                                if (randomMapRectClassList[destroyIndex].MiniMap)
                                {
                                    DestroyImmediate(randomMapRectClassList[destroyIndex].MiniMap);
                                }

                                randomMapRectClassList.RemoveAt(destroyIndex);
                            }
                        }
                    }
                }

                // A shop pick has no group to redraw from, so it gets a single attempt.
                if (randomPrefabArray == null) break;
                randomMapPrefab = randomPrefabArray[Random.Range(0, randomPrefabArray.Length)];
                //防止重复
                if (randomPrefabArray.Length > 1)
                {
                    for (int k = 50; k > 0; k--)
                    {
                        if (randomMapRectClassList.Exists(item => item.RandomMapGameObject.name == randomMapPrefab.name))
                        {
                            randomMapPrefab = randomPrefabArray[Random.Range(0, randomPrefabArray.Length)];
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }

            // Failing any single door fails this room, so the caller's backtracking discards it.
            if (!goNext)
            {
                return false;
            }
        }

        // A room with no active doors left ends its route and counts as success.
        return true;
    }

    private void TextureSetPixel(Vector3 position, Texture2D texture, Color color)
    {
        // Shifts the centre-origin position by half the texture size to get a pixel index; with
        // width 200, x = -30 becomes column 70.
        float x = (position.x + texture.width * 0.5f) * texture.width / texture.width;
        float y = (position.y + texture.height * 0.5f) * texture.height / texture.height;
        Vector3 originPoint = new Vector3(x, y);

        // Fills the box between the centre and each of 72 points spaced 5 degrees apart on a
        // circle of clearFogRadius; together these boxes cover roughly a filled disc around the
        // centre.
        for (int i = 0; i < 72; i++)
        {
            Vector3 offset = Quaternion.AngleAxis(i * 5, Vector3.forward) * (Vector3.up * clearFogRadius);
            Vector3 endPoint = originPoint + offset;
            int minX = Mathf.RoundToInt(Mathf.Min(originPoint.x, endPoint.x));
            int maxX = Mathf.RoundToInt(Mathf.Max(originPoint.x, endPoint.x));
            int minY = Mathf.RoundToInt(Mathf.Min(originPoint.y, endPoint.y));
            int maxY = Mathf.RoundToInt(Mathf.Max(originPoint.y, endPoint.y));

            for (int x1 = minX; x1 <= maxX; x1++)
            {
                for (int y1 = minY; y1 <= maxY; y1++)
                {
                    // Pixels outside the texture are skipped so clearing near the map edge is
                    // limited to the texture.
                    if (x1 >= 0 && x1 <= texture.width && y1 >= 0 && y1 <= texture.height)
                    {
                        texture.SetPixel(x1, y1, color);
                    }
                }
            }
        }

        // Uploads the changed pixels so the fog sprite shows the cleared area.
        texture.Apply();
    }

    private void UpdateMiniPlayerUIPosition()
    {
        if (isShowMap) return;
        if (!miniPlayerUI || !miniMapContent || !fogImageTransform || !fogTexture)
        {
            return;
        }

        // Marker coordinates are the player's world XY minus the scroll applied so far.
        Vector3 currentPlayerUIPosition = BaseSingleManage<PlayerManage>.Instance.PlayerTransform.position - totalOffset;
        if (currentPlayerUIPosition == playerUIPosition) return;
        playerUIPosition = currentPlayerUIPosition;
        miniPlayerUI.anchoredPosition = currentPlayerUIPosition;

        // Keeps the marker within 15 units of the centre: at y = 22 the offset is 7, so the
        // content scrolls down 7, the marker returns to 15 and totalOffset.y grows by 7.
        float targetMiniPlayerUIPosition = 15f;
        Vector2 miniMapOffset = Vector2.zero; // 计算miniMap的偏移量  
        if (miniPlayerUI.anchoredPosition.y > targetMiniPlayerUIPosition)
        {
            miniMapOffset.y = miniPlayerUI.anchoredPosition.y - targetMiniPlayerUIPosition;
        }

        if (miniPlayerUI.anchoredPosition.y < -targetMiniPlayerUIPosition)
        {
            miniMapOffset.y = miniPlayerUI.anchoredPosition.y - -targetMiniPlayerUIPosition;
        }

        if (miniPlayerUI.anchoredPosition.x < -targetMiniPlayerUIPosition)
        {
            miniMapOffset.x = miniPlayerUI.anchoredPosition.x - -targetMiniPlayerUIPosition;
        }

        if (miniPlayerUI.anchoredPosition.x > targetMiniPlayerUIPosition)
        {
            miniMapOffset.x = miniPlayerUI.anchoredPosition.x - targetMiniPlayerUIPosition;
        }

        miniMapContent.anchoredPosition -= miniMapOffset;
        totalOffset += new Vector3(miniMapOffset.x, miniMapOffset.y);
        miniPlayerUI.anchoredPosition -= miniMapOffset;

        // Reparenting keeps the world position, so the marker's anchoredPosition read under the
        // fog image is its position in the fog image's frame; the original parent is restored
        // right after.
        Transform originFatherTransfrom = miniPlayerUI.parent;
        miniPlayerUI.SetParent(fogImageTransform);
        Vector3 clearFogPosition = miniPlayerUI.anchoredPosition;
        miniPlayerUI.SetParent(originFatherTransfrom);

        TextureSetPixel(clearFogPosition, fogTexture, Color.clear);
    }

    public void ShowMapPanel(bool isShow, bool isTeleportModeShowMap = false, Transform currentTeleportPointTransform = null)
    {
        if (!miniMap || !miniMapContent) return;
        // The panel is requested even when closing; the callback resets the teleport selection,
        // records the current teleport point, and then either closes the panel or zooms the
        // mini-map into it.
        BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_ShowMapPanelController>(BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_ShowMapPanel", true, CanvasUILayerEnum.顶层, null, ui_ShowMapPanel =>
        {
            if (!ui_ShowMapPanel) return;
            CancelTeleportMode();
            ui_ShowMapPanel.SetTeleportMode(isTeleportModeShowMap);
            if (currentTeleportPointTransform)
            {
                currentTeleportPoint = currentTeleportPointTransform.position;
            }

            // Opening or closing the panel clears a pending confirmation, so ChooseTeleportPoint
            // can start a fresh selection.
            isConfirmTeleport = false;
            if (!isShow)
            {
                ui_ShowMapPanel.ClosedPanel();
                return;
            }

            RectTransform map = ui_ShowMapPanel.GetChildControl<RectTransform>("MapPanel");
            if (!map)
            {
                ui_ShowMapPanel.ClosedPanel();
                return;
            }

            // Stops marker tracking until ResetMiniMap runs, since the mini-map now lives inside
            // the panel.
            isShowMap = true;
            ZoomMap(map, defaultMapZoom);
        });
    }

    public void ResetMiniMap()
    {
        if (!miniMap || !miniMapContent) return;
        // Returns the mini-map to the small panel at scale 1, keeping the marker at the same
        // content coordinates as in ZoomMap.
        miniMap.SetParent(showUIPanel);
        miniMap.anchoredPosition = Vector2.zero;

        // The marker's position is read in content space, both scales are reset while it sits
        // under miniMap, and it is then put back at the same content coordinates so it follows the
        // rescaled content.
        miniPlayerUI.SetParent(miniMapContent);
        Vector2 playerUIPos = miniPlayerUI.anchoredPosition;
        miniPlayerUI.SetParent(miniMap);
        miniPlayerUI.localScale = Vector3.one;
        miniMapContent.localScale = Vector3.one;
        miniPlayerUI.SetParent(miniMapContent);
        miniPlayerUI.anchoredPosition = playerUIPos;
        miniPlayerUI.SetParent(miniMap);

        isShowMap = false;
    }

    public void ZoomUpMap(Transform mapPanel)
    {
        // The prefix step runs before ZoomMap clamps it, so at zoom 5 an increase gives 6, which
        // is clamped back to 5 without accumulating.
        ZoomMap(mapPanel, ++currentMapZoom);
    }

    public void ZoomDownMap(Transform mapPanel)
    {
        ZoomMap(mapPanel, --currentMapZoom);
    }

    private void ZoomMap(Transform mapPanel, float zoom)
    {
        if (!mapPanel || !miniMap || !miniMapContent)
        {
            return;
        }

        // Clamps the zoom to 2..5 and moves the mini-map into the given panel.
        currentMapZoom = Mathf.Clamp(zoom, defaultMapZoom, 5);
        miniMap.SetParent(mapPanel);

        miniPlayerUI.SetParent(miniMapContent);
        Vector2 playerUIPos = miniPlayerUI.anchoredPosition;
        miniPlayerUI.SetParent(miniMap);

        // The marker is scaled with the content so it keeps its relative size; the parent swaps
        // around it keep it at the same content coordinates after rescaling.
        miniPlayerUI.localScale = Vector3.one * currentMapZoom;
        miniMapContent.localScale = Vector3.one * currentMapZoom;

        miniPlayerUI.SetParent(miniMapContent);
        miniPlayerUI.anchoredPosition = playerUIPos;
        miniPlayerUI.SetParent(miniMap);

        // Centres the view on the selected teleport icon if one is chosen, otherwise on the player
        // marker, by moving miniMap opposite to the icon's local offset.
        if (teleportPointDictionary.ContainsKey(targetTeleportPoint))
        {
            RectTransform teleportPointUITransform = teleportPointDictionary[targetTeleportPoint];
            Transform originFatherTransfrom = teleportPointUITransform.parent;
            teleportPointUITransform.SetParent(miniMap);
            Vector3 offset = teleportPointUITransform.localPosition;
            teleportPointUITransform.SetParent(originFatherTransfrom);

            miniMap.anchoredPosition = -offset;
        }
        else
        {
            miniMap.anchoredPosition = -miniPlayerUI.anchoredPosition;
        }
    }

    public void MoveMap(Vector3 mapPanel_RightTop, Vector3 mapPanel_LeftBottom, float horizontal, float vertical)
    {
        // Callers pass Vector3.negativeInfinity as a corner when the panel bounds are not
        // available.
        if (mapPanel_RightTop.Equals(Vector3.negativeInfinity) || mapPanel_LeftBottom.Equals(Vector3.negativeInfinity) || !miniMap || !miniMapContent) return;
        float speed1 = currentMapZoom * 0.5f;
        // The content edges are its centre in miniMap space plus or minus half its size times the
        // zoom.
        Vector3 miniMapContentRightTop = miniMap.anchoredPosition + miniMapContent.anchoredPosition + miniMapContent.rect.size / 2 * currentMapZoom;
        Vector3 miniMapContentLeftBottom = miniMap.anchoredPosition + miniMapContent.anchoredPosition - miniMapContent.rect.size / 2 * currentMapZoom;

        // Each direction only moves while the content still extends past the panel edge on that
        // side, and the map moves opposite to the input at half the zoom per call.
        if (miniMapContentRightTop.x > mapPanel_RightTop.x && horizontal > 0f)
        {
            miniMap.Translate(Vector3.right * -horizontal * speed1);
        }

        if (miniMapContentLeftBottom.x < mapPanel_LeftBottom.x && horizontal < 0f)
        {
            miniMap.Translate(Vector3.right * -horizontal * speed1);
        }

        if (miniMapContentLeftBottom.y < mapPanel_LeftBottom.y && vertical < 0f)
        {
            miniMap.Translate(Vector3.up * -vertical * speed1);
        }

        if (miniMapContentRightTop.y > mapPanel_RightTop.y && vertical > 0f)
        {
            miniMap.Translate(Vector3.up * -vertical * speed1);
        }
    }

    public void LocateMiniPlayerUI()
    {
        if (!miniMap || !miniMapContent) return;
        // Centres the view on the player marker.
        miniMap.anchoredPosition = -miniPlayerUI.anchoredPosition;
    }

    /// <summary>
    /// 计算对应位置的相对位置
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    public Vector2 CalculateRelativePosition(Vector2 position)
    {
        // Converts a world XY into content coordinates; with world (100, 40), content at (-20, 40)
        // and totalOffset (7, 0) the result is (113, 0).
        Vector2 relativePosition = position - miniMapContent.anchoredPosition - (Vector2)totalOffset;
        return relativePosition;
    }

    /// <summary>
    /// 选择传送点
    /// </summary>
    /// <param name="horizontal"></param>
    /// <param name="vertical"></param>
    public void ChooseTeleportPoint(float horizontal, float vertical)
    {
        // Selection only works after the map was opened from an unlocked teleport point.
        if (allowTeleportPointDictionary == null || !allowTeleportPointDictionary.ContainsKey(currentTeleportPoint)) return;
        // The first input starts from the current point unless a confirmation is pending.
        if (targetTeleportPoint.Equals(Vector3.negativeInfinity) && !isConfirmTeleport)
        {
            targetTeleportPoint = currentTeleportPoint;
        }

        // Releasing an axis re-arms both of its directions, so one press moves the selection one
        // step.
        if (horizontal == 0)
        {
            if (!allowLeft) allowLeft = true;
            if (!allowRight) allowRight = true;
        }

        if (vertical == 0)
        {
            if (!allowUp) allowUp = true;
            if (!allowDown) allowDown = true;
        }

        // Each direction replaces the previous predicate, so when both axes fire in one call the
        // vertical direction wins, and down over up.
        System.Predicate<Vector3> matchTeleportPointPredicate = null;
        if (horizontal > 0 && allowRight)
        {
            allowRight = false;
            matchTeleportPointPredicate = (t) =>
            {
                return !t.Equals(targetTeleportPoint) && !t.Equals(currentTeleportPoint) && t.x > targetTeleportPoint.x;
            };
        }

        if (horizontal < 0 && allowLeft)
        {
            allowLeft = false;
            matchTeleportPointPredicate = (t) =>
            {
                return !t.Equals(targetTeleportPoint) && !t.Equals(currentTeleportPoint) && t.x < targetTeleportPoint.x;
            };
        }

        if (vertical > 0 && allowUp)
        {
            allowUp = false;
            matchTeleportPointPredicate = (t) =>
            {
                return !t.Equals(targetTeleportPoint) && !t.Equals(currentTeleportPoint) && t.y > targetTeleportPoint.y;
            };
        }

        if (vertical < 0 && allowDown)
        {
            allowDown = false;
            matchTeleportPointPredicate = (t) =>
            {
                return !t.Equals(targetTeleportPoint) && !t.Equals(currentTeleportPoint) && t.y < targetTeleportPoint.y;
            };
        }


        if (matchTeleportPointPredicate == null) return;
        // FindMatchTeleportPointItem returns a key of Vector3.negativeInfinity when nothing lies
        // in that direction.
        KeyValuePair<Vector3, RectTransform> matchTeleportPointItem = FindMatchTeleportPointItem(matchTeleportPointPredicate);
        if (!matchTeleportPointItem.Key.Equals(Vector3.negativeInfinity))
        {
            targetTeleportPoint = matchTeleportPointItem.Key;
            // The line UI is placed at the origin icon, stretched to the distance between the two
            // icons, rotated towards the chosen icon, and the view is recentred on that icon.
            BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UIController>(BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_TeleportLine", true, CanvasUILayerEnum.中间层, null, ui_TeleportLine =>
            {
                if (!ui_TeleportLine) return;
                ui_TeleportLine.PlaySetActiveItemSound();
                teleportLineUIController = ui_TeleportLine;

                RectTransform originTeleportPointUI = allowTeleportPointDictionary[currentTeleportPoint];
                RectTransform matchTeleportPointUI = matchTeleportPointItem.Value;
                RectTransform teleportLineUI = ui_TeleportLine.transform.GetComponent<RectTransform>();
                teleportLineUI.localScale = Vector3.one * currentMapZoom;

                teleportLineUI.SetParent(miniMapContent);
                teleportLineUI.SetAsLastSibling();

                teleportLineUI.anchoredPosition = originTeleportPointUI.anchoredPosition;
                float distance = Vector2.Distance(originTeleportPointUI.anchoredPosition, matchTeleportPointUI.anchoredPosition);
                teleportLineUI.sizeDelta = new Vector2(distance, teleportLineUI.sizeDelta.y);

                float angleDifference = ToolExpand.ClampAngle(matchTeleportPointUI.position - originTeleportPointUI.position, originTeleportPointUI.right, originTeleportPointUI.forward, -360, 360, false);
                teleportLineUI.rotation = Quaternion.AngleAxis(angleDifference, originTeleportPointUI.forward);
                Transform originFatherTransfrom = matchTeleportPointUI.parent;
                matchTeleportPointUI.SetParent(miniMap);
                Vector3 offset = matchTeleportPointUI.localPosition;
                matchTeleportPointUI.SetParent(originFatherTransfrom);
                miniMap.anchoredPosition = -offset;
            });
        }

        return;
    }

    public void CancelTeleportMode()
    {
        // Vector3.negativeInfinity marks no selection for ChooseTeleportPoint and ZoomMap.
        targetTeleportPoint = Vector3.negativeInfinity;
        if (teleportLineUIController)
        {
            teleportLineUIController.ShowHidePanel(false);
        }
    }

    public void ConfirmTargetTeleportPoint()
    {
        // Nothing happens without a selection or when the selection is the current point.
        if (targetTeleportPoint.Equals(Vector3.negativeInfinity) || targetTeleportPoint.Equals(currentTeleportPoint)) return;
        isConfirmTeleport = true;
        // The target is copied first because ShowMapPanel's callback calls CancelTeleportMode,
        // which resets targetTeleportPoint to negativeInfinity.
        Vector3 confirmTargetTeleportPoint = targetTeleportPoint;
        ShowMapPanel(false);
        BaseSingleManage<GameManage>.Instance.TeleportPlayer(confirmTargetTeleportPoint, null);
    }

    private KeyValuePair<Vector3, RectTransform> FindMatchTeleportPointItem(System.Predicate<Vector3> match)
    {
        // A distance of 0 means nothing has been found yet; a point at distance 0 would be the
        // target itself, which every direction predicate excludes.
        float distance = 0;
        KeyValuePair<Vector3, RectTransform> matchItem = new KeyValuePair<Vector3, RectTransform>(Vector3.negativeInfinity, default(RectTransform));
        foreach (var item in allowTeleportPointDictionary)
        {
            if (match(item.Key))
            {
                float distance1 = Vector3.Distance(item.Key, targetTeleportPoint);
                // Keeps the closest match to the current target; on ties the later entry in
                // enumeration order wins. From (0, 0), rightward candidates at (10, 0) and (30, 5)
                // give (10, 0).
                if (distance == 0 || distance1 <= distance)
                {
                    distance = distance1;
                    matchItem = item;
                }
            }
        }

        return matchItem;
    }

    public void CreateRoomTeleportPoint(Vector3 teleportPoint, UnityAction<RoomTeleportInteractiveController> callBack = null)
    {
        // Spawns the world point, then its icon, and registers the icon under the requested
        // position, not the spawned object's position.
        BaseSingleManage<PoolManage>.Instance.Get<GameObject>("Prefabs/RandomMap/RandomMapRoomTeleportPoint", teleportPoint, go_TeleportPoint =>
        {
            if (!go_TeleportPoint) return;
            BaseSingleManage<PoolManage>.Instance.Get<GameObject>("Prefabs/UI/UI_RandomMapRoomTeleportIcon", Vector3.negativeInfinity, go_UI_TeleportPoint =>
            {
                if (!go_UI_TeleportPoint) return;
                if (teleportPointDictionary == null)
                {
                    teleportPointDictionary = new Dictionary<Vector3, RectTransform>();
                }

                RectTransform ui_TransportPoint = go_UI_TeleportPoint.transform.GetComponent<RectTransform>();
                // With worldPositionStays false the icon keeps its local values inside the icon
                // container before its anchored position is set.
                ui_TransportPoint.SetParent(additionalMiniMapContent, false);
                ui_TransportPoint.anchoredPosition = CalculateRelativePosition(go_TeleportPoint.transform.position);
                // Dictionary.Add throws on a key that is already present, so the same point cannot
                // be registered twice.
                teleportPointDictionary.Add(teleportPoint, ui_TransportPoint);

                go_UI_TeleportPoint.SetActive(true);
                RoomTeleportInteractiveController roomTeleportInteractiveController = go_TeleportPoint.GetComponent<RoomTeleportInteractiveController>();
                // The callback runs after registration, so callers can unlock the point inside it.
                callBack?.Invoke(roomTeleportInteractiveController);
            });
            go_TeleportPoint.SetActive(true);
        });
    }

    public void AddAllowTeleportPointDictionaryItem(Vector3 teleportPoint)
    {
        // Only spawned points can be unlocked, and unlocking one twice does nothing; the stored
        // icon is the same object as in teleportPointDictionary.
        if (teleportPointDictionary == null || !teleportPointDictionary.ContainsKey(teleportPoint)) return;
        if (allowTeleportPointDictionary == null)
        {
            allowTeleportPointDictionary = new Dictionary<Vector3, RectTransform>();
        }

        if (allowTeleportPointDictionary.ContainsKey(teleportPoint)) return;
        allowTeleportPointDictionary.Add(teleportPoint, teleportPointDictionary[teleportPoint]);
    }

    public void ShowHideRandomMap(bool isShow)
    {
        // Toggles this object and the mini-map panel together.
        gameObject.SetActive(isShow);
        if (miniMapController)
        {
            miniMapController.ShowHidePanel(isShow);
        }
    }

    public void CreateTreasureBox(RandomMapTreasureBoxDataClass randomMapTreasureBoxData)
    {
        if (randomMapTreasureBoxData == null) return;
        string prefabPath = string.Empty;
        var types = System.Enum.GetValues(typeof(TreasureBoxTypeEnum));
        TreasureBoxTypeEnum treasureBoxType = randomMapTreasureBoxData.TreasureBoxType;
        // While either quota remains, draws repeat until a type is accepted: quota types while
        // their quota lasts, and the other types by RandomProbability(10) or (5). Random.Range(1,
        // types.Length) never picks the first value returned by Enum.GetValues.
        if (strengthenTreasureBoxMaxCount > 0 || additionalAttributeTreasureBoxCount > 0)
        {
            while (treasureBoxType == TreasureBoxTypeEnum.无效)
            {
                switch ((TreasureBoxTypeEnum)types.GetValue(Random.Range(1, types.Length)))
                {
                    case TreasureBoxTypeEnum.强化宝箱:
                        if (strengthenTreasureBoxMaxCount > 0)
                        {
                            strengthenTreasureBoxMaxCount--;
                            treasureBoxType = TreasureBoxTypeEnum.强化宝箱;
                        }

                        break;
                    case TreasureBoxTypeEnum.属性宝箱:
                        if (additionalAttributeTreasureBoxCount > 0)
                        {
                            additionalAttributeTreasureBoxCount--;
                            treasureBoxType = TreasureBoxTypeEnum.属性宝箱;
                        }

                        break;
                    case TreasureBoxTypeEnum.金币宝箱:
                        if (ToolExpand.RandomProbability(10))
                        {
                            treasureBoxType = TreasureBoxTypeEnum.金币宝箱;
                        }

                        break;
                    case TreasureBoxTypeEnum.水晶宝箱:
                        if (ToolExpand.RandomProbability(5))
                        {
                            treasureBoxType = TreasureBoxTypeEnum.水晶宝箱;
                        }

                        break;
                    case TreasureBoxTypeEnum.道具宝箱:
                        if (ToolExpand.RandomProbability(5))
                        {
                            treasureBoxType = TreasureBoxTypeEnum.道具宝箱;
                        }

                        break;
                }
            }
        }
        else
        {
            // With both quotas used up there is a single draw, which can leave the type at
            // TreasureBoxTypeEnum.无效; the empty prefab path below then skips the box and does not
            // save it.
            if (treasureBoxType == TreasureBoxTypeEnum.无效)
            {
                switch ((TreasureBoxTypeEnum)types.GetValue(Random.Range(1, types.Length)))
                {
                    case TreasureBoxTypeEnum.水晶宝箱:
                        if (ToolExpand.RandomProbability(5))
                        {
                            treasureBoxType = TreasureBoxTypeEnum.水晶宝箱;
                        }

                        break;
                    case TreasureBoxTypeEnum.金币宝箱:
                        if (ToolExpand.RandomProbability(10))
                        {
                            treasureBoxType = TreasureBoxTypeEnum.金币宝箱;
                        }

                        break;
                    case TreasureBoxTypeEnum.道具宝箱:
                        if (ToolExpand.RandomProbability(5))
                        {
                            treasureBoxType = TreasureBoxTypeEnum.道具宝箱;
                        }

                        break;
                }
            }
        }

        // Both TreasureBoxTypeEnum.金币宝箱 and TreasureBoxTypeEnum.水晶宝箱 use the same currency box
        // prefab.
        switch (treasureBoxType)
        {
            case TreasureBoxTypeEnum.强化宝箱:
                prefabPath = "ChooseStrengthenTreasureInteractiveItem";
                break;
            case TreasureBoxTypeEnum.属性宝箱:
                prefabPath = "ChoosePlayerAdditionalAttributeInteractiveItem";
                break;
            case TreasureBoxTypeEnum.金币宝箱:
            case TreasureBoxTypeEnum.水晶宝箱:
                prefabPath = "CurrencyTreasureBoxInteractiveItem";
                break;
            case TreasureBoxTypeEnum.道具宝箱:
                prefabPath = "ExtraPlayerWearItemInteractiveItem";
                break;
        }

        if (string.IsNullOrEmpty(prefabPath)) return;
        // The chosen type is written back so a restored map recreates the same box without another
        // draw.
        randomMapTreasureBoxData.TreasureBoxType = treasureBoxType;
        if (saveFileRandomMapData.RandomMapTreasureBoxDataList == null) saveFileRandomMapData.RandomMapTreasureBoxDataList = new List<RandomMapTreasureBoxDataClass>();
        // Contains keeps the same data object from being listed twice in the snapshot.
        if (!saveFileRandomMapData.RandomMapTreasureBoxDataList.Contains(randomMapTreasureBoxData)) saveFileRandomMapData.RandomMapTreasureBoxDataList.Add(randomMapTreasureBoxData);

        prefabPath = "Prefabs/SceneEffect/" + prefabPath;
        // Spawns the box at its position, then its mini-map icon, and initialises the box with the
        // same data object stored in the snapshot.
        BaseSingleManage<PoolManage>.Instance.Get<GameObject>(prefabPath, randomMapTreasureBoxData.TreasureBoxPosition, go_BoxPoint =>
        {
            if (!go_BoxPoint) return;
            BaseSingleManage<PoolManage>.Instance.Get<GameObject>("Prefabs/UI/UI_RandomMapRoomTreasureBoxIcon", Vector3.negativeInfinity, go_UI_BoxPoint =>
            {
                if (!go_UI_BoxPoint) return;
                RectTransform ui_PropsWindow = go_UI_BoxPoint.transform.GetComponent<RectTransform>();
                ui_PropsWindow.SetParent(additionalMiniMapContent, false);
                ui_PropsWindow.anchoredPosition = CalculateRelativePosition(go_BoxPoint.transform.position);

                go_UI_BoxPoint.SetActive(true);
            });
            go_BoxPoint.GetComponent<TreasureBoxInteractiveController>().InitTreasureBox(randomMapTreasureBoxData);
            go_BoxPoint.SetActive(true);
        });
    }

    public void SaveRandomMapLoadGameSceneTeleportData(RandomMapLoadGameSceneTeleportDataClass randomMapLoadGameSceneTeleportData)
    {
        if (randomMapLoadGameSceneTeleportData == null) return;
        // Nothing is recorded before CreateRandomMap has created a snapshot.
        if (saveFileRandomMapData == null) return;
        if (saveFileRandomMapData.RandomMapLoadGameSceneTeleportDataList == null)
            saveFileRandomMapData.RandomMapLoadGameSceneTeleportDataList = new List<RandomMapLoadGameSceneTeleportDataClass>();
        // Entries are unique by target scene together with prefab path; a second entry with both
        // equal is ignored.
        if (!saveFileRandomMapData.RandomMapLoadGameSceneTeleportDataList.Exists((item) => item.LoadGameScene == randomMapLoadGameSceneTeleportData.LoadGameScene && item.LoadGameSceneInteractiveItemPrefabPath == randomMapLoadGameSceneTeleportData.LoadGameSceneInteractiveItemPrefabPath))
            saveFileRandomMapData.RandomMapLoadGameSceneTeleportDataList.Add(randomMapLoadGameSceneTeleportData);
    }

    public void CreateLoadGameSceneTeleport(RandomMapLoadGameSceneTeleportDataClass randomMapLoadGameSceneTeleportData)
    {
        if (randomMapLoadGameSceneTeleportData == null) return;
        // Records the teleport in the current snapshot before spawning it, so restored and newly
        // created teleports are both saved.
        SaveRandomMapLoadGameSceneTeleportData(randomMapLoadGameSceneTeleportData);
        BaseSingleManage<PoolManage>.Instance.Get<GameObject>(randomMapLoadGameSceneTeleportData.LoadGameSceneInteractiveItemPrefabPath, randomMapLoadGameSceneTeleportData.PointPosition, (go) =>
        {
            // The first LoadGameSceneInteractiveController found under the spawned object is set
            // up with true and the target scene before the object is activated.
            LoadGameSceneInteractiveController loadGameSceneInteractiveController = ToolExpand.GetChildComponent<LoadGameSceneInteractiveController>(go.transform);
            if (loadGameSceneInteractiveController)
            {
                loadGameSceneInteractiveController.InitLoadGameSceneInteractive(true, randomMapLoadGameSceneTeleportData.LoadGameScene);
            }

            go.SetActive(true);
        });
    }

    /// <summary>
    /// Read-only record of one placed room: the Resources path used to save and restore it, the
    /// instance, its world rect for overlap tests, and its mini-map tile, which can be null when no
    /// tile was placed.
    /// </summary>
    private class RandomMapRectClass
    {
        public RandomMapRectClass(string RandomMapPrefabPath, GameObject RandomMapGameObject, Rect RandomMapRect, GameObject MiniMap)
        {
            this.RandomMapPrefabPath = RandomMapPrefabPath;
            this.RandomMapGameObject = RandomMapGameObject;
            this.RandomMapRect = RandomMapRect;
            this.MiniMap = MiniMap;
        }

        public string RandomMapPrefabPath { get; }

        public GameObject RandomMapGameObject { get; }

        public Rect RandomMapRect { get; }

        public GameObject MiniMap { get; }
    }
}
