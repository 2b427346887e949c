/*
 * Keeps one combined delegate per EventType in a static table. Adding a listener merges it into
 * the stored delegate, and removing one takes it out again. A broadcast casts the stored delegate
 * to the callback type that matches its own arguments and calls it. The table is shared by every
 * caller and lives for the whole process, so each listener must be removed when its owner goes
 * away.
 */
using System;
using System.Collections.Generic;
using GameTool.EventSystem;

namespace GameTool.EventSystem
{
    public delegate void CallBack();
    public delegate void CallBack<T>(T arg);
    public delegate void CallBack<T, X>(T arg1, X arg2);
}

/// <summary>
/// Static event hub: listeners are kept by EventType, and a broadcast calls those whose arguments
/// match. A broadcast with no listener does nothing.
/// </summary>
public class EventCenter
{
    private static Dictionary<EventType, Delegate> m_EventTable = new Dictionary<EventType, Delegate>();

    private static void OnListenerAdding(EventType eventType, Delegate callBack)
    {
        Delegate d;
        m_EventTable.TryGetValue(eventType, out d);
        // Every listener of one event must share a delegate type: once a CallBack<int,int> is
        // stored, adding a CallBack<int> for that event throws.
        if (d != null && d.GetType() != callBack.GetType())
        {
            throw new Exception("添加监听错误：事件" + eventType + "已有" + d.GetType() + "类型的委托，不能添加" + callBack.GetType());
        }
        // When no listener is stored yet, Combine with null returns callBack itself.
        m_EventTable[eventType] = Delegate.Combine(d, callBack);
    }

    private static void OnListenerRemoving(EventType eventType, Delegate callBack)
    {
        Delegate d;
        if (m_EventTable.TryGetValue(eventType, out d))
        {
            // Removing the last listener leaves the key with a null value, so a later Add of any
            // delegate type passes the type check again. Removing a delegate that was never added
            // leaves d unchanged.
            m_EventTable[eventType] = Delegate.Remove(d, callBack);
        }
    }

    private static Delegate GetListener(EventType eventType)
    {
        Delegate d;
        m_EventTable.TryGetValue(eventType, out d);
        return d;
    }

    public static void AddListener(EventType eventType, CallBack callBack) { OnListenerAdding(eventType, callBack); }
    public static void AddListener<T>(EventType eventType, CallBack<T> callBack) { OnListenerAdding(eventType, callBack); }
    public static void AddListener<T, X>(EventType eventType, CallBack<T, X> callBack) { OnListenerAdding(eventType, callBack); }

    public static void RemoveListener(EventType eventType, CallBack callBack) { OnListenerRemoving(eventType, callBack); }
    public static void RemoveListener<T>(EventType eventType, CallBack<T> callBack) { OnListenerRemoving(eventType, callBack); }
    public static void RemoveListener<T, X>(EventType eventType, CallBack<T, X> callBack) { OnListenerRemoving(eventType, callBack); }

    public static void Broadcast(EventType eventType)
    {
        // The as cast gives null when the stored listeners have other arguments, so a broadcast
        // with the wrong argument types does nothing instead of throwing.
        CallBack callBack = GetListener(eventType) as CallBack;
        // Listeners run in the order they were added, and an exception in one stops those after
        // it.
        if (callBack != null) callBack();
    }

    public static void Broadcast<T>(EventType eventType, T arg)
    {
        CallBack<T> callBack = GetListener(eventType) as CallBack<T>;
        if (callBack != null) callBack(arg);
    }

    public static void Broadcast<T, X>(EventType eventType, T arg1, X arg2)
    {
        CallBack<T, X> callBack = GetListener(eventType) as CallBack<T, X>;
        if (callBack != null) callBack(arg1, arg2);
    }
}
