/// <summary>
/// Rarity of a loot box reward.
/// </summary>
public enum ITEM_TYPE
{
    COMMON,
    RARE,
    EPIC
}
