// Replacement for DOTween (small, working): a tween of one value (see TweenerCore).
namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
    }
}
