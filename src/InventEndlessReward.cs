/*
 * Stores EndlessReward entries in an asset, each pairing a wave count with an item and an amount.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EndlessReward
{
    public int requireWavePassed;
    public ITEM_NAME reward;
    public int sumReward;
}

public class InventEndlessReward : ScriptableObject
{
    public List<EndlessReward> listEndlessReward;
}
