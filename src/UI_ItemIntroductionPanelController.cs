/*
 * Fills an item tooltip panel from a PlayerWearItemDataClass and then shows it. Awake looks up the
 * child controls once, and each ShowItemIntroduction call writes the icon, name, damage stats,
 * description, prompt text and position before making the panel visible. The controller overload
 * stores the controller, passes its data to the data overload, and then sets the cooldown text,
 * which the data overload always hides. Each child control is tested before use, so a prefab that
 * lacks one of them just skips that section. The icon is applied inside the callback given to
 * PoolManage.Get, so when it appears depends on that call.
 */
using DG.Tweening;
using static ToolExpand;
using UnityEngine;
using UnityEngine.UI;

/// <summary> 类功能:物品介绍面板脚本 </summary>
public class UI_ItemIntroductionPanelController : UIController
{
    private CanvasGroup canvasGroup;

    private Image itemIcon_Image;
    private Text itemName_Text;
    private Text itemCDTime_Text;
    private Text hurtValue_Text;
    private Text hurtToughnessValue_Text;
    private Text critProbability_Text;
    private Text itemDescription_Text;
    private Text getKeyDownDescription_Text;
    private RectTransform itemIntroductionPanel;
    private RectTransform indicatorArrow;
    private RectTransform hurtDescriptionPanel;

    /// <summary>
    /// Controller given to the second overload; kept so the cooldown time can be read from it after
    /// the shared data display runs.
    /// </summary>
    private IPlayerWearItemController playerWearItemController;

    /// <summary>
    /// Resolves each child control by its object name. Every later use tests the field first, so a
    /// missing child only removes its part of the panel.
    /// </summary>
    protected override void Awake()
    {
        itemIcon_Image = GetChildControl<Image>("ItemIcon_Image");
        itemName_Text = GetChildControl<Text>("ItemName_Text");
        itemCDTime_Text = GetChildControl<Text>("ItemCDTime_Text");
        hurtDescriptionPanel = GetChildControl<RectTransform>("HurtDescriptionPanel");
        hurtValue_Text = GetChildControl<Text>("HurtValue_Text");
        hurtToughnessValue_Text = GetChildControl<Text>("HurtToughnessValue_Text");
        critProbability_Text = GetChildControl<Text>("CritProbability_Text");
        itemDescription_Text = GetChildControl<Text>("ItemDescription_Text");
        itemIntroductionPanel = GetChildControl<RectTransform>("ItemIntroductionPanel");
        indicatorArrow = GetChildControl<RectTransform>("IndicatorArrow");
        getKeyDownDescription_Text = GetChildControl<Text>("GetKeyDownDescription_Text");
    }

