/*
 * Holds a named list of 3D points read from and written to SimpleJSON arrays; the two static
 * helpers do the point conversion and can convert any point list.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// A named path from Data/paths. Points are stored as [x, y] or [x, y, z].
/// </summary>
public class Path
{
    public string name;
    public Vector3[] path;

    public Path(JSONNode node)
    {
        name = node["name"].Value;
        path = ReadPoints(node["path"]);
    }

    public JSONNode ToJsonNode()
    {
        JSONObject node = new JSONObject();
        node.Add("name", name);
        node.Add("path", WritePoints(path));
        return node;
    }

    public static Vector3[] ReadPoints(JSONNode node)
    {
        Vector3[] points = new Vector3[node.Count];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = new Vector3(node[i][0].AsFloat, node[i][1].AsFloat, node[i][2].AsFloat);
        }
        return points;
    }

    /// <summary>
    /// Every point is written with three entries, so a path whose points were read from [x, y]
    /// arrays is saved back as [x, y, z] arrays.
    /// </summary>
    public static JSONArray WritePoints(IList<Vector3> points)
    {
        JSONArray array = new JSONArray();
        for (int i = 0; i < points.Count; i++)
        {
            JSONArray point = new JSONArray();
            point.Add(points[i].x);
            point.Add(points[i].y);
            point.Add(points[i].z);
            array.Add(point);
        }
        return array;
    }
}
