using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset listing the unlock levels of the features.
/// </summary>
public class InventUnLockProgress : ScriptableObject
{
    public List<UnlockConfig> listUnlockConfig;
}
