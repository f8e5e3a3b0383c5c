using UnityEngine;

/// <summary>
/// Base of every bullet. Setup turns direction and speed into a per-step offset that FixedUpdate
/// adds. Bullets from Pooling.SpawnBullet go back there when they hit or leave the view.
/// </summary>
public class Bullet : MonoBehaviour
{
    protected Transform mytransform;
    /// <summary>
    /// Set in Awake, so it is null before Awake has run.
    /// </summary>
    public Transform myTransform
    {
        get { return mytransform; }
    }
    protected BoxCollider2D boxCollider;
    protected SpriteRenderer spr;
    public float damage;
    protected Vector3 direction;
    public bool inPool;
    [SerializeField] protected string bullletExplodeName = "BulletExplode";

    protected virtual void Awake()
    {
        mytransform = transform;
        boxCollider = GetComponent<BoxCollider2D>();
        spr = GetComponent<SpriteRenderer>();
    }

    protected virtual void FixedUpdate()
    {
        myTransform.position += direction;
    }

    /// <summary>
    /// Keeps the damage the bullet already has.
    /// </summary>
    public void Setup(Vector2 dir, float speed)
    {
        Setup(dir, speed, damage);
    }

    public virtual void Setup(Vector2 dir, float speed, float damage, params object[] agrs)
    {
        this.damage = damage;
        // Speed 18 with a 0.02 s step moves 0.36 units per step.
        direction = dir * speed * Time.fixedDeltaTime;
    }

    /// <summary>
    /// The enemy is null when the bullet hits the ship or is spent by something else.
    /// </summary>
    public virtual void HitEnemy(BaseEnemy enemy = null)
    {
        Pooling.Instance.ReturnBulletExplode(Pooling.Instance.SpawnBulletExplode(bullletExplodeName, myTransform.position), 1f);
        Pooling.Instance.ReturnBullet(this, 0);
    }

    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
    }

    protected virtual void OnBecameInvisible()
    {
        // Also sent when a returned bullet is switched off, so one already in the pool is skipped.
        if (!inPool)
        {
            Pooling.Instance.ReturnBullet(this, 0);
        }
    }
}
