/*
 * Moves a pooled egg shot along a ballistic arc. A coroutine first moves it itself, launching it
 * upward at the given speed and pulling it down. Once the upward speed has reversed, FixedUpdate
 * takes over the movement and lets the egg fall until it drops below the screen bottom, then
 * returns it to the pool.
 */
using System.Collections;
using UnityEngine;

public class BulletRoachEgg : BossBullet
{
    [SerializeField] private TrailRenderer trail;
    [SerializeField] private float acceleration = 6;
    private float initialSpeed;
    private float maxSpeed = 10;
    private bool falling;
    private float minY;
    private float rotateSpeed = 1;

    private void Start()
    {
        minY = Static.MinY - 0.5f;
    }

    /// <summary>
    /// Left empty so the egg stays active while off screen mid-arc; it goes back to the pool only
    /// from FixedUpdate, once below minY.
    /// </summary>
    protected override void OnBecameInvisible()
    { //Don't return into pool
    }

    protected override void FixedUpdate()
    {
        if (falling)
        {
            Vector3 pos = myTransform.position;
            pos += direction * Time.fixedDeltaTime;
            myTransform.position = pos;
            if (pos.y < minY)
            {
                falling = false;
                Pooling.Instance.ReturnObject(gameObject.name, gameObject);
            }
        }
        myTransform.Rotate(new Vector3(0, 0, rotateSpeed));
    }

    public override void Setup(Vector2 dir, float speed, float damage, params object[] agrs)
    {
        falling = false;
        initialSpeed = speed;
        this.damage = damage;
        direction = dir;
        // Degrees per fixed step: 120–179 °/s times the step, spinning clockwise when the egg
        // moves right.
        rotateSpeed = Random.Range(120, 180) * (dir.x < 0 ? 1 : -1) * Time.fixedDeltaTime;
        StartCoroutine(SlowDownAndFall());
        trail.Clear();
    }

    public override void HitEnemy(BaseEnemy enemy = null)
    {
        base.HitEnemy(enemy);
    }

    IEnumerator SlowDownAndFall()
    {
        float currentTime = 0;
        // Time for the upward speed to fall to its negative. For example, speed 6 and acceleration
        // 6 give 2 s, ending at -6.
        float turnTime = initialSpeed / acceleration * 2;
        direction.y = initialSpeed;
        do
        {
            Vector3 pos = myTransform.position;
            pos += direction * Time.deltaTime;
            myTransform.position = pos;

            direction.y -= acceleration * Time.deltaTime;
            currentTime += Time.deltaTime;
            yield return null;
        } while (currentTime < turnTime);
        falling = true;
        // Keeps accelerating downward to 10 units/s while FixedUpdate does the moving.
        do
        {
            direction.y -= acceleration * Time.deltaTime;
            yield return null;
        } while (direction.y > -maxSpeed);
    }
}
