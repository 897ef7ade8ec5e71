/*
 * Draws one row of the control settings: the translated name of a game control and one key display
 * per bound key code. Each child of ControlValuePanel is a slot. UpdateSettingControlItem returns
 * a slot's existing UI_GetKey object to the pool. Then, for a key other than None, it fetches a
 * pooled UI_GetKey prefab asynchronously, stretches it over the slot and tells it which key to
 * show.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//UI设置控制项目控制器类；
public class UI_SettingControlItemController : UIController
{
    private Text text_ControlKey;//文本_按键名
    private RectTransform controlValuePanel;//面板_控制值，用于获取该面板下的子物体(UI_GetKey)

    //物品控制数据
    public KeyValuePair<GameControlEnum, KeyCode[]> ItemControlData { get; private set; }

    //更新设置控制项目
    public void UpdateSettingControlItem(GameControlEnum gameControlKey, KeyCode[] keyCodeValueList)
    {
        // Recorded before any validation, so ItemControlData reflects the latest call even when
        // the row cannot be drawn.
        ItemControlData = new KeyValuePair<GameControlEnum, KeyCode[]>(gameControlKey, keyCodeValueList);

        text_ControlKey = this.GetChildControl<Text>("Text_ControlKey");
        controlValuePanel = this.GetChildControl<RectTransform>("ControlValuePanel");

        // Returns without drawing when the label or slot panel is missing, the panel has no slots,
        // or no key list was given.
        if (!text_ControlKey || !controlValuePanel || controlValuePanel.childCount <= 0 || keyCodeValueList == null)
        {
            return;
        }

        //更新按键名
        text_ControlKey.text = BaseSingleManage<LanguageManage>.Instance.Translate(System.Enum.GetName(typeof(GameControlEnum), gameControlKey));
        
        //更新控制值
        string path = "Prefabs/UI/UI_GetKey";//UI获取按键路径
        for (int i = 0; i < controlValuePanel.childCount; i++)
        {
            // Per-iteration copy for the lambda below, which runs later; capturing index keeps
            // each callback bound to its own slot.
            int index = i;

            //如果存在子物体则放回
            if (controlValuePanel.GetChild(index).childCount > 0)
            {
                // Only the slot's first child is returned to the pool, and this happens before the
                // slot is refilled.
                Transform child = controlValuePanel.GetChild(index).GetChild(0);
                if (child)
                {
                    BaseSingleManage<PoolManage>.Instance.Push(path, child.gameObject);
                }
            }

            //当索引i + 1大于按键值数量时跳出
            if (i + 1 > keyCodeValueList.Length)
            {
                // With 3 slots and 2 keys, slots 0 and 1 are cleared and refilled, then slot 2 is
                // cleared and the loop stops.
                break;
            }
            //如果按键值存在则实例化加载对象
            if (keyCodeValueList[index] != KeyCode.None)
            {
                // A key of KeyCode.None leaves its slot empty. Otherwise the pooled object is
                // parented with worldPositionStays false, centred, scaled to one and sized to the
                // slot's rect before being activated.
                BaseSingleManage<PoolManage>.Instance.Get<GameObject>(path, Vector3.negativeInfinity, delegate (GameObject go)
                {
                    if (!go)
                    {
                        return;
                    }
                    go.transform.SetParent(controlValuePanel.GetChild(index), false);
                    RectTransform rectTransform = go.transform.GetComponent<RectTransform>();
                    if (rectTransform)
                    {
                        RectTransform parentRectTransform = rectTransform.parent.GetComponent<RectTransform>();
                        rectTransform.anchoredPosition = Vector2.zero;
                        rectTransform.localScale = Vector3.one;
                        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, parentRectTransform.rect.width);
                        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, parentRectTransform.rect.height);
                    }
                    //获得按键UI控制器
                    UI_GetKeyUIController uI_GetKeyUI = go.GetComponent<UI_GetKeyUIController>();
                    if (uI_GetKeyUI)
                    {
                        uI_GetKeyUI.UpdateGetKeyUI(keyCodeValueList[index]);
                    }
                    go.SetActive(true);

                }, true);
            }
        }
    }
}
