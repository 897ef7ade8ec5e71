/*
 * Shows a modal panel that lets the player put one or two newly obtained wear items into a pair of
 * adjacent equipment slots, compare them with what those slots hold now, and then confirm or
 * cancel. UpdateAllWearItemUI is the entry point: it picks the base slot, fills the new-item,
 * upper and lower panels, and seeds changePlayerWearItemDictionary with a target slot for each new
 * item. Pointer events and the inputs polled in Update move two cursors: one over the slot panels
 * (SetActiveItem, which rewrites the dictionary) and one over the confirm and cancel buttons
 * (SetActiveButton). ConfirmChangePlayerWearItem writes the dictionary into the player's wear-item
 * array. ResumeGame clears the new items' interaction flags, hides the panel and resumes the game.
 * activeItemArray and activeTipsIconArray share moveItemIndex, so the order built in Awake must
 * stay parallel, with the upper slot at index 0.
 */
using System.Collections.Generic;
using static ToolExpand;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// UI-更改玩家佩戴物品面板控制器
/// </summary>
public class UI_ChangePlayerWearItemPanelController : UIController
{
    /// <summary>
    /// 新玩家佩戴物品
    /// </summary>
    private RectTransform panel_NewPlayerWearItem;

    /// <summary>
    /// 上物槽-玩家佩戴物品
    /// </summary>
    private RectTransform panel_Up_PlayerWearItem;

    /// <summary>
    /// 下物槽-玩家佩戴物品
    /// </summary>
    private RectTransform panel_Down_PlayerWearItem;

    /// <summary>
    /// 确认按钮
    /// </summary>
    private RectTransform confirmButton;

    /// <summary>
    /// 取消按钮
    /// </summary>
    private RectTransform cancelButton;

    /// <summary>
    /// 换给上物槽
    /// </summary>
    private RectTransform upItemTipsIcon;

    /// <summary>
    /// 换给下物槽
    /// </summary>
    private RectTransform downItemTipsIcon;

    /// <summary>
    /// 换给下物槽的背景面板
    /// </summary>
    private RectTransform downItemTipsIconPanel;

    /// <summary>
    /// 获取按钮指示-存放武器背包
    /// </summary>
    private RectTransform getKeyPanel_SaveWeaponBag;

    /// <summary>
    /// 激活的按钮
    /// </summary>
    private RectTransform activeButton;

    /// <summary>
    /// 激活的Tips图标
    /// </summary>
    private RectTransform activeTipsIcon;

    /// <summary>
    /// 激活的物品
    /// </summary>
    private RectTransform activeItem;

    /// <summary>
    /// 更改物品字典
    /// </summary>
    private Dictionary<IPlayerWearItemController, int> changePlayerWearItemDictionary = new Dictionary<IPlayerWearItemController, int>();

    /// <summary>
    /// 新的玩家佩戴物品A数据集合
    /// </summary>
    private IPlayerWearItemController newWearItemA_Data;

    /// <summary>
    /// 新的玩家佩戴物品B数据集合
    /// </summary>
    private IPlayerWearItemController newWearItemB_Data;

    /// <summary>
    /// 玩家佩戴物品索引
    /// </summary>
    private int playerWearItemIndex = 0;

    /// <summary>
    /// 激活的按钮数组
    /// </summary>
    private RectTransform[] activeButtonArray = null;

    /// <summary>
    /// 激活的Tips图标数组
    /// </summary>
    private RectTransform[] activeTipsIconArray = null;

    /// <summary>
    /// 激活的物品数组
    /// </summary>
    private RectTransform[] activeItemArray = null;

    /// <summary>
    /// 移动按钮索引
    /// </summary>
    private int moveButtonIndex = 0;

    /// <summary>
    /// 移动物品索引
    /// </summary>
    private int moveItemIndex = 0;

    /// <summary>
    /// 允许存放到武器背包
    /// </summary>
    private bool isAllowSaveWeaponBag = false;

