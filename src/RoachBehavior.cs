/*
 * Runs a three-phase boss. It sets attack timings from difficulty data, plays the intro and
 * phase-change animations, and runs a set of endlessly looping attack coroutines in each phase.
 * StartNewPhase picks a phase coroutine from the phase index. Phases 2 and 3 first wait for
 * Stunned, which swaps the animator's Idle clip and re-arms invulnerable hitboxes before the
 * attacks start. Phase 1 fires spread shots and twin lasers, phase 2 adds egg rain and phase 3
 * adds homing rockets. PhaseEnd stops every coroutine and cancels both lasers, so each phase's
 * attacks end when the phase ends.
 */
using System.Collections; //IEnumerator
using DG.Tweening;
using SimpleJSON;
using UnityEngine;
using Random = UnityEngine.Random;

public class RoachBehavior : MobBehavior
{
    [SerializeField] private AnimationClip deadAnim;

    /// <summary>
    /// SetDefaultAnim binds these clips to animator states. idleAnims needs three clips, one per
    /// phase, and startPhaseAnims and stunAnims are indexed up to 2 and 1.
    /// </summary>
    [SerializeField] private AnimationClip startIntro;
    [SerializeField] private AnimationClip[] startPhaseAnims;
    [SerializeField] private AnimationClip[] idleAnims;

    [SerializeField] private AnimationClip[] stunAnims;

    //Attack1: planet egg, spread
    //Attack2: fast laser, target ship on time
    //Attack3: fragrrain

    [SerializeField] private Transform[] fragSpawnLocations;
    /// <summary>
    /// Both spawn arrays are read at index 0 for the left side and 1 for the right, and each entry
    /// needs a ParticleSystem on its first child.
    /// </summary>
    [SerializeField] private Transform[] rocketSpawnLocations;
    /// <summary>
    /// Used as a pair at indices 0 and 1: StartBehavior enables them, Attack2 aims and fires them,
    /// and PhaseEnd cancels them.
    /// </summary>
    [SerializeField] private LaserBeam[] lasers;
    /// <summary>
    /// Shown for the 1 s charge before each spread shot, then hidden.
    /// </summary>
    [SerializeField] private GameObject attack1Charge;

    /// <summary>
    /// Its first child must carry a ParticleSystem, which plays with every shot.
    /// </summary>
    [SerializeField] private UbhNwayLockOnShot nwayLockOnShot;

    private bool attack1ing;
    private bool attack2ing;
    private bool attack3ing;
    private bool attack4ing;


    /// <summary>
    /// These defaults hold until SetBossScaling overwrites them from the difficulty data.
    /// </summary>
    private float twinlaserWarningTime = 0.5f;
    private float twinlaserVolleyCooldown = 0.5f;
    private float fragrainBulletAmount = 20;
    private float rocketRotateSpeed = 50;

    /// <summary>
    /// One spread-shot cooldown per phase, index 0 to 2. It is created only in SetBossScaling, so
    /// that must run before Phase1Action reads it.
    /// </summary>
    private float[] attack1CoolDowns;
    
    protected override void Start()
    {
        base.Start();
    }
    
