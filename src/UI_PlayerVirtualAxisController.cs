/*
 * Turns pointer presses and drags on this control into a four-way virtual stick. The knob child
 * "VirtualAxis" snaps to right, up, left or down at a fixed distance from its anchor, and returns
 * to the origin when the pointer lifts. GetVirtualAxisDirection reports the knob position as a
 * unit vector, or zero while it is centred.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UI_PlayerVirtualAxisController : UIController, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    //虚拟轴
    private RectTransform virtualAxis;
    //获取虚拟轴方向
    public Vector2 GetVirtualAxisDirection
    {
        get
        {
            if (!virtualAxis)
            {
                return Vector2.zero;
            }
            // Normalising a zero position yields zero, so a released stick reads as no direction.
            return virtualAxis.anchoredPosition.normalized;
        }
    }

    //开始
    protected override void Start()
    {
        // Cached once. Every pointer handler returns early while no such child exists.
        virtualAxis = this.GetChildControl<RectTransform>("VirtualAxis");
    }

    //指针按下
    public void OnPointerDown(PointerEventData eventData)
    {
        if (!virtualAxis)
        {
            return;
        }
        CalculateVirtualAxisPosition(eventData.position);
    }
    //指针抬起
    public void OnPointerUp(PointerEventData eventData)
    {
        if (!virtualAxis)
        {
            return;
        }
        virtualAxis.anchoredPosition = Vector2.zero;
    }
    //指针拖拽
    public void OnDrag(PointerEventData eventData)
    {
        if (!virtualAxis)
        {
            return;
        }
        CalculateVirtualAxisPosition(eventData.position);
    }

    //计算虚拟轴位置
    private void CalculateVirtualAxisPosition(Vector2 pointerPoint)
    {
        RectTransform parentRectTransform = virtualAxis.parent as RectTransform;
        // The pointer position minus half the parent's sizeDelta; the four candidate directions
        // are compared against this vector.
        Vector2 limitDirection = pointerPoint - parentRectTransform.sizeDelta / 2;
        Vector2 closestToDirection = Vector2.right;
        float closestAngle = Vector2.Angle(limitDirection, closestToDirection);
        // Tests up, left and down (right turned by 90, 180 and 270 degrees about z) against the
        // starting choice of right. The strict comparison keeps the earlier direction on a tie.
        // Example: (10, 30) is about 71.6° from right and 18.4° from up, so up wins.
        for (int i = 1; i < 4; i++)
        {
            Vector2 targetDirection = Quaternion.AngleAxis(90 * i, Vector3.forward) * Vector2.right;
            float targetAngle = Vector2.Angle(limitDirection, targetDirection);
            if (closestAngle > targetAngle)
            {
                closestToDirection = targetDirection;
                closestAngle = targetAngle;
            }
        }
        // The distance is the length of a third of the parent's size. A 300×300 parent gives (100,
        // 100), length about 141.4, placing the knob near (0, 141.4) for up.
        virtualAxis.anchoredPosition = closestToDirection * (parentRectTransform.sizeDelta / 3).magnitude;
    }
}
