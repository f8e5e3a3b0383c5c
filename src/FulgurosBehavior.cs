using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Fires circle, spiral and random aimed shots in every phase. From phase 2 a shield joins per
/// phase, swapping sides and linking to the boss with lightning.
/// </summary>
public class FulgurosBehavior : MobBehavior
{
    #region attributes

    /// <summary>
    /// All stun animations. [0] : between 100% hp and 75% hp [1] : between 75% and 30% of hp
    /// </summary>
    [SerializeField] private AnimationClip[] stunAnims;

    /// <summary>
	/// All phase spawn animations
	/// </summary>
	[SerializeField] private AnimationClip[] phase1Anims; // Phase 1 animation

    /// <summary>
    /// Phase 2 animation
    /// </summary>
    [SerializeField] private AnimationClip[] phase2Anims;

    /// <summary>
    /// Phase 3 animation
    /// </summary>
    [SerializeField] private AnimationClip[] phase3Anims;

    /// <summary>
    /// All Default animations for all phases. [0] : Action1 [1] : ActionEnd1 [2] : Die [3] : Stun1 [4] : Stun2]
    /// </summary>
    [SerializeField] private AnimationClip[] defaultAnims;

    /// <summary>
    /// The class that controls the light beam from the boss to the left shield
    /// </summary>
    [SerializeField] private LightBeam lightBeam;

    /// <summary>
    /// The class that controls the light beam from left shield to right shield
    /// </summary>
    [SerializeField] private LightBeam lightBeamLeft;

    /// <summary>
    /// The class that controls the light beam from right shield back to the boss
    /// </summary>
    [SerializeField] private LightBeam lightBeamRight;

    /// <summary>
    /// The charge effect of musso class boss's attack1
    /// </summary>
    [SerializeField] private GameObject attack1Charge;

    /// <summary>
    /// The transform position of stike positions
    /// </summary>
    [SerializeField] private Transform strikePoint;

    /// <summary>
    /// The management of random aiming shot
    /// </summary>
    [SerializeField] private UbhRandomLockOnShot randomAimingShot;

    /// <summary>
    /// The management of left spiral shot
    /// </summary>
    [SerializeField] private UbhCircleShot circleShot1;

    /// <summary>
    /// The management of right spiral shot
    /// </summary>
    [SerializeField] private UbhCircleShot circleShot2;

    /// <summary>
    /// The left Shield of Fulguros
    /// </summary>
    [SerializeField] private FulgurosShatter leftShard;

    /// <summary>
    /// The right shied of Fulguros
    /// </summary>
    [SerializeField] private FulgurosShatter rightShard;

    /// <summary>
    /// If Fulguros doing lightning attack, other attacks should wait until finish.
    /// It prevents making error of shield animation and weird position.
    /// </summary>
    private bool attack4ing;

    /// <summary>
    /// If Fulguros doing shard moving attack, other attacks should wait until finish.
    /// </summary>
    private bool attack3ing;

    /// <summary>
    /// The cooldown of attack1
    /// </summary>
    private float circleShotCoolDown = 5f;

    /// <summary>
    /// The movespeed of attack3
    /// </summary>
    private float shardThrowSpeed = 15f;

    /// <summary>
    /// The cooldown of attack3
    /// </summary>
    private float shardThrowCoolDown = 1f;

    /// <summary>
    /// The cooldown of attack4
    /// </summary>
    private float shardLightningCooldown = 2f;

    #endregion attributes

    /// <summary>
    /// Start is called before the first frame update
    /// </summary>
    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Set boss's scaling and bullet movespeed from the boss scaling data
    /// </summary>
    public override void SetBossScaling(DifficultScaling difficultScaling, float myDifficult)
    {
        base.SetBossScaling(difficultScaling, myDifficult);
        JSONNode bossScaling = null;
        for (var i = 0; i < GameData.Instance.bossScalings.Count; i++)
        {
            var scaling = GameData.Instance.bossScalings[i];

            // The scaling data must hold an entry whose boss_name is "Fulguros", or bossScaling
            // stays null and the first lookup below throws.
            if (scaling["boss_name"].Value.Equals("Fulguros"))
            {
                bossScaling = scaling;
                break;
            }
        }

        circleShotCoolDown = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult,
            difficultScaling.maxBossDifficult, bossScaling["circleshot_cooldown_min"].AsFloat,
            bossScaling["circleshot_cooldown_max"].AsFloat);

