/*
 * Shows the player's speed and attack-power multipliers as percentages, along with the money and
 * crystal counts. The money and crystal labels are redrawn only when the event center raises their
 * change events; these listeners are registered in Awake and removed in OnDestroy. The two
 * percentage labels are recomputed every frame in Update. OnEnable caches the label components,
 * takes the current player controller from PlayerManage and draws all four values once, so the
 * panel is correct as soon as it appears.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;

public class UI_PlayerNumericalDataPanelController : UIController
{
    private Text speed_Text;
    private Text attackPower_Text;
    private Text moneyCount_Text;
    private Text crystalCount_Text;

    protected override void Awake()
    {
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener(EventEnum.玩家金钱数目变化, UpdateMoneyCount);
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener(EventEnum.玩家水晶数目变化, UpdateCrystalCount);
    }

    protected override void OnDestroy()
    {
        BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener(EventEnum.玩家金钱数目变化, UpdateMoneyCount);
        BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener(EventEnum.玩家水晶数目变化, UpdateCrystalCount);
        base.OnDestroy();
    }

    protected override void OnEnable()
    {
        if (!speed_Text)
        {
            speed_Text = this.GetChildControl<Text>("Speed_Text");
        }

        if (!attackPower_Text)
        {
            attackPower_Text = this.GetChildControl<Text>("AttackPower_Text");
        }

        if (!moneyCount_Text)
        {
            moneyCount_Text = this.GetChildControl<Text>("MoneyCount_Text");
        }

        if (!crystalCount_Text)
        {
            crystalCount_Text = this.GetChildControl<Text>("CrystalCount_Text");
        }

        // The controller is fetched again on each enable, so a replaced player object is picked up
        // the next time the panel is shown.
        characterController = BaseSingleManage<PlayerManage>.Instance.PlayerControl;

        UpdateMoneyCount();
        UpdateCrystalCount();
        UpdateStrengthenLevel(characterController);
    }

    protected override void Update()
    {
        UpdateStrengthenLevel(characterController);
    }

    private void UpdateTextNumericalData(Text textComponent, int dataValue)
    {
        if (!textComponent)
        {
            return;
        }

        // DOTween tweens follow Time.timeScale by default. While the game is paused the value is
        // therefore written at once instead of tweened.
        if (Time.timeScale <= 0)
        {
            textComponent.text = dataValue.ToString();
            return;
        }

        // Types the new value in over half a second, scrambling only numeric characters; rich text
        // is enabled.
        textComponent.DOText(dataValue.ToString(), 0.5f, true, ScrambleMode.Numerals);
    }

    private void UpdateMoneyCount()
    {
        // Skips unless there is a living PlayerController with character data, so the label keeps
        // its previous text.
        if (!characterController || !(characterController is PlayerController) || characterController.IsDeath || characterController.CharacterData == null)
        {
            return;
        }

        PlayerDataClass playerData = (characterController as PlayerController).PlayerData;

        //更新数据
        UpdateTextNumericalData(moneyCount_Text, playerData.MoneyCount);
    }

    private void UpdateCrystalCount()
    {
        if (!characterController || !(characterController is PlayerController) || characterController.IsDeath || characterController.CharacterData == null)
        {
            return;
        }

        PlayerDataClass playerData = (characterController as PlayerController).PlayerData;

        //更新数据
        UpdateTextNumericalData(crystalCount_Text, playerData.CrystalCount);
    }

    private void UpdateStrengthenLevel(CharacterController characterController)
    {
        // Update calls this every frame, so the guard also covers a dead player and labels that
        // are not yet found.
        if (!speed_Text || !attackPower_Text || !characterController || !(characterController is PlayerController) || characterController.IsDeath || characterController.CharacterData == null)
        {
            return;
        }

        // Speed is shown as total speed over base speed, rounded to four decimals: TotalSpeed 6
        // over Speed 5 gives 1.2, shown as 120%. The attack strengthen percentage is added to a
        // base of 1, so 0.35 shows as 135%.
        PlayerController playerController = characterController as PlayerController;

        //更新速度数值
        speed_Text.text = ((System.Math.Round(playerController.TotalSpeed / playerController.Speed, 4)) * 100).ToString() + "%";

        //更新攻击力强化数值
        attackPower_Text.text = ((System.Math.Round(1f + playerController.TotalAttackPowerStrengthenPercentage, 4)) * 100).ToString() + "%";
    }
}
