// Replacement for DOTween (small, working): what DOText shows in place of the characters not yet revealed.
namespace DG.Tweening
{
    public enum ScrambleMode
    {
        /// <summary>The rest of the old text.</summary>
        None,
        /// <summary>Random digits.</summary>
        Numerals
    }
}
