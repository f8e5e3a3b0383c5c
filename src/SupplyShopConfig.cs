/*
 * Hands out the supply shop item configurations from the given inventory; the list returned is the
 * inventory's own, not a copy.
 */
using System.Collections.Generic;
using UnityEngine;

public class SupplyShopConfig
{
    InventoryItemSupplyShop _inventoryItemSupplyShop;
    public SupplyShopConfig(InventoryItemSupplyShop inventoryItemSupplyShop)
    {
        _inventoryItemSupplyShop = inventoryItemSupplyShop;
    }

    public List<ItemSupplyShopConfig> GetItemSupplyShopConfig()
    {
        return _inventoryItemSupplyShop.listItemSupplyShop;
    }
}
