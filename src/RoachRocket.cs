/*
 * A rocket that leaves view while active stops homing and returns to its pool.
 */
using UnityEngine;

public class RoachRocket : HeatSeekingMissile
{
    protected override void OnBecameInvisible()
    {
        if (gameObject.activeSelf)
        {
            seeking.stopSeeking = true;
            Pooling.Instance.ReturnObject(name, gameObject, 0);
        }
    }

}
