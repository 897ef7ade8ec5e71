// Stand-in for the Unity engine (plain): an audio source that plays nothing and holds its
// settings. Play/Stop/Pause track whether it plays; the stand-in's clips last 0 seconds, so a
// clip that does not loop has ended as soon as it starts (as Unity would do with such a clip).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private bool playing;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public bool mute { get; set; }

        public bool loop { get; set; }

        public float pitch { get; set; } = 1f;

        public bool playOnAwake { get; set; } = true;

        public float spatialBlend { get; set; }

        public float minDistance { get; set; } = 1f;

        public float maxDistance { get; set; } = 500f;

        public bool isPlaying => playing && clip != null && (loop || clip.length > 0f);

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        public void Pause()
        {
            playing = false;
        }
    }
}
