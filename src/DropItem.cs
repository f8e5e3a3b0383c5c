using SimpleJSON;

/// <summary>
/// A power-up item from Data/dropitems, with its default drop rate.
/// </summary>
public class DropItem
{
    public string itemId;
    public string itemName;
    public float itemDropRate;

    public DropItem(JSONNode node)
    {
        itemId = node["itemId"].Value;
        itemName = node["itemName"].Value;
        itemDropRate = node["itemDropRate"].AsFloat;
    }

    public JSONNode ToJsonNode()
    {
        JSONObject node = new JSONObject();
        node.Add("itemId", itemId);
        node.Add("itemName", itemName);
        node.Add("itemDropRate", itemDropRate);
        return node;
    }
}
