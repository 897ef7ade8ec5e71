// Stand-in for the Unity engine (plain): the mouse cursor, holding whether it is shown.
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
