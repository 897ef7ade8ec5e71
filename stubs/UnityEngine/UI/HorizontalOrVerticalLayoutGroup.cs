// Stand-in for the Unity engine (plain): the base of the horizontal and vertical layout groups.
namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
    }
}
