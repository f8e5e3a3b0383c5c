using System.Collections.Generic;

/// <summary>
/// The supply shop offers of one kind.
/// </summary>
[System.Serializable]
public class ItemSupplyShopConfig
{
    public ItemSupplyType type;
    public List<ItemSupplyProperties> listItemSupplyProperties;
}
