/*
 * Elite enemy that alternates two attacks: a slow zone dropped where the ship stands and a burst
 * of three homing missiles. Each attack waits for the other's flag to clear, so one runs at a time
 * while cooldowns overlap; the slow zone goes first. The zone's ship-collision callback and the
 * REVIVE_SHIP event both go to SetSlowShip, which sets the ship's slow modifier to 0.1 or ramps it
 * back to 1. Die restores full speed, resets the swing scales and returns the last zone to the
 * pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class Voodoo : Elite
{
    [SerializeField]
    Transform pointShooting;

    [SerializeField]
    ParticleSystem particleMissile;

    [SerializeField]
    Transform[] swing;

    /// <summary>
    /// The most recent zone spawned; Die returns it to the pool.
    /// </summary>
    SlowZone slowZone;

    /// <summary>
    /// The running speed ramp, kept so a new slow can stop it before it overwrites 0.1.
    /// </summary>
    Coroutine corSlowShip = null;

    Vector3 targetShooting;
    EventAniCatcher aniCatcher;

    bool isAttackMissile = false;
    bool isAttackSlow = false;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        inScreen = true;
        animator.enabled = true;
        aniCatcher = transform.GetChild(0).GetComponent<EventAniCatcher>();
        aniCatcher.CallBackDoAction1 = new UnityAction(Shoot);
    }

    /// <summary>
    /// Registered on every enable and removed in OnDisable, so each activation holds one revive
    /// listener.
    /// </summary>
    private void OnEnable()
    {
        animator.enabled = true;
        EventDispatcher.Instance.RegisterListener(EventID.REVIVE_SHIP, SetSlowShip);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        EventDispatcher.Instance.RemoveListener(EventID.REVIVE_SHIP, SetSlowShip);
    }

    /// <summary>
    /// Forces a bullet speed modifier of 1, whatever the argument.
    /// </summary>
    public override void ReassignMobBevior(MobBehaviorDifficult mobDifficult, DifficultScaling difficultScaling, float bulletSpeedMod)
    {
        bulletSpeedMod = 1f;
        base.ReassignMobBevior(mobDifficult, difficultScaling, bulletSpeedMod);
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        base.OnTriggerEnter2D(collision);
    }

    public override void Die(bool killed = true)
    {
        base.Die(killed);
        StopAllCoroutines();
        isAttackSlow = isAttackMissile = false;
        // Snaps each swing transform's scale to 1 per axis while keeping its sign, so (-1.3, 0.8,
        // 1) becomes (-1, 1, 1).
        for (int i = 0; i < swing.Length; i++)
        {
            float x = swing[i].localScale.x < 0 ? -1 : 1;
            float y = swing[i].localScale.y < 0 ? -1 : 1;
            float z = swing[i].localScale.z < 0 ? -1 : 1;
            swing[i].localScale = new Vector3(x, y, z);
        }
        // Restores the ship's full speed in case the Voodoo died while the ship was slowed.
        GameController.Instance.PlayerShip.SetSlow(1);
        // A Voodoo cleared before its first attack has no zone yet.
        if (slowZone != null)
        {
            Pooling.Instance.ReturnObject("SlowZone", slowZone.gameObject);
        }
        InGameSound.Instance.EliteStopCharge();
    }

    public override void StartSelfBehavior()
    {
        base.StartSelfBehavior();
        // Raised before both loops start so the missile loop waits and the slow zone is cast
        // first.
        isAttackSlow = true;
        StartCoroutine(AttackSlowZone());
        StartCoroutine(ShootHomingMissile());
    }

    /// <summary>
    /// Aims at where the ship is at cast time, and the zone returns to the pool after 10 s. The
    /// flag drops 1.5 s after the cast, then the 14 s cooldown follows, during which missiles may
    /// fire.
    /// </summary>
    IEnumerator AttackSlowZone(float coolDown = 14)
    {
        while (true)
        {
            yield return new WaitUntil(() => !isAttackMissile);
            isAttackSlow = true;
            targetShooting = GameController.Instance.ShipTransform.position;
            animator.SetTrigger("Attack2");
            slowZone = Pooling.Instance.SpawnObject("SlowZone", "Bullets/BossBullet/").GetComponent<SlowZone>();
            slowZone.ActShipCollision = SetSlowShip;
            slowZone.transform.position = targetShooting;
            Pooling.Instance.ReturnObject("SlowZone", slowZone.gameObject, 10);
            yield return new WaitForSeconds(1f);
            animator.SetTrigger("EndAttack");
            yield return new WaitForSeconds(0.5f);
            isAttackSlow = false;
            yield return new WaitForSeconds(coolDown);
        }
    }

    private float GetAngleForward(Vector3 from, Vector3 to, float distance)
    {
        Vector3 direc = (to - from).normalized;
        float angle = Vector2.Angle(direc, Vector2.down) * (from.x < to.x ? 1 : -1);
        return angle;
    }

    public override void Action(params object[] args)
    {
        base.Action(args);
    }

    public override void TakeDamage(float damage)
    {
        base.TakeDamage(damage);
        InGameSound.Instance.EliteTankGetHit();
    }


    /// <summary>
    /// The argument is a boxed bool from the zone or the event. On true, any ramp still running is
    /// stopped first so it cannot lift the modifier off 0.1.
    /// </summary>
    void SetSlowShip(object isSlow)
    {
        bool slow = (bool)isSlow;
        if (slow)
        {
            if (corSlowShip != null)
            {
                StopCoroutine(corSlowShip);
            }
            GameController.Instance.PlayerShip.SetSlow(0.1f);
        }
        else
        {
            // A coroutine cannot be started on an inactive object, so in that case full speed is
            // set at once.
            if (gameObject.activeSelf)
            {
                corSlowShip = StartCoroutine(SetNormalSlowShip());
            }
            else
            {
                GameController.Instance.PlayerShip.SetSlow(1f);
            }
        }
    }
    /// <summary>
    /// Raises the modifier from its current value by 1 per second until it reaches 1, so from 0.1
    /// the ramp takes about 0.9 s.
    /// </summary>
    IEnumerator SetNormalSlowShip()
    {
        float slow = GameController.Instance.PlayerShip.SlowModifier;
        while (slow < 1f)
        {
            slow += 1f * Time.deltaTime;
            GameController.Instance.PlayerShip.SetSlow(slow);
            yield return null;
        }
        Debug.Log("Slow: " + GameController.Instance.PlayerShip.SlowModifier);
    }

    void Shoot()
    {
        
    }

    /// <summary>
    /// Fires three missiles 0.55 s apart, each 0.05 s after the Attack1 trigger. They leave
    /// pointShooting toward the ship's transform, launched along the muzzle's down axis.
    /// </summary>
    IEnumerator ShootHomingMissile()
    {
        while (true)
        {
            yield return new WaitUntil(() => !isAttackSlow);
            isAttackMissile = true;
            for (int i = 0; i < 3; i++)
            {
                animator.SetTrigger("Attack1");
                yield return new WaitForSeconds(.05f);
                VoodooMissile missile = Pooling.Instance.SpawnObject("VoodooMissile", "Bullets/").GetComponent<VoodooMissile>();
                missile.myTransform.position = this.pointShooting.position;
                missile.Shoot(GameController.Instance.ShipTransform, -pointShooting.up, 0, false);
                // The missile effect is optional and may be left unassigned.
                if (particleMissile != null)
                {
                    particleMissile.Play();
                }
                yield return new WaitForSeconds(.5f);
            }
            // The cooldown falls between 1.4 and 2.58 s; a roll of 15 gives 2 + 0.3 = 2.3 s. It
            // runs after the flag drops, so the slow zone can be cast meanwhile.
            float coolDown = 2 + Random.Range(-30, 30) * 2 / 100f;
            yield return new WaitForSeconds(0.5f); //time for animation and back to normal

            isAttackMissile = false;
            yield return new WaitForSeconds(coolDown);
        }
    }
}
