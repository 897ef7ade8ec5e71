/*
 * Displays the key icon bound to one game control. gameControl chooses the control.
 * UpdateGetKeyType looks up the control's first bound KeyCode in the keyboard or joystick table
 * that matches SettingManage's current input type. UpdateGetKeyUI then loads the icon sprite named
 * after that KeyCode and resizes this element to fit it. The icon refreshes on Awake, on every
 * enable, and whenever either event subscribed in Awake fires.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UI_GetKeyUIController : UIController
{
    /// <summary>
    /// 获取按键Icon的当前游戏控制种类
    /// </summary>
    public GameControlEnum gameControl = GameControlEnum.无;
    private Text text_KeyboardKey;//键盘按键
    private RectTransform keyboardKey;
    private RectTransform mouseButtonKey;
    private RectTransform mouseButtonKey_Left;
    private RectTransform mouseButtonKey_Right;
    private RectTransform mouseButtonKey_Middle;

    protected override void Awake()
    {
        base.Awake();

        //初始化按键类型
        if (gameControl != GameControlEnum.无)
        {
            UpdateGetKeyType();

            BaseSingleManage<EventCenterManage>.Instance.AddEventListener(EventEnum.切换使用按键方式, new UnityAction(UpdateGetKeyType));
            BaseSingleManage<EventCenterManage>.Instance.AddEventListener(EventEnum.更新按键键位值, new UnityAction(UpdateGetKeyType));
        }
    }
    protected override void OnEnable()
    {
        base.OnEnable();

        //初始化按键类型
        if (gameControl != GameControlEnum.无)
        {
            UpdateGetKeyType();
        }
    }

    /// <summary>
    /// 设置获取按键的Icon
    /// </summary>
    public void UpdateGetKeyUI(KeyCode keyCodeValue, UnityAction<UI_GetKeyUIController> callBack = null)
    {
        //当按键为None时，关闭界面(主要用于获取当前技能的捷径)
        if (keyCodeValue == KeyCode.None)
        {
            ShowHidePanel(false);
            return;
        }

        //获取界面中的Image组件，用于加载Icon
        var keyImage = GetChildControl<Image>("Image_GetKey");
        if (keyImage == null)
        {
            return;
        }

        // The icon path is the folder plus the KeyCode's enum name; for example, KeyCode.Space
        // loads .../GetKeyIcons/Space.
        string keyCodeString = Enum.GetName(typeof(KeyCode), keyCodeValue);
        string spriteResourcePath = "NotInstantiate/Images/Icons/GetKeyIcons" + "/" + keyCodeString;
        BaseSingleManage<PoolManage>.Instance.Get<Sprite>(spriteResourcePath, Vector3.negativeInfinity, (sprite) =>
        {
            // A missing sprite leaves the previous icon and size in place and skips the callback.
            if (sprite == null)
            {
                return;
            }

            keyImage.sprite = sprite;
            keyImage.SetNativeSize();
            //根据对应按键图片重新设置提示框大小
            var rectTransform = transform.GetComponent<RectTransform>();
            if (rectTransform != null)
            {
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, keyImage.preferredWidth);
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, keyImage.preferredHeight);
            }
            callBack?.Invoke(this);
        }, true);
    }
    /// <summary>
    /// 更新获取按键的类型
    /// </summary>
    public void UpdateGetKeyType()
    {
        if (gameControl == GameControlEnum.无)
        {
            return;
        }

        Dictionary<GameControlEnum, KeyCode[]> gameControlDictionary = null;
        // Input types other than these two leave the icon unchanged.
        switch (BaseSingleManage<SettingManage>.Instance.GameControlInputType)
        {
            case GameControlInputTypeEnum.手柄摇杆:
                gameControlDictionary = BaseSingleManage<SettingManage>.Instance.GameControlDictionary_Joystick;
                break;
            case GameControlInputTypeEnum.键盘鼠标:
                gameControlDictionary = BaseSingleManage<SettingManage>.Instance.GameControlDictionary_Keyboard;
                break;
            default:
                return;
        }

        if (gameControlDictionary == null || gameControlDictionary.Count <= 0 || !gameControlDictionary.ContainsKey(gameControl))
        {
            return;
        }
        // Only the first KeyCode bound to the control is shown.
        UpdateGetKeyUI(gameControlDictionary[gameControl][0]);
    }
}
