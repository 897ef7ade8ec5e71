/*
 * Acts as a singleton facade that forwards every property and method to one GameController
 * component, so callers reach game state, scene flow, pause handling and UI panels without
 * locating that object themselves. The controller is resolved lazily on first use. An object named
 * GameController in the loaded scenes is reused; otherwise one is instantiated from the
 * Base/GameController resource. In both cases it is marked to survive scene loads. All state lives
 * on the controller, and this class only caches the reference; the story-progress flags are
 * one-way here, since their setters ignore false.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using static ToolExpand;

public class GameManage : BaseSingleManage<GameManage>
{
    /// <summary>
    /// 游戏控制器对象
    /// </summary>
    private GameController _gameController;
    /// <summary>
    /// Every member goes through this getter. Unity's null check also treats a destroyed object as
    /// missing, so if the controller is destroyed, the next access finds or creates it again
    /// instead of using a dead reference.
    /// </summary>
    private GameController gameController
    {
        get
        {
            if (!_gameController)
            {
                // An existing controller in the scene wins over the prefab, which avoids creating
                // a second one when a scene already contains it.
                GameObject findController = GameObject.Find("GameController");
                if (!findController)
                {
                    // The prefab is loaded through the ResourceManage singleton only when the name
                    // lookup found nothing.
                    findController = GameObject.Instantiate(BaseSingleManage<ResourceManage>.Instance.
                        LoadResource<GameObject>("Base/GameController"));
                }
                _gameController = findController.GetComponent<GameController>();
                // This applies to both the found and the instantiated object, so the cached
                // controller and the data it holds outlive LoadGameScene and other scene changes.
                GameObject.DontDestroyOnLoad(_gameController.gameObject);
            }
            return _gameController;
        }
    }

    /// <summary>
    /// 是否和场景中游戏控制器的对象相等，用于询问自己是不是管家
    /// </summary>
    public bool IsEqualsGameController(GameController gameController) => this.gameController.Equals(gameController);



    /// <summary>
    /// 下个游戏场景枚举
    /// </summary>
    public GameSceneEnum NextGameScene
    {
        // The value is read and written straight on the controller, so it travels across scene
        // loads together with the controller.
        get => gameController.NextGameScene;
        set => gameController.NextGameScene = value;
    }

    /// <summary>
    /// 由于不能存储，所以提供额外的属性，用于获取游戏一开始预先设置的NextGameScene
    /// </summary>
    public GameSceneEnum BaseNextGameScene => gameController.BaseNextGameScene;

    /// <summary>
    /// 中转场景的名称
    /// </summary>
    public string TransferStationScene => gameController.TransferStationScene;

    /// <summary>
    /// 获取当前游戏场景名称
    /// </summary>
    public string CurrentGameSceneName => gameController.CurrentGameSceneName;

    /// <summary>
    /// 获取当前游戏场景枚举
    /// </summary>
    public GameSceneEnum CurrentGameScene=>gameController.CurrentGameScene;


    /// <summary>
    /// 是不是结束了进入王座前的剧情
    /// </summary>
    public bool IsEndBeforeStarting
    {
        get => gameController.IsEndBeforeStarting;
        set
        {
            // Only true is forwarded and setting false is silently ignored. Once a story segment
            // is marked finished it stays finished through this manager: setting true and then
            // false leaves the controller at true.
            if (value)
                gameController.IsEndBeforeStarting = value;
        }
    }
    /// <summary>
    /// 是不是结束了学习按键的剧情
    /// </summary>
    public bool IsEndTeachingGetKey
    {
        get => gameController.IsEndTeachingGetKey;
        set
        {
            // This flag follows the same one-way rule, so false is dropped.
            if (value)
                gameController.IsEndTeachingGetKey = value;
        }
    }

    /// <summary>
    /// 是不是结束了第一个NPC的第一次剧情
    /// </summary>
    public bool IsEndFirstTimeDialogueFirstNPC
    {
        get => gameController.IsEndFirstTimeDialogueFirstNPC;
        set
        {
            if (value)
                gameController.IsEndFirstTimeDialogueFirstNPC = value;
        }
    }

    /// <summary>
    /// 是不是结束了第一个NPC的第二次剧情
    /// </summary>
    public bool IsEndSecondTimeDialogueFirstNPC
    {
        get => gameController.IsEndSecondTimeDialogueFirstNPC;
        set
        {
            // This flag follows the same one-way rule as the other story flags.
            if (value)
                gameController.IsEndSecondTimeDialogueFirstNPC = value;
        }
    }

    /// <summary>
    /// 是不是结束了第二个NPC的第一次剧情
    /// </summary>
    public bool IsEndFirstTimeDialogueSecondNPC
    {
        get => gameController.IsEndFirstTimeDialogueSecondNPC;
        set
        {
            if (value)
                gameController.IsEndFirstTimeDialogueSecondNPC = value;
        }
    }

    /// <summary>
    /// 是不是结束了第二个NPC的第二次剧情
    /// </summary>
    public bool IsEndSecondTimeDialogueSecondNPC
    {
        get => gameController.IsEndSecondTimeDialogueSecondNPC;
        set
        {
            if (value)
                gameController.IsEndSecondTimeDialogueSecondNPC = value;
        }
    }


    /// <summary>
    /// 所有的道具数据
    /// </summary>
    public List<PlayerWearItemDataClass> TotalItemData => gameController.TotalItemData;

    /// <summary>
    /// 所有需要解锁才能穿戴的道具数据
    /// </summary>
    public List<UnlockWearItemDataClass> TotalNeedUnlockItemData => gameController.TotalNeedUnlockItemData;

    /// <summary>
    /// 所有已经打造好的道具数据
    /// </summary>
    public List<HadCreatedItemDataClass> TotalHadCreatedItemData => gameController.TotalHadCreatedItemData;

    /// <summary>
    /// 书本页面的路径列表
    /// </summary>
    public List<string> BookPageList { get => gameController.BookPageList; set => gameController.BookPageList = value; }



    /// <summary>
    /// 初始化游戏（用于最开始的时候）
    /// </summary>
    public void InitializationGame()
    {
        // Like any member, this call also triggers the lazy lookup or creation of the controller
        // if that has not happened yet.
        gameController.InitializationGame();
    }

    /// <summary>
    /// 初始化游戏场景（就是让游戏控制器自己去常规处理一下场景里的表现，特殊的表现不使用它）
    /// </summary>
    public void InitializationScene()
    {
        // This always passes true, so callers get only the controller's regular scene handling.
        // Scenes that need special presentation should not go through this method.
        gameController.InitializationScene(true);
    }

    /// <summary>
    /// 加载游戏（用于游戏初始面板加载游戏时）
    /// </summary>
    public void LoadGame() => gameController.LoadGame();

    /// <summary>
    /// 新游戏
    /// </summary>
    public void NewGame()
    {
        gameController.NewGame();
    }

    /// <summary>
    /// 重开游戏
    /// </summary>
    public void RestartGame(bool isPlayerDeath, bool isResetFileData = true)
    {
        // isResetFileData defaults to true, so a plain RestartGame(isPlayerDeath) call asks the
        // controller to reset the file data as well.
        gameController.RestartGame(isPlayerDeath,isResetFileData);
    }


    /// <summary>
    /// 保存游戏
    /// </summary>
    public void SaveGame()
    {
        gameController.SaveGame();
    }


    /// <summary>
    /// 暂停游戏
    /// </summary>
    /// <param name="showPauseMenuPanel">是不是弹出暂停菜单面板</param>
    public void PauseGame(bool showPauseMenuPanel = true)
    {
        // By default the pause menu is shown; pass false to pause without opening it.
        gameController.PauseGame(showPauseMenuPanel);
    }

    /// <summary>
    /// 恢复游戏
    /// </summary>
    /// <param name="allowPlayer">是否允许玩家对象可操作</param>
    public void ResumeGame(bool allowPlayer = true)
    {
        // By default player control is given back; pass false to resume while keeping the player
        // unable to act.
        gameController.ResumeGame(allowPlayer);
    }


    /// <summary>
    /// 只暂停游戏的时间，而不暂停玩家对象的可操作
    /// </summary>
    public void PauseGameTime()
    {
        // Pairs with ResumeGameTime. Unlike PauseGame, it leaves player control untouched.
        gameController.PauseGameTime();
    }

    /// <summary>
    /// 只恢复游戏的时间，而不恢复玩家对象的可操作
    /// </summary>
    public void ResumeGameTime()
    {
        gameController.ResumeGameTime();
    }



    /// <summary>
    /// 退出游戏
    /// </summary>
    public void ExitGame()
    {
        gameController.ExitGame();
    }

    /// <summary>
    /// 退出到首页
    /// </summary>
    public void ExitToIndex()
    {
        gameController.ExitToIndex();
    }

    /// <summary>
    /// 更新首页上面板显示的UI
    /// </summary>
    public void UpdateIndexPanelUI()
    {
        gameController.UpdateIndexPanelUI();
    }


    /// <summary>
    /// 显示设置面板
    /// </summary>
    public void ShowSettingPanel()
    {
        gameController.ShowSettingPanel();
    }

    /// <summary>
    /// 显示弹框
    /// </summary>
    /// <param name="needCancelButton">要不要取消按钮</param>
    public void ShowPopUpBox(string contentText, bool needCancelButton, UnityAction endCallBack = null, UnityAction confirmCallBack = null, UnityAction cancelCallBack = null)
    {
        // All three callbacks default to null and are passed on unchanged together with the text
        // and the cancel-button choice.
        gameController.ShowPopUpBox(contentText, needCancelButton, endCallBack, confirmCallBack, cancelCallBack);
    }


    /// <summary>
    /// 显示地图
    /// </summary>
    /// <param name="isShow">是否显示地图</param>
    /// <param name="isTeleportModeShowMap">是否使用传送模式显示地图面板</param>
    /// <param name="currentTeleportPoint">如果使用传送模式，传入当前所在的传送点</param>
    public void ShowMapPanel(bool isShow, bool isTeleportModeShowMap = false, Transform currentTeleportPoint = null)
    {
        // currentTeleportPoint defaults to null and is only needed when isTeleportModeShowMap is
        // true.
        gameController.ShowMapPanel(isShow, isTeleportModeShowMap, currentTeleportPoint);
    }

    /// <summary>
    /// 显示更换玩家已穿戴道具面板
    /// </summary>
    /// <param name="changeWearItems">可以更换的已穿戴道具</param>
    /// <param name="changePlayerWearItemIndex">正要更改的道具索引对象索引，默认为-1，代表根据changeWearItems参数决定其索引，不为-1代表强制使用此索引</param>
    public void ShowChangePlayerWearItemPanel(List<IPlayerWearItemController> changeWearItems, int changePlayerWearItemIndex = -1, bool isChangeWeaponBag = false)
    {
        // The default of -1 is passed as-is. It is the value that lets the index come from
        // changeWearItems; any other value forces that index.
        gameController.ShowChangePlayerWearItemPanel(changeWearItems, changePlayerWearItemIndex, isChangeWeaponBag);
    }


    /// <summary>
    /// 玩家瞬间传送到指定位置
    /// </summary>
    /// <param name="targetTeleportPosition">目标传送位置</param>
    /// <param name="callBack">瞬间传送完毕后的回调事件</param>
    public void TeleportPlayer(Vector3 targetTeleportPosition, UnityAction callBack = null)
    {
        // callBack defaults to null and is forwarded for the controller to run once the instant
        // teleport is done.
        gameController.TeleportPlayer(targetTeleportPosition, callBack);
    }


    /// <summary>
    /// 设置是否允许玩家直接退出保存游戏
    /// </summary>
    public void SetAllowExitSaveGame(bool isAllowExitSaveGame) => gameController.SetAllowExitSaveGame(isAllowExitSaveGame);



    /// <summary>
    /// 显示隐藏鼠标指针
    /// </summary>
    /// <param name="isShow">是否显示</param>
    public void ShowHideCursor(bool isShow)
    {
        gameController.ShowHideCursor(isShow);
    }

    /// <summary>
    /// 加载游戏场景通过名称
    /// </summary>
    /// <param name="isReloadPlayerData">是否重新加载作为中介数据的玩家个人信息</param>
    public void LoadGameScene(string gameSceneName, bool isReloadPlayerData = true, GameFileDataClass fileData = null)
    {
        // By default the intermediate player data is reloaded and fileData is null. Both are
        // forwarded untouched along with the scene name.
        gameController.LoadGameScene(gameSceneName, isReloadPlayerData, fileData);
    }

    /// <summary>
    /// 显示挑选强化宝物弹出面板
    /// </summary>
    public void ShowChooseStrengthenTreasurePanel() => gameController.ShowChooseStrengthenTreasurePanel();


    /// <summary>
    /// 显示挑选地图类型面板
    /// </summary>
    public void ShowChooseMapPanel() => gameController.ShowChooseMapPanel();


    /// <summary>
    /// 显示玩家词条升级界面
    /// </summary>
    public void ShowPlayerTalentUpgradePanel()
    {
        gameController.ShowPlayerTalentUpgradePanel();
    }

    /// <summary>
    /// 显示选择玩家额外属性的面板
    /// </summary>
    public void ShowChoosePlayerAdditionalAttributePanel(ChoosePlayerAdditionalAttributeInteractiveController interactiveController)
    {
        gameController.ShowChoosePlayerAdditionalAttributePanel(interactiveController);
    }

    /// <summary>
    /// 显示更换玩家额外属性的面板
    /// </summary>
    /// <param name="changePlayerAdditionalAttributeItem">可以更换的已有额外属性</param>
    /// <param name="chooseCallBack">选中需要更换的属性物体执行的回调</param>
    public void ShowChangePlayerAdditionalAttributeItemPanel(PlayerAdditionalAttributeItemSaveFileDataClass changePlayerAdditionalAttributeItem, UnityAction chooseCallBack)
    {
        // chooseCallBack is forwarded as given, to be run when an attribute to replace is chosen.
        gameController.ShowChangePlayerAdditionalAttributeItemPanel(changePlayerAdditionalAttributeItem, chooseCallBack);
    }


    /// <summary>
    /// 显示解锁道具的面板
    /// </summary>
    public void ShowUnlockWearItemPanel()
    {
        gameController.ShowUnlockWearItemPanel();
    }



    /// <summary>
    /// 显示书本面板
    /// </summary>
    public void ShowBookPanel()
    {
        gameController.ShowBookPanel();
    }


    /// <summary>
    /// 只有击败BOSS大君后，显示游戏结算面板
    /// </summary>
    public void ShowGameEndPanel()
    {
        // This is meant only for after the boss is beaten, but the method does not check that and
        // forwards unconditionally.
        gameController.ShowGameEndPanel();
    }


}
