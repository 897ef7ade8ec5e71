/*
 * Runs a sound-settings panel with up to three rows (background music, effect sound, UI sound),
 * each with a title, a mute toggle and a volume slider. InitSettingSoundPanel binds pointer and
 * slider events that call SoundManage.SetSoundData and collects the rows it finds into
 * activeItemList, so it must run before keyboard or pad input can do anything. Update polls
 * game-control input only while this panel is the topmost active sibling. Up and down move a
 * shared highlight object between rows, left and right nudge the selected slider on a repeating
 * timer, and confirm fires the selected row's mute click handler, the same path a mouse click
 * takes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_SettingSoundPanelController : UIController
{
    /// <summary>
    /// Highlight object that SetActiveItem re-parents under the selected row's title; if it is
    /// missing, selection does nothing.
    /// </summary>
    private RectTransform activeItem;
    /// <summary>
    /// Rows in the order found: background music, effect sound, UI sound. Rows whose panel is
    /// absent are skipped, so positions shift.
    /// </summary>
    private List<RectTransform> activeItemList;
    /// <summary>
    /// Index of the selected row into activeItemList. Up and down change it freely, and
    /// SetActiveItem clamps it back into range.
    /// </summary>
    private int moveIndex;

    #region 生命周期函数
    #region Update(更新循环)

    /// <summary>
    /// Input is read only when no later active sibling covers this panel, so a popup opened above
    /// it takes the keys instead.
    /// </summary>
    protected override void Update()
    {
        // 自身层级以上不是激活的才可使用该面板
        for (int i = transform.parent.childCount - 1; i >= 0; i--)
        {
            var child = transform.parent.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                if (child != transform)
                {
                    return;
                }
                else
                {
                    break;
                }
            }
        }
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.取消);
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.取消))
        {
            ShowHidePanel(false);
        }

        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.上);
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.下);

        // Releasing left or right stops the repeating volume timer that the matching press below
        // started.
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.左))
        {
            ToolExpand.TimeExpand.StopCountdownTiming(this, "SettingSoundVolume");
        }
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.右))
        {
            ToolExpand.TimeExpand.StopCountdownTiming(this, "SettingSoundVolume");
        }
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.上))
        {
            // Up lowers the index without a bound check. SetActiveItem clamps it, so pressing up
            // on row 0 stays on row 0.
            moveIndex -= 1;
            SetActiveItem();
        }
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.下))
        {
            moveIndex += 1;
            SetActiveItem();
        }
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.左))
        {
            // Left and right share the timer key "SettingSoundVolume", the same key the release
            // branches stop. Holding the key keeps calling ButtonAxisMove until release.
            ToolExpand.TimeExpand.StartCountdownTiming(this, null, "SettingSoundVolume", 0.2f, -1, () =>
            {
                ButtonAxisMove(-1);
            }, null, null, null, null, 0.2f, TimeEnum.unscaledDeltaTime);
        }
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.右))
        {
            ToolExpand.TimeExpand.StartCountdownTiming(this, null, "SettingSoundVolume", 0.2f, -1, () =>
            {
                ButtonAxisMove(1);
            }, null, null, null, null, 0.2f, TimeEnum.unscaledDeltaTime);
        }

        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.确认);
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.确认))
        {
            // Confirm reuses the selected row's mute click handler rather than duplicating the
            // toggle logic.
            ButtonClick();
        }
    }
    #endregion

    #endregion

    #region 界面操作
    /// <summary> 显示\隐藏页面 </summary>
    public override void ShowHidePanel(bool isShow)
    {
        // Closing this panel opens the main settings panel through GameManage before the base
        // class hides this one.
        if (!isShow)
        {
            GameManage.Instance.ShowSettingPanel();
        }
        base.ShowHidePanel(isShow);
    }
    #endregion

    #region 音量设置页面
    /// <summary> 音量设置界面的绑定 </summary>
    public void InitSettingSoundPanel()
    {
        // Rows are found by child name. A row whose panel is absent gets no bindings and no place
        // in activeItemList.
        var backGroundMusicPanel = GetChildControl<RectTransform>("BackGroundMusicPanel");
        var effectSoundPanel = GetChildControl<RectTransform>("EffectSoundPanel");
        var uiSoundPanel = GetChildControl<RectTransform>("UISoundPanel");

        activeItem = GetChildControl<RectTransform>("ActiveItem");
        // A fresh list on each call keeps repeated initialisation from adding the same rows twice.
        activeItemList = new List<RectTransform>();

        if (backGroundMusicPanel)
        {
            var titleTextPanel = ToolExpand.FindTransformByName(backGroundMusicPanel, "TitleTextPanel");
            var isMutePanel = ToolExpand.FindTransformByName(backGroundMusicPanel, "IsMutePanel");
            var slider_Volume = ToolExpand.FindTransformByName(backGroundMusicPanel, "Slider_Volume");
            if (titleTextPanel)
            {
                // Existing triggers are cleared before adding, so calling InitSettingSoundPanel
                // again does not stack handlers.
                ToolExpand.RemoveAllEventTrigger(titleTextPanel.gameObject);
                ToolExpand.AddEventTrigger(titleTextPanel.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerEnter, (e) =>
                {
                    // Hovering the title selects by a fixed index, 0 here and 1 and 2 for the
                    // later rows, not by the row's position in activeItemList.
                    SetActiveItem(0);
                });
            }
            if (isMutePanel)
            {
                var image_IsMute = ToolExpand.FindTransformByName(isMutePanel, "Image_IsMute");
                if (image_IsMute)
                {
                    // The mute icon starts out matching the stored mute flag.
                    image_IsMute.gameObject.SetActive(SettingManage.Instance.SettingSoundData.IsBackGroundMusicMute);
                    ToolExpand.RemoveAllEventTrigger(isMutePanel.gameObject);
                    ToolExpand.AddEventTrigger(isMutePanel.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, (e) =>
                    {
                        // Toggles mute by passing the negated stored flag with the unchanged
                        // stored volume. The icon is then re-read from SettingSoundData, so it
                        // shows whatever state SetSoundData left there.
                        SoundManage.Instance.SetSoundData(SoundTypeEnum.背景音乐, !SettingManage.Instance.SettingSoundData.IsBackGroundMusicMute, SettingManage.Instance.SettingSoundData.BackGroundMusicVolume);
                        image_IsMute.gameObject.SetActive(SettingManage.Instance.SettingSoundData.IsBackGroundMusicMute);
                    });
                }
            }
            if (slider_Volume)
            {
                var slider = slider_Volume.GetChildComponent<Slider>();
                if (slider)
                {
                    // The slider is first synced to the stored volume. Old listeners are then
                    // replaced, so every later value change, whether dragged or set by
                    // ButtonAxisMove, goes to SetSoundData with the current mute flag.
                    slider.value = SettingManage.Instance.SettingSoundData.BackGroundMusicVolume;
                    slider.onValueChanged.RemoveAllListeners();
                    slider.onValueChanged.AddListener((value) =>
                    {
                        SoundManage.Instance.SetSoundData(SoundTypeEnum.背景音乐, SettingManage.Instance.SettingSoundData.IsBackGroundMusicMute, value);
                    });
                }
            }

            activeItemList.Add(backGroundMusicPanel);
        }

        if (effectSoundPanel)
        {
            var titleTextPanel = ToolExpand.FindTransformByName(effectSoundPanel, "TitleTextPanel");
            var isMutePanel = ToolExpand.FindTransformByName(effectSoundPanel, "IsMutePanel");
            var slider_Volume = ToolExpand.FindTransformByName(effectSoundPanel, "Slider_Volume");
            if (titleTextPanel)
            {
                ToolExpand.RemoveAllEventTrigger(titleTextPanel.gameObject);
                ToolExpand.AddEventTrigger(titleTextPanel.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerEnter, (e) =>
                {
                    SetActiveItem(1);
                });
            }
            if (isMutePanel)
            {
                var image_IsMute = ToolExpand.FindTransformByName(isMutePanel, "Image_IsMute");
                if (image_IsMute)
                {
                    image_IsMute.gameObject.SetActive(SettingManage.Instance.SettingSoundData.IsEffectSoundMute);
                    ToolExpand.RemoveAllEventTrigger(isMutePanel.gameObject);
                    ToolExpand.AddEventTrigger(isMutePanel.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, (e) =>
                    {
                        SoundManage.Instance.SetSoundData(SoundTypeEnum.特效音效, !SettingManage.Instance.SettingSoundData.IsEffectSoundMute, SettingManage.Instance.SettingSoundData.EffectSoundVolume);
                        image_IsMute.gameObject.SetActive(SettingManage.Instance.SettingSoundData.IsEffectSoundMute);
                    });
                }
            }
            if (slider_Volume)
            {
                var slider = slider_Volume.GetChildComponent<Slider>();
                if (slider)
                {
                    slider.value = SettingManage.Instance.SettingSoundData.EffectSoundVolume;
                    slider.onValueChanged.RemoveAllListeners();
                    slider.onValueChanged.AddListener((value) =>
                    {
                        SoundManage.Instance.SetSoundData(SoundTypeEnum.特效音效, SettingManage.Instance.SettingSoundData.IsEffectSoundMute, value);
                    });
                }
            }

            activeItemList.Add(effectSoundPanel);
        }

        if (uiSoundPanel)
        {
            var titleTextPanel = ToolExpand.FindTransformByName(uiSoundPanel, "TitleTextPanel");
            var isMutePanel = ToolExpand.FindTransformByName(uiSoundPanel, "IsMutePanel");
            var slider_Volume = ToolExpand.FindTransformByName(uiSoundPanel, "Slider_Volume");
            if (titleTextPanel)
            {
                ToolExpand.RemoveAllEventTrigger(titleTextPanel.gameObject);
                ToolExpand.AddEventTrigger(titleTextPanel.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerEnter, (e) =>
                {
                    SetActiveItem(2);
                });
            }
            if (isMutePanel)
            {
                var image_IsMute = ToolExpand.FindTransformByName(isMutePanel, "Image_IsMute");
                if (image_IsMute)
                {
                    image_IsMute.gameObject.SetActive(SettingManage.Instance.SettingSoundData.IsUISoundMute);
                    ToolExpand.RemoveAllEventTrigger(isMutePanel.gameObject);
                    ToolExpand.AddEventTrigger(isMutePanel.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, (e) =>
                    {
                        SoundManage.Instance.SetSoundData(SoundTypeEnum.UI音效, !SettingManage.Instance.SettingSoundData.IsUISoundMute, SettingManage.Instance.SettingSoundData.UISoundVolume);
                        image_IsMute.gameObject.SetActive(SettingManage.Instance.SettingSoundData.IsUISoundMute);
                    });
                }
            }
            if (slider_Volume)
            {
                var slider = slider_Volume.GetChildComponent<Slider>();
                if (slider)
                {
                    slider.value = SettingManage.Instance.SettingSoundData.UISoundVolume;
                    slider.onValueChanged.RemoveAllListeners();
                    slider.onValueChanged.AddListener((value) =>
                    {
                        SoundManage.Instance.SetSoundData(SoundTypeEnum.UI音效, SettingManage.Instance.SettingSoundData.IsUISoundMute, value);
                    });
                }
            }

            activeItemList.Add(uiSoundPanel);
        }

        // Each initialisation starts the highlight on the first row found.
        moveIndex = 0;
        SetActiveItem();
    }

    /// <summary>
    /// With the default -1, the keyboard path uses moveIndex as Update left it. A value of 0 or
    /// more comes from pointer hover and jumps to that index. Either way the result is clamped.
    /// With three rows, moveIndex 3 becomes 2 and -1 becomes 0.
    /// </summary>
    void SetActiveItem(int selectIndex = -1)
    {
        // Nothing happens until InitSettingSoundPanel has found the highlight and at least one
        // row.
        if (!activeItem || activeItemList == null || activeItemList.Count <= 0)
        {
            return;
        }

        if (selectIndex >= 0)
        {
            moveIndex = selectIndex;
        }

        moveIndex = Mathf.Clamp(moveIndex, 0, activeItemList.Count - 1);
        var moveItem = activeItemList[moveIndex];
        if (moveItem)
        {
            var titleTextPanel = ToolExpand.FindTransformByName(moveItem, "TitleTextPanel");
            if (titleTextPanel)
            {
                var moveItemText = titleTextPanel.GetChildComponent<Text>();
                var activeItemText = activeItem.GetChildComponent<Text>();
                // The highlight moves into the row's title panel, is centred on its anchor, and is
                // placed last so it draws over the title's other children.
                activeItem.SetParent(titleTextPanel);
                activeItem.anchoredPosition = Vector2.zero;
                activeItem.SetAsLastSibling();
                if (activeItemText && moveItemText)
                {
                    // The highlight carries its own Text, so it copies the row title to show the
                    // same label.
                    activeItemText.text = moveItemText.text;
                }
                activeItem.gameObject.SetActive(true);
                // The selection sound plays even when clamping left the selection where it was.
                PlaySetActiveItemSound();
                return;
            }
        }
        // If the selected row has no title panel, the highlight is hidden rather than left on the
        // previous row.
        activeItem.gameObject.SetActive(false);

        PlaySetActiveItemSound();
    }

    /// <summary>
    /// Fires the selected row's mute toggle by invoking the PointerClick entry registered in
    /// InitSettingSoundPanel.
    /// </summary>
    void ButtonClick()
    {
        if (moveIndex < 0 || activeItemList == null || moveIndex >= activeItemList.Count)
        {
            return;
        }
        var moveItem = activeItemList[moveIndex];
        if (moveItem)
        {
            var isMutePanel = ToolExpand.FindTransformByName(moveItem, "IsMutePanel");
            if (isMutePanel)
            {
                var pointerClickEvent = ToolExpand.GetEventTriggerEvent(isMutePanel.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick);
                // Null event data is passed. The handlers registered in InitSettingSoundPanel do
                // not read their argument.
                pointerClickEvent?.Invoke(null);
            }
        }
    }

    /// <summary>
    /// Moves the selected row's slider by 0.01 per timer tick, in the sign of direction.
    /// </summary>
    void ButtonAxisMove(float direction)
    {
        if (moveIndex < 0 || activeItemList == null || moveIndex >= activeItemList.Count)
        {
            return;
        }
        var moveItem = activeItemList[moveIndex];
        if (moveItem)
        {
            var slider_Volume = ToolExpand.FindTransformByName(moveItem, "Slider_Volume");
            if (slider_Volume)
            {
                var slider = slider_Volume.GetChildComponent<Slider>();
                if (slider)
                {
                    // Setting value raises onValueChanged, which applies the volume through
                    // SetSoundData. A Unity Slider clamps to its range, so 0.995 plus 0.01 stops
                    // at a max of 1.
                    slider.value += direction * 0.01f;
                }
            }
        }

        // The sound plays on every tick, even when the row has no slider.
        PlaySetActiveItemSound();
    }
    #endregion
}
