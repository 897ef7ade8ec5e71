/*
 * Main menu panel with five entries: continue, new game, save list, settings and exit. Awake binds
 * pointer-enter on each entry to move a highlight image and pointer-click to that entry's action.
 * Update reads confirm, up and down through SettingManage only while this panel is the last active
 * child of its parent. ButtonClick fires the selected entry's stored click handler, so keys and
 * mouse run the same actions. SetActiveItem clamps the index and steps past inactive entries,
 * because UpdateIndexPanel shows only one of Continue and New Game.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_IndexPanelController : UIController
{
    private RectTransform button_ContinueGame;
    private RectTransform button_NewGame;
    private RectTransform button_ExitGame;
    private RectTransform button_SaveFileList;
    private RectTransform button_Setting;
    private Text text_FileSaveName;
    private RectTransform image_Active;
    /// <summary>
    /// Menu order used by moveIndex; the indices passed to SetActiveItem in the hover handlers
    /// match positions in this array.
    /// </summary>
    private RectTransform[] activeItemArray = null;
    private int moveIndex = 0;

    protected override void Awake()
    {
        base.Awake();
        this.image_Active = this.GetChildControl<RectTransform>("Image_Active");
        this.text_FileSaveName = this.GetChildControl<Text>("Text_FileSaveName");
        this.button_ContinueGame = this.GetChildControl<RectTransform>("Button_ContinueGame");
        this.button_NewGame = this.GetChildControl<RectTransform>("Button_NewGame");
        this.button_SaveFileList = this.GetChildControl<RectTransform>("Button_SaveFileList");
        this.button_Setting = this.GetChildControl<RectTransform>("Button_Setting");
        this.button_ExitGame = this.GetChildControl<RectTransform>("Button_ExitGame");
        // Hovering moves the highlight to this entry's position in activeItemArray.
        ToolExpand.AddEventTrigger(this.button_ContinueGame.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerEnter, (e) => { SetActiveItem(0); });
        ToolExpand.AddEventTrigger(this.button_ContinueGame.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, (e) =>
        {
            BaseSingleManage<GameManage>.Instance.LoadGame();
            //UI画面隐藏
            this.ShowHidePanel(false);
        });
        ToolExpand.AddEventTrigger(this.button_NewGame.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerEnter, (e) => { SetActiveItem(1); });
        ToolExpand.AddEventTrigger(this.button_NewGame.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, (e) =>
        {
            BaseSingleManage<GameManage>.Instance.NewGame();
            //UI画面隐藏
            this.ShowHidePanel(false);
        });
        ToolExpand.AddEventTrigger(this.button_SaveFileList.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerEnter, (e) => { SetActiveItem(2); });
        ToolExpand.AddEventTrigger(this.button_SaveFileList.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, (e) =>
        {
            // The cursor is shown only for keyboard-and-mouse input before the save list opens.
            if (BaseSingleManage<SettingManage>.Instance.GameControlInputType == GameControlInputTypeEnum.键盘鼠标)
            {
                BaseSingleManage<GameManage>.Instance.ShowHideCursor(true);
            }
            //UI画面激活
            BaseSingleManage<UIManage>.Instance.ShowHidePanelAsync<UI_GameDataSaveFilePanelController>(BaseSingleManage<UIManage>.Instance.Canvas, "Prefabs/UI/UI_GameDataSaveFilePanel", true, CanvasUILayerEnum.顶层, null, (uic) =>
            {
                if (!uic)
                {
                    return;
                }
                // The opened save panel is moved to the last sibling so it draws above its
                // siblings.
                uic.ShowGameDataSaveFilePanel(-1);
                uic.transform.SetAsLastSibling();
            }, false);
        });
        ToolExpand.AddEventTrigger(this.button_Setting.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerEnter, (e) => { SetActiveItem(3); });
        ToolExpand.AddEventTrigger(this.button_Setting.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, (e) =>
        {
            BaseSingleManage<GameManage>.Instance.ShowSettingPanel();
        });
        ToolExpand.AddEventTrigger(this.button_ExitGame.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerEnter, (e) => { SetActiveItem(4); });
        ToolExpand.AddEventTrigger(this.button_ExitGame.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick, (e) =>
        {
            BaseSingleManage<GameManage>.Instance.ExitGame();
        });
        this.activeItemArray = new RectTransform[] { this.button_ContinueGame, this.button_NewGame, this.button_SaveFileList, this.button_Setting, this.button_ExitGame };
        this.moveIndex = 0;
        // The moveIndex set above is overwritten: index 1 (New Game) is selected, and if New Game
        // is hidden the search steps forward to the save list.
        this.SetActiveItem(1, 1);
    }

    protected override void Update()
    {
        // Scans the siblings from the last one; input is handled only if the last active child is
        // this panel itself.
        for (int i = this.transform.parent.childCount - 1; i >= 0; i--)
        {
            Transform tfChild = this.transform.parent.GetChild(i);
            if (tfChild.gameObject.activeSelf)
            {
                if (tfChild != this.transform)
                {
                    return;
                }
                else
                {
                    break;
                }
            }
        }

        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.确认);
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.确认))
        {
            this.ButtonClick();
        }
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.上);
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.下);
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.上))
        {
            // Up and down change moveIndex first and pass the direction as sign, so SetActiveItem
            // skips hidden entries in the direction of travel.
            this.moveIndex--;
            this.SetActiveItem(-1, -1);
        }
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.下))
        {
            this.moveIndex++;
            this.SetActiveItem(-1, 1);
        }
    }

    /// <summary>
    /// 更新首页面板
    /// </summary>
    public void UpdateIndexPanel()
    {
        //修改存档文件编号
        if (this.text_FileSaveName && BaseSingleManage<FileManage>.IsExistInstance)
        {
            // Shows the active save slot as a one-based, two-digit number; for example, index 0 is
            // shown as 01.
            this.text_FileSaveName.text = (BaseSingleManage<FileManage>.Instance.CurrentActiveSaveFileIndex + 1).ToString("00");
        }
        bool IsExistSaveFileData = BaseSingleManage<FileManage>.IsExistInstance && BaseSingleManage<FileManage>.Instance.IsExistsCurrentSaveDataFile;
        if (this.button_ContinueGame)
        {
            // Only one of Continue and New Game is active, depending on whether the current save
            // file exists; SetActiveItem skips the other.
            this.button_ContinueGame.gameObject.SetActive(IsExistSaveFileData);
        }
        if (this.button_NewGame)
        {
            this.button_NewGame.gameObject.SetActive(!IsExistSaveFileData);
        }

        // Resets the highlight to the first active entry: Continue when a save exists, otherwise a
        // forward step to New Game.
        this.moveIndex = 0;
        this.SetActiveItem(-1, 1);
    }

    /// <summary>
    /// 设置激活物体
    /// </summary>
    /// <param name="selectIndex"></param>
    private void SetActiveItem(int selectIndex = -1, int sign = 1)
    {
        if (!this.image_Active || this.activeItemArray == null || this.activeItemArray.Length == 0)
        {
            return;
        }

        if (selectIndex >= 0)
        {
            this.moveIndex = selectIndex;
        }

        // Clamping keeps presses of up at the top or down at the bottom inside the list.
        this.moveIndex = Mathf.Clamp(this.moveIndex, 0, this.activeItemArray.Length - 1);
        RectTransform transform = this.activeItemArray[this.moveIndex];
        // Up to 50 steps search for an active entry, and the direction flips at either end.
        // Example: pressing up from New Game gives index 0; if Continue is hidden, the sign flips
        // there and the search steps back to New Game.
        for (int i = 50; (!transform || !transform.gameObject.activeSelf) && i > 0; i--)
        {
            if (this.moveIndex == 0 || this.moveIndex == this.activeItemArray.Length - 1)
            {
                sign = -sign;
            }
            this.moveIndex = Mathf.Clamp(this.moveIndex + (int)Mathf.Sign(sign), 0, this.activeItemArray.Length - 1);
            transform = this.activeItemArray[moveIndex];
        }

        // A missing entry hides the highlight instead of parenting it.
        if (!transform)
        {
            this.image_Active.gameObject.SetActive(false);
            return;
        }

        // The highlight is parented into the chosen entry, centred, and placed first so it draws
        // behind that entry's other children.
        this.image_Active.SetParent(transform);
        this.image_Active.localPosition = Vector3.zero;
        this.image_Active.SetAsFirstSibling();
        this.image_Active.gameObject.SetActive(true);

        this.PlaySetActiveItemSound();
    }

    /// <summary>
    /// 按钮点击
    /// </summary>
    private void ButtonClick()
    {
        // Checks the index before it is used to read the array.
        if (this.moveIndex < 0 || this.activeItemArray == null || this.moveIndex >= this.activeItemArray.Length)
        {
            return;
        }

        RectTransform transform = this.activeItemArray[this.moveIndex];
        // Confirm invokes the PointerClick handler registered in Awake with null event data; the
        // handlers ignore that data, so keys and mouse run the same action.
        if (transform)
        {
            (ToolExpand.GetEventTriggerEvent(transform.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerClick) as UnityEngine.Events.UnityEvent<UnityEngine.EventSystems.BaseEventData>)?.Invoke(null);
        }
    }
}
