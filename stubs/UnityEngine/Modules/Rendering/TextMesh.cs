// Stand-in for the Unity engine (plain): a 3D text holding its text.
namespace UnityEngine
{
    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }
}
