/// <summary>
/// One item of a crystal shop pack and its amount.
/// </summary>
[System.Serializable]
public class ItemCystalsPacksValue
{
    public ITEM_NAME itemName;
    public int sumItem;
}
