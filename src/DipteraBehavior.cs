/*
 * Runs the Diptera boss fight on top of MobBehavior. Difficulty scaling fills per-phase timing
 * arrays, StartNewPhase launches one phase coroutine, and each phase starts looping attack
 * coroutines that run until PhaseEnd stops every coroutine on this component. The attacks have no
 * shared lock: they pace each other by polling the IsShooting state of the two guns in the guns
 * table and, in phase 1 only, the handShooting flag set around the hand throws. A hand attack
 * detaches a hand, flies it in a straight line toward a snapshot of the ship's position, then
 * brings it back under its parent. Death runs a timed explosion sequence that drops gold and
 * removes the enemy.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Diptera boss behavior (Musso class)
/// </summary>
public class DipteraBehavior : MobBehavior
{
    /// <summary>
    /// Hands array [0] left hand, [1] right hand. He only uses his left hand during the first phase
    /// </summary>
    [SerializeField] private Transform[] hands;

    /// <summary>
    /// Animation clip files for all handAttack animation state
    /// </summary>
    [SerializeField] private AnimationClip[] handAttackClips;

    /// <summary>
    /// Animation clip files for all handAttackEnd animation state
    /// </summary>
    [SerializeField] private AnimationClip[] handAttackEndClips;

    /// <summary>
    /// Animation clip file for dead animation state
    /// </summary>
    [SerializeField] private AnimationClip deadAnim;

    /// <summary>
    /// Animation clip file for stun animation state
    /// </summary>
    [SerializeField] private AnimationClip stunAnim;

    /// <summary>
    /// Charge effect played before attack2
    /// </summary>
    [SerializeField] private ParticleSystem chargeEffect;

    /// <summary>
    /// Muzzle effect of mussoShoot
    /// </summary>
    [SerializeField] private ParticleSystem mussoShootEffect;

    /// <summary>
    /// True while a hand attack is running; attack2 waits for it in the sequence
    /// </summary>
    private bool handShooting;

    /// <summary>
    /// The bullets' firing cooldown array for attack1
    /// </summary>
    [SerializeField] private float[] attack1CountDowns;

    /// <summary>
    /// The firing cooldown array for attack2
    /// </summary>
    [SerializeField] private float[] attack2CountDowns;

    /// <summary>
    /// The cooldown array for attack3
    /// </summary>
    [SerializeField] private float[] attack3CountDowns;

    /// <summary>
    /// Cooldown array for attack3 step
    /// </summary>
    private float[] handStepCoolDowns;

    /// <summary>
    /// Speed of hand attack for attack3
    /// </summary>
    private float handSpeed;

    /// <summary>
    /// Start method is called before the first frame update.
    /// </summary>
    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Diptera's start behavior starts with swing moving
    /// And it bobs
    /// </summary>
    public override void StartBehavior()
    {
        base.StartBehavior();
        bossMovement.StartMovement(BossMovementType.Swing);
        baseEnemy.Bob(true, false);
    }

    /// <summary>
    /// When boss spawned, the animator should be enabled
    /// </summary>
    public override void SpawnBoss()
    {
        base.SpawnBoss();
        animator.enabled = true;
    }

    /// <summary>
    /// Start a new phase.
    /// </summary>
    public override void StartNewPhase()
    {
        // currentPhaseIndex is zero-based, so adding one maps it to phases 1 to 3. Any other value
        // starts no phase coroutine.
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

    /// <summary>
    /// Stops all attacks when a phase ends
    /// </summary>
    protected override void PhaseEnd()
    {
        base.PhaseEnd();
        // This also kills attack loops and any ShootHand caught mid-throw. The muzzle effect and
        // the small-bullet sound are stopped by hand below because the Attack1 steps that would
        // have stopped them no longer run.
        StopAllCoroutines();
        baseEnemy.PlayAnimationState(AnimatorState.Idle);
        mussoShootEffect.Stop();
        InGameSound.Instance.BossBulletSmall(false);
    }

    /// <summary>
    /// Handles boss's die animation and UI ending
    /// </summary>
    protected override void BossDie()
    {
        base.BossDie();
        StartCoroutine(DeadAnimation());
        QuestDataCollection.Instance.KillBoss();
    }

    /// <summary>
    /// Enemy dead animation
    /// Dead animator state plays with the explosions, gold is dropped
    /// Then, enemy is removed.
    /// </summary>
    /// <returns></returns>
    private IEnumerator DeadAnimation()
    {
        // Timeline: explosion 1 right away, the death sound after 0.55s, explosion 2 and gold at
        // 4.4s (matching the first 4.4s shake), then removal once explosion 2's duration has
        // passed.
        bossMovement.StopMovement();
        baseEnemy.PlayAnimationState(AnimatorState.Dead);
        CameraShake.Instance.Shake(4.4f, 0.1f);
        ParticleSystem explode1 = Pooling.Instance
            .SpawnObject(bossExplodeDie1, myTransform.position, true, "Effects/")
            .GetComponent<ParticleSystem>();
        explode1.Play();
        // The effect's own duration is handed to the pool along with the instance.
        Pooling.Instance.ReturnObject(bossExplodeDie1, explode1.gameObject, explode1.main.duration);
        
        yield return new WaitForSeconds(0.55f);
        
        InGameSound.Instance.BossExplodeDead();
        yield return new WaitForSeconds(3.85f);
        
        CameraShake.Instance.Shake(1f, 0.2f);
        ParticleSystem explode2 = Pooling.Instance
            .SpawnObject(bossExplodeDie2, myTransform.position, true, "Effects/")
            .GetComponent<ParticleSystem>();
        explode2.Play();
        // Gold gets the current position before the boss is parked at (0, 15, 0) below. The
        // removal only happens after the second explosion finishes.
        GameController.Instance.DropGold(baseEnemy, baseEnemy.myTransform.position);
        myTransform.position = new Vector3(0, 15, 0);
        Pooling.Instance.ReturnObject(bossExplodeDie2, explode2.gameObject, explode2.main.duration);
        yield return new WaitForSeconds(explode2.main.duration);
        GameController.Instance.RemoveEnemy(baseEnemy, true);
    }

    /// <summary>
    /// Set boss's scaling and bullet accelration spped 
    /// </summary>
    public override void SetBossScaling(DifficultScaling difficultScaling, float myDifficult)
    {
        base.SetBossScaling(difficultScaling, myDifficult);
        JSONNode bossScaling = null;
        // The table must hold an entry whose boss_name is "Diptera". The first match is used, and
        // if none matches bossScaling stays null for all the lookups below.
        for (var i = 0; i < GameData.Instance.bossScalings.Count; i++)
        {
            var scaling = GameData.Instance.bossScalings[i];

            if (scaling["boss_name"].Value.Equals("Diptera"))
            {
                bossScaling = scaling;
                break;
            }
        }

        UbhRandomLockOnShot randomAimingShot = (UbhRandomLockOnShot)guns["RandomAimingShot"];
        // Each stat maps myDifficult, within the min/max boss difficulty, onto the table's min/max
        // pair. The int cast truncates, so a result of 7.8 gives 7 bullets.
        randomAimingShot._BulletNum = (int)Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult,
            difficultScaling.maxBossDifficult, bossScaling["attack1_bulletamount_min"].AsFloat,
            bossScaling["attack1_bulletamount_max"].AsFloat);
        // Each timing array is indexed by phase number minus one, matching countDownIndex in the
        // phase coroutines. Attack1 runs in phases 2 and 3, and slot 0 is a fixed 5s.
        attack1CountDowns = new[]
        {
            5f,
            Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult,
                difficultScaling.maxBossDifficult, bossScaling["attack1_p2cooldown_min"].AsFloat,
                bossScaling["attack1_p2cooldown_max"].AsFloat),
            Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult,
                difficultScaling.maxBossDifficult, bossScaling["attack1_p3cooldown_min"].AsFloat,
                bossScaling["attack1_p3cooldown_max"].AsFloat)
        };

        UbhLinearLockOnShot linearLockOnShot = (UbhLinearLockOnShot)guns["LinearLockOnShot"];
        linearLockOnShot._AccelerationSpeed = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult,
            difficultScaling.maxBossDifficult, bossScaling["attack2_accelspeed_min"].AsFloat,
            bossScaling["attack2_accelspeed_max"].AsFloat);
        // Attack2's cooldown is a fixed 3s in every phase, independent of difficulty.
        attack2CountDowns = new[]
            { 3f, 3f, 3f };

        // Phases 1 and 3 scale with difficulty, while slot 1 is a fixed 5s. handStepCoolDowns
        // below uses the same layout.
        attack3CountDowns = new[]
        {
            Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult,
                difficultScaling.maxBossDifficult, bossScaling["attack3_p1cooldown_min"].AsFloat,
                bossScaling["attack3_p1cooldown_max"].AsFloat),
            5f,
            Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult,
                difficultScaling.maxBossDifficult, bossScaling["attack3_p3cooldown_min"].AsFloat,
                bossScaling["attack3_p3cooldown_max"].AsFloat)
        };
        handStepCoolDowns = new[]
        {
            Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult,
                difficultScaling.maxBossDifficult, bossScaling["attack3_p1stepcooldown_min"].AsFloat,
                bossScaling["attack3_p1stepcooldown_max"].AsFloat),
            5f,
            Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult,
                difficultScaling.maxBossDifficult, bossScaling["attack3_p3stepcooldown_min"].AsFloat,
                bossScaling["attack3_p3stepcooldown_max"].AsFloat)
        };

        // One speed drives both the outward throw and the retreat in ShootHand.
        handSpeed = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult,
            difficultScaling.maxBossDifficult, bossScaling["attack3_speed_min"].AsFloat,
            bossScaling["attack3_speed_max"].AsFloat);
    }

    /// <summary>
    /// Boss stun after phase end or any moment
    /// </summary>
    private IEnumerator Stunned()
    {
        // The stun lasts stunAnim.length plus 0.5s of idle before movement and bobbing resume.
        // During it, every hitbox of the current phase is made invulnerable.
        bossMovement.PauseMovement();
        baseEnemy.Bob(false, true);
        for (var i = 0; i < currentPhase.hitBoxNames.Count; i++)
        {
            ActiveInvulnerableHitBox(currentPhase.hitBoxNames[i]);
        }
        baseEnemy.PlayAnimationState(AnimatorState.Stunned);

        ParticleSystem stunExplode = Pooling.Instance
            .SpawnObject(bossExplodePhase, myTransform.position, true, "Effects/")
            .GetComponent<ParticleSystem>();
        stunExplode.Play();
        Pooling.Instance.ReturnObject(bossExplodePhase, stunExplode.gameObject, stunExplode.main.duration);
        yield return new WaitForSeconds(stunAnim.length);
        
        baseEnemy.PlayAnimationState(AnimatorState.Idle);
        yield return new WaitForSeconds(0.5f);
        
        bossMovement.PlayMovement();
        baseEnemy.Bob(true, true);
    }
    
    /// <summary>
    /// Phase 1 runs the hand attack with the left-then-right cycle only (no two-hand throw) in
    /// sequence mode. Attack2 therefore waits for handShooting, and Attack3 waits 1.5s first, so
    /// the first charge shot starts before the first throw.
    /// </summary>
    private IEnumerator Phase1Action()
    {
        int countDownIndex = 0;
        StartPhase();
        yield return new WaitForSeconds(1f);
        StartCoroutine(Attack2(attack2CountDowns[countDownIndex], true));
        StartCoroutine(Attack3(attack3CountDowns[countDownIndex], handStepCoolDowns[countDownIndex], false, true));
        yield return null;
    }
    
    private IEnumerator Phase2Action()
    {
        int countDownIndex = 1;
        // The stun fully finishes before the phase decides whether to continue.
        yield return StartCoroutine(Stunned());

        bool isContinue = true;
        // On level "1", outside test-ship and endless modes, the boss leaves instead of fighting
        // phase 2. It flies straight up past Static.MaxY and is removed when the tween completes.
        if (!GameController.Instance.isTestShip && !GameController.Instance.isEndless &&
            GameController.Instance.currentLevelNumber == "1")
        {
            // SetSpeedBased makes the 8 a speed in units per second rather than a duration, so the
            // exit time depends on the distance to travel.
            myTransform.DOMove(new Vector3(myTransform.position.x, Static.MaxY + 4.5f), 8f, false)
                .SetSpeedBased()
                .OnComplete(() => { GameController.Instance.RemoveEnemy(baseEnemy, true); });
            isContinue = false;
        }

        if (isContinue)
        {
            StartPhase();
            yield return new WaitForSeconds(1f);
            // Without sequence mode, Attack1 and Attack2 coordinate only through each other's gun
            // IsShooting checks.
            StartCoroutine(Attack1(attack1CountDowns[countDownIndex]));
            StartCoroutine(Attack2(attack2CountDowns[countDownIndex]));
        }
    }
    
    private IEnumerator Phase3Action()
    {
        int countDownIndex = 2;
        yield return StartCoroutine(Stunned());
        StartPhase();
        // Phase 3 adds the two-hand throw (useBothHand defaults to true) and does not use sequence
        // mode.
        yield return new WaitForSeconds(2f);
        StartCoroutine(Attack1(attack1CountDowns[countDownIndex]));
        StartCoroutine(Attack3(attack3CountDowns[countDownIndex], handStepCoolDowns[countDownIndex]));
    }
    
    /// <summary>
    /// Attack1 is a gatling attack
    /// </summary>
    /// <param name="cooldownTime">cooldown time between gatling</param>
    private IEnumerator Attack1(float cooldownTime)
    {
        UbhRandomLockOnShot shot = (UbhRandomLockOnShot)guns["RandomAimingShot"];
        float coolDown = cooldownTime;
        while (true)
        {
            // No burst starts while the homing shot is firing. Attack2 checks the reverse, so the
            // two guns never fire over each other.
            yield return new WaitUntil(() => !guns["LinearLockOnShot"].IsShooting);
            shot.Shot();
            mussoShootEffect.Play();
            InGameSound.Instance.BossBulletSmall(true);
            // The muzzle effect and looping sound last exactly as long as the burst.
            yield return new WaitUntil(() => !shot.IsShooting);
            InGameSound.Instance.BossBulletSmall(false);
            mussoShootEffect.Stop();
            yield return new WaitForSeconds(coolDown);
        }
    }

    /// <summary>
    /// Attack 2 shoots the player with homming missile
    /// </summary>
    private IEnumerator Attack2(float coolDown, bool isSequence = false)
    {
        UbhBaseShot shot = guns["LinearLockOnShot"];
        while (true)
        {
            if (isSequence)
            {
                // Waits until the current hand attack finishes.
                yield return new WaitUntil(() => !handShooting);
            }

            yield return new WaitUntil(() => !guns["RandomAimingShot"].IsShooting);
            chargeEffect.Play();
            yield return new WaitForSeconds(chargeEffect.main.duration);
            // The gatling may have started during the charge, so the check is repeated right
            // before firing.
            yield return new WaitUntil(() => !guns["RandomAimingShot"].IsShooting);
            shot.Shot();
            InGameSound.Instance.BossBulletMedium();
            yield return new WaitUntil(() => !shot.IsShooting);
            yield return new WaitForSeconds(coolDown);
        }
    }

    /// <summary>
    /// One cycle is: left hand (clip 1), step wait, right hand (clip 2), then optionally a step
    /// wait and both hands (clip 3), followed by the total cooldown. Bobbing is off for the whole
    /// cycle.
    /// </summary>
    private IEnumerator Attack3(float coolDown, float step, bool useBothHand = true, bool isSequence = false)
    {
        float stepCoolDown = step;
        float totalCoolDown = coolDown;
        if (isSequence)
        {
            yield return new WaitForSeconds(1.5f);
        }

        while (true)
        {
            baseEnemy.Bob(false, true);
            handShooting = true;
            // The ship position is read once here, so the hand flies to where the ship was, not
            // where it goes.
            yield return StartCoroutine(ShootHand(new[] {hands[0]}, new[] { GameController.Instance.ShipTransform.position }, 1));
            // handShooting drops between the left and right throws, which lets a sequenced Attack2
            // fire in that gap. In sequence mode the right throw then waits for that homing shot
            // to end.
            handShooting = false;
            yield return new WaitForSeconds(stepCoolDown);
            if (isSequence)
            {
                yield return new WaitUntil(() => !guns["LinearLockOnShot"].IsShooting);
            }
            handShooting = true;
            yield return StartCoroutine(ShootHand(new[] {hands[1]}, new[] { GameController.Instance.ShipTransform.position }, 2));

            if (useBothHand)
            {
                yield return new WaitForSeconds(stepCoolDown);
                Vector3 shipPosition = GameController.Instance.ShipTransform.position;
                // The two hands aim 0.1 apart around the ship. With the ship at x = 2, hands[0]
                // aims at 1.9 and hands[1] at 2.1.
                float xOffset = 0.1f;
                Vector3 targetPosition1 = new Vector3(shipPosition.x - xOffset, shipPosition.y, shipPosition.z);
                Vector3 targetPosition2 = new Vector3(shipPosition.x + xOffset, shipPosition.y, shipPosition.z);
                yield return StartCoroutine(ShootHand(hands, new[] { targetPosition1, targetPosition2 }, 3));
            }
            
            baseEnemy.Bob(true, false);
            handShooting = false;
            yield return new WaitForSeconds(totalCoolDown);
        }
    }

    /// <summary>
    /// animIndex picks both the animator state and its clips at animIndex - 1, so it must be 1 to 3
    /// for the three-clip arrays. hands and targetPosition are paired by index.
    /// </summary>
    private IEnumerator ShootHand(Transform[] hands, Vector3[] targetPosition, int animIndex)
    {
        bossMovement.PauseMovement();
        baseEnemy.PlayAnimationState(AnimatorState.Attack, animIndex, true, true, false);
        // The throw waits for the wind-up clip to finish.
        yield return new WaitForSeconds(handAttackClips[animIndex - 1].length);
        float speed = handSpeed;
        float retreatSpeed = handSpeed;
        int retreatCount = 0;
        InGameSound.Instance.BossClawThrough();
        for (int i = 0; i < hands.Length; i++)
        {
            Transform hand = hands[i];
            ParticleSystem fireParticle = hand.Find("Boss_Fire_hand").GetComponent<ParticleSystem>();
            Transform handParent = hand.parent;
            Vector3 startPosition = hand.position;
            // The hand is detached so its world-space move is not carried by the boss.
            hand.SetParent(null);
            Vector3 direction = (targetPosition[i] - startPosition).normalized;
            Vector3 targetDestination = new Vector3(0, -maxY + 1.3f);
            // The throw line through the hand and its target is extended down to y = -maxY + 1.3.
            // Example with maxY 5: a hand at (0, 3) aiming at (2, -1) has dx/dy = -0.5, so y =
            // -3.7 and x = 0 + (-6.7)(-0.5) = 3.35.
            targetDestination.x = (targetDestination.y - startPosition.y) / direction.y * direction.x + startPosition.x;
            // If that point lies past the side margin, x is clamped to ±(maxX - 0.4), with the
            // side chosen by the sign of the target's x, and y is recomputed on the same line.
            // With maxX 3, x becomes 2.6 and y = 3 + 2.6(-2) = -2.2.
            if (Mathf.Abs(targetDestination.x) > maxX - 0.4f)
            {
                if (targetPosition[i].x > 0)
                {
                    targetDestination.x = maxX - 0.4f;
                }
                else
                {
                    targetDestination.x = -maxX + 0.4f;
                }

                targetDestination.y = (targetDestination.x - startPosition.x) / direction.x * direction.y + startPosition.y;
            }

            float duration = Static.DurationFromSpeed(hand.position, targetDestination, speed);
            // Both durations come from the same distance and the same handSpeed, so the return
            // takes as long as the throw.
            float retreatDuration = Static.DurationFromSpeed(hand.position, targetDestination, retreatSpeed);
            fireParticle.Play();
            MoveObject(hand, new[] { startPosition, targetDestination }, duration, () =>
            {
                CameraShake.Instance.Shake(0.1f, 0.3f);
                // After impact the hand is reparented, so the 0.05 nudge along the throw direction
                // and the eased return to local zero happen in the parent's space.
                hand.SetParent(handParent);
                MoveObjectLocal(hand, new[] { hand.localPosition, hand.localPosition + direction * 0.05f }, 0.15f, () =>
                {
                    hand.DOLocalRotate(Vector3.zero, retreatDuration);
                    MoveObjectLocal(hand, new[] { hand.localPosition, Vector3.zero }, retreatDuration,
                        PathType.Linear, Ease.InQuad, () =>
                        {
                            fireParticle.Stop();
                            // The count is shared through the closures. It rises once per hand,
                            // only after that hand is back.
                            retreatCount++;
                        });
                });
            });
        }

        // Waits until every hand in this call has returned before ending the attack animation.
        yield return new WaitUntil(() => retreatCount == hands.Length);
        baseEnemy.ExitAttackLoop();
        // The end clip is optional; a missing clip skips the wait.
        if (handAttackEndClips[animIndex - 1])
        {
            yield return new WaitForSeconds(handAttackEndClips[animIndex - 1].length);
        }
        bossMovement.PlayMovement();
    }
    
    public override void TakeDamage(float damage)
    {
        // The hit sound plays after the base damage handling.
        base.TakeDamage(damage);
        InGameSound.Instance.BossGetHit();
    }

    public override void HitBoxBroken(Transform damagedPart, BossHitBox hitBox)
    {
        base.HitBoxBroken(damagedPart, hitBox);
        // The part-explode sound follows the base hitbox handling.
        InGameSound.Instance.BossPartExplode();
    }
}
