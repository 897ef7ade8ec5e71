/*
 * Fills one unlock card in the skin-unlock panel from an unlock record. It keeps the record, looks
 * up the matching full item entry in the game manager's item list by scene-icon path, then writes
 * the translated name and description, an icon sized to keep the sprite's aspect ratio, a crystal
 * progress bar and the spent and required crystal counts. The panel controller calls
 * UpdateUnlockWearItem when a card is created and again after each crystal is paid, and reads the
 * stored record back to know which entry the card shows.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// UI解锁皮肤项控制器
/// </summary>
public class UI_UnlockWearItemController : UIController
{
    /// <summary>
    /// 解锁皮肤数据属性
    /// </summary>
    public UnlockWearItemDataClass UnlockWearItemData { get; private set; }

    /// <summary>
    /// 更新解锁皮肤项信息
    /// </summary>
    /// <param name="unlockWearItemData">皮肤数据信息</param>
    public void UpdateUnlockWearItem(UnlockWearItemDataClass unlockWearItemData)
    {
        //默认无数据或者无图标路径
        UnlockWearItemData = unlockWearItemData;
        // The record is stored before this check, so a card that returns here still reports the
        // new record through UnlockWearItemData, while its child controls keep whatever they
        // showed before.
        if (unlockWearItemData == null || string.IsNullOrEmpty(unlockWearItemData.UnlockItemSceneIconResourcePath) || !BaseSingleManage<GameManage>.IsExistInstance || BaseSingleManage<GameManage>.Instance.TotalItemData == null || BaseSingleManage<GameManage>.Instance.TotalItemData.Count <= 0)
        {
            return;
        }

        //当前皮肤数据
        var playerWearItemData = BaseSingleManage<GameManage>.Instance.TotalItemData.Find((item) =>
        {
            // The unlock record and the item entry are linked only by equal scene-icon paths, and
            // the first match in the list is used.
            return item.ItemSceneIconResourcePath == unlockWearItemData.UnlockItemSceneIconResourcePath;
        });

        //无当前皮肤数据
        if (playerWearItemData == null)
        {
            return;
        }

        //组件赋值
        var text_WearItemName = GetChildControl<Text>("Text_WearItemName"); //当前皮肤名称
        var image_WearItemIcon = GetChildControl<Image>("Image_WearItemIcon"); ; //当前皮肤图标
        var text_WearItemDescription = GetChildControl<Text>("Text_WearItemDescription"); //当前皮肤描述
        var fillamount_ProgressBar = GetChildControl<Image>("Image_UnlockWearItemProgressBar"); //进度条
        var text_CurrentCostCrystalCount = GetChildControl<Text>("Text_CurrentCostCrystalCount"); //消耗水晶数
        var text_NeedCost = GetChildControl<Text>("Text_UnlockCrystalCount"); //水晶数

        //当前皮肤名称
        if (text_WearItemName)
        {
            // The title is the translated item name followed by the translated word for blueprint,
            // joined by a dash.
            text_WearItemName.text = BaseSingleManage<LanguageManage>.Instance.Translate(playerWearItemData.ItemName) + " - " + BaseSingleManage<LanguageManage>.Instance.Translate("蓝图");
        }

        //当前皮肤图标
        if (image_WearItemIcon)
        {
            //有图标资源
            if (!string.IsNullOrEmpty(playerWearItemData.ItemUIIconResourcePath))
            {

                //加载图标图片
                BaseSingleManage<PoolManage>.Instance.Get<Sprite>(playerWearItemData.ItemUIIconResourcePath, Vector3.negativeInfinity, (sprite) =>
                {
                    //图片默认拉伸比例
                    float spriteWidth = (image_WearItemIcon.transform as RectTransform).rect.width;
                    // The icon is fitted inside the image's current rect: the sprite's longer side
                    // keeps the rect's size on that axis and the other side is scaled by the
                    // sprite's aspect ratio; a square sprite takes the else branch and keeps the
                    // rect's height for both sides.
                    float spriteHeight = (image_WearItemIcon.transform as RectTransform).rect.height;
                    //图片实际尺寸不符合期望尺寸
                    if (sprite.rect.width > sprite.rect.height)
                    {
                        // Example: in a 100 by 100 rect, a 200 by 100 sprite keeps width 100 and
                        // gets height 100 / 2 = 50, while a 50 by 100 sprite keeps height 100 and
                        // gets width 100 * 0.5 = 50.
                        spriteHeight = spriteWidth / (sprite.rect.width / sprite.rect.height);
                    }
                    else
                    {
                        spriteWidth = spriteHeight * (sprite.rect.width / sprite.rect.height);
                    }

                    //图片设置
                    image_WearItemIcon.sprite = sprite;
                    image_WearItemIcon.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, spriteWidth); //宽度
                    image_WearItemIcon.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, spriteHeight); //高度
                    image_WearItemIcon.rectTransform.anchoredPosition = Vector2.zero; //位置
                    // Activation happens inside the load callback, so the icon becomes visible
                    // with its new sprite and size already applied.
                    image_WearItemIcon.gameObject.SetActive(true);
                });
            }
            //无图标资源
            else
            {
                //图片设置
                image_WearItemIcon.gameObject.SetActive(false);
                image_WearItemIcon.sprite = null;
            }
        }

        //当前皮肤描述
        if (text_WearItemDescription)
        {
            text_WearItemDescription.text = BaseSingleManage<LanguageManage>.Instance.Translate(playerWearItemData.ItemDescription);
        }

        //进度条
        if (fillamount_ProgressBar)
        {
            // The fill is spent over required crystals, for example 30 of 120 gives 0.25; a
            // required count of zero or less gives an empty bar and no division.
            fillamount_ProgressBar.fillAmount = (unlockWearItemData.UnlockCrystalCount > 0 ? (float)unlockWearItemData.CurrentCostCrystalCount / (float)unlockWearItemData.UnlockCrystalCount : 0.0f);
        }

        //水晶数
        if (text_CurrentCostCrystalCount)
        {
            text_CurrentCostCrystalCount.text = unlockWearItemData.CurrentCostCrystalCount.ToString();
        }

        //水晶数
        if (text_NeedCost)
        {
            text_NeedCost.text = unlockWearItemData.UnlockCrystalCount.ToString();
        }
    }
}
