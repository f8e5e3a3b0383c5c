/*
 * Loads one wave from a SimpleJSON node and writes it back under the same four keys the
 * constructor reads. The two names are copied as text, the wave type goes by its enum name, and
 * each element of enemySets becomes an EnemySet, kept in array order.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// A wave from Data/waves: a formation and the enemy sets that can fill its place holders.
/// </summary>
public class Wave
{
    public string waveName;
    public WaveType waveType;
    public string formationName;
    public List<EnemySet> enemySets = new List<EnemySet>();

    public Wave(JSONNode node)
    {
        waveName = node["waveName"].Value;
        // Enum.Parse is case-sensitive and throws ArgumentException for text that names no
        // WaveType.
        waveType = (WaveType)Enum.Parse(typeof(WaveType), node["waveType"].Value);
        formationName = node["formationName"].Value;
        JSONArray sets = node["enemySets"].AsArray;
        for (int i = 0; i < sets.Count; i++)
        {
            enemySets.Add(new EnemySet(sets[i]));
        }
    }

    public JSONNode ToJsonNode()
    {
        JSONObject node = new JSONObject();
        node.Add("waveName", waveName);
        node.Add("waveType", waveType.ToString());
        node.Add("formationName", formationName);
        JSONArray sets = new JSONArray();
        for (int i = 0; i < enemySets.Count; i++)
        {
            sets.Add(enemySets[i].ToJsonNode());
        }
        node.Add("enemySets", sets);
        return node;
    }
}
