// Stand-in for the Unity engine (plain): the base of the 2D colliders (only its place in the
// component tree is used).
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
    }
}
