// Replacement for DOTween (small, working): the eases the scripts use, plus OutQuad, DOTween's default.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad,
        InQuint,
        OutExpo,
        InBack,
        InOutBack,
        Flash
    }
}
