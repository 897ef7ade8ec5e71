// Stand-in for the Unity engine (plain): ScrollRect holds its content, viewport and scroll position; nothing scrolls.
// A view cannot set references, so until they are set the viewport is the child named "Viewport" and the content
// its first child, as in Unity's default Scroll View.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        private RectTransform contentField;

        private RectTransform viewportField;

        public RectTransform content
        {
            get { return contentField ? contentField : (viewport && viewport.childCount > 0 ? viewport.GetChild(0) as RectTransform : null); }
            set { contentField = value; }
        }

        public RectTransform viewport
        {
            get { return viewportField ? viewportField : transform.Find("Viewport") as RectTransform; }
            set { viewportField = value; }
        }

        public bool vertical { get; set; } = true;

        // 1 is the top, where a scroll view starts.
        public float verticalNormalizedPosition { get; set; } = 1f;
    }
}
