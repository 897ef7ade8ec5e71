// Stand-in for the Unity engine (plain): how a force is applied, with Unity's values.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1
    }
}
