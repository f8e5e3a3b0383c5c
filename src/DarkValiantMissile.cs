/*
 * Heat-seeking missile whose turn rate decays after launch. Shoot sets rotateSpeed to
 * startingRotateSpeed and starts DecreaseTurnRate, which passes every new value to seeking.
 * HitEnemy and leaving view stop that coroutine and return the missile to the pool.
 */
using System.Collections;
using UnityEngine;

public class DarkValiantMissile : HeatSeekingMissile
{
    [SerializeField] float startingRotateSpeed = 540;
    [SerializeField] float startingRotateDuration = 0.25f;

    [SerializeField] float normalRotateSpeed = 200;
    [SerializeField] float normalRotateDuration = 1;

    protected override void OnBecameInvisible()
    {
        if (gameObject && gameObject.activeSelf)
        {

            trail.enabled = false;
            seeking.Cancel();
            // Stopping by name works only because the coroutine was started with the string
            // overload.
            StopCoroutine("DecreaseTurnRate");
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
        StartCoroutine("DecreaseTurnRate");
    }

    IEnumerator DecreaseTurnRate()
    {
        // First stage, for example 540 to 200 over 0.25 s: ds = 1360 per second. The loop ends
        // just under 200.
        float ds = (rotateSpeed - normalRotateSpeed) / startingRotateDuration;
        do
        {
            rotateSpeed -= ds * Time.deltaTime;
            seeking.CalculteSinCos(rotateSpeed);
            yield return null;
        } while (rotateSpeed > 200f);


        // Second stage: from whatever value the first stage left, about 200, down to 0 over
        // normalRotateDuration. After that the missile no longer turns.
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
        StopCoroutine("DecreaseTurnRate");
        Pooling.Instance.ReturnBulletExplode(Pooling.Instance.SpawnBulletExplode(bullletExplodeName, myTransform.position), 1f);
        Pooling.Instance.ReturnObject(name, gameObject);
    }

}
