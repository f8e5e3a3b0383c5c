using System.Collections;
using UnityEngine;

/// <summary>
/// Rocketeer's AOE missile. It leaves along the launcher's up, bends to its side and lands on
/// the target point, where it explodes.
/// </summary>
public class CurveMissile : BossBullet
{
    [SerializeField] private float speed = 8f;

    protected override void FixedUpdate()
    {
    }

    /// <summary>
    /// side is -1 for the left launcher and 1 for the right one.
    /// </summary>
    public void Launch(Vector3 up, Vector3 from, Vector3 target, int side)
    {
        myTransform.position = from;
        float distance = Vector3.Distance(from, target);
        Vector3 control = from + up.normalized * distance / 2 + Vector3.right * side * distance / 4;
        StartCoroutine(Fly(Curve.GetQuadraticBezierCurve(distance / speed, from, control, target)));
    }

    IEnumerator Fly(Vector3[] path)
    {
        for (int i = 0; i < path.Length; i++)
        {
            Static.LookAtDirection2D(myTransform, path[i]);
            // One path point a physics step.
            myTransform.position = path[i];
            yield return new WaitForFixedUpdate();
        }
        HitEnemy();
    }

    protected override void OnBecameInvisible()
    {
    }
}
