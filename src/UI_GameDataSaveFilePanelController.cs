/*
 * Lets the player pick, confirm or delete a save slot from a scrolling list. The list has one
 * pooled prefab row per entry in FileManage's save file list. The first ShowGameDataSaveFilePanel
 * call only builds the rows, and later calls refill them and restore the highlight.
 * activeGameDataFileItemIndex is the shared selection: Update input, mouse clicks on rows and the
 * delete prompt all read or move it. SetActiveGameDataFileItem clamps that index, moves the
 * highlight overlay onto the row and scrolls to it. Confirming writes the index back to FileManage
 * and closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_GameDataSaveFilePanelController : UIController
{
    /// <summary>
    /// Parent of the row objects. Its anchored y offset is set from the stored save index, and if
    /// it is null, initialisation stops early.
    /// </summary>
    private RectTransform gameDataFileContent;
    /// <summary>
    /// Highlight overlay that is reparented under whichever row is selected, so only one row
    /// carries it at a time.
    /// </summary>
    private RectTransform activeGameDataFileItem;
    private ScrollRect gameDataFileScrollView;

    /// <summary>
    /// Row controllers in the order they were added. ShowGameDataSaveFilePanel, ButtonClick and
    /// DeleteGameDataFileItem use list positions as save indices.
    /// </summary>
    private List<UI_GameDataFileItemController> gameDataFileItemControllerList;
    /// <summary>
    /// Height of one row, measured from the first row spawned. It stays zero until then, so offsets
    /// computed before any row exists come out as zero.
    /// </summary>
    private float itemHeight;
    /// <summary>
    /// -1 means nothing is selected yet. Up and Down change it freely, so it can sit outside the
    /// list until SetActiveGameDataFileItem clamps it.
    /// </summary>
    private int activeGameDataFileItemIndex = -1;

    /// <summary>
    /// Handles input only when this panel is the frontmost visible sibling. The results of the 抬起键
    /// queries are discarded, and each action is driven by the matching 按下键 query.
    /// </summary>
    protected override void Update()
    {
        //判断是否为活动窗口
        for (int i = transform.parent.childCount - 1; i >= 0; i--)
        {
            var activePanel = transform.parent.GetChild(i);
            if (activePanel.gameObject.activeSelf)
            {
                if (activePanel == transform)
                {
                    break;
                }
                else//本页面不为活动窗口
                {
                    return;
                }
            }
        }

        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.确认);//获取按键抬起状态
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.确认))
        {
            ButtonClick();
        }

        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.取消);//获取按键抬起状态
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.取消))
        {
            ExitAndUpdateGameDataFile();
        }

        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.上);//获取按键抬起状态
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.下);//获取按键抬起状态

        // Index changes are clamped afterwards. For example, 上 on row 0 gives -1, which
        // SetActiveGameDataFileItem pulls back to 0.
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.上))
        {
            activeGameDataFileItemIndex--;
            SetActiveGameDataFileItem();
        }
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.下))
        {
            activeGameDataFileItemIndex++;
            SetActiveGameDataFileItem();
        }

        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.互动);//获取按键抬起状态
        // 互动 asks to delete the highlighted save.
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.互动))
        {
            DeleteGameDataFileItem();
        }
    }
    /// <summary>
    /// Builds one row per save entry and runs only from ShowGameDataSaveFilePanel. If the content,
    /// FileManage or its list is missing, gameDataFileItemControllerList stays null, so the next
    /// show tries again.
    /// </summary>
    private void InitGameDataSaveFilePanel()
    {
        gameDataFileContent = GetChildControl<RectTransform>("GameDataFileContent");
        activeGameDataFileItem = GetChildControl<RectTransform>("ActiveGameDataFileItem");
        gameDataFileScrollView = GetChildControl<ScrollRect>("GameDataFileScrollView");
        if (gameDataFileContent == null)
        {
            return;
        }

        if (!BaseSingleManage<FileManage>.IsExistInstance || BaseSingleManage<FileManage>.Instance.GameDataSaveFileList == null)
        {
            return;
        }

        var gameDataSaveFileList = BaseSingleManage<FileManage>.Instance.GameDataSaveFileList;
        // Starts from the slot FileManage marks as current, so that row gets highlighted as it is
        // added.
        activeGameDataFileItemIndex = BaseSingleManage<FileManage>.Instance.CurrentActiveSaveFileIndex;

        gameDataFileItemControllerList = new List<UI_GameDataFileItemController>();
        string gameDataFileItemResourcePath = "Prefabs/UI/UI_GameDataFileItem";
        for (int i = 0; i < gameDataSaveFileList.Length; i++)
        {
            var gameDataSaveFile = gameDataSaveFileList[i];
            // Copy of i for the lambdas. A for-loop variable is shared by all iterations, so
            // capturing i directly would leave every row's handlers seeing its final value.
            int index = i;
            // Rows are spawned through the pool, and all row setup happens inside this callback
            // rather than after the call.
            BaseSingleManage<PoolManage>.Instance.Get<GameObject>(gameDataFileItemResourcePath, Vector3.negativeInfinity, (go) =>
            {
                if (go == null)//游戏物体为空
                {
                    return;
                }

                go.transform.SetParent(gameDataFileContent, false);
                // Measures the row height once, from the first row that arrives.
                if (itemHeight <= 0)
                {
                    itemHeight = go.transform.GetComponent<RectTransform>().rect.height;
                }
                // Offsets the content so the current slot sits one row below the top. For example,
                // index 3 with 100-unit rows gives y = 200, and index 0 gives -100.
                gameDataFileContent.anchoredPosition = new Vector2(gameDataFileContent.anchoredPosition.x, (BaseSingleManage<FileManage>.Instance.CurrentActiveSaveFileIndex - 1) * itemHeight);

                var gameDataFileItemController = go.GetComponent<UI_GameDataFileItemController>();
                if (gameDataFileItemController != null)
                {
                    gameDataFileItemController.InitGameDataFileItem(index, gameDataSaveFile, null);

                    // The first click on a row highlights it, and a second click on the already
                    // highlighted row confirms it. ButtonClick reuses this same handler for the
                    // confirm key.
                    gameDataFileItemController.gameObject.AddEventTrigger(UnityEngine.EventSystems.EventTriggerType.PointerClick, (e) =>
                    {
                        if (activeGameDataFileItemIndex == index)
                        {
                            ConfirmSelectGameDataFile(index);
                        }
                        else
                        {
                            SetActiveGameDataFileItem(index);
                        }
                    });
                    gameDataFileItemControllerList.Add(gameDataFileItemController);

                    // Only the row matching the stored slot triggers the highlight, so its overlay
                    // and scroll are applied as soon as that row exists.
                    if (activeGameDataFileItemIndex == index)
                    {
                        SetActiveGameDataFileItem(activeGameDataFileItemIndex);
                    }
                }

                // A row without a controller is still shown but never enters the list, so it
                // cannot be selected.
                go.SetActive(true);
            }, true);
        }
    }
    /// <summary>
    /// The first call only builds the rows and returns, ignoring selectIndex. Later calls refresh
    /// each row's data, then select selectIndex, or FileManage's current slot when selectIndex is
    /// negative.
    /// </summary>
    public void ShowGameDataSaveFilePanel(int selectIndex = -1)
    {
        if (gameDataFileContent == null || gameDataFileItemControllerList == null)
        {
            InitGameDataSaveFilePanel();
            return;
        }

        if (!BaseSingleManage<FileManage>.IsExistInstance)
        {
            return;
        }
        // Same content offset as during initialisation, recomputed because the current slot may
        // have changed since.
        gameDataFileContent.anchoredPosition = new Vector2(gameDataFileContent.anchoredPosition.x, (BaseSingleManage<FileManage>.Instance.CurrentActiveSaveFileIndex - 1) * itemHeight);

        var gameDataSaveFileList = BaseSingleManage<FileManage>.Instance.GameDataSaveFileList;
        // Rows are refilled in place rather than respawned, with list position i getting save
        // entry i.
        for (int i = 0; i < gameDataSaveFileList.Length; i++)
        {
            if (gameDataFileItemControllerList[i] != null)
            {
                gameDataFileItemControllerList[i].InitGameDataFileItem(i, gameDataSaveFileList[i], null);
            }
        }

        activeGameDataFileItemIndex = selectIndex >= 0 ? selectIndex : BaseSingleManage<FileManage>.Instance.CurrentActiveSaveFileIndex;
        SetActiveGameDataFileItem(activeGameDataFileItemIndex);
    }
    /// <summary>
    /// Moves the highlight to selectIndex, or re-applies the current index when selectIndex is
    /// negative, after clamping into the list range. With 5 rows, a current index of 7 becomes 4
    /// and -1 becomes 0.
    /// </summary>
    private void SetActiveGameDataFileItem(int selectIndex = -1)
    {
        // Before any row exists there is nothing to select, so the index is left unchanged.
        if (activeGameDataFileItem == null || gameDataFileItemControllerList == null || gameDataFileItemControllerList.Count <= 0)
        {
            return;
        }
        activeGameDataFileItemIndex = selectIndex >= 0 ? selectIndex : activeGameDataFileItemIndex;
        activeGameDataFileItemIndex = Mathf.Clamp(activeGameDataFileItemIndex, 0, gameDataFileItemControllerList.Count - 1);
        if (gameDataFileItemControllerList[activeGameDataFileItemIndex] == null)
        {
            return;
        }
        RectTransform activeItemRectTransform = gameDataFileItemControllerList[activeGameDataFileItemIndex].GetComponent<RectTransform>();
        if (activeItemRectTransform != null)
        {
            // The overlay becomes a child of the row, centred and sized to it, then moved to first
            // sibling so it draws beneath the row's own contents.
            activeGameDataFileItem.SetParent(activeItemRectTransform);
            activeGameDataFileItem.anchoredPosition = Vector2.zero;
            activeGameDataFileItem.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, activeItemRectTransform.rect.width);
            activeGameDataFileItem.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, activeItemRectTransform.rect.height);
            activeGameDataFileItem.SetAsFirstSibling();
            activeGameDataFileItem.gameObject.SetActive(true);
        }

        if (gameDataFileScrollView != null)
        {
            var viewportRectTransform = gameDataFileScrollView.viewport;
            var contentRectTransform = gameDataFileScrollView.content;
            if (gameDataFileScrollView.vertical)
            {
                // Uses the measured itemHeight, keeping one row above the selection, e.g. index 3
                // gives 1 - 2 * itemHeight / (content height - viewport height). If content is no
                // taller than the viewport there is nothing to scroll, so it stays at the top.
                float scrollableHeight = contentRectTransform.rect.height - viewportRectTransform.rect.height;
                float normalizedPosition = scrollableHeight > 0f ? Mathf.Clamp01(1f - (Mathf.Max(activeGameDataFileItemIndex - 1, 0) * itemHeight) / scrollableHeight) : 1f;
                gameDataFileScrollView.verticalNormalizedPosition = normalizedPosition;
            }
        }

        // Plays on every call that gets this far, including the one made while rows are being
        // built.
        PlaySetActiveItemSound();//播放设置选中音效
    }
    /// <summary>
    /// Negative indices are ignored. Otherwise the choice is stored in FileManage, when it exists,
    /// before the panel closes.
    /// </summary>
    private void ConfirmSelectGameDataFile(int index)
    {
        if (index < 0)
        {
            return;
        }

        if (BaseSingleManage<FileManage>.IsExistInstance)
        {
            BaseSingleManage<FileManage>.Instance.SetCurrentActiveSaveFileIndex(index);
        }

        ExitAndUpdateGameDataFile();
    }
    /// <summary>
    /// Shared by the cancel key and confirmation: the index panel is refreshed before this panel is
    /// hidden.
    /// </summary>
    private void ExitAndUpdateGameDataFile()
    {
        BaseSingleManage<GameManage>.Instance.UpdateIndexPanelUI();

        ShowHidePanel(false);
    }
    /// <summary>
    /// Routes the confirm key through the highlighted row's PointerClick handler with null event
    /// data. Keyboard and mouse therefore take the same select-or-confirm path, and out-of-range
    /// indices do nothing.
    /// </summary>
    private void ButtonClick()
    {
        if (activeGameDataFileItemIndex < 0 || gameDataFileItemControllerList == null || activeGameDataFileItemIndex >= gameDataFileItemControllerList.Count)
        {
            return;
        }
        var activeItem = gameDataFileItemControllerList[activeGameDataFileItemIndex];
        if (activeItem != null)
        {
            activeItem.gameObject.GetEventTriggerEvent(UnityEngine.EventSystems.EventTriggerType.PointerClick)?.Invoke(null);
        }
    }
    /// <summary>
    /// Deletion needs a highlighted row whose IsExistsSaveDataFile is true, so empty slots give no
    /// prompt.
    /// </summary>
    private void DeleteGameDataFileItem()
    {
        if (activeGameDataFileItemIndex < 0 || gameDataFileItemControllerList == null || activeGameDataFileItemIndex >= gameDataFileItemControllerList.Count)
        {
            return;
        }
        var activeItem = gameDataFileItemControllerList[activeGameDataFileItemIndex];
        if (activeItem == null || !activeItem.IsExistsSaveDataFile)
        {
            return;
        }

        PlayButtonClickSound();//播放按钮点击音效

        // One callback redisplays the panel with the same row selected, and the other deletes the
        // save file. Both read activeGameDataFileItemIndex when they run, not when the prompt
        // opened.
        BaseSingleManage<GameManage>.Instance.ShowPopUpBox("确定想要删除这个存档吗?", true, () =>
        {
            ShowGameDataSaveFilePanel(activeGameDataFileItemIndex);
        }, () =>
        {
            BaseSingleManage<FileManage>.Instance.DeleteGameDataFile(activeGameDataFileItemIndex);
        }, null);
    }
}
