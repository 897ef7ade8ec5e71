using UnityEngine;

/// <summary>
/// 随机地图管理脚本
/// </summary>
public class RandomMapManage : BaseSingleManage<RandomMapManage>
{
    /// <summary>
    /// 检查显示随机地图控制变量
    /// </summary>
    private RandomMapController _randomMapController;
    /// <summary>
    /// 随机地图控制变量
    /// </summary>
    private RandomMapController randomMapController
    {
        get
        {
            // Lazily builds the controller on first access; every public member below goes through
            // this getter, so the first call of any of them loads the prefab and initialises the
            // map.
            if (_randomMapController == null)
            {
                // 实例化随机地图管理器
                GameObject randomMapControllerObject = MonoBehaviour.Instantiate(BaseSingleManage<ResourceManage>.Instance.LoadResource<GameObject>("Base/RandomMapController"));
                _randomMapController = randomMapControllerObject.GetComponent<RandomMapController>();
                // The map is initialised before the scene-load listener is added, so
                // ClearRandomMap can never fire on a controller that has not been set up.
                _randomMapController.InitializationRandomMap();
                // 添加事件监听
                BaseSingleManage<EventCenterManage>.Instance.AddEventListener(EventEnum.场景加载开始, _randomMapController.ClearRandomMap);
                // 不销毁随机地图管理器物体
                MonoBehaviour.DontDestroyOnLoad(randomMapControllerObject);
            }
            // After the first access this returns the cached instance; if the object is destroyed,
            // Unity's null check makes the next access build a new one.
            return _randomMapController;
        }
    }
    /// <summary>
    /// 获取随机地图数据
    /// </summary>
    public RandomMapDataClass SaveFileRandomMapData
    {
        get
        {
            // Each pass-through property below also triggers creation if nothing has touched the
            // map yet.
            return randomMapController.SaveFileRandomMapData;
        }
    }
    /// <summary>
    /// 地图地板大小
    /// </summary>
    public Vector2 MapSizeDelta
    {
        get
        {
            return randomMapController.MapSizeDelta;
        }
    }
    /// <summary>
    /// 是否允许传送互动交互标志
    /// </summary>
    public bool IsAllowTeleportInteractive
    {
        get
        {
            return randomMapController.IsAllowTeleportInteractive;
        }
    }

    /// <summary>
    /// 创建房间传送点
    /// </summary>
    /// <param name="teleportPoint">传送点坐标</param>
    public void CreateRoomTeleportPoint(Vector3 teleportPoint)
    {
        randomMapController.CreateRoomTeleportPoint(teleportPoint);
    }

    /// <summary>
    /// 添加允许传送点
    /// </summary>
    /// <param name="teleportPoint">传送点坐标</param>
    public void AddAllowTeleportPointDictionaryItem(Vector3 teleportPoint)
    {
        randomMapController.AddAllowTeleportPointDictionaryItem(teleportPoint);
    }

    /// <summary>
    /// 加载地图数据
    /// </summary>
    /// <param name="randomMapData">随机地图数据</param>
    public void LoadRandomMapData(RandomMapDataClass randomMapData = null)
    {
        // Passing null is allowed; what the controller does with null is decided there.
        randomMapController.LoadRandomMapData(randomMapData);
    }

    /// <summary>
    /// 显示地图面板
    /// </summary>
    /// <param name="isShow">是否显示标志</param>
    /// <param name="isTeleportModeShowMap">传送模式显示地图标志</param>
    public void ShowMapPanel(bool isShow, bool isTeleportModeShowMap = false, Transform currentTeleportPoint = null)
    {
        // The teleport flag and current point are only forwarded; this class keeps no map state of
        // its own.
        randomMapController.ShowMapPanel(isShow, isTeleportModeShowMap, currentTeleportPoint);
    }

    /// <summary>
    /// 重置小地图
    /// </summary>
    public void ResetMiniMap()
    {
        randomMapController.ResetMiniMap();
    }

    /// <summary>
    /// 地图放大
    /// </summary>
    /// <param name="mapPanel">地图Panel</param>
    public void ZoomUpMap(Transform mapPanel)
    {
        randomMapController.ZoomUpMap(mapPanel);
    }

    /// <summary>
    /// 地图缩小
    /// </summary>
    /// <param name="mapPanel">地图Panel</param>
    public void ZoomDownMap(Transform mapPanel)
    {
        randomMapController.ZoomDownMap(mapPanel);
    }

    /// <summary>
    /// 地图移动
    /// </summary>
    /// <param name="mapPanel_RightTop">地图Panel右顶点</param>
    /// <param name="mapPanel_LeftBottom">地图Panel左顶点</param>
    /// <param name="horizontal">获取横向输入运行值</param>
    /// <param name="vertical">获取纵向输入运行值</param>
    public void MoveMap(Vector3 mapPanel_RightTop, Vector3 mapPanel_LeftBottom, float horizontal, float vertical)
    {
        randomMapController.MoveMap(mapPanel_RightTop, mapPanel_LeftBottom, horizontal, vertical);
    }

    /// <summary>
    /// 定位小地图UI玩家
    /// </summary>
    public void LocateMiniPlayerUI()
    {
        randomMapController.LocateMiniPlayerUI();
    }

    /// <summary>
    /// 计算相对坐标
    /// </summary>
    /// <param name="position">初始坐标</param>
    /// <returns>基于RandomMap count 和 count+1 的相对坐标</returns>
    public Vector2 CalculateRelativePosition(Vector3 position)
    {
        return randomMapController.CalculateRelativePosition(position);
    }

    /// <summary>
    /// 选择传送点
    /// </summary>
    /// <param name="horizontal">横向输入</param>
    /// <param name="vertical">纵向输入</param>
    public void ChooseTeleportPoint(float horizontal, float vertical)
    {
        randomMapController.ChooseTeleportPoint(horizontal, vertical);
    }

    /// <summary>
    /// 确认目标传送点
    /// </summary>
    public void ConfirmTargetTeleportPoint()
    {
        randomMapController.ConfirmTargetTeleportPoint();
    }

    /// <summary>
    /// 传送模式退出
    /// </summary>
    public void CancelTeleportMode()
    {
        randomMapController.CancelTeleportMode();
    }

    /// <summary>
    /// 隐藏随机地图
    /// </summary>
    public void HideRandomMap()
    {
        // Only hides the map; the map data is kept.
        randomMapController.ShowHideRandomMap(false);
    }

    /// <summary>
    /// 创建宝箱
    /// </summary>
    /// <param name="randomMapTreasureBoxData">随机地图宝箱数据</param>
    public void CreateTreasureBox(RandomMapTreasureBoxDataClass randomMapTreasureBoxData)
    {
        randomMapController.CreateTreasureBox(randomMapTreasureBoxData);
    }

    /// <summary>
    /// 保存随机地图加载游戏场景传送数据类数据
    /// </summary>
    /// <param name="randomMapLoadGameSceneTeleportData">随机地图加载游戏场景传送数据</param>
    public void SaveRandomMapLoadGameSceneTeleportData(RandomMapLoadGameSceneTeleportDataClass randomMapLoadGameSceneTeleportData)
    {
        randomMapController.SaveRandomMapLoadGameSceneTeleportData(randomMapLoadGameSceneTeleportData);
    }
}
