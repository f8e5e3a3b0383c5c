/*
 * Drives a three-phase boss. SpawnBoss installs the phase-1 animator overrides and plays the intro
 * action. SetBossScaling replaces the saw and energy-blast timings with values read from the
 * boss's JSON scaling entry. StartNewPhase launches one phase coroutine chosen from
 * currentPhaseIndex. Phases 2 and 3 first run Stunned, which plays a stun clip and a transition
 * clip and swaps in that phase's idle clip, then call StartPhase and start endless attack loops.
 * Those loops run until PhaseEnd calls StopAllCoroutines, and BossDie starts a timed explosion
 * sequence that drops gold and removes the enemy.
 */
using System.Collections;
using DG.Tweening;
using SimpleJSON;
using UnityEngine;
using Random = UnityEngine.Random;

public class MegaSawBehavior : MobBehavior
{
    [SerializeField] private AnimationClip deadAnim;
    [SerializeField] private AnimationClip startIntro;
    [SerializeField] private AnimationClip[] startPhaseAnims;
    [SerializeField] private AnimationClip[] idleAnims;
    [SerializeField] private AnimationClip[] stunAnims;
    [SerializeField] private Transform[] rocketShootPoints;
    [SerializeField] private Transform[] energyBlastShootPoints;
    [SerializeField] private Transform sawShootPoint;
    [SerializeField] private UbhBaseShot[] randomShots;
    /// <summary>
    /// SetBossScaling overwrites this Inspector value with the JSON saw_speed pair, and Attack1
    /// gives it to every saw.
    /// </summary>
    [SerializeField] private float sawSpeed;
    [SerializeField] private ParticleSystem[] attack2ChargeEffects;
    [SerializeField] private ParticleSystem[] attack3ChargeEffects;

    /// <summary>
    /// These are defaults that SetBossScaling overwrites. P2 and P3 are the saw (Attack1) intervals
    /// for phases 2 and 3, and the eb values are the energy-blast (Attack4) intervals for phases 1
    /// and 3.
    /// </summary>
    private float sawCoolDownP2 = 4f;
    private float sawCoolDownP3 = 3f;
    private float ebCoolDownP1 = 3f;
    private float ebCoolDownP3 = 2f;

    protected override void Start()
    {
        base.Start();
    }

    public override void SpawnBoss()
    {
        base.SpawnBoss();
        if (baseEnemy)
        {
            animator.enabled = true;
            SetPhase1Animation();
            // Action state 1 is the Action1 slot, which SetDefaultAnim fills with startIntro, so
            // the overrides must be installed before this call.
            baseEnemy.PlayAnimationState(AnimatorState.Action, 1, true, true, true);
        }
    }

