/*
 * Runs the Coral mini-boss fight as coroutines. Phase index 0 starts the first attack set, a
 * health watcher and an endless flight loop. Once the watched hitbox is at or below 60% of max
 * health, the phase-one attacks stop and a second set starts with an egg attack added. The bubble,
 * aimed and egg attacks share three flags: each waits until the other attacks' flags are clear,
 * raises its own while firing, and lowers it before its cooldown, so volleys take turns while
 * cooldowns overlap. An animation event routed to ShootEgg fires the egg, and BossDie stops every
 * coroutine before the death sequence.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class CoralBehavior : MinibossBehavior
{
    [SerializeField]
    Transform[] pointShooting;

    [SerializeField]
    Transform bubblePoint;

    [SerializeField]
    ParticleSystem[] fx_shooting;

    [SerializeField]
    ParticleSystem fx_bubble;

    bool isAttackBubble;
    bool isAttackAimed;
    bool isAttackEgg;

    /// <summary>
    /// Kept so the phase-one bubble and aimed loops can be stopped when the second phase begins.
    /// </summary>
    Coroutine corBubbleAttack;
    Coroutine corAimedAttack;

    protected override void Start()
    {
        base.Start();
        baseEnemy.SetPreference();
        animator.enabled = true;
        // The first child must carry an EventAniCatcher; its first action event is what launches
        // the egg in ShootEgg.
        EventAniCatcher aniCatcher = transform.GetChild(0).GetComponent<EventAniCatcher>();
        aniCatcher.CallBackDoAction1 = new UnityEngine.Events.UnityAction(ShootEgg);
    }

    /// <summary>
    /// Turns the animator back on whenever the object is activated again, not just on the first
    /// Start.
    /// </summary>
    private void OnEnable()
    {
        animator.enabled = true;
    }

    public override void StartBehavior()
    {
        base.StartBehavior();
        baseEnemy.PlayAnimationState(AnimatorState.Idle, true);
    }

    public override void StartNewPhase()
    {
        switch (currentPhaseIndex)
        {
            case 0:
                {
                    StartCoroutine(Phase1());
                    StartCoroutine(CheckChangePhase());
                    StartCoroutine(MoveFlight());
                    break;
                }
            case 1:
                {

                    break;
                }
        }
    }

    /// <summary>
    /// Checks every 2 seconds and fires once. Health is the current phase's first hitbox over the
    /// enemy's max health: 600 of 1000 gives 0.6 and switches phases, while 610 waits for another
    /// check. The break ends the loop so Phase2 starts only once.
    /// </summary>
    IEnumerator CheckChangePhase()
    {
        while (true)
        {
            yield return new WaitForSeconds(2f);
            float curRemainPercentHealth = hitboxes[currentPhase.hitBoxNames[0]].health.CurrentHealth / baseEnemy.health.MaxHealth;
            if (curRemainPercentHealth <= 0.6f)
            {
                if (corBubbleAttack != null)
                {
                    StopCoroutine(corBubbleAttack);
                }
                if (corAimedAttack != null)
                {
                    StopCoroutine(corAimedAttack);
                }
                // Clearing the flags lets the phase-two loops pass their first wait; a loop
                // stopped mid-volley would otherwise leave its flag raised and block the others.
                isAttackBubble = false;
                isAttackAimed = false;
                StartCoroutine(Phase2());
                break;
            }
        }
    }

    IEnumerator Phase1()
    {
        StartPhase();
        yield return new WaitForSeconds(1f);
        // Raising the aimed flag before the loops start holds the bubble loop back, so the aimed
        // volley goes first and the bubble spray follows once it ends.
        isAttackAimed = true;
        corBubbleAttack = StartCoroutine(StartBubbleShooting(5));
        corAimedAttack = StartCoroutine(StartAimedShooting(2));
    }

    IEnumerator Phase2()
    {
        // Set before the loops start so the bubble and aimed loops wait at their first check and
        // the egg attack leads phase two.
        isAttackEgg = true;
        StartCoroutine(StartEggShooting(5));
        StartCoroutine(StartBubbleShooting(5));
        StartCoroutine(StartAimedShooting(2));
        yield return      null;
    }

    protected override void PhaseEnd()
    {
        base.PhaseEnd();
    }

    /// <summary>
    /// One bubble spray is 15 bullets 0.09 s apart after a 0.13 s wind-up, about 1.5 s in all. The
    /// flag then drops and the cooldown runs while other attacks may fire.
    /// </summary>
    IEnumerator StartBubbleShooting(float coolDown = 5)
    {
        while (true)
        {
            yield return new WaitUntil(() => !isAttackEgg && !isAttackAimed);
            isAttackBubble = true;
            baseEnemy.PlayAnimationState(AnimatorState.Action, 2, false);
            yield return new WaitForSeconds(.13f);
            for (int i = 0; i < 15; i++)
            {
                BubbleBullet bullet = (BubbleBullet)Pooling.Instance.SpawnBullet("BossBullet/BubbleBullet");
                Vector3 direct = (GameController.Instance.ShipTransform.position - bubblePoint.position).normalized;
                bullet.transform.position = bubblePoint.position;
                // Each bullet aims at the ship, then turns by a whole-degree offset from -30 to
                // 29.
                direct = Static.VectorByRotateAngle(Random.Range(-30, 30), direct);

                // Speed varies by up to 30% around 4. A roll of 10 gives 4 + 0.1 × 4 = 4.4, and
                // the extremes give 2.8 and about 5.16.
                float speed = 4f + Random.Range(-30, 30) / 100f * 4f;
                bullet.Setup(direct, speed, 10f);
                // Queues the bullet's return to the pool 4 seconds after it is fired.
                Pooling.Instance.ReturnObject("BubbleBullet", bullet.gameObject, delayTime: 4f);
                yield return new WaitForSeconds(0.09f);
            }
            isAttackBubble = false;
            yield return new WaitForSeconds(coolDown);
        }
    }

    /// <summary>
    /// Fires two volleys, each shooting once from four muzzles in turn 0.15 s apart and then
    /// pausing 0.5 s, about 2.2 s before the flag drops. pointShooting and fx_shooting need at
    /// least four entries.
    /// </summary>
    IEnumerator StartAimedShooting(float coolDown = 2)
    {
        while (true)
        {
            yield return new WaitUntil(() => !isAttackEgg && !isAttackBubble);
            isAttackAimed = true;
            for (int k = 0; k < 2; k++)
            {
                baseEnemy.PlayAnimationState(AnimatorState.Action, 2, false);
                for (int i = 0; i < 4; i++)
                {
                    fx_shooting[i].Play();
                    Bullet bullet = Pooling.Instance.SpawnBullet("BossBullet/CoralBullet");
                    Vector3 direct = (GameController.Instance.ShipTransform.position - pointShooting[i].position).normalized;
                    bullet.transform.position = pointShooting[i].position;
                    bullet.Setup(direct, 8f, 10f);
                    yield return new WaitForSeconds(0.15f);
                }
                yield return new WaitForSeconds(.5f);
            }
            isAttackAimed = false;
            yield return new WaitForSeconds(coolDown);
        }
    }

    /// <summary>
    /// Shows the bubble charge effect for a second, then plays the action animation whose event
    /// calls ShootEgg. The flag stays raised one more second, and the last wait subtracts that
    /// second, so the time from the animation to the next charge equals the cooldown.
    /// </summary>
    IEnumerator StartEggShooting(float coolDown = 5)
    {
        while (true)
        {
            yield return new WaitUntil(() => !isAttackAimed && !isAttackBubble);
            isAttackEgg = true;
            fx_bubble.gameObject.SetActive(true);
            yield return new WaitForSeconds(1f);
            baseEnemy.PlayAnimationState(AnimatorState.Action, 1, false);
            
            yield return new WaitForSeconds(1f);
            isAttackEgg = false;
            yield return new WaitForSeconds(coolDown-1);
        }
    }

    /// <summary>
    /// Hides the charge effect and launches one egg at the ship from bubblePoint at speed 3.
    /// </summary>
    private void ShootEgg()
    {
        fx_bubble.gameObject.SetActive(false);
        EggBullet bullet = (EggBullet)Pooling.Instance.SpawnBullet("BossBullet/EggBullet");
        Vector3 direct = (GameController.Instance.ShipTransform.position - bubblePoint.position).normalized;
        bullet.transform.position = bubblePoint.position;
        bullet.Setup(direct, 3f, 10f);
        bullet.SetUpBulletEgg(2, 5f);
    }

    /// <summary>
    /// StopAllCoroutines also ends the flight loop, and DOKill stops its running path tween. The
    /// death coroutine is started after the stop so it survives.
    /// </summary>
    public override void BossDie()
    {
        base.BossDie();
        isAttackEgg = false;
        isAttackBubble = false;
        isAttackAimed = false;
        StopAllCoroutines();
        StartCoroutine(DeadAnimation());
        baseEnemy.myTransform.DOKill();
        QuestDataCollection.Instance.KillMiniBoss();
    }

    /// <summary>
    /// Plays the first explosion and sound, pauses 2.5 s, then shakes the camera, plays the second
    /// explosion and drops gold before the enemy is removed. Each explosion goes back to the pool
    /// after its particle duration.
    /// </summary>
    IEnumerator DeadAnimation()
    {
        baseEnemy.PlayAnimationState(AnimatorState.Dead);
        InGameSound.Instance.MiniBossDie();
        ParticleSystem explode1 = Pooling.Instance.SpawnObject(bossExplodeDie1, myTransform.position, true, "Effects/").GetComponent<ParticleSystem>();
        explode1.Play();
        Pooling.Instance.ReturnObject(bossExplodeDie1, explode1.gameObject, explode1.main.duration);
        yield return new WaitForSeconds(2.5f);
        CameraShake.Instance.Shake(1f, 0.2f);
        ParticleSystem explode2 = Pooling.Instance.SpawnObject(bossExplodeDie2, myTransform.position, true, "Effects/").GetComponent<ParticleSystem>();
        explode2.Play();
        GameController.Instance.DropGold(baseEnemy, baseEnemy.myTransform.position);
        Pooling.Instance.ReturnObject(bossExplodeDie2, explode2.gameObject, explode2.main.duration);

        GameController.Instance.RemoveEnemy(baseEnemy, true);
    }

    public override void TakeDamage(float damage)
    {
        base.TakeDamage(damage);
        InGameSound.Instance.MiniBossGetHit();
    }

    /// <summary>
    /// Endlessly replays the flight path built from "MinibossFlightPath" around the current
    /// transform, one 6 s lap at linear speed per loop.
    /// </summary>
    IEnumerator MoveFlight()
    {
        Vector3[] pathMove = PathFromOriginalPath("MinibossFlightPath", myTransform);
        bool isLoopPath = false;
        while (true)
        {
            // Reset before each lap so the wait below blocks until this lap's tween completes.
            isLoopPath = false;
            baseEnemy.myTransform.DOPath(pathMove, 6, PathType.CatmullRom, PathMode.Full3D, 5, Color.green).SetEase(Ease.Linear).OnComplete(() =>
            {
                isLoopPath = true;
            });
            yield return new WaitUntil(() => isLoopPath);
        }
    }

}
