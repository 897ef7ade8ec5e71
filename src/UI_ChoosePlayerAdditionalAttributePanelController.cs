/*
 * Runs the panel where the player takes one of the additional attributes offered in the
 * interactive controller's RandomMapTreasureBoxData, with keyboard and mouse driving the same
 * cards. InitChoosePlayerAdditionalAttributePanel caches child controls and the controller, then
 * UpdateChoosePlayerAdditionalAttributePanel refreshes the reroll button and rebuilds pooled
 * cards. activeItemList and moveItemIndex are shared by Update, SetActiveItem and ButtonClick: a
 * highlight object sits under the card at that index, and confirm invokes that card's click
 * trigger. A click either applies the attribute and calls EndChoose, or opens the change panel
 * with EndChoose as its callback; ResetRandom spends money to reroll and rebuild the cards.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// UI控制器（玩家附加属性选择面板）
/// </summary>
public class UI_ChoosePlayerAdditionalAttributePanelController : UIController
{
    #region 字段

    /// <summary>
    /// 选择属性项内容
    /// </summary>
    RectTransform choosePlayerAdditionalAttributeItemContent;
    /// <summary>
    /// 活动对象列表
    /// </summary>
    List<GameObject> activeItemList = new List<GameObject>();
    /// <summary>
    /// 活动对象
    /// </summary>
    RectTransform activeItem;
    /// <summary>
    /// 重新随机变更按钮
    /// </summary>
    RectTransform resetRandomButton;
    /// <summary>
    /// 重新随机变更成本
    /// </summary>
    int resetRandomCostMoney = 100;
    /// <summary>
    /// 大小适配器(选择玩家属性物品内容)
    /// </summary>
    ContentSizeFitter contentSizeFitter_ChooseItemContent;
    /// <summary>
    /// 重新随机变更按钮面板画布组
    /// </summary>
    CanvasGroup resetRandomButtonPanelCanvasGroup;
    /// <summary>
    /// 变更成本文本
    /// </summary>
    Text text_ResetRandomCostMoney;
    /// <summary>
    /// 当前交互控制器
    /// </summary>
    ChoosePlayerAdditionalAttributeInteractiveController currentInteractiveController;
    /// <summary>
    /// 移动物品索引
    /// </summary>
    int moveItemIndex = 0;

    #endregion

    #region 选择玩家附加属性选择面板

    /// <summary>
    /// 编辑器函数
    /// </summary>
    protected override void Update()
    {
        //前置面板未关闭
        for (int a = (transform.parent.childCount - 1); a >= 0; a--)
        {
            // Scans the parent's children from last to first; in Unity UI later siblings draw on
            // top, so the first active one found is the topmost panel, and if it is not this panel
            // the frame's input is ignored.
            Transform transform = this.transform.parent.GetChild(a);
            if (transform.gameObject.activeSelf)
            {
                if (transform != this.transform)
                {
                    return;
                }
                break;
            }
        }

        //抬起继续游戏（取消）
        bool isKeyUpResumeGame = BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.取消);

        //按下继续游戏（取消）
        bool isKeyDownResumeGame = BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.取消);
        // Cancel only closes the panel; EndChoose is not called, so the interaction is not ended
        // here.
        if (isKeyDownResumeGame)
        {
            ResumeGame();
        }

        //抬起点击选择项
        bool isKeyUpChooseItem = BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.确认);

        //按下点击选择项
        bool isKeyDownChooseItem = BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.确认);
        // Confirm acts on the highlighted card by running its click handler through ButtonClick.
        if (isKeyDownChooseItem)
        {
            ButtonClick();
        }

        //抬起向左移动
        bool isKeyUpMoveLeft = BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.左);
        //抬起向右移动
        bool isKeyUpMoveRight = BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.右);

        //按下向左移动
        bool isKeyDownMoveLeft = BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.左);
        if (isKeyDownMoveLeft)
        {
            // The index may go to -1 or past the last card here; SetActiveItem clamps it, so
            // pressing left on the first card stays there.
            moveItemIndex--;
            SetActiveItem();
        }

        //按下向右移动
        bool isKeyDownMoveRight = BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.右);
        if (isKeyDownMoveRight)
        {
            moveItemIndex++;
            SetActiveItem();
        }

        //抬起随机变更属性
        bool isKeyUpResetRandom = BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.互动);
        //按下随机变更属性
        bool isKeyDownResetRandom = BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.互动);
        // The interact control rerolls; ResetRandom checks the same conditions as the reroll
        // button, so the key works only when the button would.
        if (isKeyDownResetRandom)
        {
            //随机变更玩家属性
            ResetRandom();
        }
    }

    /// <summary>
    /// 初始化选择玩家附加属性选择面板
    /// </summary>
    /// <param name="interactiveController">可交互控制器</param>
    public void InitChoosePlayerAdditionalAttributePanel(ChoosePlayerAdditionalAttributeInteractiveController interactiveController)
    {
        //组件赋值（玩家附加属性内容项）
        choosePlayerAdditionalAttributeItemContent = GetChildControl<RectTransform>("ChoosePlayerAdditionalAttributeItemContent");
        //组件赋值（活动项）
        activeItem = GetChildControl<RectTransform>("ActiveItem");
        //组件赋值（选择属性物品并排大小内容）
        contentSizeFitter_ChooseItemContent = GetChildControl<ContentSizeFitter>("ChoosePlayerAdditionalAttributeItemContent");
        //变更成本文本
        text_ResetRandomCostMoney = GetChildControl<Text>("Text_ResetRandomCostMoney");
        //重新随机变更按钮
        resetRandomButton = GetChildControl<RectTransform>("ResetRandomButton");
        //重新随机变更按钮面板画布组
        resetRandomButtonPanelCanvasGroup = GetChildControl<CanvasGroup>("ResetRandomButtonPanel");

        //当前互动控制器
        currentInteractiveController = interactiveController;

        //更新选择玩家附加属性选择面板
        UpdateChoosePlayerAdditionalAttributePanel();
    }

    /// <summary>
    /// 更新选择玩家附加属性选择面板
    /// </summary>
    void UpdateChoosePlayerAdditionalAttributePanel()
    {
        //附加属性物品列表为空
        if (currentInteractiveController == null || currentInteractiveController.RandomMapTreasureBoxData == null)
        {
            // Nothing is shown without a controller or its box data; since EndChoose clears the
            // controller, later calls then do nothing.
            return;
        }

        //重新随机变更按钮
        if (resetRandomButton && BaseSingleManage<PlayerManage>.Instance.PlayerData != null)
        {
            PlayerDataClass playerData = BaseSingleManage<PlayerManage>.Instance.PlayerData;
            // A reroll needs rerolls left in the box data, money of at least the cost (100 as
            // initialised), and a maximum attribute count that exists and is above zero; with one
            // reroll left, 150 money enables it and 80 does not.
            bool active = currentInteractiveController.RandomMapTreasureBoxData.AllowRandomCount > 0 && playerData.MoneyCount >= resetRandomCostMoney && playerData.MaxAdditionalAttributeCount != null && playerData.MaxAdditionalAttributeCount.CurrentCount > 0;
            //移除游戏信息界面事件
            ToolExpand.RemoveAllEventTrigger(resetRandomButton.gameObject);
            // The click trigger is removed on every refresh and added back only when available, so
            // a disabled button does nothing and refreshes never stack handlers.
            if (active)
            {
                ToolExpand.AddEventTrigger(resetRandomButton.gameObject, EventTriggerType.PointerClick, (eventData) => { ResetRandom(); });
            }
            if (resetRandomButtonPanelCanvasGroup)
            {
                resetRandomButtonPanelCanvasGroup.alpha = active ? 1 : 0.5f;
            }
            if (text_ResetRandomCostMoney)
            {
                text_ResetRandomCostMoney.text = resetRandomCostMoney.ToString();
                // The cost text turns red whenever money is short, even when the button is also
                // disabled for another reason.
                text_ResetRandomCostMoney.color = playerData.MoneyCount >= resetRandomCostMoney ? Color.yellow : Color.red;
            }
        }

        List<PlayerAdditionalAttributeItemSaveFileDataClass> currentInteractiveControllerAdditionalAttributeItemList = currentInteractiveController.RandomMapTreasureBoxData.PlayerAdditionalAttributeItemList;

        // No cards are rebuilt when the holder is missing or nothing is offered, so the cards
        // already there stay on screen.
        if (!choosePlayerAdditionalAttributeItemContent || currentInteractiveControllerAdditionalAttributeItemList == null || currentInteractiveControllerAdditionalAttributeItemList.Count <= 0)
        {
            return;
        }

        string prefabsResourcePath = "Prefabs/UI/UI_ChoosePlayerAdditionalAttributeItem";
        //隐藏所有选择项内容
        while (choosePlayerAdditionalAttributeItemContent.childCount > 0)
        {
            // Always pushes child 0 until none remain, so the loop ends only if each Push takes
            // that child out of the holder.
            BaseSingleManage<PoolManage>.Instance.Push(prefabsResourcePath, choosePlayerAdditionalAttributeItemContent.GetChild(0).gameObject);
        }
        //清空活动对象列表
        if (activeItemList == null)
        {
            activeItemList = new List<GameObject>();
        }
        else
        {
            // The list is filled again as pooled cards arrive in the Get callback below.
            activeItemList.Clear();
        }

        //玩家固定附加属性列表
        List<PlayerAdditionalAttributeItemSaveFileDataClass> playerAdditionalAttributeItemList = BaseSingleManage<PlayerManage>.Instance.PlayerControl.FixedTotalPlayerAdditionalAttributeItemList;

        for (int i = 0; i < currentInteractiveController.RandomMapTreasureBoxData.PlayerAdditionalAttributeItemList.Count; i++)
        {
            // Only offered items whose name matches an entry in the player's fixed attribute list
            // get a card, and that fixed entry, not the offered one, is shown and applied;
            // unmatched items are skipped, so there can be fewer cards than offered items.
            PlayerAdditionalAttributeItemSaveFileDataClass playerAdditionalAttributeItem = playerAdditionalAttributeItemList.Find(item => item.AttributeItemName == currentInteractiveControllerAdditionalAttributeItemList[i].AttributeItemName);
            if (playerAdditionalAttributeItem != null)
            {
                BaseSingleManage<PoolManage>.Instance.Get<GameObject>(prefabsResourcePath, Vector3.negativeInfinity, (go) =>
                {
                    if (!go)
                    {
                        return;
                    }
                    // Passing false to SetParent keeps the prefab's local layout under the holder,
                    // and the scale is forced to one.
                    go.transform.SetParent(choosePlayerAdditionalAttributeItemContent, false);
                    go.transform.localScale = Vector3.one;
                    go.SetActive(true);
                    UI_ChoosePlayerAdditionalAttributeItemController choosePlayerAdditionalAttributeItem = go.GetComponent<UI_ChoosePlayerAdditionalAttributeItemController>();
                    if (!choosePlayerAdditionalAttributeItem)
                    {
                        return;
                    }
                    choosePlayerAdditionalAttributeItem.InitChoosePlayerAdditionalAttributeItem(playerAdditionalAttributeItem);
                    //移除游戏信息界面事件
                    ToolExpand.RemoveAllEventTrigger(choosePlayerAdditionalAttributeItem.gameObject);
                    // Hovering with the mouse moves the highlight to this card and sets
                    // moveItemIndex to match, keeping mouse and keyboard selection in step.
                    ToolExpand.AddEventTrigger(choosePlayerAdditionalAttributeItem.gameObject, EventTriggerType.PointerEnter, (eventData) => { SetActiveItem(choosePlayerAdditionalAttributeItem.gameObject); });
                    ToolExpand.AddEventTrigger(choosePlayerAdditionalAttributeItem.gameObject, EventTriggerType.PointerClick, (eventData) =>
                    {
                        if (playerAdditionalAttributeItem == null || !BaseSingleManage<PlayerManage>.IsExistInstance)
                        {
                            return;
                        }
                        PlayerDataClass playerData = BaseSingleManage<PlayerManage>.Instance.PlayerData;
                        if (playerData == null || playerData.PlayerAdditionalAttribute == null)
                        {
                            return;
                        }
                        PlayerTalentItemSaveFileDataClass maxAdditionalAttributeCount = playerData.MaxAdditionalAttributeCount;
                        if (maxAdditionalAttributeCount == null)
                        {
                            return;
                        }
                        int checkPlayerAdditionalAttributeItemCount = 0;
                        // Counts the attributes already checked in the fixed list; once that count
                        // reaches the maximum, the change panel opens instead of adding the item.
                        // With a maximum of 3, three checked items open it and two add the item
                        // directly.
                        List<PlayerAdditionalAttributeItemSaveFileDataClass> checkPlayerAdditionalAttributeItemList = BaseSingleManage<PlayerManage>.Instance.PlayerControl.FixedTotalPlayerAdditionalAttributeItemList.FindAll(item => { return item.IsAttributeItemCheck; });
                        if (checkPlayerAdditionalAttributeItemList != null)
                        {
                            checkPlayerAdditionalAttributeItemCount = checkPlayerAdditionalAttributeItemList.Count;
                        }
                        //可随机选取玩家属性数量不够
                        if (checkPlayerAdditionalAttributeItemCount >= maxAdditionalAttributeCount.CurrentCount)
                        {
                            //替换加载属性选择面板
                            BaseSingleManage<GameManage>.Instance.ShowChangePlayerAdditionalAttributeItemPanel(playerAdditionalAttributeItem, EndChoose);
                        }
                        else
                        {
                            if (BaseSingleManage<PlayerManage>.Instance.PlayerControl)
                            {
                                BaseSingleManage<PlayerManage>.Instance.PlayerControl.UpdatePlayerAdditionalAttribute(false, playerAdditionalAttributeItem);
                            }
                            EndChoose();
                        }
                    });
                    activeItemList.Add(choosePlayerAdditionalAttributeItem.gameObject);
                    //只有一个玩家属性项默认选择
                    if (activeItemList.Count == 1)
                    {
                        // The default highlight is recomputed as each card arrives and ends on the
                        // middle card: four cards give index 2, three give 1, one gives 0.
                        moveItemIndex = 0;
                        SetActiveItem(activeItemList[0]);
                    }
                    //有多个玩家属性项默认选择类表中间的一个
                    if (activeItemList.Count > 1)
                    {
                        moveItemIndex = activeItemList.Count / 2;
                        SetActiveItem(activeItemList[moveItemIndex]);
                    }
                    //大小适配器
                    if (contentSizeFitter_ChooseItemContent)
                    {
                        // The holder takes its preferred width unless the cards would be narrower
                        // than its parent, in which case it is stretched to the parent's width:
                        // cards 200 wide with three offered items need 600, less than an 800
                        // parent, so the holder becomes 800. The offered item count is used, not
                        // the number of cards built.
                        contentSizeFitter_ChooseItemContent.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
                        float width = (choosePlayerAdditionalAttributeItemContent.parent as RectTransform).rect.width;
                        if (((choosePlayerAdditionalAttributeItem.transform as RectTransform).rect.width * currentInteractiveController.RandomMapTreasureBoxData.PlayerAdditionalAttributeItemList.Count) < width)
                        {
                            contentSizeFitter_ChooseItemContent.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
                            choosePlayerAdditionalAttributeItemContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
                        }
                    }
                });
            }
        }
    }

    /// <summary>
    /// 设置活动对象
    /// </summary>
    /// <param name="selectItem">选择对象</param>
    void SetActiveItem(GameObject selectItem = null)
    {
        //检测
        if (!activeItem || activeItemList == null || activeItemList.Count <= 0)
        {
            return;
        }

        // A hovered card sets the index from its list position; a card not in the list gives -1,
        // which the clamp turns into 0. Without a card, the index set by the arrow keys is used.
        if (selectItem != null)
        {
            moveItemIndex = activeItemList.IndexOf(selectItem);
        }

        // With three cards, -1 becomes 0 and 3 becomes 2.
        moveItemIndex = Mathf.Clamp(moveItemIndex, 0, activeItemList.Count - 1);
        if (!activeItemList[moveItemIndex])
        {
            return;
        }
        // The highlight is placed at the centre of the chosen card and made its first child, so it
        // draws behind the card's other children.
        activeItem.SetParent(activeItemList[moveItemIndex].transform);
        activeItem.localPosition = Vector3.zero;
        activeItem.SetAsFirstSibling();
        activeItem.gameObject.SetActive(true);

        PlaySetActiveItemSound();
    }

    /// <summary>
    /// 选择属性项
    /// </summary>
    void ButtonClick()
    {
        // Guards an index left out of range: pressing left with no cards leaves it at -1, because
        // SetActiveItem returns before clamping. The card's PointerClick event is then invoked
        // with null data, which the click handler never reads.
        if (moveItemIndex < 0 || activeItemList == null || moveItemIndex >= activeItemList.Count)
        {
            return;
        }

        //有游戏信息对象
        if (activeItemList[moveItemIndex])
        {
            //获取事件触发条件
            UnityEvent<BaseEventData> unityEventBaseData = ToolExpand.GetEventTriggerEvent(activeItemList[moveItemIndex], EventTriggerType.PointerClick);
            //触发事件
            unityEventBaseData?.Invoke(null);
        }
    }

    /// <summary>
    /// 随机变更玩家附加属性
    /// </summary>
    void ResetRandom()
    {
        // The interact key reaches this method without the button, so the button's conditions are
        // checked again here; the controller cleared by EndChoose also stops any reroll.
        if (!BaseSingleManage<PlayerManage>.IsExistInstance || !currentInteractiveController)
        {
            return;
        }
        PlayerDataClass playerData = BaseSingleManage<PlayerManage>.Instance.PlayerData;
        bool active = currentInteractiveController.RandomMapTreasureBoxData.AllowRandomCount > 0 && playerData.MoneyCount >= resetRandomCostMoney && playerData.MaxAdditionalAttributeCount != null && playerData.MaxAdditionalAttributeCount.CurrentCount > 0;
        if (!active)
        {
            return;
        }

        //更新玩家金币数据
        BaseSingleManage<PlayerManage>.Instance.UpdateMoneyCountData(-resetRandomCostMoney);

        //随机挑选玩家附加属性
        currentInteractiveController.RandomChoosePlayerAdditionalAttributeItem();
        //更新选择玩家附加属性选择面板
        UpdateChoosePlayerAdditionalAttributePanel();
    }

    /// <summary>
    /// 结束选择
    /// </summary>
    void EndChoose()
    {
        if (currentInteractiveController)
        {
            currentInteractiveController.EndInteractive();
        }
        // Clearing the controller after ending the interaction makes later refreshes and rerolls
        // return early instead of acting on a finished interaction.
        currentInteractiveController = null;
        ResumeGame();
    }

    /// <summary>
    /// 继续游戏
    /// </summary>
    public void ResumeGame()
    {
        //显示/关闭面板
        ShowHidePanel(false);
        //重置操作
        BaseSingleManage<GameManage>.Instance.ResumeGame(true);
    }

    #endregion
}
