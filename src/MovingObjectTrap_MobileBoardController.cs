/*
 * Moves a platform through a looping list of waypoints in the XY plane. ActivateSceneTrap builds
 * the waypoint queue before the base activation calls InitialSceneTrap, which reads that queue.
 * After that, FixedUpdate calls InitialSceneTrap on every physics step while the trap is active.
 * When a target is set, that method steers toward it and drops it once the velocity points away
 * from it. When there is no target, it starts a countdown keyed "GetNextMovePosition"; the
 * countdown waits WaitToMoveTime and then rotates the queue to pick the next point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static ToolExpand;
using UnityEngine.Events;

/// <summary>
/// 陷阱移动平台
/// </summary>
public class MovingObjectTrap_MobileBoardController : SceneTrapController
{
    [Tooltip("移动速度")]
    public float MovingSpeed;
    [Tooltip("每次停留时间")]
    public float WaitToMoveTime;
    [Tooltip("下一次停留点拖")]
    public Transform[] NextMovePoints;

    Transform currentMovingPoint;
    float defaultWaitToMoveTime;//上一次的停留时间

    Queue<Transform> movePositionQueue;
    float movingSpeed;

    protected override void FixedUpdate()
    {
        if (!isActive) return;

        InitialSceneTrap();
    }

    protected override void InitialSceneTrap()
    {
        movingSpeed = MovingSpeed;
        if (movingSpeed <= 0 || !rb)
        {
            return;
        }
        if (currentMovingPoint)
        {
            // This is the direction to the target with z ignored. A negative dot product with the
            // current velocity means the platform has gone past the target.
            var _dir = (Vector3)((Vector2)currentMovingPoint.position - (Vector2)transform.position).normalized;
            if (Vector3.Dot(rb.velocity, _dir) < 0)
            {
                currentMovingPoint = null;
                rb.velocity = Vector3.zero;
            }
            else if (rb.velocity == Vector3.zero)
            {
                // Only a stopped platform gets a new velocity, scaled by objectTimeScale.
                rb.velocity = _dir * movingSpeed * objectTimeScale;
            }
            base.InitialSceneTrap();
            return;
        }
        if (movePositionQueue.Count <= 0) return;//没有移动坐标点，不用做事

        // The looping sound is paused only when a wait between legs is configured.
        if (WaitToMoveTime > 0 && !string.IsNullOrEmpty(SoundResourcesPrefabPath))
        {
            //停止移动时停止播放音效
            var _audioSource = transform.GetChildComponent<AudioSource>();
            if (_audioSource)
            {
                _audioSource.Pause();
            }
        }

        //开始倒计时更换位置
        TimeExpand.StartCountdownTiming(this, this, "GetNextMovePosition", WaitToMoveTime, 0, new UnityAction(() =>
        {
            //重置移动等待时间（如果是复位重开的话）
            defaultWaitToMoveTime = 0;
            //现在的目的位置
            currentMovingPoint = movePositionQueue.Dequeue();
            //插入队尾
            movePositionQueue.Enqueue(currentMovingPoint);

            // Waypoints within 1 unit of the platform are skipped, with at most 100 tries. With
            // the queue [A, B, C] and the platform at A, A is re-queued and B becomes the target,
            // which leaves [C, A, B].
            if (movePositionQueue.Count > 1 && Vector3.Distance((Vector3)(Vector2)currentMovingPoint.position, (Vector3)(Vector2)transform.position) <= 1f)
            {
                var _count = 100;
                do
                {
                    //目的位置
                    currentMovingPoint = movePositionQueue.Dequeue();
                    //插入队尾
                    movePositionQueue.Enqueue(currentMovingPoint);
                    _count--;
                } while (Vector3.Distance((Vector3)(Vector2)currentMovingPoint.position, (Vector3)(Vector2)transform.position) <= 1f && _count > 0);//若当前队头是自己的位置坐标就一直循环
            }
        }), null, null, null, null, defaultWaitToMoveTime);
    }

    public override void ActivateSceneTrap()
    {
        if (!currentMovingPoint)
        {
            // No target means a fresh start, so the full wait is recorded here; the countdown
            // callback later clears it to 0.
            defaultWaitToMoveTime = WaitToMoveTime;
        }
        if (movePositionQueue == null)
        {
            movePositionQueue = new Queue<Transform>();
            if (NextMovePoints != null)
            {
                for (int i = 0; i < NextMovePoints.Length; i++)
                {
                    movePositionQueue.Enqueue(NextMovePoints[i]);
                }
            }
        }

        base.ActivateSceneTrap();
    }

    protected override void ResetSceneTrap()
    {
        base.ResetSceneTrap();

        TimeExpand.StopCountdownTiming(this, "GetNextMovePosition");
        movingSpeed = 0f;
        rb.velocity = Vector3.zero;
    }
}
