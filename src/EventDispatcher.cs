/*
 * Keeps one delegate chain per EventID. RegisterListener adds a callback to that chain,
 * RemoveListener takes it out, and PostEvent calls the whole chain at once with the param. Awake
 * keeps a single instance by destroying the GameObject of any second copy. OnDestroy clears every
 * listener when the live instance goes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene-wide event hub. The first Instance access creates its own GameObject when none exists.
/// Listeners take the posted param, or null.
/// </summary>
public class EventDispatcher : MonoBehaviour
{
    private static EventDispatcher instance;

    public static EventDispatcher Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject gameObject = new GameObject();
                instance = gameObject.AddComponent<EventDispatcher>();
                gameObject.name = "Singleton - EventDispatcher";
            }
            return instance;
        }
    }

    private Dictionary<EventID, Action<object>> listeners = new Dictionary<EventID, Action<object>>();

    protected virtual void Awake()
    {
        if (instance != null && instance.GetInstanceID() != GetInstanceID())
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
        }
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            ClearAllListener();
            instance = null;
        }
    }

    public void RegisterListener(EventID eventID, Action<object> callback)
    {
        Action<object> current;
        listeners.TryGetValue(eventID, out current);
        // A missing key gives a null current, and null plus the callback is the callback alone;
        // registering the same callback twice makes it run twice per post.
        listeners[eventID] = current + callback;
    }

    public virtual void PostEvent(EventID eventID, object param = null)
    {
        Action<object> callback;
        if (listeners.TryGetValue(eventID, out callback) && callback != null)
        {
            callback(param);
        }
    }

    public void RemoveListener(EventID eventID, Action<object> callback)
    {
        Action<object> current;
        if (listeners.TryGetValue(eventID, out current))
        {
            // Removing the last callback leaves a null entry under the key, which PostEvent skips
            // by its null check.
            listeners[eventID] = current - callback;
        }
    }

    public void ClearAllListener()
    {
        listeners.Clear();
    }
}
