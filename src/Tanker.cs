/*
 * Elite enemy with two aimed attacks: a laser loop started by StartSelfBehavior, and a charged big
 * shot that TankerBigShot repeats. Each attack turns the Tanker toward the ship, fires, and turns
 * back to zero rotation. The shared shooting flag makes each loop wait for the other attack and
 * makes isFree report false while it is set; Action also sets it. Die cancels the coroutines,
 * laser, charge effect and tilt.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Tanker : Elite
{

    [SerializeField]
    Transform shootPoint;

    [SerializeField]
    LaserBeam laser;

    [SerializeField]
    GameObject charging;

    bool shooting;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Passes a bullet speed modifier of 1 whatever the caller gives, so that argument never scales
    /// this enemy's bullets.
    /// </summary>
    public override void ReassignMobBevior(MobBehaviorDifficult mobDifficult, DifficultScaling difficultScaling, float bulletSpeedMod)
    {
        bulletSpeedMod = 1f;
        base.ReassignMobBevior(mobDifficult, difficultScaling, bulletSpeedMod);
    }

    /// <summary>
    /// The turn angle is the unsigned angle between straight down and the ship, from 0 to 180, with
    /// Static.AngleDir choosing its sign. A ship directly below gives 0 and no turn.
    /// </summary>
    IEnumerator BigShot()
    {
        shooting = true;
        Bob(false, false);

        bool rotating = true;
        float angle = Vector2.Angle(Vector2.down, GameController.Instance.ShipTransform.position - myTransform.position);
        myTransform.DORotate(new Vector3(0f, 0f, Static.AngleDir(-myTransform.up, GameController.Instance.ShipTransform.position - myTransform.position) < 0f ? angle : -angle), 0.2f).OnComplete(() => {
            rotating = false;
        });

        yield return new WaitUntil(() => { return !rotating; });

        charging.SetActive(true);
        InGameSound.Instance.EliteCharge();

        // One second of charge effect and sound before firing.
        yield return new WaitForSeconds(1f);

        InGameSound.Instance.EliteStopCharge();
        InGameSound.Instance.EliteShoot();

        charging.SetActive(false);

        // The muzzle turns with the body, so its down axis now points at the ship.
        Vector3 shootDirection = -shootPoint.up;
        Bullet bullet = Pooling.Instance.SpawnObject(bulletName, "Bullets/").GetComponent<Bullet>();
        // The big shot travels at 1.5 times the normal bullet speed.
        bullet.Setup(shootDirection, bulletSpeed * 1.5f, 10f);
        bullet.myTransform.position = shootPoint.position;
        Static.LookAtDirection2D(bullet.myTransform, shootPoint.position + shootDirection);
        bullet.myTransform.localEulerAngles = new Vector3(0f, 0f, bullet.myTransform.localEulerAngles.z - 90f);
        GameController.Instance.AddEnemyBullet(bullet);

        // shooting stays set until this return turn finishes, and only then may the next attack
        // start.
        myTransform.DORotate(Vector3.zero, 0.2f).OnComplete(() => 
        {
            Bob(true, true);
            shooting = false;
        });
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        base.OnTriggerEnter2D(collision);
    }

    /// <summary>
    /// Clears everything an attack in progress may have left active: coroutines, the laser, the
    /// charge effect, the tilt and the charge sound.
    /// </summary>
    public override void Die(bool killed = true)
    {
        base.Die(killed);
        StopAllCoroutines();
        laser.CancelLaser();
        charging.SetActive(false);
        myTransform.localEulerAngles = Vector3.zero;
        InGameSound.Instance.EliteStopCharge();
    }

    public override void StartSelfBehavior()
    {
        base.StartSelfBehavior();
        StartCoroutine(TankerActionLaser());
    }

    /// <summary>
    /// Each cycle picks a cooldown within 30% of 5 s, so a roll of -30 gives 3.5 s and 29 gives
    /// 6.45 s. It waits for any other attack, runs the big shot to completion, then waits out the
    /// cooldown. The loop stops after a cycle in which the object went inactive.
    /// </summary>
    public IEnumerator TankerBigShot()
    {
        do
        {
            float cooldown = 5f + Random.Range(-30, 30) / 100f * 5f;
            if (shooting) yield return new WaitUntil(() => { return !shooting; });
            yield return StartCoroutine(BigShot());
            yield return new WaitForSeconds(cooldown);
        } while (gameObject.activeSelf);
    }

    /// <summary>
    /// The cooldown spans 2 to 5.9 s; a roll of 10 gives 4 + 0.1 × 10 = 5. The extra 1.75 s and 0.2
    /// s match the laser and the turn. They are needed because this loop does not wait for
    /// ShootLaser, which runs as its own coroutine started from the tween callback.
    /// </summary>
    public IEnumerator TankerActionLaser()
    {
        do
        {
            float cooldown = 4f + Random.Range(-20, 20) / 100f * 10f;
            yield return new WaitForSeconds(cooldown + 1.75f + 0.2f);

            if (shooting) yield return new WaitUntil(() => { return !shooting; });

            shooting = true;
            Vector2 dir = GameController.Instance.ShipTransform.position - myTransform.position;
            // The sign comes from which side the ship is on. A ship to the right gives a positive
            // angle; one to the left or level gives a negative or zero angle.
            float angle = GameController.Instance.ShipTransform.position.x > myTransform.position.x ? Vector2.Angle(Vector2.down, dir) : -Vector2.Angle(Vector2.down, dir);
            myTransform.DORotate(new Vector3(0f, 0f, angle), 0.2f).OnComplete(()=> 
            {
                StartCoroutine(ShootLaser());
            });
        } while (gameObject.activeSelf);
    }

    public IEnumerator ShootLaser()
    {
        Bob(false, true);
        // The two callbacks switch the laser sound on and off with the beam.
        laser.ShootLaser(damage, -1f, true, 0.5f, () => { InGameSound.Instance.EliteLaser(true); }, () => { InGameSound.Instance.EliteLaser(false); });
        yield return new WaitForSeconds(1.75f);
        laser.CancelLaser();

        myTransform.DORotate(Vector3.zero, 0.2f).OnComplete(() =>
        {
            Bob(true, false);
        });

        // Cleared right away, while the 0.2 s turn back is still running.
        shooting = false;
    }

    /// <summary>
    /// Marks the Tanker busy after the base action; only a finished laser or big shot clears the
    /// flag again.
    /// </summary>
    public override void Action(params object[] args)
    {
        base.Action(args);
        shooting = true;
    }

    public override bool isFree
    {
        get
        {
            return base.isFree && !shooting;
        }
    }

    public override void TakeDamage(float damage)
    {
        base.TakeDamage(damage);
        InGameSound.Instance.EliteTankGetHit();
    }
}
