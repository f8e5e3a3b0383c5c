/*
 * Wraps an InventBooster asset and returns its booster list itself, not a copy.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoostConfig
{
    InventBooster _inventBooster;
    public BoostConfig(InventBooster inventBooster)
    {
        _inventBooster = inventBooster;
    }

    public List<BoosterConfig> GetListBooster()
    {
        return _inventBooster.listBooster;
    }
}
