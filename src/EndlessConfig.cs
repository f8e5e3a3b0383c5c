using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The endless mode rewards in asset order, one per reward step.
/// </summary>
public class EndlessConfig
{
    InventEndlessReward _inventEndless;
    public EndlessConfig(InventEndlessReward inventEndless)
    {
        _inventEndless = inventEndless;
    }

    public List<EndlessReward> GetListReward()
    {
        return _inventEndless.listEndlessReward;
    }

    public EndlessReward GetReward(int id)
    {
        return _inventEndless.listEndlessReward[id];
    }
}
