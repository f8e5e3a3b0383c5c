using SimpleJSON;

/// <summary>
/// A custom line-up saved by name in Data/customline.
/// </summary>
public class LineUp
{
    public string lineName;

    public LineUp(JSONNode node)
    {
        lineName = node["lineName"].Value;
    }

    public JSONNode ToJsonNode()
    {
        JSONObject node = new JSONObject();
        node.Add("lineName", lineName);
        return node;
    }
}
