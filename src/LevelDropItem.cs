using System;
using SimpleJSON;

/// <summary>
/// An item a level may drop. Without useCustom the rate comes from the DropItem with itemId.
/// </summary>
[Serializable]
public class LevelDropItem
{
    public string itemId;
    public string itemName;
    public float dropRate;
    public int maxItemPerLevel;
    public bool useCustom;

    public LevelDropItem()
    {
    }

    public LevelDropItem(JSONNode node)
    {
        itemId = node["itemId"].Value;
        itemName = node["itemName"].Value;
        dropRate = node["dropRate"].AsFloat;
        maxItemPerLevel = node["maxItemPerLevel"].AsInt;
        useCustom = node["useCustom"].AsBool;
    }

    public JSONNode ToJsonNode()
    {
        JSONObject node = new JSONObject();
        node.Add("itemId", itemId);
        node.Add("itemName", itemName);
        node.Add("dropRate", dropRate);
        node.Add("maxItemPerLevel", maxItemPerLevel);
        node.Add("useCustom", useCustom);
        return node;
    }
}
