/*
 * Drives a lightning bullet that moves by a per-step offset and reverses its sideways motion when
 * it drifts maxXPingPong from its starting x. Setup stores the damage as lightningDamage and sets
 * the base damage to zero. When HitEnemy is called, it damages up to targetCount enemies within a
 * radius of 1. It then turns off its collider, stops, hides its visuals, spawns an explosion, and
 * returns to the pool after 0.7 seconds.
 */
using UnityEngine;

public class TempestBullet : Bullet
{
    [SerializeField]
    private string lightningHitEffectName;

    [SerializeField]
    private GameObject ray, img;

    [SerializeField]
    private TrailRenderer trail;

    [SerializeField]
    private LayerMask enemyMask;

    [SerializeField]
    private Lightning[] lightnings;

    private float lightningDamage;
    private float originalX;
    [SerializeField]
    private int targetCount = 2;
    [SerializeField]
    private float strikeRange = 1;

    [SerializeField] private float maxXPingPong = 0.5f;

    private int intdir = 1;

    #region Unity Msg

    protected override void FixedUpdate()
    {
        var pos = myTransform.position;
        // direction already includes speed and fixedDeltaTime, e.g. speed 10 with a 0.02 step
        // moves 0.2 units per step.
        pos = pos + direction;
        myTransform.position = pos;
        // Only the x component flips. A bullet that passes the limit keeps flipping each step
        // until it is back inside it.
        if (Mathf.Abs(pos.x - originalX) >= maxXPingPong)
        {
            direction.x = -direction.x;
        }
    }

    #endregion

    #region API

    public override void HitEnemy(BaseEnemy enemy = null)
    {
        var colliders = Physics2D.OverlapCircleAll(myTransform.position, 1f, enemyMask.value);
        for (int i = 0; i < colliders.Length; i++)
        {
            // Only the first targetCount colliders in the returned order are damaged, e.g. a value
            // of 2 with five enemies in range hits two.
            if (i >= targetCount)
                break;
            var e = colliders[i].GetComponent<BaseEnemy>();
            e.TakeDamage(lightningDamage);
        }
        boxCollider.enabled = false;
        direction = Vector2.zero;
        ray.SetActive(false);
        img.SetActive(false);
        var explode = Pooling.Instance.SpawnBulletExplode(bullletExplodeName, myTransform.position);
        Pooling.Instance.ReturnBulletExplode(explode, 0.5f);
        Pooling.Instance.ReturnBullet(this, 0.7f);
    }

    public override void Setup(Vector2 dir, float speed, float damage, params object[] agrs)
    {
        // Zeroing base damage leaves the lightning strike in HitEnemy as the only source of harm.
        this.damage = 0;
        lightningDamage = damage;
        boxCollider.enabled = true;
        ray.SetActive(true);
        img.SetActive(true);
        trail.Clear();
        originalX = myTransform.position.x;
        // intdir is set to 0 just before use, so dir.x becomes 0 and the bullet starts with no
        // sideways motion.
        intdir = 0;
        dir.x = intdir * 0.2f;
        direction = dir * speed * Time.fixedDeltaTime;
    }

    public void SetPingPong(int dir)
    {
        intdir = dir;
    }

    #endregion
}
