using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sprite lookups over the InventoryItem asset. Items missing from the asset give a null sprite.
/// </summary>
public class ItemConfig
{
    InventoryItem _inventItem;
    Dictionary<ITEM_NAME, ItemOutGame> dicItem;
    public ItemConfig(InventoryItem inventItem)
    {
        _inventItem = inventItem;
        dicItem = new Dictionary<ITEM_NAME, ItemOutGame>();
        // The first entry of an item wins, in the order ship pieces, universal, training, other.
        foreach (ItemOutGame item in _inventItem.GetListItemInOderType())
        {
            if (!dicItem.ContainsKey(item.itemName))
            {
                dicItem.Add(item.itemName, item);
            }
        }
    }

    public List<ItemOutGame> GetListSpriteInOrderType()
    {
        return _inventItem.GetListItemInOderType();
    }

    public Sprite GetSpriteItemWithName(ITEM_NAME itemName)
    {
        if (dicItem.ContainsKey(itemName))
        {
            return dicItem[itemName].spriteItem;
        }
        return null;
    }

    public Sprite GetSpriteBgItem(ITEM_NAME itemName)
    {
        if (dicItem.ContainsKey(itemName))
        {
            return dicItem[itemName].spriteBgItem;
        }
        return null;
    }
}
