/*
 * Event hub keyed by EventEnum and reached through EventCenterManage.Instance: each key holds one
 * wrapper, EventInfo or EventInfo<T>, around a multicast delegate. AddEventListener creates the
 * wrapper on first use and appends after that. RemoveEventListener subtracts matching delegates,
 * and EventTrigger runs the chain in the order listeners were added. Keys are dropped only by
 * Clear, so the wrapper type set by the first add for a key holds until then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

//事件信息
public class EventInfo<T> : IEventInfo
{
    public UnityAction<T> unityAction;

    /// <summary>
    /// Adding to the still-null field leaves exactly the passed listener, or null if that listener
    /// is null.
    /// </summary>
    public EventInfo(UnityAction<T> unityAction)
    {
        this.unityAction += unityAction;
    }
}
public class EventInfo : IEventInfo
{
    public UnityAction unityAction;

    public EventInfo(UnityAction unityAction)
    {
        this.unityAction += unityAction;
    }
}
//事件中心單例類
public class EventCenterManage : BaseSingleManage<EventCenterManage>
{
    //關於字典的相關方法
    private Dictionary<EventEnum, IEventInfo> eventDictionary = new Dictionary<EventEnum, IEventInfo>();
    /// <summary>
    /// If the key was first registered with a payload type, the as cast yields null here and the +=
    /// throws NullReferenceException.
    /// </summary>
    public void AddEventListener(EventEnum eventName, UnityAction action)
    {
        //添加事件監聽 - 字典中是否有對應事件的key
        if (eventDictionary.ContainsKey(eventName))
        {
            //表示字典中存在對應的key value為委託函數
            (eventDictionary[eventName] as EventInfo).unityAction += action;
        }
        else
        {
            eventDictionary.Add(eventName, new EventInfo(action));
        }
    }
    public void AddEventListener<T>(EventEnum eventName, UnityAction<T> action)
    {
        //添加事件監聽 - 字典中是否有對應事件的key
        if (eventDictionary.ContainsKey(eventName))
        {
            //表示字典中存在對應的key value為委託函數
            (eventDictionary[eventName] as EventInfo<T>).unityAction += action;
        }
        else
        {
            eventDictionary.Add(eventName, new EventInfo<T>(action));
        }
    }
    /// <summary>
    /// Does nothing unless the key holds a non-generic EventInfo that still has listeners, so an
    /// unknown or generic key is ignored.
    /// </summary>
    public void RemoveEventListener(EventEnum eventName, UnityAction action)
    {
        //先判斷移除事件監聽 - 字典中是否有對應事件的key存在
        if (eventDictionary.ContainsKey(eventName))
        {
            //如果事件監聽字典中存在key則選取其中的委托數組的每個委托方法與需要移除的委托比較 若相同則移除
            if (eventDictionary[eventName] is EventInfo && (eventDictionary[eventName] as EventInfo).unityAction != null)
            {
                // The invocation list is a snapshot, so subtracting inside the loop is allowed; if
                // the same method was added twice, both matching entries trigger a subtraction and
                // none remain.
                Delegate[] delegates = (eventDictionary[eventName] as EventInfo).unityAction.GetInvocationList();
                if (delegates != null && delegates.Length > 0)
                {
                    for (int i = 0; i < delegates.Length; i++)
                    {
                        if (delegates[i].Equals(action))
                        {
                            (eventDictionary[eventName] as EventInfo).unityAction -= action;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Unlike the non-generic overload there is no type check, so a key holding a wrapper of
    /// another type makes the cast null and the member access throws.
    /// </summary>
    public void RemoveEventListener<T>(EventEnum eventName, UnityAction<T> action)
    {
        //先判斷移除事件監聽 - 字典中是否有對應事件的key存在
        if (eventDictionary.ContainsKey(eventName))
        {
            //如果事件監聽字典中存在key則選取其中的委托數組的每個委托方法與需要移除的委托比較 若相同則移除
            if ((eventDictionary[eventName] as EventInfo<T>).unityAction != null)
            {
                Delegate[] delegates = (eventDictionary[eventName] as EventInfo<T>).unityAction.GetInvocationList();
                for (int i = 0; i < delegates.Length; i++)
                {
                    if (delegates[i].Equals(action))
                    {
                        (eventDictionary[eventName] as EventInfo<T>).unityAction -= action;
                    }
                }
            }
        }
    }
    public void EventTrigger(EventEnum eventName)
    {
        //觸發事件傳遞信息 - 字典中是否存在對應事件的key存在
        if (eventDictionary.ContainsKey(eventName))
        {
            // After the last listener is removed, the delegate is null but the key remains, so
            // this check keeps the call from throwing.
            if ((eventDictionary[eventName] as EventInfo).unityAction != null)
            {
                (eventDictionary[eventName] as EventInfo).unityAction();
            }
        }
    }
    /// <summary>
    /// T must equal the registration type: a listener added as UnityAction&lt;int&gt; runs only for
    /// EventTrigger&lt;int&gt;, and EventTrigger&lt;float&gt; on that key throws.
    /// </summary>
    public void EventTrigger<T>(EventEnum eventName, T data)
    {
        if (eventDictionary.ContainsKey(eventName))
        {
            if ((eventDictionary[eventName] as EventInfo<T>).unityAction != null)
            {
                (eventDictionary[eventName] as EventInfo<T>).unityAction(data);
            }
        }
    }
    /// <summary>
    /// After this, any key can be registered again with a different payload type.
    /// </summary>
    public void Clear()
    {
        eventDictionary.Clear();
    }
}
