// Replacement for DOTween (small, working): a tween of one value, read and written through a getter and a setter.
using System;

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        readonly Func<T1> getter;
        readonly Action<T1> setter;
        readonly T2 endValue;
        readonly TPlugOptions options;
        readonly Func<T1, T2, TPlugOptions, float, T1> evaluate;
        T1 startValue;

        /// <summary>Makes the tween and hands it to DOTweenComponent, which plays it from the next step.</summary>
        internal TweenerCore(object target, Func<T1> getter, Action<T1> setter, T2 endValue, float duration,
            Func<T1, T2, TPlugOptions, float, T1> evaluate, TPlugOptions options = default)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.evaluate = evaluate;
            this.options = options;
            DOTweenComponent.Add(this);
        }

        internal override void Startup()
        {
            startValue = getter();
        }

        internal override void Apply(float easedPosition)
        {
            setter(evaluate(startValue, endValue, options, easedPosition));
        }
    }
}
