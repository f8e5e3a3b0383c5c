/*
 * Runs the Olipedra fight as three phases of endless attack coroutines: a spread shot, paired side
 * shots, twin lasers (phase 3 only) and dives at the player's ship. They coordinate through shared
 * fields: canShot pauses both guns during a dive, isLazerActive delays the spread shot and blocks
 * dives, isDiveActive blocks lasers, and the millisecond timestamps make a dive wait after recent
 * shots. SetBossScaling must run before phases start, since it fills the cooldowns and speeds they
 * use. PhaseEnd stops every coroutine; later phases stun the boss and tween it back to posInit
 * first.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UbhUtility;
using SimpleJSON;

public class OlipedraBehaviour : MobBehavior
{
    [SerializeField] UbhBaseShot[] attackGunMiddle;
    [SerializeField] UbhBaseShot[] attackGuns;
    public LaserBeam leftLazer;
    public LaserBeam rightLazer;
    private bool isLazerActive = false;
    /// <summary>
    /// posInit is captured in StartBehavior; dives and phase changes tween the boss back to it.
    /// </summary>
    private Vector3 posInit;
    private bool canShot;
    /// <summary>
    /// Both timestamps come from Static.CurrentTimeInMilisec when the spread or side guns fire;
    /// Attack4 holds a dive 1 s for each gun that fired within the last 1000 ms.
    /// </summary>
    long attack1CurrentTime;
    long attack2CurrentTime;
    [SerializeField]
    private ParticleSystem particleSystemAttack1;
    [SerializeField]
    private ParticleSystem[] particleSystemAttack2;

    /// <summary>
    /// Holds one spread-shot cooldown per phase, indexed by phase number minus one.
    /// </summary>
    float[] attack1CoolDowns;
    /// <summary>
    /// These defaults apply until SetBossScaling overwrites them.
    /// </summary>
    float straightShotBulletSpeed = 10;
    float laserCoolDown = 5;
    float diveTimeDive = 2;
    bool isDiveActive = true;

    protected override void Start()
    {
        base.Start();
        animator.enabled = true;
        isDiveActive = false;
        isLazerActive = false;
        canShot = true;

    }

    public override void SetBossScaling(DifficultScaling difficultScaling, float myDifficult)
    {
        base.SetBossScaling(difficultScaling, myDifficult);

        // The first entry named "Olipedra" is used; if none matches, scalingData stays null and
        // the indexer calls below throw a NullReferenceException.
        JSONNode scalingData = null;
        for (int i = 0; i < GameData.Instance.bossScalings.Count; i++)
        {
            JSONNode scaling = GameData.Instance.bossScalings[i];

            if (scaling["boss_name"].Value.Equals("Olipedra"))
            {
                scalingData = scaling;
                break;
            }
        }

        attack1CoolDowns = new float[3];
        // Each stat comes from Static.DifficultStatCalculate, given myDifficult, the boss
        // difficulty range and the entry's _min/_max pair.
        attack1CoolDowns[0] = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, scalingData["spreadshot_cooldownp1_min"].AsFloat, scalingData["spreadshot_cooldownp1_max"].AsFloat);
        attack1CoolDowns[1] = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, scalingData["spreadshot_cooldownp2_min"].AsFloat, scalingData["spreadshot_cooldownp2_max"].AsFloat);
        attack1CoolDowns[2] = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, scalingData["spreadshot_cooldownp3_min"].AsFloat, scalingData["spreadshot_cooldownp3_max"].AsFloat);

        straightShotBulletSpeed = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, scalingData["straightshot_speed_min"].AsFloat, scalingData["straightshot_speed_max"].AsFloat);
        laserCoolDown = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, scalingData["laser_cooldown_min"].AsFloat, scalingData["laser_cooldown_max"].AsFloat);
        diveTimeDive = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, scalingData["dive_timedive_min"].AsFloat, scalingData["dive_timedive_max"].AsFloat);
    }

    public override void SpawnBoss()
    {
        base.SpawnBoss();
        animator.enabled = true;
    }

    public override void StartBehavior()
    {
        base.StartBehavior();
        bossMovement.StartMovement(BossMovementType.Swing);
        baseEnemy.Bob();
        posInit = baseEnemy.myTransform.position;
    }

    public override void HitBoxBroken(Transform damagedPart, BossHitBox hitBox)
    {
        base.HitBoxBroken(damagedPart, hitBox);
        InGameSound.Instance.BossPartExplode();
    }
    public override void TakeDamage(float damage)
    {
        base.TakeDamage(damage);
        InGameSound.Instance.BossGetHit();
    }
    public override void StartNewPhase()
    {
        // currentPhaseIndex is zero-based, so index 0 starts Phase1Action; any index past 2 starts
        // nothing.
        switch (currentPhaseIndex + 1)
        {
            case 1:
                StartCoroutine(Phase1Action());
                break;
            case 2:
                StartCoroutine(Phase2Action());
                break;

            case 3:
                StartCoroutine(Phase3Action());
                break;
        }
    }

    protected override void PhaseEnd()
    {
        base.PhaseEnd();
        // This ends the phase's endless attack loops and pending DelayAction callbacks; DOTween
        // moves already under way are tweens, not coroutines, and keep running.
        StopAllCoroutines();
    }
    protected override void BossDie()
    {

        base.BossDie();
        StartCoroutine(DeadAnimation());
        QuestDataCollection.Instance.KillBoss();
    }

    /// <summary>
    /// The first explosion is returned to the pool after its duration, the death sound plays at
    /// 0.55 s, and the second explosion and gold come at 4.4 s. Gold drops before the boss is moved
    /// to (0, 15, 0), so it appears at the death spot, and the enemy is removed once the second
    /// explosion's duration has passed.
    /// </summary>
    IEnumerator DeadAnimation()
    {
        leftLazer.CancelLaser();
        rightLazer.CancelLaser();
        bossMovement.StopMovement();
        baseEnemy.PlayAnimationState(AnimatorState.Dead);
        CameraShake.Instance.Shake(4.4f, 0.1f);
        var explode1 = Pooling.Instance.SpawnObject(bossExplodeDie1, myTransform.position).GetComponent<ParticleSystem>();
        explode1.Play();
        Pooling.Instance.ReturnObject(bossExplodeDie1, explode1.gameObject, explode1.main.duration);

        yield return new WaitForSeconds(0.55f);
        InGameSound.Instance.BossExplodeDead();


        yield return new WaitForSeconds(3.85f);
        CameraShake.Instance.Shake(1f, 0.2f);
        var explode2 = Pooling.Instance.SpawnObject(bossExplodeDie2, myTransform.position).GetComponent<ParticleSystem>();
        explode2.Play();
        GameController.Instance.DropGold(baseEnemy, baseEnemy.myTransform.position);
        myTransform.position = new Vector3(0, 15, 0);
        Pooling.Instance.ReturnObject(bossExplodeDie2, explode2.gameObject, explode2.main.duration);
        yield return new WaitForSeconds(explode2.main.duration);
        GameController.Instance.RemoveEnemy(baseEnemy, true);
    }
    /// <summary>
    /// Movement and bobbing pause and each hit box name of the current phase goes to
    /// ActiveInvulnerableHitBox; callers that yield on this coroutine resume after 2 s of stun plus
    /// 0.5 s of idle.
    /// </summary>
    IEnumerator Stunned(int stunIndex, int stunAnimIndex)
    {
        bossMovement.PauseMovement();
        baseEnemy.Bob(false, true);

        for (int j = 0; j < currentPhase.hitBoxNames.Count; j++)
        {
            ActiveInvulnerableHitBox(currentPhase.hitBoxNames[j]);
        }
        baseEnemy.PlayAnimationState(AnimatorState.Stunned, stunAnimIndex);
        var explode = Pooling.Instance.SpawnObject(bossExplodePhase, myTransform.position).GetComponent<ParticleSystem>();
        explode.Play();
        Pooling.Instance.ReturnObject(bossExplodePhase, explode.gameObject, explode.main.duration);
        yield return new WaitForSeconds(2);
        baseEnemy.PlayAnimationState(AnimatorState.Idle);
        yield return new WaitForSeconds(0.5f);
        bossMovement.PlayMovement();
        baseEnemy.Bob(true, true);
    }
    IEnumerator Phase1Action()
    {
        canShot = true;
        baseEnemy.ExitActionLoop();
        // After a 3 s lead-in, the spread shot starts at once, side shots after 1 s and dives
        // after 2 s.
        yield return new WaitForSeconds(3);
        StartPhase();
        StartCoroutine(Attack1(attack1CoolDowns[0], 20, 20, 5f, 6f, 5));
        StartCoroutine(DelayAction(2f, () => StartCoroutine(Attack4(8, 3.6f, diveTimeDive))));//dive
        StartCoroutine(DelayAction(1f, () => StartCoroutine(Attack2(7f, 2, 1, 7f, 8f)))); //side
        yield return null;
    }
    IEnumerator Phase2Action()
    {
        yield return StartCoroutine(Stunned(0, 0));
        // Movement stops before the 2 s tween back to posInit, and the swing and the phase's
        // attacks restart only in that tween's OnComplete.
        bossMovement.StopMovement();
        //back to init position
        myTransform.DOMove(posInit, 2).OnComplete(() =>
        {
            bossMovement.StartMovement(BossMovementType.Swing);
            canShot = true;
            StartPhase();
            StartCoroutine(Attack1(attack1CoolDowns[1], 25, 25, 6, 7.2f, 5));
            StartCoroutine(DelayAction(1f, () => StartCoroutine(Attack2(3.6f, 3, 1, 9.1f, 10.4f))));
            StartCoroutine(DelayAction(1f, () => StartCoroutine(Attack4(8, 3.6f, diveTimeDive))));
        });

    }
    IEnumerator Phase3Action()
    {

        yield return StartCoroutine(Stunned(0, 0));
        bossMovement.StopMovement();
        //back to init position
        myTransform.DOMove(posInit, 2).OnComplete(() =>
        {
            bossMovement.StartMovement(BossMovementType.Swing);
            canShot = true;
            StartPhase();
            StartCoroutine(Attack1(attack1CoolDowns[2], 25, 25, 6, 7.2f, 5));
            StartCoroutine(DelayAction(1f, () => StartCoroutine(Attack2(3, 4, 1, 10.5f, 12))));
            // Only phase 3 adds lasers, and its dives begin 3 s after the tween back completes.
            StartCoroutine(Attack3(laserCoolDown));
            StartCoroutine(DelayAction(3f, () => StartCoroutine(Attack4(8, 3.2f, diveTimeDive))));
        });
        yield return null;
    }

    /// <summary>
    /// The callback runs after dTime seconds; attack starts are staggered with this, and canShot is
    /// re-enabled with it after a dive.
    /// </summary>
    IEnumerator DelayAction(float dTime, System.Action callback)
    {
        yield return new WaitForSeconds(dTime);
        callback();
    }

    IEnumerator Attack1(float coolDown, int minBulletNum, int maxBulletNum, float minSpeedBullet, float maxSpeedBullet, int bulletCount)
    {
        while (true)
        {
            // While a dive has shooting disabled, this polls every 0.1 s.
            while (!canShot)
            {
                yield return new WaitForSeconds(0.1f);
            }
            int gunIndex = Random.Range(0, attackGunMiddle.Length);
            gunIndex = 3;
            attackGunMiddle[gunIndex]._AccelerationSpeed = -1;
            // int Random.Range excludes its upper bound, hence the +1; with 20 and 20 every spread
            // has 20 bullets.
            attackGunMiddle[gunIndex]._BulletNum = Random.Range(minBulletNum, maxBulletNum + 1);
            attackGunMiddle[gunIndex]._BulletSpeed = Random.Range(minSpeedBullet, maxSpeedBullet + 1);



            if (attack1CurrentTime - attack2CurrentTime > -0.5f || attack1CurrentTime - attack2CurrentTime < 0.5f)
            {
                yield return new WaitForSeconds(0.5f);
            }
            attack1CurrentTime = Static.CurrentTimeInMilisec;

            // While lasers are active the shot waits 2 s more, and canShot is checked again
            // because a dive may have started during the waits.
            if (isLazerActive)
            {
                yield return new WaitForSeconds(2);//delay for warning and charging effect
            }
            if (canShot)
            {
                particleSystemAttack1.Play();
                attackGunMiddle[gunIndex].Shot();
                InGameSound.Instance.BossBulletMedium();
            }

            yield return new WaitForSeconds(0.2f);

            // The gap between spread shots is coolDown plus 0.2 s plus any waits above.
            yield return new WaitForSeconds(coolDown);
        }
    }

    IEnumerator Attack2(float coolDown, int bulletCount, int bulletNum, float minSpeedBullet, float maxSpeedBullet)
    {
        while (true)
        {
            while (!canShot)
            {
                yield return new WaitForSeconds(0.1f);
            }
            // volleysLeft counts volleys. The do-while fires at least one volley even when bulletCount is 0
            // or less.
            var volleysLeft = bulletCount;
            do
            {
                // Both side guns fire bulletNum bullets at straightShotBulletSpeed; phase 2 passes
                // bulletCount 3, so three volleys go 0.05 s apart, then a 3.6 s pause follows.
                attackGuns[0]._BulletNum = bulletNum;
                attackGuns[1]._BulletNum = bulletNum;
                attackGuns[0]._BulletSpeed = straightShotBulletSpeed;
                attackGuns[1]._BulletSpeed = straightShotBulletSpeed;
                if (attack1CurrentTime - attack2CurrentTime > -0.5f && attack1CurrentTime - attack2CurrentTime < 0.5f)
                {
                    yield return new WaitForSeconds(0.5f);
                }
                attack2CurrentTime = Static.CurrentTimeInMilisec;
                // canShot is checked again because a dive may have begun during the 0.5 s wait.
                if (canShot)
                {
                    particleSystemAttack2[0].Play();
                    particleSystemAttack2[1].Play();
                    attackGuns[0].Shot();
                    attackGuns[1].Shot();
                    InGameSound.Instance.BossBulletMedium();
                }

                yield return new WaitForSeconds(0.05f);
                volleysLeft--;
            } while (volleysLeft > 0);
            yield return new WaitForSeconds(coolDown);
        }
    }

    IEnumerator Attack3(float coolDown)
    {
        while (true)
        {
            // Each cycle fires both lasers with a 1 s warning and a 1.5 s beam, unless a dive is
            // going out, in which case the cycle waits coolDown. isLazerActive stays true until
            // the second callback passed to ShootLaser clears it, and the swing restarts 2.5 s
            // after firing.
            var attackTime = 1.5f;
            Vector3 posAimed = new Vector3(0, 0, 0);
            var warningTime = 1f;
            if (!isDiveActive)
            {

                baseEnemy.PlayAnimationState(AnimatorState.Action, 1, true);
                isLazerActive = true;
                // Only the left laser's end callback exits the animator's action loop, so that
                // happens once per pair.
                leftLazer.ShootLaser(attackTime, true, warningTime, () => { InGameSound.Instance.MiniBossLaser(true); }, () => { InGameSound.Instance.MiniBossLaser(false); isLazerActive = false; baseEnemy.ExitActionLoop(); });

                rightLazer.ShootLaser(attackTime, true, warningTime, () => { InGameSound.Instance.MiniBossLaser(true); }, () => { InGameSound.Instance.MiniBossLaser(false); isLazerActive = false; });

                posAimed = GameController.Instance.ShipTransform.position;
                StartCoroutine(SetMovementDelay(attackTime + warningTime));

            }
            yield return new WaitForSeconds(coolDown);
        }
    }


    IEnumerator Attack4(float coolDown, float distanceDive, float timeDive)
    {
        while (true)
        {
            // Each cycle stops the swing, targets the ship's current position, and waits up to 2
            // s: 1 s for each gun that fired within the last 1000 ms.
            bossMovement.StopMovement();
            yield return new WaitForSeconds(.05f);
            InGameSound.Instance.MiniBossDive();
            //check if attack1 is running

            Vector3 posDive = (GameController.Instance.ShipTransform.position - posInit).normalized * distanceDive;
            posDive = GameController.Instance.ShipTransform.position;

            var t1 = Static.CurrentTimeInMilisec - attack1CurrentTime;
            var t2 = Static.CurrentTimeInMilisec - attack2CurrentTime;
            if (t1 < 1000)
            {
                yield return new WaitForSeconds(1);
            }
            if (t2 < 1000)
            {
                yield return new WaitForSeconds(1);
            }
            // A dive is skipped while lasers are active.
            if (!isLazerActive)
            {
                isDiveActive = true;
                canShot = false;
                // With timeDive 2 the boss flies to the ship over 2 s and returns over 2 s, with
                // shooting re-enabled 1.5 s into the return and the swing restarted 0.05 s after
                // reaching posInit. isDiveActive is true only on the way out, so lasers may fire
                // during the return.
                myTransform.DOMove(posDive, timeDive).OnComplete(() =>
                {
                    isDiveActive = false;
                    StartCoroutine(DelayAction(timeDive * 3 / 4, () => { canShot = true; }));

                    myTransform.DOMove(posInit, timeDive).OnComplete(() =>
                    {
                        StartCoroutine(SetMovementDelay(.05f));
                    });

                });
            }


            // The coolDown counts from when the dive starts; with 8 and timeDive 2 the next cycle
            // comes about 4 s after the boss is back.
            yield return new WaitForSeconds(coolDown);
        }

    }
    /// <summary>
    /// After lasers and dives, the Swing pattern resumes following this delay.
    /// </summary>
    IEnumerator SetMovementDelay(float dtime)
    {
        yield return new WaitForSeconds(dtime);
        bossMovement.StartMovement(BossMovementType.Swing);
    }

    /// <summary>
    /// Returns the angle between the from-to direction and straight down, positive when to lies
    /// right of from; straight right gives 90, straight left -90.
    /// </summary>
    float GetAngleForward(Vector3 from, Vector3 to, float distance)
    {
        Vector3 diff = (to - from).normalized;

        float angle = Vector2.Angle(diff, Vector2.down) * (from.x < to.x ? 1 : -1);

        return angle;
    }
}
