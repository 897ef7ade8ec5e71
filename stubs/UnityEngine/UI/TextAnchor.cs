// Stand-in for the Unity engine (plain): where text or layout children sit in their rectangle (Unity's numbering).
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5
    }
}
