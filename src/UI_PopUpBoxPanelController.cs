/*
 * Modal message box. ShowPopUpBox translates the text and wires the confirm and cancel buttons to
 * run the caller's callbacks followed by a hide. It also stores an end callback that ShowHidePanel
 * runs on hiding. It does not show the panel itself; showing is left to the caller. Each frame,
 * Update maps key-down of the confirm and cancel controls to the same click handlers, falling back
 * to a plain hide.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

//UI弹出框面板类
public class UI_PopUpBoxPanelController : UIController
{
    private Text text_ContentText;//文本_內容文本
    private RectTransform button_Confirm;//按钮_确认
    private RectTransform button_Cancel;//按钮_取消

    private UnityAction endCallBack;//结束回调

    //更新
    protected override void Update()
    {
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.确认);
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.确认))
        {
            // Runs the same handler a click would; that handler already hides the panel, so
            // ShowHidePanel runs here only when there is no active button handler.
            EventTrigger.TriggerEvent confirmClick = button_Confirm ? button_Confirm.gameObject.GetEventTriggerEvent(EventTriggerType.PointerClick) : null;
            if (confirmClick != null)
            {
                // Passes null as the event data; the handlers ShowPopUpBox registers never read
                // their argument.
                confirmClick.Invoke(null);
            }
            else
            {
                ShowHidePanel(false);
            }
        }
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.取消);
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.取消))
        {
            EventTrigger.TriggerEvent cancelClick = button_Cancel ? button_Cancel.gameObject.GetEventTriggerEvent(EventTriggerType.PointerClick) : null;
            if (cancelClick != null)
            {
                // Same fallback logic as the confirm key, applied to the cancel button.
                cancelClick.Invoke(null);
            }
            else
            {
                ShowHidePanel(false);
            }
        }
    }
    //显示/隐藏面板
    public override void ShowHidePanel(bool isShow)
    {
        // The callback runs before the base hide, and the stored callback is kept until the next
        // ShowPopUpBox call replaces it.
        if (!isShow)
        {
            // The end callback fires on every hide.
            endCallBack?.Invoke();
        }
        base.ShowHidePanel(isShow);
    }
    //显示弹出框
    public void ShowPopUpBox(string contentText, bool needCancelButton, UnityAction endCallBack = null, UnityAction confirmCallBack = null, UnityAction cancelCallBack = null)
    {
        // Replaces any previous end callback; passing none clears it.
        this.endCallBack = endCallBack;

        // Children are looked up again on every call rather than cached.
        text_ContentText = this.GetChildControl<Text>("Text_ContentText");//獲取文本_內容文本
        button_Confirm = this.GetChildControl<RectTransform>("Button_Confirm");//获得按钮_确认
        button_Cancel = this.GetChildControl<RectTransform>("Button_Cancel");//獲取按钮_取消

        //初始化內容文本
        if (text_ContentText)
        {
            // The content string is used as a key for LanguageManage.Translate, not shown as it
            // is.
            text_ContentText.text = BaseSingleManage<LanguageManage>.Instance.Translate(contentText);
        }

        //初始化确认按钮
        if (button_Confirm)
        {
            // Appending to the local delegate makes the caller's callback run first and the hide
            // second, and the hide then fires the end callback. With no caller callback, the
            // button only hides the panel.
            confirmCallBack += () => ShowHidePanel(false);
            // Clearing old triggers stops a reused panel from running the previous popup's
            // callbacks.
            button_Confirm.gameObject.RemoveAllEventTrigger();
            button_Confirm.gameObject.AddEventTrigger(EventTriggerType.PointerClick, e =>
            {
                PlayButtonClickSound();//播放按钮点击音效
                confirmCallBack?.Invoke();
            });
        }
        //初始化取消按钮
        if (button_Cancel)
        {
            cancelCallBack += () => ShowHidePanel(false);
            // The cancel button is hidden when not requested, but its click handler is still
            // replaced.
            button_Cancel.gameObject.SetActive(needCancelButton);
            button_Cancel.gameObject.RemoveAllEventTrigger();
            button_Cancel.gameObject.AddEventTrigger(EventTriggerType.PointerClick, e =>
            {
                PlayButtonClickSound();//播放按钮点击音效
                cancelCallBack?.Invoke();
            });
        }
    }
}
