/*
 * Runs the full map screen: each frame it reads the menu controls and forwards zoom, pan, locate
 * and teleport actions to RandomMapManage, which owns the map itself. SetTeleportMode switches the
 * panel between browsing and choosing a teleport target, which changes whether the locate or the
 * confirm action is read and which key hint is shown. Closing goes through ClosedPanel, which
 * cancels teleport mode if active, then restores the minimap, raises the global time restart event
 * and hides the panel.
 */
using UnityEngine;


public class UI_ShowMapPanelController : UIController {
    private RectTransform mapPanel;
    private Vector3 mapPanel_RightTop;
    private Vector3 mapPanel_LeftBottom;
    private bool isTeleportMode;
    private RectTransform keyUI_LocateMiniPlayerUI, keyUI_ConfirmTargetTeleportPoint;


    protected override void Start () {
        mapPanel = GetChildControl<RectTransform>("MapPanel");
        // Corners of the map panel in its parent's anchored space, fixed once at start and passed
        // to MoveMap as pan bounds; a panel at (0, 0) sized 800x600 gives (400, 300) and (-400,
        // -300).
        mapPanel_RightTop = mapPanel.anchoredPosition + mapPanel.rect.size / 2f;
        mapPanel_LeftBottom = mapPanel.anchoredPosition - mapPanel.rect.size / 2f;
    }

    protected override void Update () {
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.取消);
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.查看地图);
        // Either cancel or the map key closes the panel; the rest of Update still runs this frame.
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.取消) || BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.查看地图)) {
            ClosedPanel();
        }
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.地图_放大);
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.地图_放大)) {
            PlayButtonClickSound();
            ZoomUpMap();
        }
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.地图_缩小);
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.地图_缩小)) {
            PlayButtonClickSound();
            ZoomDownMap();
        }
        // Locate is read only while browsing and confirm only in teleport mode, matching the key
        // hints SetTeleportMode shows.
        if (!isTeleportMode) {
            BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.地图_定位);
            if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.地图_定位)) {
                PlayButtonClickSound();
                LocateMiniPlayerUI();
            }
        } else {
            BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.确认);
            if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.确认)) {
                ConfirmTargetTeleportPoint();
                PlayButtonClickSound();
            }
        }
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.上);
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.下);
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.左);
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.右);
        float horizontalInput = 0, verticalInput = 0;
        // Held directions become -1, 0 or 1 per axis; when both keys of a pair are held, up wins
        // over down and left over right.
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.长按键, GameControlEnum.上)) {
            verticalInput = 1;
        } else if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.长按键, GameControlEnum.下)) {
            verticalInput = -1;
        }
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.长按键, GameControlEnum.左)) {
            horizontalInput = -1;
        } else if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.长按键, GameControlEnum.右)) {
            horizontalInput = 1;
        }
        // In teleport mode the axes are passed every frame, zero included, and no move sound timer
        // runs.
        if (isTeleportMode) {
            ChooseTeleportPoint(horizontalInput, verticalInput);
        } else {
            if (horizontalInput == 0 && verticalInput == 0) {
                // Releasing all directions stops the repeating move sound by its timer name.
                ToolExpand.TimeExpand.StopCountdownTiming(this, "PlaySetActiveItemSound");
            } else {
                // While a direction is held, a named timer on unscaled time, so unaffected by
                // Time.timeScale, plays the move sound; its callback skips the sound if the
                // captured input is zero or the panel is inactive.
                ToolExpand.TimeExpand.StartCountdownTiming(this, null, "PlaySetActiveItemSound", 0.4f, -1, () => {
                    if (horizontalInput == 0 && verticalInput == 0 || !gameObject.activeSelf) {
                        return;
                    }
                    PlaySetActiveItemSound();
                }, null, null, null, null, 0.4f, TimeEnum.unscaledDeltaTime);
                MoveMap(horizontalInput, verticalInput);
            }
        }
    }

    /// <summary>
    /// 放大地图
    /// </summary>
    private void ZoomUpMap () {
        BaseSingleManage<RandomMapManage>.Instance.ZoomUpMap(mapPanel);
    }

    /// <summary>
    /// 缩小地图
    /// </summary>
    private void ZoomDownMap () {
        BaseSingleManage<RandomMapManage>.Instance.ZoomDownMap(mapPanel);
    }

    /// <summary>
    /// 移动地图
    /// </summary>
    private void MoveMap (float horizontal, float vertical) {
        BaseSingleManage<RandomMapManage>.Instance.MoveMap(mapPanel_RightTop, mapPanel_LeftBottom, horizontal, vertical);
    }

    /// <summary>
    /// 定位玩家图标
    /// </summary>
    private void LocateMiniPlayerUI () {
        BaseSingleManage<RandomMapManage>.Instance.LocateMiniPlayerUI();
    }

    /// <summary>
    /// 恢复游戏
    /// </summary>
    private void ResumeGame () {
        BaseSingleManage<RandomMapManage>.Instance.ResetMiniMap();
        // The time restart event is raised here, and the named move sound timer is stopped before
        // the panel hides.
        BaseSingleManage<EventCenterManage>.Instance.EventTrigger(EventEnum.全局时间重启);
        ToolExpand.TimeExpand.StopCountdownTiming(this, "PlaySetActiveItemSound");
        ShowHidePanel(false);
    }

    /// <summary>
    /// 关闭面板
    /// </summary>
    public void ClosedPanel () {
        if (isTeleportMode) {
            // Teleport mode is cancelled in RandomMapManage before the shared resume steps;
            // isTeleportMode itself keeps its value until SetTeleportMode is called again.
            BaseSingleManage<RandomMapManage>.Instance.CancelTeleportMode();
        }
        ResumeGame();
    }

    /// <summary>
    /// 设置传送模式
    /// </summary>
    public void SetTeleportMode (bool isTeleportMode) {
        this.isTeleportMode = isTeleportMode;
        // The key hint children are looked up on first use and then cached.
        if (!keyUI_LocateMiniPlayerUI) {
            keyUI_LocateMiniPlayerUI = GetChildControl<RectTransform>("KeyUI_LocateMiniPlayerUI");
        }
        if (!keyUI_ConfirmTargetTeleportPoint) {
            keyUI_ConfirmTargetTeleportPoint = GetChildControl<RectTransform>("KeyUI_ConfirmTargetTeleportPoint");
        }
        if (keyUI_ConfirmTargetTeleportPoint) {
            keyUI_ConfirmTargetTeleportPoint.gameObject.SetActive(isTeleportMode);
        }
        if (keyUI_LocateMiniPlayerUI) {
            keyUI_LocateMiniPlayerUI.gameObject.SetActive(!isTeleportMode);
        }
    }

    /// <summary>
    /// 选择传送点
    /// </summary>
    private void ChooseTeleportPoint (float horizontal, float vertical) {
        BaseSingleManage<RandomMapManage>.Instance.ChooseTeleportPoint(horizontal, vertical);
    }

    /// <summary>
    /// 确认目标传送点
    /// </summary>
    private void ConfirmTargetTeleportPoint () {
        BaseSingleManage<RandomMapManage>.Instance.ConfirmTargetTeleportPoint();
    }
}
