using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Damage visuals shown when the hit box on damagedParent breaks.
/// </summary>
[System.Serializable]
public class DamagedPart
{
    public Transform damagedParent;
    public List<GameObject> damaged = new List<GameObject>();
}
