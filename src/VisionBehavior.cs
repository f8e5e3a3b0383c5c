/*
 * Runs a three-phase boss fight on top of MobBehavior. StartNewPhase starts the next phase's
 * coroutine, which on phases two and three stuns the boss first, then launches looping attacks
 * that run until PhaseEnd stops all coroutines. Attack1 fires two aiming guns that LateUpdate
 * keeps pointed at the ship. Attack2 readies the VisionBlade, whose return calls BladeComeBack
 * here, while DropBlade performs the throw. Attack3 draws lightning into a spawn point and
 * releases an electric bullet. SetBossScaling interpolates the bullet count, blade speed and
 * Attack3 cooldown from the "Vision" scaling row.
 */
using DG.Tweening;
using SimpleJSON;
using System;
using System.Collections;
using UnityEngine;
public class VisionBehavior : MobBehavior
{
    // Boss specific stat
    [SerializeField] private float bladeSpeed = 12;
    /// <summary>
    /// Speed for each Attack3 bullet. SetBossScaling leaves it unchanged.
    /// </summary>
    [SerializeField] private float electricBallSpeed = 10;

    /// <summary>
    /// Kept as a float because it comes from interpolation. Attack1 truncates it, so 5.9 sets each
    /// gun to 5 bullets.
    /// </summary>
    private float attack1bulletNumber = 5;
    /// <summary>
    /// Read once when Attack3 is started, so a later scaling change does not reach a running loop.
    /// </summary>
    private float attack3CoolDown = 3;

    // Animation Clip
    [SerializeField] private AnimationClip deadAnim;
    /// <summary>
    /// Its length sets how long Stunned holds the stunned pose.
    /// </summary>
    [SerializeField] private AnimationClip stunAnim;

    [SerializeField] private Transform leftGun;
    [SerializeField] private Transform rightGun;

    [SerializeField] private Transform electricSpawnPoint;

    // Blade
    [SerializeField] private VisionBlade visionBlade;

    // Magnetic Beam
    [SerializeField] private Transform leftCharge;
    [SerializeField] private Transform rightCharge;

    /// <summary>
    /// Set by Attack1 and cleared by PhaseEnd and BossDie. While set, LateUpdate re-aims both guns
    /// at the ship every frame.
    /// </summary>
    private bool attack1InAction;

    /// <summary>
    /// Needs at least two entries: Attack1 plays the first two at each volley.
    /// </summary>
    [SerializeField] ParticleSystem[] particleSystemAttack1;

    protected override void Start()
    {
        base.Start();
    }

