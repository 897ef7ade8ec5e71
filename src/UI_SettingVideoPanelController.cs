/*
 * Drives the video settings page, where keyboard or controller input moves a cursor over a small
 * grid of option panels and mouse events do the same through event triggers. InitSettingVideoPanel
 * must run first: it finds the child panels, builds the grid, creates the resolution dropdown
 * once, and wires each panel's click handler. Update changes the cursor indices and calls
 * SetActiveItem, which clamps them and moves two highlight markers onto the chosen panel's title.
 * Confirm either opens the resolution dropdown or replays the selected panel's pointer-click event
 * through ButtonClick, so keyboard and mouse run the same handler; isSelectResolution routes input
 * to the dropdown while its list is open.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using static ToolExpand;


public class UI_SettingVideoPanelController : UIController {
    /// <summary>
    /// Highlight markers: activeItemY marks the current row and activeItemX the chosen column
    /// within the first row; SetActiveItem reparents both onto the selected titles.
    /// </summary>
    private RectTransform activeItemX, activeItemY;
    private RectTransform displayModePanel;
    /// <summary>
    /// Cursor grid indexed as [moveIndexY][moveIndexX]: row 0 holds the fullscreen and window
    /// panels, row 1 the vertical sync panel, row 2 the resolution panel.
    /// </summary>
    private RectTransform[][] activeItemArray;
    private int moveIndexX, moveIndexY;
    private UI_DropdownPanelController resolution_DropdownController;
    /// <summary>
    /// True while the resolution dropdown's list is open; up, down and confirm then act on the
    /// dropdown instead of the grid.
    /// </summary>
    private bool isSelectResolution;


    protected override void Update () {
        // The release query's result is not used; each control is queried for release before its
        // press, the same pattern used for every control in this method.
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.上);
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.下);
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.上)) {
            // While the list is open the key moves the dropdown's highlighted item and the frame
            // ends here, so left, right, confirm and cancel are not read this frame.
            if (isSelectResolution) {
                if (resolution_DropdownController) {
                    resolution_DropdownController.MoveActiveItem(-1);
                }
                return;
            } else {
                // The index may reach -1 or pass the last row; SetActiveItem clamps it, so
                // pressing up on row 0 stays on row 0.
                moveIndexY--;
                SetActiveItem();
            }
        }
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.下)) {
            if (isSelectResolution) {
                if (resolution_DropdownController) {
                    resolution_DropdownController.MoveActiveItem();
                }
                return;
            } else {
                moveIndexY++;
                SetActiveItem();
            }
        }
        // Only row 0 has two columns, so left and right are read only there.
        if (moveIndexY == 0) {
            BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.左);
            BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.右);
            if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.左)) {
                moveIndexX--;
                SetActiveItem();
            }
            if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.右)) {
                moveIndexX++;
                SetActiveItem();
            }
        }
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.确认);
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.确认)) {
            // On row 2 confirm opens the list, or commits the highlighted resolution when it is
            // already open (see ShowResolution).
            if (moveIndexY == 2) {
                ShowResolution(true);
                return;
            } else {
                ButtonClick();
            }
        }
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.取消);
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.取消)) {
            // Cancel closes an open list first; only a second cancel leaves the page.
            if (isSelectResolution) {
                ShowResolution(false);
            } else {
                ShowHidePanel(false);
            }
        }
    }

    public override void ShowHidePanel(bool isShow) {
        if (!isShow) {
            // Leaving this page asks GameManage to show the settings panel before this panel is
            // hidden.
            BaseSingleManage<GameManage>.Instance.ShowSettingPanel();
        }
        base.ShowHidePanel(isShow);
    }

    /// <summary>
    /// 初始化界面设置界面
    /// </summary>
    public void InitSettingVideoPanel () {
        RectTransform fullscreenModeControlPanel = GetChildControl<RectTransform>("FullscreenModeControlPanel");
        RectTransform windowModeControlPanel = GetChildControl<RectTransform>("WindowModeControlPanel");
        RectTransform verticalSyncControlPanel = GetChildControl<RectTransform>("VerticalSyncPanel");
        RectTransform resolutionPanel = GetChildControl<RectTransform>("ResolutionPanel");
        RectTransform resolutionDropdownPanel = GetChildControl<RectTransform>("ResolutionDropdownPanel");
        displayModePanel = GetChildControl<RectTransform>("DisplayModePanel");
        activeItemX = GetChildControl<RectTransform>("ActiveItemX");
        activeItemY = GetChildControl<RectTransform>("ActiveItemY");
        // Row order here fixes the meaning of the indices used elsewhere: Update treats row 2 as
        // the resolution row, SetActiveItem treats row 0 as a group, and the enter handlers below
        // pass the same row and column numbers.
        activeItemArray = new RectTransform[][] { new RectTransform[] { fullscreenModeControlPanel, windowModeControlPanel }, new RectTransform[] { verticalSyncControlPanel }, new RectTransform[] { resolutionPanel } };
        if (resolutionPanel) {
            // 添加客户端事件（鼠标）
            resolutionPanel.gameObject.RemoveAllEventTrigger();
            resolutionPanel.gameObject.AddEventTrigger(EventTriggerType.PointerEnter, (e) => {
                SetActiveItem(2);
            });
        }
        if (resolutionDropdownPanel) {
            // 添加客户端事件（鼠标）
            resolutionDropdownPanel.gameObject.RemoveAllEventTrigger();
            resolutionDropdownPanel.gameObject.AddEventTrigger(EventTriggerType.PointerClick, (e) => {
                // A click toggles the list: it opens when closed, and when open
                // ShowResolution(false) only hides it and flips the flag, without selecting.
                ShowResolution(!isSelectResolution);
            });
            // The dropdown is instantiated only once; later calls reuse it and keep its first
            // selection callback.
            if (!resolution_DropdownController) {
                GameObject dropdownPefab = Instantiate(BaseSingleManage<ResourceManage>.Instance.LoadResource<GameObject>("Prefabs/UI/UI_DropdownPanel"));
                dropdownPefab.transform.SetParent(resolutionDropdownPanel, false);
                resolution_DropdownController = dropdownPefab.GetComponent<UI_DropdownPanelController>();
                if (resolution_DropdownController) {
                    // The dropdown starts from the saved ResolutionValue string. When an item is
                    // chosen, the callback parses the string, applies it at 60 Hz keeping the
                    // current fullscreen mode, saves the string and clears isSelectResolution,
                    // which hands input back to the grid.
                    resolution_DropdownController.InitDropdownPanel(BaseSingleManage<SettingManage>.Instance.SupportResolutionList, BaseSingleManage<SettingManage>.Instance.SettingVideoData.ResolutionValue, (selectString, activeIndex) => {
                    Resolution selectResolution = selectString.TryParseResolution();
                        Screen.SetResolution(selectResolution.width, selectResolution.height, Screen.fullScreenMode, 60);
                        BaseSingleManage<SettingManage>.Instance.SettingVideoData.ResolutionValue = selectString;
                        isSelectResolution = false;
                    });
                    resolution_DropdownController.ShowHidePanel(true);
                }
            }
        }
        if (fullscreenModeControlPanel) {
            // 窗口全屏控制面板设置
            SetControlPanelEventCallBack(fullscreenModeControlPanel, () => { SetActiveItem(0, 0); }, () => { return BaseSingleManage<SettingManage>.Instance.SettingVideoData.IsFullScreenMode; }, () => {
                // The current display resolution is used only when there is no dropdown; otherwise
                // the dropdown's selected string is used, so switching mode keeps the chosen size.
                Resolution resolution = Screen.currentResolution;
                if (resolution_DropdownController) {
                    resolution = resolution_DropdownController.SelectItemString.TryParseResolution();
                }
                Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
                Screen.SetResolution(resolution.width, resolution.height, FullScreenMode.FullScreenWindow, 60);
                BaseSingleManage<SettingManage>.Instance.SettingVideoData.IsFullScreenMode = true;
                // The two mode panels act as a radio pair: choosing fullscreen hides the window
                // panel's check image, while this panel's own image is refreshed by the callback
                // that SetControlPanelEventCallBack appends.
                if (windowModeControlPanel) {
                    Transform controlTransform = windowModeControlPanel.FindTransformByName("Image_Control");
                    if (controlTransform) {
                        controlTransform.gameObject.SetActive(false);
                    }
                }
            });
        }
        if (windowModeControlPanel) {
            // 窗口窗口化模式控制面板设置
            SetControlPanelEventCallBack(windowModeControlPanel, () => { SetActiveItem(0, 1); }, () => { return !BaseSingleManage<SettingManage>.Instance.SettingVideoData.IsFullScreenMode; }, () => {
                // Mirror of the fullscreen handler with FullScreenMode.Windowed; setting the saved
                // flag to false makes the window panel's check condition true.
                Resolution resolution = Screen.currentResolution;
                if (resolution_DropdownController) {
                    resolution = resolution_DropdownController.SelectItemString.TryParseResolution();
                }
                Screen.fullScreenMode = FullScreenMode.Windowed;
                Screen.SetResolution(resolution.width, resolution.height, FullScreenMode.Windowed, 60);
                BaseSingleManage<SettingManage>.Instance.SettingVideoData.IsFullScreenMode = false;
                if (fullscreenModeControlPanel) {
                    Transform controlTransform = fullscreenModeControlPanel.FindTransformByName("Image_Control");
                    if (controlTransform) {
                        controlTransform.gameObject.SetActive(false);
                    }
                }
            });
        }
        if (verticalSyncControlPanel) {
            // 垂直同步控制面板设置
            SetControlPanelEventCallBack(verticalSyncControlPanel, () => { SetActiveItem(1); }, () => { return BaseSingleManage<SettingManage>.Instance.SettingVideoData.IsVerticalSync; }, () => {
                // The saved flag is flipped first, and vSyncCount is then derived from the new
                // value.
                BaseSingleManage<SettingManage>.Instance.SettingVideoData.IsVerticalSync = !BaseSingleManage<SettingManage>.Instance.SettingVideoData.IsVerticalSync;
                int vSyncCount = BaseSingleManage<SettingManage>.Instance.SettingVideoData.IsVerticalSync ? 1 : 0;
                // Turning vsync on on a display above 60 Hz sets a divisor so the rate lands near
                // 60. For example, a 144 Hz display gives 144/60 = 2, which is within the 1 to 4
                // clamp. Turning it off above 60 Hz sets 0 and relies on targetFrameRate 60.
                if (BaseSingleManage<SettingManage>.Instance.SettingVideoData.IsVerticalSync) {
                    if (Screen.currentResolution.refreshRate > 60) {
                        vSyncCount = Mathf.Clamp(Screen.currentResolution.refreshRate / 60, 1, 4);
                    }
                } else {
                    if (Screen.currentResolution.refreshRate > 60) {
                        vSyncCount = 0;
                    }
                }
                QualitySettings.vSyncCount = vSyncCount;
                // targetFrameRate is set to 60 on both the on and off paths.
                Application.targetFrameRate = 60;
            });
        }
        // The cursor starts on the fullscreen panel; SetActiveItem also places the markers and
        // plays the move sound.
        moveIndexY = 0;
        moveIndexX = 0;
        SetActiveItem();
    }

    /// <summary>
    /// Wires one option panel: hovering runs enterEventCallBack, the check image under ControlPanel
    /// shows judgmentReturn(), and clicking ControlPanel runs clickEventCallBack and then
    /// re-evaluates judgmentReturn() to refresh the image. The judgments read saved data, so the
    /// image reflects the stored setting rather than the click itself.
    /// </summary>
    private void SetControlPanelEventCallBack (Transform enterEventPanel, UnityAction enterEventCallBack, System.Func<bool> judgmentReturn, UnityAction clickEventCallBack) {
        if (enterEventPanel) {
            // 添加客户端事件（鼠标）
            enterEventPanel.gameObject.RemoveAllEventTrigger();
            enterEventPanel.gameObject.AddEventTrigger(EventTriggerType.PointerEnter, (e) => {
                enterEventCallBack?.Invoke();
            });
            Transform controlTransform = enterEventPanel.FindTransformByName("ControlPanel");
            if (controlTransform) {
                Transform controlImageTransform = controlTransform.FindTransformByName("Image_Control");
                if (controlImageTransform) {
                    controlImageTransform.gameObject.SetActive(judgmentReturn());
                }
                if (clickEventCallBack != null) {
                    // The refresh is appended to the local delegate before the click lambda below
                    // captures it, so each click runs the handler first and then the refresh; with
                    // a null handler nothing is appended and a click does nothing.
                    clickEventCallBack += () => {
                        if (controlImageTransform) {
                            controlImageTransform.gameObject.SetActive(judgmentReturn());
                        }
                    };
                }
                controlTransform.gameObject.RemoveAllEventTrigger();
                // ButtonClick fetches this PointerClick event and invokes it, so keyboard confirm
                // reaches the same delegate chain as a mouse click.
                controlTransform.gameObject.AddEventTrigger(EventTriggerType.PointerClick, (e) => {
                    clickEventCallBack?.Invoke();
                });
            }
        }
    }

    /// <summary>
    /// 设置可激活的物体
    /// </summary>
    private void SetActiveItem (int selectIndexY = -1, int selectIndexX = -1) {
        // Arguments of -1 keep the current index; any other value replaces it before clamping.
        // Returns without change if the Y marker or the grid is missing.
        if (!activeItemY || activeItemArray == null || activeItemArray.Length == 0) {
            return;
        }
        if (selectIndexY >= 0) {
            moveIndexY = selectIndexY;
        }
        if (selectIndexX >= 0) {
            moveIndexX = selectIndexX;
        }
        // Worked case: on row 0, column 1 (window), pressing down gives row 1; that row has one
        // item so the column clamps to 0, and pressing up again lands on column 0, not 1.
        moveIndexY = Mathf.Clamp(moveIndexY, 0, activeItemArray.Length - 1);
        if (activeItemArray[moveIndexY] != null && activeItemArray[moveIndexY].Length != 0) {
            moveIndexX = Mathf.Clamp(moveIndexX, 0, activeItemArray[moveIndexY].Length - 1);
        } else {
            moveIndexX = 0;
        }
        RectTransform activeTransform = activeItemArray[moveIndexY][moveIndexX];
        // A missing panel hides both markers instead of leaving them on a stale item.
        if (!activeTransform) {
            if (activeItemX) {
                activeItemX.gameObject.SetActive(false);
            }
            activeItemY.gameObject.SetActive(false);
            return;
        }
        if (activeItemX) {
            activeItemX.gameObject.SetActive(false);
        }
        RectTransform panelTransform = activeTransform;
        // Row 0 is a group: the Y marker goes on the shared display mode panel's title and the X
        // marker on the chosen item's own title.
        if (moveIndexY == 0) {
            panelTransform = displayModePanel;
            if (activeItemX) {
                Transform activeXText = activeTransform.FindTransformByName("TitleTextPanel");
                if (activeXText) {
                    Text srcText = activeXText.GetChildComponent<Text>();
                    Text destText = activeItemX.GetChildComponent<Text>();
                    // Reparenting with anchoredPosition zero puts the marker at the title's
                    // anchor, and SetAsLastSibling draws it after the title's other children, so
                    // on top; the copied text makes the marker show the same label.
                    activeItemX.SetParent(activeXText);
                    activeItemX.anchoredPosition = Vector2.zero;
                    activeItemX.SetAsLastSibling();
                    if (destText && srcText) {
                        destText.text = srcText.text;
                    }
                    activeItemX.gameObject.SetActive(true);
                }
            }
        }
        Transform activeYText = panelTransform.FindTransformByName("TitleTextPanel");
        if (activeYText) {
            Text srcText = activeYText.GetChildComponent<Text>();
            Text destText = activeItemY.GetChildComponent<Text>();
            activeItemY.SetParent(activeYText);
            activeItemY.anchoredPosition = Vector2.zero;
            activeItemY.SetAsLastSibling();
            if (destText && srcText) {
                destText.text = srcText.text;
            }
            activeItemY.gameObject.SetActive(true);
        }
        // The sound plays on every call, including the first placement from InitSettingVideoPanel
        // and every pointer-enter event, even when the cursor does not move.
        PlaySetActiveItemSound();
    }

    private void ButtonClick () {
        // Out-of-range or missing indices make a confirm do nothing rather than throw.
        if (moveIndexY < 0 || activeItemArray == null || moveIndexY >= activeItemArray.Length) {
            return;
        }
        if (moveIndexX < 0 || activeItemArray[moveIndexY] == null || activeItemArray[moveIndexY].Length == 0 || moveIndexX >= activeItemArray[moveIndexY].Length) {
            return;
        }
        RectTransform itemTransform = activeItemArray[moveIndexY][moveIndexX];
        if (itemTransform) {
            Transform controlTransform = itemTransform.FindTransformByName("ControlPanel");
            if (controlTransform) {
                UnityEvent<BaseEventData> clickEvent = controlTransform.gameObject.GetEventTriggerEvent(EventTriggerType.PointerClick);
                // The event is invoked with null event data; the handlers added by
                // SetControlPanelEventCallBack ignore their argument.
                clickEvent?.Invoke(null);
            }
        }
    }

    private void ShowResolution (bool isShow) {
        // Without a dropdown the flag is never set, so the grid keeps handling input.
        if (!resolution_DropdownController) {
            return;
        }
        // Confirm on an open list commits the highlighted item, and the selection callback
        // registered in InitSettingVideoPanel is what clears isSelectResolution. Every other call
        // shows or hides the list as asked and flips the flag.
        if (isShow && isSelectResolution) {
            resolution_DropdownController.SelectActiveItem();
        } else {
            resolution_DropdownController.ShowHideDropdownItemList(isShow);
            isSelectResolution = !isSelectResolution;
        }
    }
}
