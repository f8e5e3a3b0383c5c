/*
 * Drives a mini-boss that alternates between dives across the screen and lock-on bullet bursts at
 * the player ship. StartBehavior records the home position and loops a flight path. Phase1 then
 * polls every delaySeekAttack seconds and starts an attack depending on four shared flags, which
 * each attack clears and later restores itself. CheckChangeStatus watches health and, at or below
 * 60%, sets hasAoe so that later dives also drop delayed blast zones around the boss.
 * SetMiniBossScaling writes to mGun, so it relies on Start having assigned it.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SuperDiverBehavior : MinibossBehavior
{
    UbhLinearLockOnShot mGun;
    private float coolDownAttackLockBullet = 0.1f;
    private float coolDownAttackDive = 10f;
    private float delaySeekAttack = 2f;
    [SerializeField]
    private ParticleSystem particleGun;
    [SerializeField]
    private ParticleSystem particleCharge;
    [SerializeField]
    private LineRenderer aoeWarning;
    private List<Vector3> listPointToDive;
    private List<Vector3> listChargePointToDive;
    private float mGunCoolDown = 1.5f, diveTime = 2f, aoeExplodeDelay = 1.25f;

    private Vector3 basePos;
    private bool canAttackLockBullet;
    private bool lockBulletShooting;
    private bool canAttackDive;
    private bool diveAttacking;

    private bool hasAoe;

    private Coroutine coroutineMoveFlight, attackBullet, attackDive;
    private int numberShooting;
    [SerializeField]
    private AnimationClip dieAnim;

    protected override void Start()
    {
        base.Start();
        listPointToDive = new List<Vector3>();
        listChargePointToDive = new List<Vector3>();
        // The cast throws unless the "MainGun" entry really is a UbhLinearLockOnShot.
        mGun = (UbhLinearLockOnShot)guns["MainGun"];
        mGun._TargetTransform = GameController.Instance.ShipTransform;
        // These are the five fixed re-entry points. Each AttackDive copies them into
        // listChargePointToDive, and GetPosToDive draws from that copy.
        listPointToDive.Add(new Vector3(0, 10.55f, 0f));
        listPointToDive.Add(new Vector3(-3.73f, 10.42f, 0f));
        listPointToDive.Add(new Vector3(-6.24f, 9.55f, 0f));
        listPointToDive.Add(new Vector3(3.64f, 10.47f, 0f));
        listPointToDive.Add(new Vector3(5.95f, 9.23f, 0f));

        particleCharge.gameObject.SetActive(false);

        baseEnemy.SetPreference();
        animator.enabled = true;
        canAttackDive = true;
        canAttackLockBullet = true;
        hasAoe = false;
    }

    public override void SetMiniBossScaling(DifficultScaling difficultScaling, float myDifficult)
    {
        base.SetMiniBossScaling(difficultScaling, myDifficult);

        // This finds the first scaling row whose boss_name is "SuperDiver". The lookups below
        // assume such a row exists.
        SimpleJSON.JSONNode jData = null;
        for (var i = 0; i < GameData.Instance.bossScalings.Count; i++)
        {
            var item = GameData.Instance.bossScalings[i];
            if (item["boss_name"].Value.Equals("SuperDiver"))
            {
                jData = item;
                break;
            }
        }

        // Each stat comes from Static.DifficultStatCalculate, using myDifficult, the boss
        // difficulty bounds, and the matching min/max pair from the row.
        mGun._BulletSpeed = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, jData["as_bulletspeed_min"].AsFloat, jData["as_bulletspeed_max"].AsFloat);
        mGunCoolDown = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, jData["as_cooldown_min"].AsFloat, jData["as_cooldown_max"].AsFloat);
        diveTime = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, jData["dive_divetime_min"].AsFloat, jData["dive_divetime_max"].AsFloat);
        aoeExplodeDelay = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, jData["aoe_delay_min"].AsFloat, jData["aoe_delay_max"].AsFloat);
    }

    public override void StartBehavior()
    {
        base.StartBehavior();
        // MoveToBasePos flies back to this point after every dive sequence.
        basePos = baseEnemy.myTransform.position;
        coroutineMoveFlight = StartCoroutine("MoveFlight");
        baseEnemy.PlayAnimationState(AnimatorState.Idle, true);
    }


    public override void StartNewPhase()
    {
        // Only phase 0 starts any behaviour. Health-based changes are handled by CheckChangeStatus
        // rather than by a new phase.
        switch (currentPhaseIndex)
        {
            case 0:
                StartCoroutine(Phase1());
                StartCoroutine(CheckChangeStatus());
                break;
            case 1:
                break;
        }
    }

    /// <summary>
    /// A sequence of numDive dives. It stops the flight, turns toward the ship and shows the charge
    /// effect. Each dive then aims, warns, moves, and teleports to a re-entry point. Finally the
    /// boss returns home, and canAttackDive is restored only after coolDown.
    /// </summary>
    IEnumerator AttackDive(float numDive, float coolDown, float timeDive = 2.0f)
    {
        float sumDive = numDive;
        canAttackDive = false;
        diveAttacking = true;
        bool nextStepDeive = false;
        Vector3 posToDive = baseEnemy.myTransform.position;
        int curDive = 0;
        // GetPosToDive removes one entry from this list per dive.
        listChargePointToDive.AddRange(listPointToDive);
        StopMoveFlight();
        baseEnemy.myTransform.DORotate(new Vector3(0, 0, GetAngleForward(baseEnemy.myTransform.position, GameController.Instance.ShipTransform.position, 1)), 0.3f);
        yield return new WaitForSeconds(0.3f);
        particleCharge.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.75f);
        baseEnemy.PlayAnimationState(AnimatorState.Action, 1, true, false, true);
        do
        {
            curDive++;
            nextStepDeive = false;
            Vector3 posShip = GameController.Instance.ShipTransform.position;
            float distance = 15;
            // This is the unit direction from posToDive to the ship, scaled to length 15, and it
            // is used directly as the world position to move to.
            Vector3 targetDive = (posShip - posToDive).normalized * distance;
            baseEnemy.myTransform.DORotate(new Vector3(0, 0, GetAngleForward(baseEnemy.myTransform.position, targetDive, 1)), 0.2f);
            InGameSound.Instance.MiniBossDive();
            StartCoroutine(ShowWarningAoe(posToDive, targetDive));
            yield return new WaitForSeconds(0.75f);

            particleCharge.gameObject.SetActive(true);
            // On arrival, the boss teleports to the next re-entry point and resets its rotation.
            // Setting nextStepDeive releases the WaitUntil below. curDive was already incremented,
            // so the first dive passes 1 and takes the first list entry, (0, 10.55).
            baseEnemy.transform.DOMove(targetDive, timeDive).OnComplete(() =>
            {
                posToDive = GetPosToDive(curDive);
                baseEnemy.transform.position = posToDive;
                baseEnemy.transform.rotation = Quaternion.Euler(0, 0, 0);
                particleCharge.gameObject.SetActive(false);
                nextStepDeive = true;
            });

            // Once hasAoe is set, the blasts run alongside the dive tween instead of after it.
            if (hasAoe) StartCoroutine(AttackAoe(5f));
            sumDive--;
            yield return new WaitUntil(() => nextStepDeive);
        }
        while (sumDive > 0);
        baseEnemy.ExitActionLoop();
        diveAttacking = false;
        particleCharge.gameObject.SetActive(false);
        // MoveToBasePos also restarts MoveFlight, so the boss keeps flying during the cooldown
        // wait.
        yield return StartCoroutine(MoveToBasePos());
        yield return new WaitForSeconds(coolDown);
        canAttackDive = true;
    }

    /// <summary>
    /// Returns the angle between the direction and straight down, positive when the target lies to
    /// the right. A target directly right gives 90, and one directly left gives -90.
    /// </summary>
    float GetAngleForward(Vector3 from, Vector3 to, float distance)
    {
        Vector3 dir = (to - from).normalized;
        float angle = Vector2.Angle(dir, Vector2.down) * (from.x < to.x ? 1 : -1);
        return angle;
    }

    /// <summary>
    /// The first dive of a sequence always takes the first remaining point. Later dives pick a
    /// random remaining point, and each pick is removed so it is not reused.
    /// </summary>
    Vector3 GetPosToDive(int numDive)
    {
        Vector3 pos;

        if (numDive == 1)
        {
            pos = listChargePointToDive[0];
            listChargePointToDive.RemoveAt(0);
            return pos;
        }
        int idx = Random.Range(0, listChargePointToDive.Count);
        pos = listChargePointToDive[idx];
        listChargePointToDive.RemoveAt(idx);
        return pos;
    }

    IEnumerator MoveToBasePos()
    {
        Vector3 curPos = baseEnemy.myTransform.position;
        // The sign convention here is the opposite of GetAngleForward, so the boss is pointed
        // along its return path before the 1 s move.
        float angle = Vector2.Angle(basePos - curPos, Vector2.down) * (basePos.x < curPos.x ? -1 : 1);
        baseEnemy.myTransform.rotation = Quaternion.Euler(0, 0, angle);
        baseEnemy.myTransform.DOMove(basePos, 1);
        yield return new WaitForSeconds(1f);
        baseEnemy.myTransform.rotation = Quaternion.Euler(0, 0, 0);
        coroutineMoveFlight = StartCoroutine("MoveFlight");
    }

    /// <summary>
    /// This compares the current phase's first hitbox health against the boss's max health. Setting
    /// hasAoe also ends the loop after that pass.
    /// </summary>
    IEnumerator CheckChangeStatus()
    {
        do
        {
            var curRemainPercentHealth = hitboxes[currentPhase.hitBoxNames[0]].health.CurrentHealth / baseEnemy.health.MaxHealth;
            if (curRemainPercentHealth <= 0.6f)
            {

                coolDownAttackDive = 10f;
                hasAoe = true;
                if (!diveAttacking)
                {

                    // When no dive is running, this drops the stored dive coroutine and re-arms
                    // diving. Zeroing numberShooting makes a running bullet burst exit after its
                    // current wait, so the next Phase1 poll starts a dive.
                    if (attackDive != null) StopCoroutine(attackDive);

                    canAttackDive = true;
                    numberShooting = 0;
                }
            }

            yield return new WaitForSeconds(2f);
        }
        while (!hasAoe);
    }


    /// <summary>
    /// Fires six shots, mGunCoolDown apart. Because Phase1 only starts this while a dive is on
    /// cooldown, the bursts fill the gap between dives.
    /// </summary>
    IEnumerator AttackLockBullet()
    {
        canAttackLockBullet = false;
        numberShooting = 6;
        float delayShooting = mGunCoolDown;
        lockBulletShooting = true;
        do
        {
            numberShooting--;
            mGun.Shot();
            InGameSound.Instance.MiniBossShootMedium();
            // The flash interval shrinks as shots remain fewer. For the first shot with a 1.5 s
            // cooldown, four flashes play 1.5 / 5 = 0.3 s apart.
            StartCoroutine(ShowParticleShooting(4, delayShooting / numberShooting));
            yield return new WaitForSeconds(delayShooting);
        }
        while (numberShooting > 0);
        lockBulletShooting = false;
        yield return new WaitForSeconds(coolDownAttackLockBullet);
        canAttackLockBullet = true;
    }

    IEnumerator ShowParticleShooting(int num, float delay)
    {
        for (int i = 0; i < num; i++)
        {
            particleGun.Clear();
            particleGun.Play();
            yield return new WaitForSeconds(delay);
        }
    }

    /// <summary>
    /// Spawns sumAoe blasts, the first after 0.2 s and the rest 0.08 s apart. Each lands at a
    /// random point on a ring around the boss's current position, so the blasts follow the dive.
    /// </summary>
    IEnumerator AttackAoe(float sumAoe = 5f)
    {
        float numShooted = sumAoe;
        int idxRad = 0;
        float delayBoom = 0.1f;
        do
        {
            idxRad = Random.Range(0, GetTargetAoeInAroundDive().Count);
            if (numShooted == sumAoe) delayBoom = 0.2f;
            else delayBoom = 0.08f;

            var posAoe = GetTargetAoeInAroundDive()[idxRad];
            yield return new WaitForSeconds(delayBoom);
            // The zone waits aoeExplodeDelay before going off, which gives the player time to
            // react.
            DelayBoomBullet(posAoe, aoeExplodeDelay);
            numShooted--;
        }
        while (numShooted > 0);
    }

    /// <summary>
    /// Takes a pooled ring bullet, places it at the destination, and starts it with no movement and
    /// the given delay.
    /// </summary>
    void DelayBoomBullet(Vector3 destination, float delay)
    {
        var bullet = Pooling.Instance.SpawnObject("SuperShooterBulletRing", "Bullets/");
        ToxicZone tZone = bullet.GetComponent<ToxicZone>();
        tZone.myTransform.position = destination;
        tZone.StartFloating(Vector2.down, 0, true, delay, 0.5f);
        InGameSound.Instance.MiniBossTargetBomb();
    }

    /// <summary>
    /// The line runs from its own transform to endPoint and is refreshed every frame so it follows
    /// the boss. It thins from 0.15 at 0.3 per second, lasting about 0.5 s.
    /// </summary>
    IEnumerator ShowWarningAoe(Vector3 startPoint, Vector3 endPoint)
    {
        aoeWarning.gameObject.SetActive(true);
        aoeWarning.SetPosition(0, aoeWarning.transform.position);
        aoeWarning.SetPosition(1, endPoint);
        aoeWarning.widthMultiplier = 0.15f;
        float widthShrinkPerSecond = 0.3f;
        do
        {
            aoeWarning.SetPosition(0, aoeWarning.transform.position);
            aoeWarning.SetPosition(1, endPoint);
            aoeWarning.widthMultiplier -= Time.deltaTime * widthShrinkPerSecond;
            yield return null;
        }
        while (aoeWarning.widthMultiplier > 0);
        aoeWarning.gameObject.SetActive(false);
    }

    /// <summary>
    /// betweenDistance is 3.75, and atan(3.75 / 1.25) is about 71.57 degrees. Floor(360 / 71.57)
    /// gives five points, each ringDistance 3 from the ship.
    /// </summary>
    List<Vector3> GetTargetAoeAroundPlayer()
    {
        List<Vector3> result = new List<Vector3>();
        float radius = 1.25f;
        float ringDistance = 3f;
        float betweenDistance = 2 * radius + radius;
        float deltaAngle = Mathf.Atan(betweenDistance / radius) * 180 / Mathf.PI;
        float pointCount = Mathf.Floor(360 / deltaAngle);
        for (int i = 0; i < pointCount; i++)
        {
            float angle = deltaAngle * i;
            float x = GameController.Instance.ShipTransform.position.x + ringDistance * Mathf.Cos(angle);
            float y = GameController.Instance.ShipTransform.position.y + ringDistance * Mathf.Sin(angle);
            result.Add(new Vector3(x, y, GameController.Instance.ShipTransform.position.z));
        }
        return result;
    }

    /// <summary>
    /// Uses the same spacing as above, giving five points 2 units from the boss. The z value is
    /// taken from the ship.
    /// </summary>
    List<Vector3> GetTargetAoeInAroundDive()
    {
        List<Vector3> result = new List<Vector3>();
        float radius = 1.25f;
        float ringDistance = 2f;
        float betweenDistance = 2 * radius + radius;
        float deltaAngle = Mathf.Atan(betweenDistance / radius) * 180 / Mathf.PI;
        float pointCount = Mathf.Floor(360 / deltaAngle);
        for (int i = 0; i < pointCount; i++)
        {
            float angle = deltaAngle * i;
            float x = baseEnemy.myTransform.position.x + ringDistance * Mathf.Cos(angle);
            float y = baseEnemy.myTransform.position.y + ringDistance * Mathf.Sin(angle);
            result.Add(new Vector3(x, y, GameController.Instance.ShipTransform.position.z));
        }
        return result;
    }

    List<Vector3> GetTargetAoeOnShip()
    {
        List<Vector3> result = new List<Vector3>();
        result.Add(GameController.Instance.ShipTransform.position);
        return result;
    }


    protected override void PhaseEnd()
    {

        base.PhaseEnd();
        StopMoveFlight();
    }
    #region Status 
    /// <summary>
    /// StopAllCoroutines ends Phase1 and any running attack. DOKill stops pending tweens, including
    /// a dive whose OnComplete would otherwise teleport the dead boss.
    /// </summary>
    public override void BossDie()
    {
        base.BossDie();
        StopAllCoroutines();
        baseEnemy.myTransform.DOKill();
        StartCoroutine(DeadAnimation());
        QuestDataCollection.Instance.KillMiniBoss();
    }

    IEnumerator DeadAnimation()
    {
        baseEnemy.PlayAnimationState(AnimatorState.Dead);
        InGameSound.Instance.MiniBossDie();

        // The death sequence plays a first explosion, then after 2.5 s a camera shake, a second
        // explosion, gold drop, flag reset and enemy removal.
        var obj1 = Pooling.Instance.SpawnObject(bossExplodeDie1, myTransform.position, true, "Effects/");
        var effect1 = obj1.GetComponent<ParticleSystem>();
        effect1.Play();
        Pooling.Instance.ReturnObject(bossExplodeDie1, obj1, effect1.main.duration);
        yield return new WaitForSeconds(2.5f);


        CameraShake.Instance.Shake(1, 0.2f);


        var obj2 = Pooling.Instance.SpawnObject(bossExplodeDie2, myTransform.position, true, "Effects/");
        var effect2 = obj2.GetComponent<ParticleSystem>();
        effect2.Play();
        GameController.Instance.DropGold(baseEnemy, baseEnemy.myTransform.position);
        Pooling.Instance.ReturnObject(bossExplodeDie2, obj2, effect2.main.duration);

        // Restores the attack flags to the values Start sets.
        canAttackDive = true;
        canAttackLockBullet = true;
        hasAoe = false;

        GameController.Instance.RemoveEnemy(baseEnemy, true);
    }
    #endregion

    #region phases
    IEnumerator MoveFlight()
    {
        // Replays the path in a loop, one linear 6 s pass at a time. The OnComplete flag releases
        // the WaitUntil so the next pass starts.
        Vector3[] pathMove = PathFromOriginalPath("MinibossFlightPath", myTransform);
        bool isLoopPath = false;
        while (true)
        {
            isLoopPath = false;
            baseEnemy.myTransform.DOPath(pathMove, 6.0f, PathType.CatmullRom, PathMode.Sidescroller2D, 5, Color.green)
                .SetEase(Ease.Linear).OnComplete(() => isLoopPath = true);

            yield return new WaitUntil(() => isLoopPath);
        }

    }

    void StopMoveFlight()
    {
        StopCoroutine(coroutineMoveFlight);
        // DOKill removes every tween on the transform, not just the path. AttackDive relies on
        // this before it starts its own rotations.
        baseEnemy.myTransform.DOKill();
    }

    IEnumerator Phase1()
    {
        StartPhase();
        yield return new WaitForSeconds(1f);//wait for spawn out
        do
        {
            // Diving takes priority. Bullet bursts start only when the dive is on cooldown and no
            // dive is in progress.
            if (canAttackDive && !lockBulletShooting)
                attackDive = StartCoroutine(AttackDive(4f, coolDownAttackDive, diveTime));
            else if (canAttackLockBullet && !canAttackDive && !diveAttacking)
                attackBullet = StartCoroutine(AttackLockBullet());
            yield return new WaitForSeconds(delaySeekAttack);
        }
        while (true);
    }
    #endregion

    public override void TakeDamage(float damage)
    {
        base.TakeDamage(damage);
        InGameSound.Instance.MiniBossGetHit(); 
    }
}
