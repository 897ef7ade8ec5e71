/*
 * Counts consecutive hits on other characters and shows the count as text. The 角色受伤 event drives
 * UpdateContinuousAttackNumber, and FixedUpdate advances a timeout. The count is hidden and reset
 * when no hit arrives for KeepContinuousAttackTime seconds, or when this controller's own
 * character is hurt.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 连击数
/// </summary>
public class UI_ContinuousAttackNumberTextController : UIController {

    /// <summary>
    /// 保持连击时间
    /// </summary>
    public float KeepContinuousAttackTime { get; set; } = 2.5f;
    /// <summary>
    /// 连击数字的超时时间
    /// </summary>
    float keepContinuousAttackTime = 0;
    /// <summary>
    /// 连击数
    /// </summary>
    int continuousAttackNumber = 0;
    /// <summary>
    /// 连击提示
    /// </summary>
    Text continuousAttackNumber_Text;

    protected override void Awake() {
        // Because the subscription happens in Awake, events can arrive before Start finds the Text
        // component; those events are dropped by the null check.
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener<CharacterController>(EventEnum.角色受伤, UpdateContinuousAttackNumber);
    }

    protected override void Start() {
        // Starting the timer at its limit keeps the text hidden until the first hit.
        keepContinuousAttackTime = KeepContinuousAttackTime;
        continuousAttackNumber_Text = GetComponent<Text>();

        ShowHideText(false);
    }

    protected override void FixedUpdate() {

        // With the default 2.5 seconds and a 0.02 s fixed step, the count is cleared about 125
        // steps after the last hit.
        if (keepContinuousAttackTime >= KeepContinuousAttackTime) {
            ShowHideText(false);

            continuousAttackNumber = 0;
            return;
        }

        keepContinuousAttackTime += Time.fixedDeltaTime;
    }

    /// <summary>
    /// 更新连击数
    /// </summary>
    public void UpdateContinuousAttackNumber(CharacterController characterController) {

        if (!continuousAttackNumber_Text || !characterController) {
            return;
        }

        // 攻击目标不是玩家
        if (!characterController.Equals(this.characterController)) {

            // The pre-increment means the first hit shows "1". Each hit also restarts the timeout.
            continuousAttackNumber_Text.text = (++continuousAttackNumber).ToString();

            keepContinuousAttackTime = 0;

            ShowHideText(true);

            return;
        }

        continuousAttackNumber = 0;
        keepContinuousAttackTime = 0;
        ShowHideText(false);

    }

    /// <summary>
    /// 最终表现
    /// </summary>
    private void ShowHideText(bool isShow) {

        continuousAttackNumber_Text.enabled = isShow;

    }
}
