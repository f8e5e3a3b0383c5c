/*
 * Damageable boss part that forwards hits to the MobBehavior passed to Init. A bullet touching it
 * reports the hit and deals its damage, and the ship takes a hit on contact. Damage goes through
 * only when the part is neither broken nor invulnerable. HitBoxExplode marks the part broken and
 * reports its vulnerable transform to the behavior.
 */
using UnityEngine;

public class BossHitBox : BaseEnemy {
    [HideInInspector]
    public Rigidbody2D rigidBody2D;
    public HitBoxType hitBoxType;

    public bool invulnerable = true;
    private Transform healthBar;
    private Transform healthFill;

    [SerializeField]
    public Transform vulnerablePart;
    [SerializeField]
    private SpriteRenderer[] hitRenderers;
    public bool isBroken;
    public bool alwaysOn;

    private MobBehavior mobBehavior;

    protected override void Awake() {
        base.Awake();
        rigidBody2D = GetComponent<Rigidbody2D>();
        // Physics stays off until Init unless alwaysOn is set, so the part ignores collisions
        // before the fight starts.
        rigidBody2D.simulated = alwaysOn;
        // The first child is taken as a health bar whose first child is its fill, and the bar
        // starts hidden.
        if (myTransform.childCount > 0) {
            healthBar = myTransform.GetChild(0);
            healthFill = healthBar.GetChild(0);
            healthBar.gameObject.SetActive(false);
        }
        maxFlashAlpha = 0.5f;
    }

    protected override void Start() {
        base.Start();
        for (int i = 0; i < hitRenderers.Length; i++) {
            // The renderer whose object is named "Flash" becomes the flash renderer and starts
            // fully transparent.
            if (hitRenderers[i].gameObject.name == "Flash") {
                Color flashColor = hitRenderers[i].color;
                flashColor.a = 0;
                hitRenderers[i].color = flashColor;
                flashRenderer = hitRenderers[i];
            }
        }
    }

    public void Init (MobBehavior mobBehavior) {
        this.mobBehavior = mobBehavior;
        rigidBody2D.simulated = true;
        isBroken = false;
        // Init leaves the part invulnerable, so it takes no damage until that flag is cleared.
        invulnerable = true;
        inScreen = true;
    }

    protected override void OnTriggerEnter2D(Collider2D collision) {
        if (collision.tag.Equals("Bullet")) {
            Bullet bullet = collision.GetComponent<Bullet>();
            bullet.HitEnemy(this);
            TakeDamage(bullet.damage);
        }
        else if (collision.tag.Equals("Ship")) {
            collision.GetComponent<ShipController>().ShipGetHit();
        }
    }

    protected override void OnBecameInvisible() {
        //Do nothing
    }

    protected override void OnBecameVisible() {
        //Do nothing
    }

    public override void TakeDamage(float damage) {
        if (!isBroken && !invulnerable) {
            HitFlash();
            mobBehavior.TakeDamage(damage);
        }
    }

    public void HitBoxExplode() {
        // Only vulnerable-type parts stop colliding when broken. Other types keep receiving
        // triggers, but isBroken makes their TakeDamage do nothing.
        if (hitBoxType.Equals(HitBoxType.Vunerable)) {
            rigidBody2D.simulated = false;
        }
        isBroken = true;
        mobBehavior.HitBoxBroken(vulnerablePart, this);
    }
}
