using System.Collections.Generic;

/// <summary>
/// The features that unlock at one level.
/// </summary>
[System.Serializable]
public class UnlockConfig
{
    public int level;
    public List<UNLOCK_PROGRESS> listUnlock;
}
