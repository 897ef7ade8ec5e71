// Stand-in for the Unity engine (plain): the component holding the mesh a renderer draws.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }
}
