/*
 * Gives a physics object its own time scale, driven by the global time stop and restart events and
 * by the partial calls. A stop saves the rigidbody's constraints and velocity on a stack, scales
 * the velocity by the given factor and freezes the body at zero or below. A restart pops the
 * latest record and restores it, so stops and restarts are meant to pair up. Each physics step it
 * also pushes the body down by the gravity field.
 */
using System.Collections.Generic;
using static ToolExpand.TimeExpand;
using UnityEngine;

public class ObjectController : MonoBehaviour, IObjectTimeScaleExpand
{
    protected const float Gravity = -1f;
    /// <summary>
    /// Last in, first out, so nested stops are undone in reverse order. It is created on the first
    /// stop.
    /// </summary>
    protected Stack<ObjectStatusInfoClass> statusInfoStack;

    //相关属性
    [HideInInspector] public bool isExcludeTime { get; set; } = false;
    [HideInInspector] public float objectTimeScale { get; set; } = 1;
    [HideInInspector] public string ResourcePrefabPath { get; set; } = string.Empty;
    [HideInInspector] public Rigidbody rb { get; protected set; }

    //初始重力Scale
    public float initialGravityScale { get; protected set; }
    //要施加的重力
    protected float gravity = Gravity;

    protected virtual void Awake()
    {
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener<float>(EventEnum.全局时间停止, GlobalTimeStop);
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener(EventEnum.全局时间重启, GlobalTimeRestart);
        // A subclass may assign rb before calling base Awake. Only otherwise is the component
        // looked up. It stays null if none exists, and every later use checks for that.
        if (!rb)
        {
            rb = GetComponent<Rigidbody>();
        }
    }
    protected virtual void FixedUpdate()
    {
        //在FixedUpdate中添加重力
        if (rb && rb.useGravity == true)
        {
            // As an impulse on each physics step, the velocity changes per step by gravity divided
            // by the body's mass.
            rb.AddForce(new Vector3(0, gravity), ForceMode.Impulse);
        }
    }
    public void GlobalTimeStop(float objectTimeScale)
    {
        //当物体是非激活状态时, 无视全局暂停
        if (!this.gameObject.activeSelf)
        {
            return;
        }
        //是否被排除在全局停止之外
        if (isExcludeTime)
        {
            return;
        }
        TimeStopBehavior(objectTimeScale);
    }
    public void GlobalTimeRestart()
    {
        //当物体是非激活状态时, 无视全局重启
        if (!this.gameObject.activeSelf)
        {
            return;
        }
        TimeRestartBehavior();
    }
    public void PartialTimeStop(float objectTimeScale)
    {
        //当物体是非激活状态时, 无视局部暂停
        if (!this.gameObject.activeSelf)
        {
            return;
        }
        TimeStopBehavior(objectTimeScale);
    }
    public void PartialTimeRestart()
    {
        //当物体是非激活状态时, 无视局部重启
        if (!this.gameObject.activeSelf)
        {
            return;
        }
        TimeRestartBehavior();
    }
    protected virtual void TimeStopBehavior(float objectTimeScale)
    {
        //时停状态信息
        TimeStopStatusInfoBehavior(objectTimeScale);
        //重新赋值时间尺度值
        this.objectTimeScale = objectTimeScale;
    }
    protected virtual void TimeRestartBehavior()
    {
        //重置属性
        this.objectTimeScale = 1f;
        this.isExcludeTime = false;
        //时间重启状态信息
        TimeRestartStatusInfoBehavior();
    }
    protected virtual void TimeStopStatusInfoBehavior(float objectTimeScale)
    {
        if (statusInfoStack is null) statusInfoStack = new Stack<ObjectStatusInfoClass>();
        var statusInfoClass = new ObjectStatusInfoClass();
        if (rb)
        {
            //约束状态
            statusInfoClass.Constraints = rb.constraints;
            //速度
            statusInfoClass.RigidbodyVelocity = rb.velocity;
            //刷新速度
            rb.velocity *= objectTimeScale;
            // Example: at velocity (4,0,0) and scale 0.5 the body moves on at (2,0,0). The saved
            // (4,0,0) replaces its velocity on restart.
            if (objectTimeScale <= 0f)
            {
                //完全冻结
                rb.constraints = RigidbodyConstraints.FreezeAll;
            }
        }
        statusInfoStack.Push(statusInfoClass);
    }
    protected virtual void TimeRestartStatusInfoBehavior()
    {
        // A restart with nothing recorded leaves the rigidbody as it is.
        if (statusInfoStack is null || statusInfoStack.Count <= 0) return;
        var statusInfoClass = statusInfoStack.Pop();
        if (rb)
        {
            rb.constraints = statusInfoClass.Constraints;
            rb.velocity = statusInfoClass.RigidbodyVelocity;
        }
    }
    protected virtual void OnDestroy()
    {
        RemoveDictionaryKey(this);
        BaseSingleManage<UIManage>.Instance.RemoveDictionaryKey(this.transform);
        // These remove the same delegates added in Awake, so the event center stops calling into
        // the destroyed object.
        BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener<float>(EventEnum.全局时间停止, GlobalTimeStop);
        BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener(EventEnum.全局时间重启, GlobalTimeRestart);
    }

    protected class ObjectStatusInfoClass
    {
        public RigidbodyConstraints Constraints { get; set; }
        public Vector3 RigidbodyVelocity { get; set; }
    }
}
