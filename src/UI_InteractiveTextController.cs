/*
 * Shows an interaction prompt and a hold-key progress fill. SetInteractiveText hides the panel,
 * sets the text translated by LanguageManage and shows the panel again. UpdateGetingKeyInteractive
 * sets the fill image and shows it only while progress is above zero. Disabling the panel clears
 * the text.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_InteractiveTextController : UIController
{
    private Image activeGetingKeyImage;
    private Text interactiveText_Text;

    protected override void OnDisable()
    {
        if (this.interactiveText_Text)
        {
            this.interactiveText_Text.text = string.Empty;
        }
    }

    /// <summary>
    /// 设置交互文本面板数据
    /// </summary>
    /// <param name="interactiveText"></param>
    public void SetInteractiveText(string interactiveText)
    {
        // Hiding before the text changes and showing afterwards makes the panel's show step run
        // again for each new prompt.
        this.ShowHidePanel(false);
        if (!this.interactiveText_Text)
        {
            this.interactiveText_Text = this.GetChildControl<Text>("InteractiveText_Text");
        }
        if (this.interactiveText_Text)
        {
            this.interactiveText_Text.text = BaseSingleManage<LanguageManage>.Instance.Translate(interactiveText);
        }
        this.ShowHidePanel(true);
    }

    /// <summary>
    /// 更新按键交互进度
    /// </summary>
    public void UpdateGetingKeyInteractive(float percentage)
    {
        if (!this.activeGetingKeyImage)
        {
            this.activeGetingKeyImage = this.GetChildControl<Image>("ActiveGetingKeyImage");
        }
        if (!this.activeGetingKeyImage)
        {
            return;
        }
        // A percentage of zero or less hides the fill image, and Unity's Image clamps fillAmount
        // to the range 0 to 1.
        this.activeGetingKeyImage.gameObject.SetActive(percentage > 0f);
        this.activeGetingKeyImage.fillAmount = percentage;
    }
}
