// Small working replacement for the message bus plug-in (Messenger): listeners by event name with no,
// one or two typed arguments. A listener added twice runs twice; removing an absent one, or
// broadcasting to no one, does nothing.
using System;
using System.Collections.Generic;

public static class Messenger
{
    private static readonly Dictionary<string, Delegate> listeners = new Dictionary<string, Delegate>();

    public static void AddListener(string eventType, Action handler) { Add(eventType, handler); }
    public static void AddListener<T>(string eventType, Action<T> handler) { Add(eventType, handler); }
    public static void AddListener<T, U>(string eventType, Action<T, U> handler) { Add(eventType, handler); }
    public static void RemoveListener(string eventType, Action handler) { Remove(eventType, handler); }
    public static void RemoveListener<T>(string eventType, Action<T> handler) { Remove(eventType, handler); }
    public static void RemoveListener<T, U>(string eventType, Action<T, U> handler) { Remove(eventType, handler); }

    public static void Broadcast(string eventType)
    {
        (Get(eventType) as Action)?.Invoke();
    }

    public static void Broadcast<T>(string eventType, T arg1)
    {
        (Get(eventType) as Action<T>)?.Invoke(arg1);
    }

    public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
    {
        (Get(eventType) as Action<T, U>)?.Invoke(arg1, arg2);
    }

    /// <summary>
    /// Forgets every listener, as a new scene does.
    /// </summary>
    public static void Cleanup()
    {
        listeners.Clear();
    }

    private static void Add(string eventType, Delegate handler)
    {
        listeners[eventType] = Delegate.Combine(Get(eventType), handler);
    }

    private static void Remove(string eventType, Delegate handler)
    {
        listeners[eventType] = Delegate.Remove(Get(eventType), handler);
    }

    private static Delegate Get(string eventType)
    {
        listeners.TryGetValue(eventType, out Delegate d);
        return d;
    }
}
