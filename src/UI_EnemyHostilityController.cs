/*
 * Shows an enemy's hostility as a yellow or red fill bar that follows the enemy's top anchor.
 * Updates arrive through the 更新敌意值 event, and each instance reacts only to its own character.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 敌人敌意值面板
/// </summary>
public class UI_EnemyHostilityController : UIController {

    /// <summary>
    /// 敌人敌意性面板
    /// </summary>
    Image EnemyHostility_Image;

    protected override void Awake() {
        // 更新敌人的敌意值
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener<EnemyController>(EventEnum.更新敌意值, UpdateHostility);
    }

    protected override void OnEnable() {

        if (!EnemyHostility_Image) {
            EnemyHostility_Image = GetComponent<Image>();
        }

    }

    protected override void Update() {

        // The bar is placed 0.3 units above the anchor every frame.
        if (!EnemyHostility_Image || !characterController || !characterController.TopPosition) {
            return;
        }

        Vector3 updatePosition = new Vector3(characterController.TopPosition.position.x, characterController.TopPosition.position.y + 0.3f);
        this.transform.position = updatePosition;

    }

    /// <summary>
    /// 更新敌人敌意性
    /// </summary>
    private void UpdateHostility(EnemyController characterController) {

        if (!EnemyHostility_Image || !characterController || !characterController.Equals(this.characterController) || characterController.CharacterData == null) {
            return;
        }

        float hostility = characterController.Hostility;

        // Zero or negative hostility hides the bar; it reappears on the next positive update.
        if (hostility <= 0) {
            ShowHidePanel(false);
            return;
        }

        if (!gameObject.activeSelf) {
            ShowHidePanel(true);
        }

        // Hostility is on a 0 to 100 scale. A value of 40 gives a yellow bar 0.4 full, and 100 or
        // more turns it red.
        if (hostility >= 100) {
            EnemyHostility_Image.color = Color.red;
        }
        else {
            EnemyHostility_Image.color = Color.yellow;
        }

        EnemyHostility_Image.fillAmount = characterController.Hostility / 100;

    }

}
