/// <summary>
/// One supply shop offer. Saved with the shop through JsonUtility, so the fields stay public.
/// timeBuff is the hours a buff lasts; sumItem the amount of other items.
/// </summary>
[System.Serializable]
public class ItemSupplyProperties
{
    public ITEM_NAME itemName;
    public ItemSupplyType itemSupplyType;
    public ItemSupplyTypeCurrency TypeCurrency;
    public int Cost;
    public int CostDiscount;
    public int timeBuff;
    public int sumItem;
    public bool IsActive;
}