    public override void SetBossScaling(DifficultScaling difficultScaling, float myDifficult)
    {
        base.SetBossScaling(difficultScaling, myDifficult);
        JSONNode jsonScaling = null;
        // The first entry whose boss_name is exactly MegaSaw is used, and any later entries with
        // that name are ignored.
        for (int i = 0; i < GameData.Instance.bossScalings.Count; i++)
        {
            var scaling = GameData.Instance.bossScalings[i];
            if (scaling["boss_name"].Value.Equals("MegaSaw"))
            {
                jsonScaling = scaling;
                break;
            }
        }

        // Each stat is computed from myDifficult, the boss difficulty bounds and that stat's
        // min/max pair in the JSON. The keys are matched exactly as written, and their case
        // differs between stats (saw_cooldownP2 versus eb_cooldownp1).
        sawCoolDownP2 = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult,
            difficultScaling.maxBossDifficult, jsonScaling["saw_cooldownP2_min"].AsFloat,
            jsonScaling["saw_cooldownP2_max"].AsFloat);
        sawCoolDownP3 = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult,
            difficultScaling.maxBossDifficult, jsonScaling["saw_cooldownP3_min"].AsFloat,
            jsonScaling["saw_cooldownP3_max"].AsFloat);
        sawSpeed = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult,
            difficultScaling.maxBossDifficult, jsonScaling["saw_speed_min"].AsFloat,
            jsonScaling["saw_speed_max"].AsFloat);

        ebCoolDownP1 = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult,
            difficultScaling.maxBossDifficult, jsonScaling["eb_cooldownp1_min"].AsFloat,
            jsonScaling["eb_cooldownp1_max"].AsFloat);
        ebCoolDownP3 = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult,
            difficultScaling.maxBossDifficult, jsonScaling["eb_cooldownp3_min"].AsFloat,
            jsonScaling["eb_cooldownp3_max"].AsFloat);
    }

    public override void StartBehavior()
    {
        base.StartBehavior();
        bossMovement.StartMovement(BossMovementType.Swing);
        baseEnemy.Bob(true, false);
    }

    public override void StartNewPhase()
    {
        // currentPhaseIndex is zero-based, so index 0 starts Phase1Action and an index outside 0–2
        // starts nothing.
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
        // This ends every attack loop and any phase coroutine still running on this component, so
        // the next phase starts with only its own loops.
        StopAllCoroutines();
        baseEnemy.PlayAnimationState(AnimatorState.Idle);
    }

    protected override void BossDie()
    {
        base.BossDie();
        StartCoroutine(DeadAnimation());
        QuestDataCollection.Instance.KillBoss();
    }

    /// <summary>
    /// Timing from death: the first explosion and a 4.4 s shake start at once, and the explode
    /// sound plays at 0.55 s. The second explosion, gold drop and move come at 4.4 s (0.55 + 3.85),
    /// and the enemy is removed one explode2 duration after that.
    /// </summary>
    private IEnumerator DeadAnimation()
    {
        bossMovement.StopMovement();
        baseEnemy.PlayAnimationState(AnimatorState.Dead);
        CameraShake.Instance.Shake(4.4f, 0.1f);
        var explode1 = Pooling.Instance.SpawnObject(bossExplodeDie1, myTransform.position, true, "Effects/")
            .GetComponent<ParticleSystem>();
        explode1.Play();
        // The effect goes back to the pool after its own main duration while this coroutine
        // carries on.
        Pooling.Instance.ReturnObject(bossExplodeDie1, explode1.gameObject, explode1.main.duration);
        yield return new WaitForSeconds(0.55f);
        InGameSound.Instance.BossExplodeDead();
        yield return new WaitForSeconds(3.85f);
        CameraShake.Instance.Shake(1f, 0.2f);
        var explode2 = Pooling.Instance.SpawnObject(bossExplodeDie2, myTransform.position, true, "Effects/")
            .GetComponent<ParticleSystem>();
        explode2.Play();
        GameController.Instance.DropGold(baseEnemy, baseEnemy.myTransform.position);
        // explode2 was spawned at the position from before this move.
        myTransform.position = new Vector3(0, 15f, 0);
        Pooling.Instance.ReturnObject(bossExplodeDie2, explode2.gameObject, explode2.main.duration);
        yield return new WaitForSeconds(explode2.main.duration);
        GameController.Instance.RemoveEnemy(baseEnemy, true);
    }

    /// <summary>
    /// Each phase setter wraps whichever controller is currently assigned in a new override
    /// controller and fills the shared slots. The three setters differ only in the Idle clip, using
    /// idleAnims index 0, 1 or 2.
    /// </summary>
    private void SetPhase1Animation()
    {
        var aoc = new AnimatorOverrideController(animator.runtimeAnimatorController);
        aoc.name = "MegaSawAnimator";
        SetDefaultAnim(ref aoc);
        aoc["Idle"] = idleAnims[0];
        animator.runtimeAnimatorController = aoc;
    }

    private void SetPhase2Animation()
    {
        var aoc = new AnimatorOverrideController(animator.runtimeAnimatorController);
        aoc.name = "MegaSawAnimator";
        SetDefaultAnim(ref aoc);
        aoc["Idle"] = idleAnims[1];
        animator.runtimeAnimatorController = aoc;
    }

    private void SetPhase3Animation()
    {
        var aoc = new AnimatorOverrideController(animator.runtimeAnimatorController);
        aoc.name = "MegaSawAnimator";
        SetDefaultAnim(ref aoc);
        aoc["Idle"] = idleAnims[2];
        animator.runtimeAnimatorController = aoc;
    }

    /// <summary>
    /// Fills the slots shared by all phases. Action1 is the intro, and ActionEnd1 is
    /// startPhaseAnims[0], whose length Phase1Action waits out. Action2 and Action3 are the
    /// transitions Stunned plays, followed by the death clip and two stun clips, so startPhaseAnims
    /// needs three entries and stunAnims needs two.
    /// </summary>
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
    /// Pauses movement and bobbing, then waits out the chosen stun clip. For changeAnimIndex 2 or 3
    /// it also plays that phase's transition action and installs its idle set, while the default of
    /// 1 skips the transition. Hit boxes are handled and movement resumes only after every wait.
    /// </summary>
    private IEnumerator Stunned(int stunAnimIndex, int changeAnimIndex = 1)
    {
        bossMovement.PauseMovement();
        baseEnemy.Bob(false, true);
        baseEnemy.PlayAnimationState(AnimatorState.Stunned, stunAnimIndex, false, false, false);
        var explode = Pooling.Instance.SpawnObject(bossExplodePhase, myTransform.position, true, "Effects/")
            .GetComponent<ParticleSystem>();
        explode.Play();
        Pooling.Instance.ReturnObject(bossExplodePhase, explode.gameObject, explode.main.duration);
        // The wait reads the clip length from stunAnims, so stunAnimIndex must be valid there; the
        // shown callers pass 0 or 1.
        yield return new WaitForSeconds(stunAnims[stunAnimIndex].length);
        if (changeAnimIndex == 2)
        {
            // Action state 2 plays startPhaseAnims[1] through the Action2 override, and the wait
            // below matches that clip's length.
            baseEnemy.PlayAnimationState(AnimatorState.Action, 2, true, false, false);
            yield return new WaitForSeconds(startPhaseAnims[1].length);
            // The idle set is swapped only after the transition has played, and only then is the
            // action loop left.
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

        // Each hit box name of the current phase goes to ActiveInvulnerableHitBox only once the
        // stun and any transition are over.
        foreach (var hit in currentPhase.hitBoxNames)
        {
            ActiveInvulnerableHitBox(hit);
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

    #region Phases

    /// <summary>
    /// Leaves the intro action loop and waits the ActionEnd1 clip length plus 0.5 s. It then starts
    /// two loops: random shots with a 2 s gap after each volley, and energy blasts at ebCoolDownP1.
    /// </summary>
    private IEnumerator Phase1Action()
    {
        baseEnemy.ExitActionLoop();
        yield return new WaitForSeconds(startPhaseAnims[0].length + .5f);
        StartPhase();
        StartCoroutine(Attack2(2f));
        StartCoroutine(Attack4(ebCoolDownP1));
    }

    private IEnumerator Phase2Action()
    {
        // Yielding on the started coroutine holds StartPhase and the attacks until the stun and
        // the phase 2 transition have finished.
        yield return StartCoroutine(Stunned(0, 2));
        StartPhase();
        // Phase 2 combines saws at sawCoolDownP2, the random-shot cycle with a 5 s gap, and
        // four-rocket volleys.
        StartCoroutine(Attack1(sawCoolDownP2));
        StartCoroutine(Attack2(5f));
        StartCoroutine(Attack3(2f, 4));
    }

    private IEnumerator Phase3Action()
    {
        yield return StartCoroutine(Stunned(1, 3));
        StartPhase();
        // Phase 3 drops the random shots and pairs saws at sawCoolDownP3 and rockets with energy
        // blasts at ebCoolDownP3.
        StartCoroutine(Attack1(sawCoolDownP3));
        StartCoroutine(Attack3(2f, 4));
        StartCoroutine(Attack4(ebCoolDownP3));
    }

    /// <summary>
    /// Fires once straight away, then every coolDown seconds, until PhaseEnd stops it.
    /// </summary>
    private IEnumerator Attack1(float coolDown)
    {
        while (true)
        {
            var saw = Pooling.Instance.SpawnObject("BouncingSaw", "Bullets/BossBullet/").GetComponent<BouncingSaw>();
            saw.myTransform.position = sawShootPoint.position;
            // The direction comes from the ship's position when the saw spawns, so the saw aims
            // where the ship was at that moment.
            saw.Setup((GameController.Instance.ShipTransform.position - sawShootPoint.position).normalized, sawSpeed,
                10f);
            yield return new WaitForSeconds(coolDown);
        }
    }

    /// <summary>
    /// count cycles through 0, 1 and 2: volley 0 fires randomShots[0], volley 1 fires
    /// randomShots[1], and volley 2 charges and fires both together. Each volley charges for 0.5 s,
    /// waits until its shots are done, then waits coolDown, so with coolDown 2 each of the three
    /// volleys takes at least 2.5 s. Both arrays need at least two entries.
    /// </summary>
    private IEnumerator Attack2(float coolDown)
    {
        int count = 0;
        while (true)
        {
            if (count == 2)
            {
                attack2ChargeEffects[0].Play();
                attack2ChargeEffects[1].Play();
                yield return new WaitForSeconds(0.5f);
                attack2ChargeEffects[0].Stop();
                attack2ChargeEffects[1].Stop();
                randomShots[0].Shot();
                randomShots[1].Shot();
                // Setting count to -1 lets the count++ below bring it back to 0 for the next
                // cycle.
                count = -1;
                yield return new WaitUntil(() => !randomShots[0].IsShooting && !randomShots[1].IsShooting);
            }
            else
            {
                attack2ChargeEffects[count].Play();
                yield return new WaitForSeconds(0.5f);
                attack2ChargeEffects[count].Stop();
                randomShots[count].Shot();
                // The lambda reads count every frame, but count changes only after this wait, so
                // it checks the shot just fired.
                yield return new WaitUntil(() => !randomShots[count].IsShooting);
            }

            count++;
            yield return new WaitForSeconds(coolDown);
        }
    }

    /// <summary>
    /// Fires rocketCount missiles in order from rocketShootPoints. Each comes after a 0.5 s charge
    /// on the matching effect and is followed by a 0.25 s gap, and then the loop waits coolDown.
    /// With 4 rockets and coolDown 2, a cycle lasts 4 × 0.75 + 2 = 5 s, and both arrays need at
    /// least rocketCount entries.
    /// </summary>
    private IEnumerator Attack3(float coolDown, int rocketCount)
    {
        while (true)
        {
            for (int i = 0; i < rocketCount; i++)
            {
                attack3ChargeEffects[i].Play();
                yield return new WaitForSeconds(.5f);
                attack3ChargeEffects[i].Stop();
                var diveMissile = Pooling.Instance.SpawnObject("MegaSawMissile", "Bullets/BossBullet/")
                    .GetComponent<DiveMissile>();
                diveMissile.myTransform.position = rocketShootPoints[i].position;
                // The missile receives the ship's transform rather than a fixed position, along
                // with a downward start direction.
                diveMissile.Shoot(GameController.Instance.ShipTransform, Vector2.down, 0f);
                yield return new WaitForSeconds(.25f);
            }

            yield return new WaitForSeconds(coolDown);
        }
    }

    /// <summary>
    /// Each round picks a shoot point at random; the int overload of Random.Range excludes the
    /// upper bound, so any index from 0 to Length - 1 can be chosen. It plays the charge effect on
    /// that point's first child and waits its main duration. It then fires a blast straight down at
    /// speed 2 for 10 damage.
    /// </summary>
    private IEnumerator Attack4(float coolDown)
    {
        while (true)
        {
            var shootPoint = energyBlastShootPoints[Random.Range(0, energyBlastShootPoints.Length)];
            var chargeFX = shootPoint.GetChild(0).GetComponent<ParticleSystem>();
            chargeFX.Play();
            yield return new WaitForSeconds(chargeFX.main.duration);
            var bullet = Pooling.Instance.SpawnObject("MegaSawBlastBullet", "Bullets/BossBullet/")
                .GetComponent<EnergyBlastBullet>();
            bullet.myTransform.position = shootPoint.position;
            bullet.Setup(Vector2.down, speed: 2, damage: 10f);
            yield return new WaitForSeconds(coolDown);
        }
    }

    #endregion
}
