/*
 * Moves a spike back and forth along its local right axis through its rigidbody. It goes out from
 * its start point, pauses, slides back more slowly, pauses again, and repeats. Each
 * pause-then-move step is a countdown keyed by the name of RestartMoving, and ResetSceneTrap
 * cancels that countdown.
 */
using UnityEngine;
using static ToolExpand;
using UnityEngine.Events;

/// <summary>
/// 移动物体陷阱：地刺
/// </summary>
public class MovingObjectTrap_GroundSpikesController : SceneTrapController
{
    [Tooltip("移动速度")]
    public float MoveSpeed;
    [Tooltip("最大移动距离")]
    public float MaxMoveDistance;

    Vector3 initialPosition;//初始位置

    bool isBack;

    protected override void UpdateBehavior()
    {
        var distance = (transform.position - initialPosition).magnitude;
        if (!isBack)
        {
            if (distance >= MaxMoveDistance)
            {
                isBack = true;
                // The outward leg has reached MaxMoveDistance, so the spike pauses 0.2 s and then
                // returns along -right at 35% speed; a MoveSpeed of 10 gives 3.5.
                RestartMoving(0.2f, -MoveSpeed * 0.35f);
            }
        }
        else if (rb.velocity.sqrMagnitude > 0f && Vector3.Dot(initialPosition - transform.position, rb.velocity) <= 0f)
        {
            // The velocity no longer points toward the start, so the spike has passed it. The
            // zero-velocity check skips the pause, when there is no direction to test.
            isBack = false;
            RestartMoving(1f, MoveSpeed);
        }
    }

    /// <summary>
    /// 开始移动
    /// </summary>
    void RestartMoving(float stopTime, float moveSpeed)
    {
        rb.velocity = Vector3.zero;
        TimeExpand.StartCountdownTiming(this, this, nameof(RestartMoving), stopTime, 0, new UnityAction(() =>
        {
            rb.velocity = transform.right * moveSpeed;
        }));
    }

    #region 陷阱初始化/复位
    protected override void InitialSceneTrap()
    {
        base.InitialSceneTrap();

        //初始化位置
        initialPosition = transform.position;

        if (MoveSpeed > 0 && MaxMoveDistance > 0)
        {
            RestartMoving(0f, MoveSpeed);
        }
    }

    protected override void ResetSceneTrap()
    {
        base.ResetSceneTrap();

        rb.velocity = Vector3.zero;
        transform.position = initialPosition;

        // This cancels a pending restart, so its callback cannot set a velocity after the spike
        // has been snapped home.
        TimeExpand.StopCountdownTiming(this, nameof(RestartMoving));
    }
    #endregion
}
