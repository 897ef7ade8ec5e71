/*
 * Plays a one-off kill-boss banner. The background image fades in, then the tip text fades in, and
 * after a hold the whole canvas group fades out and the panel hides itself. Each step starts in
 * the completion callback of the previous tween, so the steps always run in that order. The stored
 * callback runs whenever the panel is hidden through the override.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary> 类功能:击败Boss提示面板脚本 </summary>
public class UI_KillBossTipPanelController : UIController
{
    /// <summary>
    /// Invoked on every hide that goes through the override below, not only when the animation
    /// ends.
    /// </summary>
    private UnityAction endCallBack;

    /// <summary>
    /// 显示结束时执行的回调方法
    /// </summary>
    /// <param name="endCallBack"></param>
    public void ShowKillBossTipPanel(UnityAction endCallBack = null)
    {
        this.endCallBack = endCallBack;
        // Moves the panel to the last sibling position so it draws above the other children of the
        // same parent.
        transform.SetAsLastSibling();

        Image image = GetComponent<Image>();
        Text text_KillBossTip = GetChildControl<Text>("Text_KillBossTip");

        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        // Target alpha for the background only; the text fades to full alpha and the group later
        // fades from 1 to 0.
        float imageAlpha = 0.75f;
        if (canvasGroup)
        {
            canvasGroup.alpha = 1;
        }
        if (text_KillBossTip)
        {
            text_KillBossTip.color = new Color(text_KillBossTip.color.r, text_KillBossTip.color.g, text_KillBossTip.color.b, 0);
        }
        // Every later step, including the automatic hide, is chained from the completion of this
        // image tween.
        if (image)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
            image.DOFade(imageAlpha, 0.1f).OnComplete(() =>
            {
                image.color = new Color(image.color.r, image.color.g, image.color.b, imageAlpha);
                if (text_KillBossTip)
                {
                    text_KillBossTip.color = new Color(text_KillBossTip.color.r, text_KillBossTip.color.g, text_KillBossTip.color.b, 0);
                    text_KillBossTip.DOFade(1f, 0.25f).OnComplete(() =>
                    {
                        text_KillBossTip.color = new Color(text_KillBossTip.color.r, text_KillBossTip.color.g, text_KillBossTip.color.b, 1);
                        float showTime = 1.5f;
                        if (canvasGroup)
                        {
                            canvasGroup.alpha = 1;
                            // Waits showTime after the text is fully visible, then fades the group
                            // out over 1 s. The whole run takes about 0.1 + 0.25 + 1.5 + 1 = 2.85
                            // s.
                            canvasGroup.DOFade(0, 1).SetDelay(showTime).OnComplete(() =>
                            {  //字体显示完成后隐藏页面
                                ShowHidePanel(false);
                            });
                        }
                    });
                }
            });
        }
    }

    public override void ShowHidePanel(bool isShow)
    {
        if (!isShow)
        {
            // Runs the end callback before the base hide, so callers are notified whether the hide
            // came from the animation or from somewhere else.
            endCallBack?.Invoke();
        }
        base.ShowHidePanel(isShow);
    }
}
