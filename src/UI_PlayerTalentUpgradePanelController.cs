/*
 * Runs the talent upgrade screen: a wrapping horizontal carousel of upgrade cards, the player's
 * crystal total, and key or pointer controls to scroll and spend crystals.
 * InitPlayerTalentUpgradePanel finds the controls, wires the side buttons, can move the
 * recovery-HP card to the front, and then lays out the cards. Each layout pass places the cards
 * around the center and marks the centered card as active. It also gives every card its save data
 * and description table. Holding confirm spends crystals on the active card through a named timer,
 * and cancel hides the panel and resumes the game.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using static ToolExpand;
using UnityEngine.EventSystems;

public class UI_PlayerTalentUpgradePanelController : UIController
{
    /// <summary>
    /// Child index of the card at the carousel center. It is -1 when no card is centered, and then
    /// upgrading is refused.
    /// </summary>
    private int activeIndex = -1;
    private RectTransform playerTalentUpgradeContent;
    private RectTransform leftButtonPanel;
    private RectTransform rightButtonPanel;
    private RectTransform activeItemImage;
    private RectTransform playerTalentUpgradeItem_MaxRecoveryHPItemCount;
    private Text text_PlayerCrystalCount;
    /// <summary>
    /// Scroll steps added up across presses. It is reset to 0 whenever its absolute value reaches
    /// the card count.
    /// </summary>
    private float totalOffsetIndex;

    protected override void Update()
    {
        //不是最上层时则禁止速度选项界面的操作
        for (int i = base.transform.parent.childCount - 1; i >= 0; i--)
        {
            // Siblings are scanned from the last one, which is drawn on top. If the first active
            // sibling is another panel, all input is ignored this frame.
            Transform uiTransform = base.transform.parent.GetChild(i);

            if (uiTransform.gameObject.activeSelf)
            {
                if (uiTransform != base.transform)
                {
                    return;
                }

                break;
            }
        }

        //取消按钮
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.取消);

        // The cancel release query's result is unused. A cancel press hides the panel and resumes
        // the game.
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.取消))
        {
            //取消升级
            ResumeGame();
        }

        //确认按钮
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.确认))
        {
            // Releasing confirm stops the timer that the press started.
            TimeExpand.StopCountdownTiming(this, "UpdatePlayerTalentUpgradeItem");
        }

        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.确认))
        {
            // Starts a timer named UpdatePlayerTalentUpgradeItem on unscaled delta time, so it
            // runs while the game is paused. Its callback spends one crystal on the active card.
            // The same name stops it on release or when spending fails.
            TimeExpand.StartCountdownTiming(this, null, "UpdatePlayerTalentUpgradeItem", 0.2f, -1, () =>
            {
                UpdatePlayerTalentUpgradeItem(1);
            }, null, null, null, null, 0.2f, TimeEnum.unscaledDeltaTime);
        }

        //方向键
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.左);
        // The direction release queries are polled but their results are unused.
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.右);

        // Direction keys replay the side buttons' PointerDown events, so keys and clicks share one
        // scrolling path.
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.左))
        {
            if (leftButtonPanel)
            {
                ToolExpand.GetEventTriggerEvent(leftButtonPanel.gameObject, EventTriggerType.PointerDown)?.Invoke(null);
            }
        }

        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.右))
        {
            if (rightButtonPanel)
            {
                ToolExpand.GetEventTriggerEvent(rightButtonPanel.gameObject, EventTriggerType.PointerDown)?.Invoke(null);
            }
        }
    }

    //初始化天赋升级事件
    public void InitPlayerTalentUpgradePanel()
    {
        // The labels and content are looked up on every call. The side buttons are looked up only
        // while uncached, so their triggers are added once.
        text_PlayerCrystalCount = this.GetChildControl<Text>("Text_PlayerCrystalCount");

        //获取组件
        playerTalentUpgradeContent = this.GetChildControl<RectTransform>("PlayerTalentUpgradeContent");
        // The highlight image is moved onto whichever card ends up centered.
        activeItemImage = this.GetChildControl<RectTransform>("ActiveItemImage");
        playerTalentUpgradeItem_MaxRecoveryHPItemCount = this.GetChildControl<RectTransform>("PlayerTalentUpgradeItem_MaxRecoveryHPItemCount");

        //左右滑动按钮事件
        if (!leftButtonPanel)
        {
            leftButtonPanel = this.GetChildControl<RectTransform>("LeftButtonPanel");

            if (leftButtonPanel)
            {
                ToolExpand.AddEventTrigger(leftButtonPanel.gameObject, EventTriggerType.PointerDown, (e) =>
                {
                    // Left adds +1 to the scroll, which moves every card one step right. Right
                    // adds -1.
                    UpdatePlayerTalentUpgradeItemPanel(1);
                });
            }
        }

        if (!rightButtonPanel)
        {
            rightButtonPanel = this.GetChildControl<RectTransform>("RightButtonPanel");

            if (rightButtonPanel)
            {
                ToolExpand.AddEventTrigger(rightButtonPanel.gameObject, EventTriggerType.PointerDown, (e) =>
                {
                    UpdatePlayerTalentUpgradeItemPanel(-1);
                });
            }
        }

        //更换升级道具Prefab
        if (playerTalentUpgradeItem_MaxRecoveryHPItemCount && playerTalentUpgradeContent && BaseSingleManage<PlayerManage>.Instance.PlayerData != null && BaseSingleManage<PlayerManage>.Instance.PlayerData.MaxRecoveryHPItemCount != null && BaseSingleManage<PlayerManage>.Instance.PlayerData.MaxRecoveryHPItemCount.CurrentMaxCostCrystalCount > 0)
        {
            // The recovery-HP card joins the carousel only when its data has a positive maximum
            // cost. Made the first child, it takes talent slot 0; otherwise it stays outside the
            // carousel and the card indices shift by one.
            playerTalentUpgradeItem_MaxRecoveryHPItemCount.SetParent(playerTalentUpgradeContent);

            playerTalentUpgradeItem_MaxRecoveryHPItemCount.SetAsFirstSibling();
        }

        //更新水晶数据
        UpdatePlayerCrystalCount();

        //设置升级内容
        if (playerTalentUpgradeContent)
        {
            // The layout runs with no scroll change, so it uses the current totalOffsetIndex.
            UpdatePlayerTalentUpgradeItemPanel();
        }
    }

    //更新天赋升级界面
    private void UpdatePlayerTalentUpgradeItemPanel(int offsetIndex = 0)
    {
        PlayerDataClass playeData = BaseSingleManage<PlayerManage>.Instance.PlayerData;

        // Nothing happens without player data or with an empty content.
        if (playeData != null && playerTalentUpgradeContent && playerTalentUpgradeContent.childCount > 0)
        {
            // The first child's width is used for every card.
            RectTransform itemRectTransform = playerTalentUpgradeContent.GetChild(0) as RectTransform;
            // Each step is the card width plus this spacing.
            float spaceWidth = 25f;
            float totalWidth = playerTalentUpgradeContent.childCount * (itemRectTransform.rect.width + spaceWidth);
            // The visible span is the wider of the content and its parent. Half of it is the
            // distance from the center beyond which a card wraps.
            float maxWidth = Mathf.Max((playerTalentUpgradeContent.parent as RectTransform).rect.width, playerTalentUpgradeContent.rect.width);
            float offsetWidth = maxWidth / 2;

            // Reset so that, if no card lands exactly at the center, no card is active and
            // upgrades are refused.
            activeIndex = -1;

            //设置内容大小
            playerTalentUpgradeContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Max(totalWidth, maxWidth));

            // The content width, set just above, fits all cards and is never narrower than the
            // visible span.
            totalOffsetIndex += offsetIndex;

            // Wraps the scroll. With 5 cards, five right presses reach -5 and reset to 0, which is
            // the same arrangement as the start.
            if (Mathf.Abs(totalOffsetIndex) >= playerTalentUpgradeContent.childCount)
            {
                totalOffsetIndex = 0;
            }

            //设置内容位置
            for (int i = 0; i < playerTalentUpgradeContent.childCount; i++)
            {
                // Example: 5 cards of width 175 give a step of 200, and a span of 800 gives a
                // limit of 400. With totalOffsetIndex -1, card 0 sits at -200 and card 1 at 0, so
                // card 1 becomes active. Card 4 at 600 exceeds 400 and wraps to -400.
                float positionOffset = (i + totalOffsetIndex) * (spaceWidth + itemRectTransform.rect.width);

                // A card beyond half the span moves a full carousel length to the other side, so
                // the row loops.
                if (Mathf.Abs(positionOffset) > offsetWidth)
                {
                    if (positionOffset > 0)
                    {
                        positionOffset -= playerTalentUpgradeContent.childCount * (spaceWidth + itemRectTransform.rect.width);
                    }
                    else
                    {
                        positionOffset += playerTalentUpgradeContent.childCount * (spaceWidth + itemRectTransform.rect.width);
                    }
                }

                RectTransform playerTalentUpgradeItemRectTransform = playerTalentUpgradeContent.GetChild(i).GetComponent<RectTransform>();
                playerTalentUpgradeItemRectTransform.anchoredPosition = new Vector2(positionOffset, 0);
                playerTalentUpgradeItemRectTransform.gameObject.SetActive(true);

                // Offsets are whole multiples of the step, so an exact comparison with 0 finds the
                // centered card, including one that reaches 0 after wrapping.
                if (positionOffset == 0)
                {
                    activeIndex = i;

                    if (activeItemImage)
                    {
                        // The highlight becomes the card's centered first child, so it renders
                        // behind the card's other children.
                        activeItemImage.SetParent(playerTalentUpgradeItemRectTransform);

                        activeItemImage.localPosition = Vector3.zero;

                        activeItemImage.SetAsFirstSibling();

                        activeItemImage.gameObject.SetActive(true);
                    }
                }

                UI_PlayerTalentUpgradeItemController playerTalentUpgradeItemController = ToolExpand.GetChildComponent<UI_PlayerTalentUpgradeItemController>(playerTalentUpgradeItemRectTransform);

                //更新升级道具数据
                if (playerTalentUpgradeItemController)
                {
                    PlayerTalentItemSaveFileDataClass playerTalentItemData = null;
                    Dictionary<int, string> playerTalentItemCurrentCountDescription = null;
                    UnityEngine.Events.UnityAction callBack = null;

                    // count picks the talent for this card.
                    int count = i;

                    // When the recovery-HP card is not in the carousel, child 0 holds talent 1.
                    if (playeData.MaxRecoveryHPItemCount == null || playeData.MaxRecoveryHPItemCount.CurrentMaxCostCrystalCount <= 0)
                    {
                        count = i + 1;
                    }

                    // Each case picks the save data, a description table keyed by the data's
                    // CurrentCount, and an optional callback. A count outside 0 to 5 leaves the
                    // data null, so the card draws nothing.
                    string itemTipTitle = string.Empty;
                    string maxLevelDescription = BaseSingleManage<LanguageManage>.Instance.Translate("已达到最高等级");

                    switch (count)
                    {
                        //提升恢复HP道具携带上限
                        case 0:
                            playerTalentItemData = playeData.MaxRecoveryHPItemCount;

                            itemTipTitle = BaseSingleManage<LanguageManage>.Instance.Translate("提升恢复HP道具携带上限");
                            // Descriptions exist for levels 3 to 6, and level 6 shows the
                            // max-level text.
                            playerTalentItemCurrentCountDescription = new Dictionary<int, string>()
                            {
                                { 3, itemTipTitle + "\n+1" },
                                { 4, itemTipTitle + "\n+2" },
                                { 5, itemTipTitle + "\n+3" },
                                { 6, itemTipTitle + "\n" + maxLevelDescription }
                            };
                            break;
                        //死亡保留金币最大数量
                        case 1:
                            playerTalentItemData = playeData.DeathKeepMoneyCount;

                            itemTipTitle = BaseSingleManage<LanguageManage>.Instance.Translate("死亡保留金币最大数量");
                            // Only CurrentCount values 0, 50 and 100 have descriptions. Any other
                            // value shows an empty description.
                            playerTalentItemCurrentCountDescription = new Dictionary<int, string>()
                            {
                                { 0, itemTipTitle + "\n+50" },
                                { 50, itemTipTitle + "\n+100" },
                                { 100, itemTipTitle + "\n" + maxLevelDescription }
                            };
                            break;
                        //开局额外武器选择
                        case 2:
                            playerTalentItemData = playeData.StartAdditionalWeaponCount;

                            itemTipTitle = BaseSingleManage<LanguageManage>.Instance.Translate("开局额外武器选择");
                            playerTalentItemCurrentCountDescription = new Dictionary<int, string>()
                            {
                                { 0, itemTipTitle + "\n+1" },
                                { 1, itemTipTitle + "\n+2" },
                                { 2, itemTipTitle + "\n+3" },
                                { 3, itemTipTitle + "\n+4" },
                                { 4, itemTipTitle + "\n" + maxLevelDescription }
                            };
                            // Looks up the scene's TransferStationPoint object and asks its room
                            // controller to create one more weapon. It does nothing if either is
                            // missing.
                            callBack = () =>
                            {
                                GameObject transfetStationPointObj = GameObject.Find("TransferStationPoint");

                                if (!transfetStationPointObj)
                                {
                                    return;
                                }

                                TransferStationRoomController transferStationRoomController = transfetStationPointObj.GetComponent<TransferStationRoomController>();

                                if (!transferStationRoomController)
                                {
                                    return;
                                }

                                //创建新的额外增加武器
                                transferStationRoomController.CreatePlayerAdditionalWearItem(1, ItemTypeEnum.武器);
                            };
                            break;
                        //开局额外道具选择
                        case 3:
                            playerTalentItemData = playeData.StartAdditionalItemCount;

                            itemTipTitle = BaseSingleManage<LanguageManage>.Instance.Translate("开局额外道具选择");
                            playerTalentItemCurrentCountDescription = new Dictionary<int, string>()
                            {
                                { 0, itemTipTitle + "\n+1" },
                                { 1, itemTipTitle + "\n+2" },
                                { 2, itemTipTitle + "\n+3" },
                                { 3, itemTipTitle + "\n+4" },
                                { 4, itemTipTitle + "\n" + maxLevelDescription }
                            };
                            // Same lookup as the weapon case, but it creates one more item
                            // instead.
                            callBack = () =>
                            {
                                GameObject transfetStationPointObj = GameObject.Find("TransferStationPoint");

                                if (!transfetStationPointObj)
                                {
                                    return;
                                }

                                TransferStationRoomController transferStationRoomController = transfetStationPointObj.GetComponent<TransferStationRoomController>();

                                if (!transferStationRoomController)
                                {
                                    return;
                                }

                                //创建新的额外增加道具
                                transferStationRoomController.CreatePlayerAdditionalWearItem(1, ItemTypeEnum.道具);
                            };
                            break;
                        //背包额外携带武器
                        case 4:
                            playerTalentItemData = playeData.TakeAdditionalWeaponCount;

                            itemTipTitle = BaseSingleManage<LanguageManage>.Instance.Translate("背包额外携带武器");
                            playerTalentItemCurrentCountDescription = new Dictionary<int, string>()
                            {
                                { 0, itemTipTitle + "\n+1" },
                                { 1, itemTipTitle + "\n+2" },
                                { 2, itemTipTitle + "\n" + maxLevelDescription }
                            };
                            // Refreshes the weapon bag UI.
                            callBack = () =>
                            {
                                //更新装备背包界面
                                BaseSingleManage<PlayerManage>.Instance.UpdateWeaponBagUI();
                            };
                            break;
                        //提升属性携带上限
                        case 5:
                            playerTalentItemData = playeData.MaxAdditionalAttributeCount;

                            itemTipTitle = BaseSingleManage<LanguageManage>.Instance.Translate("提升属性携带上限");
                            // Descriptions cover levels 2 to 6, and this talent passes no
                            // callback.
                            playerTalentItemCurrentCountDescription = new Dictionary<int, string>()
                            {
                                { 2, itemTipTitle + "\n+1" },
                                { 3, itemTipTitle + "\n+2" },
                                { 4, itemTipTitle + "\n+3" },
                                { 5, itemTipTitle + "\n+4" },
                                { 6, itemTipTitle + "\n" + maxLevelDescription }
                            };
                            break;
                    }

                    // Runs for every card on each layout pass, so all cards are redrawn after each
                    // scroll.
                    playerTalentUpgradeItemController.UpdatePlayerTalentUpgradeItem(playerTalentItemData, playerTalentItemCurrentCountDescription, callBack);
                }
            }
        }
    }

    //更新天赋升级道具
    private void UpdatePlayerTalentUpgradeItem(int addCount = 0)
    {
        // Refuses when the player manager or its data is missing, or when crystals are fewer than
        // the amount. These early returns neither stop the timer nor play the click sound.
        if (!BaseSingleManage<PlayerManage>.IsExistInstance || BaseSingleManage<PlayerManage>.Instance.PlayerData == null || BaseSingleManage<PlayerManage>.Instance.PlayerData.CrystalCount < addCount)
        {
            return;
        }

        // Requires a centered card from the last layout pass with a valid child index.
        if (activeIndex < 0 || !playerTalentUpgradeContent || playerTalentUpgradeContent.childCount <= 0 || activeIndex >= playerTalentUpgradeContent.childCount)
        {
            return;
        }

        Transform activeItemTransform = playerTalentUpgradeContent.GetChild(activeIndex);

        //判断激活的升级道具是否存在
        if (!activeItemTransform)
        {
            return;
        }

        UI_PlayerTalentUpgradeItemController playerTalentUpgradeItemController = ToolExpand.GetChildComponent<UI_PlayerTalentUpgradeItemController>(activeItemTransform);

        // Without an item controller nothing is spent. On success the player's crystals drop by
        // the same amount and the label is redrawn. On failure, such as a maxed card or a zero
        // amount, the named timer is stopped.
        if (!playerTalentUpgradeItemController)
        {
            return;
        }

        //升级道具数据扣除水晶
        if (playerTalentUpgradeItemController.UpdatePlayerTalentItemDataCostCrystal(addCount))
        {
            //更新玩家水晶数量
            BaseSingleManage<PlayerManage>.Instance.UpdateCrystalCountData(-addCount);

            //更新水晶数据
            UpdatePlayerCrystalCount();
        }
        else
        {
            //停止升级（等级超限）
            TimeExpand.StopCountdownTiming(this, "UpdatePlayerTalentUpgradeItem");
        }

        // The click sound plays whether or not crystals were spent.
        PlayButtonClickSound();
    }

    //更新水晶显示
    private void UpdatePlayerCrystalCount()
    {
        if (!text_PlayerCrystalCount)
        {
            return;
        }

        // Reads the total from PlayerManage, which UpdateCrystalCountData has just changed.
        text_PlayerCrystalCount.text = BaseSingleManage<PlayerManage>.Instance.PlayerData.CrystalCount.ToString();
    }

    //恢复游戏
    public void ResumeGame()
    {
        //显示隐藏界面
        ShowHidePanel(false);

        //恢复游戏
        BaseSingleManage<GameManage>.Instance.ResumeGame(true);
    }
}
