/*
 * Reads a level from a SimpleJSON node and writes it back in the same shape. Each wave and each
 * drop item is parsed by its own class in array order, so index i of levelWaves is the i-th wave
 * played. levelGold and levelReward are neither read nor written here, so a loaded Level has them
 * at 0 until they are worked out again.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// A campaign level from Data/levels: its waves in play order and the items it may drop.
/// levelGold and levelReward are worked out by GameController when the level loads.
/// </summary>
[Serializable]
public class Level
{
    public string levelNumber;
    public int hoarderCount;
    public int hoarderAppearRatePerWave;
    public int levelGold;
    public int levelReward;
    public List<LevelWave> levelWaves = new List<LevelWave>();
    public List<LevelDropItem> levelDropItems = new List<LevelDropItem>();

    public Level(JSONNode node)
    {
        levelNumber = node["levelNumber"].Value;
        hoarderCount = node["hoarderCount"].AsInt;
        hoarderAppearRatePerWave = node["hoarderAppearRatePerWave"].AsInt;
        JSONArray waves = node["levelWaves"].AsArray;
        for (int i = 0; i < waves.Count; i++)
        {
            levelWaves.Add(new LevelWave(waves[i]));
        }
        JSONArray items = node["levelDropItems"].AsArray;
        for (int i = 0; i < items.Count; i++)
        {
            levelDropItems.Add(new LevelDropItem(items[i]));
        }
    }

    /// <summary>
    /// Keys match the constructor's, so passing this node to new Level(node) rebuilds the same
    /// waves and drop items in the same order.
    /// </summary>
    public JSONNode ToJsonNode()
    {
        JSONObject node = new JSONObject();
        node.Add("levelNumber", levelNumber);
        node.Add("hoarderCount", hoarderCount);
        node.Add("hoarderAppearRatePerWave", hoarderAppearRatePerWave);
        JSONArray waves = new JSONArray();
        for (int i = 0; i < levelWaves.Count; i++)
        {
            waves.Add(levelWaves[i].ToJsonNode());
        }
        node.Add("levelWaves", waves);
        JSONArray items = new JSONArray();
        for (int i = 0; i < levelDropItems.Count; i++)
        {
            items.Add(levelDropItems[i].ToJsonNode());
        }
        node.Add("levelDropItems", items);
        return node;
    }
}
