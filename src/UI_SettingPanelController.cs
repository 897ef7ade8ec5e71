/*
 * Drives the settings menu, whose entries open the keyboard controls, joystick controls, video,
 * sound and language sub-panels. A single "ActiveButton" highlight is reparented onto the current
 * entry, whose index moveButtonIndex changes with up and down keys or mouse hover. Pressing
 * confirm invokes the chosen entry's PointerClick trigger, so keys and mouse share the same
 * handlers. Each handler loads its sub-panel asynchronously on the top layer, initializes it,
 * brings it to the front, and only then hides this menu. Update reads input only while this panel
 * is the last active child of its parent, so a sub-panel shown above it takes the keys.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

//设置界面控制器
public class UI_SettingPanelController : UIController
{
    //控制设置按钮
    private RectTransform button_ControlSetting_Keyboard = null;

    //控制设置按钮
    private RectTransform button_ControlSetting_Joystick = null;

    //视频设置按钮
    private RectTransform button_VideoSetting = null;

    //声音设置按钮
    private RectTransform button_SoundSetting = null;

    //语言设置按钮
    private RectTransform button_LanguageSetting = null;

    //游戏设置按钮
    private RectTransform button_GameOptionSetting = null;

    //选中按钮
    private RectTransform activeButton = null;

    //按钮数组
    private RectTransform[] activeButtonArray = null;

    //菜单项的移动索引
    private int moveButtonIndex = 0;


    //受保护的重载方法

    //启用时
    protected override void OnEnable()
    {
        // Moving to the last sibling on each enable lets the top-most check in Update pass again
        // when the menu is reshown.
        base.OnEnable();

        //置顶
        transform.SetAsLastSibling();
    }

    //刷新界面
    protected override void Update()
    {
        //从后往前检索父物体下激活中的子物体
        for (int i = transform.parent.childCount - 1; i >= 0; i--)
        {
            // Scans children from last to first, and only the first active one decides.
            Transform child = transform.parent.GetChild(i);

            //父物体有激活中的子物体时如果不是本身，则打断该层级运行
            if (child.gameObject.activeSelf)
            {
                // Another active panel above this one, such as an opened sub-panel, owns the
                // input. For example, with children [Setting, Sound] and Sound active at index 1,
                // this menu does nothing this frame.
                if (child != transform)
                {
                    // Skips all confirm, cancel and move handling while another panel is on top.
                    return;
                }
                // This panel is the top-most active child, so scanning stops and input is handled.
                break;
            }
        }

        //确认
        {
            //抬起键
            BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.确认);

            //按下键
            if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.确认))
            {
                //按钮点击
                ButtonClick();
            }
        }

        //取消
        {
            //抬起键
            BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.取消);

            //按下键
            if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.取消))
            {
                // Cancel hides the menu through the base ShowHidePanel; this class does not
                // override it.
                ShowHidePanel(false);
            }
        }

        //移动菜单
        {
            //抬起键
            BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.上);

            //抬起键
            BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.下);

            //按下上
            if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.上))
            {
                // Up lowers the index without wrapping: from 0 it becomes -1, which
                // SetActiveButton clamps back to 0.
                moveButtonIndex--;
                // The default argument -1 tells SetActiveButton to keep moveButtonIndex as just
                // changed and only clamp it.
                SetActiveButton();
            }

            //按下下
            if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.下))
            {
                // Down raises the index; from the last entry, 4, it becomes 5 and is clamped back
                // to 4.
                moveButtonIndex++;
                // Clamps, moves the highlight and plays the switch sound, even when the index
                // stayed at an edge.
                SetActiveButton();
            }
        }
    }

    //唤醒
    protected override void Awake()
    {
        // Runs the base setup before any child control is looked up.
        base.Awake();

        //获取控件
        {
            // The one highlight object that SetActiveButton moves from entry to entry.
            activeButton = GetChildControl<RectTransform>("ActiveButton");

            // Each entry is looked up by child name; the trigger bindings below use .gameObject
            // without a null check, so these children must exist.
            button_ControlSetting_Keyboard = GetChildControl<RectTransform>("Button_ControlSetting_Keyboard");

            button_ControlSetting_Joystick = GetChildControl<RectTransform>("Button_ControlSetting_Joystick");

            button_VideoSetting = GetChildControl<RectTransform>("Button_VideoSetting");

            button_SoundSetting = GetChildControl<RectTransform>("Button_SoundSetting");

            button_LanguageSetting = GetChildControl<RectTransform>("Button_LanguageSetting");

            button_GameOptionSetting = GetChildControl<RectTransform>("Button_GameOptionSetting");
        }

        //绑定控件
        {
            //控制设置 键盘
            {
                //当有光标进入
                ToolExpand.AddEventTrigger(button_ControlSetting_Keyboard.gameObject, EventTriggerType.PointerEnter, (eventData) =>
                {
                    // Hover selects directly by position, so each number here must match the
                    // button's slot in activeButtonArray (0 = keyboard controls).
                    SetActiveButton(0);
                });

                //选择点击按钮
                ToolExpand.AddEventTrigger(button_ControlSetting_Keyboard.gameObject, EventTriggerType.PointerClick, (eventData) =>
                {
                    //控制设置输入如果是键盘鼠标，显示光标
                    if (BaseSingleManage<SettingManage>.Instance.GameControlInputType == GameControlInputTypeEnum.键盘鼠标)
                    {
                        // The cursor is shown only when the current input type is keyboard and
                        // mouse.
                        BaseSingleManage<GameManage>.Instance.ShowHideCursor(true);
                    }
                    
                    // Loads the keyboard control panel prefab on the top layer and passes its
                    // controller to the callback once it is ready.
                    BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_SettingControlPanelController>(BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_SettingControlPanel_Keyboard", true, CanvasUILayerEnum.顶层, null, (uic) =>
                    {
                        // A failed load hands back no controller, so nothing is initialized and
                        // this menu stays open.
                        if (!uic)
                        {
                            return;
                        }

                        //更新设置控制面板
                        uic.UpdateSettingControl(GameControlInputTypeEnum.键盘鼠标);

                        //置顶
                        uic.transform.SetAsLastSibling();

                        // This menu hides only after the sub-panel is ready and in front.
                        ShowHidePanel(false);
                    });
                });
            }

            //控制设置 手柄
            {
                //当有光标进入
                ToolExpand.AddEventTrigger(button_ControlSetting_Joystick.gameObject, EventTriggerType.PointerEnter, (eventData) =>
                {
                    // Slot 1 in activeButtonArray is the joystick controls entry.
                    SetActiveButton(1);
                });

                //选择点击按钮
                ToolExpand.AddEventTrigger(button_ControlSetting_Joystick.gameObject, EventTriggerType.PointerClick, (eventData) =>
                {
                    // The joystick entry always hides the cursor, whatever input type is set.
                    BaseSingleManage<GameManage>.Instance.ShowHideCursor(false);

                    // Same flow as the keyboard entry, with the joystick prefab and the joystick
                    // input type passed to UpdateSettingControl.
                    BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_SettingControlPanelController>(BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_SettingControlPanel_Joystick", true, CanvasUILayerEnum.顶层, null, (uic) =>
                    {
                        // No controller means the load failed, and the menu stays visible.
                        if (!uic)
                        {
                            return;
                        }

                        //更新设置控制面板
                        uic.UpdateSettingControl(GameControlInputTypeEnum.手柄摇杆);

                        //置顶
                        uic.transform.SetAsLastSibling();

                        // Hides the menu once the joystick control panel is in front.
                        ShowHidePanel(false);
                    });
                });
            }

            //视频设置
            {
                //当有光标进入
                ToolExpand.AddEventTrigger(button_VideoSetting.gameObject, EventTriggerType.PointerEnter, (eventData) =>
                {
                    // Slot 2 in activeButtonArray is video settings.
                    SetActiveButton(2);
                });

                //选择点击按钮
                ToolExpand.AddEventTrigger(button_VideoSetting.gameObject, EventTriggerType.PointerClick, (eventData) =>
                {
                    //控制设置输入如果是键盘鼠标，显示光标
                    if (BaseSingleManage<SettingManage>.Instance.GameControlInputType == GameControlInputTypeEnum.键盘鼠标)
                    {
                        BaseSingleManage<GameManage>.Instance.ShowHideCursor(true);
                    }

                    // Opens the video panel, whose InitSettingVideoPanel must run before the panel
                    // is used.
                    BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_SettingVideoPanelController>(BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_SettingVideoPanel", true, CanvasUILayerEnum.顶层, null, (uic) =>
                    {
                        // On a failed load the menu stays open.
                        if (!uic)
                        {
                            return;
                        }

                        //初始化视频设置面板
                        uic.InitSettingVideoPanel();

                        //置顶
                        uic.transform.SetAsLastSibling();

                        // Hides the menu after the video panel is initialized and in front.
                        ShowHidePanel(false);
                    });
                });
            }

            //音频设置
            {
                //当有光标进入
                ToolExpand.AddEventTrigger(button_SoundSetting.gameObject, EventTriggerType.PointerEnter, (eventData) =>
                {
                    // Slot 3 in activeButtonArray is sound settings.
                    SetActiveButton(3);
                });

                //选择点击按钮
                ToolExpand.AddEventTrigger(button_SoundSetting.gameObject, EventTriggerType.PointerClick, (eventData) =>
                {
                    //控制设置输入如果是键盘鼠标，显示光标
                    if (BaseSingleManage<SettingManage>.Instance.GameControlInputType == GameControlInputTypeEnum.键盘鼠标)
                    {
                        BaseSingleManage<GameManage>.Instance.ShowHideCursor(true);
                    }

                    // Opens the sound panel and runs InitSettingSoundPanel in the callback.
                    BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_SettingSoundPanelController>(BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_SettingSoundPanel", true, CanvasUILayerEnum.顶层, null, (uic) =>
                    {
                        // On a failed load the menu stays open.
                        if (!uic)
                        {
                            return;
                        }

                        //初始化音频设置面板
                        uic.InitSettingSoundPanel();

                        //置顶
                        uic.transform.SetAsLastSibling();

                        // Hides the menu once the sound panel is ready.
                        ShowHidePanel(false);
                    });
                });
            }
            
            //更改语言
            {
                //当有光标进入
                ToolExpand.AddEventTrigger(button_LanguageSetting.gameObject, EventTriggerType.PointerEnter, (eventData) =>
                {
                    // Slot 4, the last entry in activeButtonArray, is language settings.
                    SetActiveButton(4);
                });

                //选择点击按钮
                ToolExpand.AddEventTrigger(button_LanguageSetting.gameObject, EventTriggerType.PointerClick, (eventData) =>
                {
                    //控制设置输入如果是键盘鼠标，显示光标
                    if (BaseSingleManage<SettingManage>.Instance.GameControlInputType == GameControlInputTypeEnum.键盘鼠标)
                    {
                        BaseSingleManage<GameManage>.Instance.ShowHideCursor(true);
                    }

                    // Opens the language panel. InitSettingLanguagePanel builds its dropdown, and
                    // when that panel closes it calls GameManage.ShowSettingPanel to return here.
                    BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_SettingLanguagePanelController>(BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_SettingLanguagePanel", true, CanvasUILayerEnum.顶层, null, (uic) =>
                    {
                        // On a failed load the menu stays open.
                        if (!uic)
                        {
                            return;
                        }

                        //初始化语言设置面板
                        uic.InitSettingLanguagePanel();

                        //置顶
                        uic.transform.SetAsLastSibling();

                        // Hides the menu once the language panel is initialized and in front.
                        ShowHidePanel(false);
                    });
                });
            }
        }

        //绑定数组
        activeButtonArray = new RectTransform[] { button_ControlSetting_Keyboard, button_ControlSetting_Joystick, button_VideoSetting, button_SoundSetting, button_LanguageSetting };

        //初始化索引
        moveButtonIndex = 0;

        //初始设置按钮
        SetActiveButton();
    }


    //私有方法

    //设置激活选择按钮
    private void SetActiveButton(int selectIndex = -1)
    {
        //空指针返回
        if(!activeButton || activeButtonArray == null || activeButtonArray.Length <= 0)
        {
            // Without the highlight object or any entries there is nothing to move.
            // moveButtonIndex is then left unclamped, which ButtonClick checks for.
            return;
        }

        //执行操作选择按钮
        if(selectIndex >= 0)
        {
            // A non-negative argument comes from mouse hover and replaces the keyboard index; -1
            // keeps moveButtonIndex as Update changed it.
            moveButtonIndex = selectIndex;
        }

        //重置移动索引
        moveButtonIndex = Mathf.Clamp(moveButtonIndex, 0, activeButtonArray.Length - 1);

        //空指针返回
        if (!activeButtonArray[moveButtonIndex])
        {
            // The index is already clamped and stored, but a missing entry leaves the highlight
            // where it was.
            return;
        }

        //获取当前索引对应的按钮
        RectTransform currentActiveButton = activeButtonArray[moveButtonIndex];

        //获取激活按钮文本
        Text activeButton_Text = ToolExpand.GetChildComponent<Text>(activeButton);

        //获取目标按钮文本
        Text targetActiveButton_Text = ToolExpand.GetChildComponent<Text>(currentActiveButton);

        //空指针返回
        if (!activeButton_Text || !targetActiveButton_Text)
        {
            // Both the highlight and the target need a Text child. The highlight copies the
            // target's label, is parented under the target at local zero, is set as its last
            // sibling and activated, and then the switch sound plays.
            return;
        }

        //切换激活按钮内容
        activeButton_Text.text = targetActiveButton_Text.text;

        //设置父物体
        activeButton.SetParent(currentActiveButton);

        //设置相对位置
        activeButton.transform.localPosition = Vector3.zero;

        //置顶
        activeButton.transform.SetAsLastSibling();

        //激活选择按钮
        activeButton.gameObject.SetActive(true);

        //播放切换菜单项声音
        PlaySetActiveItemSound();
    }

    //按钮点击
    private void ButtonClick()
    {
        //索引越界返回
        if (moveButtonIndex < 0 || activeButtonArray == null || moveButtonIndex >= activeButtonArray.Length)
        {
            // Guards an index left out of range when SetActiveButton returned early, for example 5
            // after pressing down with no highlight object.
            return;
        }

        //获取当前索引对应的按钮
        RectTransform currentActiveButton = activeButtonArray[moveButtonIndex];

        // An empty slot in the array makes confirm do nothing.
        if (currentActiveButton)
        {
            // Calls the entry's PointerClick handler with null event data; the handlers bound in
            // Awake ignore their argument, so confirm runs the same code as a mouse click, and an
            // entry without a trigger does nothing.
            ToolExpand.GetEventTriggerEvent(currentActiveButton.gameObject, EventTriggerType.PointerClick)?.Invoke(null);
        }
    }
}
