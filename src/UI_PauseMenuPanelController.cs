/*
 * Drives the in-game pause menu. It builds a three-row grid of UI targets: row 0 holds the menu
 * buttons, row 1 the equipment slots and row 2 the additional-attribute items. Mouse hover and the
 * input keys polled in Update both move one cursor, kept in moveIndexX and moveIndexY, through
 * that grid. On enable, UpdatePlayerWearItemUI reads the player's wear items, draws the slot icons
 * and fills playerDataItemUIDictionary, which MoveActivePanel then reads to show details for the
 * selected slot. Awake must build the grid before any refresh, because both refresh and navigation
 * return early without it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_PauseMenuPanelController : UIController
{
    ToolExpand.IPlayerWearItemController weaponA_Data = null;//玩家装备(武器A)
    ToolExpand.IPlayerWearItemController weaponB_Data = null;//玩家装备(武器B)
    ToolExpand.IPlayerWearItemController itemA_Data = null;//玩家装备(玩家道具A)
    ToolExpand.IPlayerWearItemController itemB_Data = null;//玩家装备(玩家道具B)
    ToolExpand.IPlayerWearItemController weaponBagA_Data = null;//玩家装备(武器背包A)
    ToolExpand.IPlayerWearItemController weaponBagB_Data = null;//玩家装备(武器背包B)
    Image weaponA_Icon_Image = null;//玩家装备图标(武器A)
    Image weaponB_Icon_Image = null;//玩家装备图标(武器B)
    Image itemA_Icon_Image = null;//玩家装备图标(玩家道具A)
    Image itemB_Icon_Image = null;//玩家装备图标(玩家道具B)
    Image weaponBagA_Icon_Image = null;//玩家装备图标(武器背包A)
    Image weaponBagB_Icon_Image = null;//玩家装备图标(武器背包B)

    Image playerWearItem_Icon_Image = null;//玩家装备(详细信息)图标
    /// <summary>
    /// These detail texts are written only by SetPlayerDataUI when it runs with isActive set, which
    /// MoveActivePanel does for the currently selected slot.
    /// </summary>
    Text playerWearItem_Name_Text = null;//玩家装备(详细信息)名称
    Text playerWearItem_Description_Text = null;//玩家装备(详细信息)描述
    Text playerWearItem_HurtValue_Text = null;//玩家装备(详细信息)伤害值
    Text playerWearItem_HurtToughnessValue_Text = null;//玩家装备(详细信息)伤害削韧值
    Text playerWearItem_CritProbability_Text = null;//玩家装备(详细信息)暴击率

    RectTransform getKeyPanel_GetWeaponBagA = null;//获取按键面板(获取武器A背包)
    RectTransform getKeyPanel_GetWeaponBagB = null;//获取按键面板(获取武器B背包)
    /// <summary>
    /// Parent for the large detail icon; SetPlayerDataUI draws into it instead of a slot's own icon
    /// parent when isActive is true.
    /// </summary>
    RectTransform playerWearItemIconPanel = null;//玩家装备图标面板
    RectTransform activePanel_PlayerDataItem = null;//激活面板(玩家道具)
    RectTransform activePanel_Button = null;//激活面板(按钮)
    RectTransform playerWearItem_HurtDescriptionPanel = null;//玩家装备(伤害描述)面板
    /// <summary>
    /// Hint panels for the swap keys; UpdatePlayerWearItemUI hides both, then shows each one only
    /// if a slot in its pair (columns 0/1 for weapons, 2/3 for items) holds something.
    /// </summary>
    RectTransform getKeyPanel_Exchange_Weapon=null;//获取按键面板(交换武器)
    RectTransform getKeyPanel_Exchange_Item = null;//获取按键面板(交换道具)

    bool isAllowGetWeaponBagA = false;//是否允许获取A武器背包
    bool isAllowGetWeaponBagB = false;//是否允许获取B武器背包
    /// <summary>
    /// Set when the settings button is clicked; while true, Update ignores input unless this panel
    /// is the last active sibling under its parent.
    /// </summary>
    bool isShowOtherPanel = false;//是否显示其他面板
    /// <summary>
    /// Column within the current row, clamped by MoveActivePanel to the number of active entries in
    /// that row minus one.
    /// </summary>
    int moveIndexX = 0;//移动索引X(决定数组列坐标)
    /// <summary>
    /// Starts at 1 so the cursor opens on the equipment row rather than the menu buttons.
    /// </summary>
    int moveIndexY = 1;//移动索引Y(决定数组行坐标)
    List<RectTransform> playerWearItemUIList = null;//玩家装备UI列表
    /// <summary>
    /// The equipment row is addressed as Length / 2 and the attribute row as Length / 2 + 1, which
    /// for these three rows give 1 and 2.
    /// </summary>
    RectTransform[][] playerDataItemArray = null;//玩家数据物品:0=菜单面板;1=装备(玩家装备UI+附加物品UI),2=道具;
    /// <summary>
    /// Rebuilt on every refresh; only equipment slots that hold an item and attribute slots that
    /// received a checked item get an entry, so a lookup miss means "show empty details".
    /// </summary>
    Dictionary<RectTransform, PlayerDataUIClass> playerDataItemUIDictionary = null;//玩家数据物品UI字典

    protected override void Awake()
    {
        // Base setup runs first, then the grid and event handlers are built once for the lifetime
        // of the object.
        base.Awake();
        InitialPauseMenuPanel();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Moving to the last sibling puts this panel on top, which is also what the topmost check
        // in Update compares against.
        transform.SetAsLastSibling();
        // If the panel was last closed with the cursor on the button row, it reopens on the
        // equipment row.
        if (moveIndexY <= 0)
        {
            moveIndexY = 1;
        }
        // Refreshes slots from current player data every time the menu opens, since equipment may
        // have changed while it was hidden.
        UpdatePlayerWearItemUI();
    }

    protected override void Update()
    {
        if (isShowOtherPanel == true)
        {
            // Scans siblings from the last one down; the first active sibling found is the topmost
            // panel. If it is another panel, such as settings, this frame's input is skipped; if
            // it is this panel, polling continues.
            for (int i = transform.parent.childCount - 1; i >= 0; i--)
            {
                Transform childTransform = transform.parent.GetChild(i);
                if (childTransform.gameObject.activeSelf == true)
                {
                    if(childTransform!=transform)
                    {
                        return;
                    }
                    break;
                }
            }
        }

        // Every control is queried for release and then for press; the release result is discarded
        // and only the press result triggers an action.
        BaseSingleManage< SettingManage >.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.确认);
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键,GameControlEnum.确认) == true)
        {
            ButtonClick();
        }
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.取消);
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.暂停);
        // Cancel and pause both close the menu and also clear the other-panel flag so the next
        // opening starts without the sibling check.
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.取消) == true ||
            BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.暂停) == true)
        {
            isShowOtherPanel = false;
            ResumeGame();
        }
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.取出左武器背包);
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.取出左武器背包) == true)
        {
            // Left bag maps to wear-item index 5 and right bag to index 6 inside GetWeaponBag.
            GetWeaponBag(true);
        }
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.取出右武器背包);
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.取出右武器背包) == true)
        {
            GetWeaponBag(false);
        }
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.交换左右武器);
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.交换左右武器) == true)
        {
            // Argument 1 swaps wear-item indices 1 and 2 (the two weapons); argument 3 below swaps
            // 3 and 4 (the two items).
            ExchangePlayerWearItem(1);
        }
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.交换左右道具);
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.交换左右道具) == true)
        {
            ExchangePlayerWearItem(3);
        }
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.左);
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.右);
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.上);
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.下);
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.左) == true)
        {
            // Left/right step the column by one, up moves toward row 0 (menu buttons), down toward
            // row 2 (attribute items).
            MoveActivePanel(-1, 0);
        }
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.右) == true)
        {
            MoveActivePanel(1, 0);
        }
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.上) == true)
        {
            MoveActivePanel(0, -1);
        }
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.下) == true)
        {
            MoveActivePanel(0, 1);
        }
    }

    /// <summary>
    /// 恢复游戏
    /// </summary>
    void ResumeGame()
    {
        // The panel is hidden before the game manager resumes play.
        ShowHidePanel(false);
        BaseSingleManage<GameManage>.Instance.ResumeGame(true);
    }
    /// <summary>
    /// 重新开始游戏
    /// </summary>
    void RestartGame()
    {
        // Here the restart request is made before the panel is hidden, the reverse of ResumeGame.
        BaseSingleManage<GameManage>.Instance.RestartGame(false, true);
        ShowHidePanel(false);
    }
    /// <summary>
    /// 退出返回主菜单
    /// </summary>
    void ExitToIndex()
    {
        BaseSingleManage<GameManage>.Instance.ExitToIndex();
        ShowHidePanel(false);
    }
    /// <summary>
    /// 初始化暂停菜单面板
    /// </summary>
    void InitialPauseMenuPanel()
    {
        //逻辑功能初始化
        RectTransform resumeGameButtonRectTransform = GetChildControl<RectTransform>("ResumeGame_Button");
        if (resumeGameButtonRectTransform)
        {
            // Triggers are cleared before adding so each button carries only the enter and click
            // handlers registered here.
            ToolExpand.RemoveAllEventTrigger(resumeGameButtonRectTransform.gameObject);
            ToolExpand.AddEventTrigger(resumeGameButtonRectTransform.gameObject, EventTriggerType.PointerEnter, delegate (BaseEventData e)
            {
                // Passing a button index forces the cursor to row 0 and that column, so hovering a
                // button highlights it directly.
                MoveActivePanel(0, 0, 0);
            });
            // These click handlers are also what ButtonClick invokes when the confirm key is
            // pressed on row 0.
            ToolExpand.AddEventTrigger(resumeGameButtonRectTransform.gameObject, EventTriggerType.PointerClick, delegate (BaseEventData e)
            {
                ResumeGame();
            });
        }
        RectTransform restartGameButtonRectTransform = GetChildControl<RectTransform>("RestartGame_Button");
        if (restartGameButtonRectTransform)
        {
            ToolExpand.RemoveAllEventTrigger(restartGameButtonRectTransform.gameObject);
            ToolExpand.AddEventTrigger(restartGameButtonRectTransform.gameObject, EventTriggerType.PointerEnter, delegate (BaseEventData e)
            {
                MoveActivePanel(0, 0, 1);
            });
            ToolExpand.AddEventTrigger(restartGameButtonRectTransform.gameObject, EventTriggerType.PointerClick, delegate (BaseEventData e)
            {
                RestartGame();
            });
        }
        RectTransform settingButtonRectTransform = GetChildControl<RectTransform>("Setting_Button");
        if (settingButtonRectTransform)
        {
            ToolExpand.RemoveAllEventTrigger(settingButtonRectTransform.gameObject);
            ToolExpand.AddEventTrigger(settingButtonRectTransform.gameObject, EventTriggerType.PointerEnter, delegate (BaseEventData e)
            {
                MoveActivePanel(0, 0, 2);
            });
            ToolExpand.AddEventTrigger(settingButtonRectTransform.gameObject, EventTriggerType.PointerClick, delegate (BaseEventData e)
            {
                // Raising the flag makes Update stand down while the settings panel is the topmost
                // active sibling.
                isShowOtherPanel = true;
                BaseSingleManage<GameManage>.Instance.ShowSettingPanel();
            });
        }
        RectTransform exitToIndexButtonRectTransform = GetChildControl<RectTransform>("ExitToIndex_Button");
        if (exitToIndexButtonRectTransform)
        {
            ToolExpand.RemoveAllEventTrigger(exitToIndexButtonRectTransform.gameObject);
            ToolExpand.AddEventTrigger(exitToIndexButtonRectTransform.gameObject, EventTriggerType.PointerEnter, delegate (BaseEventData e)
            {
                MoveActivePanel(0, 0, 3);
            });
            ToolExpand.AddEventTrigger(exitToIndexButtonRectTransform.gameObject, EventTriggerType.PointerClick, delegate (BaseEventData e)
            {
                ExitToIndex();
            });
        }
        // References for the detail area and highlight panels, looked up once by child name.
        playerWearItemIconPanel = GetChildControl<RectTransform>("ItemIcon_PlayerWearItemIconPanel");
        playerWearItem_Name_Text = GetChildControl<Text>("PlayerWearItem_Name_Text");
        playerWearItem_Description_Text = GetChildControl<Text>("PlayerWearItem_Description_Text");
        playerWearItem_HurtDescriptionPanel = GetChildControl<RectTransform>("PlayerWearItem_HurtDescriptionPanel");
        playerWearItem_HurtValue_Text = GetChildControl<Text>("PlayerWearItem_HurtValue_Text");
        playerWearItem_HurtToughnessValue_Text = GetChildControl<Text>("PlayerWearItem_HurtToughnessValue_Text");
        playerWearItem_CritProbability_Text = GetChildControl<Text>("PlayerWearItem_CritProbability_Text");
        activePanel_PlayerDataItem = GetChildControl<RectTransform>("ActivePanel_PlayerDataItem");
        activePanel_Button = GetChildControl<RectTransform>("ActivePanel_Button");
        getKeyPanel_Exchange_Weapon = GetChildControl<RectTransform>("GetKeyPanel_Exchange_Weapon");
        getKeyPanel_Exchange_Item = GetChildControl<RectTransform>("GetKeyPanel_Exchange_Item");

        //玩家装备数据初始化
        RectTransform playerWearItem_WeaponA = GetChildControl<RectTransform>("PlayerWearItem_WeaponA");
        if (playerWearItem_WeaponA)
        {
            ToolExpand.RemoveAllEventTrigger(playerWearItem_WeaponA.gameObject);
            ToolExpand.AddEventTrigger(playerWearItem_WeaponA.gameObject, EventTriggerType.PointerEnter, delegate (BaseEventData e)
            {
                // Hover sets the row and column directly, then a zero-step move applies the
                // clamping and redraws the highlight and details.
                moveIndexY = 1;
                moveIndexX = 0;
                MoveActivePanel(0, 0);
            });
        }
        RectTransform playerWearItem_WeaponB = GetChildControl<RectTransform>("PlayerWearItem_WeaponB");
        if (playerWearItem_WeaponB)
        {
            ToolExpand.RemoveAllEventTrigger(playerWearItem_WeaponB.gameObject);
            ToolExpand.AddEventTrigger(playerWearItem_WeaponB.gameObject, EventTriggerType.PointerEnter, delegate (BaseEventData e)
            {
                moveIndexY = 1;
                moveIndexX = 1;
                MoveActivePanel(0, 0);
            });
        }
        RectTransform playerWearItem_ItemA = GetChildControl<RectTransform>("PlayerWearItem_ItemA");
        if (playerWearItem_ItemA)
        {
            ToolExpand.RemoveAllEventTrigger(playerWearItem_ItemA.gameObject);
            ToolExpand.AddEventTrigger(playerWearItem_ItemA.gameObject, EventTriggerType.PointerEnter, delegate (BaseEventData e)
            {
                moveIndexY = 1;
                moveIndexX = 2;
                MoveActivePanel(0, 0);
            });
        }
        RectTransform playerWearItem_ItemB = GetChildControl<RectTransform>("PlayerWearItem_ItemB");
        if (playerWearItem_ItemB)
        {
            ToolExpand.RemoveAllEventTrigger(playerWearItem_ItemB.gameObject);
            ToolExpand.AddEventTrigger(playerWearItem_ItemB.gameObject, EventTriggerType.PointerEnter, delegate (BaseEventData e)
            {
                moveIndexY = 1;
                moveIndexX = 3;
                MoveActivePanel(0, 0);
            });
        }
        RectTransform playerWearItem_WeaponBagA = GetChildControl<RectTransform>("PlayerWearItem_WeaponBagA");
        if (playerWearItem_WeaponBagA)
        {
            ToolExpand.RemoveAllEventTrigger(playerWearItem_WeaponBagA.gameObject);
            ToolExpand.AddEventTrigger(playerWearItem_WeaponBagA.gameObject, EventTriggerType.PointerEnter, delegate (BaseEventData e)
            {
                moveIndexY = 1;
                moveIndexX = 4;
                MoveActivePanel(0, 0);
            });
        }
        RectTransform playerWearItem_WeaponBagB = GetChildControl<RectTransform>("PlayerWearItem_WeaponBagB");
        if (playerWearItem_WeaponBagB)
        {
            ToolExpand.RemoveAllEventTrigger(playerWearItem_WeaponBagB.gameObject);
            ToolExpand.AddEventTrigger(playerWearItem_WeaponBagB.gameObject, EventTriggerType.PointerEnter, delegate (BaseEventData e)
            {
                moveIndexY = 1;
                moveIndexX = 5;
                MoveActivePanel(0, 0);
            });
        }
        RectTransform playerAdditionalAttributeItem_GainAttackDamageIncreaseA = GetChildControl<RectTransform>("PlayerAdditionalAttributeItemA");
        if (playerAdditionalAttributeItem_GainAttackDamageIncreaseA)
        {
            ToolExpand.RemoveAllEventTrigger(playerAdditionalAttributeItem_GainAttackDamageIncreaseA.gameObject);
            ToolExpand.AddEventTrigger(playerAdditionalAttributeItem_GainAttackDamageIncreaseA.gameObject, EventTriggerType.PointerEnter, delegate (BaseEventData e)
            {
                // Attribute items live in row 2; the column matches the item's position in that
                // row.
                moveIndexY = 2;
                moveIndexX = 0;
                MoveActivePanel(0, 0);
            });
        }
        RectTransform playerAdditionalAttributeItem_GainAttackDamageIncreaseB = GetChildControl<RectTransform>("PlayerAdditionalAttributeItemB");
        if (playerAdditionalAttributeItem_GainAttackDamageIncreaseB)
        {
            ToolExpand.RemoveAllEventTrigger(playerAdditionalAttributeItem_GainAttackDamageIncreaseB.gameObject);
            ToolExpand.AddEventTrigger(playerAdditionalAttributeItem_GainAttackDamageIncreaseB.gameObject, EventTriggerType.PointerEnter, delegate (BaseEventData e)
            {
                moveIndexY = 2;
                moveIndexX = 1;
                MoveActivePanel(0, 0);
            });
        }
        RectTransform playerAdditionalAttributeItem_GainAttackDamageIncreaseC = GetChildControl<RectTransform>("PlayerAdditionalAttributeItemC");
        if (playerAdditionalAttributeItem_GainAttackDamageIncreaseC)
        {
            ToolExpand.RemoveAllEventTrigger(playerAdditionalAttributeItem_GainAttackDamageIncreaseC.gameObject);
            ToolExpand.AddEventTrigger(playerAdditionalAttributeItem_GainAttackDamageIncreaseC.gameObject, EventTriggerType.PointerEnter, delegate (BaseEventData e)
            {
                moveIndexY = 2;
                moveIndexX = 2;
                MoveActivePanel(0, 0);
            });
        }
        RectTransform playerAdditionalAttributeItem_GainAttackDamageIncreaseD = GetChildControl<RectTransform>("PlayerAdditionalAttributeItemD");
        if (playerAdditionalAttributeItem_GainAttackDamageIncreaseD)
        {
            ToolExpand.RemoveAllEventTrigger(playerAdditionalAttributeItem_GainAttackDamageIncreaseD.gameObject);
            ToolExpand.AddEventTrigger(playerAdditionalAttributeItem_GainAttackDamageIncreaseD.gameObject, EventTriggerType.PointerEnter, delegate (BaseEventData e)
            {
                moveIndexY = 2;
                moveIndexX = 3;
                MoveActivePanel(0, 0);
            });
        }
        RectTransform playerAdditionalAttributeItem_GainAttackDamageIncreaseE = GetChildControl<RectTransform>("PlayerAdditionalAttributeItemE");
        if (playerAdditionalAttributeItem_GainAttackDamageIncreaseE)
        {
            ToolExpand.RemoveAllEventTrigger(playerAdditionalAttributeItem_GainAttackDamageIncreaseE.gameObject);
            ToolExpand.AddEventTrigger(playerAdditionalAttributeItem_GainAttackDamageIncreaseE.gameObject, EventTriggerType.PointerEnter, delegate (BaseEventData e)
            {
                moveIndexY = 2;
                moveIndexX = 4;
                MoveActivePanel(0, 0);
            });
        }
        RectTransform playerAdditionalAttributeItem_GainAttackDamageIncreaseF = GetChildControl<RectTransform>("PlayerAdditionalAttributeItemF");
        if (playerAdditionalAttributeItem_GainAttackDamageIncreaseF)
        {
            ToolExpand.RemoveAllEventTrigger(playerAdditionalAttributeItem_GainAttackDamageIncreaseF.gameObject);
            ToolExpand.AddEventTrigger(playerAdditionalAttributeItem_GainAttackDamageIncreaseF.gameObject, EventTriggerType.PointerEnter, delegate (BaseEventData e)
            {
                moveIndexY = 2;
                moveIndexX = 5;
                MoveActivePanel(0, 0);
            });
        }
        //玩家装备UI列表
        if (playerDataItemArray == null || playerDataItemArray.Length <= 0)
        {
            // Built only once; the column order in each row matches the indices used by the hover
            // handlers above, so hover and key navigation land on the same entries.
            playerDataItemArray = new RectTransform[][] {
                new RectTransform[]{ resumeGameButtonRectTransform,restartGameButtonRectTransform,settingButtonRectTransform,exitToIndexButtonRectTransform},
                new RectTransform[]{ playerWearItem_WeaponA,playerWearItem_WeaponB,playerWearItem_ItemA,playerWearItem_ItemB,playerWearItem_WeaponBagA,playerWearItem_WeaponBagB},
                new RectTransform[]{ playerAdditionalAttributeItem_GainAttackDamageIncreaseA,playerAdditionalAttributeItem_GainAttackDamageIncreaseB,playerAdditionalAttributeItem_GainAttackDamageIncreaseC,
                playerAdditionalAttributeItem_GainAttackDamageIncreaseD,playerAdditionalAttributeItem_GainAttackDamageIncreaseE,playerAdditionalAttributeItem_GainAttackDamageIncreaseF},
            };
        }
        if (activePanel_PlayerDataItem)
        {
            moveIndexX = 0;
            moveIndexY = 1;
            // The item highlight starts on the first weapon slot (row 1, column 0), placed at that
            // slot's anchor.
            activePanel_PlayerDataItem.SetParent(playerDataItemArray[moveIndexY][moveIndexX], false);
            activePanel_PlayerDataItem.anchoredPosition = Vector2.zero;
        }
    }
    /// <summary>
    /// 更新玩家装备UI
    /// </summary>
    void UpdatePlayerWearItemUI()
    {
        //初始化玩家装备UI列表
        if (playerDataItemArray == null || playerDataItemArray.Length <= 0)
        {
            // Without the grid there is nothing to fill; Awake must have run.
            return;
        }
        PlayerController playerControl = BaseSingleManage<PlayerManage>.Instance.PlayerControl;
        if(!playerControl)
        {
            // With no player the refresh is skipped and the previous dictionary stays in place.
            return;
        }
        //初始化玩家数据列表(UI显示相关)
        playerDataItemUIDictionary = new Dictionary<RectTransform, PlayerDataUIClass>();

        PlayerDataClass playerData = playerControl.PlayerData;
        // Four fixed slots (two weapons, two items) plus the extra bag count when positive. For
        // example, a current count of 2 gives 6 slots and a count of 1 gives 5, showing only the
        // first bag.
        float allPlayerWearItemUICount = 3 + 1 +
            (playerData.TakeAdditionalWeaponCount != null && playerData.TakeAdditionalWeaponCount.CurrentCount > 0 ? playerData.TakeAdditionalWeaponCount.CurrentCount : 0);
        // The wear-item array is read from the manager's player data, while the slot count above
        // comes from the controller's player data.
        ToolExpand.IPlayerWearItemController[] playerWearItemControls = BaseSingleManage<PlayerManage>.Instance.PlayerData.PlayerWearItem;

        isAllowGetWeaponBagA = false;
        isAllowGetWeaponBagB = false;
        getKeyPanel_Exchange_Weapon?.gameObject.SetActive(false);
        getKeyPanel_Exchange_Item?.gameObject.SetActive(false);
        //玩家装备背包、玩家装备、附加物品
        for (int i = 0; i < allPlayerWearItemUICount; i++)
        {
            RectTransform itemRectTransform = null;
            GameObject getKeyGo = null;
            // Always the equipment row; i indexes its columns.
            itemRectTransform = playerDataItemArray[playerDataItemArray.Length / 2][i];
            // Columns 4 and up are weapon-bag slots with a "GetKeyPanel" hint child that starts
            // hidden and is shown only if the bag holds an item.
            if (i >= 4)
            {
                getKeyGo = itemRectTransform != null ? ToolExpand.FindTransformByName(itemRectTransform, "GetKeyPanel").gameObject : null;
            }
            itemRectTransform?.gameObject.SetActive(true);
            getKeyGo?.SetActive(false);
            // UI column i shows wear-item index i + 1, so index 0 is not displayed here. For
            // example, column 0 reads index 1 and column 4 reads index 5, which lines up with
            // GetWeaponBag's 5/6 and the swap pairs 1-2 and 3-4.
            int itemIndex = i + 1;
            //（设置数据之前）控制台玩家装备UI
            PlayerDataUIClass playerDataUI = new PlayerDataUIClass()
            {
                ParentRectTransform = itemRectTransform != null ? ToolExpand.FindTransformByName(itemRectTransform, "ItemIcon").GetComponent<RectTransform>() : null
            };
            //控制台设置数据：控制台玩家装备UI
            if (playerWearItemControls[itemIndex] != null)
            {
                PlayerWearItemDataClass playerWearItemData = playerWearItemControls[itemIndex].PlayerWearItemData;
                playerDataUI.UIIconResourcePath = playerWearItemData.ItemUIIconResourcePath;
                playerDataUI.NameData = playerWearItemData.ItemName;
                playerDataUI.HurtDescriptionData = playerWearItemData.ItemHurtDescription;
                // Stat lines are pre-formatted only when positive; a value of 0 leaves an empty
                // string, which later hides that line. For example, a crit probability of 15
                // becomes the translated label followed by "15%".
                playerDataUI.HurtValueData = playerWearItemData.ItemHurtValue > 0 ? $"{BaseSingleManage<LanguageManage>.Instance.Translate("伤害值:")}{playerWearItemData.ItemHurtValue}" : string.Empty;
                playerDataUI.HurtToughnessValueData = playerWearItemData.ItemHurtToughnessValue > 0 ? $"{BaseSingleManage<LanguageManage>.Instance.Translate("削韧值:")}{playerWearItemData.ItemHurtToughnessValue}" : string.Empty;
                playerDataUI.CritProbabilityData = playerWearItemData.ItemCritProbability > 0 ? $"{BaseSingleManage<LanguageManage>.Instance.Translate("暴击率:")}{playerWearItemData.ItemCritProbability}%" : string.Empty;
                playerDataUI.DescriptionData = playerWearItemData.ItemDescription;
                // Only filled slots are added to the dictionary, so selecting an empty slot shows
                // blank details.
                playerDataItemUIDictionary.Add(itemRectTransform, playerDataUI);
                //武器背包槽位显示获取按键
                if (i >= 4)
                {
                    // A bag slot with an item shows its take-out hint key.
                    getKeyGo?.SetActive(true);
                }
                //交换武器
                if (i is 0 or 1)
                {
                    getKeyPanel_Exchange_Weapon?.gameObject.SetActive(true);
                }
                //交换道具
                if (i is 2 or 3)
                {
                    getKeyPanel_Exchange_Item?.gameObject.SetActive(true);
                }
            }
            //控制台设置UI：控制台玩家装备UI
            SetPlayerDataUI(playerDataUI);
        }
        //设置：玩家属性UI
        int playerAdditionalAttributeUICount = playerControl.PlayerData.MaxAdditionalAttributeCount.CurrentCount;
        for (int i = 0; i < playerDataItemArray[playerDataItemArray.Length / 2 + 1].Length; i++)
        {
            bool isShow = i < playerAdditionalAttributeUICount;
            RectTransform playerAdditionalAttributeUIRectTransform = playerDataItemArray[playerDataItemArray.Length / 2 + 1][i];
            if (playerAdditionalAttributeUIRectTransform)
            {
                SetPlayerDataUI(new PlayerDataUIClass()
                {
                    ParentRectTransform = ToolExpand.FindTransformByName(playerAdditionalAttributeUIRectTransform, "ItemIcon").GetComponent<RectTransform>(),
                });
                playerAdditionalAttributeUIRectTransform.gameObject.SetActive(isShow);
            }
        }
        //设置：玩家附加属性物品数据
        int playerAdditionalAttributeItemIndex = 0;
        List<PlayerAdditionalAttributeItemSaveFileDataClass> playerAdditionalAttributeItemList = playerControl.FixedTotalPlayerAdditionalAttributeItemList;
        if (playerAdditionalAttributeItemList != null)
        {
            // Items are sorted by CheckIndex so that checked items fill the attribute row in that
            // order.
            playerAdditionalAttributeItemList.Sort((a, b) => a.CheckIndex.CompareTo(b.CheckIndex));
            for (int i = 0; i < playerAdditionalAttributeItemList.Count; i++)
            {
                if (playerAdditionalAttributeItemList[i].IsAttributeItemCheck)
                {
                    // Only checked items consume a slot, starting at column 0. For example, items
                    // with CheckIndex 2 (checked), 0 (unchecked) and 1 (checked) sort to 0, 1, 2;
                    // column 0 then gets CheckIndex 1 and column 1 gets CheckIndex 2.
                    RectTransform playerAdditionalAttributeUIRectTransform = playerDataItemArray[playerDataItemArray.Length / 2 + 1][playerAdditionalAttributeItemIndex++];
                    PlayerDataUIClass playerDataUI = new PlayerDataUIClass()
                    {
                        UIIconResourcePath = playerAdditionalAttributeItemList[i].AttributeItemIconResourcePath,
                        ParentRectTransform = ToolExpand.FindTransformByName(playerAdditionalAttributeUIRectTransform, "ItemIcon").GetComponent<RectTransform>(),
                        NameData = playerAdditionalAttributeItemList[i].AttributeItemName,
                        HurtDescriptionData = string.Empty,
                        HurtValueData = string.Empty,
                        HurtToughnessValueData = string.Empty,
                        CritProbabilityData = string.Empty,
                        DescriptionData = playerAdditionalAttributeItemList[i].AttributeItemDescription,
                    };
                    SetPlayerDataUI(playerDataUI);
                    playerDataItemUIDictionary.Add(playerAdditionalAttributeUIRectTransform, playerDataUI);
                }
            }
        }
        // A zero-step move re-clamps the cursor against the newly active slots and refreshes the
        // highlight and details.
        MoveActivePanel(0, 0);
    }
    /// <summary>
    /// 获取武器背包
    /// </summary>
    /// <param name="isLeftWeaponBag"></param>
    void GetWeaponBag(bool isLeftWeaponBag)
    {
        //获取玩家装备
        int playerWearItemIndex = isLeftWeaponBag ? 5 : 6;
        if (!BaseSingleManage<PlayerManage>.IsExistInstance || !BaseSingleManage<PlayerManage>.Instance.PlayerControl ||
            BaseSingleManage<PlayerManage>.Instance.PlayerData == null)
        {
            return;
        }
        ToolExpand.IPlayerWearItemController[] playerWearItemInterface = BaseSingleManage<PlayerManage>.Instance.PlayerData.PlayerWearItem;
        ToolExpand.IPlayerWearItemController targetPlayerWearItemInterface = playerWearItemInterface[playerWearItemIndex];
        // An empty bag slot makes the key do nothing, and the menu stays open.
        if (targetPlayerWearItemInterface == null)
        {
            return;
        }
        //取下装备
        List<ToolExpand.IPlayerWearItemController> playerWearItemInterfaceList = new List<ToolExpand.IPlayerWearItemController>();
        // The bag item is uninstalled first and becomes the first element of the list handed back
        // to the controller.
        targetPlayerWearItemInterface.UninstallPlayerWearItem(playerWearItemIndex, null);
        playerWearItemInterfaceList.Add(targetPlayerWearItemInterface);
        //添加相同道具
        for (int i = 0; i < playerWearItemInterface.Length; i++)
        {
            // Any other slot holding an item with the same non-empty attached prefab path is also
            // uninstalled, collected and cleared, so matching items move together with the bag
            // item.
            if (i == playerWearItemIndex || playerWearItemInterface[i] == null ||
                string.IsNullOrEmpty(playerWearItemInterface[i].AttachedItemPrefabsPath) ||
                playerWearItemInterface[i].AttachedItemPrefabsPath != targetPlayerWearItemInterface.AttachedItemPrefabsPath)
            {
                continue;
            }
            playerWearItemInterface[i].UninstallPlayerWearItem(i, null);
            playerWearItemInterfaceList.Add(playerWearItemInterface[i]);
            BaseSingleManage<PlayerManage>.Instance.PlayerData.PlayerWearItem[i] = null;
        }
        //清空玩家装备
        BaseSingleManage<PlayerManage>.Instance.PlayerData.PlayerWearItem[playerWearItemIndex] = null;
        //控制角色重新装备
        BaseSingleManage<PlayerManage>.Instance.PlayerControl.SetPlayerWearItem(playerWearItemInterfaceList, 1);
        
        // Taking a bag closes the menu and resumes play, then plays the click sound.
        ResumeGame();
        PlayButtonClickSound();
    }
    /// <summary>
    /// 交换玩家装备
    /// </summary>
    /// <param name="playerWearItemIndex"></param>
    void ExchangePlayerWearItem(int playerWearItemIndex)
    {
        // Requires a live player manager, controller, data and wear-item array; otherwise the key
        // is ignored.
        if (!BaseSingleManage<PlayerManage>.IsExistInstance || !BaseSingleManage<PlayerManage>.Instance.PlayerControl || 
            BaseSingleManage<PlayerManage>.Instance.PlayerData == null || BaseSingleManage<PlayerManage>.Instance.PlayerData.PlayerWearItem == null)
        {
            return;
        }
        PlayerController playerControl = BaseSingleManage<PlayerManage>.Instance.PlayerControl;
        PlayerDataClass playerData = BaseSingleManage<PlayerManage>.Instance.PlayerData;
        ToolExpand.IPlayerWearItemController[] playerWearItemInterface = playerData.PlayerWearItem;
        ToolExpand.IPlayerWearItemController tempPlayerWearItemInterface = playerWearItemInterface[playerWearItemIndex];
        // Swaps entries at the index and the next one in the shared array; callers pass 1 or 3, so
        // the pairs are 1-2 and 3-4.
        playerWearItemInterface[playerWearItemIndex] = playerWearItemInterface[playerWearItemIndex + 1];
        playerWearItemInterface[playerWearItemIndex + 1] = tempPlayerWearItemInterface;
        // The UI is rebuilt from the swapped array before the controller is told, so icons,
        // dictionary and hint panels already reflect the new order.
        UpdatePlayerWearItemUI();
        playerControl.ExchangePlayerWearItem(playerWearItemIndex);
        PlayButtonClickSound();
    }
    /// <summary>
    /// 移动选择面板
    /// </summary>
    void MoveActivePanel(int moveStepIndexX, int moveStepIndexY, int selectButtonIndex = -1)
    {
        if (!BaseSingleManage<PlayerManage>.IsExistInstance || BaseSingleManage<PlayerManage>.Instance.PlayerControl == null ||
            !activePanel_PlayerDataItem || playerDataItemArray == null || playerDataItemArray.Length <= 0)
        {
            return;
        }
        // A button index forces row 0. Otherwise the row moves by the step and is clamped to the
        // grid; for example, pressing down on row 2 stays on row 2.
        moveIndexY = selectButtonIndex < 0 ? Mathf.Clamp(moveIndexY + moveStepIndexY, 0, playerDataItemArray.Length - 1) : 0;
        //计算X有效数目
        int relativeOrbitDiameterX = -1;
        for (int i = 0; i < playerDataItemArray[moveIndexY].Length; i++)
        {
            if (playerDataItemArray[moveIndexY][i].gameObject.activeSelf == true)
            {
                relativeOrbitDiameterX++;
            }
        }
        // A vertical move that lands on an equipment row with no active slots steps once more in
        // the same direction: down from row 0 reaches row 2, and up from row 2 reaches row 0.
        if (moveStepIndexY != 0 && moveIndexY == 1 && relativeOrbitDiameterX == -1)
        {
            moveIndexY += moveStepIndexY;
        }
        // An empty row still resolves to column 0.
        relativeOrbitDiameterX = Mathf.Max(0, relativeOrbitDiameterX);
        int targetMoveIndexX = selectButtonIndex < 0 ? moveIndexX + moveStepIndexX : selectButtonIndex;
        // The column is clamped to the active range; for example, pressing right at column 3 with
        // 4 active slots stays at 3.
        moveIndexX = Mathf.Clamp(targetMoveIndexX, 0, relativeOrbitDiameterX);
        RectTransform parentRectTransform = playerDataItemArray[moveIndexY][moveIndexX];
        // The selection sound plays on every call, including hover and refresh calls.
        PlaySetActiveItemSound();
        //父物体数据组件
        if (activePanel_Button)
        {
            // The button highlight is visible only on row 0, but it is always reparented to the
            // target. Moving it to first sibling draws it behind the target's other children.
            activePanel_Button.gameObject.SetActive(moveIndexY == 0);
            activePanel_Button.SetParent(parentRectTransform, false);
            activePanel_Button.SetAsFirstSibling();
            activePanel_Button.anchoredPosition = Vector2.zero;
            // With keyboard and mouse on the button row, the method stops here, so the detail
            // panel and item highlight are not updated.
            if (BaseSingleManage<SettingManage>.Instance.GameControlInputType == GameControlInputTypeEnum.键盘鼠标 && moveIndexY == 0)
            {
                return;
            }
        }
        PlayerDataUIClass playerDataUI = null;
        // A menu button or empty slot has no entry, so null is passed and the detail area is
        // cleared.
        if (playerDataItemUIDictionary.ContainsKey(parentRectTransform))
        {
            playerDataUI = playerDataItemUIDictionary[parentRectTransform];
        }
        SetPlayerDataUI(playerDataUI, true);
        //面板数据组件
        if (activePanel_PlayerDataItem)
        {
            // The item highlight is hidden on the button row and follows the selected slot
            // elsewhere.
            activePanel_PlayerDataItem.gameObject.SetActive(moveIndexY != 0);
            activePanel_PlayerDataItem.SetParent(parentRectTransform, false);
            activePanel_PlayerDataItem.anchoredPosition = Vector2.zero;
        }
    }
    /// <summary>
    /// 设置玩家数据(UI)
    /// </summary>
    /// <param name="playerDataUI"></param>
    void SetPlayerDataUI(PlayerDataUIClass playerDataUI, bool isActive = false)
    {
        string nameData = string.Empty;
        string hurtDescriptionData = string.Empty;
        string hurtValueData = string.Empty;
        string hurtToughnessValueData = string.Empty;
        string critProbabilityData = string.Empty;
        string descriptionData = string.Empty;

        // Active mode draws into the shared detail icon panel; otherwise it draws into the slot's
        // own icon parent, which is null when no data object is given.
        RectTransform UIIconParent = isActive ? playerWearItemIconPanel : playerDataUI?.ParentRectTransform;
        //设置UI图片
        if (UIIconParent)
        {
            //清除子物体所有物品UI图片
            ToolExpand.PushAllPlayerAdditionalAttributeItemIconUI(UIIconParent);
        }
        if (playerDataUI != null && !string.IsNullOrEmpty(playerDataUI.UIIconResourcePath))
        {
            // The icon is requested by resource path and placed at the parent's anchor when the
            // callback delivers it; a null result is ignored.
            ToolExpand.GetPlayerAdditionalAttributeItemIconUI(playerDataUI.UIIconResourcePath, UIIconParent, true, delegate (GameObject go)
            {
                if(!go)
                {
                    return;
                }
                RectTransform UIIconRectTransform = go.GetComponent<RectTransform>();
                if (UIIconRectTransform)
                {
                    UIIconRectTransform.anchoredPosition = Vector2.zero;
                }
            });
        }
        //只有需要激活的时候才会赋值
        if (isActive)
        {
            //玩家装备
            if (playerDataUI != null)
            {
                nameData = playerDataUI.NameData;
                hurtDescriptionData = playerDataUI.HurtDescriptionData;
                hurtValueData = playerDataUI.HurtValueData;
                hurtToughnessValueData = playerDataUI.HurtToughnessValueData;
                critProbabilityData = playerDataUI.CritProbabilityData;
                descriptionData = playerDataUI.DescriptionData;
            }
            //名称描述
            if (playerWearItem_Name_Text)
            {
                playerWearItem_Name_Text.text = BaseSingleManage<LanguageManage>.Instance.Translate(nameData);
            }
            //伤害值描述
            if (playerWearItem_HurtValue_Text)
            {
                // A hurt description takes priority over the numeric hurt value, sharing the same
                // text field; for example, an item with a description shows that text instead of
                // its damage number.
                if (!string.IsNullOrEmpty(hurtDescriptionData))
                {
                    playerWearItem_HurtValue_Text.text = BaseSingleManage<LanguageManage>.Instance.Translate(hurtDescriptionData);
                    playerWearItem_HurtValue_Text.gameObject.SetActive(true);
                }
                else
                {
                    playerWearItem_HurtValue_Text.text = hurtValueData;
                    playerWearItem_HurtValue_Text.gameObject.SetActive(!string.IsNullOrEmpty(playerWearItem_HurtValue_Text.text));
                }
            }
            //削韧值描述
            if (playerWearItem_HurtToughnessValue_Text)
            {
                // An empty string hides the line; this is how a zero stat from
                // UpdatePlayerWearItemUI disappears.
                playerWearItem_HurtToughnessValue_Text.text = hurtToughnessValueData;
                playerWearItem_HurtToughnessValue_Text.gameObject.SetActive(!string.IsNullOrEmpty(playerWearItem_HurtToughnessValue_Text.text));
            }
            //暴击率描述
            if (playerWearItem_CritProbability_Text)
            {
                playerWearItem_CritProbability_Text.text = critProbabilityData;
                playerWearItem_CritProbability_Text.gameObject.SetActive(!string.IsNullOrEmpty(playerWearItem_CritProbability_Text.text));
            }
            //伤害描述面板
            if (playerWearItem_HurtDescriptionPanel)
            {
                // The panel is shown if any child is active, so it depends on the stat lines above
                // being toggled first; an item with no stats hides the whole panel.
                bool isShow = false;
                for (int i = 0; i < playerWearItem_HurtDescriptionPanel.childCount; i++)
                {
                    if (playerWearItem_HurtDescriptionPanel.GetChild(i).gameObject.activeSelf == true)
                    {
                        isShow = true;
                        break;
                    }
                }
                //只有有一个伤害显示激活的时候伤害描述面板才显示
                playerWearItem_HurtDescriptionPanel.gameObject.SetActive(isShow);
            }
            //描述
            if (playerWearItem_Description_Text)
            {
                // An empty description is still passed to Translate, and the result is written to
                // the text.
                playerWearItem_Description_Text.text = BaseSingleManage<LanguageManage>.Instance.Translate(descriptionData);
            }
        }
    }
    /// <summary>
    /// 按钮点击
    /// </summary>
    void ButtonClick()
    {
        // Confirm only acts on the button row; on item rows it does nothing.
        if (moveIndexY > 0)
        {
            return;
        }
        RectTransform parentRectTransform = playerDataItemArray[moveIndexY][moveIndexX];
        if (parentRectTransform)
        {
            // The button's registered click trigger is invoked with no event data, so confirm runs
            // the same handlers as a mouse click.
            ToolExpand.GetEventTriggerEvent(parentRectTransform.gameObject, EventTriggerType.PointerClick)?.Invoke(null);
        }
    }
    /// <summary>
    /// 玩家数据UI类
    /// </summary>
    class PlayerDataUIClass
    {
        public string UIIconResourcePath { get; set; }
        /// <summary>
        /// Set to the slot's "ItemIcon" child so SetPlayerDataUI can redraw that slot's icon.
        /// </summary>
        public RectTransform ParentRectTransform { get; set; }
        public string NameData { get; set; }
        public string HurtDescriptionData { get; set; }
        /// <summary>
        /// The three stat strings are stored already translated and labeled; an empty string means
        /// the line is hidden.
        /// </summary>
        public string HurtValueData { get; set; }
        public string HurtToughnessValueData { get; set; }
        public string CritProbabilityData { get; set; }
        public string DescriptionData { get; set; }
    }
}
