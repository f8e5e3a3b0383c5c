/*
 * Gives code without its own MonoBehaviour a place to run coroutines. A persistent host object is
 * created on first access, and every start and stop goes through it.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class CoroutineExecutor : MonoBehaviour
{
    static CoroutineExecutor instance;
    
    public static CoroutineExecutor Instance
    {
        get
        {
            // The host is created lazily and survives scene loads, so its coroutines keep running
            // across them.
            if (!instance)
            {
                GameObject obj = new GameObject("CoroutineExecutor");
                instance = obj.AddComponent<CoroutineExecutor>();
                DontDestroyOnLoad(obj);
            }
            return instance;
        }
    }

    public Coroutine ExecuteCoroutine(IEnumerator enumerator)
    {
        return StartCoroutine(enumerator);
    }

    public void StopRoutine(Coroutine routine)
    {
        StopCoroutine(routine);
    }

    public void StopAllRoutines()
    {
        // Stops only coroutines started on this host.
        StopAllCoroutines();
    }

    
}