    /// <summary>
    /// 唤醒
    /// </summary>
    protected override void Awake()
    {
        //执行父类的唤醒方法
        base.Awake();

        //获取UI相应的区域
        this.panel_NewPlayerWearItem = this.GetChildControl<RectTransform>("Panel_NewPlayerWearItem");
        this.panel_Up_PlayerWearItem = this.GetChildControl<RectTransform>("Panel_Up_PlayerWearItem");
        this.panel_Down_PlayerWearItem = this.GetChildControl<RectTransform>("Panel_Down_PlayerWearItem");
        this.confirmButton = this.GetChildControl<RectTransform>("ConfirmButton");
        this.cancelButton = this.GetChildControl<RectTransform>("CancelButton");
        this.upItemTipsIcon = this.GetChildControl<RectTransform>("UpItemTipsIcon");
        this.downItemTipsIcon = this.GetChildControl<RectTransform>("DownItemTipsIcon");
        this.downItemTipsIconPanel = this.GetChildControl<RectTransform>("DownItemTipsIconPanel");
        this.getKeyPanel_SaveWeaponBag = this.GetChildControl<RectTransform>("GetKeyPanel_SaveWeaponBag");
        this.activeButton = this.GetChildControl<RectTransform>("ActiveButton");
        this.activeTipsIcon = this.GetChildControl<RectTransform>("ActiveTipsIcon");
        this.activeItem = this.GetChildControl<RectTransform>("ActiveItem");

        //添加确认按钮事件
        ToolExpand.AddEventTrigger(this.confirmButton.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerEnter, (e) =>
        {
            // Index 0 is the confirm button's position in activeButtonArray, built further down,
            // so hovering moves the keyboard button cursor to the same place.
            this.SetActiveButton(0);
        });
        ToolExpand.AddEventTrigger(this.confirmButton.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerDown, (e) =>
        {
            // A pointer press applies the pending swaps at once. ButtonClick reaches this same
            // handler through the PointerDown trigger when the confirm key is used.
            this.ConfirmChangePlayerWearItem();
        });

        //添加取消按钮事件
        ToolExpand.AddEventTrigger(this.cancelButton.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerEnter, (e) =>
        {
            this.SetActiveButton(1);
        });
        ToolExpand.AddEventTrigger(this.cancelButton.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerDown, (e) =>
        {
            // Cancel closes the panel without touching the player's wear items; the pending
            // dictionary is simply left unused.
            this.ResumeGame();
        });

        //激活按钮的数组
        this.activeButtonArray = new RectTransform[]
        {
            this.confirmButton,
            this.cancelButton
        };

        //添加上物槽事件
        ToolExpand.AddEventTrigger(this.panel_Up_PlayerWearItem.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerEnter, (e) =>
        {
            // Passes an absolute slot index of 0 (the upper slot) and no relative move, so the
            // dictionary is retargeted as if the cursor were moved to the top.
            this.SetActiveItem(0, 0);
        });
        ToolExpand.AddEventTrigger(this.panel_Up_PlayerWearItem.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerDown, (e) =>
        {
            // PointerEnter has already run SetActiveItem for this slot, so the dictionary points
            // the new item at the clicked slot before it is applied.
            this.ConfirmChangePlayerWearItem();
        });

        //添加下物槽事件
        ToolExpand.AddEventTrigger(this.panel_Down_PlayerWearItem.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerEnter, (e) =>
        {
            this.SetActiveItem(0, 1);
        });
        ToolExpand.AddEventTrigger(this.panel_Down_PlayerWearItem.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerDown, (e) =>
        {
            this.ConfirmChangePlayerWearItem();
        });

        //激活物槽的数组
        this.activeItemArray = new RectTransform[]
        {
            this.panel_Up_PlayerWearItem,
            this.panel_Down_PlayerWearItem
        };

        //激活Tips图标的数组
        this.activeTipsIconArray = new RectTransform[]
        {
            this.upItemTipsIcon,
            this.downItemTipsIcon
        };
    }

    /// <summary>
    /// 激活时
    /// </summary>
    protected override void OnEnable()
    {
        //执行父类的激活时方法
        base.OnEnable();

        //设为最后一个兄弟节点
        this.transform.SetAsLastSibling();
    }

    /// <summary>
    /// 更新
    /// </summary>
    protected override void Update()
    {
        //获取游戏操作输入
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.取消);

