using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds the buff entry of an item in the InventBuff asset.
/// </summary>
public class BuffConfig
{
    InventBuff _inventBuff;
    public BuffConfig(InventBuff inventBuff)
    {
        _inventBuff = inventBuff;
    }

    /// <summary>
    /// Null when the item is not a buff; the first matching entry otherwise.
    /// </summary>
    public BuffItem GetConfig(ITEM_NAME itemName)
    {
        foreach (BuffItem buff in _inventBuff.listBuffItem)
        {
            if (buff.itemName == itemName)
            {
                return buff;
            }
        }
        return null;
    }
}
