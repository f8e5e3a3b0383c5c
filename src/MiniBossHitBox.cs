/*
 * Damageable part of a miniboss. Each hitbox holds its own health and optional health bar, takes
 * damage from tagged bullets and forwards every accepted hit to its MinibossBehavior, where the
 * phase switches happen. Init must run before hits count, and when its health runs out the hitbox
 * breaks, plays an explosion and reports this to the behavior.
 */
using DG.Tweening;
using UnityEngine;

public class MiniBossHitBox : BaseEnemy
{
    [HideInInspector] public Rigidbody2D rigidBody2D;
    public HitBoxType hitBoxType;

    private Transform healthBar;
    private Transform healthFill;
    private float maxHealth;

    [SerializeField] public Transform vulnerablePart;
    [SerializeField] private SpriteRenderer[] hitRenderers;

    public bool isBroken;
    public bool invulnerable = true;
    public bool alwaysOn;

    private MinibossBehavior mobBehavior;

    protected override void Awake()
    {
        base.Awake();
        rigidBody2D = GetComponent<Rigidbody2D>();
        // Physics starts on only for alwaysOn hitboxes; Init turns it on for the rest.
        rigidBody2D.simulated = this.alwaysOn;

        // Expects the health bar as the first child and its fill as that bar's first child.
        if (this.myTransform.childCount > 0)
        {
            healthBar = myTransform.GetChild(0);
            healthFill = healthBar.GetChild(0);
            healthBar.gameObject.SetActive(false);
        }
        this.maxFlashAlpha = 0.5f;
    }


    protected override void Start()
    {
        base.Start();
        for (int i = 0; i < this.hitRenderers.Length; i++)
        {
            // The renderer on a GameObject named Flash becomes the flash target and starts fully
            // transparent.
            if (this.hitRenderers[i].gameObject.name == "Flash")
            {
                var fcolor = this.hitRenderers[i].color;
                fcolor.a = 0f;
                this.hitRenderers[i].color = fcolor;
                this.flashRenderer = this.hitRenderers[i];
            }
        }
    }

    public void Init(MinibossBehavior mobBehavior, float healthPoint)
    {
        this.mobBehavior = mobBehavior;
        rigidBody2D.simulated = true;
        isBroken = false;
        health.SetHealth(healthPoint);
        health.SetMaxHealth(healthPoint);
        maxHealth = healthPoint;
        // TakeDamage ignores hits while this is true, so a freshly initialised hitbox takes no
        // damage.
        this.invulnerable = true;
        this.inScreen = true;

        // A hitbox given zero or negative health shows no bar.
        if (healthBar && healthPoint > 0)
        {
            healthBar.gameObject.SetActive(true);
            healthFill.localScale = Vector3.one;
        }
    }

    private void Update()
    {
        if (healthBar)
        {
            // Keeps the bar level in world space when the boss rotates.
            healthBar.eulerAngles = Vector3.zero;
        }
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag.Equals("Bullet"))
        {
            Bullet bullet = collision.GetComponent<Bullet>();
            // The bullet is told of the hit before the damage is applied.
            bullet.HitEnemy(this);
            this.TakeDamage(bullet.damage);
        }
        else if (collision.tag.Equals("Ship"))
        {
            collision.GetComponent<ShipController>().ShipGetHit();
        }
    }

    protected override void OnBecameInvisible() { }
    protected override void OnBecameVisible() { }

    public override void TakeDamage(float damage)
    {
        // A broken hitbox takes no more damage; Init resets isBroken.
        if (!isBroken && !invulnerable)
        {
            this.HitFlash();
            if (health.TakeDamage(damage))
            {
                var boomEffect = Pooling.Instance.SpawnObject("BossExplode_Object", myTransform.position, true, "Effects/").GetComponent<ParticleSystem>();
                boomEffect.Play();
                Pooling.Instance.ReturnObject("BossExplode_Object", boomEffect.gameObject, boomEffect.main.duration);
                if (this.hitBoxType.Equals(HitBoxType.Vunerable))
                {
                    // Only vulnerable-type hitboxes stop colliding once broken.
                    rigidBody2D.simulated = false;
                }

                isBroken = true;
                if (this.healthBar) this.healthBar.gameObject.SetActive(false);
                this.mobBehavior.HealthDrop(damage);
                this.mobBehavior.HitBoxBroken(this.vulnerablePart, this);
            }
            else
            {
                // Example: 30 health left out of 120 scales the fill to 0.25 across.
                if (healthFill) healthFill.localScale = new Vector3(health.CurrentHealth / maxHealth, 1, 1);
            }
            // Every accepted hit reaches the behavior, including the one that breaks the hitbox.
            this.mobBehavior.TakeDamage(damage);
        }
    }
}
