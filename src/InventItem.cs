/*
 * Groups out-of-game item sprites into four category lists and returns them as one concatenated
 * list, with index ranges for the ship-piece and training categories within it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ItemOutGame
{
    public ITEM_NAME itemName;
    public Sprite spriteItem;
    public Sprite spriteBgItem;
}

[System.Serializable]
public class InventoryItem : ScriptableObject
{
    public List<ItemOutGame> listItemShipPiece;
    public List<ItemOutGame> listUniveralPeice;
    public List<ItemOutGame> listItemTraining;
    public List<ItemOutGame> listItemOther;

    public InventoryItem()
    {
        listItemShipPiece = new List<ItemOutGame>();
        listItemTraining = new List<ItemOutGame>();
        listItemOther = new List<ItemOutGame>();
    }

    /// <summary>
    /// Joins ship pieces, universal pieces, training items and other items in that order; both
    /// range methods index into this order.
    /// </summary>
    public List<ItemOutGame> GetListItemInOderType()
    {
        List<ItemOutGame> lst = new List<ItemOutGame>();
        lst.AddRange(listItemShipPiece);
        lst.AddRange(listUniveralPeice);
        lst.AddRange(listItemTraining);
        lst.AddRange(listItemOther);
        return lst;
    }

    public Vector2 GetRangeItemTypeShipPeice()
    {
        // Covers the first Count entries; with no ship pieces it returns (0, -1).
        return new Vector2(0f, listItemShipPiece.Count - 1);
    }

    /// <summary>
    /// Starts right after the ship and universal pieces. For example, 4 ship pieces, no universal
    /// pieces and 3 training items give (4, 6).
    /// </summary>
    public Vector2 GetRangeItemTypeTraining()
    {
        int start = listItemShipPiece.Count + listUniveralPeice.Count;
        return new Vector2(start, start + listItemTraining.Count - 1);
    }
}
