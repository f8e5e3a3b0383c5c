/*
 * Drives a boss bullet that flies in a straight line from a start point toward a target. After the
 * time it needs to cover that distance, it spawns a pooled SlowZone where it is and returns itself
 * to the pool. The zone receives this bullet's ship-collision callback and goes back to the pool
 * after timeSlowZone seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;


public class VoodooBullet : MonoBehaviour
{
    UnityAction<object> _actShipCollision;
    private float speed;
    private Vector3 direct;

    private void Start()
    {

    }

    private void FixedUpdate()
    {
        transform.position += direct * speed * Time.fixedDeltaTime;
    }

    public void Shoot(Vector3 fromPoint, Vector3 target,float speed, float timeSlowZone)
    {
        transform.position = fromPoint;
        // direct is a unit vector, so speed alone sets the distance covered per second.
        direct = (target - fromPoint).normalized;
        this.speed = speed;

        // The travel time is distance over speed, e.g. 6 units at speed 3 gives 2 seconds.
        // Distance is measured in 2D, so z is ignored. A speed of zero makes the delay infinite,
        // so no zone would appear.
        float tDistance = Vector2.Distance(target, fromPoint) / speed;
        StartCoroutine(CreateSlowZone(tDistance, timeSlowZone));
    }

    private IEnumerator CreateSlowZone(float delay, float timeSlowZone)
    {
        yield return new WaitForSeconds(delay);
        var slowZone = Pooling.Instance.SpawnObject("SlowZone", "Bullets/BossBullet/").GetComponent<SlowZone>();
        // The callback is copied when the zone spawns, so ActShipCollision has to be set before
        // the delay ends.
        slowZone.ActShipCollision = _actShipCollision;
        slowZone.transform.position = transform.position;
        Pooling.Instance.ReturnObject("VoodooBullet", gameObject);
        Pooling.Instance.ReturnObject("SlowZone", slowZone.gameObject, timeSlowZone);
    }
    public UnityAction<object> ActShipCollision { set { _actShipCollision = value; } }
}
