// Replacement for DOTween (small, working): the easing formulas of the eases the scripts use.
using System;

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        /// <summary>
        /// The eased position (0 at the start value, 1 at the end value; Back eases go past them)
        /// at <paramref name="time"/> of <paramref name="duration"/>.
        /// For Back eases <paramref name="overshootOrAmplitude"/> is the overshoot; for Flash it is
        /// the number of flashes, each one going to the end value and back.
        /// </summary>
        public static float Evaluate(Ease easeType, float time, float duration, float overshootOrAmplitude, float period)
        {
            float p = duration > 0 ? Math.Clamp(time / duration, 0f, 1f) : 1f;
            float s = overshootOrAmplitude;
            switch (easeType)
            {
                case Ease.Linear:
                    return p;
                case Ease.InQuint:
                    return p * p * p * p * p;
                case Ease.OutExpo:
                    return p >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * p);
                case Ease.InBack:
                    return p * p * ((s + 1) * p - s);
                case Ease.InOutBack:
                    s *= 1.525f;
                    p *= 2;
                    if (p < 1)
                    {
                        return 0.5f * (p * p * ((s + 1) * p - s));
                    }
                    p -= 2;
                    return 0.5f * (p * p * ((s + 1) * p + s) + 2);
                case Ease.Flash:
                    float flashes = Math.Max(1f, s) * p;
                    int step = (int)flashes;
                    float part = flashes - step;
                    return step % 2 == 0 ? part : 1f - part;
                default:
                    return -p * (p - 2);
            }
        }
    }
}
