/*
 * Shows a list of page strings two at a time as an open book and handles its input. InitBookPanel
 * stores the pages, finds the page texts and the left and right button panels, and draws the
 * current spread. Clicks on the buttons and the left and right controls all go through
 * UpdateBookPage, and the cancel control closes the book. Input is read only while this panel is
 * the topmost active child of its parent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class UI_BookPanelController : UIController
{
    RectTransform leftButtonPanel, rightButtonPanel;
    Text text_LeftPage, text_RightPage;
    int totalOffsetIndex;
    List<string> bookPageList;
    protected override void Update()
    {
        // Scans siblings from the last one down. The first active one found must be this panel;
        // otherwise another panel is drawn over it and input is left to that one.
        for (int i = this.transform.parent.childCount - 1; i >= 0; i--)
        {
            Transform transform = this.transform.parent.GetChild(i);
            if (transform.gameObject.activeSelf)
            {
                if (transform != this.transform)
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
            this.ResumeGame();
        }
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.左);
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.右);
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.左) && leftButtonPanel)
        {
            // Keyboard or controller input reuses the click handler by invoking the PointerClick
            // entry directly with no event data.
            ToolExpand.GetEventTriggerEvent(leftButtonPanel.gameObject, EventTriggerType.PointerClick)
            ?.Invoke(null);
        }
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.右) && rightButtonPanel)
        {
            ToolExpand.GetEventTriggerEvent(rightButtonPanel.gameObject, EventTriggerType.PointerClick)
            ?.Invoke(null);
        }
    }
    public void InitBookPanel(List<string> bookPageList)
    {
        this.bookPageList = bookPageList;
        this.text_LeftPage = this.GetChildControl<Text>("Text_LeftPage");
        this.text_RightPage = this.GetChildControl<Text>("Text_RightPage");
        // Buttons are looked up and given handlers only once, so calling InitBookPanel again does
        // not add duplicate click handlers.
        if (!leftButtonPanel)
        {
            leftButtonPanel = this.GetChildControl<RectTransform>("LeftButtonPanel");
            if (leftButtonPanel)
            {
                leftButtonPanel.gameObject.AddEventTrigger(EventTriggerType.PointerClick, (BaseEventData e) => {
                    this.UpdateBookPage(-1);
                });
            }
        }
        if (!rightButtonPanel)
        {
            rightButtonPanel = this.GetChildControl<RectTransform>("RightButtonPanel");
            if (rightButtonPanel)
            {
                rightButtonPanel.gameObject.AddEventTrigger(EventTriggerType.PointerClick, (BaseEventData e) => {
                    this.UpdateBookPage(1);
                });
            }
        }
        // totalOffsetIndex is not reset here. An offset of 0 just redraws, clamping the previous
        // spread into the new list's range.
        this.UpdateBookPage(0);
    }
    void UpdateBookPage(int offsetIndex)
    {
        // A null or empty list leaves both page texts as they were and plays no sound.
        if (this.bookPageList == null || this.bookPageList.Count <= 0)
        {
            return;
        }
        // The spread index runs from 0 to ceil(count / 2) - 1. With 5 pages the range is 0..2, and
        // spread 2 shows page 4 on the left and an empty right page because index 5 is past the
        // end.
        this.totalOffsetIndex = Mathf.Clamp(this.totalOffsetIndex + offsetIndex, 0, Mathf.Max(0, Mathf.CeilToInt(this.bookPageList.Count / 2f) - 1));
        if (this.text_LeftPage)
        {
            string leftPageStr = String.Empty;
            int leftPageIndex = this.totalOffsetIndex * 2;
            if (leftPageIndex >= 0 && leftPageIndex < this.bookPageList.Count)
            {
                leftPageStr = this.bookPageList[leftPageIndex];
            }
            this.text_LeftPage.text = BaseSingleManage<LanguageManage>.Instance.Translate(leftPageStr);
        }
        if (this.text_RightPage)
        {
            string rightPageStr = String.Empty;
            int rightPageIndex = 1 + this.totalOffsetIndex * 2;
            if (rightPageIndex >= 1 && rightPageIndex < this.bookPageList.Count)
            {
                rightPageStr = this.bookPageList[rightPageIndex];
            }
            this.text_RightPage.text = BaseSingleManage<LanguageManage>.Instance.Translate(rightPageStr);
        }
        // The sound plays even when clamping left the spread unchanged, such as pressing left on
        // the first spread.
        this.PlaySetActiveItemSound();
    }
    public void ResumeGame()
    {
        this.ShowHidePanel(false);
        BaseSingleManage<GameManage>.Instance.ResumeGame(true);
    }
}
