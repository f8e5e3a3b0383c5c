/*
 * A pooled shield that a ShieldBearer deploys. ShieldOn sets its health and plays the deploy
 * animation, and only after that does it enable the collider and start a horizontal swing. Bullets
 * that touch it deal damage, and the ship is hit on contact. When health.TakeDamage returns true,
 * ShieldBreak spawns an explosion effect, clears the bearer's shielding flag and returns the
 * shield to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BearerShield : BaseEnemy
{
    [SerializeField] private AnimationClip deployClip, retrunClip;
    [SerializeField] float swingMaxSpeed = 1.5f;


    private float maxX;
    private ShieldBearer bearer;

    protected override void Awake()
    {
        base.Awake();
        // Half-width of the swing: ShieldSwinging turns around once x passes plus or minus this
        // value.
        maxX = Static.MaxX - 1.2f;
    }

    private void OnEnable()
    {
        // Kept off until the deploy animation finishes, so a freshly enabled shield can't be hit
        // or break early.
        boxCollider.enabled = false;
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag.Equals("Bullet"))
        {
            Bullet bullet = collision.GetComponent<Bullet>();
            bullet.HitEnemy(this);
            TakeDamage(bullet.damage);
        }
        else if (collision.tag.Equals("Ship"))
        {
            collision.GetComponent<ShipController>().ShipGetHit();
            return;
        }
    }

    public override void TakeDamage(float damage)
    {
        HitFlash();
        if (health.TakeDamage(damage))
        {
            ShieldBreak();
        }
    }

    public void ShieldOn(float health, ShieldBearer shieldBearer)
    {
        bearer = shieldBearer;
        // Current and max health are set to the same value, so each deploy starts at full health.
        this.health.SetHealth(health);
        this.health.SetMaxHealth(health);
        boxCollider.enabled = false;
        StartCoroutine(TurnTheFShieldOn());
    }

    IEnumerator TurnTheFShieldOn()
    {
        animator.SetTrigger("Deploy");
        // Waits for the deploy clip's length so that the collider and the swing begin when the
        // animation ends.
        yield return new WaitForSeconds(deployClip.length);
        boxCollider.enabled = true;
        StartCoroutine(ShieldSwinging());
    }

    public void ShieldBreak()
    {
        // The collider also acts as a guard. It is on only between the end of deploy and the
        // break, so a second hit in the same frame or a hit during deploy does not run the break
        // twice.
        if (boxCollider.enabled)
        {
            boxCollider.enabled = false;
            Pooling.Instance.ReturnObject("ShieldBearer_Ex", Pooling.Instance.SpawnObject("ShieldBearer_Ex", myTransform.position, true, "Effects/"), 1.3f);
            // Stops the swing coroutine before the object goes back to the pool.
            StopAllCoroutines();
            if (bearer != null)
            {
                bearer.shielding = false;
            }

            Pooling.Instance.ReturnObject("ShieldBearerShield", gameObject, 0);
        }
    }

    IEnumerator ShieldSwinging()
    {
        float offset = maxX;
        // Equals swingMaxSpeed² / offset, so speed falls from swingMaxSpeed to about zero over the
        // outer half-width offset/2 (v² = 2·a·offset/2). For example, swingMaxSpeed 1.5 and offset
        // 6 give 0.375 per second.
        float deceleration = swingMaxSpeed / (offset / swingMaxSpeed);
        float swingSpeed = swingMaxSpeed;
        // The first pass moves left.
        var movingRight = false;
        while (true)
        {
            Vector3 position = myTransform.position;
            float step = swingSpeed * Time.deltaTime;
            if (movingRight)
            {
                position.x += step;
            }
            else
            {
                position.x -= step;
            }

            float positionX = position.x;
            if (movingRight)
            {
                // Between -offset/2 and offset/2 the speed stays constant. Past offset/2 it slows
                // while moving outward, and past -offset/2 it speeds up again while moving inward,
                // which eases the motion at each end.
                if (positionX > offset / 2)
                {
                    swingSpeed += -deceleration * Time.deltaTime;
                    // Direction flips only after x passes offset; the left-moving branch flips at
                    // -offset.
                    if (positionX > offset)
                    {
                        movingRight = false;
                    }
                }
                else if (positionX < -offset / 2)
                {
                    swingSpeed += deceleration * Time.deltaTime;
                }
            }
            else
            {
                if (positionX > offset / 2)
                {
                    swingSpeed += deceleration * Time.deltaTime;
                }
                else if (positionX < -offset / 2)
                {
                    swingSpeed += -deceleration * Time.deltaTime;
                    if (positionX < -offset)
                    {
                        movingRight = true;
                    }
                }
            }

            myTransform.position = position;
            yield return null;
        }
    }
}
