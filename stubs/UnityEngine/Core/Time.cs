// Stand-in for the Unity engine (plain): frame time. Each frame is a fixed step of 0.02 s,
// scaled by timeScale for deltaTime; FixedUpdate runs once a frame while timeScale > 0.
namespace UnityEngine
{
    public static class Time
    {
        public const float Step = 0.02f;

        public static float timeScale { get; set; } = 1f;

        public static float deltaTime => Step * timeScale;

        public static float unscaledDeltaTime => Step;

        public static float fixedDeltaTime { get; set; } = Step;

        public static float fixedUnscaledDeltaTime => fixedDeltaTime;

        public static float smoothDeltaTime => deltaTime;

        public static float time { get; internal set; }

        public static float unscaledTime { get; internal set; }

        public static float fixedTime => time;

        public static float realtimeSinceStartup => unscaledTime;

        public static float timeSinceLevelLoad => time;

        public static int frameCount { get; internal set; }
    }
}
