// Stand-in for the Unity engine (plain): a mesh asset (no geometry is kept).
namespace UnityEngine
{
    public class Mesh : Object
    {
    }
}