    private void LateUpdate()
    {
        if (attack1InAction)
        {
            Static.LookAtDirection2DPlus90(leftGun, GameController.Instance.ShipTransform.position);
            Static.LookAtDirection2DPlus90(rightGun, GameController.Instance.ShipTransform.position);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    public override void SetBossScaling(DifficultScaling difficultScaling, float myDifficult)
    {
        base.SetBossScaling(difficultScaling, myDifficult);

        // The first row whose boss_name equals "Vision" supplies all three stat ranges, and any
        // later match is ignored.
        var data = (JSONNode)null;

        for (int i = 0; i < GameData.Instance.bossScalings.Count; i++)
        {
            var info = GameData.Instance.bossScalings[i];

            if (info["boss_name"].Value.Equals("Vision"))
            {
                data = info;
                break;
            }
        }

        // Each stat places myDifficult within the min and max boss difficulty and takes the
        // matching value from the row's min and max through Static.DifficultStatCalculate.
        attack1bulletNumber = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
            data["attack1_bulletnum_min"].AsFloat, data["attack1_bulletnum_max"].AsFloat);

        bladeSpeed = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
            data["blade_speed_min"].AsFloat, data["blade_speed_max"].AsFloat);

        attack3CoolDown = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
            data["attack3_cooldown_min"].AsFloat, data["attack3_cooldown_max"].AsFloat);
    }

    #region Behavior
    public override void SpawnBoss()
    {
        base.SpawnBoss();

        if (baseEnemy)
        {
            animator.enabled = true;
            baseEnemy.PlayAnimationState(AnimatorState.Action, 1);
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
        // currentPhaseIndex is zero-based here: index 0 starts Phase1Action, and an index outside
        // 0 to 2 starts nothing.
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

        attack1InAction = false;

        // This ends every looping attack and any phase coroutine still waiting. That is why the
        // blade, flying flag, animation and Attack3 visuals are reset by hand after it.
        StopAllCoroutines();
        visionBlade.TurnBack();
        animator.SetBool("Flying", false);

        baseEnemy.PlayAnimationState(AnimatorState.Idle);

        CancelAllAttack3();
    }

    protected override void BossDie()
    {
        base.BossDie();

        attack1InAction = false;

        StartCoroutine(DeadAnimation());

        QuestDataCollection.Instance.KillBoss();
    }

    IEnumerator DeadAnimation()
    {
        bossMovement.StopMovement();

        baseEnemy.PlayAnimationState(AnimatorState.Dead);

        CameraShake.Instance.Shake(4.4f, 0.1f);
        ParticleSystem explode1 = Pooling.Instance.SpawnObject(bossExplodeDie1, myTransform.position, true, "Effects/").GetComponent<ParticleSystem>();
        explode1.Play();
        Pooling.Instance.ReturnObject(bossExplodeDie1, explode1.gameObject, explode1.main.duration);

        // Gold drops and the boss is removed only after 0.55 + 3.85 = 4.4 s, plus the second
        // explosion's duration.
        yield return new WaitForSeconds(0.55f);
        InGameSound.Instance.BossExplodeDead();
        yield return new WaitForSeconds(3.85f);

        CameraShake.Instance.Shake(1f, 0.2f);
        ParticleSystem explode2 = Pooling.Instance.SpawnObject(bossExplodeDie2, myTransform.position, true, "Effects/").GetComponent<ParticleSystem>();
        explode2.Play();
        GameController.Instance.DropGold(baseEnemy, baseEnemy.myTransform.position);
        // The second explosion is already placed at the old position, so moving the body to y = 15
        // does not move it.
        myTransform.position = new Vector3(0f, 15f, 0);
        Pooling.Instance.ReturnObject(bossExplodeDie2, explode2.gameObject, explode2.main.duration);
        yield return new WaitForSeconds(explode2.main.duration);

        GameController.Instance.RemoveEnemy(baseEnemy, true);
    }

    IEnumerator Stunned()
    {
        bossMovement.PauseMovement();
        baseEnemy.Bob(false, true);

        for (int i = 0; i < currentPhase.hitBoxNames.Count; i++)
        {
            ActiveInvulnerableHitBox(currentPhase.hitBoxNames[i]);
        }

        baseEnemy.PlayAnimationState(AnimatorState.Stunned);

        ParticleSystem explode = Pooling.Instance.SpawnObject(bossExplodePhase, myTransform.position, true, "Effects/").GetComponent<ParticleSystem>();
        explode.Play();
        Pooling.Instance.ReturnObject(bossExplodePhase, explode.gameObject, explode.main.duration);

        // The whole stun is the clip length plus 0.5 s of idle before movement and bobbing resume.
        yield return new WaitForSeconds(stunAnim.length);
        baseEnemy.PlayAnimationState(AnimatorState.Idle);
        yield return new WaitForSeconds(0.5f);

        bossMovement.PlayMovement();
        baseEnemy.Bob();
    }
    #endregion

    #region Interactions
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

    #region Phase Behaviors
    IEnumerator Phase1Action()
    {
        baseEnemy.ExitActionLoop();

        // Phase 1 waits 3 s before StartPhase. Attack2 then starts 1.5 s after Attack1 and waits
        // another second inside before its first throw.
        yield return new WaitForSeconds(0.5f * 6);

        StartPhase();

        StartCoroutine(Attack1(0.75f));

        yield return new WaitForSeconds(0.5f * 3);

        StartCoroutine(Attack2(3f));

        yield return null;
    }

    IEnumerator Phase2Action()
    {
        // Yielding the started coroutine makes the phase wait for Stunned to finish before
        // StartPhase and the attacks.
        yield return StartCoroutine(Stunned());

        StartPhase();

        StartCoroutine(Attack1(0.75f));

        StartCoroutine(Attack3(attack3CoolDown));

        yield return null;
    }

    IEnumerator Phase3Action()
    {
        yield return StartCoroutine(Stunned());

        StartPhase();

        StartCoroutine(Attack1(1f));

        yield return new WaitForSeconds(0.5f * 3);

        StartCoroutine(Attack2(4f));

        StartCoroutine(Attack3(attack3CoolDown));

        yield return null;
    }

    IEnumerator Attack1(float coolDown)
    {
        attack1InAction = true;

        guns["LRandomAimingShot"]._BulletNum = (int)attack1bulletNumber;
        guns["RRandomAimingShot"]._BulletNum = (int)attack1bulletNumber;

        while (true)
        {
            particleSystemAttack1[0].Play();
            particleSystemAttack1[1].Play();

            guns["LRandomAimingShot"].Shot();
            guns["RRandomAimingShot"].Shot();
            // The cooldown counts from when both guns stop shooting, so volleys never overlap.
            yield return new WaitUntil(() => !guns["LRandomAimingShot"].IsShooting && !guns["RRandomAimingShot"].IsShooting);
            yield return new WaitForSeconds(coolDown);
        }
    }


    IEnumerator Attack2(float coolDown)
    {
        yield return new WaitForSeconds(0.5f * 2);

        while (true)
        {
            baseEnemy.PlayAnimationState(AnimatorState.Action, 2, loop: false, exitLoop: true);
            visionBlade.BladePrepairtoThrow(0.5f);
            animator.SetBool("Flying", true);

            // Cleared here and set true by VisionBlade when it returns, so each cycle waits for
            // the whole throw and then the cooldown.
            visionBlade.bladeReady = false;
            yield return new WaitUntil(() => visionBlade.bladeReady == true);
            yield return new WaitForSeconds(coolDown);
        }
    }

    /// <summary>
    /// Throws the blade at the scaled bladeSpeed. Attack2 itself only prepares the blade and plays
    /// the throw animation.
    /// </summary>
    public void DropBlade()
    {
        visionBlade.Throw(bladeSpeed);
    }

    /// <summary>
    /// VisionBlade calls this with the default true on each return. With false it does nothing.
    /// </summary>
    public void BladeComeBack(bool playAnim = true)
    {
        if (playAnim)
        {
            animator.SetBool("Flying", false);
            baseEnemy.PlayAnimationState(AnimatorState.Action, 3, loop: false, exitLoop: false);
        }
    }

    IEnumerator Attack3(float coolDown)
    {
        while (true)
        {
            leftCharge.gameObject.SetActive(true);
            rightCharge.gameObject.SetActive(true);

            LineRenderer leftLightning = leftCharge.GetChild(0).GetComponent<LineRenderer>();
            LineRenderer rightLightning = rightCharge.GetChild(0).GetComponent<LineRenderer>();

            electricSpawnPoint.GetChild(0).gameObject.SetActive(true);

            // For 0.8 s both lightning lines are redrawn every frame from the charge points to the
            // spawn point, so they follow the moving boss.
            float time = 0.8f;
            float currentTime = 0;

            do
            {
                yield return new WaitForEndOfFrame();
                currentTime += Time.deltaTime;
                leftLightning.SetPositions(new Vector3[] { leftCharge.position, electricSpawnPoint.position });
                rightLightning.SetPositions(new Vector3[] { rightCharge.position, electricSpawnPoint.position });
            } while (currentTime < time);

            electricSpawnPoint.GetChild(1).gameObject.SetActive(true);

            // The second spawn-point child stays on for one more second, then every charge visual
            // is hidden and the ball fires downward.
            yield return new WaitForSeconds(0.5f * 2);

            leftCharge.gameObject.SetActive(false);
            rightCharge.gameObject.SetActive(false);

            electricSpawnPoint.GetChild(0).gameObject.SetActive(false);
            electricSpawnPoint.GetChild(1).gameObject.SetActive(false);

            Bullet bullet = Pooling.Instance.SpawnObject("VisionElectricBullet", "Bullets/BossBullet/").GetComponent<Bullet>();
            bullet.myTransform.position = electricSpawnPoint.position;
            bullet.Setup(Vector2.down, electricBallSpeed, 10);

            yield return new WaitForSeconds(coolDown);
        }
    }

    /// <summary>
    /// Hides the four objects Attack3 turns on, because stopping its coroutine mid-charge leaves
    /// them active.
    /// </summary>
    void CancelAllAttack3() // Use when Boss end phase
    {
        leftCharge.gameObject.SetActive(false);
        rightCharge.gameObject.SetActive(false);

        electricSpawnPoint.GetChild(0).gameObject.SetActive(false);
        electricSpawnPoint.GetChild(1).gameObject.SetActive(false);
    }
    #endregion
}
