/*
 * Drives the golem boss through its setup, difficulty scaling, three attack phases and death.
 * StartNewPhase picks a phase coroutine by currentPhaseIndex. Phases 2 and 3 first run a stun,
 * raise the shooter stats, then loop attack animations with fixed waits. EventAniCatcher's
 * animation-event methods call DoActionAttacker, which starts the matching attack coroutine using
 * the GroupShooters collected in Start and looked up by GameObject name. PhaseEnd stops every
 * coroutine on this component, including the endless phase loops and any attacks still running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GolemBehavior : MobBehavior
{
    [SerializeField]
    AnimationClip clipIntro;
    /// <summary>
    /// Every shot in the chosen array is fired together by ShootHandMeteor.
    /// </summary>
    [SerializeField]
    UbhBaseShot[] leftHandShots, rightHandShots;
    /// <summary>
    /// Whatever is assigned here is replaced in Start by a new dictionary built from the child
    /// GroupShooters.
    /// </summary>
    [SerializeField]
    // use with the attacker prefab
    Dictionary<string, GroupShooter> groupShooters;

    // time delay shooting a bullet
    float delayShooting = 0.3f;
    // time attacking
    float timeAttack1 = 2f;
    /// <summary>
    /// timeAttack1 and timeAttack2 set how long the hand attacks keep firing, and timeAttack4 does
    /// the same for the clap. Phases 2 and 3 each add 1 to the first two, taking them from 2 to 3
    /// and then to 4.
    /// </summary>
    float timeAttack2 = 2f;
    float timeAttack4 = 2f;
    // delay for attack 4; this attack part of phase 3
    float attack4CoolDown = 5f;

    protected override void Start()
    {
        base.Start();
        // Child GroupShooters are keyed by GameObject name, and Dictionary.Add throws on a
        // duplicate name, so the names must be unique. The code looks up middleShooter,
        // leftHandShooter, rightHandShooter, leftUpShooter and rightUpShooter.
        var allGroupShooter = myTransform.GetComponentsInChildren<GroupShooter>();
        groupShooters = new Dictionary<string, GroupShooter>();
        for (int i = 0; i < allGroupShooter.Length; i++)
        {
            groupShooters.Add(allGroupShooter[i].gameObject.name, allGroupShooter[i]);
        }
    }

    public override void SpawnBoss()
    {
        base.SpawnBoss();
        // The animator is enabled before the Action state is played.
        animator.enabled = true;
        baseEnemy.PlayAnimationState(AnimatorState.Action, 1, true, true, false);
    }

    public override void SetBossScaling(DifficultScaling difficultScaling, float myDifficult)
    {
        base.SetBossScaling(difficultScaling, myDifficult);

        //Update stat for phase 3
        var data = GameData.Instance.bossScalings;
        // This needs a bossScalings entry whose boss_name is Golem; without one, curBossData stays
        // null when it is read below.
        SimpleJSON.JSONNode curBossData = null;
        for (int i = 0; i < data.Count; i++)
        {
            if (data[i]["boss_name"].Value.Equals("Golem"))
            {
                curBossData = data[i];
                break;
            }
        }
        // Each stat is interpolated from myDifficult within the boss difficulty range between the
        // entry's min and max values. The bullet count is truncated by the int cast, so 4.8
        // becomes 4.
        var accel = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, curBossData["throwrock_bulletaccel_min"].AsFloat, curBossData["throwrock_bulletaccel_max"].AsFloat);
        var bulletCount = (int)Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, curBossData["throwrock_bulletamount_min"].AsFloat, curBossData["throwrock_bulletamount_max"].AsFloat);
        // Both hand spread shots get the same acceleration and bullet count, and the casts require
        // these guns to be UbhRandomLockOnShot.
        var ranSpreadShotLeft = (UbhRandomLockOnShot)guns["LRandomSpreadShot"];
        ranSpreadShotLeft._AccelerationSpeed = accel;
        ranSpreadShotLeft._BulletNum = bulletCount;
        var ranSpreadShotRight = (UbhRandomLockOnShot)guns["RRandomSpreadShot"];
        ranSpreadShotRight._AccelerationSpeed = accel;
        ranSpreadShotRight._BulletNum = bulletCount;

        //Update stat for phase 4
        var minBulletSpeed = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, curBossData["meteor_speedmin_min"].AsFloat, curBossData["meteor_speedmin_max"].AsFloat);
        var maxBulletSpeed = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, curBossData["meteor_speedmax_min"].AsFloat, curBossData["meteor_speedmax_max"].AsFloat);
        // Every group except middleShooter gets the meteor speed range, and each of their child
        // shots must be a UbhRandomShot for the cast to succeed.
        foreach (var groupShooter in groupShooters.Values)
        {
            if (groupShooter.gameObject.name.Equals("middleShooter"))
                continue;
            for (int j = 0; j < groupShooter.childsShooter.Count; j++)
            {
                var randomShot = (UbhRandomShot)groupShooter.childsShooter[j];
                randomShot._RandomSpeedMin = minBulletSpeed;
                randomShot._RandomSpeedMax = maxBulletSpeed;
            }
        }
    }

    public override void StartBehavior()
    {
        base.StartBehavior();
        bossMovement.StartMovement(BossMovementType.Swing);
        baseEnemy.Bob(true, false);
    }

    public override void StartNewPhase()
    {
        // Only indexes 0, 1 and 2 start a phase; any other index starts nothing.
        if (currentPhaseIndex == 0)
        {
            // Phase 01
            StartCoroutine(DoIntroAndStartPhase1());
        }
        if (currentPhaseIndex == 1)
        {
            // Phase 02
            StartCoroutine(StartPhase2());
        }
        if (currentPhaseIndex == 2)
        {
            // Phase 03
            StartCoroutine(StartPhase3());
        }
    }

    protected override void PhaseEnd()
    {
        base.PhaseEnd();
        // The phase loops run forever (while true), so this is what ends them, along with any
        // attack coroutine started on this component.
        StopAllCoroutines();
    }

    protected override void BossDie()
    {
        base.BossDie();
        StartCoroutine(DeadAnimation());
        QuestDataCollection.Instance.KillBoss();
    }

    /// <summary>
    /// Timeline: at 0 s the first explosion plays with a 4.4 s shake; at 0.55 s the sound plays; at
    /// 4.4 s the second explosion, a shake and the gold drop happen and the boss is moved to (0,
    /// 15, 0); after the explosion's duration the enemy is removed.
    /// </summary>
    IEnumerator DeadAnimation()
    {
        bossMovement.StopMovement();
        baseEnemy.PlayAnimationState(AnimatorState.Dead);
        CameraShake.Instance.Shake(4.4f, 0.1f);
        var explode1 = Pooling.Instance.SpawnObject(bossExplodeDie1, myTransform.position, true, "Effects/").GetComponent<ParticleSystem>();
        explode1.Play();
        Pooling.Instance.ReturnObject(bossExplodeDie1, explode1.gameObject, explode1.main.duration);
        yield return new WaitForSeconds(0.55f);
        InGameSound.Instance.BossExplodeDead();
        yield return new WaitForSeconds(3.85f);
        CameraShake.Instance.Shake(1f, 0.2f);
        var explode2 = Pooling.Instance.SpawnObject(bossExplodeDie2, myTransform.position, true, "Effects/").GetComponent<ParticleSystem>();
        explode2.Play();
        // Drop Howcon
        GameController.Instance.DropGold(baseEnemy, baseEnemy.myTransform.position);
        myTransform.position = new Vector3(0, 15, 0);
        Pooling.Instance.ReturnObject(bossExplodeDie2, explode2.gameObject, explode2.main.duration);
        yield return new WaitForSeconds(explode2.main.duration);
        GameController.Instance.RemoveEnemy(baseEnemy, true);
    }

    /// <summary>
    /// Move AND attack
    /// </summary>
    /// <returns></returns>
    IEnumerator StartPhase1()
    {
        // Each counter tracks consecutive attacks with one hand and resets when the other hand
        // attacks.
        int leftHandAttackCount = 0;
        int rightHandAttackCount = 0;
        while (true)
        {
            // The int overload excludes the upper bound, so this picks 1 or 2. After two attack-1
            // moves in a row it is forced to 2, and vice versa, so one hand never attacks more
            // than twice in a row.
            var randAttack = UnityEngine.Random.Range(1, 3);
            if (leftHandAttackCount >= 2)
            {
                randAttack = 2;
            }
            else if (rightHandAttackCount >= 2)
            {
                randAttack = 1;
            }

            if (randAttack == 1)
            {
                baseEnemy.PlayAnimationState(AnimatorState.Attack, 1, false, false, false);
                leftHandAttackCount++;
                rightHandAttackCount = 0;
            }
            else
            {
                baseEnemy.PlayAnimationState(AnimatorState.Attack, 2, false, false, false);
                rightHandAttackCount++;
                leftHandAttackCount = 0;
            }
            yield return new WaitForSeconds(2);
        }
    }

    IEnumerator StartPhase2()
    {
        // Yielding the started coroutine waits for the full 3 s stun before the stats change and
        // the loop begins.
        yield return StartCoroutine(Stunned());
        SetDataPhase2();
        StartPhase();
        // One cycle is attacks 3, 2 and 1 with waits of 3, 2 and 2 s, which is 7 s in total.
        while (true)
        {
            baseEnemy.PlayAnimationState(AnimatorState.Attack, 3, false, false, false);
            yield return new WaitForSeconds(3);
            baseEnemy.PlayAnimationState(AnimatorState.Attack, 2, false, false, false);
            yield return new WaitForSeconds(2);
            baseEnemy.PlayAnimationState(AnimatorState.Attack, 1, false, false, false);
            yield return new WaitForSeconds(2);
        }
    }

    /// <summary>
    /// This is called once when phase 2 starts. It adds one bullet and 0.5 to both ends of the
    /// random speed range for shooters 11, 13, 21 and 23, and the casts require UbhRandomShot.
    /// </summary>
    void SetDataPhase2()
    {
        timeAttack1++;
        timeAttack2++;
        guns["Shooter11"]._BulletNum++;
        guns["Shooter13"]._BulletNum++;
        var ranShot1 = (UbhRandomShot)guns["Shooter11"]; ranShot1._RandomSpeedMin += 0.5f; ranShot1._RandomSpeedMax += 0.5f;
        var ranShot2 = (UbhRandomShot)guns["Shooter13"]; ranShot2._RandomSpeedMin += 0.5f; ranShot2._RandomSpeedMax += 0.5f;
        guns["Shooter21"]._BulletNum++;
        guns["Shooter23"]._BulletNum++;
        var ranShot3 = (UbhRandomShot)guns["Shooter21"]; ranShot3._RandomSpeedMin += 0.5f; ranShot3._RandomSpeedMax += 0.5f;
        var ranShot4 = (UbhRandomShot)guns["Shooter23"]; ranShot4._RandomSpeedMin += 0.5f; ranShot4._RandomSpeedMax += 0.5f;
    }

    IEnumerator StartPhase3()
    {
        yield return StartCoroutine(Stunned());
        SetDataPhase3();
        StartPhase();
        while (true)
        {
            baseEnemy.PlayAnimationState(AnimatorState.Attack, 4, false, false, false);
            // Waits until neither clap group has a busy child shot, then adds the 5 s cooldown
            // before the hand attacks.
            yield return new WaitUntil(() => 
                groupShooters["leftUpShooter"].isDoneShooting &&
                groupShooters["rightUpShooter"].isDoneShooting);
            yield return new WaitForSeconds(attack4CoolDown);
            baseEnemy.PlayAnimationState(AnimatorState.Attack, 1, false, false, false);
            yield return new WaitForSeconds(2);
            baseEnemy.PlayAnimationState(AnimatorState.Attack, 2, false, false, false);
            yield return new WaitForSeconds(2);
            baseEnemy.PlayAnimationState(AnimatorState.Attack, 3, false, false, false);
            yield return new WaitForSeconds(3);
        }
    }

    /// <summary>
    /// Like phase 2, but for shooters 12, 14, 22 and 24; the attack times are raised again on top
    /// of the phase 2 increase.
    /// </summary>
    void SetDataPhase3()
    {
        timeAttack1++;
        timeAttack2++;
        guns["Shooter12"]._BulletNum++;
        guns["Shooter14"]._BulletNum++;
        var ranShot1 = (UbhRandomShot)guns["Shooter12"]; ranShot1._RandomSpeedMin += 0.5f; ranShot1._RandomSpeedMax += 0.5f;
        var ranShot2 = (UbhRandomShot)guns["Shooter14"]; ranShot2._RandomSpeedMin += 0.5f; ranShot2._RandomSpeedMax += 0.5f;
        guns["Shooter22"]._BulletNum++;
        guns["Shooter24"]._BulletNum++;
        var ranShot3 = (UbhRandomShot)guns["Shooter22"]; ranShot3._RandomSpeedMin += 0.5f; ranShot3._RandomSpeedMax += 0.5f;
        var ranShot4 = (UbhRandomShot)guns["Shooter24"]; ranShot4._RandomSpeedMin += 0.5f; ranShot4._RandomSpeedMax += 0.5f;
    }

    IEnumerator Stunned()
    {
        bossMovement.PauseMovement();
        baseEnemy.Bob(false, true);
        // Every hit box of the current phase is made invulnerable while the boss is stunned.
        for (int j = 0; j < currentPhase.hitBoxNames.Count; j++)
        {
            ActiveInvulnerableHitBox(currentPhase.hitBoxNames[j]);
        }
        baseEnemy.PlayAnimationState(AnimatorState.Stunned, 0, false, false, false);
        var explode = Pooling.Instance.SpawnObject(bossExplodePhase, myTransform.position, true, "Effects/").GetComponent<ParticleSystem>();
        explode.Play();
        // The pooled explosion is returned once its particle duration has passed.
        Pooling.Instance.ReturnObject(bossExplodePhase, explode.gameObject, explode.main.duration);
        yield return new WaitForSeconds(1f);
        baseEnemy.PlayAnimationState(AnimatorState.Idle);

        // The stun animation lasts 1 s and idle lasts 2 s, so movement and bobbing resume 3 s
        // after the stun starts.
        yield return new WaitForSeconds(2);
        bossMovement.PlayMovement();
        baseEnemy.Bob(true, true);
    }

    IEnumerator DoIntroAndStartPhase1()
    {
        baseEnemy.ExitActionLoop();
        // Waits 4 s after leaving the action loop before the phase starts. The phase 1 loop is
        // started without being awaited, and PhaseEnd's StopAllCoroutines still stops it.
        yield return new WaitForSeconds(4);
        StartPhase();
        StartCoroutine(StartPhase1());
    }

    /// <summary>
    /// call from animation
    /// </summary>
    public void DoActionAttacker(GOLEM_ATTACK_TYPE attackType)
    {
        // Each of the four enum values starts its own coroutine, so several attacks can overlap.
        switch (attackType)
        {
            case GOLEM_ATTACK_TYPE.LEFT_HAND_ATTACK:
                StartCoroutine(ShootHandMeteor(leftHandShots));
                break;
            case GOLEM_ATTACK_TYPE.RIGHT_HAND_ATTACK:
                StartCoroutine(ShootHandMeteor(rightHandShots));
                break;
            case GOLEM_ATTACK_TYPE.MIDDLE_ATTACK:
                StartCoroutine(AttackWave());
                break;
            case GOLEM_ATTACK_TYPE.CLAP_ATTACK:
                StartCoroutine(AttackClap());
                break;
        }
    }

    #region ATTACKERS
    IEnumerator AttackWave()
    {
        // Because the loop is a do-while, three shots go out at 0, 0.2 and 0.4 s, and the
        // coroutine ends at 0.6 s.
        int attackCount = 3;
        do
        {
            InGameSound.Instance.BossRoar(); //audio
            groupShooters["middleShooter"].Shoot();
            attackCount--;
            yield return new WaitForSeconds(0.2f);
        }
        while (attackCount > 0);
    }

    IEnumerator AttackLeftHand()
    {
        // Shot is called every delayShooting seconds until the summed time reaches timeAttack1.
        // With 0.3 and 2 that is seven calls, since 6 × 0.3 = 1.8 is still below 2.
        float timeShooting = 0;
        do
        {
            InGameSound.Instance.BossAsteroidThrough();
            timeShooting += delayShooting;
            groupShooters["leftHandShooter"].Shot();
            yield return new WaitForSeconds(delayShooting);
        }
        while (timeShooting < timeAttack1);
    }

    IEnumerator AttackRightHand()
    {
        float timeShooting = 0;
        do
        {
            InGameSound.Instance.BossAsteroidThrough();
            timeShooting += delayShooting;
            groupShooters["rightHandShooter"].Shot();
            yield return new WaitForSeconds(delayShooting);
        } while (timeShooting < timeAttack2);
    }

    IEnumerator AttackClap()
    {
        // With a 0.7 s delay and timeAttack4 = 2, the loop runs three times (0.7, 1.4, 2.1). Each
        // Shoot call picks the least-used idle child of each group, with no warning.
        float timeShooting = 0;
        float clapDelay = 0.7f;
        do
        {
            InGameSound.Instance.BossAsteroidFallDown();
            timeShooting += clapDelay;
            groupShooters["leftUpShooter"].Shoot(); // apply each shooter have 2 gun left and right.
            groupShooters["rightUpShooter"].Shoot();
            yield return new WaitForSeconds(clapDelay);
        } while (timeShooting < timeAttack4);
    }

    IEnumerator ShootHandMeteor(UbhBaseShot[] shots)
    {
        // Every shot fires in the same frame, and the coroutine ends after a single yield.
        for (int i = 0; i < shots.Length; ++i)
        {
            shots[i].Shot();
        }
        yield return null;
    }
    #endregion

    public override void TakeDamage(float damage)
    {
        base.TakeDamage(damage);
        // The hit sound plays after the base damage handling runs.
        InGameSound.Instance.BossGetHit();
    }

    public override void HitBoxBroken(Transform damagedPart, BossHitBox hitBox)
    {
        base.HitBoxBroken(damagedPart, hitBox);
        InGameSound.Instance.BossPartExplode();
    }
}

/// <summary>
/// EventAniCatcher's animation-event methods pass these values to DoActionAttacker.
/// </summary>
public enum GOLEM_ATTACK_TYPE
{
    LEFT_HAND_ATTACK,
    RIGHT_HAND_ATTACK,
    MIDDLE_ATTACK,
    CLAP_ATTACK
}
