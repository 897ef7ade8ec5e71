// Stand-in for the Unity engine (plain): an audio clip asset with no samples (length 0).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length => 0f;
    }
}
