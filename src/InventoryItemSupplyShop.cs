using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset listing the supply shop offers by kind.
/// </summary>
public class InventoryItemSupplyShop : ScriptableObject
{
    public List<ItemSupplyShopConfig> listItemSupplyShop;
}
