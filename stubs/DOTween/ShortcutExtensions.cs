// Replacement for DOTween (small, working): the DO* shortcuts on Transform and Camera, and DOKill/DORestart on any component.
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// DOTween's DOLocalMoveX and DOLocalMoveY also take a snapping flag; this stub has none.
        /// </summary>
        public static TweenerCore<float, float, NoOptions> DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return new TweenerCore<float, float, NoOptions>(target, () => target.localPosition.x, x =>
            {
                Vector3 position = target.localPosition;
                position.x = x;
                target.localPosition = position;
            }, endValue, duration, Lerp);
        }

        public static TweenerCore<float, float, NoOptions> DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new TweenerCore<float, float, NoOptions>(target, () => target.localPosition.y, y =>
            {
                Vector3 position = target.localPosition;
                position.y = y;
                target.localPosition = position;
            }, endValue, duration, Lerp);
        }

        /// <summary>Scales to <paramref name="endValue"/> on all three axes.</summary>
        public static TweenerCore<Vector3, Vector3, NoOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return new TweenerCore<Vector3, Vector3, NoOptions>(target, () => target.localScale, scale => target.localScale = scale,
                new Vector3(endValue, endValue, endValue), duration,
                (a, b, o, t) => new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t));
        }

        public static TweenerCore<float, float, NoOptions> DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return new TweenerCore<float, float, NoOptions>(target, () => target.orthographicSize, size => target.orthographicSize = size,
                endValue, duration, Lerp);
        }

        public static TweenerCore<float, float, NoOptions> DOFieldOfView(this Camera target, float endValue, float duration)
        {
            return new TweenerCore<float, float, NoOptions>(target, () => target.fieldOfView, fieldOfView => target.fieldOfView = fieldOfView,
                endValue, duration, Lerp);
        }

        /// <summary>Kills the tweens whose target is <paramref name="target"/>; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            int count = 0;
            foreach (Tween tween in DOTweenComponent.Tweens.ToArray())
            {
                if (tween.target == (object)target && tween.phase != TweenPhase.Killed)
                {
                    tween.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        /// <summary>Rewinds the tweens whose target is <paramref name="target"/> to their start and plays them again; returns how many.</summary>
        public static int DORestart(this Component target, bool includeDelay = true)
        {
            int count = 0;
            foreach (Tween tween in DOTweenComponent.Tweens)
            {
                if (tween.target == (object)target && tween.phase != TweenPhase.Killed)
                {
                    tween.Restart(includeDelay);
                    count++;
                }
            }
            return count;
        }

        internal static float Lerp(float a, float b, NoOptions options, float t)
        {
            return a + (b - a) * t;
        }
    }
}
