/*
 * Holds one shared T per type, made once through its parameterless constructor.
 */
using UnityEngine;

public class CreateSingleton<T> where T : new()
{
    protected CreateSingleton()
    {
    }

    protected static readonly T m_Instance = new T();

    public static T Instance
    {
        get { return m_Instance; }
    }
}
