/// <summary>
/// Currency a supply shop item is bought with.
/// </summary>
public enum ItemSupplyTypeCurrency
{
    Gold,
    Crystal,
    GoldAds
}
