/*
 * Drives a missile that flies straight at the speed given in Setup. When it hits an on-screen
 * enemy, it deals its damage to every other enemy-layer collider within aoe before running the
 * base hit handling.
 */
using UnityEngine;

public class SpitfireMissile : Bullet
{
    private float accel = 18f;
    private float maxSpeed = 15f;

    private float speed = 10f;

    [SerializeField]
    private float aoe;

    private void Start()
    {
        // accel is turned into a per-step amount once at Start.
        accel *= Time.fixedDeltaTime;
    }

    protected override void FixedUpdate()
    {
        var pos = myTransform.position;

        // Movement is a straight line along direction at the set speed.
        pos = pos + direction * speed * Time.fixedDeltaTime;
        myTransform.position = pos;
    }

    public override void Setup(Vector2 dir, float speed, float damage, params object[] agrs)
    {
        // This override does not call base.Setup and only stores direction, speed and damage.
        direction = dir;
        this.speed = speed;
        this.damage = damage;
    }

    public override void HitEnemy(BaseEnemy enemy = null)
    {
        // A null enemy or one that is not on screen skips the splash, the sound and the base hit
        // handling entirely.
        if (enemy != null && enemy.inScreen == true)
        {
            InGameSound.Instance.SpitfireMissileHit();
            var cols = Physics2D.OverlapCircleAll(myTransform.position, aoe, 1 << LayerMask.NameToLayer("Enemy"));

            for (int i = 0; i < cols.Length; i++)
            {
                var e = cols[i].GetComponent<BaseEnemy>();
                // The directly hit enemy is left out of the splash, so this loop adds no extra
                // damage to it.
                if (e != enemy)
                    e.TakeDamage(damage);
            }

            base.HitEnemy(enemy);
        }
    }
}
