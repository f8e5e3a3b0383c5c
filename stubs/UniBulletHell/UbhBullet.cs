// Stand-in for Uni Bullet Hell's UbhBullet, UbhShotCtrl and UbhUtility. A bullet flies in a coroutine
// (so StopAllCoroutines halts it) along its angle, its speed changing by its acceleration each
// second, facing its way; it is destroyed once far off the play field.
using System.Collections;
using UnityEngine;

public class UbhBullet : MonoBehaviour
{
    public void Shot(float speed, float angle, float accel)
    {
        transform.rotation = Quaternion.Euler(0f, 0f, angle - 90f);
        Vector3 direction = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0f);
        StartCoroutine(Fly(direction, speed, accel));
    }

    IEnumerator Fly(Vector3 direction, float speed, float accel)
    {
        while (transform.position.sqrMagnitude < 2500f)
        {
            yield return null;
            speed += accel * Time.deltaTime;
            transform.position += direction * (speed * Time.deltaTime);
        }
        Destroy(gameObject);
    }
}

/// <summary>The shot controller of an enemy; its shots are handed it through SetShotCtrl.</summary>
public class UbhShotCtrl : MonoBehaviour
{
}

namespace UbhUtility
{
    public static class UbhMath
    {
        /// <summary>Degrees from one point to another, 0 to the right and 90 up.</summary>
        public static float Angle(Vector3 from, Vector3 to)
        {
            return Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg;
        }

        /// <summary>Angle from a shot to the object tagged tag if there is one, else to target (straight down with neither).</summary>
        public static float AngleToTarget(Transform shot, Transform target, string tag)
        {
            GameObject tagged = string.IsNullOrEmpty(tag) ? null : GameObject.FindWithTag(tag);
            if (tagged != null)
            {
                target = tagged.transform;
            }
            return target == null ? 270f : Angle(shot.position, target.position);
        }
    }
}
