// Stand-in for the Unity engine (plain): a particle system that emits nothing. It tracks whether
// it plays (Play/Stop), its time (as set by Simulate) and its main module's simulation speed.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private float simulationSpeed = 1f;

        public bool isPlaying { get; private set; }

        public float time { get; set; }

        public MainModule main => new MainModule(this);

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Simulate(float t, bool withChildren, bool restart)
        {
            time = restart ? t : time + t;
            isPlaying = false;
        }

        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float simulationSpeed
            {
                get => system.simulationSpeed;
                set => system.simulationSpeed = value;
            }
        }
    }
}
