/*
 * Runs the yellow miniboss's attack pattern. Phase1 loops Attack1, which fires waves from the
 * middle gun, and Attack2, which alternates the side guns. The attack1Shooting, attack2Shooting
 * and MiniBossCheckInAttack3.inAttack3 flags make each loop wait while another attack runs. At
 * half health Phase2 waits for every attack to go idle, stops the stored phase 1 loops and
 * restarts the pattern with Attack3 added. Attack3 only plays an animation; the shards are fired
 * when ShotAttack3 is called through MiniBossYellowAnimCatcher.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class MiniBossYellowBihavior : MinibossBehavior
{
    #region FIELD
    [SerializeField] private UbhSpreadNwayLockOnShot attackGunMiddle;
    [SerializeField] private UbhBaseShot attackGunLeft;
    [SerializeField] private UbhBaseShot attackGunRight;
    [SerializeField] private UbhRandomShot attackGunShardLeft;
    [SerializeField] private UbhRandomShot attackGunShardRight;
    [SerializeField] private UbhRandomShot attackGunShardTop;

    /// <summary>
    /// True while Attack1 fires its waves; it is cleared before the cooldown, so other attacks may
    /// run during that time.
    /// </summary>
    private bool attack1Shooting;
    private bool attack2Shooting;
    private bool inPhase1;
    /// <summary>
    /// Checked at the end of each loop pass; false lets running loops end after their current
    /// cooldown.
    /// </summary>
    private bool loopAttack;

    /// <summary>
    /// Handles of the phase 1 loops, kept so that Phase2 can stop exactly those.
    /// </summary>
    private List<Coroutine> m_ListCoroutine;
    #endregion

    #region UNITY LIFECYCLE
    protected override void Start()
    {
        base.Start();
        animator.enabled = true;
    }
    #endregion

    #region OVERRIDE METHOD
    /* start behaviors */
    public override void StartBehavior()
    {
        // Cleared so that shards created in this fight do not destroy themselves at once.
        Static.miniBossYellowIsDestroy = false;
        base.StartBehavior();
        animator.SetBool("Flying", false);
        baseEnemy.PlayAnimationState(AnimatorState.Idle, true);
        bossMovement.StartMovement(BossMovementType.Swing);
        baseEnemy.Bob(true);
    }
    /* begin with phase 1 */
    public override void StartNewPhase()
    {
        // Must exist before Phase1, which calls StopStoredCoroutines and stores its loop handles here.
        m_ListCoroutine = new List<Coroutine>();
        // Reset so the first waits in the attack loops are not blocked by flags left over from an
        // earlier run.
        attack1Shooting = false;
        attack2Shooting = false;
        MiniBossCheckInAttack3.inAttack3 = false;
        StartCoroutine(Phase1());
    }

    protected override void PhaseEnd()
    {
        base.PhaseEnd();
    }
    /* stop all coroutine */
    private void StopAll()
    {
        StopAllCoroutines();
        baseEnemy.ExitAttackLoop();
        baseEnemy.ExitActionLoop();
        // Shards check this in FixedUpdate and destroy themselves.
        Static.miniBossYellowIsDestroy = true;
    }

    public override void BossDie()
    {
        base.BossDie();
        // StopAll comes before DeadAnimation starts, so StopAllCoroutines does not cancel the
        // death sequence.
        StopAll();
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
        yield return new WaitForSeconds(2.5f);
        CameraShake.Instance.Shake(1f, 0.2f);
        var explode2 = Pooling.Instance.SpawnObject(bossExplodeDie2, myTransform.position, true, "Effects/").GetComponent<ParticleSystem>();
        explode2.Play();
        GameController.Instance.DropGold(this.baseEnemy, this.baseEnemy.myTransform.position);

        Pooling.Instance.ReturnObject(this.bossExplodeDie2, explode2.gameObject, explode2.main.duration);
        GameController.Instance.RemoveEnemy(this.baseEnemy, true);

    }
    /* calculate inPhase1 or not */
    public override void TakeDamage(float damage)
    {
        base.TakeDamage(damage);
        // inPhase1 is cleared at once, so only the first hit at or below half health starts
        // Phase2.
        if (inPhase1 && hitboxes["HitBox"].health.GetHealthLeftPercent() <= 0.5f)
        {
            inPhase1 = false;
            loopAttack = false;
            StartCoroutine(Phase2());
        }
        InGameSound.Instance.MiniBossGetHit();
    }
    #endregion

    #region PHASE
    /* phase 2 */
    private IEnumerator Phase2()
    {
        // Lets the attack in progress finish before the phase 1 loops are stopped, so no flag is
        // left set by a loop that was cut off.
        yield return new WaitUntil(() => { return !(attack1Shooting || attack2Shooting || MiniBossCheckInAttack3.inAttack3); });
        StopStoredCoroutines();
        // Set again after the wait, because TakeDamage cleared it; the phase 2 loops are not
        // stored in m_ListCoroutine.
        loopAttack = true;
        // Attack3 starts first, with 3 shards per side gun, then Attack1 follows after 2 s and
        // Attack2 3 s after that.
        StartCoroutine(Attack3(15f, 3));
        yield return new WaitForSeconds(2f);
        StartCoroutine(Attack1(2f, 2, 0.2f, 7, 7));
        yield return new WaitForSeconds(3f);
        StartCoroutine(Attack2(5f, 5, 8));
    }

    /* phase 1 */
    private IEnumerator Phase1()
    {
        StopStoredCoroutines();
        inPhase1 = true;
        loopAttack = true;
        StartPhase();

        yield return new WaitForSeconds(1f);

        m_ListCoroutine.Add(StartCoroutine(Attack1(2f, 2, 0.2f, 7, 7)));
        yield return new WaitForSeconds(0.5f);
        m_ListCoroutine.Add(StartCoroutine(Attack2(5f, 5, 8)));
    }
    #endregion

    #region COROUTINE
    private void StopStoredCoroutines()
    {
        var _copyCoroutine = m_ListCoroutine.ToArray();
        foreach (var item in _copyCoroutine)
        {
            if(item != null)
                StopCoroutine(item);
        }
        m_ListCoroutine.Clear();
    }
    // big boss ban dan sung giua
    private IEnumerator Attack1(float coolDown, int waveNum, float timeBetweenWave, int bulletNum, int betweenAngle)
    {
        // The do-while runs each attack at least once, even if loopAttack is already false.
        do
        {
            
            // Waits while Attack2 or the shard attack is active, so this attack does not start
            // during them.
            yield return new WaitUntil(() => { return !(attack2Shooting || MiniBossCheckInAttack3.inAttack3); });
            attack1Shooting = true;
            attackGunMiddle._BulletNum = bulletNum;
            attackGunMiddle._BetweenAngle = betweenAngle;

            // Example: Attack1(2f, 2, 0.2f, 7, 7) fires 2 waves of 7 bullets, 7 degrees apart and
            // 0.2 s between waves, then rests for 2 s.
            for (int i = 0; i < waveNum; i++)
            {
                attackGunMiddle.transform.GetChild(0).GetComponent<ParticleSystem>().Play();                  //PlayEffect
                attackGunMiddle.Shot();
                
                yield return new WaitForSeconds(timeBetweenWave);
            }

            attack1Shooting = false;
            yield return new WaitForSeconds(coolDown);
        } while (loopAttack);
    }
    //ban vao 2 canh
    private IEnumerator Attack2(float coolDown, int bulletNum, int turnShot)
    {
        do
        {

            yield return new WaitUntil(() => { return !(attack1Shooting || MiniBossCheckInAttack3.inAttack3); });
            attack2Shooting = true;
            attackGunLeft._BulletNum = bulletNum;
            attackGunRight._BulletNum = bulletNum;

            //play fly animation
            animator.SetBool("Flying", true);
            // Variant 2 plays on take-off, variant 3 with each left shot, variant 4 with each
            // right shot and variant 5 when the flight stops.
            baseEnemy.PlayAnimationState(AnimatorState.Attack, 2, false, false, false);
            yield return new WaitForSeconds(1.5f);

            float timeBetweenTurn = 0.75f;
            for (int i = 0; i < turnShot; i++)
            {
                // Even turns fire left and odd turns fire right; with 8 turns each side fires 4
                // times, 0.75 s apart.
                if (i % 2 == 0) //left
                {
                    baseEnemy.PlayAnimationState(AnimatorState.Attack, 3, false, false, false);
                    attackGunLeft.transform.GetChild(0).GetComponent<ParticleSystem>().Play();              //PlayEffect    
                    attackGunLeft.Shot();

                    yield return new WaitForSeconds(timeBetweenTurn);
                }
                else //right
                {
                    baseEnemy.PlayAnimationState(AnimatorState.Attack, 4, false, false, false);
                    attackGunRight.transform.GetChild(0).GetComponent<ParticleSystem>().Play();             //PlayEffect    
                    attackGunRight.Shot();

                    yield return new WaitForSeconds(timeBetweenTurn);
                }
            }

            //stop fly animation
            baseEnemy.PlayAnimationState(AnimatorState.Attack, 5, false, false, false);
            animator.SetBool("Flying", false);
            // attack2Shooting stays true through this pause, so one pass with 8 turns keeps it set
            // for 1.5 + 6 + 1 = 8.5 s.
            yield return new WaitForSeconds(1f);

            attack2Shooting = false;
            yield return new WaitForSeconds(coolDown);
        } while (loopAttack);
    }
    //ban manh vun ho ve
    private IEnumerator Attack3(float coolDown, int bulletNum)
    {
        do
        {
            // Does not check inAttack3 itself; it waits only for the other two attacks.
            yield return new WaitUntil(() => { return !attack1Shooting && !attack2Shooting; });
            MiniBossCheckInAttack3.inAttack3 = true;
            MiniBossCheckInAttack3.COUNT_BULLET = 0;
            // MiniBossYellowBullet.StartPin counts the pinned shards and clears inAttack3 once the
            // count reaches SUM_BULLET; with bulletNum 3 that happens on the third call, while the
            // guns are set to fire 3 + 3 + 6 shards.
            MiniBossCheckInAttack3.SUM_BULLET = bulletNum;
            attackGunShardLeft._BulletNum = bulletNum;
            attackGunShardRight._BulletNum = bulletNum;
            attackGunShardTop._BulletNum = 2 * bulletNum;
            // No shards are fired here; ShotAttack3 fires them when it is called through the anim
            // catcher.
            baseEnemy.PlayAnimationState(AnimatorState.Attack, 1, false, false, false);
            // With the phase 2 values, the next shard attack starts at least 15 s later.
            yield return new WaitForSeconds(coolDown);

        } while (loopAttack);
    }

    public void ShotAttack3()
    {
        attackGunShardLeft.transform.GetChild(0).GetComponent<ParticleSystem>().Play();             //PlayEffect
        attackGunShardRight.transform.GetChild(0).GetComponent<ParticleSystem>().Play();            //PlayEffect    
        attackGunShardTop.transform.GetChild(0).GetComponent<ParticleSystem>().Play();              //PlayEffect    
        attackGunShardLeft.Shot();
        attackGunShardRight.Shot();
        attackGunShardTop.Shot();
    }
    #endregion

    #region HELPER METHOD
    private IEnumerator DelayAction(float dTime, Action callback)
    {
        yield return new WaitForSeconds(dTime);
        callback.Invoke();
    }
    #endregion
}
