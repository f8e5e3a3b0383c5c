/*
 * An elite enemy that alternates two attack loops started by StartSelfBehavior. StartShooting
 * fires three-shot bursts from gun1 and gun2 aimed at the ship, and BigShot charges and fires a
 * single TankerBullet. The flags isBothShooting and isBigShooting interlock the two loops so a
 * burst and a big shot do not overlap. Each shot in a burst waits for the Attack animation's event
 * to call Shoot. Die stops both loops, clears the flags and stops the charge sound.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Shell : Elite
{
    [SerializeField] private UbhBaseShot gun1, gun2;
    [SerializeField] private GameObject target_shooter;
    [SerializeField] private GameObject charging;
    [SerializeField] private Transform shootPoint;

    private bool isShooting;
    private bool isBothShooting;
    private bool isBigShooting;

    private EventAniCatcher eventAniCatcher;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        inScreen = true;
        animator.enabled = true;
        eventAniCatcher = GetComponentInChildren<EventAniCatcher>();
        // The Attack animation's event calls Shoot, which clears isShooting and releases the burst
        // loop's wait.
        eventAniCatcher.CallBackDoAction1 = Shoot;
        eventAniCatcher.CallBackEndAni = EndShoot;
        charging.SetActive(false);
    }

    private void OnEnable()
    {
        animator.enabled = true;
    }

    public override void ReassignMobBevior(MobBehaviorDifficult mobDifficult, DifficultScaling difficultScaling, float bulletSpeedMod)
    {
        // Overwrites the caller's value, so the base always receives 1 whatever modifier is passed
        // in.
        bulletSpeedMod = 1.0f;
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
        // StopAllCoroutines leaves the flags as they were, so they are reset here; EliteStopCharge
        // silences a charge that was cut off partway.
        isBigShooting = false;
        isBothShooting = false;
        InGameSound.Instance.EliteStopCharge();
    }

    public override void StartSelfBehavior()
    {
        base.StartSelfBehavior();
        // Set before both coroutines start so that BigShot waits until the first burst has
        // finished.
        isBothShooting = true;
        StartCoroutine(StartShooting());
        StartCoroutine(BigShot());
    }

    IEnumerator StartShooting(float delayBetween = 0.3f)
    {
        float numBullet = 3f;
        float timeRote = 0.15f;
        bool isFinishRote = false;
        float bulletSpeed = 5f;
        gun1._BulletSpeed = bulletSpeed;
        gun2._BulletSpeed = bulletSpeed;
        do
        {
            numBullet = 3;
            // Holds the next burst while a big shot is charging or firing.
            yield return new WaitUntil(() => isBigShooting == false);
            isBothShooting = true;
            while (numBullet > 0)
            {
                // The ship position stored in target_shooter is also what BigShot later aims at.
                target_shooter.transform.position = GameController.Instance.ShipTransform.position;
                isShooting = true;
                // Rotates the first child toward the ship over 0.15 s and triggers Attack only
                // when the tween completes.
                transform.GetChild(0).DORotate(new Vector3(0, 0, GetAngleForward(transform.position, target_shooter.transform.position, 1f)), timeRote).OnComplete(() =>
                {
                    isFinishRote = true;
                    animator.SetTrigger("Attack");
                });
                yield return new WaitUntil(() => isShooting == false);
                yield return new WaitForSeconds(delayBetween);
                numBullet--;
                if (numBullet == 0)
                {
                    // After the third shot the child turns back to angle 0.
                    transform.GetChild(0).DORotate(new Vector3(0, 0, 0), timeRote);
                }

                yield return new WaitForSeconds(timeRote);
            }

            // The int overload of Range(0, 2) gives 0 or 1, so Idle2 plays after about half of the
            // bursts.
            int RadIdle = Random.Range(0, 2);
            if (RadIdle > 0)
            {
                animator.SetTrigger("Idle2");
            }

            isBothShooting = false;
            // The int overload of Range(-20, 20) gives -20 to 19, so the cooldown is 0.8 to 1.19
            // s.
            float cooldown = 1f + UnityEngine.Random.Range(-20, 20) / 100f * 1f;
            yield return new WaitForSeconds(cooldown);
        } while (true);
    }

    IEnumerator BigShot()
    {
        bool isFinishRote = false;
        do
        {
            yield return new WaitUntil(() => isBothShooting == false);
            isBigShooting = true;
            isFinishRote = false;
            // Aims at target_shooter, which still holds the ship position from the last burst
            // shot.
            transform.GetChild(0).DORotate(new Vector3(0, 0, GetAngleForward(transform.position, target_shooter.transform.position, 1f)), 0.15f).OnComplete(() =>
            {
                isFinishRote = true;
            });
            yield return new WaitUntil(() => isFinishRote);
            charging.SetActive(true);
            charging.GetComponent<ParticleSystem>().Play();
            InGameSound.Instance.EliteCharge();
            yield return new WaitForSeconds(1f);
            InGameSound.Instance.EliteStopCharge();
            InGameSound.Instance.EliteShoot();
            charging.SetActive(false);
            Vector3 shootDirection = -shootPoint.up;
            Bullet bullet = Pooling.Instance.SpawnObject("TankerBullet", "Bullets/").GetComponent<Bullet>();
            bullet.Setup(shootDirection, bulletSpeed * 1.5f, 10);
            bullet.myTransform.position = shootPoint.position;
            Static.LookAtDirection2D(bullet.myTransform, shootPoint.position + shootDirection);
            bullet.myTransform.localEulerAngles = new Vector3(0, 0, bullet.myTransform.localEulerAngles.z - 90f);
            GameController.Instance.AddEnemyBullet(bullet);
            yield return new WaitForSeconds(1f);
            // Released one second after firing so the next burst can start while this loop sits
            // out its own cooldown.
            isBigShooting = false;
            // 5 s ± 20%, which gives 4.0 to 4.95 s.
            float cooldown = 5f + UnityEngine.Random.Range(-20, 20) / 100f * 5f;
            yield return new WaitForSeconds(cooldown);
        } while (true);
    }

    private float GetAngleForward(Vector3 from, Vector3 to, float distance)
    {
        Vector3 direction = Vector3.Normalize(to - from);
        // Vector2.Angle gives the unsigned angle to straight down, from 0 to 180, and the sign is
        // positive when the target is to the right. A target straight below gives 0, straight
        // right gives 90 and straight left gives -90.
        float angel = Vector2.Angle(direction, Vector3.zero - Vector3.up) * (from.x < to.x ? 1 : -1);
        return angel;
    }

    // called from animation
    public void Shoot()
    {
        InGameSound.Instance.EliteShoot();
        gun1.Shot();
        gun2.Shot();
        // Clearing this ends the burst loop's WaitUntil for the current shot.
        isShooting = false;
    }

    // called from animation
    void EndShoot()
    {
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
}
