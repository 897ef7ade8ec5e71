// Stand-in for the Unity engine (plain): a post-processing volume holding its profile, weight
// and priority; nothing is rendered.
namespace UnityEngine.Rendering
{
    public class Volume : MonoBehaviour
    {
        public VolumeProfile profile { get; set; }

        public float weight { get; set; } = 1f;

        public float priority { get; set; }
    }
}
