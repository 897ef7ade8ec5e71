// Replacement for DOTween (small, working): the options of a tween that has none (numbers, vectors, colors).
namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions
    {
    }
}
