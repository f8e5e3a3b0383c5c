/*
 * Declares PrefKey with only an empty public parameterless constructor.
 */
using UnityEngine;
public class PrefKey
{
    public PrefKey() { }
}
