// Replacement for DOTween (small, working): the callback type of OnUpdate and OnComplete.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
