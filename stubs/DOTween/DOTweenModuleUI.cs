// Replacement for DOTween (small, working): the DO* shortcuts on UI components (CanvasGroup, Graphic, RectTransform, Text).
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static TweenerCore<float, float, NoOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new TweenerCore<float, float, NoOptions>(target, () => target.alpha, alpha => target.alpha = alpha,
                endValue, duration, ShortcutExtensions.Lerp);
        }

        /// <summary>Fades the alpha only; the colour's other channels are left as they are at each step.</summary>
        public static TweenerCore<float, float, NoOptions> DOFade(this Graphic target, float endValue, float duration)
        {
            return new TweenerCore<float, float, NoOptions>(target, () => target.color.a, alpha =>
            {
                Color color = target.color;
                target.color = new Color(color.r, color.g, color.b, alpha);
            }, endValue, duration, ShortcutExtensions.Lerp);
        }

        public static TweenerCore<Color, Color, NoOptions> DOColor(this Graphic target, Color endValue, float duration)
        {
            return new TweenerCore<Color, Color, NoOptions>(target, () => target.color, color => target.color = color,
                endValue, duration,
                (a, b, o, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t));
        }

        /// <summary>
        /// DOTween's DOAnchorPos also takes an optional snapping flag; this stub has none.
        /// </summary>
        public static TweenerCore<Vector2, Vector2, NoOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return new TweenerCore<Vector2, Vector2, NoOptions>(target, () => target.anchoredPosition, position => target.anchoredPosition = position,
                endValue, duration, (a, b, o, t) => new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t));
        }

        /// <summary>Types <paramref name="endValue"/> over the old text (see StringOptions).</summary>
        public static TweenerCore<string, string, StringOptions> DOText(this Text target, string endValue, float duration,
            bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None)
        {
            StringOptions options = new StringOptions { richTextEnabled = richTextEnabled, scrambleMode = scrambleMode };
            return new TweenerCore<string, string, StringOptions>(target, () => target.text, text => target.text = text,
                endValue, duration, (a, b, o, t) => o.Evaluate(a, b, t), options);
        }
    }
}
