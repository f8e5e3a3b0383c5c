/*
 * Each method forwards to EventDispatcher.Instance, which creates the dispatcher on first use. The
 * MonoBehaviour being extended is not passed on, so a listener is known only by its event and
 * callback.
 */
using System;
using UnityEngine;

/// <summary>
/// Lets a script post and listen through EventDispatcher.Instance as this.PostEvent(...) etc.
/// </summary>
public static class EventDispatcherExtension
{
    public static void RegisterListener(this MonoBehaviour listener, EventID eventID, Action<object> callback)
    {
        EventDispatcher.Instance.RegisterListener(eventID, callback);
    }

    public static void PostEvent(this MonoBehaviour sender, EventID eventID, object param = null)
    {
        EventDispatcher.Instance.PostEvent(eventID, param);
    }

    public static void RemoveListener(this MonoBehaviour listener, EventID eventID, Action<object> callback)
    {
        EventDispatcher.Instance.RemoveListener(eventID, callback);
    }
}
