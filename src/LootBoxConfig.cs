/*
 * Wraps an inventory of common, rare and epic reward lists, returning each list as it is and
 * mapping each reward item name to its background sprite. The constructor fills the map from the
 * three lists in that order, so the first list containing a name decides its sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class LootBoxConfig
{
    private InventoryLootBox inventLootBox;
    private Dictionary<ITEM_NAME, Sprite> dicLootBox;
    public LootBoxConfig(InventoryLootBox invent)
    {
        this.inventLootBox = invent;

        this.dicLootBox = new Dictionary<ITEM_NAME, Sprite>();

        for (int i = 0; i < this.inventLootBox.listCommondReward.Count; i++)
        {
            // The ContainsKey check keeps the first sprite for a repeated name instead of letting
            // Add throw.
            if (!this.dicLootBox.ContainsKey(this.inventLootBox.listCommondReward[i].itemReward))
            {
                this.dicLootBox.Add(this.inventLootBox.listCommondReward[i].itemReward, this.inventLootBox.listCommondReward[i].BGReward);
            }
        }

        for (int i = 0; i < this.inventLootBox.listRareReward.Count; i++)
        {
            if (!this.dicLootBox.ContainsKey(this.inventLootBox.listRareReward[i].itemReward))
            {
                this.dicLootBox.Add(this.inventLootBox.listRareReward[i].itemReward, this.inventLootBox.listRareReward[i].BGReward);
            }
        }

        for (int i = 0; i < this.inventLootBox.listEpic.Count; i++)
        {
            if (!this.dicLootBox.ContainsKey(this.inventLootBox.listEpic[i].itemReward))
            {
                this.dicLootBox.Add(this.inventLootBox.listEpic[i].itemReward, this.inventLootBox.listEpic[i].BGReward);
            }
        }
    }

    /// <summary>
    /// Returns the inventory's own list, so a caller that changes it also changes the config.
    /// </summary>
    public List<UIReward> GetLootBoxCommon()
    {
        return this.inventLootBox.listCommondReward;
    }
    public List<UIReward> GetLootBoxRare()
    {
        return this.inventLootBox.listRareReward;
    }
    public List<UIReward> GetLootBoxEpic()
    {
        return this.inventLootBox.listEpic;
    }

    /// <summary>
    /// get sprite bg quality item
    /// </summary>
    /// <param name="itemName"></param>
    /// <returns></returns>
    public Sprite GetBGReward(ITEM_NAME itemName)
    {
        // Names not in the map return null rather than throwing.
        if (this.dicLootBox.ContainsKey(itemName))
            return this.dicLootBox[itemName];
        else
            return null;
    }
}
