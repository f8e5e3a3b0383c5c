/*
 * Drives the Magbolt miniboss. StartBehavior parents a ring of pooled stones to a container that
 * FixedUpdate spins. SpawnStone reactivates inactive stones one at a time and queues each in
 * readyStones once its gather clip has played. The Attack1, Attack2 and Attack3 loops each take
 * the first ready stone and order it to fire. SetMiniBossScaling must run first, because it fills
 * the per-phase cooldown arrays that Phase1 and TakeDamage read by index. At half health every
 * loop switches to the second cooldowns and Attack3 is added, and BossDie stops the loops, returns
 * the stones to the pool and plays the death sequence.
 */
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MagboltBehavior : MinibossBehavior
{
    [SerializeField] private Transform stoneSpawnPoint;
    [SerializeField] private Transform stoneContainer;
    /// <summary>
    /// Pause after each SpawnStone cycle, whether or not that cycle activated a stone.
    /// </summary>
    [SerializeField] private float spawnStoneCoolDown = 0.5f;
    /// <summary>
    /// Index 0 holds the phase 1 cooldown and index 1 the phase 2 cooldown; SetMiniBossScaling
    /// replaces these serialized arrays with two computed values.
    /// </summary>
    [SerializeField] private float[] attack1CoolDowns;
    [SerializeField] private float[] attack2CoolDowns;
    [SerializeField] private float[] attack3CoolDowns;

    private string magboltStoneName = "MagboltStone";
    /// <summary>
    /// Every stone spawned by StartBehavior, active or not; SpawnStone reactivates entries from
    /// here and BossDie returns all of them to the pool.
    /// </summary>
    private List<MagboltStone> stones = new List<MagboltStone>();
    /// <summary>
    /// Stones that have finished gathering and are waiting for an attack; each attack loop removes
    /// the first entry before firing, so one stone serves only one attack.
    /// </summary>
    private List<MagboltStone> readyStones = new List<MagboltStone>();
    /// <summary>
    /// Number of stones in the ring; with 3 they sit 120 degrees apart.
    /// </summary>
    private int stoneCount = 3;

    /// <summary>
    /// Delay after each shot of the matching loop, read again on every pass, so a change made in
    /// TakeDamage reaches loops that are already running.
    /// </summary>
    private float attack1CoolDown;
    /// <summary>
    /// These defaults are replaced in SetMiniBossScaling before the attacks begin.
    /// </summary>
    private float attack1BulletAccel = 10f;
    private float attack2CoolDown;
    private float attack2BulletAccel = 2f;
    private float attack3CoolDown;
    private float attack3BulletAccel = -6f;
    /// <summary>
    /// True from Phase1 until health first falls to half; it guards the one-time switch in
    /// TakeDamage.
    /// </summary>
    private bool inPhase1;

    private float stoneRotateSpeed;

    protected override void Start()
    {
        base.Start();
        // Degrees added per physics step, so the ring turns 100 degrees per second whatever the
        // fixed timestep; at 0.02 s that is 2 degrees a step.
        this.stoneRotateSpeed = 100f * Time.fixedDeltaTime;
    }

    private void FixedUpdate ()
    {
        // Rotating the container carries every parented stone around the boss.
        this.stoneContainer.Rotate(new Vector3(0f, 0f, stoneRotateSpeed));
    }

    public override void StartBehavior()
    {
        // Example: 3 stones give 120 degrees, and dir starts at up, so the first stone sits at
        // local (0, 2).
        float angle = 360f / this.stoneCount;
        Vector2 dir = Vector2.up;
        for (int i = 0; i < this.stoneCount; i++)
        {
            // Spawned stones stay inactive until SpawnStone turns them on, so the ring fills
            // gradually.
            MagboltStone stone = Pooling.Instance.SpawnObject(this.magboltStoneName, "Bullets/BossBullet/").GetComponent<MagboltStone>();
            stone.myTransform.SetParent(this.stoneContainer);
            // The stone sits at distance 2 from the container centre, because dir is kept at unit
            // length.
            stone.myTransform.localPosition = dir * 2;
            stone.myTransform.localScale = Vector3.one;
            stone.gameObject.SetActive(false);
            this.stones.Add(stone);
            // normalized keeps the radius at 2 after each step of angle degrees.
            dir = Static.VectorByRotateAngle(angle, dir).normalized;
        }

        base.StartBehavior();
        this.baseEnemy.PlayAnimationState(AnimatorState.Idle, true);
        this.bossMovement.StartMovement(BossMovementType.Swing);
        this.baseEnemy.Bob(true);
    }

    public override void SetMiniBossScaling(DifficultScaling difficultScaling, float myDifficult)
    {
        base.SetMiniBossScaling(difficultScaling, myDifficult);

        // The bossScalings list must contain an entry whose boss_name is Magbolt; the first match
        // supplies every min and max value read below.
        var jsonBossScaling = GameData.Instance.bossScalings;
        JSONNode jsonMiniboss = null;
        for (int i = 0; i < jsonBossScaling.Count; i++)
        {
            var jsonBoss = jsonBossScaling[i];
            if (jsonBoss["boss_name"].Value.Equals("Magbolt"))
            {
                jsonMiniboss = jsonBoss;
                break;
            }
        }

        // Each stat comes from Static.DifficultStatCalculate, given the clamped difficulty, the
        // difficulty range and the stat's min and max keys.
        this.attack1BulletAccel = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
            jsonMiniboss["attack1_bulletaccel_min"].AsFloat,
            jsonMiniboss["attack1_bulletaccel_max"].AsFloat);
        // The p1 keys fill index 0 for Phase1 and the p2 keys fill index 1 for the half-health
        // switch.
        this.attack1CoolDowns = new float[2]
        {
            Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
            jsonMiniboss["attack1_cooldownp1_min"].AsFloat,
            jsonMiniboss["attack1_cooldownp1_max"].AsFloat),
            Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
            jsonMiniboss["attack1_cooldownp2_min"].AsFloat,
            jsonMiniboss["attack1_cooldownp2_max"].AsFloat)
        };

        this.attack2BulletAccel = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
            jsonMiniboss["attack2_bulletaccel_min"].AsFloat,
            jsonMiniboss["attack2_bulletaccel_max"].AsFloat);
        this.attack2CoolDowns = new float[2]
        {
            Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
            jsonMiniboss["attack2_cooldownp1_min"].AsFloat,
            jsonMiniboss["attack2_cooldownp1_max"].AsFloat),
            Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
            jsonMiniboss["attack2_cooldownp2_min"].AsFloat,
            jsonMiniboss["attack2_cooldownp2_max"].AsFloat)
        };

        this.attack3BulletAccel = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
            jsonMiniboss["attack3_bulletaccel_min"].AsFloat,
            jsonMiniboss["attack3_bulletaccel_max"].AsFloat);
        this.attack3CoolDowns = new float[2]
        {
            Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
            jsonMiniboss["attack3_cooldownp1_min"].AsFloat,
            jsonMiniboss["attack3_cooldownp1_max"].AsFloat),
            Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
            jsonMiniboss["attack3_cooldownp2_min"].AsFloat,
            jsonMiniboss["attack3_cooldownp2_max"].AsFloat)
        };
    }

    public override void StartNewPhase()
    {
        StartCoroutine("Phase1");
    }

    protected override void PhaseEnd()
    {
        base.PhaseEnd();
    }

    private void StopAll()
    {
        StopAllCoroutines();
    }

    public override void BossDie()
    {
        base.BossDie();
        // Coroutines are stopped before DeadAnimation starts, so the death sequence is not
        // cancelled along with the attack and spawn loops.
        StopAll();
        // Cleared together with stones, so a later StartBehavior begins from an empty ring.
        this.readyStones.Clear();
        for (int i = 0; i < this.stones.Count; i++)
        {
            // Each stone is returned to the pool under its GameObject name as the key.
            Pooling.Instance.ReturnObject(this.stones[i].gameObject.name, this.stones[i].gameObject);
        }
        stones.Clear();
        StartCoroutine(DeadAnimation());
        QuestDataCollection.Instance.KillMiniBoss();
    }

    private IEnumerator DeadAnimation()
    {
        baseEnemy.Bob(false);
        bossMovement.StopMovement();
        baseEnemy.PlayAnimationState(AnimatorState.Dead);
        CameraShake.Instance.Shake(1f, 0.1f);
        InGameSound.Instance.MiniBossDie();
        var explode1 = Pooling.Instance.SpawnObject(bossExplodeDie1, myTransform.position, true, "Effects/").GetComponent<ParticleSystem>();
        explode1.Play();
        Pooling.Instance.ReturnObject(this.bossExplodeDie1, explode1.gameObject, explode1.main.duration);
        // Gap between the two explosions; the gold drops and the enemy is removed only after it.
        yield return new WaitForSeconds(2.5f);
        CameraShake.Instance.Shake(1f, 0.2f);
        var explode2 = Pooling.Instance.SpawnObject(bossExplodeDie2, myTransform.position, true, "Effects/").GetComponent<ParticleSystem>();
        explode2.Play();
        GameController.Instance.DropGold(this.baseEnemy, this.baseEnemy.myTransform.position);

        Pooling.Instance.ReturnObject(this.bossExplodeDie2, explode2.gameObject, explode2.main.duration);
        GameController.Instance.RemoveEnemy(this.baseEnemy, true);

    }

    public override void TakeDamage(float damage)
    {
        base.TakeDamage(damage);
        // Fires once: inPhase1 goes false at once, so later hits below half health skip this
        // block. Example: a HitBox at 40 percent with inPhase1 true triggers it.
        if (hitboxes["HitBox"].health.GetHealthLeftPercent() <= 0.5f && this.inPhase1)
        {
            this.inPhase1 = false;
            // Index 1 holds the phase 2 value; Attack1 and Attack2 pick it up at their next wait.
            this.attack1CoolDown = this.attack1CoolDowns[1];
            this.attack2CoolDown = this.attack2CoolDowns[1];
            this.attack3CoolDown = this.attack3CoolDowns[1];
            // Attack3 now competes with the other two loops for the same ready stones.
            StartCoroutine(Attack3());
        }
        InGameSound.Instance.MiniBossGetHit();
    }

    private IEnumerator SpawnStone ()
    {
        while (true)
        {
            // Each cycle activates only the first inactive stone and the break ends the scan once
            // it is queued; if every stone is active, the cycle just waits.
            for (int i = 0; i < this.stones.Count; i++)
            {
                if (!this.stones[i].gameObject.activeSelf)
                {
                    this.stones[i].gameObject.SetActive(true);
                    // The stone joins readyStones only after its gather clip has had time to play,
                    // so no attack uses a stone that is still forming.
                    yield return new WaitForSeconds(this.stones[i].gatherClip.length);
                    this.readyStones.Add(this.stones[i]);
                    break;
                }
            }
            yield return new WaitForSeconds(this.spawnStoneCoolDown);
        }
    }

    private IEnumerator Phase1()
    {
        StartPhase();
        this.inPhase1 = true;
        // The spawner starts at once, so stones are gathering during the 1.5 s before the first
        // attack.
        StartCoroutine(SpawnStone());
        this.attack1CoolDown = this.attack1CoolDowns[0];
        // attack3CoolDown is not needed yet; TakeDamage sets it when it starts Attack3.
        this.attack2CoolDown = this.attack2CoolDowns[0];


        yield return new WaitForSeconds(1.5f);
        StartCoroutine(Attack1());
        yield return new WaitForSeconds(1f);
        StartCoroutine(Attack2());
    }

    private IEnumerator Attack1()
    {
        while (true)
        {
            // Blocks while no stone is ready; when several loops are waiting, whichever resumes
            // first takes the stone.
            yield return new WaitUntil(() => this.readyStones.Count > 0);
            MagboltStone stone = this.readyStones[0];
            // Removing the stone before firing keeps other loops from reusing it; SpawnStone can
            // pick it up again only after it deactivates itself.
            this.readyStones.Remove(stone);
            stone.Attack1(this.attack1BulletAccel);
            yield return new WaitForSeconds(this.attack1CoolDown);
        }
    }

    private IEnumerator Attack2()
    {
        while (true)
        {
            yield return new WaitUntil(() => this.readyStones.Count > 0);
            MagboltStone stone = this.readyStones[0];
            this.readyStones.Remove(stone);
            stone.Attack2(this.attack2BulletAccel);
            yield return new WaitForSeconds(this.attack2CoolDown);
        }
    }

    private IEnumerator Attack3()
    {
        while (true)
        {
            yield return new WaitUntil(() => this.readyStones.Count > 0);
            MagboltStone stone = this.readyStones[0];
            this.readyStones.Remove(stone);
            // UltimateAttack deactivates the stone straight after firing, without the dispart wait
            // used by Attack1 and Attack2.
            stone.UltimateAttack(this.attack3BulletAccel);
            yield return new WaitForSeconds(this.attack3CoolDown);
        }
    }
}
