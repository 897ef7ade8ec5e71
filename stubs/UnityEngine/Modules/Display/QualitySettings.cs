// Stand-in for the Unity engine (plain): quality settings, holding the value set.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}
