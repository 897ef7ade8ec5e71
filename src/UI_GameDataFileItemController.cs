/*
 * Fills one save-slot row in a file list. The row shows the slot number and, when the save file
 * exists, its last update time, total play time and loop count; otherwise it shows an empty panel.
 * The slot matching the file manager's current active index is marked and drawn opaque, and other
 * slots are drawn at half alpha. All of this is set in a single call to InitGameDataFileItem.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 游戏数据文件条目
/// </summary>
public class UI_GameDataFileItemController : UIController {

    /// <summary>
    /// 是否存在存档数据文件
    /// </summary>
    public bool IsExistsSaveDataFile { get; private set; }

    /// <summary>
    /// 活动文件存档
    /// </summary>
    RectTransform activeSaveFileText;
    /// <summary>
    /// 存档描述面板
    /// </summary>
    RectTransform descriptionPanel;
    /// <summary>
    /// 空面板
    /// </summary>
    RectTransform emptyPanel;
    /// <summary>
    /// 存档文件名字
    /// </summary>
    Text text_FileSaveName;
    /// <summary>
    /// 最后更新时间
    /// </summary>
    Text text_LastUpdateTime;
    /// <summary>
    /// 游戏总时间
    /// </summary>
    Text text_TotalPlayTime;
    /// <summary>
    /// 最高轮数
    /// </summary>
    Text text_PlayLoopCount;
    /// <summary>
    /// 最后游玩时间
    /// </summary>
    Text text_LastPlayTime;


    /// <summary>
    /// 初始化游戏数据文件条目
    /// </summary>
    /// <param name="gameDataSaveFile"></param>
    /// <param name="selectCallBack"></param>
    public void InitGameDataFileItem(int index, GameDataSaveFileClass gameDataSaveFile, UnityAction selectCallBack = null) {

        // Nothing is done if the file manager instance is absent or index is -1, so the row keeps
        // its previous state.
        if (!BaseSingleManage<FileManage>.IsExistInstance || index == -1) {
            return;
        }

        activeSaveFileText = this.GetChildControl<RectTransform>("ActiveSaveFileText");
        descriptionPanel = this.GetChildControl<RectTransform>("DescriptionPanel");
        emptyPanel = this.GetChildControl<RectTransform>("EmptyPanel");

        text_FileSaveName = this.GetChildControl<Text>("Text_FileSaveName");
        text_LastUpdateTime = this.GetChildControl<Text>("Text_LastUpdateTime");
        text_TotalPlayTime = this.GetChildControl<Text>("Text_TotalPlayTime");
        text_PlayLoopCount = this.GetChildControl<Text>("Text_PlayLoopCount");

        CanvasGroup targetCanvasGroup = transform.GetChildComponent<CanvasGroup>();

        if (text_FileSaveName) {
            // Slots are numbered from one with two digits: index 0 shows "01" and index 11 shows
            // "12".
            text_FileSaveName.text = (index + 1).ToString("00");
        }

        // 检查是否存储存档文件
        IsExistsSaveDataFile = gameDataSaveFile != null && BaseSingleManage<FileManage>.Instance.ExistsSaveDataFile(gameDataSaveFile.GameDataSaveFileName);

        if (text_LastUpdateTime) {
            text_LastUpdateTime.text = IsExistsSaveDataFile ? gameDataSaveFile.LastUpdateTime : string.Empty;
        }

        if (text_TotalPlayTime) {
            // Total play time is turned into display text by ToolExpand.ConversionTimeString.
            text_TotalPlayTime.text = IsExistsSaveDataFile ? ToolExpand.ConversionTimeString(gameDataSaveFile.TotalPlayTime) : string.Empty;
        }

        if (text_PlayLoopCount) {
            text_PlayLoopCount.text = IsExistsSaveDataFile ? gameDataSaveFile.PlayLoopCount.ToString() : string.Empty;
        }


        if (descriptionPanel) {
            descriptionPanel.gameObject.SetActive(IsExistsSaveDataFile);
        }

        if (emptyPanel) {
            emptyPanel.gameObject.SetActive(!IsExistsSaveDataFile);
        }

        // The active marking depends only on the index, not on whether the slot has a file.
        bool isCurrentActiveSaveFileIndex = BaseSingleManage<FileManage>.Instance.CurrentActiveSaveFileIndex == index;

        if (activeSaveFileText) {
            activeSaveFileText.gameObject.SetActive(isCurrentActiveSaveFileIndex);
        }

        if (targetCanvasGroup) {
            targetCanvasGroup.alpha = isCurrentActiveSaveFileIndex ? 1 : 0.5f;
        }

    }


}
