/*
 * Shows two upgrade choices, power and HP, and applies the picked one to the player before
 * resuming the game. Awake binds pointer hover and click triggers to both panels and stores them
 * in an index-ordered array. Update moves that same index with the left and right keys and, on
 * confirm, fires the highlighted panel's click trigger, so mouse and keyboard both end in
 * ChooseStrengthenTreasure. SetStrengthenTreasureValue loads the rates and resets the highlight;
 * until it is called the rates stay zero, and a click is rejected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// 选择强化宝藏面板
/// </summary>
public class UI_ChooseStrengthenTreasurePanelController : UIController {

    /// <summary>
    /// 强化力量宝藏数值面板
    /// </summary>
    CanvasGroup powerStrengthenPanelCanvasGroup;

    /// <summary>
    /// 强化生命宝藏数值的面板
    /// </summary>
    CanvasGroup HPStrengthenPanelCanvasGroup;

    /// <summary>
    /// 强化力量宝藏数值的面板的数值
    /// </summary>
    Text powerStrengthenValue_Text;

    /// <summary>
    /// 强化生命宝藏数值的面板的数值
    /// </summary>
    Text HPStrengthenValue_Text;

    /// <summary>
    /// 活动列表组件
    /// </summary>
    CanvasGroup[] activeItemArray;
    /// <summary>
    /// 活动列表移动的索引
    /// </summary>
    int moveItemIndex;


    /// <summary>
    /// 强化力量宝藏数值
    /// </summary>
    float powerStrengthenValue;

    /// <summary>
    /// 强化生命宝藏数值
    /// </summary>
    float HPStrengthenValue;


    /// <summary>
    /// Child controls are looked up before any trigger is bound. The click lambdas read the value
    /// fields at click time, so they apply whatever SetStrengthenTreasureValue stored last.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        powerStrengthenPanelCanvasGroup = this.GetChildControl<CanvasGroup>("PowerStrengthenPanel");
        HPStrengthenPanelCanvasGroup = this.GetChildControl<CanvasGroup>("HPStrengthenPanel");

        powerStrengthenValue_Text = this.GetChildControl<Text>("PowerStrengthenValue_Text");
        HPStrengthenValue_Text = this.GetChildControl<Text>("HPStrengthenValue_Text");

        // 指向强化力量宝藏数值面板
        ToolExpand.AddEventTrigger(powerStrengthenPanelCanvasGroup.gameObject, EventTriggerType.PointerEnter, delegate (BaseEventData e) {
            // Hovering passes an explicit index, so SetActive jumps straight to this panel instead
            // of keeping the keyboard index.
            SetActive(0);
        });
        // 点击强化力量宝藏数值面板
        ToolExpand.AddEventTrigger(powerStrengthenPanelCanvasGroup.gameObject, EventTriggerType.PointerClick, delegate (BaseEventData e) {
            // The power click sends zero for HP, so only the power rate is upgraded; the HP click
            // below mirrors this with zero power.
            ChooseStrengthenTreasure(0, powerStrengthenValue);
        });

        // 指向强化生命宝藏数值面板
        ToolExpand.AddEventTrigger(HPStrengthenPanelCanvasGroup.gameObject, EventTriggerType.PointerEnter, delegate (BaseEventData e) {
            SetActive(1);
        });
        // 点击强化生命宝藏数值面板
        ToolExpand.AddEventTrigger(HPStrengthenPanelCanvasGroup.gameObject, EventTriggerType.PointerClick, delegate (BaseEventData e) {
            ChooseStrengthenTreasure(HPStrengthenValue, 0);
        });


        // Array order defines the selection index: 0 is the power panel and 1 is the HP panel,
        // matching the indices passed on hover.
        activeItemArray = new CanvasGroup[] { powerStrengthenPanelCanvasGroup, HPStrengthenPanelCanvasGroup };

    }

    protected override void OnEnable() {
        base.OnEnable();
        // Moving the panel to last sibling draws it above the other children of its parent each
        // time it is enabled.
        this.transform.SetAsLastSibling();
    }

    protected override void Update() {

        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.确认);

        // Confirm does not apply a value directly; it reuses the highlighted panel's click trigger
        // through ButtonClick.
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.确认)) {
            ButtonClick();
        }

        // Both panels must still exist before the index is moved.
        if (HPStrengthenPanelCanvasGroup && powerStrengthenPanelCanvasGroup) {

            BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.左);
            BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.右);

            if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.左)) {
                moveItemIndex--;
                // Passing -1 tells SetActive to keep the index just changed and only clamp it.
                // Pressing left at index 0 gives -1, which clamps back to 0.
                SetActive(-1);

            }

            if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.右)) {
                moveItemIndex++;
                SetActive(-1);

            }

        }


    }

    /// <summary>
    /// 设置强化宝藏数值
    /// </summary>
    /// <param name="HPStrengthenValue"></param>
    /// <param name="powerStrengthenValue"></param>
    public void SetStrengthenTreasureValue(float HPStrengthenValue, float powerStrengthenValue) {
        this.powerStrengthenValue = powerStrengthenValue;
        this.HPStrengthenValue = HPStrengthenValue;

        if (powerStrengthenValue_Text) {
            // Rates are fractions shown as percentages, so a rate of 0.25 is displayed as "25".
            powerStrengthenValue_Text.text = (powerStrengthenValue * 100).ToString("G");
        }

        if (HPStrengthenValue_Text) {
            HPStrengthenValue_Text.text = (HPStrengthenValue * 100).ToString("G");
        }

        // Each new set of values restarts the highlight on the power panel.
        moveItemIndex = 0;
        SetActive(moveItemIndex);
    }

    /// <summary>
    /// 设置活动列表选中的选项
    /// </summary>
    void SetActive(int selectIndex = -1) {

        if (activeItemArray == null || activeItemArray.Length == 0) {
            return;
        }

        // A non-negative argument replaces the index; otherwise the current index is kept. Either
        // way it is then clamped to the array bounds.
        moveItemIndex = selectIndex >= 0 ? selectIndex : moveItemIndex;
        moveItemIndex = Mathf.Clamp(moveItemIndex, 0, activeItemArray.Length - 1);

        for (int i = 0; i < activeItemArray.Length; i++) {

            if (activeItemArray[i]) {

                bool isEqual = i == moveItemIndex;

                // The selected panel is fully opaque with its ActivePanel child shown; the other
                // is half transparent with that child hidden.
                activeItemArray[i].alpha = isEqual ? 1 : 0.5f;

                ToolExpand.FindTransformByName(activeItemArray[i].transform, "ActivePanel")?.gameObject.SetActive(isEqual);

            }

        }

        // The select sound plays on every call, including hover and the reset in
        // SetStrengthenTreasureValue.
        PlaySetActiveItemSound();
    }


    /// <summary>
    /// 按钮点击事件
    /// </summary>
    void ButtonClick() {

        // This guard covers a missing array, an index outside it, or a destroyed panel.
        if (moveItemIndex < 0 || activeItemArray == null || moveItemIndex >= activeItemArray.Length || !activeItemArray[moveItemIndex]) {
            return;
        }

        Transform menuActiveItemTransform = activeItemArray[moveItemIndex].transform;

        if (menuActiveItemTransform) {
            // Invoking the stored PointerClick callback with null runs the same delegate bound in
            // Awake.
            ToolExpand.GetEventTriggerEvent(menuActiveItemTransform.gameObject, EventTriggerType.PointerClick)?.Invoke(null);
        }

    }

    /// <summary>
    /// 选择强化宝藏
    /// </summary>
    /// <param name="strengthenValue_HP">生命值强化率</param>
    /// <param name="strengthenValue_power">攻击和技能伤害强化率</param>
    void ChooseStrengthenTreasure(float strengthenValue_HP, float strengthenValue_power) {

        // A pair of non-positive rates, such as values that were never set, leaves the panel open
        // and changes nothing.
        if (strengthenValue_HP <= 0 && strengthenValue_power <= 0) {
            return;
        }

        // 更新玩家的强化数值
        BaseSingleManage<PlayerManage>.Instance.UpdatePlayerStrengthenData(strengthenValue_HP, strengthenValue_power);

        // The panel is hidden and the game resumed only after the player data has been updated.
        ResumeGame();
    }

    public void ResumeGame() {

        ShowHidePanel(false);

        BaseSingleManage<GameManage>.Instance.ResumeGame(true);
    }
}
