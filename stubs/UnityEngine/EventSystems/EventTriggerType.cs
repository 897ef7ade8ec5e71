// Stand-in for the Unity engine (plain): the UI events an EventTrigger entry can listen to (Unity's numbering).
namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        PointerEnter = 0,
        PointerDown = 2,
        PointerUp = 3,
        PointerClick = 4
    }
}
