// Stand-in for the Unity engine (plain): a box collider (no member of its own is used).
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
    }
}
