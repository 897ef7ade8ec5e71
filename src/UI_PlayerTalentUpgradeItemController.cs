/*
 * Draws one talent upgrade card from its save data: a level icon, a level description, a crystal
 * progress bar and cost labels. The panel passes in the data, a description table keyed by the
 * current level count and an optional callback. All three are kept, so
 * UpdatePlayerTalentItemDataCostCrystal can spend crystals through the data and then redraw the
 * card with the same arguments.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_PlayerTalentUpgradeItemController : UIController
{
    private PlayerTalentItemSaveFileDataClass playerTalentItemData;
    private Dictionary<int, string> playerTalentItemCurrentCountDescription;
    private UnityEngine.Events.UnityAction upgradeCallBack;

    //更新天赋升级道具数据
    public void UpdatePlayerTalentUpgradeItem(PlayerTalentItemSaveFileDataClass playerTalentItemData, Dictionary<int, string> playerTalentItemCurrentCountDescription, UnityEngine.Events.UnityAction upgradeCallBack = null)
    {
        // The arguments are stored before the null check. A call with null data still replaces the
        // held data, and later spending then fails.
        this.playerTalentItemData = playerTalentItemData;
        this.playerTalentItemCurrentCountDescription = playerTalentItemCurrentCountDescription;
        this.upgradeCallBack = upgradeCallBack;

        if (playerTalentItemData == null)
        {
            return;
        }

        // The icon child is chosen by level: CurrentCount 2 looks up
        // Image_UpgradeTalentItemIcon_2. Icons are only activated here and never hidden.
        Image Image_UpgradeTalentItemIcon_ = this.GetChildControl<Image>("Image_UpgradeTalentItemIcon_" + playerTalentItemData.CurrentCount.ToString());
        Text Text_UpgradeTalentItemDescription = this.GetChildControl<Text>("Text_UpgradeTalentItemDescription");
        Image Image_UpgradeTalentItemProgressBar = this.GetChildControl<Image>("Image_UpgradeTalentItemProgressBar");
        Text Text_CurrentCostCrystalCount = this.GetChildControl<Text>("Text_CurrentCostCrystalCount");
        Text Text_CurrentMaxCostCrystalCount = this.GetChildControl<Text>("Text_CurrentMaxCostCrystalCount");

        if (Image_UpgradeTalentItemIcon_)
        {
            Image_UpgradeTalentItemIcon_.gameObject.SetActive(true);
        }

        if (Text_UpgradeTalentItemDescription)
        {
            string description = string.Empty;

            // A level with no entry in the table shows an empty description.
            if (playerTalentItemCurrentCountDescription != null && playerTalentItemCurrentCountDescription.Count > 0 && playerTalentItemCurrentCountDescription.ContainsKey(playerTalentItemData.CurrentCount))
            {
                description = playerTalentItemCurrentCountDescription[playerTalentItemData.CurrentCount];
            }

            Text_UpgradeTalentItemDescription.text = description;
        }

        if (Image_UpgradeTalentItemProgressBar)
        {
            // Fill is crystals spent over crystals required, so 30 of 120 gives 0.25. A maximum of
            // zero or less shows a full bar.
            Image_UpgradeTalentItemProgressBar.fillAmount = playerTalentItemData.CurrentMaxCostCrystalCount > 0 ? (float)playerTalentItemData.CurrentCostCrystalCount / playerTalentItemData.CurrentMaxCostCrystalCount : 1;
        }

        if (Text_CurrentCostCrystalCount)
        {
            // At or above MaxCount, the cost label shows the translated max-level text instead of
            // a number.
            Text_CurrentCostCrystalCount.text = playerTalentItemData.CurrentCount >= playerTalentItemData.MaxCount ? BaseSingleManage<LanguageManage>.Instance.Translate("已达到最高等级") : playerTalentItemData.CurrentCostCrystalCount.ToString();
        }

        if (Text_CurrentMaxCostCrystalCount)
        {
            Text_CurrentMaxCostCrystalCount.text = playerTalentItemData.CurrentMaxCostCrystalCount.ToString();
        }
    }

    //更新天赋升级道具消暑水晶数量
    public bool UpdatePlayerTalentItemDataCostCrystal(int costCrystalCount)
    {
        // Only a positive amount on a card below its maximum level is spent. The callback goes to
        // the data's CostCrystal, and a false return tells the panel to stop its upgrade timer.
        if (costCrystalCount > 0 && playerTalentItemData != null && playerTalentItemData.CurrentCount < playerTalentItemData.MaxCount)
        {
            playerTalentItemData.CostCrystal(costCrystalCount, upgradeCallBack);
            UpdatePlayerTalentUpgradeItem(playerTalentItemData, playerTalentItemCurrentCountDescription, upgradeCallBack);

            return true;
        }

        return false;
    }
}
