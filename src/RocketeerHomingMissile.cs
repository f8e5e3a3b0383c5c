/*
 * A homing missile whose turn rate starts high and decays to zero after launch. Shoot sets the
 * starting rate and starts DecreaseTurnRate, which lowers rotateSpeed every frame and passes each
 * new value to seeking. Leaving the screen and hitting an enemy both stop that coroutine before
 * the object goes back to the pool.
 */
using System.Collections;
using UnityEngine;

public class RocketeerHomingMissile : HeatSeekingMissile
{
    [SerializeField]
    private float startingRotateSpeed = 540f, startingRotateDuration = 0.25f, normalRotateSpeed = 200f, normalRotateDuration = 1f;

    protected override void OnBecameInvisible()
    {
        if (gameObject && gameObject.activeSelf)
        {
            trail.enabled = false;
            seeking.Cancel();
            // The coroutine was started by its string name, so it has to be stopped by the same
            // name.
            StopCoroutine("DecreaseTurnRate");
            Pooling.Instance.ReturnObject(name, gameObject, 0f);
        }
    }

    public void SetNormalRotateSpeed(float value)
    {
        normalRotateSpeed = value;
    }

    public override void Setup(Vector2 dir, float speed, float damage, params object[] agrs)
    {
        base.Setup(dir, speed, damage, agrs);
    }

    public override void Shoot(Transform target, Vector3 initDirection, float acceleration = 0, bool splashDamage = false)
    {
        rotateSpeed = startingRotateSpeed;
        base.Shoot(target, initDirection, acceleration, splashDamage);
        StartCoroutine("DecreaseTurnRate");
    }

    IEnumerator DecreaseTurnRate()
    {
        // First stage. With the defaults, (540 - 200) / 0.25 gives 1360 per second, so the rate
        // reaches about 200 in 0.25 s.
        float ds = (rotateSpeed - normalRotateSpeed) / startingRotateDuration;
        do
        {
            rotateSpeed -= ds * Time.deltaTime;
            seeking.CalculteSinCos(rotateSpeed);
            yield return null;
        }
        while (rotateSpeed > normalRotateSpeed);
        // The do-while subtracts before it checks, so rotateSpeed may already be slightly below
        // normalRotateSpeed here. Whatever remains is then spread over normalRotateDuration; for
        // example, 200 / 1 gives 200 per second down to zero.
        ds = rotateSpeed / normalRotateDuration;
        do
        {
            rotateSpeed -= ds * Time.deltaTime;
            seeking.CalculteSinCos(rotateSpeed);
            yield return null;
        }
        while (rotateSpeed > 0);
    }

    public override void HitEnemy(BaseEnemy enemy = null)
    {
        StopCoroutine("DecreaseTurnRate");
        Pooling.Instance.ReturnBulletExplode(Pooling.Instance.SpawnBulletExplode(bullletExplodeName, myTransform.position), 1f);
        Pooling.Instance.ReturnObject(gameObject.name, gameObject, 0f);
    }
}
