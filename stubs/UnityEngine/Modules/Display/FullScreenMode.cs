// Stand-in for the Unity engine (plain): the window modes, with Unity's values.
namespace UnityEngine
{
    public enum FullScreenMode
    {
        ExclusiveFullScreen = 0,
        FullScreenWindow = 1,
        Windowed = 3
    }
}
