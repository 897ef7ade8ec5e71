// Stand-in for the Unity engine (plain): a skinned mesh renderer; there is no pose to bake, so
// BakeMesh leaves the mesh as it is.
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        public void BakeMesh(Mesh mesh)
        {
        }
    }
}