    public override void SetBossScaling(DifficultScaling difficultScaling, float myDifficult)
    {
        base.SetBossScaling(difficultScaling, myDifficult);

        JSONNode temp = null;
        // Takes the first scaling entry whose boss_name is Roach. The lookups below read from it
        // with no null check, so such an entry has to exist.
        for (int i = 0; i < GameData.Instance.bossScalings.Count; i++)
        {
            var bossData = GameData.Instance.bossScalings[i];
            if (bossData["boss_name"].Value.Equals("Roach"))
            {
                temp = bossData;
                break;
            }
        }

        attack1CoolDowns = new float[3]; //3 phase
        attack1CoolDowns[0] = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult,
            difficultScaling.maxBossDifficult, temp["spreadbullet_cooldownP1_min"].AsFloat,
            temp["spreadbullet_cooldownP1_max"].AsFloat);
        attack1CoolDowns[1] = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult,
            difficultScaling.maxBossDifficult, temp["spreadbullet_cooldownP2_min"].AsFloat,
            temp["spreadbullet_cooldownP2_max"].AsFloat);
        attack1CoolDowns[2] = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult,
            difficultScaling.maxBossDifficult, temp["spreadbullet_cooldownP3_min"].AsFloat,
            temp["spreadbullet_cooldownP3_max"].AsFloat);

        twinlaserWarningTime = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult,
            difficultScaling.maxBossDifficult, temp["twinlaser_warningtime_min"].AsFloat,
            temp["twinlaser_warningtime_max"].AsFloat);
        twinlaserVolleyCooldown = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult,
            difficultScaling.maxBossDifficult, temp["twinlaser_volleycooldown_min"].AsFloat,
            temp["twinlaser_volleycooldown_max"].AsFloat);

        // Kept as a float, but the phase coroutines cast it to int, which truncates: 17.8 becomes
        // 17 eggs per volley.
        fragrainBulletAmount = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult,
            difficultScaling.maxBossDifficult, temp["fragrain_bulletamount_min"].AsFloat,
            temp["fragrain_bulletamount_max"].AsFloat);
        
        rocketRotateSpeed = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult,
            difficultScaling.maxBossDifficult, temp["rocket_rotatespeed_min"].AsFloat,
            temp["rocket_rotatespeed_max"].AsFloat);
    }

    public override void SpawnBoss()
    {
        base.SpawnBoss();
        if (baseEnemy)
        {
            animator.enabled = true;

            // The override controller has to be in place first so that the Action 1 state plays
            // startIntro.
            SetPhase1Animation();
            baseEnemy.PlayAnimationState(AnimatorState.Action, 1, true, true, false);
        }
    }

    public override void StartBehavior()
    {
        base.StartBehavior();
        bossMovement.StartMovement(BossMovementType.Swing);
        baseEnemy.Bob(true, true);
        
        // The lasers are only switched on here. Attack2 fires and cancels them, but never disables
        // them.
        lasers[0].gameObject.SetActive(true);
        lasers[1].gameObject.SetActive(true);
    }

    public override void StartNewPhase()
    {
        // The phase index counts from zero, so index 1 selects case 2 and Phase2Action. Any index
        // outside 0 to 2 starts nothing.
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
        // This also stops the attack loops and any Stunned or phase coroutine still running.
        StopAllCoroutines();
        baseEnemy.PlayAnimationState(AnimatorState.Idle);
        
        baseEnemy.Bob(false, false);
        
        //laser
        attack3ing = false;
        // Attack2 can be stopped between ShootLaser and CancelLaser, so both beams are cancelled
        // here to keep them from staying active.
        lasers[0].CancelLaser();
        lasers[1].CancelLaser();
    }

    protected override void BossDie()
    {
        base.BossDie();
        
        StartCoroutine(DeadAnimation());
        QuestDataCollection.Instance.KillBoss();
    }

    private IEnumerator DeadAnimation()
    {
        bossMovement.StopMovement();
        baseEnemy.PlayAnimationState(AnimatorState.Dead);

        // The two waits below add up to 4.4 s before the big explosion.
        CameraShake.Instance.Shake(4.4f, 0.1f);

        ParticleSystem explode1 = Pooling.Instance
            .SpawnObject(bossExplodeDie1, myTransform.position, true, "Effects/").GetComponent<ParticleSystem>();
        explode1.Play();
        Pooling.Instance.ReturnObject(bossExplodeDie1, explode1.gameObject, explode1.main.duration);

        //explode sound for each explode1
        yield return new WaitForSeconds(0.55f);
        InGameSound.Instance.BossExplodeDead();

        //big explode
        yield return new WaitForSeconds(3.85f);
        CameraShake.Instance.Shake(1, .2f);

        ParticleSystem explode2 = Pooling.Instance
            .SpawnObject(bossExplodeDie2, myTransform.position, true, "Effects/").GetComponent<ParticleSystem>();
        explode2.Play();
        // Gold drops at the death position before the boss is moved to (0, 15, 0) on the next
        // line.
        GameController.Instance.DropGold(baseEnemy, baseEnemy.myTransform.position);

        myTransform.position = new Vector3(0, 15, 0);

        Pooling.Instance.ReturnObject(bossExplodeDie2, explode2.gameObject, explode2.main.duration);

        // The enemy is removed only after the second explosion's duration has passed.
        yield return new WaitForSeconds(explode2.main.duration);
        
        GameController.Instance.RemoveEnemy(baseEnemy, true);
    }

    private void SetPhase1Animation()
    {
        // Builds a new override controller around the current one and reapplies every default.
        // Only the Idle clip differs between the three phase setters.
        AnimatorOverrideController aoc = new AnimatorOverrideController(animator.runtimeAnimatorController);
        aoc.name = "RoachAnimator";
        SetDefaultAnim(ref aoc);
        aoc["Idle"] = idleAnims[0];
        animator.runtimeAnimatorController = aoc;
    }

    private void SetPhase2Animation()
    {
        AnimatorOverrideController aoc = new AnimatorOverrideController(animator.runtimeAnimatorController);
        aoc.name = "RoachAnimator";
        SetDefaultAnim(ref aoc);
        aoc["Idle"] = idleAnims[1];
        animator.runtimeAnimatorController = aoc;
    }

    private void SetPhase3Animation()
    {
        AnimatorOverrideController aoc = new AnimatorOverrideController(animator.runtimeAnimatorController);
        aoc.name = "RoachAnimator";
        SetDefaultAnim(ref aoc);
        aoc["Idle"] = idleAnims[2];
        animator.runtimeAnimatorController = aoc;
    }

    private void SetDefaultAnim(ref AnimatorOverrideController aoc)
    {
        aoc["Action1"] = startIntro;
        aoc["ActionEnd1"] = startPhaseAnims[0];
        aoc["Action2"] = startPhaseAnims[1];
        aoc["Action3"] = startPhaseAnims[2];
        aoc["Die"] = deadAnim;
        aoc["Stunned"] = stunAnims[0];
        aoc["Stunned2"] = stunAnims[1];
    }

    /// <summary>
    /// Plays the stun clip, waits its length, then plays the phase-change Action clip when
    /// changeAnimIndex is 2 or 3. With the default of 1 the phase change is skipped. Movement and
    /// bobbing resume at the end.
    /// </summary>
    private IEnumerator Stunned(int stunAnimIndex, int changeAnimIndex = 1)
    {
        bossMovement.PauseMovement();
        baseEnemy.Bob(false, true);

        baseEnemy.PlayAnimationState(AnimatorState.Stunned, stunAnimIndex, false, false, false);

        ParticleSystem explode = Pooling.Instance.SpawnObject(bossExplodePhase, myTransform.position, true, "Effects/")
            .GetComponent<ParticleSystem>();
        explode.Play();
        Pooling.Instance.ReturnObject(bossExplodePhase, explode.gameObject, explode.main.duration);

        yield return new WaitForSeconds(stunAnims[stunAnimIndex].length);

        if (changeAnimIndex == 2)
        {
            baseEnemy.PlayAnimationState(AnimatorState.Action, 2, true, false, false);
            // The swap to the next phase's Idle clip waits until the transition clip has finished
            // playing.
            yield return new WaitForSeconds(startPhaseAnims[1].length);
            SetPhase2Animation();
            baseEnemy.ExitActionLoop();
        }
        else if (changeAnimIndex == 3)
        {
            baseEnemy.PlayAnimationState(AnimatorState.Action, 3, true, false, false);
            yield return new WaitForSeconds(startPhaseAnims[2].length);
            SetPhase3Animation();
            baseEnemy.ExitActionLoop();
        }

        //active all invulnerable hitbox when phase ending
        for (int i = 0; i < currentPhase.hitBoxNames.Count; i++)
        {
            ActiveInvulnerableHitBox(currentPhase.hitBoxNames[i]);
        }

        bossMovement.PlayMovement();
        baseEnemy.Bob(true, true);
    }

    public override void TakeDamage(float damage)
    {
        base.TakeDamage(damage);
        InGameSound.Instance.BossGetHit();
    }

    public override void HitBoxBroken(Transform damagedPart, BossHitBox hitBox)
    {
        base.HitBoxBroken(damagedPart, hitBox);
        InGameSound.Instance.BossPartExplode();
    }

    private IEnumerator Phase1Action()
    {
        baseEnemy.ExitActionLoop();

        // Waits the length of startPhaseAnims[0], which SetDefaultAnim binds to ActionEnd1, plus
        // 0.5 s before the phase and its attacks begin.
        yield return new WaitForSeconds(startPhaseAnims[0].length + 0.5f);
        StartPhase();

        StartCoroutine(Attack1(attack1CoolDowns[0]));
        // Phase 1 twin lasers start a volley every 2 s after the previous volley ends. Later
        // phases use 3 s.
        StartCoroutine(Attack2(2));
    }

    private IEnumerator Phase2Action()
    {
        // Waits for the stun and the animation change to finish, so StartPhase runs only after the
        // new Idle clip is set.
        yield return StartCoroutine(Stunned(0, 2));
        StartPhase();

        yield return new WaitForSeconds(1);
        StartCoroutine(Attack1(attack1CoolDowns[1]));
        StartCoroutine(Attack2(3));
        // Eggs come every 4 s between volleys in phase 2 and every 5 s in phase 3.
        StartCoroutine(Attack3(4, (int)fragrainBulletAmount));
    }

    private IEnumerator Phase3Action()
    {
        yield return StartCoroutine(Stunned(1, 3));
        StartPhase();

        yield return new WaitForSeconds(1);
        StartCoroutine(Attack1(attack1CoolDowns[2]));
        StartCoroutine(Attack2(3));
        StartCoroutine(Attack3(5, (int)fragrainBulletAmount));
        // Phase 3 alone fires rockets: six per volley, with 2 s between volleys.
        StartCoroutine(Attack4(2, 6));
    }

    /// <summary>
    /// Each cycle is a 1 s charge, one shot, then the cooldown. A 2 s cooldown gives a shot every 3
    /// s.
    /// </summary>
    private IEnumerator Attack1(float coolDown)
    {
        while (true)
        {
            attack1ing = true;
            attack1Charge.SetActive(true);
            yield return new WaitForSeconds(1);
            attack1Charge.SetActive(false);

            nwayLockOnShot.Shot();
            nwayLockOnShot.transform.GetChild(0).GetComponent<ParticleSystem>().Play();
            attack1ing = false;

            yield return new WaitForSeconds(coolDown);
        }
    }

    private IEnumerator Attack2(float coolDown)
    {
        const int laserShootCount = 3;
        while (true)
        {
            yield return new WaitForSeconds(coolDown);
            attack2ing = true;

            for (int i = 0; i < laserShootCount; i++)
            {
                // The ship position is sampled once per shot, so both beams stay on that spot even
                // if the ship moves.
                Vector3 shipPosition = GameController.Instance.ShipTransform.position;

                Static.LookAtDirection2DMinus90(lasers[0].myTransform, shipPosition);
                lasers[0].ShootLaser(-1, true, twinlaserWarningTime);

                Static.LookAtDirection2DMinus90(lasers[1].myTransform, shipPosition);
                lasers[1].ShootLaser(-1, true, twinlaserWarningTime);

                // The beams are re-aimed every frame for the warning time plus 0.25 s. With a 0.5
                // s warning that is 0.75 s, after which both are cancelled.
                float time = 0.25f + twinlaserWarningTime;
                do
                {
                    Static.LookAtDirection2DMinus90(lasers[0].myTransform, shipPosition);
                    Static.LookAtDirection2DMinus90(lasers[1].myTransform, shipPosition);

                    time -= Time.deltaTime;
                    yield return null;
                } while (time > 0);

                lasers[0].CancelLaser();
                lasers[1].CancelLaser();

                // Three shots make one volley. The volley's cooldown is spent in the
                // WaitForSeconds before the next volley begins.
                yield return new WaitForSeconds(twinlaserVolleyCooldown);
            }


            attack2ing = false;
        }
    }

    private IEnumerator Attack3(float coolDown, int fragCount)
    {
        while (true)
        {
            yield return new WaitForSeconds(coolDown);
            attack3ing = true;
            // The starting side is random. It then alternates with every egg.
            bool toLeft = Random.value < 0.5f;

            for (int i = 0; i < fragCount; i++)
            {
                BulletRoachEgg bulletRoachEgg =
                    Pooling.Instance.SpawnObject("RoachEgg", "Bullets/BossBullet/").GetComponent<BulletRoachEgg>();
                fragSpawnLocations[toLeft ? 0 : 1].GetChild(0).GetComponent<ParticleSystem>().Play();
                bulletRoachEgg.myTransform.position = fragSpawnLocations[toLeft ? 0 : 1].position;

                // The integer Random.Range gives -20 to 89 degrees, mirrored in sign for the
                // right-hand spawn.
                float angle = Random.Range(-20, 90) * (toLeft ? 1 : -1);
                Vector3 initDir = Static.VectorByRotateAngle(angle, Vector3.up);
                // Initial speed is 7.0 to 8.9 in steps of 0.1.
                bulletRoachEgg.Setup(initDir, Random.Range(70, 90) / 10f, 10f);

                toLeft = !toLeft;

                // Eggs are 0.2 s apart, so 20 eggs take 4 s before the cooldown starts.
                yield return new WaitForSeconds(0.2f);
            }

            attack3ing = false;
        }
    }

    private IEnumerator Attack4(float coolDown, int rocketCount)
    {
        while (true)
        {
            yield return new WaitForSeconds(coolDown);
            attack4ing = true;
            // The starting side is random, then alternates. Each rocket gets the difficulty-scaled
            // turn speed and targets the ship.
            bool toLeft = Random.value < 0.5f;

            for (int i = 0; i < rocketCount; i++)
            {
                HeatSeekingMissile missile =
                    Pooling.Instance.SpawnObject("RoachRocket", "Bullets/BossBullet/").GetComponent<HeatSeekingMissile>();
                rocketSpawnLocations[toLeft ? 0 : 1].GetChild(0).GetComponent<ParticleSystem>().Play();
                missile.myTransform.position = rocketSpawnLocations[toLeft ? 0 : 1].position;
                missile.SetRotateSpeed(rocketRotateSpeed);
                missile.Shoot(GameController.Instance.ShipTransform, Vector3.down, 0, false);

                toLeft = !toLeft;

                // Six rockets at 0.5 s intervals take 3 s per volley.
                yield return new WaitForSeconds(0.5f);
            }

            attack4ing = false;
        }
    }
}
