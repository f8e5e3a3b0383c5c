using UnityEngine;

/// <summary>
/// Points along curves, one for each physics step of the given time.
/// </summary>
public static class Curve
{
    /// <summary>
    /// Runs from p0 to p2, pulled toward p1. Time 1 at a 0.02 s step gives 51 points, the first
    /// p0 and the last p2.
    /// </summary>
    public static Vector3[] GetQuadraticBezierCurve(float time, Vector3 p0, Vector3 p1, Vector3 p2)
    {
        int steps = Mathf.Max(1, Mathf.RoundToInt(time / Time.fixedDeltaTime));
        Vector3[] points = new Vector3[steps + 1];
        for (int i = 0; i <= steps; i++)
        {
            float t = (float)i / steps;
            float u = 1 - t;
            points[i] = u * u * p0 + 2 * u * t * p1 + t * t * p2;
        }
        return points;
    }
}
