/*
 * Runs a three-phase boss fight and the projectiles it uses. SetBossScaling reads the
 * difficulty-scaled values first. SpawnBoss and StartBehavior start the boss moving. Each
 * StartNewPhase launches a coroutine that, after phase 1, first stuns the boss and then starts
 * endless attack loops. PhaseEnd stops every one of them with StopAllCoroutines. Attack2 hands a
 * ToxicBoxBullet a precomputed curve and waits on its isDone flag, and that bullet plants and
 * detonates a ToxicZone. BouncingSaw is a separate projectile that reflects off the screen edges a
 * set number of times before exploding.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#region Gravox

public class GravoxBehavior : MobBehavior
{
    #region Properties

    /// <summary>
    /// animation to play in idle
    /// </summary>
    [SerializeField]
    private AnimationClip[] idleAnimations;

    /// <summary>
    /// animation to play in stunned
    /// </summary>
    [SerializeField]
    private AnimationClip[] stunAnims;

    /// <summary>
    /// animation to play in 1st attack
    /// </summary>
    [SerializeField]
    private AnimationClip[] phase1Anims;

    /// <summary>
    /// animation to play in 2nd attack
    /// </summary>
    [SerializeField]
    private AnimationClip[] phase2Anims;

    /// <summary>
    /// other default animation
    /// </summary>
    [SerializeField]
    private AnimationClip[] defaultAnims;

    /// <summary>
    /// left and right gun's bullet of attack 1
    /// </summary>
    [SerializeField]
    private UbhBaseShot[] attack1Guns;

    /// <summary>
    /// center big gun of attack 3
    /// </summary>
    [SerializeField]
    private UbhBaseShot attack3Gun;

    /// <summary>
    /// gun to shoot machine bullet when stunned
    /// </summary>
    [SerializeField]
    private UbhBaseShot attack5Gun;

    /// <summary>
    /// array contain cannon transform for attack 2
    /// </summary>
    [SerializeField]
    private Transform[] phase1Cannons;

    /// <summary>
    /// array contain cannon transform for attack 4
    /// </summary>
    [SerializeField]
    private Transform[] phase2Cannons;

    /// <summary>
    /// array contain missile launcher transform for attack 3
    /// </summary>
    [SerializeField]
    private Transform[] missileLaunchers;

    /// <summary>
    /// particle system to play when charging attack 3
    /// </summary>
    [SerializeField]
    private ParticleSystem gun3Charge;

    /// <summary>
    /// Muzzle effects for Attack1: entries 0 and 1 play with the small guns attack1Guns[0] and [1],
    /// entries 2 and 3 with the big guns [2] and [3], so at least four entries are needed.
    /// </summary>
    [SerializeField]
    private ParticleSystem[] particleSystemAttack1;

    /// <summary>
    /// attack 1 bullet acceleration
    /// </summary>
    private float attack1BulletAccel = 20;

    /// <summary>
    /// attack 2's bullet cooldown
    /// </summary>
    private float toxicCoolDownP1 = 2f;

    /// <summary>
    /// attack 4's bullet cooldown
    /// </summary>
    private float toxicCoolDownP3 = .5f;

    /// <summary>
    /// attack 3's cooldown after shooted in phase 2
    /// </summary>
    private float cccCoolDownP2 = 3f;

    /// <summary>
    /// attack 3's cooldown after shooted in phase 3
    /// </summary>
    private float cccCoolDownP3 = 6f;

    #endregion Properties

    #region Function

    #region monoBehaviour

    protected override void Start()
    {
        base.Start();
    }

    #endregion monoBehaviour

    /// <summary>
    /// scaling boss stats by difficult
    /// </summary>
    /// <param name="difficultScaling"></param>
    /// <param name="myDifficult"></param>
    public override void SetBossScaling(DifficultScaling difficultScaling, float myDifficult)
    {
        // Scans bossScalings for the row whose "boss_name" is "Gravox". Every lookup below needs
        // that row, since scale stays null when no row matches.
        base.SetBossScaling(difficultScaling, myDifficult);
        SimpleJSON.JSONNode scale = null;
        for (int i = 0; i < GameData.Instance.bossScalings.Count; i++)
        {
            var s = GameData.Instance.bossScalings[i];
            if (s["boss_name"].Value.Equals("Gravox"))
            {
                scale = s;
                break;
            }
        }
        // Static.DifficultStatCalculate maps myDifficult, taken within the min and max boss
        // difficulty, onto the row's min and max values for this stat.
        attack1BulletAccel = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, scale["attack1_bulletaccel_min"].AsFloat, scale["attack1_bulletaccel_max"].AsFloat);

        // Only the acceleration is set on the guns. attack1Guns needs four entries: Attack1 fires
        // 0 and 1 as the small pair and 2 and 3 as the big pair.
        attack1Guns[0]._AccelerationSpeed = attack1BulletAccel;
        attack1Guns[1]._AccelerationSpeed = attack1BulletAccel;

        attack1Guns[2]._AccelerationSpeed = attack1BulletAccel;
        attack1Guns[3]._AccelerationSpeed = attack1BulletAccel;

        // toxicCoolDownP1 feeds Attack2 in phase 1 and toxicCoolDownP3 feeds it in phase 3.
        toxicCoolDownP1 = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, scale["toxic_cooldownp1_min"].AsFloat, scale["toxic_cooldownp1_max"].AsFloat);
        toxicCoolDownP3 = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, scale["toxic_cooldownp3_min"].AsFloat, scale["toxic_cooldownp3_max"].AsFloat);

        // These feed Attack3 as its wait before each charge, in phase 2 and phase 3 respectively.
        cccCoolDownP2 = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, scale["ccc_cooldownp2_min"].AsFloat, scale["ccc_cooldownp2_max"].AsFloat);
        cccCoolDownP3 = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult, scale["ccc_cooldownp3_min"].AsFloat, scale["ccc_cooldownp3_max"].AsFloat);
    }

    /// <summary>
    /// spawn when start level
    /// </summary>
    public override void SpawnBoss()
    {
        base.SpawnBoss();
        // The animator is enabled and the phase 1 overrides are installed before the Action state
        // plays, so the spawn loop already uses phase1Anims and defaultAnims clips.
        if (baseEnemy)
        {
            animator.enabled = true;
            SetPhase1Animation();
            baseEnemy.PlayAnimationState(AnimatorState.Action, 1, true, true, false);
        }
    }

    /// <summary>
    /// called immidiately after spawned and idle animation
    /// </summary>
    public override void StartBehavior()
    {
        base.StartBehavior();
        // Swing movement and bobbing run until Stunned pauses them or DeadAnimation stops
        // movement.
        bossMovement.StartMovement(BossMovementType.Swing);
        baseEnemy.Bob(true, false);
    }

    public override void HitBoxBroken(Transform damagedPart, BossHitBox hitBox)
    {
        base.HitBoxBroken(damagedPart, hitBox);
        // The base handling runs first, then the sound plays.
        InGameSound.Instance.BossPartExplode();
    }

    public override void TakeDamage(float damage)
    {
        base.TakeDamage(damage);
        InGameSound.Instance.BossGetHit();
    }

    /// <summary>
    /// start phase index 1,2 and 3
    /// </summary>
    public override void StartNewPhase()
    {
        // phase action set here
        switch (currentPhaseIndex + 1)
        {
            // currentPhaseIndex is zero-based here: index 0 runs Phase1Action, 1 runs Phase2Action
            // and 2 runs Phase3Action, and any other index starts nothing.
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
    /// when timer end
    /// </summary>
    protected override void PhaseEnd()
    {
        // Every attack loop is an endless while (true) coroutine on this behaviour, so this call
        // is what ends them; it also halts a Stunned or phase coroutine still in progress.
        base.PhaseEnd();
        // stop all active behavior
        StopAllCoroutines();
    }

    /// <summary>
    /// remove object after die animation
    /// </summary>
    protected override void BossDie()
    {
        // KillBoss is recorded right away, not after the death animation coroutine finishes.
        base.BossDie();
        StartCoroutine(DeadAnimation());
        QuestDataCollection.Instance.KillBoss();
    }

    #region Boss Die

    private IEnumerator DeadAnimation()
    {
        // Timeline: the first explosion at 0 s, the sound at 0.55 s, and the second explosion,
        // gold drop and move at 4.4 s. Removal follows after explode2's main duration.
        bossMovement.StopMovement();

        baseEnemy.PlayAnimationState(AnimatorState.Dead);
        CameraShake.Instance.Shake(4.4f, .1f);
        var explode1 = Pooling.Instance.SpawnObject(bossExplodeDie1, myTransform.position, true, "Effects/").GetComponent<ParticleSystem>();
        explode1.Play();
        // The pooled effect goes back after its own main duration, independent of this coroutine.
        Pooling.Instance.ReturnObject(bossExplodeDie1, explode1.gameObject, explode1.main.duration);

        yield return new WaitForSeconds(0.55f);
        InGameSound.Instance.BossExplodeDead();

        yield return new WaitForSeconds(3.85f);
        CameraShake.Instance.Shake(1, .2f);
        var explode2 = Pooling.Instance.SpawnObject(bossExplodeDie2, myTransform.position, true, "Effects/").GetComponent<ParticleSystem>();
        explode2.Play();

        // Gold drops at the boss's death position, because the position is read before the move on
        // the next line.
        GameController.Instance.DropGold(baseEnemy, baseEnemy.myTransform.position);
        // Parks the boss at (0, 15, 0) while the second explosion, already placed at the old spot,
        // finishes.
        myTransform.position = new Vector3(0, 15, 0);
        Pooling.Instance.ReturnObject(bossExplodeDie2, explode2.gameObject, explode2.main.duration);
        yield return new WaitForSeconds(explode2.main.duration);
        // Removal waits the same duration used to return explode2, so both happen at about the
        // same moment.
        GameController.Instance.RemoveEnemy(baseEnemy, true);
    }

    #endregion Boss Die

    /// <summary>
    /// Wraps the current controller in a new AnimatorOverrideController, applies the shared default
    /// clips, then the phase 1 set. phase1Anims needs five clips in the order Idle, Attack2,
    /// Attack3, Attack4, Attack5.
    /// </summary>
    private void SetPhase1Animation()
    {
        var ac = new AnimatorOverrideController(animator.runtimeAnimatorController);

        ac.name = "GravoxAnimator";

        SetDefaultAnim(ref ac);

        ac["Idle"] = phase1Anims[0];
        ac["Attack2"] = phase1Anims[1];
        ac["Attack3"] = phase1Anims[2];
        ac["Attack4"] = phase1Anims[3];
        ac["Attack5"] = phase1Anims[4];

        animator.runtimeAnimatorController = ac;
    }

    /// <summary>
    /// Same build as SetPhase1Animation with phase2Anims in the same order. Only Stunned calls it,
    /// when changeAnim is true, which Phase2Action passes and Phase3Action does not, so phase 3
    /// keeps the phase 2 clips.
    /// </summary>
    private void SetPhase2Animation()
    {
        var ac = new AnimatorOverrideController(animator.runtimeAnimatorController);

        ac.name = "GravoxAnimator";

        SetDefaultAnim(ref ac);

        ac["Idle"] = phase2Anims[0];
        ac["Attack2"] = phase2Anims[1];
        ac["Attack3"] = phase2Anims[2];
        ac["Attack4"] = phase2Anims[3];
        ac["Attack5"] = phase2Anims[4];

        animator.runtimeAnimatorController = ac;
    }

    /// <summary>
    /// defaultAnims needs six clips in this order. Both phase setups apply them, so these states
    /// look the same in every phase.
    /// </summary>
    private void SetDefaultAnim(ref AnimatorOverrideController aoc)
    {
        aoc["Action1"] = defaultAnims[0];
        aoc["ActionEnd1"] = defaultAnims[1];
        aoc["Attack1"] = defaultAnims[2];
        aoc["Die"] = defaultAnims[3];
        aoc["Stunned"] = defaultAnims[4];
        aoc["Stunned2"] = defaultAnims[5];
    }

    #region Phase Action

    /// <summary>
    /// Stop all attack and play stunned animation
    /// Can not take damage when stunning
    /// </summary>
    /// <param name="stunIndex"></param>
    /// <param name="stunAnimIndex"></param>
    /// <param name="changeAnim"></param>
    /// <returns></returns>
    private IEnumerator Stunned(int stunIndex, int stunAnimIndex, bool changeAnim = false)
    {
        // Movement is paused rather than stopped, so PlayMovement at the end resumes the same
        // movement.
        bossMovement.PauseMovement();
        baseEnemy.Bob(false, true);

        // Each hit box name of the current phase goes to ActiveInvulnerableHitBox for the duration
        // of the stun.
        for (int i = 0; i < currentPhase.hitBoxNames.Count; i++)
        {
            ActiveInvulnerableHitBox(currentPhase.hitBoxNames[i]);
        }

        baseEnemy.PlayAnimationState(AnimatorState.Stunned, stunAnimIndex, false, false, false);

        var explode = Pooling.Instance.SpawnObject(bossExplodePhase, myTransform.position, true, "Effects/").GetComponent<ParticleSystem>();
        explode.Play();

        Pooling.Instance.ReturnObject(bossExplodePhase, explode.gameObject, explode.main.duration);

        // The clips are swapped during the stun, so the Idle played after the wait already uses
        // the phase 2 clip.
        if (changeAnim)
        {
            SetPhase2Animation();
        }
        // The wait is the length of stunAnims[stunAnimIndex], so that array must line up with the
        // Stunned state indices passed here.
        yield return new WaitForSeconds(stunAnims[stunAnimIndex].length);

        baseEnemy.PlayAnimationState(AnimatorState.Idle);

        // A 0.5 s idle pause follows before movement and bobbing resume. The caller's attacks
        // start only after this coroutine finishes.
        yield return new WaitForSeconds(0.5f);
        bossMovement.PlayMovement();
        baseEnemy.Bob(true, true);
    }

    /// <summary>
    /// start attack loop
    /// </summary>
    private IEnumerator Phase1Action()
    {
        // play animation
        baseEnemy.ExitActionLoop();

        // The boss idles for 3 s before the first attacks start.
        yield return new WaitForSeconds(3);

        StartPhase();
        // Phase 1: small guns fire one volley and then cool down 1 s, while the cannons throw one
        // bomb round every toxicCoolDownP1. Both loops outlive this coroutine, which ends on the
        // next line.
        StartCoroutine(Attack1(1f, 1, false));
        StartCoroutine(Attack2(toxicCoolDownP1, phase1Cannons, 1));
        yield return null;
    }

    private IEnumerator Phase2Action()
    {
        // Yielding the nested coroutine holds StartPhase and the attacks until the stun, clip swap
        // and idle pause are over.
        yield return StartCoroutine(Stunned(0, 0, true));

        StartPhase();
        // Phase 2: the big guns fire two volleys per cycle with a 2 s cooldown, plus the charged
        // center gun.
        StartCoroutine(Attack1(2f, 2, true));
        StartCoroutine(Attack3(cccCoolDownP2));

        yield return null;
    }

    private IEnumerator Phase3Action()
    {
        // Stun animation 1 is used, with no clip change.
        yield return StartCoroutine(Stunned(1, 1));

        StartPhase();
        // Phase 3 combines every attack: big-gun volleys with a 3 s cooldown, two bomb rounds from
        // phase2Cannons, and the center gun every cccCoolDownP3.
        StartCoroutine(Attack1(3f, 2, true));
        StartCoroutine(Attack2(toxicCoolDownP3, phase2Cannons, 2));
        StartCoroutine(Attack3(cccCoolDownP3));

        yield return null;
    }

    /// <summary>
    /// shoot bullets from the left and right guns
    /// </summary>
    /// <param name="coolDown"></param>
    /// <param name="bulletCount"></param>
    /// <param name="bigGun">use the big guns and wait until they finish shooting</param>
    /// <returns></returns>
    private IEnumerator Attack1(float coolDown, int bulletCount, bool bigGun = false)
    {
        // Each cycle fires bulletCount volleys, then waits coolDown. With (2, 2, true) it fires,
        // waits for gun 2 to finish plus 0.4 s, fires again, waits the same, then rests 2 s.
        // Because the loop is a do-while, a count of 0 still fires once.
        while (true)
        {
            int count = bulletCount;
            do
            {
                InGameSound.Instance.BossBulletMedium();

                if (bigGun)
                {
                    particleSystemAttack1[2].Play();
                    particleSystemAttack1[3].Play();
                    attack1Guns[2].Shot();
                    attack1Guns[3].Shot();
                    // Only attack1Guns[2] is polled; gun 3 is assumed to finish with it.
                    yield return new WaitUntil(() => !attack1Guns[2].IsShooting);
                }
                else
                {
                    particleSystemAttack1[0].Play();
                    particleSystemAttack1[1].Play();
                    attack1Guns[0].Shot();
                    attack1Guns[1].Shot();
                }
                yield return new WaitForSeconds(0.4f);
                count--;
            } while (count > 0);
            yield return new WaitForSeconds(coolDown);
        }
    }

    /// <summary>
    /// attack with bomb alert in path ship and throw when animation end
    /// </summary>
    /// <param name="coolDown"></param>
    /// <param name="cannons"></param>
    /// <param name="bombCount"></param>
    /// <returns></returns>
    private IEnumerator Attack2(float coolDown, Transform[] cannons, int bombCount)
    {
        // The scroll speed is read once when the loop starts, and every zone this loop throws
        // drifts at that speed.
        float floatingSpeed = BgCellScroller.Instance.speedScroll;
        float distance = 4f;
        while (true)
        {
            // The cooldown comes before each salvo, so the first bombs land no sooner than
            // coolDown after the loop starts.
            yield return new WaitForSeconds(coolDown);
            int count = bombCount;
            do
            {
                // spawn bomb in left and right gun
                for (int i = 0; i < cannons.Length; i++)
                {
                    // calculate bullet destination
                    var targetPos = (Vector3)GetToxicZoneTargetPosition(cannons[i]);

                    #region rerandom position
                    // FindObjectsOfType returns only active ToxicZones, which includes the alert
                    // markers of bullets still in flight.
                    var targets = FindObjectsOfType<ToxicZone>();
                    for (int t = 0; t < targets.Length; t++)
                    {
                        // distance is compared with a squared length, so zones within 2 units
                        // count. Each overlap pulls the target 1.5 units toward the cannon, and
                        // later zones are tested against the moved target. For example, a target 5
                        // units out that overlaps one zone becomes 3.5 units out on the same line.
                        if (((Vector2)(targets[t].myTransform.position - targetPos)).sqrMagnitude < distance)
                        {
                            // move the position closer to the cannon
                            var vec = ((Vector2)(targetPos - cannons[i].position)).normalized;
                            float length = Vector2.Distance(targetPos, cannons[i].position) - 1.5f;
                            targetPos = Static.PointDistanceFromPoint(length, vec.normalized, cannons[i].position);
                        }
                    }
                    #endregion rerandom position

                    // throw bullet
                    yield return StartCoroutine(ShootToxicBox(cannons[i], targetPos, floatingSpeed, 2 + i));
                }
                // Cannons throw one after another, since each ShootToxicBox is awaited until its
                // bullet lands. Cannon i plays Attack state 2 + i, so the first cannon uses 2 and
                // the second uses 3.
                count--;
            } while (count > 0);
        }
    }

    private IEnumerator Attack3(float coolDown)
    {
        while (true)
        {
            // The cooldown counts from the end of the previous shot, because the loop waits for
            // IsShooting to clear first.
            yield return new WaitForSeconds(coolDown);
            gun3Charge.Play();
            // The shot fires only after the charge effect's full main duration.
            yield return new WaitForSeconds(gun3Charge.main.duration);
            InGameSound.Instance.BossBulletHell();
            attack3Gun.Shot();
            yield return new WaitUntil(() => !attack3Gun.IsShooting);
        }
    }

    #endregion Phase Action

    private Vector2 GetToxicZoneTargetPosition(Transform cannon)
    {
        Vector2 shipPos = GameController.Instance.ShipTransform.position;
        float leftAngle = 0;

        // Integer Random.Range excludes its maximum, so this gives 2.0 to 2.5 units from the ship
        // in 0.1 steps.
        float distanceToShip = UnityEngine.Random.Range(20, 26) / 10f;
        // Within 1 unit of the left bound, 60 to 90 is used; within 1 unit of the right bound, 90
        // to 130. Otherwise the cannon's side picks the range: a cannon at negative x gets 91 to
        // 120, any other gets 70 to 89.
        if (shipPos.x - 1 <= -Static.MaxX)
        {
            leftAngle = UnityEngine.Random.Range(60, 91);
        }
        else if (shipPos.x + 1 >= Static.MaxX)
        {
            leftAngle = UnityEngine.Random.Range(90, 131);
        }
        else
        {
            if (cannon.position.x < 0) // left cannon
            {
                leftAngle = UnityEngine.Random.Range(91, 121);
            }
            else // right cannon
            {
                leftAngle = UnityEngine.Random.Range(70, 90);
            }
        }
        // The zone lies distanceToShip from the ship, along Vector2.right passed through
        // Static.VectorByRotateAngle with leftAngle.
        var zonePos = Static.PointDistanceFromPoint(distanceToShip, Static.VectorByRotateAngle(leftAngle, Vector2.right), shipPos);
        // y is kept no lower than 1.5 inside the bottom bound and at least 2.5 below the boss.
        zonePos.y = Mathf.Clamp(zonePos.y, -(Static.MaxY - 1.5f), myTransform.position.y - 2.5f);
        return zonePos;
    }

    private IEnumerator ShootToxicBox(Transform cannon, Vector3 destination, float floatingSpeed, int attackIndex)
    {
        var bulletSpeed = 9f;
        var startPoint = cannon.position;
        // The flight time at 9 units per second goes to the curve builder. For example, a 4.5-unit
        // throw gives 0.5.
        var time = Vector2.Distance(destination, startPoint) / bulletSpeed;

        // The bend angle is -15 from a cannon at negative x and 15 otherwise.
        float angle = startPoint.x < 0 ? -15f : 15f;

        // The control point's distance from the cannon scales with the straight-line throw
        // distance.
        float midPointDistance = Vector2.Distance(startPoint, destination) * .25f / Mathf.Sin(15f);

        var midPoint = Static.PointDistanceFromPoint(midPointDistance, Static.VectorByRotateAngle(angle, (destination - startPoint).normalized), startPoint);

        // return cannon
        var rootCannon = cannon.parent.parent;
        // Vector2.Angle is unsigned, so the sign comes from which side of the cannon the midpoint
        // lies on. The rotation is applied to the cannon's grandparent, so each cannon needs one.
        // The 0.3 s wait lets the tween finish before firing.
        rootCannon.DORotate(new Vector3(0, 0, Vector2.Angle((Vector2)(midPoint - rootCannon.position), Vector2.down) * (midPoint.x < cannon.position.x ? -1 : 1)), 0.3f);
        yield return new WaitForSeconds(0.3f);

        var points = Curve.GetQuadraticBezierCurve(time, cannon.position, midPoint, destination);

        // Called once per throw, with attackIndex chosen by Attack2 per cannon.
        baseEnemy.PlayAnimationState(AnimatorState.Attack, attackIndex, false, false, false);

        // The cannon's first child must hold the muzzle ParticleSystem.
        var bullet = Pooling.Instance.SpawnObject("GravoxBullet", "Bullets/BossBullet/").GetComponent<ToxicBoxBullet>();
        bullet.myTransform.position = cannon.position;
        cannon.GetChild(0).GetComponent<ParticleSystem>().Play();
        // Shoot starts a coroutine that sets isDone to false before its first yield, so the
        // WaitUntil below does not pass at once.
        bullet.Shoot(points, bulletSpeed, floatingSpeed);

        // wait throw zone
        yield return new WaitUntil(() => bullet.isDone);
    }

    #endregion Function
}

#endregion Gravox

#region Bullets

public class ToxicBoxBullet : MonoBehaviour
{
    /// <summary>
    /// Filled in Awake from its own transform; Attack2 reads it to place the bullet before Shoot.
    /// </summary>
    public Transform myTransform;
    private float rotationSpeed;
    private Vector2 direction;
    private float time;

    /// <summary>
    /// Starts true and stays false only while ShootBullet runs; ShootToxicBox polls it to know the
    /// bomb has landed.
    /// </summary>
    public bool isDone = true;

    private void Awake()
    {
        myTransform = GetComponent<Transform>();
    }

    private void OnEnable()
    {
        // The spin is re-picked on every reuse from the pool, at 4 to 8 degrees per second, since
        // integer Random.Range excludes 9.
        rotationSpeed = UnityEngine.Random.Range(4, 9);
    }

    private void Update()
    {
        myTransform.Rotate(new Vector3(0, 0, rotationSpeed * Time.deltaTime));
    }

    public void Shoot(Vector3[] curve, float bulletSpeed, float floatingSpeed)
    {
        StartCoroutine(ShootBullet(curve, bulletSpeed, floatingSpeed));
    }

    private IEnumerator ShootBullet(Vector3[] curve, float speed, float floatingSpeed)
    {
        // The zone spawns as an alert marker at the curve's end, with no collider and no drift, so
        // the landing spot is shown while the bullet flies.
        isDone = false;
        // init toxic zone
        var toxicZone = Pooling.Instance.SpawnObject("ToxicZone", "Bullets/").GetComponent<ToxicZone>();
        toxicZone.SpawnAlertZone();
        // start curve from cannon to toxic zone
        if (curve.Length > 0)
        {
            toxicZone.myTransform.position = curve[curve.Length - 1];
            // The bullet moves one curve point per frame, so the flight lasts as many frames as
            // the curve has points. An empty curve skips both the flight and the zone placement.
            for (int i = 0; i < curve.Length; i++)
            {
                myTransform.position = curve[i];
                yield return null;
            }
        }

        // After landing, the zone starts drifting down, the bullet goes back to the pool, and the
        // zone arms its collider. It returns to the pool 2 s later.
        toxicZone.StartFloating(Vector2.down, floatingSpeed);
        Pooling.Instance.ReturnObject("GravoxBullet", gameObject, 0f);
        toxicZone.ToxicExplode(2f);
        InGameSound.Instance.BossPoison();
        // Setting isDone releases the ShootToxicBox coroutine waiting on this bullet.
        isDone = true;
    }

    public void ShootDelayBoom(Vector2 startPoint, Vector2 destination, float speed, float floatingSpeed)
    {
        StartCoroutine(DelayBoomBullet(startPoint, destination, speed, floatingSpeed));
    }

    /// <summary>
    /// Uses the "SuperShooterBulletRing" pool entry as a ToxicZone placed at destination. It drifts
    /// down and explodes after 1.5 s, lasting for the explode effect's duration.
    /// </summary>
    private IEnumerator DelayBoomBullet(Vector3 startPoint, Vector3 destination, float speed, float floatingSpeed)
    {
        var toxicZone = Pooling.Instance.SpawnObject("SuperShooterBulletRing", "Bullets/").GetComponent<ToxicZone>();
        toxicZone.myTransform.position = destination;
        toxicZone.StartFloating(Vector2.down, floatingSpeed);
        yield return new WaitForSeconds(1.5f);
        toxicZone.ToxicExplode();
    }
}

public class ToxicZone : Bullet
{
    /// <summary>
    /// Disabled in Awake and in every setup call. Only ToxicZoneExplode enables it, so the zone can
    /// hit only after it explodes.
    /// </summary>
    private CircleCollider2D circleCollider;
    private Vector2 floatDirection;
    /// <summary>
    /// Set true only by StartFloating; while false, FixedUpdate leaves the zone in place.
    /// </summary>
    private bool floating;

    [SerializeField]
    private GameObject markingRing;

    [SerializeField]
    private GameObject explodeEffect;

    public float durationCollider;

    #region Function

    #region Monobehaviour

    protected override void Awake()
    {
        mytransform = GetComponent<Transform>();
        circleCollider = GetComponent<CircleCollider2D>();
        circleCollider.enabled = false;
        spr = GetComponent<SpriteRenderer>();
    }

    #endregion Monobehaviour

    /// <summary>
    /// The active check keeps an already returned zone from going back to the pool a second time.
    /// </summary>
    public void DestroyToxicZone()
    {
        if (gameObject.activeSelf)
        {
            Destroy();
        }
    }

    public void SpawnAlertZone()
    {
        circleCollider.enabled = false;
        markingRing.SetActive(true);
        explodeEffect.SetActive(false);
        floating = false;
    }

    public void StartFloating(Vector2 dir, float speed, bool explode = false, float explodeAfter = 0, float timeDestroy = 0)
    {
        // Stores a per-physics-step offset, not a velocity. For example, speed 1 with a
        // fixedDeltaTime of 0.02 moves 0.02 units per step, or 1 unit per second.
        floatDirection = dir * speed * Time.fixedDeltaTime;
        circleCollider.enabled = false;
        markingRing.SetActive(true);
        explodeEffect.SetActive(false);

        floating = true;

        // When explode is set, detonation happens after explodeAfter seconds and lasts
        // timeDestroy.
        if (explode)
            StartCoroutine(ToxicZoneExplode(timeDestroy, explodeAfter));
    }

    public void ToxicExplode(float timeDestroy = 0)
    {
        StartCoroutine(ToxicZoneExplode(timeDestroy));
    }

    private IEnumerator ToxicZoneExplode(float timeDestoy = 0, float delay = 0)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        // Floating is not cleared here, so an exploding zone keeps drifting until Destroy.
        circleCollider.enabled = true;
        markingRing.SetActive(false);
        explodeEffect.SetActive(true);
        // A timeDestoy of 0 means the lifetime is the explode effect's main duration, or 1.5 s
        // when explodeEffect is missing. Any other value is used as is.
        if (timeDestoy == 0)
        {
            if (explodeEffect)
                yield return new WaitForSeconds(explodeEffect.GetComponent<ParticleSystem>().main.duration);
            else
                yield return new WaitForSeconds(1.5f);
        }
        else
            yield return new WaitForSeconds(timeDestoy);
        Destroy();
    }

    public void Destroy()
    {
        floating = false;
        markingRing.SetActive(false);
        explodeEffect.SetActive(false);
        circleCollider.enabled = false;
        // The object's own name is used as the pool key, so an instance must be named after its
        // pool entry.
        Pooling.Instance.ReturnObject(gameObject.name, gameObject, 0f);
    }

    /// <summary>
    /// floating at speed in direction
    /// </summary>
    protected override void FixedUpdate()
    {
        if (!floating)
            return;

        // Writing a Vector2 back to position sets z to 0 each step.
        var pos = (Vector2)myTransform.position;
        pos += floatDirection;
        myTransform.position = pos;
    }

    #endregion Function

    /// <summary>
    /// nothing
    /// </summary>
    /// <param name="enemy"></param>
    public override void HitEnemy(BaseEnemy enemy = null)
    {
    }
}

public class BouncingSaw : Bullet
{
    /// <summary>
    /// The saw gives a hit effect on its first bounceCount edge contacts and explodes on the next
    /// one. With 3, contacts one to three leave bCount at 2, 1 and 0, and the fourth makes it -1.
    /// </summary>
    [SerializeField]
    private int bounceCount;

    [SerializeField]
    private float rotateSpeed;

    [SerializeField]
    private float sawRadius;

    [SerializeField]
    private float minBounceRad;

    [SerializeField]
    private TrailRenderer trail1;

    [SerializeField]
    private TrailRenderer trail2;

    private float xEdge;
    private float yEdge;
    private float speed;

    private int bCount;

    #region Monobehaviour

    private void Start()
    {
        // The edges are inset by sawRadius, so the bounce happens when the saw's rim, not its
        // center, reaches the screen bound.
        xEdge = Static.MaxX - sawRadius;
        yEdge = Static.MaxY - sawRadius;
    }

    protected override void FixedUpdate()
    {
        myTransform.Rotate(new Vector3(0, 0, rotateSpeed * Time.fixedDeltaTime));
        // Moves first, then tests the new position, so the saw may sit slightly past an edge on
        // the step it bounces.
        var newPosition = myTransform.position;
        newPosition += direction * speed * Time.fixedDeltaTime;
        myTransform.position = newPosition;
        Bounce(newPosition);
    }

    #endregion Monobehaviour

    public override void Setup(Vector2 dir, float speed, float damage, params object[] agrs)
    {
        this.damage = damage;
        this.speed = speed;
        direction = dir;
        // Setup resets the bounce budget and clears both trails, so a pooled saw starts fresh each
        // time it is fired.
        bCount = bounceCount;
        trail1.Clear();
        trail2.Clear();
    }

    private void Bounce(Vector2 position)
    {
        // A negative bCount means the saw already exploded; no further bounces are processed.
        if (bCount < 0)
            return;

        var bounced = false;
        var expPos = position;
        if (position.x < -xEdge || position.x > xEdge)
        {
            bounced = true;
            var newDir = new Vector2(-direction.x, direction.y);
            // When the turn angle is below minBounceRad (degrees, since Vector2.Angle returns
            // degrees), y is rebuilt from |x| so the new path sits (minBounceRad - turnAngle / 2)
            // degrees off the x axis.
            var turnAngle = Mathf.Abs((Vector2.Angle(direction, newDir)));
            if (turnAngle < minBounceRad)
            {
                // For example, direction (0.1, 0.995) hitting the right edge turns by about 11.5
                // degrees. With minBounceRad 20, y becomes about 0.025, which normalizes to about
                // (-0.97, 0.25), a near-horizontal path.
                var ny = Mathf.Abs(newDir.x) * Mathf.Tan((minBounceRad - turnAngle / 2f) * Mathf.Deg2Rad);
                if (newDir.y < 0)
                    newDir.y = -ny;
                else
                    newDir.y = ny;
            }
            direction = newDir.normalized;

            if (position.x < -xEdge)
                expPos.x = -Static.MaxX;
            else
                expPos.x = Static.MaxX;
        }
        // This test is not an else, so a corner hit flips both axes in one step yet is counted as
        // a single bounce below.
        if (position.y < -yEdge || position.y > yEdge)
        {
            bounced = true;
            var newDir = new Vector2(direction.x, -direction.y);
            // This triggers when the saw meets the top or bottom nearly head-on. For example,
            // moving (0, -1) gives an angle of 180 and turnAngle 0, so with minBounceRad 20, x becomes
            // about 0.364 before normalizing, and the saw leaves at a slant.
            var turnAngle = Mathf.Abs(180 - Vector2.Angle(direction, newDir));
            if (turnAngle < minBounceRad)
            {
                var nx = Mathf.Abs(newDir.y) * Mathf.Tan((minBounceRad - turnAngle / 2f) * Mathf.Deg2Rad);
                if (newDir.x < 0)
                    newDir.x = -nx;
                else
                    newDir.x = nx;
            }
            direction = newDir.normalized;

            // The hit effect is placed on the true screen bound rather than the inset edge.
            if (position.y < -yEdge)
                expPos.y = -Static.MaxY;
            else
                expPos.y = Static.MaxY;
        }
        if (bounced)
        {
            bCount--;
            if (bCount < 0)
            {
                // Explode at the ranged position if out of bounce
                HitEnemy();
            }
            else
            {
                // Bounces within the budget only spawn the explode effect, returned after 1 s; the
                // saw keeps flying.
                Pooling.Instance.ReturnBulletExplode(Pooling.Instance.SpawnBulletExplode(bullletExplodeName, expPos), 1f);
            }
        }
    }

    private void OnBecameInvisible()
    {
        // Returns the saw when it leaves every camera. The active check keeps a saw already
        // returned by HitEnemy from being returned again.
        if (gameObject.activeSelf)
        {
            Pooling.Instance.ReturnObject("BouncingSaw", gameObject, 0f);
        }
    }

    /// <summary>
    /// show explode effect and return the saw to the pool
    /// </summary>
    /// <param name="enemy"></param>
    public override void HitEnemy(BaseEnemy enemy = null)
    {
        // When bounces run out, the explosion appears at the saw's current position, not at the
        // clamped edge point Bounce computed.
        Pooling.Instance.ReturnBulletExplode(Pooling.Instance.SpawnBulletExplode(bullletExplodeName, myTransform.position), 1f);
        Pooling.Instance.ReturnObject("BouncingSaw", gameObject, 0f);
    }
}

#endregion Bullets

#region MegaSaw

public class MegaSaw : Boss
{
}

#endregion MegaSaw
