// Replacement for DOTween (small, working): a tween; DOTweenComponent steps it each frame from its delay through its loops to its end.
using DG.Tweening.Core.Easing;
using DG.Tweening.Core.Enums;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal TweenPhase phase = TweenPhase.Delay;

        bool started;
        float delayElapsed;
        float elapsed;
        int completedLoops;

        /// <summary>Captures the start value, once, when the delay is over.</summary>
        internal abstract void Startup();

        /// <summary>Sets the target's value at an eased position between start (0) and end (1).</summary>
        internal abstract void Apply(float easedPosition);

        internal void Step(float deltaTime)
        {
            if (phase == TweenPhase.Delay)
            {
                delayElapsed += deltaTime;
                if (delayElapsed < delay)
                {
                    return;
                }
                deltaTime = delayElapsed - delay;
                phase = TweenPhase.Playing;
                if (!started)
                {
                    Startup();
                    started = true;
                }
            }
            elapsed += deltaTime;
            bool done = false;
            while (!done && elapsed >= duration)
            {
                if (duration <= 0 || (loops != -1 && completedLoops + 1 >= loops))
                {
                    done = true;
                }
                else
                {
                    elapsed -= duration;
                    completedLoops++;
                }
            }
            GoTo(done ? duration : elapsed);
            onUpdate?.Invoke();
            if (done && phase != TweenPhase.Killed)
            {
                phase = TweenPhase.Killed;
                onComplete?.Invoke();
            }
        }

        /// <summary>Back to the start of its first loop (and of its delay when asked), still playing.</summary>
        internal void Restart(bool includeDelay)
        {
            if (phase == TweenPhase.Killed)
            {
                return;
            }
            elapsed = 0;
            completedLoops = 0;
            if (includeDelay)
            {
                delayElapsed = 0;
                phase = TweenPhase.Delay;
            }
            if (started)
            {
                GoTo(0);
            }
        }

        /// <summary>Stops the tween; with <paramref name="complete"/> (and a finite loop count) it first jumps to its end and calls OnComplete.</summary>
        internal void Kill(bool complete)
        {
            if (phase == TweenPhase.Killed)
            {
                return;
            }
            phase = TweenPhase.Killed;
            if (complete && loops != -1)
            {
                if (!started)
                {
                    Startup();
                    started = true;
                }
                completedLoops = loops - 1;
                GoTo(duration);
                onComplete?.Invoke();
            }
        }

        void GoTo(float position)
        {
            bool backwards = loopType == LoopType.Yoyo && completedLoops % 2 == 1;
            Apply(EaseManager.Evaluate(ease, backwards ? duration - position : position, duration, 1.70158f, 0f));
        }
    }
}
