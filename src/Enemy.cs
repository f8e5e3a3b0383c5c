/*
 * Reads an enemy kind from a JSON node and can write it back in the same shape. The copy
 * constructor gives each wave its own instance. The behaviors list is copied as well, so changes
 * to a copy's behaviours leave the source alone.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// An enemy kind from Data/enemies. Waves work on copies, so scaling baseHP leaves the data alone.
/// difficultPoint weighs the enemy when a wave evolves enemies into evolveTo.
/// </summary>
[Serializable]
public class Enemy
{
    public string enemyName;
    public EnemyType enemyType;
    public float baseHP;
    public int difficultPoint;
    public string evolveTo;
    public bool developing;
    public List<BehaviorType> behaviors = new List<BehaviorType>();

    public Enemy(JSONNode node)
    {
        enemyName = node["enemyName"].Value;
        // Enum.Parse is case-sensitive and throws on a name that matches no EnemyType member, so a
        // bad entry makes this constructor throw.
        enemyType = (EnemyType)Enum.Parse(typeof(EnemyType), node["enemyType"].Value);
        baseHP = node["baseHP"].AsFloat;
        difficultPoint = node["difficultPoint"].AsInt;
        evolveTo = node["evolveTo"].Value;
        developing = node["developing"].AsBool;
        JSONArray types = node["behaviors"].AsArray;
        for (int i = 0; i < types.Count; i++)
        {
            // Each behaviour name is parsed the same way, so one unknown name throws too.
            behaviors.Add((BehaviorType)Enum.Parse(typeof(BehaviorType), types[i].Value));
        }
    }

    public Enemy(Enemy other)
    {
        enemyName = other.enemyName;
        enemyType = other.enemyType;
        baseHP = other.baseHP;
        difficultPoint = other.difficultPoint;
        evolveTo = other.evolveTo;
        developing = other.developing;
        // A new list, not the source's, so either side can change its behaviours alone.
        behaviors = new List<BehaviorType>(other.behaviors);
    }

    /// <summary>
    /// A kind can evolve only when evolveTo holds a name; null and empty both count as none.
    /// </summary>
    public bool EvolveAble()
    {
        return !string.IsNullOrEmpty(evolveTo);
    }

    /// <summary>
    /// Writes the same keys the JSON constructor reads, with enums as their member names, so this
    /// output can be read back by it.
    /// </summary>
    public JSONNode ToJsonNode()
    {
        JSONObject node = new JSONObject();
        node.Add("enemyName", enemyName);
        node.Add("enemyType", enemyType.ToString());
        node.Add("baseHP", baseHP);
        node.Add("difficultPoint", difficultPoint);
        node.Add("evolveTo", evolveTo);
        node.Add("developing", developing);
        JSONArray types = new JSONArray();
        for (int i = 0; i < behaviors.Count; i++)
        {
            types.Add(behaviors[i].ToString());
        }
        node.Add("behaviors", types);
        return node;
    }
}
