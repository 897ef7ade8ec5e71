// Stand-in for the Unity engine (plain): the base of the volume overrides.
namespace UnityEngine.Rendering
{
    public class VolumeComponent : Object
    {
    }
}
