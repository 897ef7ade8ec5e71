/*
 * Plays a timed boss introduction. Two background bands slide in from above and below, the boss
 * name slides in from the right and the portrait from the left; all of them hold, then slide back
 * out and fade. Child elements are looked up on first use, and every run resets positions and
 * alpha to full so the panel can be replayed. A 2.45 s countdown then runs the caller's callback
 * and hides the panel.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;
public class UI_BossFightPortraitPanelController : UIController
{
    Image image_BossFightPortrait, backGroundAnimationImageTop, backGroundAnimationImageBottom;
    Text text_BossName;
    public void ShowBossFightPortraitPanel(Sprite bossFightPortraitSprite, string bossName, float endTime, UnityAction endCallBack)
    {
        if (!backGroundAnimationImageTop)
        {
            backGroundAnimationImageTop = this.GetChildControl<Image>("BackGroundAnimationImageTop");
        }
        if (!backGroundAnimationImageBottom)
        {
            backGroundAnimationImageBottom = this.GetChildControl<Image>("BackGroundAnimationImageBottom");
        }
        if (!image_BossFightPortrait)
        {
            image_BossFightPortrait = this.GetChildControl<Image>("Image_BossFightPortrait");
        }
        if (!text_BossName)
        {
            text_BossName = this.GetChildControl<Text>("Text_BossName");
        }
        Rect canvasRect = BaseSingleManage<UIManage>.Instance.Canvas.rect;
        if (backGroundAnimationImageTop)
        {
            RectTransform rectTransform = backGroundAnimationImageTop.transform.GetComponent<RectTransform>();
            // Starts half its own size up and to the right of the anchor and moves to (0, -height
            // / 2) over 1.5 s. After a 0.5 s pause it returns in 0.5 s while fading out, 2.5 s in
            // total.
            rectTransform.anchoredPosition = rectTransform.sizeDelta / 2f;
            backGroundAnimationImageTop.color = new Color(backGroundAnimationImageTop.color.r, backGroundAnimationImageTop.color.g, backGroundAnimationImageTop.color.b, 1f);
            rectTransform.DOAnchorPos(new Vector2(0f, -rectTransform.sizeDelta.y / 2f), 1.5f).OnComplete(() => {
                rectTransform.DOAnchorPos(rectTransform.sizeDelta / 2f, 0.5f).SetDelay(0.5f);
                backGroundAnimationImageTop.DOFade(0f, 0.5f).SetDelay(0.5f);
            });
        }
        if (backGroundAnimationImageBottom)
        {
            RectTransform rectTransform = backGroundAnimationImageBottom.transform.GetComponent<RectTransform>();
            // Mirrors the top band, starting at minus half its size and moving up to (0, height /
            // 2).
            rectTransform.anchoredPosition = -(rectTransform.sizeDelta / 2f);
            backGroundAnimationImageBottom.color = new Color(backGroundAnimationImageBottom.color.r, backGroundAnimationImageBottom.color.g, backGroundAnimationImageBottom.color.b, 1f);
            rectTransform.DOAnchorPos(new Vector2(0f, rectTransform.sizeDelta.y / 2f), 1.5f).OnComplete(() => {
                rectTransform.DOAnchorPos(-(rectTransform.sizeDelta / 2f), 0.5f).SetDelay(0.5f);
                backGroundAnimationImageBottom.DOFade(0f, 0.5f).SetDelay(0.5f);
            });
        }
        if (text_BossName)
        {
            text_BossName.text = BaseSingleManage<LanguageManage>.Instance.Translate(bossName);
            RectTransform rectTransform = text_BossName.transform.GetComponent<RectTransform>();
            // Starts past the right canvas edge at (canvas width + text width) / 2, for example
            // (1920 + 400) / 2 = 1160. It eases in over 2 s to local x = width / 2, then eases
            // back out over 0.5 s while fading.
            rectTransform.anchoredPosition = new Vector2((canvasRect.width + rectTransform.sizeDelta.x) / 2f, rectTransform.anchoredPosition.y);
            text_BossName.color = new Color(text_BossName.color.r, text_BossName.color.g, text_BossName.color.b, 1f);
            rectTransform.DOLocalMoveX(rectTransform.sizeDelta.x / 2f, 2f).SetEase(Ease.OutExpo).OnComplete(() => {
                rectTransform.DOLocalMoveX((canvasRect.width + rectTransform.sizeDelta.x) / 2f, 0.5f).SetEase(Ease.InBack);
                text_BossName.DOFade(0f, 0.5f);
            });
        }
        if (image_BossFightPortrait)
        {
            image_BossFightPortrait.sprite = bossFightPortraitSprite;
            RectTransform rectTransform = image_BossFightPortrait.transform.GetComponent<RectTransform>();
            // Same pattern from the left: with a 1920 wide canvas and a 600 wide portrait it
            // starts at -1260 and eases to local x = -200, a third of its width.
            rectTransform.anchoredPosition = new Vector2(-((canvasRect.width + rectTransform.sizeDelta.x) / 2f), 0f);
            image_BossFightPortrait.color = new Color(image_BossFightPortrait.color.r, image_BossFightPortrait.color.g, image_BossFightPortrait.color.b, 1f);
            rectTransform.DOLocalMoveX(-(rectTransform.sizeDelta.x / 3f), 2f).SetEase(Ease.OutExpo).OnComplete(() => {
                rectTransform.DOLocalMoveX(-((canvasRect.width + rectTransform.sizeDelta.x) / 2f), 0.5f).SetEase(Ease.InBack);
                image_BossFightPortrait.DOFade(0f, 0.5f);
            });
        }
        // The countdown fires at 2.45 s, slightly before the 2.5 s exit tweens finish. It invokes
        // the callback before the panel is hidden, and a null callback is skipped.
        ToolExpand.TimeExpand.StartCountdownTiming(this, null, "HideBossFightPortraitPanel", 2.45f, 0, () => {
            endCallBack?.Invoke();
            this.ShowHidePanel(false);
        });
    }
}
