/*
 * Loads a formation from JSON and writes it back: scalar settings, enum fields parsed from their
 * names, and an ordered slot list. Each slot is held twice, in enemyList for order and in matrix
 * by slotId. ToJsonNode writes only enemyList, so matrix is rebuilt from the slots on the next
 * load.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// A formation from Data/formations. Slot ids are "row.column"; matrix finds a slot by its id.
/// </summary>
[Serializable]
public class Formation
{
    public string formationName;
    public WaveType waveType;
    public FormationMovement fMovement;
    public int columnCount;
    public int rowCount;
    public float spacingX;
    public bool looping;
    public bool timeLimiting;
    public bool inTesting;
    public List<EnemySlot> enemyList = new List<EnemySlot>();
    public Dictionary<string, EnemySlot> matrix = new Dictionary<string, EnemySlot>();

    public Formation(JSONNode node)
    {
        formationName = node["formationName"].Value;
        // Enum.Parse throws on a name that is not a member of the enum, so an unknown waveType or
        // fMovement stops the whole formation from loading.
        waveType = (WaveType)Enum.Parse(typeof(WaveType), node["waveType"].Value);
        fMovement = (FormationMovement)Enum.Parse(typeof(FormationMovement), node["fMovement"].Value);
        columnCount = node["columnCount"].AsInt;
        rowCount = node["rowCount"].AsInt;
        spacingX = node["spacingX"].AsFloat;
        looping = node["looping"].AsBool;
        timeLimiting = node["timeLimiting"].AsBool;
        inTesting = node["inTesting"].AsBool;
        JSONArray slots = node["enemyList"].AsArray;
        for (int i = 0; i < slots.Count; i++)
        {
            EnemySlot slot = new EnemySlot(slots[i]);
            enemyList.Add(slot);
            // Indexer assignment rather than Add: a repeated slotId overwrites the earlier matrix
            // entry instead of throwing, while both slots stay in enemyList.
            matrix[slot.slotId] = slot;
        }
    }

    public JSONNode ToJsonNode()
    {
        JSONObject node = new JSONObject();
        node.Add("formationName", formationName);
        node.Add("waveType", waveType.ToString());
        node.Add("fMovement", fMovement.ToString());
        node.Add("columnCount", columnCount);
        node.Add("rowCount", rowCount);
        node.Add("spacingX", spacingX);
        node.Add("looping", looping);
        node.Add("timeLimiting", timeLimiting);
        node.Add("inTesting", inTesting);
        JSONArray slots = new JSONArray();
        for (int i = 0; i < enemyList.Count; i++)
        {
            slots.Add(enemyList[i].ToJsonNode());
        }
        node.Add("enemyList", slots);
        return node;
    }
}
