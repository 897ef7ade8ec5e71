/*
 * Marks a trigger area and writes the positions of its four edge markers into CameraManage's
 * LimitRangePosition while the player is inside. ResetLimitCameraRangeController copies the
 * positions of active marker transforms into cached limits, using negative infinity for markers
 * that are absent or inactive. Start runs it once, and a caller that toggles a marker must run it
 * again. Enter installs a fresh range and Stay keeps it current. Exit releases only the edges that
 * still hold this area's values. A dead player clears the shared range.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class LimitCameraRangeController : MonoBehaviour
{
    /// <summary>
    /// These are the cached edge positions. Negative infinity marks an edge with no active marker,
    /// and it is also the value Exit writes back to release an edge.
    /// </summary>
    Vector3 limit_Left = Vector3.negativeInfinity;
    Vector3 limit_Right = Vector3.negativeInfinity;
    Vector3 limit_Top = Vector3.negativeInfinity;
    Vector3 limit_Bottom = Vector3.negativeInfinity;

    public Transform RangeTop;
    public Transform RangeBottom;
    public Transform RangeLeft;
    public Transform RangeRight;

    private void Start()
    {
        ResetLimitCameraRangeController();
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only colliders tagged Player that carry a PlayerController count; other objects leave
        // the shared range untouched.
        if (other.transform.tag != "Player")
        {
            return;
        }

        PlayerController playerController = other.transform.GetComponent<PlayerController>();
        if (!playerController)
        {
            return;
        }

        if (playerController.IsDeath)
        {
            // Entering while dead sets the shared range to null instead of installing this area's
            // limits.
            BaseSingleManage<CameraManage>.Instance.LimitRangePosition = null;
            return;
        }

        // A new object is assigned here, replacing any range another area had set.
        BaseSingleManage<CameraManage>.Instance.LimitRangePosition = new ToolExpand.TransformRangePosition()
        {
            RangeLeft = limit_Left,
            RangeRight = limit_Right,
            RangeTop = limit_Top,
            RangeBottom = limit_Bottom
        };
    }

    /// <summary>
    /// Stay re-asserts this area's limits each physics step, so after overlapping areas the one
    /// still occupied wins again. A null LimitRangePosition, as left by entering while dead, is
    /// replaced with this area's limits.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.transform.tag != "Player")
        {
            return;
        }

        PlayerController playerController = other.transform.GetComponent<PlayerController>();
        if (!playerController)
        {
            return;
        }

        if (playerController.IsDeath)
        {
            BaseSingleManage<CameraManage>.Instance.LimitRangePosition = null;
            return;
        }

        if (BaseSingleManage<CameraManage>.Instance.LimitRangePosition == null)
        {
            BaseSingleManage<CameraManage>.Instance.LimitRangePosition = new ToolExpand.TransformRangePosition()
            {
                RangeLeft = limit_Left,
                RangeRight = limit_Right,
                RangeTop = limit_Top,
                RangeBottom = limit_Bottom
            };
            return;
        }

        // Each edge is compared and written separately, so an existing range object is updated in
        // place rather than replaced.
        if (BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeLeft != limit_Left)
        {
            BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeLeft = limit_Left;
        }

        if (BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeRight != limit_Right)
        {
            BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeRight = limit_Right;
        }

        if (BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeTop != limit_Top)
        {
            BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeTop = limit_Top;
        }

        if (BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeBottom != limit_Bottom)
        {
            BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeBottom = limit_Bottom;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.transform.tag != "Player")
        {
            return;
        }

        // Exit does not check IsDeath. A null range, as left after a death, has nothing to
        // release.
        if (BaseSingleManage<CameraManage>.Instance.LimitRangePosition == null)
        {
            return;
        }

        // An edge is reset only while it still equals this area's value. A neighbouring area that
        // has already written its own edge keeps it when the player leaves this one.
        if (BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeLeft == limit_Left)
        {
            BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeLeft = Vector3.negativeInfinity;
        }

        if (BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeRight == limit_Right)
        {
            BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeRight = Vector3.negativeInfinity;
        }

        if (BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeTop == limit_Top)
        {
            BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeTop = Vector3.negativeInfinity;
        }

        if (BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeBottom == limit_Bottom)
        {
            BaseSingleManage<CameraManage>.Instance.LimitRangePosition.RangeBottom = Vector3.negativeInfinity;
        }
    }

    /// <summary>
    /// Rebuilds the cached limits from scratch. All four are reset first, so a marker deactivated
    /// since the last call falls back to negative infinity. Only the cache changes here;
    /// CameraManage's range picks up the new values on the next Stay.
    /// </summary>
    public void ResetLimitCameraRangeController()
    {
        this.limit_Left = Vector3.negativeInfinity;
        this.limit_Right = Vector3.negativeInfinity;
        this.limit_Top = Vector3.negativeInfinity;
        this.limit_Bottom = Vector3.negativeInfinity;

        // activeSelf decides whether a marker counts, so a marker under an inactive parent still
        // supplies its position.
        if (RangeTop && RangeTop.gameObject.activeSelf)
        {
            limit_Top = RangeTop.position;
        }

        if (RangeBottom && RangeBottom.gameObject.activeSelf)
        {
            limit_Bottom = RangeBottom.position;
        }

        if (RangeLeft && RangeLeft.gameObject.activeSelf)
        {
            limit_Left = RangeLeft.position;
        }

        if (RangeRight && RangeRight.gameObject.activeSelf)
        {
            limit_Right = RangeRight.position;
        }
    }
}