        //取消游戏操作
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.取消))
        {
            // Cancel input is checked first, and ResumeGame hides the panel. The rest of this
            // frame's checks still run afterwards.
            this.ResumeGame();
        }

        //获取游戏操作输入
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.确认);

        //确认游戏操作
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.确认))
        {
            // The confirm key fires whichever button the cursor is on, so it may cancel instead of
            // confirm, depending on moveButtonIndex.
            this.ButtonClick();
        }

        // Up and down only move the slot cursor when both slot panels were found. SetActiveItem
        // also refuses to land on a panel that is hidden in single-slot mode.
        if (this.panel_Up_PlayerWearItem && this.panel_Down_PlayerWearItem)
        {
            //获取游戏操作输入
            BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.上);
            // The results of these release checks are discarded; the calls are made only for their
            // effect inside SettingManage, before the press checks below.
            BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.下);

            //上
            if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.上))
            {
                // A relative move of -1 from the current slot. SetActiveItem clamps it, so
                // pressing up on the upper slot stays at index 0.
                this.SetActiveItem(-1);
            }
            //下
            if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.下))
            {
                this.SetActiveItem(1);
            }
        }

        //获取游戏操作输入
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.左);
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.右);

        //左
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.左))
        {
            // The index is changed before the call, and -1 tells SetActiveButton to keep it rather
            // than override it. Pressing left on index 0 gives -1, which the clamp there turns
            // back into 0.
            this.moveButtonIndex--;
            this.SetActiveButton(-1);
        }
        //右
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.右))
        {
            this.moveButtonIndex++;
            this.SetActiveButton(-1);
        }

        //获取游戏操作输入
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.存放武器背包);

        //存放武器背包
        if (this.isAllowSaveWeaponBag && BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.存放武器背包))
        {
            // Only non-null new items are counted, so one item plus a missing second gives a list
            // of one.
            List<IPlayerWearItemController> targetPlayerWearItemDataList = new List<IPlayerWearItemController>();

            if (this.newWearItemA_Data != null)
            {
                targetPlayerWearItemDataList.Add(this.newWearItemA_Data);
            }
            if (this.newWearItemB_Data != null)
            {
                targetPlayerWearItemDataList.Add(this.newWearItemB_Data);
            }

            if (targetPlayerWearItemDataList.Count > 0)
            {
                // Counts the free weapon-bag slots the player may use. Slot 5 needs an allowance
                // of at least 1, and slot 6 needs at least 2, and each must be empty.
                int needSaveWeaponBagCount = 0;

                //玩家数据
                PlayerDataClass playerData = BaseSingleManage<PlayerManage>.Instance.PlayerData;

                //允许携带额外武器数量。大于等于1，武器背包5没有。大于等于2，武器背包6没有
                if (playerData.TakeAdditionalWeaponCount.CurrentCount >= 1 && playerData.PlayerWearItem[5] == null)
                {
                    // Example: allowance 2, slot 5 holding a weapon and slot 6 empty gives a count
                    // of 1, so two new items would not fit.
                    needSaveWeaponBagCount++;
                }
                if (playerData.TakeAdditionalWeaponCount.CurrentCount >= 2 && playerData.PlayerWearItem[6] == null)
                {
                    needSaveWeaponBagCount++;
                }

                //目标武器小于等于需要存放武器的
                if (targetPlayerWearItemDataList.Count <= needSaveWeaponBagCount)
                {
                    //实例化玩家
                    PlayerController playerController = BaseSingleManage<PlayerManage>.Instance.PlayerControl;

                    //设置玩家佩戴物品
                    playerController.SetPlayerWearItem(targetPlayerWearItemDataList, 5);
                    // Every new item fits into a free bag slot, so they are handed to the player
                    // starting at slot 5 and the panel closes without a swap choice.
                    this.ResumeGame();
                }
                else
                {
                    //更新第一装备槽的UI
                    this.UpdateAllWearItemUI(targetPlayerWearItemDataList, -1, true);
                }
            }
        }
    }

    /// <summary>
    /// 更新第一装备槽的UI
    /// </summary>
    /// <param name="newWearItems"></param>
    public void UpdateAllWearItemUI(List<IPlayerWearItemController> newWearItems, int newPlayerWearItemIndex = -1, bool isChangeWeaponBag = false)
    {
        //玩家数据
        PlayerDataClass playerData = BaseSingleManage<PlayerManage>.Instance.PlayerData;

        //目标物品数据容器为空，玩家数据为空，玩家佩戴物品为空，玩家佩戴物品长度为0
        if (newWearItems == null || newWearItems.Count <= 0 || playerData == null || playerData.PlayerWearItem == null || playerData.PlayerWearItem.Length == 0)
        {
            // With nothing to compare against, the panel closes straight away. No field from an
            // earlier call is reset here.
            this.ResumeGame();
            return;
        }

        //如果不更改武器背包、目标武器索引等于-1、拥有额外携带数量不为空、拥有的额外携带武器量大于等于要更改的武器量
        this.isAllowSaveWeaponBag = !isChangeWeaponBag && newPlayerWearItemIndex == -1 && playerData.TakeAdditionalWeaponCount != null && playerData.TakeAdditionalWeaponCount.CurrentCount >= newWearItems.Count;

        //激活按钮
        this.getKeyPanel_SaveWeaponBag?.gameObject.SetActive(this.isAllowSaveWeaponBag);

        //玩家佩戴物品
        IPlayerWearItemController[] playerWearItem = playerData.PlayerWearItem;

        //物品A物槽
        IPlayerWearItemController wearItemA_Groove = null;
        // The two existing items the new ones are compared with: the item in the base slot and the
        // item in the slot right after it.
        IPlayerWearItemController wearItemB_Groove = null;


        //物槽索引
        this.playerWearItemIndex = 0;

        //如果新物槽索引不等于-1
        if (newPlayerWearItemIndex != -1)
        {
            // An explicit slot from the caller wins over both the weapon-bag mode and the
            // item-type rule below.
            this.playerWearItemIndex = newPlayerWearItemIndex;
        }
        //否则为更改武器背包
        else if (isChangeWeaponBag)
        {
            // The weapon-bag mode compares against bag slots 5 and 6. The save-bag key is switched
            // off here, because isAllowSaveWeaponBag was set to false above.
            this.playerWearItemIndex = 5;
        }
        //否则
        else
        {
            // The first new item's type picks the base slot: weapons compare against slots 1 and
            // 2, props against 3 and 4. Any other type keeps 0, and slot 0 is later skipped by
            // ConfirmChangePlayerWearItem.
            switch (newWearItems[0].PlayerWearItemType)
            {
                //需要更改武器
                case ItemTypeEnum.武器:
                    this.playerWearItemIndex = 1;
                    break;

                //需要更改道具
                case ItemTypeEnum.道具:
                    this.playerWearItemIndex = 3;
                    break;
            }
        }

        //物品A物槽
        wearItemA_Groove = playerWearItem[this.playerWearItemIndex];
        // The base slot plus one must also be inside PlayerWearItem. A base of 5 needs an array of
        // at least 7 entries.
        wearItemB_Groove = playerWearItem[this.playerWearItemIndex + 1];

        //物品A
        this.newWearItemA_Data = newWearItems[0];

        //清空改变字典，添加物品A键值对
        this.changePlayerWearItemDictionary.Clear();
        // The dictionary is cleared first because Add throws on a key that is already present, and
        // the previous call's entries would otherwise remain. The initial mapping puts item A in
        // the base slot and item B in the slot after it.
        this.changePlayerWearItemDictionary.Add(newWearItemA_Data, this.playerWearItemIndex);

        //如果物品B不为空
        if (newWearItems.Count > 1 && newWearItems[1] != null)
        {
            //物品B
            this.newWearItemB_Data = newWearItems[1];

            //添加物品B键值对
            this.changePlayerWearItemDictionary.Add(newWearItemB_Data, playerWearItemIndex + 1);
        }
        //否则
        else
        {
            //物品B
            this.newWearItemB_Data = null;

            //如果新物槽索引不等于-1，则物槽B数据为空
            if (newPlayerWearItemIndex != -1)
            {
                // An explicit slot index means only that one slot is compared, so its neighbour is
                // not shown even if it holds an item.
                wearItemB_Groove = null;
            }
        }

        //是否检测单个装备
        bool isCheckingSingleWearItem = newPlayerWearItemIndex != -1 || ((wearItemB_Groove == null) && (this.newWearItemB_Data == null));


        //激活下物槽
        this.panel_Down_PlayerWearItem.gameObject.SetActive(!isCheckingSingleWearItem);
        // The lower panel, its parent and its tips background are set before the panels are
        // filled. SetPlayerWearItemUIData skips inactive panels, so a hidden lower panel keeps
        // whatever it showed before.
        this.panel_Down_PlayerWearItem.parent.gameObject.SetActive(!isCheckingSingleWearItem);
        this.downItemTipsIconPanel.gameObject.SetActive(!isCheckingSingleWearItem);

        //设置玩家佩戴物品UI数据
        this.SetPlayerWearItemUIData(this.newWearItemA_Data, this.panel_NewPlayerWearItem);
        // The upper panel always shows the base slot's current item. An empty slot goes through
        // the clearing branch of SetPlayerWearItemUIData.
        this.SetPlayerWearItemUIData(wearItemA_Groove, this.panel_Up_PlayerWearItem);
        this.SetPlayerWearItemUIData(wearItemB_Groove, this.panel_Down_PlayerWearItem);


        //移动物品索引
        this.moveItemIndex = 0;
        // Resets the slot cursor to the upper slot. With moveItemIndex 0 this rewrites the
        // dictionary with the same base and base+1 targets seeded above.
        this.SetActiveItem(0, 0);

        //移动按钮索引
        this.moveButtonIndex = 0;
        // The default argument keeps moveButtonIndex at 0, so the confirm button is preselected if
        // it is active.
        this.SetActiveButton();
    }

    /// <summary>
    /// 设置玩家佩戴物品UI数据
    /// </summary>
    /// <param name="playerWearItemController"></param>
    /// <param name="playerWearItemUIPanel"></param>
    private void SetPlayerWearItemUIData(IPlayerWearItemController playerWearItemController, RectTransform playerWearItemUIPanel)
    {
        // Inactive panels are not filled. UpdateAllWearItemUI depends on this when it hides the
        // lower slot.
        if (playerWearItemUIPanel == false || playerWearItemUIPanel.gameObject.activeSelf == false)
        {
            return;
        }

        // Each child is looked up by name and may be missing. Every use below is guarded by a
        // Unity null check, so a panel layout without some of these parts still works.
        Image itemIcon_Image = ToolExpand.FindTransformByName(playerWearItemUIPanel, "ItemIcon_Image")?.GetComponent<Image>();
        Text itemName_Text = ToolExpand.FindTransformByName(playerWearItemUIPanel, "ItemName_Text")?.GetComponent<Text>();
        Text itemCDTime_Text = ToolExpand.FindTransformByName(playerWearItemUIPanel, "ItemCDTime_Text")?.GetComponent<Text>();
        Transform hurtDescriptionPanel = ToolExpand.FindTransformByName(playerWearItemUIPanel, "HurtDescriptionPanel");
        Text hurtValue_Text = ToolExpand.FindTransformByName(playerWearItemUIPanel, "HurtValue_Text")?.GetComponent<Text>();
        Text hurtToughnessValue_Text = ToolExpand.FindTransformByName(playerWearItemUIPanel, "HurtToughnessValue_Text")?.GetComponent<Text>();
        Text critProbability_Text = ToolExpand.FindTransformByName(playerWearItemUIPanel, "CritProbability_Text")?.GetComponent<Text>();
        Text itemDescription_Text = ToolExpand.FindTransformByName(playerWearItemUIPanel, "ItemDescription_Text")?.GetComponent<Text>();

        Transform itemIntroductionPanel = ToolExpand.FindTransformByName(playerWearItemUIPanel, "ItemIntroductionPanel");

        if (playerWearItemController != null && playerWearItemController.PlayerWearItemData != null)
        {
            PlayerWearItemDataClass playerWearItemData = playerWearItemController.PlayerWearItemData;

            //物品UI图标
            if (itemIcon_Image && string.IsNullOrEmpty(playerWearItemData.ItemUIIconResourcePath) == false)
            {
                //实例化图片
                BaseSingleManage<PoolManage>.Instance.Get<Sprite>(playerWearItemData.ItemUIIconResourcePath, Vector3.negativeInfinity, (sprite) =>
                {
                    //激活图片父节点
                    itemIcon_Image.transform.parent.gameObject.SetActive(true);
                    // The icon is fitted inside its parent's rect with its aspect ratio kept,
                    // using the parent's size as the upper bound.
                    float width = itemIcon_Image.transform.parent.transform.GetComponent<RectTransform>().rect.width;
                    float height = itemIcon_Image.transform.parent.transform.GetComponent<RectTransform>().rect.height;

                    if (sprite.rect.width > sprite.rect.height)
                    {
                        // Wide sprite: use the full width and scale the height. Example: parent
                        // 100x100, sprite 200x100, ratio 2, gives width 100 and height 50.
                        height = width / (sprite.rect.width / sprite.rect.height);
                    }
                    else
                    {
                        // Tall or square sprite: use the full height and scale the width. Example:
                        // parent 100x100, sprite 100x200 gives width 100 times 0.5 = 50 and height
                        // 100.
                        width = height * (sprite.rect.width / sprite.rect.height);
                    }

                    //设置图片
                    itemIcon_Image.sprite = sprite;
                    //设置大小为原始大小
                    itemIcon_Image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
                    itemIcon_Image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
                    // Centres the resized icon on its anchors after the size change.
                    itemIcon_Image.rectTransform.anchoredPosition = Vector2.zero;
                    //激活图片
                    itemIcon_Image.gameObject.SetActive(true);
                }, true);
            }

            //物品名称
            if (itemName_Text)
            {
                itemName_Text.text = BaseSingleManage<LanguageManage>.Instance.Translate(playerWearItemData.ItemName);
            }

            //伤害值
            if (hurtValue_Text)
            {
                hurtValue_Text.text = BaseSingleManage<LanguageManage>.Instance.Translate("伤害值:") + playerWearItemData.ItemHurtValue;
                // Each stat line is hidden when its value is not positive. The panel check below
                // relies on these active states, so they must be set first.
                hurtValue_Text.gameObject.SetActive(playerWearItemData.ItemHurtValue > 0);
            }
            //伤害韧性值
            if (hurtToughnessValue_Text)
            {
                hurtToughnessValue_Text.text = BaseSingleManage<LanguageManage>.Instance.Translate("削韧值:") + playerWearItemData.ItemHurtToughnessValue;
                hurtToughnessValue_Text.gameObject.SetActive(playerWearItemData.ItemHurtToughnessValue > 0);
            }
            //会心一击概率
            if (critProbability_Text)
            {
                critProbability_Text.text = BaseSingleManage<LanguageManage>.Instance.Translate("暴击率:") + playerWearItemData.ItemCritProbability;
                critProbability_Text.gameObject.SetActive(playerWearItemData.ItemCritProbability > 0);
            }
            //伤害数据面板
            if (hurtDescriptionPanel)
            {
                //判断伤害数据是否有激活
                bool isActive = false;
                // The description panel stays visible only if at least one of its children is
                // active. If all stats are zero, the whole block is hidden.
                for (int i = 0; i < hurtDescriptionPanel.childCount; i++)
                {
                    if (hurtDescriptionPanel.GetChild(i).gameObject.activeSelf)
                    {
                        isActive = true;
                        break;
                    }
                }

                hurtDescriptionPanel.gameObject.SetActive(isActive);
            }
            //物品描述
            if (itemDescription_Text)
            {
                itemDescription_Text.text = BaseSingleManage<LanguageManage>.Instance.Translate(playerWearItemData.ItemDescription);
            }

            //物品CD时间显示
            if (itemCDTime_Text)
            {
                // The cooldown comes from the controller, not the data class, and is shown only
                // when positive. Example: 3.5 is shown as "3.5s".
                itemCDTime_Text.gameObject.SetActive(playerWearItemController.UseWearItemCDTime > 0f);
                itemCDTime_Text.text = playerWearItemController.UseWearItemCDTime > 0f ? (playerWearItemController.UseWearItemCDTime + "s") : string.Empty;
            }
        }
        //为空，没有对应索引的
        else
        {
            //物品UI图标
            if (itemIcon_Image)
            {
                // The empty case hides the icon's parent. The filled case above activates the
                // parent and the image again.
                itemIcon_Image.transform.parent.gameObject.SetActive(false);
                // The sprite is cleared so that a later empty slot does not show the previous
                // item's image.
                itemIcon_Image.sprite = null;
            }

            //物品名称
            if (itemName_Text)
            {
                itemName_Text.text = string.Empty;
            }
            //伤害值
            if (hurtValue_Text)
            {
                hurtValue_Text.text = string.Empty;
            }
            //伤害韧性值
            if (hurtToughnessValue_Text)
            {
                hurtToughnessValue_Text.text = string.Empty;
            }
            //会心一击概率
            if (critProbability_Text)
            {
                critProbability_Text.text = string.Empty;
            }
            //伤害数据面板
            if (hurtDescriptionPanel)
            {
                // The stat texts above are only emptied, not hidden. Hiding the whole panel is
                // what removes them from view in the empty case.
                hurtDescriptionPanel.gameObject.SetActive(false);
            }
            //物品描述
            if (itemDescription_Text)
            {
                itemDescription_Text.text = string.Empty;
            }

            //物品CD时间显示
            if (itemCDTime_Text)
            {
                // Only the text is cleared here; the cooldown object keeps the active state from
                // the last filled display.
                itemCDTime_Text.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// 确认更改玩家佩戴武器
    /// </summary>
    private void ConfirmChangePlayerWearItem()
    {
        //恢复游戏
        this.ResumeGame();

        //玩家数据
        PlayerDataClass playerData = BaseSingleManage<PlayerManage>.Instance.PlayerData;

        // ResumeGame has already run, so the panel is closed even when nothing can be applied.
        if (playerData == null || playerData.PlayerWearItem == null || playerData.PlayerWearItem.Length == 0)
        {
            return;
        }

        //遍历更改武器武器
        foreach (KeyValuePair<IPlayerWearItemController, int> kvp in this.changePlayerWearItemDictionary)
        {
            // A target of 0 is never applied. That is the value the type rule in
            // UpdateAllWearItemUI leaves for an unknown item type.
            if (kvp.Key == null || kvp.Value == 0)
            {
                continue;
            }

            //玩家佩戴物品
            IPlayerWearItemController[] playerWearItem = playerData.PlayerWearItem;
            // The item that will be replaced. When present, the new item takes over its owner and
            // icon panel in the install call below.
            IPlayerWearItemController playerCurrentWearItem = playerWearItem[kvp.Value];

            //如果玩家当前佩戴物品不为空
            if (playerCurrentWearItem != null)
            {
                //移除玩家当前佩戴物品
                playerCurrentWearItem.UninstallPlayerWearItem(kvp.Value);

                //遍历玩家佩戴武器
                for (int i = 0; i < playerWearItem.Length; i++)
                {
                    // Any other slot whose item shares the replaced item's non-empty
                    // AttachedItemPrefabsPath is uninstalled and emptied as well, so no copy of
                    // the replaced item stays equipped elsewhere.
                    if (i != kvp.Value && playerWearItem[i] != null && string.IsNullOrEmpty(playerWearItem[i].AttachedItemPrefabsPath) == false && playerWearItem[i].AttachedItemPrefabsPath == playerCurrentWearItem.AttachedItemPrefabsPath)
                    {
                        playerWearItem[i].UninstallPlayerWearItem(i);

                        //删除玩家佩戴物品
                        BaseSingleManage<PlayerManage>.Instance.PlayerData.PlayerWearItem[i] = null;
                    }
                }

                //安装玩家佩戴物品
                kvp.Key.InstallPlayerWearItem(playerCurrentWearItem.ownerPlayerController, false, kvp.Key.RemainingCDTime, 0, playerCurrentWearItem.IconPanel);

                //更改目标索引物品
                BaseSingleManage<PlayerManage>.Instance.PlayerData.PlayerWearItem[kvp.Value] = kvp.Key;
            }
            //如果玩家当前佩戴物品为空
            else
            {
                //实例化玩家
                PlayerController playerController = BaseSingleManage<PlayerManage>.Instance.PlayerControl;

                //设置玩家佩戴物品
                playerController.SetPlayerWearItem(new List<IPlayerWearItemController>() { kvp.Key }, kvp.Value);
            }
        }
    }

    /// <summary>
    /// 恢复游戏
    /// </summary>
    public void ResumeGame()
    {
        //存在新的物品A数据，则让物品A数据交互控制false
        if (this.newWearItemA_Data != null && this.newWearItemA_Data.AttachedItemController)
        {
            // Clears the interaction flag on the new items' attached controllers, both on confirm
            // and on cancel. Without this, those world items would stay marked as being interacted
            // with.
            this.newWearItemA_Data.AttachedItemController.IsInteractiveing = false;
        }
        //存在新的物品B数据，则让物品B数据交互控制false
        if (this.newWearItemB_Data != null && this.newWearItemB_Data.AttachedItemController)
        {
            this.newWearItemB_Data.AttachedItemController.IsInteractiveing = false;
        }

        //显示隐藏面板
        this.ShowHidePanel(false);

        //恢复游戏
        BaseSingleManage<GameManage>.Instance.ResumeGame(true);
    }

    /// <summary>
    /// 设置激活按钮
    /// </summary>
    /// <param name="selectButtonIndex"></param>
    private void SetActiveButton(int selectButtonIndex = -1)
    {
        // The cursor needs its marker object and at least one button. Without them, selection is
        // ignored.
        if (this.activeButton == false || this.activeButtonArray == null || this.activeButtonArray.Length == 0)
        {
            return;
        }

        //如果选择按钮索引大于等于0，则移动按钮索引等于选择按钮索引
        if (selectButtonIndex >= 0)
        {
            // A non-negative argument is an absolute choice from a hover. -1 keeps the index
            // Update has already shifted.
            this.moveButtonIndex = selectButtonIndex;
        }
        //移动按钮索引在按钮数组中限制
        this.moveButtonIndex = Mathf.Clamp(this.moveButtonIndex, 0, this.activeButtonArray.Length - 1);

        //目标按钮
        RectTransform targetButton = null;

        //获取目标按钮
        while (this.moveButtonIndex < this.activeButtonArray.Length)
        {
            // Starting from the clamped index, the search walks forward past missing or inactive
            // buttons to the first usable one. It never walks backward.
            targetButton = this.activeButtonArray[this.moveButtonIndex];

            if (targetButton && targetButton.gameObject.activeSelf)
            {
                break;
            }
            this.moveButtonIndex++;
        }

        //如果目标按钮不存在，则失活激活按钮，并返回
        if (targetButton == false)
        {
            this.activeButton.gameObject.SetActive(false);
            return;
        }

        //设置目标按钮为激活按钮的父节点
        this.activeButton.SetParent(targetButton);
        this.activeButton.localPosition = Vector3.zero;
        // The marker is reparented under the chosen button and moved to its centre. As first
        // sibling it is drawn behind the button's own children.
        this.activeButton.SetAsFirstSibling();

        //激活激活按钮
        this.activeButton.gameObject.SetActive(true);

        //播放设置激活按钮、物品音效
        this.PlaySetActiveItemSound();
    }

    /// <summary>
    /// 按钮点击
    /// </summary>
    private void ButtonClick()
    {
        // moveButtonIndex can reach the array length after the forward search in SetActiveButton,
        // so it is range-checked again here.
        if (this.moveButtonIndex < 0 || this.activeButtonArray == null || this.moveButtonIndex >= this.activeButtonArray.Length)
        {
            return;
        }

        RectTransform targetButton = this.activeButtonArray[this.moveButtonIndex];

        if (targetButton)
        {
            // Replays the button's own PointerDown trigger with no event data, so the keyboard and
            // the mouse run the same handler registered in Awake.
            ToolExpand.GetEventTriggerEvent(targetButton.gameObject, UnityEngine.EventSystems.EventTriggerType.PointerDown)?.Invoke(null);
        }
    }

    /// <summary>
    /// 设置激活物品
    /// </summary>
    /// <param name="moveNumber">移动数字</param>
    /// <param name="selectItemIndex">选择物槽索引</param>
    private void SetActiveItem(int moveNumber, int selectItemIndex = -1)
    {
        // moveNumber is a relative step from the current slot, and selectItemIndex is an absolute
        // choice that overrides the step when it is non-negative.
        if (this.activeItem == false || this.activeItemArray == null || this.activeItemArray.Length == 0)
        {
            return;
        }

        //声明目标移动物槽索引
        int targetMoveItemIndex = this.moveItemIndex + moveNumber;
        //如果选择物槽索引在物槽数组范围，则目标移动物槽索引等于选择物槽索引
        if (selectItemIndex >= 0)
        {
            // Hover events pass an absolute index here, while Update passes only a step of -1 or
            // 1.
            targetMoveItemIndex = selectItemIndex;
        }
        //确保移动按钮索引不会超出数组边界
        targetMoveItemIndex = Mathf.Clamp(targetMoveItemIndex, 0, this.activeItemArray.Length - 1);

        //目标物槽不存在
        if (this.activeItemArray[targetMoveItemIndex] == false || this.activeItemArray[targetMoveItemIndex].gameObject.activeSelf == false)
        {
            // A hidden target, such as the lower slot in single-slot mode, leaves the cursor and
            // the dictionary unchanged.
            return;
        }

        //移动物品索引偏移后未超出数组范围
        this.moveItemIndex = targetMoveItemIndex;

        //更改物品键值对集合
        this.changePlayerWearItemDictionary[this.newWearItemA_Data] = this.playerWearItemIndex + this.moveItemIndex;
        //物品B数据存在
        if (this.newWearItemB_Data != null)
        {
            // Item B always takes the slot item A does not. Example: base 1 with the lower slot
            // selected maps A to 2 and B to 1, swapping their order. With no item B, only A moves.
            this.changePlayerWearItemDictionary[this.newWearItemB_Data] = this.playerWearItemIndex + 1 - this.moveItemIndex;
        }

        //设置目标物槽为激活物品的父节点
        this.activeItem.SetParent(this.activeItemArray[this.moveItemIndex]);
        this.activeItem.localPosition = Vector3.zero;
        this.activeItem.SetAsFirstSibling();

        //激活激活物品
        this.activeItem.gameObject.SetActive(true);

        //激活Tips图标存在、Tips图标数组不为空，且长度不为0
        if (activeTipsIcon && this.activeTipsIconArray != null && this.activeTipsIconArray.Length != 0)
        {
            // The tips icon follows the same index as the slot cursor, so activeTipsIconArray must
            // list the upper icon first, like activeItemArray.
            this.activeTipsIcon.SetParent(this.activeTipsIconArray[this.moveItemIndex]);
            this.activeTipsIcon.localPosition = Vector3.zero;
            this.activeTipsIcon.SetAsFirstSibling();

            //激活Tips图标
            this.activeTipsIcon.gameObject.SetActive(true);
        }

        //播放设置激活按钮、物品音效
        this.PlaySetActiveItemSound();
    }
}
