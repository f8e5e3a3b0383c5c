/*
 * Maps each unlockable progression to the level at which it opens, built from the unlock asset's
 * per-level lists, and answers level checks against that map.
 */
using System.Collections.Generic;
using UnityEngine;


public class UnlockProgConfig
{
    InventUnLockProgress _inventUnlock;
    Dictionary<UNLOCK_PROGRESS, int> dicUnlockLevel;
    public UnlockProgConfig (InventUnLockProgress unlock)
    {
        _inventUnlock = unlock;
        dicUnlockLevel = new Dictionary<UNLOCK_PROGRESS, int>();
        for(int i = 0; i < _inventUnlock.listUnlockConfig.Count; i++)
        {
            UnlockConfig unl = _inventUnlock.listUnlockConfig[i];
            for (int j = 0; j < unl.listUnlock.Count; j++)
            {
                // Dictionary.Add throws an ArgumentException if the same progression is listed
                // under two levels.
                dicUnlockLevel.Add(unl.listUnlock[j], unl.level);
            }
        }
    }

    public bool CheckAbleUnlockProgression(UNLOCK_PROGRESS unlProg, int curLevel)
    {
        // With a mapped level of 5, curLevel 5 passes and curLevel 4 fails; an unmapped
        // progression passes only when Static.isUnlockAll is set.
        if (dicUnlockLevel.ContainsKey(unlProg) && dicUnlockLevel[unlProg] <= curLevel)
        {
            return true;
        }
        if (Static.isUnlockAll)
        {
            return true;
        }
        return false; 
    }

    /// <summary>
    /// Returns 0 for an unmapped progression, the same value as one mapped to level 0.
    /// </summary>
    public int GetUnlockProgression(UNLOCK_PROGRESS unlProg)
    {
        if(dicUnlockLevel.ContainsKey(unlProg))
        {
            return dicUnlockLevel[unlProg];
        }
        return 0;
    }

    public int GetLevelUnlockProgress(UNLOCK_PROGRESS unlockProgress)
    {
        if (dicUnlockLevel.ContainsKey(unlockProgress))
        {
            return dicUnlockLevel[unlockProgress];
        }
        return 0;
    }
}
