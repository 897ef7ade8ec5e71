// Stand-in for the Unity engine (plain): a sprite renderer holding its tint colour.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }
}
