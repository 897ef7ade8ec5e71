// Stand-in for the Unity engine (plain): a mesh renderer (nothing of its own is used).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
