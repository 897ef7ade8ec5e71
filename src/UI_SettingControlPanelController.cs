/*
 * Drives a control-settings panel that lists rebindable game controls for either joystick or
 * keyboard/mouse input, lets the player pick a binding slot and press a new key, and toggles
 * joystick vibration. UpdateSettingControl is the entry point. It records the input type, rebuilds
 * the joystick selection list, and either builds item rows from the pool through
 * InitSettingControlPanel or refreshes the existing rows in place. Clicking a slot, or confirming
 * it with the joystick through ButtonClick, arms a capture; Update then reads the next key each
 * frame and passes it to ChangeControlValue, which checks conflicts, writes the binding and
 * restores the UI. The fields currentChangeItemGameObject, isChanging and isPopUpBoxing together
 * decide which branch Update takes.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_SettingControlPanelController : UIController
{
    /// <summary>
    /// Set by UpdateSettingControl; selects the SettingManage dictionary, the exclusion list and
    /// the row prefab, and which capture branch Update runs.
    /// </summary>
    private GameControlInputTypeEnum gameControlInputType;
    /// <summary>
    /// Row controllers in the order the pool callbacks delivered them. UpdateSettingControl indexes
    /// this list by position among the non-excluded dictionary entries, so the two orders must
    /// match or a refresh updates the wrong row.
    /// </summary>
    private List<UI_SettingControlItemController> settingControlItemControllerList;
    private Transform joystickVibrationPanel;
    private ScrollRect settingControlScrollView;

    /// <summary>
    /// Non-null while a slot is being rebound. Update skips navigation, cancel and reset while it
    /// is set, and the pulse timer started in ShowHideNoChangeGetKeyUI stops once it is cleared.
    /// </summary>
    private GameObject currentChangeItemGameObject;
    /// <summary>
    /// The row being rebound and the clicked slot's sibling index, which ChangeControlValue uses as
    /// the index into that row's KeyCode array.
    /// </summary>
    private KeyValuePair<UI_SettingControlItemController, int> currentChangeItemValue;
    /// <summary>
    /// Stays false on the frame a slot is clicked and becomes true on the next Update, so the click
    /// or button that armed the capture is not read as the new binding.
    /// </summary>
    private bool isChanging;

    /// <summary>
    /// True while a popup from this panel is open; capture input is not read during that time, but
    /// a pending capture stays armed.
    /// </summary>
    private bool isPopUpBoxing;

    private RectTransform activeImage;//选中方框
    /// <summary>
    /// Entries the joystick moves between: index 0 is the vibration panel, followed by the rows in
    /// joystick mode.
    /// </summary>
    private List<Transform> activeItemList;
    /// <summary>
    /// Position in activeItemList. Callers may push it out of range, and SetActiveItem clamps it
    /// back.
    /// </summary>
    private int moveIndex = 0;
    protected override void Update()
    {
        // Walks the sibling panels from the last one, which is drawn on top, towards the first. If
        // the topmost active sibling is another panel, this one reads no input this frame. For
        // example, with siblings [this, popup] and the popup active, the loop meets the popup
        // first and returns.
        for (int index = transform.parent.childCount - 1; index >= 0; index--)
        {
            Transform tempPanel = transform.parent.GetChild(index);
            if (tempPanel.gameObject.activeSelf)
            {
                if (tempPanel != transform)
                {
                    return;
                }
                else
                {
                    break;
                }
            }
        }

        // Capture mode: while a slot is armed, navigation, cancel and reset below are not read.
        if (currentChangeItemGameObject)
        {
            if (isChanging && !isPopUpBoxing)
            {
                KeyCode? keyCode = null;
                switch (gameControlInputType)
                {
                    // Escape cancels the capture and leaves the binding unchanged.
                    case GameControlInputTypeEnum.手柄摇杆:
                        if (Input.GetKeyDown(KeyCode.Escape))
                        {
                            ChangeControlValue(null);
                            return;
                        }

                        // These checks have no else, so if several buttons go down on the same
                        // frame, the last one checked wins.
                        if (Input.GetKeyDown(KeyCode.JoystickButton0))
                        {
                            keyCode = KeyCode.JoystickButton0;
                        }
                        if (Input.GetKeyDown(KeyCode.JoystickButton1))
                        {
                            keyCode = KeyCode.JoystickButton1;
                        }
                        if (Input.GetKeyDown(KeyCode.JoystickButton2))
                        {
                            keyCode = KeyCode.JoystickButton2;
                        }
                        if (Input.GetKeyDown(KeyCode.JoystickButton3))
                        {
                            keyCode = KeyCode.JoystickButton3;
                        }
                        if (Input.GetKeyDown(KeyCode.JoystickButton4))
                        {
                            keyCode = KeyCode.JoystickButton4;
                        }
                        if (Input.GetKeyDown(KeyCode.JoystickButton5))
                        {
                            keyCode = KeyCode.JoystickButton5;
                        }
                        if (Input.GetKeyDown(KeyCode.JoystickButton6))
                        {
                            keyCode = KeyCode.JoystickButton6;
                        }
                        if (Input.GetKeyDown(KeyCode.JoystickButton7))
                        {
                            keyCode = KeyCode.JoystickButton7;
                        }
                        if (Input.GetKeyDown(KeyCode.JoystickButton8))
                        {
                            keyCode = KeyCode.JoystickButton8;
                        }
                        if (Input.GetKeyDown(KeyCode.JoystickButton9))
                        {
                            keyCode = KeyCode.JoystickButton9;
                        }

                        // Axis directions are folded into joystick button codes so they fit in the
                        // same KeyCode arrays. GetAxisRaw reports a held axis every frame, not
                        // only on press, so a held axis is caught as soon as capture is armed.
                        if (Input.GetAxisRaw("Joystick_3rdAxis") < 0)
                        {
                            keyCode = KeyCode.JoystickButton10;
                        }
                        if (Input.GetAxisRaw("Joystick_3rdAxis") > 0)
                        {
                            keyCode = KeyCode.JoystickButton11;
                        }

                        if (Input.GetAxisRaw("Joystick_6thAxis") < 0)
                        {
                            keyCode = KeyCode.JoystickButton16;
                        }
                        if (Input.GetAxisRaw("Joystick_6thAxis") > 0)
                        {
                            keyCode = KeyCode.JoystickButton17;
                        }

                        if (Input.GetAxisRaw("Joystick_7thAxis") > 0)
                        {
                            keyCode = KeyCode.JoystickButton18;
                        }

                        if (Input.GetAxisRaw("Joystick_7thAxis") < 0)
                        {
                            keyCode = KeyCode.JoystickButton19;
                        }

                        // With no input, execution leaves the switch and reaches the isChanging
                        // assignment, which keeps the capture armed.
                        if (keyCode.HasValue)
                        {
                            ChangeControlValue(keyCode);
                            return;
                        }

                        break;
                    case GameControlInputTypeEnum.键盘鼠标:
                        if (Input.anyKeyDown)
                        {
                            // Scans every KeyCode and acts on the first one found pressed this
                            // frame.
                            foreach (KeyCode tempKeyCode in Enum.GetValues(typeof(KeyCode)))
                            {
                                if (Input.GetKeyDown(tempKeyCode))
                                {
                                    keyCode = tempKeyCode;
                                    switch (tempKeyCode)
                                    {
                                        case KeyCode.Escape:
                                            // Escape maps to null, which ChangeControlValue treats
                                            // as cancel; Backspace maps to None, which clears the
                                            // slot.
                                            keyCode = null;
                                            break;
                                        case KeyCode.Backspace:
                                            keyCode = KeyCode.None;
                                            break;
                                        case KeyCode.Tab:
                                        case KeyCode.Space:
                                        case KeyCode.A:
                                        case KeyCode.B:
                                        case KeyCode.C:
                                        case KeyCode.D:
                                        case KeyCode.E:
                                        case KeyCode.F:
                                        case KeyCode.G:
                                        case KeyCode.H:
                                        case KeyCode.I:
                                        case KeyCode.J:
                                        case KeyCode.K:
                                        case KeyCode.L:
                                        case KeyCode.M:
                                        case KeyCode.N:
                                        case KeyCode.O:
                                        case KeyCode.P:
                                        case KeyCode.Q:
                                        case KeyCode.R:
                                        case KeyCode.S:
                                        case KeyCode.T:
                                        case KeyCode.U:
                                        case KeyCode.V:
                                        case KeyCode.W:
                                        case KeyCode.X:
                                        case KeyCode.Y:
                                        case KeyCode.Z:
                                        case KeyCode.UpArrow:
                                        case KeyCode.DownArrow:
                                        case KeyCode.RightArrow:
                                        case KeyCode.LeftArrow:
                                        case KeyCode.LeftShift:
                                        case KeyCode.RightShift:
                                        case KeyCode.LeftControl:
                                        case KeyCode.RightControl:
                                        case KeyCode.LeftAlt:
                                        case KeyCode.RightAlt:
                                        case KeyCode.Mouse0:
                                        case KeyCode.Mouse1:
                                        case KeyCode.Mouse2:
                                            break;
                                        // Any key outside the list above is ignored, and the
                                        // capture stays armed for another key.
                                        default:
                                            return;
                                    }
                                    ChangeControlValue(keyCode);
                                    return;
                                }
                            }
                        }
                        break;
                    default:
                        return;
                }
            }

            // Reached on the frame a slot is armed, while a popup is open, or when no usable key
            // arrived. It holds capture mode until ChangeControlValue clears it.
            isChanging = true;
            return;
        }

        // The key-up query's return value is discarded. Each control below is queried for key-up
        // right before key-down, so keep the pairs together when changing a control.
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.取消);
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.取消))
        {
            // The cancel control closes this panel, which also brings back the settings panel
            // through ShowHidePanel.
            ShowHidePanel(false);
        }
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.互动);
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.互动))
        {
            // The interaction control asks to reset every binding for the current input type to
            // its defaults.
            ResetControlSetting();
        }

        // Navigation by index only happens in joystick mode; keyboard/mouse users click the rows
        // directly.
        if (gameControlInputType == GameControlInputTypeEnum.手柄摇杆)
        {
            BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.上);
            BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.下);
            if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.上))
            {
                // moveIndex may leave the valid range here; SetActiveItem(-1) keeps the new value
                // and clamps it.
                moveIndex = moveIndex - 1;
                SetActiveItem(-1);
            }
            if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.下))
            {
                moveIndex = moveIndex + 1;
                SetActiveItem(-1);
            }

            BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.确认);
            if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.确认))
            {
                // Confirm acts like a click on the selected entry.
                ButtonClick();
            }
        }
    }

    public override void ShowHidePanel(bool isShow)
    {
        // When hiding, the settings panel is shown first and then this panel's own hide runs.
        if (!isShow)
        {
            BaseSingleManage<GameManage>.Instance.ShowSettingPanel();
        }
        base.ShowHidePanel(isShow);
    }

    private void InitSettingControlPanel()
    {
        // Cached here; UpdateSettingControl checks this field to decide between building and
        // refreshing rows.
        settingControlScrollView = this.GetChildControl<ScrollRect>("SettingControlScrollView");

        // The two images show the vibration state, and exactly one is active. The click handler
        // below flips the setting and updates both images together.
        RectTransform toggleEnableImage = this.GetChildControl<RectTransform>("ToggleEnableImage");
        RectTransform toggleDisableImage = this.GetChildControl<RectTransform>("ToggleDisableImage");
        if (toggleEnableImage)
        {
            toggleEnableImage.gameObject.SetActive(BaseSingleManage<SettingManage>.Instance.IsJoystickVibration);
        }
        if (toggleDisableImage)
        {
            toggleDisableImage.gameObject.SetActive(!BaseSingleManage<SettingManage>.Instance.IsJoystickVibration);
        }
        joystickVibrationPanel = this.GetChildControl<Transform>("JoystickVibrationPanel");
        if (joystickVibrationPanel)
        {
            Transform controlValueItem = joystickVibrationPanel.FindTransformByName("ControlValueItem");
            if (controlValueItem)
            {
                controlValueItem.gameObject.AddEventTrigger(EventTriggerType.PointerClick,
                    (BaseEventData e) =>
                    {
                        BaseSingleManage<SettingManage>.Instance.IsJoystickVibration = !BaseSingleManage<SettingManage>.Instance.IsJoystickVibration;
                        if (toggleEnableImage)
                        {
                            toggleEnableImage.gameObject.SetActive(BaseSingleManage<SettingManage>.Instance.IsJoystickVibration);
                        }
                        if (toggleDisableImage)
                        {
                            toggleDisableImage.gameObject.SetActive(!BaseSingleManage<SettingManage>.Instance.IsJoystickVibration);
                        }
                    });
            }
        }

        // Without a scroll view and its content, nothing is built and
        // settingControlItemControllerList stays null, so the next UpdateSettingControl calls this
        // method again.
        if (!settingControlScrollView || !settingControlScrollView.content) { return; }

        Dictionary<GameControlEnum, KeyCode[]> gameControlDictionaryTemp = null;
        List<GameControlEnum> excludeChangeGameControlTemp = null;
        string itemPath = string.Empty;
        switch (gameControlInputType)
        {
            case GameControlInputTypeEnum.手柄摇杆:
                gameControlDictionaryTemp = BaseSingleManage<SettingManage>.Instance.GameControlDictionary_Joystick;
                excludeChangeGameControlTemp = BaseSingleManage<SettingManage>.Instance.ExcludeChangeGameControl_Joystick;
                itemPath = "Prefabs/UI/UI_SettingControlItem_Joystick";
                break;
            case GameControlInputTypeEnum.键盘鼠标:
                gameControlDictionaryTemp = BaseSingleManage<SettingManage>.Instance.GameControlDictionary_Keyboard;
                excludeChangeGameControlTemp = BaseSingleManage<SettingManage>.Instance.ExcludeChangeGameControl_Keyboard;
                itemPath = "Prefabs/UI/UI_SettingControlItem_Keyboard";
                break;
        }

        // An input type outside the two cases, or an empty dictionary, also leaves the list null,
        // so building is retried on the next UpdateSettingControl.
        if (gameControlDictionaryTemp == null || gameControlDictionaryTemp.Count <= 0) { return; }
        settingControlItemControllerList = new List<UI_SettingControlItemController>();
        foreach (KeyValuePair<GameControlEnum, KeyCode[]> item in gameControlDictionaryTemp)
        {
            // A row is built only when the exclusion list exists, is non-empty and does not
            // contain the control.
            if (excludeChangeGameControlTemp == null || excludeChangeGameControlTemp.Count <= 0 || excludeChangeGameControlTemp.Contains(item.Key))
            {
                continue;
            }

            // The row arrives through a callback, so rows are added to both lists in callback
            // order rather than directly inside this loop.
            BaseSingleManage<PoolManage>.Instance.Get<GameObject>(itemPath, Vector3.negativeInfinity, (GameObject go) =>
            {
                if (!go) { return; }

                // activeItemList must already exist; UpdateSettingControl recreates it before
                // calling this method, and rows are added after the vibration panel.
                if (gameControlInputType == GameControlInputTypeEnum.手柄摇杆 && activeImage && activeItemList != null)
                {
                    activeItemList.Add(go.transform);
                }

                // Passing false keeps the prefab's local layout instead of its world position.
                go.transform.SetParent(settingControlScrollView.content, false);
                UI_SettingControlItemController uI_SettingControlItemController = go.GetComponent<UI_SettingControlItemController>();
                if (uI_SettingControlItemController)
                {
                    uI_SettingControlItemController.UpdateSettingControlItem(item.Key, item.Value);
                    settingControlItemControllerList.Add(uI_SettingControlItemController);
                }

                List<Transform> controlValueItemList = go.transform.FindAllTransformByName("ControlValueItem");
                if (controlValueItemList != null && controlValueItemList.Count > 0)
                {
                    foreach (Transform item_controlValueItem in controlValueItemList)
                    {
                        // Existing triggers are cleared first, so the slot ends up with one click
                        // handler however often rows are set up. The handler passes the slot
                        // itself, not the row.
                        item_controlValueItem.gameObject.RemoveAllEventTrigger();
                        item_controlValueItem.gameObject.AddEventTrigger(EventTriggerType.PointerClick,
                                    (BaseEventData e) =>
                                    {
                                        // foreach declares a fresh variable on each iteration, so
                                        // each handler arms its own slot.
                                        SettingControlItemClickCallBack(item_controlValueItem.gameObject);
                                    });
                    }
                }
                go.SetActive(true);
            }, true);
        }
    }

    public void UpdateSettingControl(GameControlInputTypeEnum gameControlInputType)
    {
        if (gameControlInputType.Equals(null)) { return; }
        this.gameControlInputType = gameControlInputType;

        // The selection list is rebuilt on every call, with the vibration panel as entry 0, and
        // the selection resets to it.
        activeImage = this.GetChildControl<RectTransform>("ActiveImage");
        activeItemList = new List<Transform>();
        if (activeImage)
        {
            joystickVibrationPanel = this.GetChildControl<Transform>("JoystickVibrationPanel");
            if (joystickVibrationPanel)
            {
                activeItemList.Add(joystickVibrationPanel);
                moveIndex = 0;
                SetActiveItem();
            }
        }

        // On the first call, or after an earlier build produced nothing, the rows are built and
        // the method returns. Later calls refresh the existing rows in place.
        if (!settingControlScrollView || !settingControlScrollView.content || settingControlItemControllerList == null)
        {
            InitSettingControlPanel();
            return;
        }

        if (!settingControlScrollView || !settingControlScrollView.content || settingControlItemControllerList == null || settingControlItemControllerList.Count <= 0) { return; }

        Dictionary<GameControlEnum, KeyCode[]> gameControlDictionaryTemp = null;
        List<GameControlEnum> excludeChangeGameControlTemp = null;
        switch (this.gameControlInputType)
        {
            case GameControlInputTypeEnum.手柄摇杆:
                gameControlDictionaryTemp = BaseSingleManage<SettingManage>.Instance.GameControlDictionary_Joystick;
                excludeChangeGameControlTemp = BaseSingleManage<SettingManage>.Instance.ExcludeChangeGameControl_Joystick;
                break;
            case GameControlInputTypeEnum.键盘鼠标:
                gameControlDictionaryTemp = BaseSingleManage<SettingManage>.Instance.GameControlDictionary_Keyboard;
                excludeChangeGameControlTemp = BaseSingleManage<SettingManage>.Instance.ExcludeChangeGameControl_Keyboard;
                break;
        }

        if (gameControlDictionaryTemp == null || gameControlDictionaryTemp.Count <= 0) { return; }

        // index counts only the non-excluded entries, matching how InitSettingControlPanel filled
        // the list. This assumes the dictionary still holds the same entries in the same order.
        int index = 0;
        foreach (KeyValuePair<GameControlEnum, KeyCode[]> item in gameControlDictionaryTemp)
        {
            if (excludeChangeGameControlTemp == null || excludeChangeGameControlTemp.Count <= 0 || excludeChangeGameControlTemp.Contains(item.Key))
            {
                continue;
            }

            if (settingControlItemControllerList[index])
            {
                settingControlItemControllerList[index].UpdateSettingControlItem(item.Key, item.Value);
                // Rows are added again here because activeItemList was recreated at the top of
                // this method.
                if (this.gameControlInputType == GameControlInputTypeEnum.手柄摇杆 && activeImage && activeItemList != null)
                {
                    activeItemList.Add(settingControlItemControllerList[index].transform);
                }

                List<Transform> controlValueItemList = settingControlItemControllerList[index].transform.FindAllTransformByName("ControlValueItem");
                if (controlValueItemList != null && controlValueItemList.Count > 0)
                {
                    foreach (Transform item_controlValueItem in controlValueItemList)
                    {
                        // Same clear-then-add as in InitSettingControlPanel, so repeated refreshes
                        // do not stack handlers.
                        item_controlValueItem.gameObject.RemoveAllEventTrigger();
                        item_controlValueItem.gameObject.AddEventTrigger(EventTriggerType.PointerClick,
                                    (BaseEventData e) =>
                                    {
                                        SettingControlItemClickCallBack(item_controlValueItem.gameObject);
                                    });
                    }
                }
            }
            index++;
        }
    }

    private void SettingControlItemClickCallBack(GameObject clickGameObject)
    {
        // Only one slot can be rebound at a time; clicks during a capture are ignored.
        if (isChanging) { return; }
        currentChangeItemGameObject = clickGameObject;
        UI_SettingControlItemController tempUI_SettingControlItemController = currentChangeItemGameObject.GetComponentInParent<UI_SettingControlItemController>();
        if (tempUI_SettingControlItemController)
        {
            // The clicked slot's sibling index is used as its index into the control's KeyCode
            // array, so slot order in the row must match array order.
            currentChangeItemValue = new KeyValuePair<UI_SettingControlItemController, int>(tempUI_SettingControlItemController, currentChangeItemGameObject.transform.GetSiblingIndex());
        }
        // Passing false switches the slot to its capture look; Update sets isChanging on the next
        // frame.
        ShowHideNoChangeGetKeyUI(false);
    }

    /// <summary>
    /// Passing false enters the capture look: the scroll view is disabled, the slot's child get-key
    /// UI is hidden, and the slot's Image pulses green. Passing true re-enables scrolling and shows
    /// the child UI. Nothing happens when no slot is current, so callers must call this before
    /// clearing currentChangeItemGameObject.
    /// </summary>
    private void ShowHideNoChangeGetKeyUI(bool isShow)
    {
        if (!currentChangeItemGameObject) { return; }

        settingControlScrollView.enabled = isShow;

        UI_GetKeyUIController uI_GetKeyUIController = currentChangeItemGameObject.transform.GetChildComponent<UI_GetKeyUIController>();
        if (uI_GetKeyUIController)
        {
            uI_GetKeyUIController.ShowHidePanel(isShow);
        }
        if (!isShow)
        {
            Image tempImage = currentChangeItemGameObject.GetComponent<Image>();
            if (tempImage)
            {
                Color targetColor = Color.green;
                // The tick callback moves alpha between about 0.2 and 1. Starting at 1, the first
                // tick flips the step to -0.01, and alpha falls 0.99, 0.98 and so on until it
                // drops below 0.2. Then it climbs back to 1 and flips again.
                float addAlpha = 0.01f;
                // The end callback sets the slot back to white. The stop condition reads the field
                // each time, so the pulse ends once ChangeControlValue or the reset popup clears
                // currentChangeItemGameObject.
                ToolExpand.TimeExpand.StartCountdownTiming(currentChangeItemGameObject, null, "ChangeControlValueItemUI", 0, -1,
                    () =>
                    {
                        if (targetColor.a >= 1 || targetColor.a < 0.2f) { addAlpha = -addAlpha; }
                        targetColor.a += addAlpha;
                        tempImage.color = targetColor;
                    },
                    () =>
                    {
                        targetColor = Color.white;
                        tempImage.color = targetColor;
                    },
                    null,
                    () => { return !currentChangeItemGameObject; });
            }
        }
    }

    /// <summary>
    /// Returns the first row and slot already holding changeValue, scanning rows in list order and
    /// slots in array order, or (null, -1) when none is found. None and an unchanged key never
    /// count as conflicts. Example: rebinding a slot from W to A, where another control's slot 1
    /// holds A, returns (that row, 1). The row being edited is scanned too, so its own other slot
    /// can conflict.
    /// </summary>
    private KeyValuePair<UI_SettingControlItemController, int> ChangeValueConflictDetect(KeyCode changeValue, KeyCode originalValue)
    {
        if (changeValue != KeyCode.None && changeValue != originalValue)
        {
            foreach (UI_SettingControlItemController item in settingControlItemControllerList)
            {
                for (int i = 0; i < item.ItemControlData.Value.Length; i++)
                {
                    if (item.ItemControlData.Value[i] == changeValue)
                    {
                        return new KeyValuePair<UI_SettingControlItemController, int>(item, i);
                    }
                }
            }
        }
        return new KeyValuePair<UI_SettingControlItemController, int>(null, -1);
    }

    /// <summary>
    /// A null keyCode means cancel: the binding is left alone and only the UI is restored.
    /// Otherwise the row and slot recorded by SettingControlItemClickCallBack are required.
    /// </summary>
    private void ChangeControlValue(KeyCode? keyCode)
    {
        if (keyCode != null && currentChangeItemValue.Key && currentChangeItemValue.Value > -1)
        {
            // KeyValuePair is a struct copy, but its Value is an array reference, so writing
            // through originalKeySetting.Value changes the row's ItemControlData array in place.
            KeyValuePair<GameControlEnum, KeyCode[]> originalKeySetting = currentChangeItemValue.Key.ItemControlData;
            KeyValuePair<UI_SettingControlItemController, int> beChangeItemController = ChangeValueConflictDetect(keyCode.Value, originalKeySetting.Value[currentChangeItemValue.Value]);
            switch (gameControlInputType)
            {
                case GameControlInputTypeEnum.手柄摇杆:
                    // Joystick bindings are swapped. If the slot holds JoystickButton0 and the new
                    // press is JoystickButton1, which another control owns, that control gets
                    // JoystickButton0 and this slot gets JoystickButton1, so the set of bound
                    // buttons stays the same.
                    if (beChangeItemController.Key != null && beChangeItemController.Value >= 0)
                    {
                        beChangeItemController.Key.ItemControlData.Value[beChangeItemController.Value] = originalKeySetting.Value[currentChangeItemValue.Value];
                        originalKeySetting.Value[currentChangeItemValue.Value] = keyCode.Value;

                        beChangeItemController.Key.UpdateSettingControlItem(beChangeItemController.Key.ItemControlData.Key, beChangeItemController.Key.ItemControlData.Value);
                        currentChangeItemValue.Key.UpdateSettingControlItem(originalKeySetting.Key, originalKeySetting.Value);

                        // This popup is only a notice; the capture still ends below, after the
                        // dictionary update.
                        isPopUpBoxing = true;
                        BaseSingleManage<GameManage>.Instance.ShowPopUpBox(
                            BaseSingleManage<LanguageManage>.Instance.Translate("已与") + " " +
                            "<color=#238E23>" + BaseSingleManage<LanguageManage>.Instance.Translate(Enum.GetName(typeof(GameControlEnum), beChangeItemController.Key.ItemControlData.Key)) + "</color> " +
                            BaseSingleManage<LanguageManage>.Instance.Translate("键位") + " " + BaseSingleManage<LanguageManage>.Instance.Translate("替换"),
                            false, () => { isPopUpBoxing = false; }, null, null);
                    }
                    else
                    {
                        // In joystick mode, a button no control uses, or the slot's own button, is
                        // rejected. Returning here keeps the capture armed, so once the popup
                        // closes Update waits for another button.
                        isPopUpBoxing = true;
                        BaseSingleManage<GameManage>.Instance.ShowPopUpBox(
                            BaseSingleManage<LanguageManage>.Instance.Translate("请与") + " " +
                            "<color=#238E23>" + BaseSingleManage<LanguageManage>.Instance.Translate("已有的其他键位") + " </color> " +
                            BaseSingleManage<LanguageManage>.Instance.Translate("替换"), false,
                            () => { isPopUpBoxing = false; }, null, null);
                        return;
                    }
                    break;
                case GameControlInputTypeEnum.键盘鼠标:
                    // Keyboard bindings are not swapped. A key already used elsewhere is rejected,
                    // and the capture stays armed for another key.
                    if (beChangeItemController.Key != null && beChangeItemController.Value >= 0)
                    {
                        isPopUpBoxing = true;
                        BaseSingleManage<GameManage>.Instance.ShowPopUpBox(
                            BaseSingleManage<LanguageManage>.Instance.Translate("与") + " " +
                            "<color=#8E2323>" + BaseSingleManage<LanguageManage>.Instance.Translate(Enum.GetName(typeof(GameControlEnum), beChangeItemController.Key.ItemControlData.Key)) + "</color> " +
                            BaseSingleManage<LanguageManage>.Instance.Translate("键位") + " " + BaseSingleManage<LanguageManage>.Instance.Translate("存在冲突"),
                            false, () => { isPopUpBoxing = false; }, null, null);
                        return;
                    }

                    // Reached for a free key or for None from Backspace, which clears the slot.
                    originalKeySetting.Value[currentChangeItemValue.Value] = keyCode.Value;
                    currentChangeItemValue.Key.UpdateSettingControlItem(originalKeySetting.Key, originalKeySetting.Value);
                    break;
            }

            // Runs only after one of the two modes wrote a binding, never after a cancel or a
            // rejection.
            BaseSingleManage<SettingManage>.Instance.UpdateGameControlDictionary();
        }
        // The UI must be restored before the field is cleared, because ShowHideNoChangeGetKeyUI
        // returns early on a null slot. Clearing the field then stops the pulse timer.
        ShowHideNoChangeGetKeyUI(true);
        currentChangeItemGameObject = null;
        isChanging = false;
    }

    /// <summary>
    /// Asks for confirmation before resetting, and the popup flag blocks capture reading in the
    /// meantime. The first callback clears the flag and any armed capture. The second restores the
    /// defaults for the current input type and calls UpdateSettingControl, so rows, handlers and
    /// the joystick selection are rebuilt from the new values.
    /// </summary>
    private void ResetControlSetting()
    {
        isPopUpBoxing = true;
        BaseSingleManage<GameManage>.Instance.ShowPopUpBox("确定要重置为默认按键吗?", true,
        () =>
        {
            isPopUpBoxing = false;
            ShowHideNoChangeGetKeyUI(true);
            currentChangeItemGameObject = null;
            isChanging = false;
        },
        () =>
        {
            BaseSingleManage<SettingManage>.Instance.ResetDefaultGameControlDictionary(gameControlInputType);
            UpdateSettingControl(gameControlInputType);
        }, null);
    }

    /// <summary>
    /// Moves the joystick highlight. A selectIndex of 0 or more replaces moveIndex; -1 keeps the
    /// value the caller already changed. The result is clamped: with 5 entries, 5 becomes 4 and -1
    /// becomes 0, so moving past either end stays on the last entry.
    /// </summary>
    private void SetActiveItem(int selectIndex = -1)
    {
        if (!activeImage || activeItemList == null || activeItemList.Count <= 0) { return; }

        if (selectIndex >= 0)
        {
            moveIndex = selectIndex;
        }
        moveIndex = Mathf.Clamp(moveIndex, 0, activeItemList.Count - 1);

        if (!activeItemList[moveIndex]) { return; }

        // The highlight box is reparented into the entry's ShowPanel and copies its text.
        // SetAsLastSibling draws it above the panel's other children.
        Transform target_showPanel = activeItemList[moveIndex].FindTransformByName("ShowPanel");

        if (target_showPanel)
        {
            Text showPanelText = target_showPanel.GetChildComponent<Text>();
            Text activeImageText = activeImage.GetChildComponent<Text>();
            if (showPanelText && activeImageText)
            {
                activeImageText.text = showPanelText.text;
            }
            activeImage.SetParent(target_showPanel);
            activeImage.anchoredPosition = Vector2.zero;
            activeImage.SetAsLastSibling();
            activeImage.gameObject.SetActive(true);
        }

        if (settingControlScrollView)
        {
            RectTransform viewPort = settingControlScrollView.viewport;
            RectTransform content = settingControlScrollView.content;

            if (settingControlScrollView.vertical)
            {
                // The scroll position follows moveIndex. With content 600 tall and a viewport of
                // 400, scrollableHeight is 200, and moveIndex 3 gives 1 - 2*50/200 = 0.5. Entries
                // 0 and 1 both give 1, which is the top, and content no taller than the viewport
                // stays at 1.
                float scrollableHeight = content.rect.height - viewPort.rect.height;
                float tempV = scrollableHeight > 0f ? Mathf.Clamp01(1 - Mathf.Max(moveIndex - 1, 0) * 50 / scrollableHeight) : 1f;
                settingControlScrollView.verticalNormalizedPosition = tempV;
            }
        }
        // Plays on every call, including the initial selection made by UpdateSettingControl.
        PlaySetActiveItemSound();
    }

    /// <summary>
    /// Confirm for joystick navigation. It refreshes the highlight and then fires the selected
    /// entry's PointerClick handlers with null event data, so entry 0 toggles vibration and a row
    /// arms capture on its ControlValueItem, as a mouse click would. The handlers registered in
    /// this class ignore the event data.
    /// </summary>
    private void ButtonClick()
    {
        if (moveIndex < 0 || activeItemList == null || moveIndex >= activeItemList.Count) { return; }
        SetActiveItem(moveIndex);

        Transform activeItem = activeItemList[moveIndex];
        if (activeItem)
        {
            Transform controlValueItem = activeItem.FindTransformByName("ControlValueItem");
            if (controlValueItem)
            {
                UnityEvent<BaseEventData> clickEvent = controlValueItem.gameObject.GetEventTriggerEvent(EventTriggerType.PointerClick);
                clickEvent?.Invoke(null);
            }
        }
    }
}
