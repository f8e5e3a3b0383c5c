using System;
using System.Collections.Generic;
using DG.Tweening;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// A place in a formation: the path an enemy flies in on (ending at its place), and the place
/// holder that the wave's enemy set turns into an enemy name.
/// </summary>
[Serializable]
public class EnemySlot
{
    public string slotId;
    public string placeHolder;
    public List<Vector3> enemyPath = new List<Vector3>();
    public PathType pathType;
    public float moveDuration;
    public float spawnDelay;

    public EnemySlot()
    {
    }

    public EnemySlot(JSONNode node)
    {
        slotId = node["slotId"].Value;
        placeHolder = node["placeHolder"].Value;
        enemyPath.AddRange(Path.ReadPoints(node["enemyPath"]));
        pathType = (PathType)Enum.Parse(typeof(PathType), node["pathType"].Value);
        moveDuration = node["moveDuration"].AsFloat;
        spawnDelay = node["spawnDelay"].AsFloat;
    }

    public void Copy(EnemySlot other)
    {
        slotId = other.slotId;
        placeHolder = other.placeHolder;
        enemyPath = new List<Vector3>(other.enemyPath);
        pathType = other.pathType;
        moveDuration = other.moveDuration;
        spawnDelay = other.spawnDelay;
    }

    public JSONNode ToJsonNode()
    {
        JSONObject node = new JSONObject();
        node.Add("slotId", slotId);
        node.Add("placeHolder", placeHolder);
        node.Add("enemyPath", Path.WritePoints(enemyPath));
        node.Add("pathType", pathType.ToString());
        node.Add("moveDuration", moveDuration);
        node.Add("spawnDelay", spawnDelay);
        return node;
    }
}
