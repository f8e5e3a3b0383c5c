using UnityEngine;

/// <summary>
/// Homing missile moved by its Seeking component. Shoot starts the homing at the missile's speed
/// and turn rate; the missile returns to the pool under its own name.
/// </summary>
public class HeatSeekingMissile : Bullet
{
    protected Seeking seeking;
    [SerializeField] protected TrailRenderer trail;
    [SerializeField] protected float speed = 10f;
    [SerializeField] protected float maxSpeed = 15f;
    [SerializeField] protected float rotateSpeed = 200f;
    [SerializeField] protected float baseDamage = 20f;
    [SerializeField] protected float splashRange = 1.5f;
    protected bool splashDamage;

    protected override void Awake()
    {
        base.Awake();
        seeking = GetComponent<Seeking>();
    }

    /// <summary>
    /// Seeking moves the missile, so the base step is not applied.
    /// </summary>
    protected override void FixedUpdate()
    {
    }

    public override void Setup(Vector2 dir, float speed, float damage, params object[] agrs)
    {
        base.Setup(dir, speed, damage, agrs);
        this.speed = speed;
    }

    /// <summary>
    /// Damage grows with the ship's upgrade level; for example base 20 at modifier 1.5 and
    /// multiply 1.25 gives 37.5.
    /// </summary>
    public void SetDamage(int shipLevel, float multiply)
    {
        damage = baseDamage * Formula.GetShipUpgradeModifier(shipLevel) * multiply;
    }

    public void SetRotateSpeed(float rotateSpeed)
    {
        this.rotateSpeed = rotateSpeed;
    }

    /// <summary>
    /// A positive acceleration speeds the missile up to maxSpeed.
    /// </summary>
    public virtual void Shoot(Transform target, Vector3 initDirection, float acceleration = 0, bool splashDamage = false)
    {
        this.splashDamage = splashDamage;
        trail.Clear();
        trail.enabled = true;
        seeking.TargetSeeking(target, rotateSpeed, speed, initDirection, true, acceleration, acceleration > 0 ? maxSpeed : 0);
    }

    public override void HitEnemy(BaseEnemy enemy = null)
    {
        seeking.Cancel();
        trail.enabled = false;
        if (splashDamage && enemy != null)
        {
            // The struck enemy takes its hit from the collision, so it is left out of the splash.
            var cols = Physics2D.OverlapCircleAll(myTransform.position, splashRange, 1 << LayerMask.NameToLayer("Enemy"));
            for (int i = 0; i < cols.Length; i++)
            {
                var e = cols[i].GetComponent<BaseEnemy>();
                if (e != null && e != enemy)
                {
                    e.TakeDamage(damage);
                }
            }
        }
        Pooling.Instance.ReturnBulletExplode(Pooling.Instance.SpawnBulletExplode(bullletExplodeName, myTransform.position), 1f);
        Pooling.Instance.ReturnObject(name, gameObject, 0);
    }

    protected override void OnBecameInvisible()
    {
        if (gameObject.activeSelf)
        {
            seeking.Cancel();
            trail.enabled = false;
            Pooling.Instance.ReturnObject(name, gameObject, 0);
        }
    }
}
