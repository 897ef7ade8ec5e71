// Stand-in for the Unity engine (plain): a component that receives drag events (the stand-in sends none).
namespace UnityEngine.EventSystems
{
    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