    /// <summary>
    /// 显示物品介绍
    /// </summary>
    /// <param name="playerWearItemUIData">物品数据(为null时视为没有物品）</param>
    /// <param name="introductionPanelPosition">介绍面板的位置</param>
    /// <param name="costMoney">购买花费（小于等于0时视为不需购买即可交互)</param>
    public void ShowItemIntroduction(PlayerWearItemDataClass playerWearItemUIData, Vector3 introductionPanelPosition, int costMoney = 0)
    {
        // A null item hides the whole panel instead of showing text left over from an earlier
        // item.
        if (playerWearItemUIData == null)
        {
            ShowHidePanel(false);
            return;
        }

        if (itemIcon_Image)
        {
            if (!string.IsNullOrEmpty(playerWearItemUIData.ItemUIIconResourcePath))
            {
                // Loads the icon sprite from its resource path; sizing and activation of the image
                // happen in the callback once the sprite is delivered.
                BaseSingleManage<PoolManage>.Instance.Get<Sprite>(playerWearItemUIData.ItemUIIconResourcePath, Vector3.negativeInfinity, sprite =>
                {
                    float imageWidth = (itemIcon_Image.transform.parent.transform as RectTransform).rect.width;
                    float imageHeight = (itemIcon_Image.transform.parent.transform as RectTransform).rect.height;
                    // Fits the sprite inside the parent rect while keeping its aspect ratio: the
                    // longer side fills the parent and the other side shrinks. Example: a 100x100
                    // parent and a 200x100 sprite give ratio 2, so height becomes 100/2 = 50 and
                    // width stays 100; a 100x200 sprite gives width 100*0.5 = 50 instead.
                    if (sprite.rect.width > sprite.rect.height)
                    {
                        imageHeight = imageWidth / (sprite.rect.width / sprite.rect.height);
                    }
                    else
                    {
                        imageWidth = imageHeight * (sprite.rect.width / sprite.rect.height);
                    }
                    itemIcon_Image.sprite = sprite;
                    itemIcon_Image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, imageWidth);
                    itemIcon_Image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, imageHeight);
                    // Resets the icon to its anchor point after the resize.
                    itemIcon_Image.rectTransform.anchoredPosition = Vector2.zero;
                    itemIcon_Image.gameObject.SetActive(true);
                }, true);
            }
            else
            {
                // No icon path: hide the image and clear its sprite so the previous item's icon
                // does not linger.
                itemIcon_Image.gameObject.SetActive(false);
                itemIcon_Image.sprite = null;
            }
        }

        if (itemName_Text)
        {
            itemName_Text.text = BaseSingleManage<LanguageManage>.Instance.Translate(playerWearItemUIData.ItemName);
        }

        if (hurtValue_Text)
        {
            // A custom damage description replaces the numeric value and is always shown; without
            // one, the translated label plus ItemHurtValue is shown only when that value is
            // positive.
            if (!string.IsNullOrEmpty(playerWearItemUIData.ItemHurtDescription))
            {
                hurtValue_Text.text = BaseSingleManage<LanguageManage>.Instance.Translate(playerWearItemUIData.ItemHurtDescription);
                hurtValue_Text.gameObject.SetActive(true);
            }
            else
            {
                hurtValue_Text.text = BaseSingleManage<LanguageManage>.Instance.Translate("伤害值:") + playerWearItemUIData.ItemHurtValue;
                hurtValue_Text.gameObject.SetActive(playerWearItemUIData.ItemHurtValue > 0);
            }
        }

        if (hurtToughnessValue_Text)
        {
            // Text is written even when the row stays hidden; the row appears only for a positive
            // toughness value.
            hurtToughnessValue_Text.text = BaseSingleManage<LanguageManage>.Instance.Translate("削韧值:") + playerWearItemUIData.ItemHurtToughnessValue;
            hurtToughnessValue_Text.gameObject.SetActive(playerWearItemUIData.ItemHurtToughnessValue > 0);
        }

        if (critProbability_Text)
        {
            // Example: a crit probability of 15 shows the translated label followed by 15%; a
            // value of 0 hides the row.
            critProbability_Text.text = BaseSingleManage<LanguageManage>.Instance.Translate("暴击率:") + playerWearItemUIData.ItemCritProbability + "%";
            critProbability_Text.gameObject.SetActive(playerWearItemUIData.ItemCritProbability > 0);
        }

        // Must run after the three stat rows above: the block stays visible only if at least one
        // child is active, so an item with no damage, toughness or crit stats hides the whole
        // block.
        if (hurtDescriptionPanel)
        {
            bool isShowDescription = false;
            for (int i = 0; i < hurtDescriptionPanel.childCount; i++)
            {
                if (hurtDescriptionPanel.GetChild(i).gameObject.activeSelf)
                {
                    isShowDescription = true;
                    break;
                }
            }
            hurtDescriptionPanel.gameObject.SetActive(isShowDescription);
        }

        if (itemDescription_Text)
        {
            itemDescription_Text.text = BaseSingleManage<LanguageManage>.Instance.Translate(playerWearItemUIData.ItemDescription);
        }

        if (itemCDTime_Text)
        {
            // The data overload always hides the cooldown row; only the controller overload turns
            // it back on after this call.
            itemCDTime_Text.gameObject.SetActive(false);
        }

        if (itemIntroductionPanel)
        {
            // Places the panel, then moves the arrow's y down by half the panel height plus half
            // the arrow height. Example: a 200-high panel and a 20-high arrow give y = -(100 + 10)
            // = -110.
            itemIntroductionPanel.position = introductionPanelPosition;
            if (indicatorArrow)
            {
                indicatorArrow.anchoredPosition = new Vector2(indicatorArrow.anchoredPosition.x, -(itemIntroductionPanel.rect.height / 2 + indicatorArrow.rect.height / 2));
            }
        }

        if (getKeyDownDescription_Text)
        {
            // The default prompt is the pickup text; it becomes a purchase prompt only when a
            // positive cost is given and the player control and its data both exist.
            string getKeyDownDescription = BaseSingleManage<LanguageManage>.Instance.Translate("拾取");
            if (costMoney > 0 && BaseSingleManage<PlayerManage>.Instance.PlayerControl && BaseSingleManage<PlayerManage>.Instance.PlayerControl.PlayerData != null)
            {
                // The cost is wrapped in a rich-text color tag built from the RGBA hex string: red
                // when the player's MoneyCount is below the cost, yellow otherwise. Example: cost
                // 50 with 30 money gives red; with exactly 50 money, yellow.
                string highlighColorString = BaseSingleManage<PlayerManage>.Instance.PlayerControl.PlayerData.MoneyCount < costMoney ? "#" + ColorUtility.ToHtmlStringRGBA(Color.red) : "#" + ColorUtility.ToHtmlStringRGBA(Color.yellow);
                getKeyDownDescription = BaseSingleManage<LanguageManage>.Instance.Translate("购买") + "(<color=" + highlighColorString + ">" + costMoney + "</color>)";
            }
            getKeyDownDescription_Text.text = getKeyDownDescription;
        }
        ShowHidePanel(true);
    }

    /// <summary>
    /// 显示物品介绍
    /// </summary>
    /// <param name="playerWearItemController">佩戴物品控制器(为null时视为没有物品）</param>
    /// <param name="introductionPanelPosition">介绍面板的位置</param>
    /// <param name="costMoney">购买花费（小于等于0时视为不需购买即可交互)</param>
    public void ShowItemIntroduction(IPlayerWearItemController playerWearItemController, Vector3 introductionPanelPosition, int costMoney = 0)
    {
        // Stored before the null check, so a null controller also replaces the one remembered from
        // an earlier call.
        this.playerWearItemController = playerWearItemController;
        if (this.playerWearItemController == null || this.playerWearItemController.PlayerWearItemData == null)
        {
            ShowHidePanel(false);
            return;
        }
        PlayerWearItemDataClass playerWearItemUIData = this.playerWearItemController.PlayerWearItemData;
        // Fills all the shared fields and shows the panel; the cooldown row that this call hides
        // is set again below.
        ShowItemIntroduction(playerWearItemUIData, introductionPanelPosition, costMoney);

        if (itemCDTime_Text)
        {
            if (this.playerWearItemController != null)
            {
                // The cooldown row shows only for a positive UseWearItemCDTime, as that value
                // followed by the translated seconds unit; otherwise its text is emptied.
                itemCDTime_Text.gameObject.SetActive(this.playerWearItemController.UseWearItemCDTime > 0);
                itemCDTime_Text.text = this.playerWearItemController.UseWearItemCDTime > 0 ? this.playerWearItemController.UseWearItemCDTime + BaseSingleManage<LanguageManage>.Instance.Translate("秒") : string.Empty;
            }
            else
            {
                itemCDTime_Text.gameObject.SetActive(false);
            }
        }
        ShowHidePanel(true);
    }
}
