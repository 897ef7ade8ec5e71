// Replacement for DOTween (small, working): how a looping tween starts its next loop.
namespace DG.Tweening
{
    public enum LoopType
    {
        /// <summary>Each loop starts again from the start value.</summary>
        Restart,
        /// <summary>Every other loop plays backwards.</summary>
        Yoyo
    }
}
