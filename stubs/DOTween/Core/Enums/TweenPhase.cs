// Replacement for DOTween (small, working): where a tween is in its life.
namespace DG.Tweening.Core.Enums
{
    internal enum TweenPhase
    {
        /// <summary>Waiting out its delay; start values not captured yet.</summary>
        Delay,
        Playing,
        Killed
    }
}
