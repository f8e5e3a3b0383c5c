/*
 * Holds the loot box reward pools as three lists, one per rarity tier.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InventoryLootBox : ScriptableObject
{
    public List<UIReward> listCommondReward;
    public List<UIReward> listRareReward;
    public List<UIReward> listEpic;
}
