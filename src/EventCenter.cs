/*
 * Maps each EventDefine to one combined delegate of a single signature. Adding a listener checks
 * that its delegate type matches the one already stored, then combines the two. Removing drops the
 * key once no listener is left. Broadcast casts the stored delegate to the CallBack type it was
 * called with and throws if they differ.
 */
using System;
using System.Collections.Generic;

public delegate void CallBack();
public delegate void CallBack<T>(T arg);

/// <summary>
/// Static event hub. Panels and managers talk through EventDefine events instead of holding each
/// other; a broadcast that nobody listens to does nothing.
/// </summary>
public class EventCenter
{
    /// <summary>
    /// The table is static and outlives scene loads, so listeners must unregister in OnDestroy, as
    /// the panels do.
    /// </summary>
    private static Dictionary<EventDefine, Delegate> m_EventTable = new Dictionary<EventDefine, Delegate>();

    public static void AddListener(EventDefine eventType, CallBack callBack)
    {
        OnListenerAdding(eventType, callBack);
    }
    public static void AddListener<T>(EventDefine eventType, CallBack<T> callBack)
    {
        OnListenerAdding(eventType, callBack);
    }
    public static void RemoveListener(EventDefine eventType, CallBack callBack)
    {
        OnListenerRemoving(eventType, callBack);
    }
    public static void RemoveListener<T>(EventDefine eventType, CallBack<T> callBack)
    {
        OnListenerRemoving(eventType, callBack);
    }

    public static void Broadcast(EventDefine eventType)
    {
        Delegate d;
        if (m_EventTable.TryGetValue(eventType, out d))
        {
            CallBack callBack = d as CallBack;
            // For example, GamePanel registers UpdateScoreText as CallBack<int>. A plain Broadcast
            // of that event finds a CallBack<int>, the cast gives null, and it throws.
            if (callBack == null)
            {
                throw new Exception(string.Format("广播事件错误：事件{0}的委托类型不同", eventType));
            }
            // A combined delegate calls its listeners in the order they were added; an exception
            // in one stops the rest.
            callBack();
        }
    }
    public static void Broadcast<T>(EventDefine eventType, T arg)
    {
        Delegate d;
        if (m_EventTable.TryGetValue(eventType, out d))
        {
            CallBack<T> callBack = d as CallBack<T>;
            if (callBack == null)
            {
                throw new Exception(string.Format("广播事件错误：事件{0}的委托类型不同", eventType));
            }
            callBack(arg);
        }
    }

    private static void OnListenerAdding(EventDefine eventType, Delegate callBack)
    {
        Delegate d;
        m_EventTable.TryGetValue(eventType, out d);
        // Compares exact runtime types, so CallBack and CallBack<int> can never share an event;
        // for a new key d is null and the check passes.
        if (d != null && d.GetType() != callBack.GetType())
        {
            throw new Exception(string.Format("添加监听错误：事件{0}已有{1}类型的委托", eventType, d.GetType().Name));
        }
        // Delegate.Combine(null, callBack) returns callBack alone. Adding the same method twice
        // stores it twice, so it then runs twice per broadcast.
        m_EventTable[eventType] = Delegate.Combine(d, callBack);
    }
    private static void OnListenerRemoving(EventDefine eventType, Delegate callBack)
    {
        Delegate d;
        if (m_EventTable.TryGetValue(eventType, out d))
        {
            // Delegate.Remove takes out the last matching entry; removing a callback that was
            // never added leaves d unchanged.
            d = Delegate.Remove(d, callBack);
            if (d == null)
            {
                // The key is dropped when empty, so a later AddListener may register a different
                // delegate type for that event.
                m_EventTable.Remove(eventType);
            }
            else
            {
                m_EventTable[eventType] = d;
            }
        }
    }
}
