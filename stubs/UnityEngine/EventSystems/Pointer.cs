// Stand-in for the Unity engine (plain): the host's and tests' pointer; sends a click or a hover to a UI object the way Unity's input module would.
using UnityEngine.EventSystems;

namespace UnityEngine.StandIn
{
    public static class Pointer
    {
        // PointerEnter to the object and each of its parents, as when the pointer comes in from outside (no hover state is kept).
        public static void Enter(GameObject target)
        {
            if (!target || !target.activeInHierarchy)
            {
                return;
            }
            PointerEventData eventData = NewEventData();
            for (Transform current = target.transform; current != null; current = current.parent)
            {
                Execute(current.gameObject, eventData, EventTriggerType.PointerEnter);
            }
        }

        // Enter, then PointerDown, PointerUp and PointerClick, each to the first object from the target upwards that handles it.
        public static void Click(GameObject target)
        {
            Enter(target);
            PointerEventData eventData = NewEventData();
            ExecuteHierarchy(target, eventData, EventTriggerType.PointerDown);
            ExecuteHierarchy(target, eventData, EventTriggerType.PointerUp);
            ExecuteHierarchy(target, eventData, EventTriggerType.PointerClick);
        }

        private static PointerEventData NewEventData()
        {
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.position = Input.mousePosition;
            return eventData;
        }

        private static void ExecuteHierarchy(GameObject target, PointerEventData eventData, EventTriggerType type)
        {
            if (!target || !target.activeInHierarchy)
            {
                return;
            }
            for (Transform current = target.transform; current != null; current = current.parent)
            {
                if (Execute(current.gameObject, eventData, type))
                {
                    return;
                }
            }
        }

        // Sends the event to the active components of the object that handle it; true if one did.
        private static bool Execute(GameObject target, PointerEventData eventData, EventTriggerType type)
        {
            if (!target || !target.activeInHierarchy)
            {
                return false;
            }
            bool handled = false;
            foreach (Component component in target.GetComponents<Component>())
            {
                Behaviour behaviour = component as Behaviour;
                if (!component || (behaviour != null && !behaviour.isActiveAndEnabled))
                {
                    continue;
                }
                EventTrigger trigger = component as EventTrigger;
                switch (type)
                {
                    case EventTriggerType.PointerEnter:
                        if (trigger != null)
                        {
                            trigger.OnPointerEnter(eventData);
                            handled = true;
                        }
                        break;
                    case EventTriggerType.PointerDown:
                        if (component is IPointerDownHandler downHandler)
                        {
                            downHandler.OnPointerDown(eventData);
                            handled = true;
                        }
                        break;
                    case EventTriggerType.PointerUp:
                        if (component is IPointerUpHandler upHandler)
                        {
                            upHandler.OnPointerUp(eventData);
                            handled = true;
                        }
                        break;
                    case EventTriggerType.PointerClick:
                        if (trigger != null)
                        {
                            trigger.OnPointerClick(eventData);
                            handled = true;
                        }
                        break;
                }
            }
            return handled;
        }
    }
}
