/*
 * Builds a scrollable dropdown from a list of items and reports the chosen item through a
 * callback. InitDropdownPanel creates one row prefab per item and sizes the list.
 * ShowHideDropdownItemList opens or closes the list, rebinding row hover and click and marking the
 * row whose text matches SelectItemString. MoveActiveItem shifts the green highlight, by key or by
 * hover. SelectActiveItem takes the highlighted row's text, invokes the callback and closes the
 * list. activeIndex is the cursor shared by these last three methods, and the view scrolls to
 * follow it.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// 下拉菜单面板
/// </summary>
public class UI_DropdownPanelController : UIController {

    /// <summary>
    /// 下拉菜单
    /// </summary>
    RectTransform dropdownList;

    /// <summary>
    /// 下拉内容面板
    /// </summary>
    RectTransform dropdownListContent;

    /// <summary>
    /// 显示选择内容
    /// </summary>
    Text text_Select;

    /// <summary>
    /// 活动下标
    /// </summary>
    int activeIndex;

    /// <summary>
    /// 选择的内容
    /// </summary>
    public string SelectItemString { get; private set; }


    /// <summary>
    /// 回调选择
    /// </summary>
    UnityAction<string, int> selectCallBack;


    /// <summary>
    /// 初始化下拉菜单面板
    /// </summary>
    /// <param name="dropdownItemList">下拉列表项列表</param>
    /// <param name="selectItemString">选择的内容</param>
    public void InitDropdownPanel(IList dropdownItemList, string selectItemString, UnityAction<string, int> selectCallBack) {

        // A null list or an empty initial selection aborts before the callback, the text or any
        // row is set.
        if (dropdownItemList == null || string.IsNullOrEmpty(selectItemString)) {
            return;
        }

        this.selectCallBack = selectCallBack;

        SelectItemString = selectItemString;

        dropdownList = this.GetChildControl<RectTransform>("DropdownList");
        dropdownListContent = this.GetChildControl<RectTransform>("DropdownListContent");
        text_Select = this.GetChildControl<Text>("Text_Select");
        float cellHeight = 0;

        if (text_Select) {
            text_Select.text = selectItemString;
        }

        // Rows are appended to whatever children the content already holds. Each row shows its
        // item's ToString.
        if (dropdownListContent && dropdownItemList.Count > 0) {

            for (int i = 0; i < dropdownItemList.Count; i++) {
                GameObject go = Object.Instantiate(BaseSingleManage<ResourceManage>.Instance.LoadResource<GameObject>("Prefabs/UI/UI_DropdownItem"));
                go.transform.SetParent(dropdownListContent, false);

                UIController uIController = go.GetComponent<UIController>();

                if (uIController) {
                    Text text_Item = uIController.GetChildControl<Text>("Text_Item");

                    if (text_Item) {
                        text_Item.text = dropdownItemList[i].ToString();
                    }

                    uIController.ShowHidePanel(true);
                }

                RectTransform cellRect = go.GetComponent<RectTransform>();

                if (cellRect) {
                    // Row heights are summed; for example, five rows 30 units high give 150.
                    cellHeight += cellRect.rect.height;
                }

            }

        }

        if (dropdownList) {
            // The list only grows. With height 100 and rows totalling 150 it becomes 150, while a
            // list taller than its rows keeps its height.
            dropdownList.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, dropdownList.rect.height < cellHeight ? cellHeight : dropdownList.rect.height);
        }

    }

    /// <summary>
    /// 显示/隐藏下拉菜单项列表
    /// </summary>
    public void ShowHideDropdownItemList(bool isShow) {

        if (dropdownListContent && dropdownListContent.childCount > 0) {

            for (int i = 0; i < dropdownListContent.childCount; i++) {

                // This copy of i lets each closure keep its own row index instead of sharing the
                // loop variable.
                int index = i;
                Transform cellTransform = dropdownListContent.GetChild(i);

                if (cellTransform) {

                    if (isShow) {
                        // Old triggers are cleared first, so opening the list again does not stack
                        // duplicate handlers.
                        ToolExpand.RemoveAllEventTrigger(cellTransform.gameObject);
                        // 指向单个活动选项
                        ToolExpand.AddEventTrigger(cellTransform.gameObject, EventTriggerType.PointerEnter, delegate (BaseEventData e) {
                            MoveActiveItem(0, index);
                        });
                        // 点击单个活动选项
                        ToolExpand.AddEventTrigger(cellTransform.gameObject, EventTriggerType.PointerClick, delegate (BaseEventData e) {
                            SelectActiveItem();
                        });
                    }


                    UIController uIController = cellTransform.GetComponent<UIController>();

                    if (uIController) {
                        Image background_Item = uIController.GetChildControl<Image>("Background_Item");
                        RectTransform checkmark_Item = uIController.GetChildControl<RectTransform>("Checkmark_Item");
                        Text text_Item = uIController.GetChildControl<Text>("Text_Item");

                        bool isActive = false;

                        // Rows are matched by text. If several rows share the selected text,
                        // activeIndex ends on the last one, and text_Select is refreshed to match.
                        if (text_Item && text_Item.text == SelectItemString) {
                            isActive = true;
                            activeIndex = i;

                            if (text_Select) {
                                text_Select.text = text_Item.text;
                            }
                        }

                        if (checkmark_Item) {
                            checkmark_Item.gameObject.SetActive(isActive);
                        }

                        if (background_Item) {
                            // The selected row is green with its checkmark shown; every other row
                            // is white without it.
                            background_Item.color = isActive ? Color.green : Color.white;
                        }
                    }
                }

            }

        }

        if (dropdownList) {

            dropdownList.gameObject.SetActive(isShow);

            // The list object is expected to carry a ScrollRect with its viewport and content set.
            var tempScrollRect = dropdownList.GetComponent<ScrollRect>();
            var viewport = tempScrollRect.viewport;
            var content = tempScrollRect.content;

            if (tempScrollRect.vertical) {
                float scrollableHeight = content.rect.height - viewport.rect.height;
                // The scroll uses a fixed 10 units per row to bring the row before the active one
                // near the top. For example, activeIndex 5 with 200 scrollable units gives 1 -
                // 4*10/200 = 0.8. Indices 0 and 1 stay at the top (1), and content with no scroll
                // range also gives 1.
                float tempV = scrollableHeight > 0f ? Mathf.Clamp01(1 - Mathf.Max(activeIndex - 1, 0) * 10 / scrollableHeight) : 1f;
                tempScrollRect.verticalNormalizedPosition = tempV;
            }
        }

        PlayButtonClickSound();
    }

    /// <summary>
    /// 移动活动列表
    /// </summary>
    /// <param name="moveIndex"></param>
    public void MoveActiveItem(int moveIndex = 0, int selectIndex = -1) {

        if (!dropdownListContent || dropdownListContent.childCount <= 0) {
            return;
        }

        // An explicit selectIndex, as sent on hover, wins; otherwise moveIndex is added to the
        // current index, so keys pass -1 or 1. Clamping stops at the ends, so index 0 moved by -1
        // stays at 0.
        activeIndex = selectIndex >= 0 ? selectIndex : activeIndex + moveIndex;
        activeIndex = Mathf.Clamp(activeIndex, 0, dropdownListContent.childCount - 1);

        for (int i = 0; i < dropdownListContent.childCount; i++) {
            Transform cellTransform = dropdownListContent.GetChild(i);

            if (cellTransform) {

                UIController uIController = cellTransform.GetComponent<UIController>();

                if (uIController) {
                    Image background_Item = uIController.GetChildControl<Image>("Background_Item");

                    if (background_Item) {
                        // Only the background changes here; the checkmark stays on the saved
                        // selection until the list is reopened.
                        background_Item.color = i == activeIndex ? Color.green : Color.white;
                    }
                }
            }

        }

        if (dropdownList) {

            var tempScrollRect = dropdownList.GetComponent<ScrollRect>();
            var viewport = tempScrollRect.viewport;
            var content = tempScrollRect.content;

            if (tempScrollRect.vertical) {
                float scrollableHeight = content.rect.height - viewport.rect.height;
                // This is the same scroll formula used when opening, so the view follows the
                // cursor.
                float tempV = scrollableHeight > 0f ? Mathf.Clamp01(1 - Mathf.Max(activeIndex - 1, 0) * 10 / scrollableHeight) : 1f;
                tempScrollRect.verticalNormalizedPosition = tempV;
            }
        }

        PlaySetActiveItemSound();
    }


    /// <summary>
    /// 选择活动列表
    /// </summary>
    public void SelectActiveItem() {

        // This guard covers an empty list or a cursor outside the row range.
        if (!dropdownListContent || dropdownListContent.childCount <= 0 || activeIndex < 0 || activeIndex >= dropdownListContent.childCount) {
            return;
        }

        Transform cellTransform = dropdownListContent.GetChild(activeIndex);

        if (cellTransform) {
            UIController uIController = cellTransform.GetComponent<UIController>();

            if (uIController) {
                Text text_Item = uIController.GetChildControl<Text>("Text_Item");

                if (text_Item) {
                    // If the row has no Text_Item, the previous SelectItemString is kept and still
                    // reported.
                    SelectItemString = text_Item.text;
                }
            }
        }


        if (text_Select) {
            text_Select.text = SelectItemString;
        }

        // The callback gets the text and the row index. The list then closes, which re-marks the
        // rows against the new selection.
        selectCallBack?.Invoke(SelectItemString, activeIndex);

        ShowHideDropdownItemList(false);

    }

}
