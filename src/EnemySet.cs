/*
 * Reads and writes a wave's enemy set as JSON: a difficulty-scaling flag plus a map from formation
 * place holder to enemy name.
 */
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Enemy names by formation place holder, for one way of filling a Wave.
/// </summary>
public class EnemySet
{
    public bool useDifficultScaling;
    public Dictionary<string, string> enemies = new Dictionary<string, string>();

    public EnemySet(JSONNode node)
    {
        useDifficultScaling = node["useDifficultScaling"].AsBool;
        JSONNode names = node["enemies"];
        foreach (string placeHolder in names.Keys)
        {
            enemies.Add(placeHolder, names[placeHolder].Value);
        }
    }

    /// <summary>
    /// Writes the same two keys the constructor reads, so loading the result gives back the flag
    /// and every place holder pair.
    /// </summary>
    public JSONNode ToJsonNode()
    {
        JSONObject node = new JSONObject();
        node.Add("useDifficultScaling", useDifficultScaling);
        JSONObject names = new JSONObject();
        foreach (KeyValuePair<string, string> pair in enemies)
        {
            names.Add(pair.Key, pair.Value);
        }
        node.Add("enemies", names);
        return node;
    }
}
