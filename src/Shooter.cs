/*
 * An elite-style creep whose own loop, started by StartSelfBehavior, repeats a triple-spread
 * volley with a random pause between rounds; a separate single heavy-shot loop sits alongside it.
 * Each shot turns the body toward the player's ship, charges, fires from shootPoint and turns
 * back. The shooting flag spans that whole sequence: the loops wait on it, isFree reports it,
 * Action sets it and Die clears it.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Shooter : Creep
{
    [SerializeField] private Transform shootPoint;
    [SerializeField] private GameObject charging;

    private bool shooting;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        // Set after base.Start so it overrides the base value for this creep's explosion effect.
        explodeEffectName = "EliteEnemiesExplode";
    }

    public override void StartSelfBehavior()
    {
        base.StartSelfBehavior();
        StartCoroutine(ShooterMultiShot());
    }

    public override void ReassignMobBevior(MobBehaviorDifficult mobDifficult, DifficultScaling difficultScaling, float bulletSpeedMod)
    {
        bulletSpeedMod = 1; // Shooter does not change bulletspeed
        base.ReassignMobBevior(mobDifficult, difficultScaling, bulletSpeedMod);
    }

    IEnumerator ShooterMultiShot()
    {
        do
        {
            // Integer Random.Range excludes 20, so the offset is -2.0 to 1.9 s and the pause
            // between volleys runs from 3 to 6.9 s.
            float cooldown = 5 + Random.Range(-20, 20) / 100f * 10f;
            if (shooting)
            {
                // Waits out a shot already in progress, for example one flagged by Action, so this
                // loop does not start a second turn-and-fire while one runs.
                yield return new WaitUntil(() => !shooting);
            }

            yield return StartCoroutine(MultiShot());

            yield return new WaitForSeconds(cooldown);

        } while (gameObject.activeSelf);
    }

    IEnumerator MultiShot()
    {
        shooting = true;
        Bob(false,false);
        bool rotating = true;
        float angle = Vector2.Angle(Vector2.down, GameController.Instance.ShipTransform.position - myTransform.position);
        myTransform
            .DORotate(
                new Vector3(0, 0,
                    Static.AngleDir(-myTransform.up, GameController.Instance.ShipTransform.position - myTransform.position) < 0
                        ? angle
                        : -angle), .2f).OnComplete(() => { rotating = false; });
        yield return new WaitUntil(() => !rotating);
        
        charging.SetActive(true);
        InGameSound.Instance.EliteCharge();
        yield return new WaitForSeconds(.5f);
        InGameSound.Instance.EliteStopCharge();
        InGameSound.Instance.EliteShoot();
        charging.SetActive(false);
        
        var shootDireciton = -shootPoint.up;
        // Three directions: 15 degrees to each side of the aim, and the aim itself.
        var shootDirections = new Vector3[]
            {Static.VectorByRotateAngle(15, shootDireciton), Static.VectorByRotateAngle(-15, shootDireciton), shootDireciton};
        // Counts rounds: 2 gives fire, 1, wait, fire, 0, wait, exit. Six bullets leave in two
        // bursts, and 0.25 s passes after the last burst before the turn back.
        float shootCount = 2;
        do
        {
            for (int a = 0; a < shootDirections.Length; a++)
            {
                var bullet = Pooling.Instance.SpawnObject(bulletName,"Bullets/").GetComponent<Bullet>();
                bullet.Setup(shootDirections[a], bulletSpeed, 10);
                bullet.myTransform.position = shootPoint.position;
                Static.LookAtDirection2D(bullet.myTransform, shootPoint.position + shootDirections[a]);
                bullet.myTransform.localEulerAngles =
                    new Vector3(0, 0, bullet.myTransform.localEulerAngles.z - 90);
                GameController.Instance.AddEnemyBullet(bullet);
            }
            shootCount--;
            yield return new WaitForSeconds(.25f);
        } while (shootCount > 0);
       
        myTransform.DORotate(Vector3.zero, .2f).OnComplete(() =>
        {
            // shooting stays true until the body is back at zero rotation, so the next loop round
            // waits for this tween.
            shooting = false;
            Bob(true,true);
        });
    }

    public IEnumerator ShooterBigShot()
    {
        do
        {
            // Gives the same 3.5 to 6.45 s range as ShieldBearer's formula, but this loop waits
            // before its first shot rather than after.
            float cooldown = 5 + Random.Range(-30, 30) / 100f * 5f;

            yield return new WaitForSeconds(cooldown);
            
            if (shooting)
            {
                yield return new WaitUntil(() => !shooting);
            }

            yield return StartCoroutine(BigShot());
        } while (gameObject.activeSelf);
    }

    IEnumerator BigShot()
    {
        shooting = true;
        Bob(false,false);
        bool rotating = true;
        float angle = Vector2.Angle(Vector2.down, GameController.Instance.ShipTransform.position - myTransform.position);
        myTransform
            .DORotate(
                new Vector3(0, 0,
                    Static.AngleDir(-myTransform.up, GameController.Instance.ShipTransform.position - myTransform.position) < 0
                        ? angle
                        : -angle), .2f).OnComplete(() => { rotating = false; });
        yield return new WaitUntil(() => !rotating);
        
        charging.SetActive(true);
        InGameSound.Instance.EliteCharge();
        yield return new WaitForSeconds(1);
        InGameSound.Instance.EliteStopCharge();
        InGameSound.Instance.EliteShoot();
        charging.SetActive(false);
        
        var shootDirection = -shootPoint.up;
        // Uses the pooled bullet named TankerBullet instead of bulletName, after a 1 s charge.
        var bullet = Pooling.Instance.SpawnObject("TankerBullet", "Bullets/").GetComponent<Bullet>();
        bullet.Setup(shootDirection, bulletSpeed, 10);
        bullet.myTransform.position = shootPoint.position;
        Static.LookAtDirection2D(bullet.myTransform, shootPoint.position + shootDirection);
        bullet.myTransform.localEulerAngles =
            new Vector3(0, 0, bullet.myTransform.localEulerAngles.z - 90);
        GameController.Instance.AddEnemyBullet(bullet);
            
        myTransform.DORotate(Vector3.zero, .2f).OnComplete(() =>
        {
            Bob(true,true);
            shooting = false;
        });
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        base.OnTriggerEnter2D(collision);
    }

    public override void Die(bool killed = true)
    {
        base.Die(killed);
        StopAllCoroutines();
        // Cleared here because a shot stopped before its return tween never reaches the callback
        // that resets it; otherwise isFree would stay false.
        shooting = false;
        charging.SetActive(false);
        myTransform.localEulerAngles = Vector3.zero;
        InGameSound.Instance.EliteStopCharge();
    }

    public override void Action(params object[] args)
    {
        base.Action(args);
        // Marks the shooter busy: isFree turns false, and both loops hold at their wait until a
        // shot's return tween or Die clears the flag.
        shooting = true;
    }

    public override bool isFree => base.isFree && !shooting;

    public override void TakeDamage(float damage)
    {
        base.TakeDamage(damage);
        InGameSound.Instance.EliteGetHit();
    }
}
