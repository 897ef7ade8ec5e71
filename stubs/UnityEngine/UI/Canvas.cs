// Stand-in for the Unity engine (plain): Canvas, the root of the UI; it holds its settings and draws nothing.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;

        public Camera worldCamera { get; set; }

        public float referencePixelsPerUnit { get; set; } = 100f;
    }
}
