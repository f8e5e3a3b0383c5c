/*
 * Runs the Cyclops boss fight on top of MobBehavior. StartNewPhase starts the coroutine for the
 * next phase. Phases two and three first play a stun, then start endless attacks: a linear lock-on
 * gun, missile volleys from rotating launchers, and timed two-laser bursts. SetBossScaling reads
 * the Cyclops entry of the boss scaling data and turns difficulty into cooldowns, bullet speed,
 * missile turn speed and laser step delay. PhaseEnd stops all attack coroutines and lasers, and
 * BossDie runs the death sequence before removing the enemy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using SimpleJSON;

public class CyclopsBehavior : MobBehavior {
    [SerializeField]
    protected Transform[] volleyMissileSpawnPosition;
    [SerializeField]
    protected AnimationClip[] attack3Starts;
    [SerializeField]
    protected AnimationClip[] attack3s;
    [SerializeField]
    protected AnimationClip[] attack3Ends;
    [SerializeField]
    protected AnimationClip[] stunAnims;
    [SerializeField]
    protected AnimationClip deadAnim;
    [SerializeField]
    protected LaserBeam[] lasers;

    /// <summary>
    /// Set at the start and end of each missile volley. Attack1 can wait until more than three
    /// seconds have passed since it.
    /// </summary>
    private float lastMissileShotTime;
    /// <summary>
    /// 0 when the last broken hit box was left of x = 0, otherwise 1. It picks the stun animation
    /// for the next phase.
    /// </summary>
    private int lastExplodeHitBox;
    private float attack1CoolDown;
    private float attack3CoolDown;
    /// <summary>
    /// Used only until SetBossScaling overwrites it.
    /// </summary>
    private float missileSeekingRotateSpeed = 30;
    private float laserStepDelay;

    protected override void Start() {
        base.Start();
    }

    public override void SpawnBoss() {
        base.SpawnBoss();
        animator.enabled = true;
    }

    public override void StartBehavior() {
        base.StartBehavior();
        bossMovement.StartMovement(BossMovementType.Swing);
        baseEnemy.Bob(true, false);
    }

    public override void HitBoxBroken(Transform damagedPart, BossHitBox hitBox) {
        if (hitBox.myTransform.position.x < 0) {
            lastExplodeHitBox = 0;
        }
        else {
            lastExplodeHitBox = 1;
        }
        base.HitBoxBroken(damagedPart, hitBox);
        InGameSound.Instance.BossPartExplode();
    }

    public override void StartNewPhase() {
        // currentPhaseIndex is zero-based, so index 0 starts phase 1. Indexes outside 0 to 2 start
        // nothing.
        switch (currentPhaseIndex + 1) {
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

    protected override void PhaseEnd() {
        base.PhaseEnd();
        // Stopping the coroutines ends the endless attack loops. The lasers are cancelled
        // separately because an interrupted Attack3 does not cancel them.
        StopAllCoroutines();
        CancelLaser();
    }

    protected override void BossDie() {
        base.BossDie();
        StartCoroutine(DeadAnimation());
        QuestDataCollection.Instance.KillBoss();
    }

    /// <summary>
    /// Timeline: the first explosion and shake happen at once, and the death sound plays after 0.55
    /// s. The second explosion and the gold drop come 3.85 s later. The enemy is removed once the
    /// second effect's duration has passed.
    /// </summary>
    private IEnumerator DeadAnimation() {
        bossMovement.StopMovement();

        baseEnemy.PlayAnimationState(AnimatorState.Dead);

        CameraShake.Instance.Shake(4.4f, 0.1f);
        ParticleSystem explode1 = Pooling.Instance.SpawnObject(bossExplodeDie1, myTransform.position).GetComponent<ParticleSystem>();
        explode1.Play();
        Pooling.Instance.ReturnObject(bossExplodeDie1, explode1.gameObject, explode1.main.duration);
        yield return new WaitForSeconds(0.55f);
        InGameSound.Instance.BossExplodeDead();
        yield return new WaitForSeconds(3.85f);
        CameraShake.Instance.Shake(1f, 0.2f);
        ParticleSystem explode2 = Pooling.Instance.SpawnObject(bossExplodeDie2, myTransform.position).GetComponent<ParticleSystem>();
        explode2.Play();
        GameController.Instance.DropGold(baseEnemy, baseEnemy.myTransform.position);
        myTransform.position = new Vector3(0, 15, 0); // Hide boss body out of screen;
        Pooling.Instance.ReturnObject(bossExplodeDie2, explode2.gameObject, explode2.main.duration);
        yield return new WaitForSeconds(explode2.main.duration);
        GameController.Instance.RemoveEnemy(baseEnemy, true);
    }

    public override void SetBossScaling(DifficultScaling difficultScaling, float myDifficult) {
        base.SetBossScaling(difficultScaling, myDifficult);
        JSONNode myBoss = null;

        // Takes the first scaling entry whose boss_name is Cyclops.
        for (int i = 0; i < GameData.Instance.bossScalings.Count; i++) {
            JSONNode boss = GameData.Instance.bossScalings[i];
            if (boss["boss_name"].Value.Equals("Cyclops")) {
                myBoss = boss;
                break;
            }
        }

        // Each stat passes the difficulty, the difficulty range, and that stat's min and max
        // fields to Static.DifficultStatCalculate.
        this.attack1CoolDown = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, myBoss["attack1_cooldown_min"].AsFloat, myBoss["attack1_cooldown_max"].AsFloat);
        // The LinearLockOnShot gun is cast to UbhLinearLockOnShot so its bullet speed can be set
        // directly.
        UbhLinearLockOnShot myGun = (UbhLinearLockOnShot)guns["LinearLockOnShot"];
        myGun._BulletSpeed = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, myBoss["attack1_bulletspeed_min"].AsFloat, myBoss["attack1_bulletspeed_max"].AsFloat);

        this.missileSeekingRotateSpeed = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, myBoss["attack2_seekingspeed_min"].AsFloat, myBoss["attack2_seekingspeed_max"].AsFloat);

        this.attack3CoolDown = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, myBoss["attack3_cooldown_min"].AsFloat, myBoss["attack3_cooldown_max"].AsFloat);
        this.laserStepDelay = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, myBoss["attack3_stepdelay_min"].AsFloat, myBoss["attack3_stepdelay_max"].AsFloat);
    }

    /// <summary>
    /// Pauses the swing and makes every hit box of the current phase invulnerable. It plays the
    /// chosen stun animation, waits the clip length plus half a second of idle, then resumes
    /// movement and bobbing.
    /// </summary>
    private IEnumerator Stunned(int stunIndex, int stunAnimIndex) {
        bossMovement.PauseMovement();
        baseEnemy.Bob(false, true);

        for (int i = 0; i < currentPhase.hitBoxNames.Count; i++) {
            ActiveInvulnerableHitBox(currentPhase.hitBoxNames[i]);
        }

        baseEnemy.PlayAnimationState(AnimatorState.Stunned, stunAnimIndex, false, false, false);

        ParticleSystem explode = Pooling.Instance.SpawnObject(bossExplodePhase, myTransform.position).GetComponent<ParticleSystem>();
        explode.Play();
        Pooling.Instance.ReturnObject(bossExplodePhase, explode.gameObject, explode.main.duration);

        // stunAnimIndex comes from lastExplodeHitBox, so stunAnims needs entries 0 and 1.
        yield return new WaitForSeconds(stunAnims[stunAnimIndex].length);
        baseEnemy.PlayAnimationState(AnimatorState.Idle);
        yield return new WaitForSeconds(0.5f);
        bossMovement.PlayMovement();
        baseEnemy.Bob(true, true);
    }

    private IEnumerator Phase1Action() {
        StartPhase();
        // The attack coroutines run side by side and never exit on their own. Only
        // StopAllCoroutines in PhaseEnd ends them.
        StartCoroutine(Attack1(currentPhase.phaseGuns[0], attack1CoolDown));
        StartCoroutine(Attack2(3.5f, 4));
        yield return null;
    }

    private IEnumerator Phase2Action() {
        // Yielding the started coroutine makes the phase wait for the stun to finish before
        // StartPhase and the attacks.
        yield return StartCoroutine(Stunned(0, lastExplodeHitBox));
        StartPhase();
        baseEnemy.Bob(false, true);
        StartCoroutine(Attack2(2.5f, 6));
        // Each cycle plays laser attacks 1 and 2 in turn. The 1 s duration becomes 2 s inside
        // Attack3.
        StartCoroutine(Attack3(new int[] { 1, 2 }, 1f, attack3CoolDown, laserStepDelay));
        yield return null;
    }

    private IEnumerator Phase3Action() {
        yield return StartCoroutine(Stunned(1, lastExplodeHitBox));
        StartPhase();
        baseEnemy.Bob(false, true);
        StartCoroutine(Attack1(currentPhase.phaseGuns[0], attack1CoolDown));
        // Volleys of six missiles with a 5 s cooldown, alongside the gun and lasers.
        StartCoroutine(Attack2(5, 6));
        StartCoroutine(Attack3(new int[] { 1, 2 }, 1f, attack3CoolDown, laserStepDelay));
        yield return null;
    }

    //Linear
    private IEnumerator Attack1(string gunName, float coolDown, bool waitForMissile = false) {
        // Fires the named gun with a pooled muzzle effect, waits for the shot pattern to end, then
        // waits the cooldown. With waitForMissile set, each shot first waits for more than three
        // seconds of quiet since the last missile volley.
        UbhBaseShot shot = guns[gunName];
        while (true) {
            if (waitForMissile) {
                yield return new WaitUntil(() => Time.timeSinceLevelLoad - lastMissileShotTime > 3);
            }
            ParticleSystem effectShot = Pooling.Instance.SpawnObject("MiniBossGunShoot", shot.transform.position).GetComponent<ParticleSystem>();
            effectShot.Play();
            Pooling.Instance.ReturnObject("MiniBossGunShoot", effectShot.gameObject, effectShot.main.duration);
            shot.Shot();
            InGameSound.Instance.BossBulletMedium();
            // The cooldown counts from the end of the pattern, so one cycle lasts the shot length
            // plus the cooldown.
            yield return new WaitUntil(() => !shot.IsShooting);
            yield return new WaitForSeconds(coolDown);
        }
    }

    /// <summary>
    /// Each volley fires missileCount missiles 0.4 s apart, cycling through the launch points, then
    /// waits coolDown. launcherIndex carries over between volleys. Example: with 2 launchers and 6
    /// missiles, launchers go 0,1,0,1,0,1 and the volley takes 5 × 0.4 = 2 s.
    /// </summary>
    private IEnumerator Attack2(float coolDown, int missileCount, float shootDelay = 0) {
        yield return new WaitForSeconds(shootDelay);
        int launcherIndex = 0;
        float stepDelay = 0.4f;
        while (true) {
            lastMissileShotTime = Time.timeSinceLevelLoad;
            for (int i = 0; i < missileCount; i++) {
                VolleyMissile volleyMissile = Pooling.Instance.SpawnObject("VolleyMissile", volleyMissileSpawnPosition[launcherIndex].position, true, "Bullets/").GetComponent<VolleyMissile>();
                // Turn speed is set before Shoot so the missile seeks with the scaled value.
                volleyMissile.seekingRotateSpeed = missileSeekingRotateSpeed;
                volleyMissileSpawnPosition[launcherIndex].GetChild(0).GetComponent<ParticleSystem>().Play();
                volleyMissile.Shoot(volleyMissileSpawnPosition[launcherIndex], GameController.Instance.ShipTransform);
                launcherIndex++;
                if (launcherIndex >= volleyMissileSpawnPosition.Length) {
                    launcherIndex = 0;
                }
                // No wait follows the last missile, so the cooldown starts right after it.
                if (missileCount > 1 && i < missileCount - 1) {
                    yield return new WaitForSeconds(stepDelay);
                }
            }
            // Stamped again so the time marks the end of the volley for Attack1's wait.
            lastMissileShotTime = Time.timeSinceLevelLoad;
            yield return new WaitForSeconds(coolDown);
        }
    }

    /// <summary>
    /// Each cycle pauses movement. For each index it plays the start clip, fires both lasers for
    /// laserDuration, cancels them and waits the end clip. Between indexes the boss moves for
    /// stepDelay. laserDuration gets one extra second, so 1 becomes 2.
    /// </summary>
    private IEnumerator Attack3(int[] attack3Indexes, float laserDuration, float coolDown, float stepDelay = 0) {
        laserDuration += 1;
        while (true) {
            bossMovement.PauseMovement();
            for (int i = 0; i < attack3Indexes.Length; i++) {
                int index = attack3Indexes[i];

                //Attack3Start
                baseEnemy.PlayAnimationState(AnimatorState.Attack, index + 1, true, true, true);
                Debug.Log(attack3Starts[index].length);
                // The animator gets index + 1, but the clip arrays are read at the raw index, so
                // they must cover every value in attack3Indexes.
                yield return new WaitForSeconds(attack3Starts[index].length);

                //Attack3
                lasers[0].ShootLaser(-1, true, 1, () => InGameSound.Instance.BossLaser(true), () => InGameSound.Instance.BossLaser(false));
                // Both lasers start together with the same sound start and stop callbacks.
                lasers[1].ShootLaser(-1, true, 1, () => InGameSound.Instance.BossLaser(true), () => InGameSound.Instance.BossLaser(false));
                yield return new WaitForSeconds(laserDuration);
                CancelLaser();
                // Lasers are cancelled first, then the attack loop is exited so the end clip can
                // play for its length.
                baseEnemy.ExitAttackLoop();

                //Attack3End
                yield return new WaitForSeconds(attack3Ends[index].length);
                // No step delay follows the last index. Movement resumes before the cooldown
                // instead.
                if (i < attack3Indexes.Length - 1) {
                    bossMovement.PlayMovement();
                    yield return new WaitForSeconds(stepDelay);
                    bossMovement.PauseMovement();
                }
            }
            bossMovement.PlayMovement();
            yield return new WaitForSeconds(coolDown);
        }
    }

    private void CancelLaser() {
        lasers[0].CancelLaser();
        lasers[1].CancelLaser();
    }

    public override void TakeDamage(float damage) {
        // Base damage handling runs first, then the hit sound plays.
        base.TakeDamage(damage);
        InGameSound.Instance.BossGetHit();
    }
}
