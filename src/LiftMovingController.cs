/*
 * Moves a platform in a loop through NextMovePoints. Each target it reaches goes to the back of a
 * queue. Update turns the lift on when the player comes within 200 units and resets it beyond 300.
 * FixedUpdate moves it toward MovingTarget and shifts every tracked Player or Enemy transform by
 * the same amount, so riders go with it. An auto lift starts its next leg by itself; a manual lift
 * waits for InteractiveGetKeyDown, which it also receives from LiftTriggerController. The trigger
 * callbacks make the solid child colliders pass-through for a player coming from below and solid
 * again once they are above.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 升降运动控制器
/// </summary>
public class LiftMovingController : ObjectController, ToolExpand.IInteractiveItemController
{
    /// <summary>
    /// 自动运动
    /// </summary>
    public bool IsAutoMoing;
    /// <summary>
    /// 移动速度
    /// </summary>
    public float MovingSpeed;
    /// <summary>
    /// 下一个移动点
    /// </summary>
    public Transform[] NextMovePoints;
    /// <summary>
    /// 允许交互
    /// </summary>
    public bool AllowInteractive { get; set; } = true;
    /// <summary>
    /// 正在交互
    /// </summary>
    public bool IsInteractiveing { get; set; }
    /// <summary>
    /// 交互物附加的transform
    /// </summary>
    public Transform AttachedTransform
    {
        get
        {
            if (!this)
                return null;
            return transform;
        }
    }
    /// <summary>
    /// 需要获取钥匙
    /// </summary>
    public bool NeedGetKey { get; } = true;
    /// <summary>
    /// 移动目标
    /// </summary>
    public Transform MovingTarget { get; private set; }
    /// <summary>
    /// 到达目的地回调
    /// </summary>
    public UnityAction ArriveAtDestinationCallBack { get; set; }
    /// <summary>
    /// 场景对象存档文件数据
    /// </summary>
    [HideInInspector]
    public SceneObjectSaveFileDataClass SceneObjectSaveFileData
    {
        get
        {
            // Built fresh on each read. MovingTargetPosition is negative infinity unless a trip is
            // in progress.
            SceneObjectSaveFileDataClass sceneObjectSaveFileData = new SceneObjectSaveFileDataClass()
            {
                TransformPosition = transform.position,
                MovingTargetPosition = isMoving && MovingTarget ? MovingTarget.position : Vector3.negativeInfinity
            };
            return sceneObjectSaveFileData;
        }
    }

    protected bool isMoving;
    private Vector2 movingDirection;
    /// <summary>
    /// Built once in InitialLiftMoving. MovingTarget is not in the queue while it is the current
    /// target.
    /// </summary>
    private Queue<Transform> movePositionQueue;
    /// <summary>
    /// Only the non-trigger colliders under the lift; their isTrigger flag is switched to let a
    /// player pass up through the lift.
    /// </summary>
    private List<Collider> childColliders;
    /// <summary>
    /// Transforms carried along each physics step. Entries are added by collision or trigger enter
    /// and removed only by trigger exit.
    /// </summary>
    private List<Transform> collisions = new List<Transform>();
    private bool isActive;

    protected virtual void Update()
    {
        // Distance is measured in 2D, ignoring z. The gap between 200 and 300 means a player at
        // 250 leaves the current state unchanged.
        float distance = Vector3.Distance((Vector2)transform.position, (Vector2)BaseSingleManage<PlayerManage>.Instance.PlayerTransform.position);
        if (!isActive)
        {
            if (distance <= 200)
            {
                ActivateLift();
            }
        }
        else
        {
            if (distance >= 300)
            {
                ResetLift();
            }
        }
    }

    protected override void FixedUpdate()
    {
        if (!isMoving)
            return;
        // 计算位移量
        Vector3 previousPosition = transform.position;
        // Time.deltaTime inside FixedUpdate is the fixed step, so a speed of 30 with a 0.02 step
        // and a time scale of 1 moves the lift 0.6 units a step.
        transform.Translate((Vector3)(movingDirection * Time.deltaTime * objectTimeScale), Space.World);
        Vector3 movingOffset = transform.position - previousPosition;
        // Drops destroyed riders before they are moved.
        collisions.RemoveAll(c => !c);
        // 碰撞体相同位移量
        if (collisions.Count > 0)
        {
            foreach (var collision in collisions)
            {
                collision.Translate(movingOffset, Space.World);
            }
        }
        // 以移动点方向和移动向量方向对比
        if (MovingTarget)
        {
            // A dot of zero or less means the target now lies sideways or behind, so the lift has
            // passed it this step.
            float moveDirectionDot = Vector2.Dot((Vector2)(MovingTarget.position - transform.position).normalized, movingDirection.normalized);
            // 距离看起来还较远但移动目标点相反(注意：设定最小移动速度每秒25单位，否则可能出现退格现象)
            // 距离小于等于0.1f且移动向量与方向一致
            if (Vector2.Distance(transform.position, MovingTarget.position) <= 0.1f || moveDirectionDot <= 0)
            {
                ArriveAtMovingTarget();
            }
        }
    }
    /// <summary>
    /// 到达移动目标点
    /// </summary>
    private void ArriveAtMovingTarget()
    {
        // EndMoving snaps the lift onto the target before the next target is picked.
        EndMoving();
        if (movePositionQueue.Count > 0)
        {
            // Putting the reached target at the back makes the route loop. With points A, B, C,
            // the lift targets A while B and C wait; on reaching A the queue holds B, C, A and B
            // becomes the target. If the queue is empty, the target and IsInteractiveing are left
            // as they are.
            movePositionQueue.Enqueue(MovingTarget);
            GetNextMovingTarget();
            if (IsAutoMoing)
            {
                StartMoving();
            }
            else
            {
                IsInteractiveing = false;
            }
        }
        // The callback fires once per arrival and is then cleared, which is how the moving effect
        // from InteractiveBehavior is returned to its pool.
        ArriveAtDestinationCallBack?.Invoke();
        ArriveAtDestinationCallBack = null;
    }
    /// <summary>
    /// 激活升降机
    /// </summary>
    protected virtual void ActivateLift()
    {
        isActive = true;
        // 初始化升降运动
        InitialLiftMoving();
        if (IsAutoMoing)
        {
            IsInteractiveing = true;
            StartMoving();
        }
    }
    /// <summary>
    /// 重置升降机
    /// </summary>
    protected virtual void ResetLift()
    {
        isActive = false;
        // A manual lift left behind mid-trip arrives at once, so it can be used again.
        if (isMoving && !IsAutoMoing)
        {
            ArriveAtMovingTarget();
            return;
        }
        // EndMoving snaps a lift that is still moving onto its target, so an auto lift reset
        // mid-trip jumps there and waits until ActivateLift starts it again.
        EndMoving();
    }

    /// <summary>
    /// 获取交互物钥匙
    /// </summary>
    /// <param name="playerController">玩家控制器</param>
    public void InteractiveGetKey(PlayerController playerController = null)
    {

    }
    /// <summary>
    /// 按键按下交互效果
    /// </summary>
    public virtual void InteractiveGetKeyDown(PlayerController playerController = null)
    {
        // 初始化升降运动
        InitialLiftMoving();
        // InitialLiftMoving runs before the guard so MovingTarget exists on first use. A speed of
        // zero or less never starts a trip.
        if (IsInteractiveing || !AllowInteractive || !MovingTarget || MovingSpeed <= 0)
            return;
        IsInteractiveing = true;
        ShowInteractiveUI(false);
        InteractiveBehavior();
    }
    /// <summary>
    /// 交互效果
    /// </summary>
    protected virtual void InteractiveBehavior()
    {
        // StartMoving runs first so movingDirection is set before the effect callback uses it for
        // the rotation.
        StartMoving();
        ToolExpand.CreateEffect("Prefabs/SceneEffect/Effect_LiftMoving", null, transform.position, Quaternion.identity, (effectController) =>
        {
            BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, effectController.gameObject, "Environment/LiftMoving", (audioSource) =>
            {
                if (!audioSource)
                    return;
                audioSource.loop = true;
                audioSource.Play();
            }, true);
            // Parented to the lift so the effect travels with it.
            effectController.transform.SetParent(transform);
            // 计算特效方向，朝向移动方向的反方向
            effectController.transform.rotation = Quaternion.AngleAxis(ToolExpand.ClampAngle(-movingDirection.normalized, effectController.transform.right, Vector3.forward, -360f, 360f, false), Vector3.forward);
            // 特效不自动摧毁，到达目的地时回收
            effectController.SetAllowExistTime(-1);
            ArriveAtDestinationCallBack += effectController.PushPool;
        }, false, true, null, true, true);
    }

    /// <summary>
    /// 开始移动
    /// </summary>
    protected void StartMoving()
    {
        // The velocity is the unit direction times speed. From (0,0) to a target at (0,10) with
        // speed 30 it is (0,30), and it stays fixed until the next StartMoving.
        movingDirection = ((Vector2)MovingTarget.position - (Vector2)transform.position).normalized * MovingSpeed;
        isMoving = true;
        if (IsAutoMoing)
        {
            AudioSource childAudioSource = transform.GetChildComponent<AudioSource>();
            if (childAudioSource)
            {
                // Follows the effect-sound mute setting, with 3D falloff between 10 and 15 units.
                childAudioSource.mute = BaseSingleManage<SettingManage>.Instance.SettingSoundData.IsEffectSoundMute;
                childAudioSource.loop = true;
                childAudioSource.spatialBlend = 1f;
                childAudioSource.minDistance = 10f;
                childAudioSource.maxDistance = 15f;
                if (!childAudioSource.isPlaying)
                    childAudioSource.Play();
            }
            else
            {
                // Used only when the lift has no child AudioSource yet.
                BaseSingleManage<SoundManage>.Instance.CreateSound(SoundTypeEnum.特效音效, this.gameObject, "Environment/LiftMovingAuto", null, true);
            }
        }
    }
    /// <summary>
    /// 结束移动
    /// </summary>
    protected void EndMoving()
    {
        if (isMoving && MovingTarget)
        {
            transform.position = MovingTarget.position;
        }
        isMoving = false;
        if (IsAutoMoing)
        {
            AudioSource childAudioSource = transform.GetChildComponent<AudioSource>();
            if (childAudioSource)
            {
                // Stopped and also muted, so the looped child source is silent while the lift
                // rests.
                childAudioSource.mute = true;
                childAudioSource.loop = true;
                childAudioSource.Stop();
            }
        }
    }
    /// <summary>
    /// 碰撞接触时
    /// </summary>
    /// <param name="collision">碰撞者</param>
    protected virtual void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.tag == "Player" || collision.transform.tag == "Enemy")
        {
            if (!collisions.Contains(collision.transform))
            {
                collisions.Add(collision.transform);
            }
        }
    }
    /// <summary>
    /// 触碰进入时
    /// </summary>
    /// <param name="other">碰撞者</param>
    protected virtual void OnTriggerEnter(Collider other)
    {
        if (other.transform.tag == "Player" || other.transform.tag == "Enemy")
        {
            if (!collisions.Contains(other.transform))
            {
                collisions.Add(other.transform);
            }
            // A player entering below the lift makes the solid child colliders triggers so the
            // player can pass up through the platform.
            if (other.transform.tag == "Player" && other.transform.position.y < transform.position.y && childColliders != null && childColliders.Count > 0)
            {
                foreach (Collider collider in childColliders)
                {
                    collider.isTrigger = true;
                }
            }
        }
    }
    /// <summary>
    /// 触碰持续期间
    /// </summary>
    /// <param name="other">碰撞者</param>
    protected virtual void OnTriggerStay(Collider other)
    {
        if (other.transform.tag == "Player" || other.transform.tag == "Enemy")
        {
            // Once a player or enemy is level with or above the lift, the colliders turn solid
            // again so they can stand on it.
            if (other.transform.position.y >= transform.position.y && childColliders != null && childColliders.Count > 0)
            {
                foreach (Collider collider in childColliders)
                {
                    collider.isTrigger = false;
                }
            }
            // Updated only while idle, so AllowInteractive stays fixed during a trip.
            if (other.transform.tag == "Player" && !IsInteractiveing)
            {
                PlayerController playerController = other.transform.GetComponent<PlayerController>();
                AllowInteractive = (playerController && playerController.CurrentAnimationStatus.IsInEnumParams(CharacterAnimationStatusEnum.待机, CharacterAnimationStatusEnum.行走));
            }
        }
    }
    /// <summary>
    /// 触碰离开时
    /// </summary>
    /// <param name="other">碰撞者</param>
    protected virtual void OnTriggerExit(Collider other)
    {
        if (other.transform.tag == "Player" || other.transform.tag == "Enemy")
        {
            // Collision contacts are removed only here, so a rider added by OnCollisionEnter stays
            // tracked until it leaves a trigger.
            if (collisions.Contains(other.transform))
            {
                collisions.Remove(other.transform);
            }
        }
    }
    /// <summary>
    /// 按键抬起交互效果
    /// </summary>
    public void InteractiveGetKeyUp(PlayerController playerController = null)
    {

    }
    /// <summary>
    /// 默认设定的显示交互UI方法
    /// </summary>
    public void ShowInteractiveUI(bool isShow)
    {
        // 交互效果的调用
        ToolExpand.ShowInteractiveUI(isShow ? (AllowInteractive && !IsInteractiveing && NeedGetKey && AttachedTransform) : false, AttachedTransform ? AttachedTransform.position : Vector3.negativeInfinity, "使用");
    }
    /// <summary>
    /// 初始化升降运动
    /// </summary>
    protected virtual void InitialLiftMoving()
    {
        // 初始化
        if (movePositionQueue == null)
        {
            // Runs once. The first point becomes the target and the rest wait in the queue.
            movePositionQueue = new Queue<Transform>();
            if (NextMovePoints != null)
            {
                for (int i = 0; i < NextMovePoints.Length; i++)
                {
                    movePositionQueue.Enqueue(NextMovePoints[i]);
                }
            }
            if (!MovingTarget && movePositionQueue.Count > 0)
            {
                GetNextMovingTarget();
            }
        }
        // 吸附Player时不被弹开
        if (childColliders == null)
        {
            childColliders = transform.GetAllComponents<Collider>();
            if (childColliders != null)
            {
                // Iterates backward so removing trigger colliders does not skip entries.
                for (int i = childColliders.Count - 1; i >= 0; i--)
                {
                    if (childColliders[i].isTrigger)
                    {
                        childColliders.Remove(childColliders[i]);
                    }
                }
            }
        }
    }
    /// <summary>
    /// 获取下一个移动目标
    /// </summary>
    protected virtual void GetNextMovingTarget()
    {
        // Callers check that the queue is not empty before this runs.
        MovingTarget = movePositionQueue.Dequeue();
        if (movePositionQueue.Count >= 1)
        {
            // 计算移动目标在当前距离，是否还需获取下一个目标。限制次数避免死循环
            for (int i = 100; Vector3.Distance((Vector2)MovingTarget.position, (Vector2)transform.position) <= 1f && i > 0; i--)
            {
                movePositionQueue.Enqueue(MovingTarget);
                MovingTarget = movePositionQueue.Dequeue();
            }
        }
    }
    /// <summary>
    /// 时间停止状态信息行为
    /// </summary>
    /// <param name="objectTimeScale">对象时间比率</param>
    protected override void TimeStopStatusInfoBehavior(float objectTimeScale)
    {
        base.TimeStopStatusInfoBehavior(objectTimeScale);
        // Applies the new time scale to the lift's sounds as well.
        BaseSingleManage<SoundManage>.Instance.SetGameObjectAudioSourceTimeScale(gameObject, objectTimeScale, false);
    }
    /// <summary>
    /// 时间重新开始状态信息行为
    /// </summary>
    protected override void TimeRestartStatusInfoBehavior()
    {
        base.TimeRestartStatusInfoBehavior();
        BaseSingleManage<SoundManage>.Instance.SetGameObjectAudioSourceTimeScale(gameObject, objectTimeScale, false);
    }
}