        circleShot1._AccelerationSpeed = Static.DifficultStatCalculate(myDifficult,
            difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
            bossScaling["circleshot_bulletaccel_min"].AsFloat, bossScaling["circleshot_bulletaccel_max"].AsFloat);

        randomAimingShot._RandomSpeedMin = Static.DifficultStatCalculate(myDifficult,
            difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
            bossScaling["randomshot_bulletspeedmin_min"].AsFloat,
            bossScaling["randomshot_bulletspeedmin_max"].AsFloat);
        randomAimingShot._RandomSpeedMax = Static.DifficultStatCalculate(myDifficult,
            difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
            bossScaling["randomshot_bulletspeedmax_min"].AsFloat,
            bossScaling["randomshot_bulletspeedmax_max"].AsFloat);

        shardThrowSpeed = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult,
            difficultScaling.maxBossDifficult, bossScaling["shardthrow_movespeed_min"].AsFloat,
            bossScaling["shardthrow_movespeed_max"].AsFloat);

        shardThrowCoolDown = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult,
            difficultScaling.maxBossDifficult, bossScaling["shardthrow_cooldown_min"].AsFloat,
            bossScaling["shardthrow_cooldown_max"].AsFloat);

        shardLightningCooldown = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult,
            difficultScaling.maxBossDifficult, bossScaling["shardlightning_cooldown_min"].AsFloat,
            bossScaling["shardlightning_cooldown_max"].AsFloat);
    }

    /// <summary>
    /// Set the spawn animation
    /// </summary>
    public override void SpawnBoss()
    {
        base.SpawnBoss();
        // Animator setup is skipped when baseEnemy is missing.
        if (baseEnemy)
        {
            animator.enabled = true;
            // The phase 1 overrides must be in place before the spawn action plays.
            SetPhase1Animation();
            // Phase1Action ends this spawn action with ExitActionLoop.
            baseEnemy.PlayAnimationState(AnimatorState.Action, 1, true, true, false);
        }
    }

    /// <summary>
    /// Fulguros startbehavior should make him swing-moving and bobbing
    /// </summary>
    public override void StartBehavior()
    {
        base.StartBehavior();
        bossMovement.StartMovement(BossMovementType.Swing);
        baseEnemy.Bob(true, true);
    }

    /// <summary>
    /// Start the new phase, phase1, phase2, phase3
    /// </summary>
    public override void StartNewPhase()
    {
        // currentPhaseIndex counts from zero, so phases 1 to 3 map to cases 1 to 3.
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
        // StopAllCoroutines stops only this component's coroutines. The guns run their own, so
        // they are stopped one by one below.
        StopAllCoroutines();
        baseEnemy.PlayAnimationState(AnimatorState.Idle);
        baseEnemy.Bob(false, false);
        lightBeam.Cancel();
        randomAimingShot.StopAllCoroutines();
        randomAimingShot.FinishedShot();
        guns["CircleShot1"].StopAllCoroutines();
        guns["CircleShot2"].StopAllCoroutines();
        // A stopped Attack3 or Attack4 never clears its own flag. Resetting both keeps the next
        // phase's loops from waiting on each other forever.
        attack4ing = false;
        attack3ing = false;
    }

    /// <summary>
    /// On boss die, play the dead animation and count the kill
    /// </summary>
    protected override void BossDie()
    {
        base.BossDie();
        StartCoroutine(DeadAnimation());
        QuestDataCollection.Instance.KillBoss();
    }

    #region Animation Setter

    /// <summary>
    /// Change the Default Animation to phase1
    /// </summary>
    private void SetPhase1Animation()
    {
        // Each setter wraps whatever controller the animator holds now. The string keys must name
        // clips of that controller.
        AnimatorOverrideController aoc = new AnimatorOverrideController(animator.runtimeAnimatorController);
        aoc.name = "FulgurosAnimator";
        SetDefaultAnim(ref aoc);
        aoc["Idle"] = phase1Anims[0];
        animator.runtimeAnimatorController = aoc;
    }

    /// <summary>
    /// Change the Default Animation to phase2
    /// </summary>
    private void SetPhase2Animation()
    {
        AnimatorOverrideController aoc = new AnimatorOverrideController(animator.runtimeAnimatorController);
        aoc.name = "FulgurosAnimator";
        SetDefaultAnim(ref aoc);
        aoc["Idle"] = phase2Anims[0];
        animator.runtimeAnimatorController = aoc;
    }

    /// <summary>
    /// Change the Default Animation to phase3
    /// </summary>
    private void SetPhase3Animation()
    {
        AnimatorOverrideController aoc = new AnimatorOverrideController(animator.runtimeAnimatorController);
        aoc.name = "FulgurosAnimator";
        SetDefaultAnim(ref aoc);
        aoc["Idle"] = phase3Anims[0];
        animator.runtimeAnimatorController = aoc;
    }

    /// <summary>
    /// Set Default animation, commonly using phase state of Fulguros
    /// </summary>
    /// <param name="aoc">The controller that setting animation</param>
    private void SetDefaultAnim(ref AnimatorOverrideController aoc)
    {
        // defaultAnims must hold five clips in exactly this order.
        aoc["Action1"] = defaultAnims[0];
        aoc["ActionEnd1"] = defaultAnims[1];
        aoc["Die"] = defaultAnims[2];
        aoc["Stunned"] = defaultAnims[3];
        aoc["Stunned2"] = defaultAnims[4];
    }

    #endregion Animation Setter

    /// <summary>
    /// Enemy dead animation.
    /// The boss explodes, drops gold and the shields go back to the boss
    /// Then, enemy is removed.
    /// </summary>
    /// <returns></returns>
    private IEnumerator DeadAnimation()
    {
        bossMovement.StopMovement();
        baseEnemy.PlayAnimationState(AnimatorState.Dead);
        CameraShake.Instance.Shake(4.4f, 0.1f);
        ParticleSystem explode1 = Pooling.Instance
            .SpawnObject(bossExplodeDie1, myTransform.position, true, "Effects/")
            .GetComponent<ParticleSystem>();
        explode1.Play();
        Pooling.Instance.ReturnObject(bossExplodeDie1, explode1.gameObject, explode1.main.duration);
        
        yield return new WaitForSeconds(0.55f);
        
        InGameSound.Instance.BossExplodeDead();
        yield return new WaitForSeconds(3.85f);
        
        CameraShake.Instance.Shake(1f, 0.2f);
        ParticleSystem explode2 = Pooling.Instance
            .SpawnObject(bossExplodeDie2, myTransform.position, true, "Effects/")
            .GetComponent<ParticleSystem>();
        explode2.Play();
        GameController.Instance.DropGold(baseEnemy, baseEnemy.myTransform.position);
        myTransform.position = new Vector3(0, 15, 0);
        Pooling.Instance.ReturnObject(bossExplodeDie2, explode2.gameObject, explode2.main.duration);
        // The shields are handed back to their parent before the boss is removed.
        leftShard.BackToParent();
        rightShard.BackToParent();
        yield return new WaitForSeconds(explode2.main.duration);
        GameController.Instance.RemoveEnemy(baseEnemy, true);
    }

    #region stun & hitbox

    /// <summary>
    /// First, pause movement while the boss stunned
    /// Second, make the phase's hitboxes invulnerable
    /// Third, play stun animation
    /// Lastly, Resume the movement
    /// </summary>
    /// <returns></returns>
    private IEnumerator Stunned(int stunAnimIndex, int changeAnim = 1)
    {
        bossMovement.PauseMovement();
        for (var i = 0; i < currentPhase.hitBoxNames.Count; i++)
        {
            ActiveInvulnerableHitBox(currentPhase.hitBoxNames[i]);
        }
        // stunAnimIndex picks both the Stunned sub-state and the stunAnims clip whose length is
        // waited on, so the two must line up: 0 for the first stun, 1 for the second.
        baseEnemy.PlayAnimationState(AnimatorState.Stunned, stunAnimIndex, false, false, false);
        ParticleSystem stunExplode = Pooling.Instance
            .SpawnObject(bossExplodePhase, myTransform.position, true, "Effects/")
            .GetComponent<ParticleSystem>();
        stunExplode.Play();
        Pooling.Instance.ReturnObject(bossExplodePhase, stunExplode.gameObject, stunExplode.main.duration);
        // changeAnim 1 keeps the current clip set. Values 2 and 3 swap in the phase 2 or phase 3
        // idle while the stun plays.
        switch (changeAnim)
        {
            case 2:
                SetPhase2Animation();
                break;
            case 3:
                SetPhase3Animation();
                break;
        }
        yield return new WaitForSeconds(stunAnims[stunAnimIndex].length);
        baseEnemy.PlayAnimationState(AnimatorState.Idle);
        // The boss holds Idle for 0.5 s before movement resumes.
        yield return new WaitForSeconds(0.5f);
        bossMovement.PlayMovement();
    }

    /// <summary>
    /// On Taking damage. Fulguros making taking damage sound.
    /// </summary>
    /// <param name="damage"></param>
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
    #endregion

    #region phase action

    private IEnumerator Phase1Action()
    {
        // Ends the spawn action, and the 3 s wait lets it play out before any attack starts.
        baseEnemy.ExitActionLoop();
        yield return new WaitForSeconds(3f);
        StartPhase();
        StartCoroutine(Attack1(circleShotCoolDown, 0.25f));
        StartCoroutine(Attack2(0.5f));
        yield return null;
    }

    /// <summary>
    /// First, make left shard on the boss first position
    /// Second, change animation of state and start action of phase
    /// </summary>
    /// <returns></returns>
    private IEnumerator Phase2Action()
    {
        yield return StartCoroutine(Stunned(0, 2));
        // The left shield is set up only after the stun, so phase 2 begins with one shield.
        leftShard.InitShard(true);
        StartPhase();

        yield return new WaitForSeconds(1f);
        StartCoroutine(Attack1(circleShotCoolDown, 0.5f));
        StartCoroutine(Attack2(0.5f));
        // shard charging
        StartCoroutine(Attack3(shardThrowCoolDown, 1));
        StartCoroutine(Attack4(shardLightningCooldown, 1));
        yield return null;
    }

    /// <summary>
    /// First, make right shard on the boss first position
    /// Second, change animation of state and start action of phase
    /// </summary>
    /// <returns></returns>
    private IEnumerator Phase3Action()
    {
        yield return StartCoroutine(Stunned(1, 3));
        rightShard.InitShard(false);
        StartPhase();

        // Phase 3 attacks start straight after the stun, without phase 2's 1 s delay.
        StartCoroutine(Attack1(circleShotCoolDown, .25f));
        StartCoroutine(Attack2(0.5f));
        // shard charging
        StartCoroutine(Attack3(shardThrowCoolDown, 2));
        StartCoroutine(Attack4(shardLightningCooldown, 2));
        yield return null;
    }

    /// <summary>
    /// Attack1 : getting shield up and shot circle lazers.
    /// </summary>
    /// <param name="coolDown">Laser cooldown</param>
    /// <param name="stepDelay">Two laser timing</param>
    private IEnumerator Attack1(float coolDown, float stepDelay)
    {
        while (true)
        {
            // The cooldown comes first, so the first volley arrives coolDown after the phase
            // starts. One cycle takes coolDown + 0.25 + 1 + stepDelay, so 5 s and 0.25 s give 6.5
            // s.
            yield return new WaitForSeconds(coolDown);
            guns["SpiralRightShot"].Shot();
            guns["SpiralLeftShot"].Shot();
            yield return new WaitForSeconds(0.25f);
            // The charge object shows for the 1 s before the circle shots.
            attack1Charge.SetActive(true);
            yield return new WaitForSeconds(1f);
            attack1Charge.SetActive(false);
            guns["CircleShot1"].Shot();
            yield return new WaitForSeconds(stepDelay);
            guns["CircleShot2"].Shot();
        }
    }

    /// <summary>
    /// Attack2 : shoot the player with random angle bullets
    /// </summary>
    /// <param name="coolDown">cooldown after firing</param>
    /// <returns></returns>
    private IEnumerator Attack2(float coolDown)
    {
        while (true)
        {
            randomAimingShot.Shot();
            yield return new WaitUntil(() => !randomAimingShot.IsShooting);
            // The cooldown counts from the end of the volley.
            yield return new WaitForSeconds(coolDown);
        }
    }

    /// <summary>
    /// Attack3 : shards move to the other side one by one
    /// </summary>
    private IEnumerator Attack3(float coolDown, int shardCount)
    {
        while (true)
        {
            yield return new WaitForSeconds(coolDown);
            // Shield swaps and lightning never overlap. Each waits for the other's flag and sets
            // its own in the same step its wait ends, so the other loop, resumed later on the main
            // thread, sees it.
            yield return new WaitUntil(() => !attack4ing);
            attack3ing = true;
            leftShard.ChangeShardPosition(shardThrowSpeed);
            // The right shield moves only in the two-shield phase, and only when its onTheLeft
            // matches the left shield's. Only the left shield's move is awaited.
            if (shardCount > 1 && leftShard.onTheLeft == rightShard.onTheLeft)
                rightShard.ChangeShardPosition(shardThrowSpeed);
            yield return new WaitUntil(() => !leftShard.changingPosition);
            attack3ing = false;
        }
    }

    /// <summary>
    /// Attack4 : During any phase, shards can get to the boss and firing lightning
    /// </summary>
    /// <param name="coolDown">Cooldown after approach</param>
    /// <param name="shardCount">how many shards are active</param>
    /// <returns></returns>
    private IEnumerator Attack4(float coolDown, int shardCount)
    {
        while (true)
        {
            yield return new WaitForSeconds(coolDown);
            yield return new WaitUntil(() => !attack3ing);
            attack4ing = true;
            yield return StartCoroutine(StrikeLightning(shardCount));
            attack4ing = false;
        }
    }

    /// <summary>
    /// Strike Lightning between the boss and the shards, one beam after another
    /// </summary>
    /// <param name="shardCount">how many shards are active</param>
    /// <returns></returns>
    private IEnumerator StrikeLightning(int shardCount)
    {
        // Movement and bobbing stay off for the whole strike and come back at the end.
        bossMovement.PauseMovement();
        baseEnemy.Bob(false, false);
        // Beams chain from the boss to the left shield, left to right, then right back to the
        // boss, 0.25 s apart. With one shield only the first beam fires. The strike ends when the
        // last beam stops.
        lightBeam.Strike(strikePoint, leftShard.myTransform, true);
        InGameSound.Instance.FulgurosLightBeam();
        yield return new WaitForSeconds(.25f);
        if (shardCount > 1)
        {
            lightBeamLeft.Strike(leftShard.myTransform, rightShard.myTransform, true);
            InGameSound.Instance.FulgurosLightBeam();
            yield return new WaitForSeconds(.25f);
            lightBeamRight.Strike(rightShard.myTransform, strikePoint, true);
            InGameSound.Instance.FulgurosLightBeam();
            yield return new WaitUntil(() => !lightBeamRight.striking);
        }
        else
        {
            yield return new WaitUntil(() => !lightBeam.striking);
        }

        bossMovement.PlayMovement();
        baseEnemy.Bob(true, false);
    }
    #endregion
}
