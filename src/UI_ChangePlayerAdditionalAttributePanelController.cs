/*
 * Runs a modal panel for swapping one of the player's additional attribute items. It shows the
 * item being replaced, a vertical wrapping carousel of candidate icons, and a confirm or cancel
 * choice. InitChangeAdditionalAttributePanel must run first: it finds child controls, wires the
 * buttons once, and requests an icon per checked item, and each arriving icon is recorded in the
 * dictionary and triggers a re-layout. UpdateChangeAdditionalAttributePanel places icons by the
 * accumulated offset and binds the swap to whichever icon sits at y = 0. Update takes keyboard or
 * controller input only while this panel is the last active sibling, and sends it through the same
 * event triggers the mouse uses.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;


/// <summary>
/// 更换角色附加属性面板控制器
/// </summary>
public class UI_ChangePlayerAdditionalAttributePanelController : UIController
{
    /// <summary>
    /// Shows the item being replaced; it is filled once per Init and gets no click action here.
    /// </summary>
    private UI_ChoosePlayerAdditionalAttributeItemController changePlayerAdditionalAttributeItemController; // 更换角色附加属性项目控制器

    /// <summary>
    /// Shows the candidate at the carousel centre; its PointerClick trigger is rebuilt on each
    /// refresh to apply the swap, and the confirm button fires that trigger.
    /// </summary>
    private UI_ChoosePlayerAdditionalAttributeItemController playerAdditionalAttributeItemController; // 角色附加属性项目控制器

    /// <summary>
    /// Lets the refresh turn the icon found at the centre back into the save data to apply; cleared
    /// on each Init.
    /// </summary>
    private Dictionary<GameObject, PlayerAdditionalAttributeItemSaveFileDataClass>
        playerAdditionalAttributeItemDictionary =
            new(); // 角色附加属性图标与存档数据UI对应字典，用来在循环列表的时候，获取对应回调函数可以修改的数值

    private RectTransform rectTransform_PlayerAdditionalAttributeItemIconContent; // 所有角色附加属性图标列表容器

    private RectTransform previousItemButton; // 前一个项目按钮

    private RectTransform nextItemButton; // 下一个项目按钮

    private RectTransform confirmButton; // 确认按钮

    private RectTransform cancelButton; // 取消按钮

    private RectTransform activeButton; // 被激活的按钮

    /// <summary>
    /// Slot 0 holds the confirm button and slot 1 the cancel button.
    /// </summary>
    private RectTransform[] activeButtonArray = new RectTransform[2]; // 被激活的按钮列表

    /// <summary>
    /// Kept within 0..1 by SetActiveButton, so repeated left or right presses stop at the ends
    /// instead of wrapping.
    /// </summary>
    private int moveButtonIndex; // 移动按键的下标，用来和activeButtonArray里的按钮挂钩

    private PlayerAdditionalAttributeItemSaveFileDataClass changePlayerAdditionalAttributeItemData; // 要更换的角色附加属性项目存档数据

    private UnityAction chooseCallBack; // 物品选择回调函数

    /// <summary>
    /// Sum of the +1 and -1 steps from the previous and next buttons, reset to 0 once its magnitude
    /// reaches the icon count; it only ever holds whole numbers, which the exact zero test in the
    /// refresh relies on.
    /// </summary>
    private float totalOffsetIndex; // 循环列表偏移量总值

    /// <summary>
    /// Moving to the last sibling also makes this the first active sibling that the Update check
    /// finds, so the panel takes input as soon as it opens.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        // 将该界面设置为最高层
        transform.SetAsLastSibling();
    }

    /// <summary>
    /// Scanning from the last child, the first active sibling decides: if it is another panel, the
    /// method returns without reading input; if it is this panel, scanning stops and input is
    /// handled.
    /// </summary>
    protected override void Update()
    {
        // 监听前还存在同级界面时
        for (var i = transform.parent.childCount - 1; i >= 0; i--)
        {
            var child = transform.parent.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                if (child != transform) return;
                break;
            }
        }

        // 监听取消键
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.取消);
        // Cancel closes the panel, while confirm presses whichever of confirm or cancel is
        // highlighted.
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.取消))
            ShowHidePanel(false);

        // 监听确认键
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.确认);
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.确认))
            ButtonClick();

        // 监听上下键
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.上);
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.下);
        // Up and down fire the previous and next buttons' own click triggers, so keys rotate the
        // carousel by the same +1 and -1 steps as mouse clicks, and do nothing if those buttons
        // were not found.
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.上))
            if (previousItemButton)
                previousItemButton.gameObject.GetEventTriggerEvent(EventTriggerType.PointerClick)?.Invoke(null);
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.下))
            if (nextItemButton)
                nextItemButton.gameObject.GetEventTriggerEvent(EventTriggerType.PointerClick)?.Invoke(null);

        // 监听左右键
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.左);
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.右);
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.左))
        {
            // SetActiveButton with no argument keeps this changed index and clamps it; left at
            // index 0 gives -1, which is clamped back to 0.
            moveButtonIndex--;
            SetActiveButton();
        }

        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.右))
        {
            moveButtonIndex++;
            SetActiveButton();
        }
    }

    /// <summary>
    /// 初始化更换角色附加属性面板
    /// </summary>
    /// <param name="changePlayerAdditionalAttributeItemData">要更换的角色附加属性项目存档数据</param>
    /// <param name="chooseCallBack">物品选择回调函数</param>
    public void InitChangeAdditionalAttributePanel(
        PlayerAdditionalAttributeItemSaveFileDataClass changePlayerAdditionalAttributeItemData,
        UnityAction chooseCallBack)
    {
        // Child controls are looked up on every call, but the four buttons below are looked up and
        // given triggers only while their field is still null, so repeated Inits do not stack
        // duplicate handlers.
        changePlayerAdditionalAttributeItemController =
            this.GetChildControl<UI_ChoosePlayerAdditionalAttributeItemController>(
                "ChangePlayerAdditionalAttributeItemController");
        playerAdditionalAttributeItemController =
            this.GetChildControl<UI_ChoosePlayerAdditionalAttributeItemController>(
                "PlayerAdditionalAttributeItemController");
        rectTransform_PlayerAdditionalAttributeItemIconContent =
            this.GetChildControl<RectTransform>("PlayerAdditionalAttributeItemIconContent");

        activeButton = this.GetChildControl<RectTransform>("ActiveButton");

        if (!previousItemButton)
        {
            previousItemButton = this.GetChildControl<RectTransform>("PreviousItemButton");
            // Previous adds +1 to the offset, raising every icon by one slot, and next adds -1,
            // lowering them.
            if (previousItemButton)
                ToolExpand.AddEventTrigger(previousItemButton.gameObject, EventTriggerType.PointerClick,
                    e => { UpdateChangeAdditionalAttributePanel(1); });
        }

        if (!nextItemButton)
        {
            nextItemButton = this.GetChildControl<RectTransform>("NextItemButton");
            if (nextItemButton)
                ToolExpand.AddEventTrigger(nextItemButton.gameObject, EventTriggerType.PointerClick,
                    e => { UpdateChangeAdditionalAttributePanel(-1); });
        }

        if (!confirmButton)
        {
            confirmButton = this.GetChildControl<RectTransform>("ConfirmButton");
            if (confirmButton)
            {
                // Hovering a button highlights it; clicking confirm forwards to the centre item's
                // click trigger, which applies a swap only once a refresh has attached one.
                ToolExpand.AddEventTrigger(confirmButton.gameObject, EventTriggerType.PointerEnter,
                    e => { SetActiveButton(0); });
                ToolExpand.AddEventTrigger(confirmButton.gameObject, EventTriggerType.PointerClick, e =>
                {
                    if (playerAdditionalAttributeItemController)
                        playerAdditionalAttributeItemController.gameObject.GetEventTriggerEvent(EventTriggerType
                            .PointerClick)?.Invoke(null);
                });

                // Stored at the index that SetActiveButton(0) and the left and right keys use.
                activeButtonArray[0] = confirmButton;
            }
        }

        if (!cancelButton)
        {
            cancelButton = this.GetChildControl<RectTransform>("CancelButton");
            if (cancelButton)
            {
                ToolExpand.AddEventTrigger(cancelButton.gameObject, EventTriggerType.PointerEnter,
                    e => { SetActiveButton(1); });
                ToolExpand.AddEventTrigger(cancelButton.gameObject, EventTriggerType.PointerClick,
                    e => { ShowHidePanel(false); });

                activeButtonArray[1] = cancelButton;
            }
        }

        // Each Init starts with confirm highlighted.
        moveButtonIndex = 0;
        SetActiveButton(moveButtonIndex);

        this.chooseCallBack = chooseCallBack;

        this.changePlayerAdditionalAttributeItemData = changePlayerAdditionalAttributeItemData;
        if (changePlayerAdditionalAttributeItemController)
            changePlayerAdditionalAttributeItemController.InitChoosePlayerAdditionalAttributeItem(
                changePlayerAdditionalAttributeItemData);

        if (rectTransform_PlayerAdditionalAttributeItemIconContent)
        {
            // Dropping old mappings and the centre item's old trigger keeps confirm from applying
            // a candidate from an earlier opening before the new icons arrive.
            playerAdditionalAttributeItemDictionary.Clear();
            if (playerAdditionalAttributeItemController)
                ToolExpand.RemoveAllEventTrigger(playerAdditionalAttributeItemController.gameObject);

            ToolExpand.PushAllPlayerAdditionalAttributeItemIconUI(
                rectTransform_PlayerAdditionalAttributeItemIconContent);
            if (BaseSingleManage<PlayerManage>.IsExistInstance &&
                BaseSingleManage<PlayerManage>.Instance.PlayerControl != null)
            {
                // 项目列表
                var canCheckAttributeItemSaveFileDataList = BaseSingleManage<PlayerManage>.Instance.PlayerControl
                    .FixedTotalPlayerAdditionalAttributeItemList;
                if (canCheckAttributeItemSaveFileDataList != null && canCheckAttributeItemSaveFileDataList.Count > 0)
                {
                    // 按照序列顺序排序
                    canCheckAttributeItemSaveFileDataList.Sort((a, b) => a.CheckIndex.CompareTo(b.CheckIndex));

                    // Items whose IsAttributeItemCheck is false get no icon and never appear in
                    // the carousel.
                    foreach (var item in canCheckAttributeItemSaveFileDataList)
                        if (item.IsAttributeItemCheck)
                            // 获得项目图标
                            ToolExpand.GetPlayerAdditionalAttributeItemIconUI(item.AttributeItemIconResourcePath,
                                rectTransform_PlayerAdditionalAttributeItemIconContent, false,
                                itemIcon =>
                                {
                                    // The refresh runs once per delivered icon, so layout and
                                    // centre binding are rebuilt as the list fills; the
                                    // ContainsKey guard keeps a repeated icon object from making
                                    // Add throw.
                                    if (itemIcon && !playerAdditionalAttributeItemDictionary.ContainsKey(itemIcon))
                                        playerAdditionalAttributeItemDictionary.Add(itemIcon, item);

                                    UpdateChangeAdditionalAttributePanel();
                                });
                }
            }
        }
    }

    /// <summary>
    /// 刷新更换角色附加属性面板
    /// </summary>
    private void UpdateChangeAdditionalAttributePanel(int offsetIndex = 0)
    {
        // Nothing is laid out or bound when the content is missing or holds no icons.
        if (rectTransform_PlayerAdditionalAttributeItemIconContent &&
            rectTransform_PlayerAdditionalAttributeItemIconContent.childCount > 0)
        {
            var firstItemIcon = rectTransform_PlayerAdditionalAttributeItemIconContent.GetChild(0) as RectTransform;
            // Each slot spans one icon height plus this 100 gap, and the first child's height is
            // used for every icon.
            var offsetY = 100f; // y轴偏移值
            var totalContentHeight =
                rectTransform_PlayerAdditionalAttributeItemIconContent.childCount *
                (firstItemIcon.rect.height + offsetY); // 容器所有子对象总和高度
            // Taken before the resize below, and the centre bound is half of this value.
            var contentMaxHeight =
                Mathf.Max(
                    (rectTransform_PlayerAdditionalAttributeItemIconContent.parent as RectTransform).rect.height,
                    rectTransform_PlayerAdditionalAttributeItemIconContent.rect.height); // 容器最大高度
            // 设置容器大小
            rectTransform_PlayerAdditionalAttributeItemIconContent.SetSizeWithCurrentAnchors(
                RectTransform.Axis.Vertical,
                Mathf.Max(totalContentHeight, contentMaxHeight));

            var selectPanelCenterPosY = contentMaxHeight / 2; // 展示面板的中心点y轴位置
            var selectItemIconIndex = -1; // 最中间的图标下标

            // With 4 icons, four presses of previous give 1, 2, 3, then 4, which resets to 0 and
            // returns to the starting layout.
            totalOffsetIndex += offsetIndex;
            if (Mathf.Abs(totalOffsetIndex) >= rectTransform_PlayerAdditionalAttributeItemIconContent.childCount)
                totalOffsetIndex = 0;

            for (var i = 0; i < rectTransform_PlayerAdditionalAttributeItemIconContent.childCount; i++)
            {
                // Example with 4 icons 100 high (slot 200) and contentMaxHeight 600 (bound 300):
                // at offset 1 the raw positions 200, 400, 600, 800 wrap by 800 to 200, -400, -200,
                // 0, so child 3 becomes the centred one.
                var itemIconPosY = (i + totalOffsetIndex) * (offsetY + firstItemIcon.rect.height);
                // 如果图标异常超出上下界限，则一个循环结束
                if (Mathf.Abs(itemIconPosY) > selectPanelCenterPosY)
                {
                    // The wrap direction follows the side the icon overflowed on. An icon past the
                    // upper bound wraps downward by one full cycle height, and the reverse holds
                    // for the lower bound. Only one cycle is
                    // subtracted, which is enough because the total offset is reset before it
                    // reaches childCount.
                    if (itemIconPosY > 0)
                        itemIconPosY -= rectTransform_PlayerAdditionalAttributeItemIconContent.childCount *
                                        (offsetY + firstItemIcon.rect.height);
                    else
                        itemIconPosY += rectTransform_PlayerAdditionalAttributeItemIconContent.childCount *
                                        (offsetY + firstItemIcon.rect.height);
                }

                // 如果位置y=0的话，该图标就是正中间的图标
                if (itemIconPosY == 0)
                    selectItemIconIndex = i;

                // Only y carries the layout; x is always 0.
                rectTransform_PlayerAdditionalAttributeItemIconContent.GetChild(i).GetComponent<RectTransform>()
                    .anchoredPosition = new Vector2(0, itemIconPosY);
            }

            // 设置选择项目图标
            if (selectItemIconIndex >= 0)
            {
                var showChild =
                    rectTransform_PlayerAdditionalAttributeItemIconContent.GetChild(selectItemIconIndex).gameObject; // 最中心项目图标
                // If the centred icon has no recorded data, the displayed item and its click
                // trigger stay as they were.
                if (playerAdditionalAttributeItemController &&
                    playerAdditionalAttributeItemDictionary.ContainsKey(showChild))
                {
                    playerAdditionalAttributeItemController.InitChoosePlayerAdditionalAttributeItem(
                        playerAdditionalAttributeItemDictionary[showChild]);

                    // Clearing first keeps a single swap handler on the item, even though the
                    // refresh runs after every step and every icon arrival.
                    ToolExpand.RemoveAllEventTrigger(playerAdditionalAttributeItemController.gameObject);
                    ToolExpand.AddEventTrigger(playerAdditionalAttributeItemController.gameObject,
                        EventTriggerType.PointerClick, e =>
                        {
                            // Passes the item being replaced and the centred candidate to the
                            // player control, then runs the caller's callback, then closes the
                            // panel, in that order.
                            if (BaseSingleManage<PlayerManage>.Instance.PlayerControl)
                                // 修改角色附加属性
                                BaseSingleManage<PlayerManage>.Instance.PlayerControl.UpdatePlayerAdditionalAttribute(
                                    false, changePlayerAdditionalAttributeItemData,
                                    playerAdditionalAttributeItemDictionary[showChild]);

                            // 执行回调函数
                            chooseCallBack?.Invoke();

                            ShowHidePanel(false);
                        });
                }
            }

            // 设置滚动条音效
            PlaySetActiveItemSound();
        }
    }

    /// <summary>
    /// 选中按钮
    /// </summary>
    /// <param name="selectIndex">选中按钮下标</param>
    private void SetActiveButton(int selectIndex = -1)
    {
        // Without the highlight object or any button slots there is nothing to move.
        if (!activeButton || activeButtonArray == null || activeButtonArray.Length == 0) return;

        // A non-negative argument, from hover or Init, sets the index directly; the default -1
        // keeps the index set by the left or right keys.
        if (selectIndex >= 0)
            moveButtonIndex = selectIndex;

        moveButtonIndex = Mathf.Clamp(moveButtonIndex, 0, activeButtonArray.Length - 1);
        // An empty slot leaves the highlight where it was, though the clamped index is already
        // stored.
        if (!activeButtonArray[moveButtonIndex]) return;

        // Reparenting makes the highlight follow the chosen button, and making it the first
        // sibling draws it behind that button's own children, since earlier UI siblings render
        // first.
        activeButton.SetParent(activeButtonArray[moveButtonIndex]);
        activeButton.localPosition = Vector3.zero;
        activeButton.SetAsFirstSibling();
        activeButton.gameObject.SetActive(true);

        // 设置选择按钮音效
        PlaySetActiveItemSound();
    }

    /// <summary>
    ///     按钮点击时触发方法
    /// </summary>
    private void ButtonClick()
    {
        // Invokes the highlighted button's click trigger, so confirming by key behaves like a
        // mouse click: slot 0 applies the swap and slot 1 closes the panel.
        if (moveButtonIndex < 0 || activeButtonArray == null || moveButtonIndex >= activeButtonArray.Length) return;

        var activeButton = activeButtonArray[moveButtonIndex];
        if (activeButton) activeButton.gameObject.GetEventTriggerEvent(EventTriggerType.PointerClick)?.Invoke(null);
    }
}
