// Stand-in for the Unity engine (plain): MaskableGraphic, the Graphic base of Text and Image.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
