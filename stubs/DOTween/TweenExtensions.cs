// Replacement for DOTween (small, working): controls on a tween.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        /// <summary>Tweens play as soon as they are made and are never paused here, so this leaves them playing.</summary>
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }
    }
}
