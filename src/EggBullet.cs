using System.Collections;
using UnityEngine;

/// <summary>
/// Coral's egg: it flies for a while, then stops and stays where it is until its time is up.
/// </summary>
public class EggBullet : Bullet
{
    /// <summary>
    /// Call after Setup. With (2, 5) the egg flies 2 s and then waits 5 s before it goes back to
    /// the pool.
    /// </summary>
    public void SetUpBulletEgg(int flyTime, float stayTime)
    {
        StopAllCoroutines();
        StartCoroutine(FlyAndStay(flyTime, stayTime));
    }

    IEnumerator FlyAndStay(float flyTime, float stayTime)
    {
        yield return new WaitForSeconds(flyTime);
        direction = Vector3.zero;
        yield return new WaitForSeconds(stayTime);
        HitEnemy();
    }
}
