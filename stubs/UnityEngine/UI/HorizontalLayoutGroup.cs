// Stand-in for the Unity engine (plain): HorizontalLayoutGroup holds its settings; children are not moved.
namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
