/*
 * Runs the skin-unlock panel as a horizontal carousel of unlock cards that the player pays
 * crystals into. InitUnlockWearItemPanel returns existing cards to the pool and requests one card
 * for each record that is obtained but not fully paid, registering each arriving card in a
 * dictionary and relaying out the carousel. UpdateUnlockWearItemPanel places cards around the
 * centre with wrap-around and marks the centred card as active. Update reads input only while this
 * panel is the topmost active sibling; holding confirm keeps calling UpdateUnlockWearItem, which
 * pays one crystal into the active card and rebuilds the panel once the skin unlocks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// UI皮肤解锁面板控制器
/// </summary>
public class UI_UnlockWearItemPanelController : UIController
{
    /// <summary>
    /// 解锁皮肤内容面板
    /// </summary>
    private RectTransform unlockWearItemContentPanel;

    /// <summary>
    /// 左按钮面板(解锁解锁界面)
    /// </summary>
    private RectTransform leftButtonPanel;

    /// <summary>
    /// 右按钮面板(解锁解锁界面)
    /// </summary>
    private RectTransform rightButtonPanel;

    /// <summary>
    /// 激活的物体图片
    /// </summary>
    private RectTransform activeItemImage;

    /// <summary>
    /// 玩家水晶数文本信息
    /// </summary>
    private Text text_PlayerCrystalCount;

    /// <summary>
    /// 总偏移下标值
    /// </summary>
    private float totalOffsetIndex;

    /// <summary>
    /// 激活项下标
    /// </summary>
    private int activeIndex = -1;
    /// <summary>
    /// 解锁皮肤项集合
    /// </summary>
    private Dictionary<GameObject, UI_UnlockWearItemController> unlockWearItemDictionary = new Dictionary<GameObject, UI_UnlockWearItemController>();

    protected override void Update()
    {
        //比较层级,判断是否为最后一个面板
        for (int i = transform.parent.childCount - 1; i >= 0; i--)
        {
            // Siblings are scanned from the last child backwards; the first active one found must
            // be this panel, otherwise another panel is drawn on top and this frame's input is
            // left to it.
            Transform childTransform = transform.parent.GetChild(i);

            //如果当前物体激活则比较对象是否相同,相同继续判断,不同直接返回
            if (childTransform.gameObject.activeSelf)
            {
                //相同退出循环
                if (childTransform == transform)
                {
                    break;
                }

                //不同直接返回
                else
                {
                    return;
                }
            }
        }

        // The release state of cancel is queried and its result discarded before the press check;
        // the same pattern is repeated for left and right below.
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.取消);

        //关闭
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.取消))
        {
            ResumeGame();
        }

        //长按
        //停止倒计时
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.确认))
        {
            // Releasing confirm stops the timer registered under the name UpdateUnlockWearItem,
            // which ends a long press.
            ToolExpand.TimeExpand.StopCountdownTiming(this, "UpdateUnlockWearItem");
        }

        //开始倒计时
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.确认))
        {
            // Pressing confirm starts a timer under that same name whose callback pays one crystal
            // through UpdateUnlockWearItem(1); both the release handler above and a completed
            // unlock stop it by this name.
            ToolExpand.TimeExpand.StartCountdownTiming(this, null, "UpdateUnlockWearItem", 0.2f, -1, () =>
            {
                UpdateUnlockWearItem(1);
            }, null, null, null, null, 0.2f, TimeEnum.unscaledDeltaTime);
        }

        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.左);

        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.右);

        //上一个
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.左))
        {
            if (leftButtonPanel)
            {
                // Keyboard or pad navigation replays the click handler registered on the arrow
                // panel, invoking it with a null event; if no handler is found the
                // null-conditional call does nothing.
                leftButtonPanel.gameObject.GetEventTriggerEvent(EventTriggerType.PointerClick)?.Invoke(null);
            }
        }

        //下一个
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.右))
        {
            if (rightButtonPanel)
            {
                rightButtonPanel.gameObject.GetEventTriggerEvent(EventTriggerType.PointerClick)?.Invoke(null);
            }
        }
    }

    /// <summary>
    /// 初始化解锁UI面板
    /// </summary>
    public void InitUnlockWearItemPanel()
    {
        //组件赋值
        text_PlayerCrystalCount = GetChildControl<Text>("Text_PlayerCrystalCount");
        unlockWearItemContentPanel = GetChildControl<RectTransform>("UnlockWearItemContentPanel");
        activeItemImage = GetChildControl<RectTransform>("ActiveItemImage");
        
        //左右按钮面板
        if (!leftButtonPanel)
        {
            // The arrow handlers are attached only while the field is still empty, so calling this
            // initializer again on every rebuild does not stack duplicate listeners.
            leftButtonPanel = GetChildControl<RectTransform>("LeftButtonPanel");
            if (leftButtonPanel)
            {
                ToolExpand.AddEventTrigger(leftButtonPanel.gameObject, EventTriggerType.PointerClick, (e) =>
                {
                    // Left passes +1, which moves every card one slot to the right and brings the
                    // card that sat left of centre into the centre.
                    UpdateUnlockWearItemPanel(1);
                });
            }
        }
        if (!rightButtonPanel)
        {
            rightButtonPanel = GetChildControl<RectTransform>("RightButtonPanel");
            if (rightButtonPanel)
            {
                ToolExpand.AddEventTrigger(rightButtonPanel.gameObject, EventTriggerType.PointerClick, (e) =>
                {
                    // Right passes -1, moving every card one slot left so the card that sat right
                    // of centre reaches the centre.
                    UpdateUnlockWearItemPanel(-1);
                });
            }
        }

        //玩家水晶数
        UpdatePlayerCrystalCount();

        if (unlockWearItemContentPanel)
        {
            //清除集合
            unlockWearItemDictionary.Clear();

            //解锁皮肤面板的已有解锁皮肤项回收到对象池
            if (unlockWearItemContentPanel.childCount > 0)
            {
                // Counting down from the last child keeps the indices of children not yet pushed
                // unchanged even if the pool detaches each pushed object.
                for (int i = unlockWearItemContentPanel.childCount - 1; i >= 0; i--)
                {
                    //对象池推出到节点面板
                    BaseSingleManage<PoolManage>.Instance.Push("Prefabs/UI/UI_UnlockWearItem", unlockWearItemContentPanel.GetChild(i).gameObject);
                }
            }

            //消除激活物体图片
            if (activeItemImage)
            {
                // The highlight stays hidden until a layout pass finds a card exactly at the
                // centre.
                activeItemImage.gameObject.SetActive(false);
            }

            //创建在未获得道具数据中的数据
            if (BaseSingleManage<GameManage>.IsExistInstance)
            {
                //未解锁的皮肤数据集合
                var totalNeedUnlockItemData = BaseSingleManage<GameManage>.Instance.TotalNeedUnlockItemData;
                // A record gets a card only when it is obtained and still short of its crystal
                // cost; UpdateUnlockWearItem uses the same test to decide whether to close the
                // panel after an unlock.
                if (totalNeedUnlockItemData != null && totalNeedUnlockItemData.Count > 0)
                {
                    //每个皮肤数据创建解锁皮肤项
                    foreach (var unlockWearItemData in totalNeedUnlockItemData)
                    {
                        //已拥有的皮肤,且已消耗的水晶数量小于解锁所需水晶数
                        if (unlockWearItemData.IsHadGet && unlockWearItemData.CurrentCostCrystalCount < unlockWearItemData.UnlockCrystalCount)
                        {
                            //对象池获取解锁皮肤项物体
                            BaseSingleManage<PoolManage>.Instance.Get<GameObject>("Prefabs/UI/UI_UnlockWearItem", Vector3.negativeInfinity, (go) =>
                            {
                                //无物体返回
                                if (!go) return;

                                //物体设置
                                go.transform.SetParent(unlockWearItemContentPanel, false);
                                go.transform.localPosition = Vector3.zero;
                                go.transform.localScale = Vector3.one;

                                //刷新解锁皮肤项信息
                                var unlockWearItem = go.transform.GetChildComponent<UI_UnlockWearItemController>();
                                if (unlockWearItem)
                                {
                                    // The card keeps the record it was given, and
                                    // UpdateUnlockWearItem later reads it back through this
                                    // dictionary, keyed by the card's GameObject.
                                    unlockWearItem.UpdateUnlockWearItem(unlockWearItemData);

                                    //添加到物体集合中
                                    if (!unlockWearItemDictionary.ContainsKey(go))
                                    {
                                        unlockWearItemDictionary.Add(go, unlockWearItem);
                                    }
                                }
                                // Layout runs once per delivered card, so positions and the active
                                // index are recomputed as each card arrives; no offset is passed,
                                // so the current rotation is kept.
                                UpdateUnlockWearItemPanel();
                            });
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 更新解锁皮肤面板
    /// </summary>
    /// <param name="offsetIndex">偏移下标值</param>
    private void UpdateUnlockWearItemPanel(int offsetIndex = 0)
    {
        //解锁皮肤内容面板存在且有子物体
        if (unlockWearItemContentPanel && unlockWearItemContentPanel.childCount > 0)
        {
            //皮肤项,设置宽度,左右间隙
            var unlockWearItem = unlockWearItemContentPanel.GetChild(0) as RectTransform;
            // Slot width is the first card's width plus a fixed 25-unit gap, and that one width is
            // used for every card.
            float leftRightGapWidth = 25.0f;

            float unlockWearItemPanelWidth = unlockWearItemContentPanel.childCount * (unlockWearItem.rect.width + leftRightGapWidth);
            //解锁皮肤面板宽度
            float maxPanelWidth = Mathf.Max((unlockWearItemContentPanel.parent as RectTransform).rect.width, unlockWearItemContentPanel.rect.width);
            // centerWidth is half of the larger of the parent's width and the content panel's own
            // width, and is the distance beyond which a card wraps to the other side.
            float centerWidth = maxPanelWidth / 2.0f;

            //默认当前激活索引为-1,用来判断是否无解锁物体
            activeIndex = -1;

            //解锁皮肤内容面板设置,宽度,总变化下标值
            unlockWearItemContentPanel.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Max(unlockWearItemPanelWidth, maxPanelWidth));
            // The offset accumulates across arrow presses and returns to zero once its magnitude
            // reaches the card count; with 4 cards, four right presses give -1, -2, -3, then -4,
            // which resets to 0.
            totalOffsetIndex += offsetIndex;

            //如果累加的偏移量值大于等于总偏移量个数,则重置总偏移量为0
            if (Mathf.Abs(totalOffsetIndex) >= unlockWearItemContentPanel.childCount)
            {
                totalOffsetIndex = 0;
            }

            //皮肤项设置
            for (int i = 0; i < unlockWearItemContentPanel.childCount; i++)
            {
                //实时判断到0节点的距离,大于中心位置宽度,切换方向防止,防止左右距离而导致物体会集合在一个区间
                float currentOffsetWidth = (i + totalOffsetIndex) * (leftRightGapWidth + unlockWearItem.rect.width);
                // Example with 4 cards, slot width 100, centerWidth 200 and offset 0: raw
                // positions are 0, 100, 200, 300; only 300 exceeds 200 and wraps to 300 - 400 =
                // -100, giving the ring -100, 0, 100, 200 around the centre.
                if (Mathf.Abs(currentOffsetWidth) > centerWidth)
                {
                    if (currentOffsetWidth > 0)
                    {
                        currentOffsetWidth -= unlockWearItemContentPanel.childCount * (leftRightGapWidth + unlockWearItem.rect.width);
                    }
                    else
                    {
                        currentOffsetWidth += unlockWearItemContentPanel.childCount * (leftRightGapWidth + unlockWearItem.rect.width);
                    }
                }

                //当前皮肤对象设置
                RectTransform currentUnlockWearItemPanel = unlockWearItemContentPanel.GetChild(i).GetComponent<RectTransform>();
                // Every card is positioned and activated on each pass, whatever state it was in
                // before.
                currentUnlockWearItemPanel.anchoredPosition = new Vector2(currentOffsetWidth, 0);
                currentUnlockWearItemPanel.gameObject.SetActive(true);

                //如果为中心位置更新激活下标
                //父物体设置
                //位置,形状父级设置,激活形状图片
                if (currentOffsetWidth == 0)
                {
                    // Offsets are whole multiples of the slot width, so the card whose index plus
                    // total offset is zero, or wraps to zero, lands exactly on 0; if no card does,
                    // activeIndex stays -1 and UpdateUnlockWearItem does nothing.
                    activeIndex = i;
                    if (activeItemImage)
                    {
                        // The highlight is reparented onto the centred card and made its first
                        // child, so it is drawn behind that card's other children.
                        activeItemImage.SetParent(currentUnlockWearItemPanel);
                        activeItemImage.localPosition = Vector3.zero;
                        activeItemImage.SetAsFirstSibling();
                        activeItemImage.gameObject.SetActive(true);


                    }
                }
            }
        }
    }

    /// <summary>
    /// 更新解锁皮肤
    /// </summary>
    /// <param name="addCount">添加水晶数量</param>
    private void UpdateUnlockWearItem(int addCount = 0)
    {
        //没玩家管理单例
        if (!BaseSingleManage<PlayerManage>.IsExistInstance || BaseSingleManage<PlayerManage>.Instance.PlayerData == null || BaseSingleManage<PlayerManage>.Instance.PlayerData.CrystalCount < addCount)
        {
            // Returns when the player cannot afford addCount; with the default of 0 the
            // affordability test always passes.
            return;
        }

        //当前激活下标小于0或无当前内容面板或无子物体或当前下标大于等于子物体数量或无解锁皮肤面板集合

        if (activeIndex < 0 || !unlockWearItemContentPanel || unlockWearItemContentPanel.childCount <= 0 || activeIndex >= unlockWearItemContentPanel.childCount || unlockWearItemDictionary.Count <= 0)
        {
            return;
        }

        //当前解锁皮肤对象
        var activeItem = unlockWearItemContentPanel.GetChild(activeIndex);
        // Only cards registered in the dictionary during initialization can receive crystals.
        if (!activeItem || !unlockWearItemDictionary.ContainsKey(activeItem.gameObject))
        {
            return;
        }

        //当前解锁皮肤项
        var unlockWearItemController = unlockWearItemDictionary[activeItem.gameObject];
        // A card already at or above its cost is refused, so further timer calls after completion
        // pay nothing.
        if (!unlockWearItemController || unlockWearItemController.UnlockWearItemData == null || unlockWearItemController.UnlockWearItemData.CurrentCostCrystalCount >= unlockWearItemController.UnlockWearItemData.UnlockCrystalCount || !BaseSingleManage<GameManage>.IsExistInstance || BaseSingleManage<GameManage>.Instance.TotalNeedUnlockItemData == null || BaseSingleManage<GameManage>.Instance.TotalNeedUnlockItemData.Count <= 0)
        {
            return;
        }

        //当前皮肤数据
        var unlockWearItemData = BaseSingleManage<GameManage>.Instance.TotalNeedUnlockItemData.Find((item) =>
        {
            // The record is looked up again in the game manager's list by scene-icon path, and the
            // payment is applied to the entry found there.
            return item.UnlockItemSceneIconResourcePath == unlockWearItemController.UnlockWearItemData.UnlockItemSceneIconResourcePath;
        });

        //无当前皮肤数据
        if (unlockWearItemData == null)
        {
            return;
        }

        //水晶相关,扣除玩家水晶数加水晶数量
        BaseSingleManage<PlayerManage>.Instance.UpdateCrystalCountData(-addCount);
        // Crystals are taken from the player, the label is refreshed, then the record's spent
        // count rises by the same amount; for example 10 crystals and a payment of 1 leave 9 and
        // raise the spent count from 29 to 30.
        UpdatePlayerCrystalCount();
        unlockWearItemData.CurrentCostCrystalCount += addCount;

        //更新皮肤信息
        unlockWearItemController.UpdateUnlockWearItem(unlockWearItemData);

        //解锁成功
        if (unlockWearItemData.CurrentCostCrystalCount >= unlockWearItemData.UnlockCrystalCount)
        {
            //停止长按事件
            ToolExpand.TimeExpand.StopCountdownTiming(this, "UpdateUnlockWearItem");

            //玩家皮肤数据集合
            var totalItemData = BaseSingleManage<GameManage>.Instance.TotalItemData;
            // On completion the matching item entry is flagged unlocked and a pooled instance of
            // its scene object is spawned at the player's body position and initialised from that
            // entry.
            if (totalItemData != null && totalItemData.Count > 0)
            {
                //该皮肤数据
                var playerWearItemData = totalItemData.Find((item) =>
                {
                    return item.ItemSceneIconResourcePath == unlockWearItemData.UnlockItemSceneIconResourcePath;
                });

                //不为空创建物体
                if (playerWearItemData != null)
                {
                    //解锁成功
                    playerWearItemData.IsUnlock = true;

                    //对象池获取对应物体
                    var itemSceneIconResourcePath = playerWearItemData.ItemSceneIconResourcePath;
                    BaseSingleManage<PoolManage>.Instance.Get<GameObject>(itemSceneIconResourcePath, (Vector2)BaseSingleManage<PlayerManage>.Instance.PlayerControl.BodyDirection.position, (go) =>
                    {
                        var itemController = go.GetComponent<ItemController>();
                        if (itemController)
                        {
                            itemController.InitialItem(playerWearItemData);
                        }
                        go.SetActive(true);
                    });
                }
            }

            //刷新面板
            InitUnlockWearItemPanel();

            //如果未解锁集合无需解锁则返回到游戏
            if (!BaseSingleManage<GameManage>.Instance.TotalNeedUnlockItemData.Exists((item) =>
            {
                // The panel closes only when no record remains obtained and short of its cost, the
                // same filter that decides which cards are created.
                return item.IsHadGet && item.CurrentCostCrystalCount < item.UnlockCrystalCount;
            }))
            {
                //结束后返回游戏
                ResumeGame();
            }
        }

        //播放点击时的声音
        PlayButtonClickSound();
    }

    /// <summary>
    /// 更新玩家水晶数
    /// </summary>
    private void UpdatePlayerCrystalCount()
    {
        //玩家水晶UI文本
        if (!text_PlayerCrystalCount) return;
        // Only a missing label is checked here; the player manager instance and its data are read
        // directly, so they must exist whenever this runs.
        text_PlayerCrystalCount.text = BaseSingleManage<PlayerManage>.Instance.PlayerData.CrystalCount.ToString();
    }

    /// <summary>
    /// 继续执行游戏
    /// </summary>
    public void ResumeGame()
    {
        //关闭显示
        ShowHidePanel(false);


        //继续跑游戏
        BaseSingleManage<GameManage>.Instance.ResumeGame(true);
    }
}
