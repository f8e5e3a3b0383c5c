/*
 * Parses one wave from a SimpleJSON node and writes it back under the same keys. The behaviour
 * script and each wave behaviour are stored as enum member names: the constructor turns the names
 * into BehaviorScript and BehaviorType values, and ToJsonNode turns them back with ToString.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// One wave of a level: the Wave to play, which of its enemy sets, and the behaviours it runs.
/// </summary>
[Serializable]
public class LevelWave
{
    public string waveName;
    public int enemySetIndex;
    public BehaviorScript behaviorScript;
    public List<BehaviorType> waveBehaviors = new List<BehaviorType>();
    public bool evolveEnemy;
    public bool swap;
    public bool dropPowerUp;
    public string powerUpName;

    public LevelWave(JSONNode node)
    {
        waveName = node["waveName"].Value;
        enemySetIndex = node["enemySetIndex"].AsInt;
        // Enum.Parse here is case-sensitive and throws on a name that is not a member, an empty
        // one included, so one bad or renamed name makes the whole Level constructor fail.
        behaviorScript = (BehaviorScript)Enum.Parse(typeof(BehaviorScript), node["behaviorScript"].Value);
        JSONArray behaviors = node["waveBehaviors"].AsArray;
        for (int i = 0; i < behaviors.Count; i++)
        {
            waveBehaviors.Add((BehaviorType)Enum.Parse(typeof(BehaviorType), behaviors[i].Value));
        }
        evolveEnemy = node["evolveEnemy"].AsBool;
        swap = node["swap"].AsBool;
        dropPowerUp = node["dropPowerUp"].AsBool;
        powerUpName = node["powerUpName"].Value;
    }

    public JSONNode ToJsonNode()
    {
        JSONObject node = new JSONObject();
        node.Add("waveName", waveName);
        node.Add("enemySetIndex", enemySetIndex);
        // Writing names rather than numbers keeps saved waves valid when enum members are
        // reordered, but not when they are renamed.
        node.Add("behaviorScript", behaviorScript.ToString());
        JSONArray behaviors = new JSONArray();
        for (int i = 0; i < waveBehaviors.Count; i++)
        {
            behaviors.Add(waveBehaviors[i].ToString());
        }
        node.Add("waveBehaviors", behaviors);
        node.Add("evolveEnemy", evolveEnemy);
        node.Add("swap", swap);
        node.Add("dropPowerUp", dropPowerUp);
        node.Add("powerUpName", powerUpName);
        return node;
    }
}
