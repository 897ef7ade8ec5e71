// Stand-in for the Unity engine (plain): a trail renderer; it keeps no trail, so Clear does
// nothing.
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
        public void Clear()
        {
        }
    }
}
