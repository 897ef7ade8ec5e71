/*
 * Fills one attribute choice card from a save-file item: InitChoosePlayerAdditionalAttributeItem
 * caches the name text, icon holder and description text, then
 * UpdateChoosePlayerAdditionalAttributeItem writes translated text and loads the icon into the
 * holder.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// UI控制器（玩家附加属性选择项）
/// </summary>
public class UI_ChoosePlayerAdditionalAttributeItemController : UIController
{
    #region 字段

    /// <summary>
    /// 文本(玩家附加属性选择项)
    /// </summary>
    Text text_AttributeItemName;
    /// <summary>
    /// 文本文本(玩家附加属性描述)
    /// </summary>
    Text text_AttributeItemDescription;
    /// <summary>
    /// 玩家附加属性图标
    /// </summary>
    RectTransform playerAttributeItemIcon;

    #endregion

    #region 游戏信息界面

    /// <summary>
    /// 初始化游戏信息
    /// </summary>
    public void InitChoosePlayerAdditionalAttributeItem(PlayerAdditionalAttributeItemSaveFileDataClass playerAdditionalAttributeItem)
    {
        //组件赋值（玩家附加属性内容项）
        text_AttributeItemName = GetChildControl<Text>("Text_AttributeItemName");
        playerAttributeItemIcon = GetChildControl<RectTransform>("PlayerAttributeItemIcon");
        text_AttributeItemDescription = GetChildControl<Text>("Text_AttributeItemDescription");

        //更新玩家附加属性内容项
        UpdateChoosePlayerAdditionalAttributeItem(playerAdditionalAttributeItem);
    }

    /// <summary>
    /// 更新玩家附加属性内容项
    /// </summary>
    /// <param name="playerAdditionalAttributeItem">玩家附加属性项</param>
    void UpdateChoosePlayerAdditionalAttributeItem(PlayerAdditionalAttributeItemSaveFileDataClass playerAdditionalAttributeItem)
    {
        //附加属性为空
        if (playerAdditionalAttributeItem == null)
        {
            // With a null item nothing is written, so the card keeps whatever text and icon it
            // already had.
            return;
        }

        //名称赋值
        if (text_AttributeItemName)
        {
            // The name and description are passed through the language manager, so the card shows
            // their translated text; each part is skipped if its control was not found.
            text_AttributeItemName.text = BaseSingleManage<LanguageManage>.Instance.Translate(playerAdditionalAttributeItem.AttributeItemName);
        }

        //图标赋值
        if (playerAttributeItemIcon)
        {
            // All icons already under the holder are pushed back first, so a reused card shows
            // only the new icon instead of one more per use.
            ToolExpand.PushAllPlayerAdditionalAttributeItemIconUI(playerAttributeItemIcon);
            ToolExpand.GetPlayerAdditionalAttributeItemIconUI(playerAdditionalAttributeItem.AttributeItemIconResourcePath, playerAttributeItemIcon, false, (go) =>
            {
                if (!go)
                {
                    return;
                }
                // The loaded icon is centred in the holder by zeroing its anchored position; a
                // null result is ignored.
                RectTransform rect = go.GetComponent<RectTransform>();
                if (rect)
                {
                    rect.anchoredPosition = Vector2.zero;
                }
            });
        }

        //属性描述
        if (text_AttributeItemDescription)
        {
            text_AttributeItemDescription.text = BaseSingleManage<LanguageManage>.Instance.Translate(playerAdditionalAttributeItem.AttributeItemDescription);
        }
    }

    #endregion
}
