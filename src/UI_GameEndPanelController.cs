/*
 * Runs the end-of-game panel. When enabled it moves itself to the front, fades in, fills in the
 * loop count and loop play time from the current save, and wires two buttons. moveButtonIndex
 * picks a button in activeButtonArray, with 0 for exit-to-menu and 1 for restart. Pointer hover,
 * 左/右 input and SetActive all go through it, and the confirm key replays the selected button's
 * click handler. Either button resumes the game and shows the loading mask; the mask's callback
 * then hides this panel and asks GameManage to restart or return to the menu.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_GameEndPanelController : UIController
{
    private RectTransform button_RestartGame;//重新开始游戏按钮
    private RectTransform button_ExitToIndex;//退出到主菜单按钮

    /// <summary>
    /// Highlight marker reparented under the selected button.
    /// </summary>
    private RectTransform activeButton;
    private RectTransform[] activeButtonArray;
    private int moveButtonIndex;//活动按钮下标

    protected override void OnEnable()
    {
        base.OnEnable();

        //将游戏窗口设置为最后一个子物体以呈现出在所有UI最上层的效果
        transform.SetAsLastSibling();

        //游戏窗口渐入效果
        var canvasGroup = transform.GetChildComponent<CanvasGroup>();
        // Starts fully transparent and tweens alpha to 1 over half a second with DOTween, so every
        // enable replays the fade.
        if (canvasGroup)//如果画布组不为空
        {
            canvasGroup.alpha = 0;//窗口初始状态为不可见
            canvasGroup.DOFade(1, 0.5f);//窗口渐入效果
        }

        //更新游玩回圈数量
        Text text_PlayLoopCount = GetChildControl<Text>("Text_PlayLoopCount");
        // Shows PlayLoopCount minus one; for example, a stored count of 3 displays 2. This is
        // skipped when there is no current save file.
        if (text_PlayLoopCount != null && BaseSingleManage<FileManage>.IsExistInstance && BaseSingleManage<FileManage>.Instance.CurrentSaveGameDataFile != null)
        {
            text_PlayLoopCount.text = (BaseSingleManage<FileManage>.Instance.CurrentSaveGameDataFile.PlayLoopCount - 1).ToString();
        }
        //更新本次游玩回圈时间
        Text text_CurrentPlayLoopPlayTime = GetChildControl<Text>("Text_CurrentPlayLoopPlayTime");
        if (text_CurrentPlayLoopPlayTime != null && BaseSingleManage<FileManage>.IsExistInstance && BaseSingleManage<FileManage>.Instance.CurrentSaveGameDataFile != null)
        {
            text_CurrentPlayLoopPlayTime.text = BaseSingleManage<FileManage>.Instance.CurrentSaveGameDataFile.CurrentPlayLoopPlayTime.ConversionTimeString();
        }

        //初始化退出到主菜单按钮
        button_ExitToIndex = GetChildControl<RectTransform>("Button_ExitToIndex");
        if (button_ExitToIndex != null)
        {
            // Clears earlier triggers first so that re-enabling the panel does not stack duplicate
            // handlers.
            button_ExitToIndex.gameObject.RemoveAllEventTrigger();

            button_ExitToIndex.gameObject.AddEventTrigger(UnityEngine.EventSystems.EventTriggerType.PointerEnter, (e) =>
            {
                SetActive(0);
            });
            button_ExitToIndex.gameObject.AddEventTrigger(UnityEngine.EventSystems.EventTriggerType.PointerClick, (e) =>
            {
                // Removes this button's triggers before acting, so this click handler cannot run
                // again until OnEnable rewires it.
                button_ExitToIndex.gameObject.RemoveAllEventTrigger();

                ExitToIndex();
            });
        }

        //初始化重新开始游戏按钮
        button_RestartGame = GetChildControl<RectTransform>("Button_RestartGame");
        if (button_RestartGame != null)
        {
            button_RestartGame.gameObject.RemoveAllEventTrigger();

            button_RestartGame.gameObject.AddEventTrigger(UnityEngine.EventSystems.EventTriggerType.PointerEnter, (e) =>
            {
                SetActive(1);
            });
            button_RestartGame.gameObject.AddEventTrigger(UnityEngine.EventSystems.EventTriggerType.PointerClick, (e) =>
            {
                button_RestartGame.gameObject.RemoveAllEventTrigger();

                RestartGame();
            });
        }

        activeButton = GetChildControl<RectTransform>("ActiveButton");
        // Order matters: the hover handlers use 0 for the exit button and 1 for restart.
        activeButtonArray = new RectTransform[] { button_ExitToIndex, button_RestartGame };
        // The default selection is the exit-to-menu button.
        moveButtonIndex = 0;
        SetActive();
    }

    protected override void Update()
    {
        #region 判断是否为活动窗口
        // Input is ignored whenever an active sibling comes after this panel in the hierarchy.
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
        #endregion

        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.确认);//获取按键抬起状态
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.确认))
        {
            ButtonClick();
        }

        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.左);//获取按键抬起状态
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.右);//获取按键抬起状态
        // 左/右 step the index and SetActive clamps it; for example, 左 on index 0 gives -1, which is
        // clamped back to 0.
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.左))
        {
            moveButtonIndex--;
            SetActive();
        }
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.右))
        {
            moveButtonIndex++;
            SetActive();
        }
    }

    private void RestartGame()//重新开始游戏,将游戏重置,恢复游戏
    {
        // Resumes before the mask starts; the mask's callback then hides the panel and restarts.
        BaseSingleManage<GameManage>.Instance.ResumeGame(false);
        BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(1, 0.25f, () =>
        {
            ShowHidePanel(false);
            BaseSingleManage<GameManage>.Instance.RestartGame(false, false);
        }, true, false, string.Empty, string.Empty, 5f);
    }
    private void ExitToIndex()//将游戏重置,回到主菜单
    {
        BaseSingleManage<GameManage>.Instance.ResumeGame(false);
        BaseSingleManage<UI_LoadingMaskPanelManage>.Instance.ShowHideMaskPanel(1, 0.25f, () =>
        {
            ShowHidePanel(false);
            BaseSingleManage<GameManage>.Instance.ExitToIndex();
        }, true, false, string.Empty, string.Empty, 5f);
    }

    /// <summary>
    /// Clamps the index, then walks forward past null or hidden buttons. For example, if the exit
    /// button is hidden, index 0 moves to 1. The highlight is hidden when the last entry examined
    /// is null.
    /// </summary>
    private void SetActive(int selectIndex = -1)
    {
        if (activeButton == null || activeButtonArray == null || activeButtonArray.Length == 0)
        {
            return;
        }
        moveButtonIndex = selectIndex >= 0 ? selectIndex : moveButtonIndex;
        moveButtonIndex = Mathf.Clamp(moveButtonIndex, 0, activeButtonArray.Length - 1);

        RectTransform activeRectTransform = null;
        while (moveButtonIndex < activeButtonArray.Length)
        {
            activeRectTransform = activeButtonArray[moveButtonIndex];
            if (activeRectTransform != null && activeRectTransform.gameObject.activeSelf)
            {
                break;
            }
            moveButtonIndex++;
        }
        if (activeRectTransform == null)
        {
            activeButton.gameObject.SetActive(false);
            return;
        }

        // Placed under the chosen button at its local origin and moved to first sibling so the
        // button's own graphics draw over it.
        activeButton.SetParent(activeRectTransform);
        activeButton.localPosition = Vector3.zero;
        activeButton.SetAsFirstSibling();
        activeButton.gameObject.SetActive(true);
        PlaySetActiveItemSound();//播放设置选中音效
    }
    /// <summary>
    /// Invokes the selected button's PointerClick handler with null event data, as a mouse click
    /// would. An index pushed past the array by SetActive's search is rejected here.
    /// </summary>
    private void ButtonClick()
    {
        if (moveButtonIndex < 0 || activeButtonArray == null || moveButtonIndex >= activeButtonArray.Length || activeButtonArray[moveButtonIndex] == null)
        {
            return;
        }
        var activeItem = activeButtonArray[moveButtonIndex].transform;
        if (activeItem != null)
        {
            activeItem.gameObject.GetEventTriggerEvent(UnityEngine.EventSystems.EventTriggerType.PointerClick)?.Invoke(null);
        }
    }
}
