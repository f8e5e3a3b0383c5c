/*
 * Extends the heat-seeking missile with a turn rate that starts high and decays. Shoot sets
 * rotateSpeed to startingRotateSpeed, runs the base launch, then starts DecreaseTurnRate. That
 * coroutine lowers the rate in two linear stages and refreshes the Seeking component's sine and
 * cosine each frame. HitEnemy and leaving view both stop the coroutine by name, which requires the
 * string-based StartCoroutine used in Shoot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VoodooMissile : HeatSeekingMissile
{
    [SerializeField] private float startingRotateSpeed = 540;
    [SerializeField] private float startingRotateDuration = 0.25f;
    [SerializeField] private float normalRotateSpeed = 200f;
    [SerializeField] private float normalRotateDuration = 1f;

    protected override void OnBecameInvisible()
    {
        // The activity check stops a missile that is already inactive from being returned to the
        // pool a second time.
        if ((bool)gameObject && gameObject.activeSelf)
        {
            trail.enabled = false;
            seeking.Cancel();
            StopCoroutine(nameof(DecreaseTurnRate));
            Pooling.Instance.ReturnObject(name, gameObject);
        }
    }

    public override void Setup(Vector2 dir, float speed, float damage, params object[] agrs)
    {
        base.Setup(dir, speed, damage, agrs);
    }

    public override void Shoot(Transform target, Vector3 initDirection, float acceleration = 0, bool splashDamage = false)
    {
        rotateSpeed = startingRotateSpeed;
        base.Shoot(target, initDirection, acceleration, splashDamage);
        StartCoroutine(nameof(DecreaseTurnRate));
    }

    IEnumerator DecreaseTurnRate()
    {
        // The first stage is linear over startingRotateDuration, e.g. (540 - 200) / 0.25 = 1360
        // per second, reaching 200 after about a quarter second.
        var ds = (rotateSpeed - normalRotateSpeed) / startingRotateDuration;
        // The stage ends when the rate drops to the literal 200, not to normalRotateSpeed. If the
        // two differ, the stages do not line up.
        do
        {
            rotateSpeed -= ds * Time.deltaTime;
            seeking.CalculteSinCos(rotateSpeed);
            yield return null;
        } while (rotateSpeed > 200f);

        // The second stage runs whatever rate is left down to zero over normalRotateDuration, e.g.
        // 200 per second for a duration of 1. The last step may go slightly below zero.
        ds = rotateSpeed / normalRotateDuration;
        do
        {
            rotateSpeed -= ds * Time.deltaTime;
            seeking.CalculteSinCos(rotateSpeed);
            yield return null;
        } while (rotateSpeed > 0);

    }

    public override void HitEnemy(BaseEnemy enemy = null)
    {
        StopCoroutine(nameof(DecreaseTurnRate));
        base.HitEnemy(enemy);
    }
}
