/// <summary>
/// Plain data pairing an item name with a held quantity.
/// </summary>
public class OwnItem
{
    public ITEM_NAME itemName;
    public int sum;
}
