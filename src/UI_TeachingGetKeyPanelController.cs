/*
 * Keeps the tutorial hint about getting the key up to date and ends that tutorial step once the
 * player has moved far enough. Update shows the hint only while the player accepts input, and once
 * the player is 80 units or more from the position given to InitTeachingGetKeyPanel, it marks the
 * step done, saves and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;


public class UI_TeachingGetKeyPanelController : UIController {
    /// <summary>
    /// Negative infinity marks no position set; until InitTeachingGetKeyPanel runs, the distance
    /// check is skipped.
    /// </summary>
    private Vector3 initialPosition = Vector3.negativeInfinity;


    /// <summary>
    /// 初始化新手引导留钥匙界面
    /// </summary>
    public void InitTeachingGetKeyPanel (Vector3 initialPosition) {
        this.initialPosition = initialPosition;
    }

    protected override void Update () {
        RectTransform teachingGetKeyUI = GetChildControl<RectTransform>("TeachingGetKeyPanel");
        if (teachingGetKeyUI) {
            teachingGetKeyUI.gameObject.SetActive(BaseSingleManage<PlayerManage>.Instance.PlayerControl.AllowInputEvent);
        }
        LayoutGroup layoutUpPanel = GetChildControl<LayoutGroup>("UI_GetKey_UpPanel");
        if (layoutUpPanel) {
            // Disabling and re-enabling each layout group marks it for a layout rebuild, so its
            // layout is recalculated every frame.
            layoutUpPanel.enabled = false;
            layoutUpPanel.enabled = true;
        }
        LayoutGroup layoutTeachingPanel = GetChildControl<LayoutGroup>("TeachingGetKeyPanel");
        if (layoutTeachingPanel) {
            layoutTeachingPanel.enabled = false;
            layoutTeachingPanel.enabled = true;
        }
        // 40 * 2 gives a threshold of 80 world units; the IsEndTeachingGetKey flag stops this
        // check after it has fired once.
        if (BaseSingleManage<GameManage>.IsExistInstance && !BaseSingleManage<GameManage>.Instance.IsEndTeachingGetKey && BaseSingleManage<PlayerManage>.IsExistInstance && BaseSingleManage<PlayerManage>.Instance.PlayerControl && !initialPosition.Equals(Vector3.negativeInfinity) && Vector3.Distance(initialPosition, BaseSingleManage<PlayerManage>.Instance.PlayerTransform.position) >= 40 * 2) {
            BaseSingleManage<GameManage>.Instance.IsEndTeachingGetKey = true;
            BaseSingleManage<FileManage>.Instance.SaveGameDataFile(true, false);
            ShowHidePanel(false);
        }
    }
}
