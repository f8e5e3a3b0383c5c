/*
 * An elite that runs two jobs. A looping shield routine is started by StartSelfBehavior, and an
 * aimed heavy shot is started by Action. The shield loop spawns a pooled shield, slides it below
 * the lowest free enemy underneath the bearer, arms it with health scaled by the wave's HP
 * multiplier, and waits for shielding to be cleared. The shooting flag marks a shot in progress:
 * it keeps isFree false and blocks a second shot until the turn back to zero rotation completes.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ShieldBearer : Elite
{
    [SerializeField] private Transform shootPoint;
    [SerializeField] private GameObject charging;
    [SerializeField] private BoxCollider2D secondCollider;
    [SerializeField] private AnimationClip shieldDeployClip;
    public bool shielding;

    private bool shooting;
    private BearerShield bearerShield;

    private float shieldCoolDown = 7;
    private float shieldHealth = 3000;
    
    protected override void Awake()
    {
        base.Awake();
        // Replaces the serialized reference with the second BoxCollider2D on this object, so at
        // least two are required or the indexing throws.
        secondCollider = myTransform.GetComponents<BoxCollider2D>()[1];
    }

    protected override void Start()
    {
        base.Start();
    }

    private void OnEnable()
    {
        // Runs after Awake and again on each re-enable, so a pooled instance starts with the
        // second collider off.
        secondCollider.enabled = false;
    }

    public override void ReassignMobBevior(MobBehaviorDifficult mobDifficult, DifficultScaling difficultScaling, float bulletSpeedMod)
    {
        bulletSpeedMod = 1; // ShieldBearer does not change bulletspeed
        base.ReassignMobBevior(mobDifficult, difficultScaling, bulletSpeedMod);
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
        // The charge lasts 1 s here, twice the creep shot. The bullet then leaves 1.5 times
        // faster, opposite shootPoint's up axis.
        yield return new WaitForSeconds(1);
        InGameSound.Instance.EliteStopCharge();
        InGameSound.Instance.EliteShoot();
        charging.SetActive(false);
        
        var shootDirection = -shootPoint.up;
        var bullet = Pooling.Instance.SpawnObject(bulletName,"Bullets/").GetComponent<Bullet>();
        bullet.Setup(shootDirection, bulletSpeed * 1.5f, 10);
        bullet.myTransform.position = shootPoint.position;
        Static.LookAtDirection2D(bullet.myTransform, shootPoint.position + shootDirection);
        bullet.myTransform.localEulerAngles =
            new Vector3(0, 0, bullet.myTransform.localEulerAngles.z - 90);
        GameController.Instance.AddEnemyBullet(bullet);
            
        // shooting is cleared only in this callback, so the bearer counts as busy until it has
        // turned fully back to zero.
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
        charging.SetActive(false);
        myTransform.localEulerAngles = Vector3.zero;
        // Breaks the current shield if it is still active; the null check covers death before the
        // first shield was spawned.
        if (bearerShield != null && bearerShield.gameObject.activeSelf)
        {
            bearerShield.ShieldBreak();
        }
        InGameSound.Instance.EliteStopCharge();
    }

    public override void StartSelfBehavior()
    {
        base.StartSelfBehavior();
        StartCoroutine(ShieldBearerActionShield());
    }
    
    public IEnumerator ShieldBearerBigShot()
    {
        do
        {
            // Integer Random.Range excludes the maximum, so the offset is -30 to 29 hundredths of
            // 5 s and the cooldown runs from 3.5 to 6.45 s.
            float cooldown = 5 + Random.Range(-30, 30) / 100f * 5f;
            if (shooting)
            {
                yield return new WaitUntil(() => !shooting);
            }

            yield return StartCoroutine(BigShot());
            yield return new WaitForSeconds(cooldown);

        } while (gameObject.activeSelf);
    }

    public IEnumerator ShieldBearerActionShield()
    {
        do
        {
            shielding = true;
            var y = myTransform.position.y;
            // Keeps only free enemies below the bearer. The loop then takes the lowest y among
            // them, or leaves the bearer's own y when none qualify.
            var enemies = GameController.Instance.enemies.Where(enemy => enemy.isFree && enemy.myTransform.position.y < y).ToArray();
            for (int a = 0; a < enemies.Length; a++)
            {
                if (enemies[a].myTransform.position.y < y)
                {
                    y = enemies[a].myTransform.position.y;
                }
            }

            // Example: a bearer at y 4 with free enemies at 2 and -1 gives -2.5. The 1.5 offset
            // also keeps the travel distance at least 1.5, so the time below is never zero.
            y -= 1.5f;
            var destination = new Vector3(myTransform.position.x, y, 0);

            bearerShield = Pooling.Instance.SpawnObject("ShieldBearerShield", "Enemies/").GetComponent<BearerShield>();
            bearerShield.myTransform.position = myTransform.position;
            // The shield slides at 10 units per second, so 6.5 units take 0.65 s. The lerp starts
            // from the bearer's current position each frame, so the shield trails the bearer if it
            // moves.
            var time = Vector3.Distance(destination, myTransform.position) / 10f;
            var currentTime = 0f;
            do
            {
                bearerShield.transform.position = Vector3.Lerp(myTransform.position, destination, currentTime / time);
                currentTime += Time.deltaTime;
                yield return null;
            } while (currentTime < time);

            // Snaps to the exact destination, since the last lerp step stops short of t = 1.
            bearerShield.myTransform.position = destination;

            bearerShield.ShieldOn(shieldHealth * GameController.Instance.CurrentGameWave.waveDifficult.mobHP, this);
            yield return new WaitForSeconds(shieldDeployClip.length);

            yield return new WaitUntil(() => !shielding);
            yield return new WaitForSeconds(shieldCoolDown);
        } while (gameObject.activeSelf);
    }

    public override void Action(params object[] args)
    {
        base.Action(args);
        // Starting a shot here marks shooting, which keeps isFree false, and the shot loops wait on it before firing.
        if (!shooting) StartCoroutine(BigShot());
    }

    public override bool isFree => base.isFree && !shooting;

    public override void TakeDamage(float damage)
    {
        base.TakeDamage(damage);
        InGameSound.Instance.EliteGetHit();
    }
}
