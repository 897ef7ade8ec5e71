// Stand-in for the Unity engine (plain): ScrollRect holds its content, viewport and scroll position; nothing scrolls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }

        public RectTransform viewport { get; set; }

        public bool vertical { get; set; } = true;

        // 1 is the top, where a scroll view starts.
        public float verticalNormalizedPosition { get; set; } = 1f;
    }
}
