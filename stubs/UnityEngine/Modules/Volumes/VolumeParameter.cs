// Stand-in for the Unity engine (plain): a value of a volume override.
namespace UnityEngine.Rendering
{
    public class VolumeParameter<T>
    {
        public virtual T value { get; set; }
    }
}
