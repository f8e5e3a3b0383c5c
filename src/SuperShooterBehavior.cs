/*
 * Drives a miniboss that loops along a flight path while firing two guns aimed at the player, and
 * that also drops area bombs marked by a shrinking warning line once its health falls far enough.
 * StartBehavior starts the endless movement, and StartNewPhase for phase 0 starts the attack loop
 * plus a health watcher. The attack loop only launches an attack whose flag is set. Each attack
 * coroutine clears its own flag as it starts and sets it again after its cooldown, so the same
 * attack never stacks. PhaseEnd stops the loop and clears all three flags, and BossDie stops every
 * coroutine before the death sequence.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using DG.Tweening;

public class SuperShooterBehavior : MinibossBehavior
{
    [SerializeField]
    protected Transform volleyMissileSpawnPosition;
    [SerializeField]
    protected Transform[] aoeStartPoint;
    [SerializeField]
    private LineRenderer aoeWarning;

    [SerializeField]
    private ParticleSystem particalShootGun;
    [SerializeField]
    private AnimationClip dieAnim;

    private bool isShootingLazer;
    private UbhBaseShot mGun;
    private UbhBaseShot bundleGun;

    private const int numShooterNormalInTurn = 3;
    private const float delayNormalShooting = 2f;
    private const float delayLazerShooting = 3f;
    private const float delayChargeLazer = 1.4f;
    private const float delayTimeRest = 5f;
    private const float timeLazerShooting = 1f;

    private int cNormalShooter;
    /// <summary>
    /// Readiness flags read by Phase1 on each tick; bundle and lock start true in Start, while AoE
    /// starts false and is first set by CheckChangeStatus.
    /// </summary>
    private bool canAttackBundle;
    private bool canAttackLockBullet;
    private bool canAttackAoe;

    private Coroutine coroutinePhase1;
    private Coroutine coroutineChangeStatus;

    /// <summary>
    /// Cooldowns passed to the attack coroutines, plus the pause Phase1 waits between ticks.
    /// </summary>
    private float coolDownAttackBundleBullet = 2f;
    private float coolDownAttackLockBullet = 2f;
    private float coolDownAttackAoE = 10f;
    private float delayAttackBetween = 2.5f;


    /// <summary>
    /// Defaults used until SetMiniBossScaling replaces them with difficulty-scaled values.
    /// </summary>
    private int aoeExplosionCount = 5;
    private float aoeExplosionCooldown = 10f;


    protected override void Start()
    {
        base.Start();
        // The guns dictionary comes from the base class; the casts below require these entries to
        // be the lock-on shot types, and both are aimed at the player's ship.
        mGun = guns["LinerLockShooter"];
        bundleGun = guns["BundleShooter"];
        ((UbhLinearLockOnShot)mGun)._TargetTransform = GameController.Instance.ShipTransform;
        ((UbhNwayLockOnShot)bundleGun)._TargetTransform = GameController.Instance.ShipTransform;
        canAttackBundle = true;
        canAttackLockBullet = true;
    }

    public override void SetMiniBossScaling(DifficultScaling difficultScaling, float myDifficult)
    {
        base.SetMiniBossScaling(difficultScaling, myDifficult);

        // Takes the first boss scaling entry whose boss_name is SuperShooter; every stat below
        // reads its min and max keys from that entry.
        SimpleJSON.JSONNode bossScaling = null;
        for (int i = 0; i < GameData.Instance.bossScalings.Count; i++)
        {
            SimpleJSON.JSONNode scaling = GameData.Instance.bossScalings[i];
            if (scaling["boss_name"].Value.Equals("SuperShooter"))
            {
                bossScaling = scaling;
                break;
            }
        }

        // Each stat passes the difficulty, the boss difficulty range from difficultScaling and
        // that stat's min and max to Static.DifficultStatCalculate.
        guns["LinerLockShooter"]._AccelerationSpeed = Static.DifficultStatCalculate(
        myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
        bossScaling["lls_bulletaccel_min"].AsFloat, bossScaling["lls_bulletaccel_max"].AsFloat);

        guns["BundleShooter"]._AccelerationSpeed = Static.DifficultStatCalculate(
        myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
        bossScaling["bs_bulletaccel_min"].AsFloat, bossScaling["bs_bulletaccel_max"].AsFloat);

        ((UbhNwayLockOnShot)guns["BundleShooter"])._NextLineDelay = Static.DifficultStatCalculate(
        myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
        bossScaling["bs_nextlinedelay_min"].AsFloat, bossScaling["bs_nextlinedelay_max"].AsFloat);

        ((UbhNwayLockOnShot)guns["BundleShooter"])._BetweenAngle = Static.DifficultStatCalculate(
        myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
        bossScaling["bs_betweenangle_min"].AsFloat, bossScaling["bs_betweenangle_max"].AsFloat);

        // The float result is cast to int, so any fraction is dropped.
        aoeExplosionCount = (int)Static.DifficultStatCalculate(
        myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
        bossScaling["ae_amount_min"].AsFloat, bossScaling["ae_amount_max"].AsFloat);

        aoeExplosionCooldown = Static.DifficultStatCalculate(
        myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
        bossScaling["ae_cooldown_min"].AsFloat, bossScaling["ae_cooldown_max"].AsFloat);
    }

    public override void StartBehavior()
    {
        base.StartBehavior();

        // Movement runs apart from the phases until BossDie stops all coroutines.
        StartCoroutine(MoveFlight());
    }

    public override void StartNewPhase()
    {
        // Only phase 0 has behavior here; other indices start nothing.
        switch (currentPhaseIndex)
        {
            case 0:
                coroutinePhase1 = StartCoroutine(Phase1());
                coroutineChangeStatus = StartCoroutine(CheckChangeStatus());
                break;
        }
    }

    private IEnumerator CheckChangeStatus()
    {
        do
        {
            // Ratio of the phase's first hitbox current health to the enemy's max health; for
            // example, 55 of 100 gives 0.55, which unlocks AoE.
            float curRemainPercentHealth = hitboxes[currentPhase.hitBoxNames[0]].health.CurrentHealth / baseEnemy.health.MaxHealth;
            if (curRemainPercentHealth <= 0.6f)
            {
                canAttackAoe = true;
            }
            // Polls every 2 seconds and stops for good once AoE is unlocked; from then on
            // AttackAoe clears and sets the flag itself.
            yield return new WaitForSeconds(2f);
        } while (!canAttackAoe);
    }

    protected override void PhaseEnd()
    {
        base.PhaseEnd();
        // Running attack coroutines are not stopped and may set their flags again after their
        // cooldowns, but with Phase1 stopped nothing reads them.
        StopCoroutine(coroutinePhase1);
        canAttackAoe = false;
        canAttackLockBullet = false;
        canAttackBundle = false;
    }


    private IEnumerator Stun()
    {
        // Pauses every tween on the enemy's transform, including the flight path, for 2 seconds,
        // then resumes it.
        baseEnemy.transform.DOPause();

        yield return new WaitForSeconds(2);

        baseEnemy.transform.DOPlayForward();
    }

    public override void BossDie()
    {
        base.BossDie();
        // Stops the movement, attack and health coroutines and kills the path tween before the
        // death sequence starts.
        StopAllCoroutines();
        baseEnemy.myTransform.DOKill();
        StartCoroutine(DeadAnimation());

        QuestDataCollection.Instance.KillMiniBoss();
    }

    private IEnumerator DeadAnimation()
    {
        // Plays the first explosion at once, waits 2.5 seconds, then shakes the camera, plays the
        // second explosion, drops gold and removes the enemy; each pooled effect is returned after
        // its main duration.
        baseEnemy.PlayAnimationState(AnimatorState.Dead);
        InGameSound.Instance.MiniBossDie();
        var explode1 = Pooling.Instance.SpawnObject(bossExplodeDie1, myTransform.position, true, "Effects/").GetComponent<ParticleSystem>();
        explode1.Play();
        Pooling.Instance.ReturnObject(bossExplodeDie1, explode1.gameObject, explode1.main.duration);
        yield return new WaitForSeconds(2.5f);
        CameraShake.Instance.Shake(1f, 0.2f);
        var explode2 = Pooling.Instance.SpawnObject(bossExplodeDie2, myTransform.position, true, "Effects/").GetComponent<ParticleSystem>();
        explode2.Play();
        GameController.Instance.DropGold(baseEnemy, baseEnemy.myTransform.position);
        Pooling.Instance.ReturnObject(bossExplodeDie2, explode2.gameObject, explode2.main.duration);
        GameController.Instance.RemoveEnemy(baseEnemy, true);
    }

    /// <summary>
    /// Fires numBullet shots 0.15 seconds apart, then waits coolDown; with the defaults that is 3
    /// shots over about 0.45 seconds plus 2 seconds before the flag is set again. The do-while
    /// fires at least once even for 0.
    /// </summary>
    private IEnumerator AttackLockBullet(float numBullet = 3, float coolDown = 2f)
    {
        // Cleared before the first yield, so the flag is already false when Phase1 continues after
        // StartCoroutine.
        canAttackLockBullet = false;
        do
        {
            numBullet--;
            mGun.Shot();
            particalShootGun.Play();
            InGameSound.Instance.MiniBossShootSmall();
            yield return new WaitForSeconds(0.15f);
        } while (numBullet > 0);

        yield return new WaitForSeconds(coolDown);

        canAttackLockBullet = true;
    }

    /// <summary>
    /// One bundle shot, after which the flag stays cleared for coolDown seconds.
    /// </summary>
    private IEnumerator AttackBundleBullet(float coolDown = 2f)
    {
        canAttackBundle = false;
        bundleGun.Shot();
        particalShootGun.Play();
        InGameSound.Instance.MiniBossShootMedium();
        yield return new WaitForSeconds(coolDown);


        canAttackBundle = true;
    }

    private IEnumerator Phase1()
    {
        StartPhase();
        yield return new WaitForSeconds(1f);
        while (true)
        {
            // When only one gun is ready, that gun is used; when both are ready, one is picked at
            // random; when neither is, this tick fires no gun.
            if (canAttackBundle && !canAttackLockBullet)
            {
                StartCoroutine(AttackBundleBullet(coolDownAttackBundleBullet));
            }
            else if (!canAttackBundle && canAttackLockBullet)
            {
                StartCoroutine(AttackLockBullet(3, coolDownAttackLockBullet));
            }
            else if (canAttackBundle && canAttackLockBullet)
            {
                // random lua chon 1 bullet
                if (UnityEngine.Random.Range(0, 2) > 0)
                {
                    StartCoroutine(AttackBundleBullet(coolDownAttackBundleBullet));
                }
                else
                {
                    StartCoroutine(AttackLockBullet(3, coolDownAttackLockBullet));
                }
            }

            // AoE is checked apart from the gun choice, so it can start in the same tick as a gun
            // attack.
            if (canAttackAoe)
            {
                StartCoroutine(AttackAoe(aoeExplosionCount, aoeExplosionCooldown));
            }

            // With the default 2.5 second tick, a bundle shot (2 s cooldown) or a lock burst
            // (about 2.45 s) is ready again by the next tick, so ticks usually choose between both
            // guns.
            yield return new WaitForSeconds(delayAttackBetween);
        }
    }

    private IEnumerator MoveFlight()
    {
        // The path is built once and reused for every lap.
        Vector3[] pathMove = PathFromOriginalPath("MinibossFlightPath", baseEnemy.myTransform);
        bool isLoopPath = false;
        while (true)
        {
            isLoopPath = false;
            // Each lap is a 6-second linear Catmull-Rom tween; OnComplete raises the flag, so the
            // loop waits for the lap to end before starting the next one.
            baseEnemy.myTransform.DOPath(pathMove, 6f, PathType.CatmullRom, PathMode.Full3D, 5, Color.green).
            SetEase(Ease.Linear).OnComplete(() =>
            {
                isLoopPath = true;
            });
            yield return new WaitUntil(() => isLoopPath);
        }
    }

    private IEnumerator AttackAoe(int bulletCount = 4, float coolDown = 15)
    {
        // Each round fires at most 5 bombs. With the default 5, a round takes 4 distinct ring
        // points and fills the rest from the ship's position, giving 4 ring bombs plus 1 on the
        // ship.
        int bulletPerTurn = bulletCount < 5 ? bulletCount : 5;
        canAttackAoe = false;
        do
        {
            List<Vector3> arrAoe = new List<Vector3>();
            List<Vector3> ringPoints = GetTargetAoeAroundPlayer();
            List<Vector3> shipPoints = GetTargetAoeOnShip();
            // If bulletPerTurn is below 4, shipPointCount goes negative and the ship loop is
            // skipped; the extra ring points are cut off by the bulletCount bound below.
            int ringPointCount = ringPoints.Count < 4 ? ringPoints.Count : 4;
            int shipPointCount = bulletPerTurn - ringPointCount;
            for (int i = 0; i < ringPointCount; i++)
            {
                // Removing each picked point keeps the ring picks distinct.
                int rd = UnityEngine.Random.Range(0, ringPoints.Count);
                arrAoe.Add(ringPoints[rd]);
                ringPoints.RemoveAt(rd);
            }

            for (int i = 0; i < shipPointCount; i++)
            {
                // Ship points are not removed, so the single ship point can be picked repeatedly.
                int rd = UnityEngine.Random.Range(0, shipPoints.Count);
                arrAoe.Add(shipPoints[rd]);
            }

            // Each bomb gets a warning line and a 1.5 second delay, with 0.3 seconds between
            // bombs. The bulletCount bound trims the last round: for 7 bombs, the first round
            // fires 5 and the second fires 2 of its 5 points.
            for (int i = 0; i < arrAoe.Count && i < bulletCount; ++i)
            {
                StartCoroutine(ShowWarningAoe(aoeWarning.transform.position, arrAoe[i]));
                CreateBoomBullet(arrAoe[i], 1.5f);
                yield return new WaitForSeconds(0.3f);
            }

            // bulletPerTurn is fixed from the starting count, so the last round drives bulletCount
            // to zero or below and ends the loop; a count of 0 runs one empty round.
            bulletCount -= bulletPerTurn;

        } while (bulletCount > 0);

        yield return new WaitForSeconds(coolDown);
        canAttackAoe = true;
    }

    private List<Vector3> GetTargetAoeAroundPlayer()
    {
        List<Vector3> arrPoints = new List<Vector3>();

        // Ring spacing is atan(3.75 / 1.25) = atan(3) ≈ 71.57 degrees, so floor(360 / 71.57) = 5
        // points, each 3 units from the ship, starting at angle 0.
        float bulletSize = 1.25f;
        float distance = 3f;

        float bulletSizeExistDistance = (2 * bulletSize) + bulletSize;

        float angleBetweenBullet = Mathf.Atan(bulletSizeExistDistance / bulletSize) * 180f / Mathf.PI;
        float pointCount = Mathf.Floor(360 / angleBetweenBullet);
        for (int i = 0; i < pointCount; i++)
        {
            float pointAngle = angleBetweenBullet * i;
            float rad = Mathf.Deg2Rad * (pointAngle);
            float x = GameController.Instance.ShipTransform.position.x + (distance * Mathf.Cos(rad));
            float y = GameController.Instance.ShipTransform.position.y + (distance * Mathf.Sin(rad));
            arrPoints.Add(new Vector3(x, y, GameController.Instance.ShipTransform.position.z));
        }

        return arrPoints;
    }

    private List<Vector3> GetTargetAoeOnShip()
    {
        List<Vector3> arrPoints = new List<Vector3>();

        arrPoints.Add(GameController.Instance.ShipTransform.position);
        return arrPoints;
    }


    private void CreateBoomBullet(Vector3 destination, float delay)
    {
        // Each bomb is a pooled ToxicZone placed at the target, with delay passed on to
        // StartFloating.
        var bullet = Pooling.Instance.SpawnObject("SuperShooterBulletRing", "Bullets/").GetComponent<ToxicZone>();
        bullet.myTransform.position = destination;
        bullet.StartFloating(Vector2.down, 0, true, delay, 0.5f);
        InGameSound.Instance.MiniBossTargetBomb();
    }

    private IEnumerator ShowWarningAoe(Vector3 startPoint, Vector3 endPoint)
    {
        // All warnings share one line renderer, drawn from its own position to the target. Its
        // width starts at 0.15 and shrinks by 0.3 per second, so it hides after about 0.5 seconds.
        aoeWarning.gameObject.SetActive(true);
        aoeWarning.SetPosition(0, aoeWarning.transform.position);
        aoeWarning.SetPosition(1, endPoint);
        aoeWarning.widthMultiplier = 0.15f;
        float widthShrinkPerSecond = 0.3f;
        do
        {
            aoeWarning.widthMultiplier -= Time.deltaTime * widthShrinkPerSecond;

            yield return null;
        } while (aoeWarning.widthMultiplier > 0);

        aoeWarning.gameObject.SetActive(false);
    }

    public override void TakeDamage(float damage)
    {
        base.TakeDamage(damage);
        InGameSound.Instance.MiniBossGetHit();
    }

}
