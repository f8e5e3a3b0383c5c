/*
 * Minimal three-phase boss skeleton built on the same hooks as RoachBehavior. StartNewPhase
 * dispatches on the zero-based phase index. Phases 2 and 3 first wait for Stunned and then call
 * StartPhase. PhaseEnd stops all coroutines and idles the boss. BossDie runs a timed two-explosion
 * sequence, drops gold and removes the enemy. None of the phase coroutines start any attacks.
 */
using System.Collections; //IEnumerator
using UnityEngine;

public class TemplateBossBehavior : MobBehavior
{
    [SerializeField] private AnimationClip deadAnim;

    [SerializeField] private AnimationClip stunAnim;
    
    protected override void Start()
    {
        base.Start();
    }
    
    public override void StartBehavior()
    {
        base.StartBehavior();
        bossMovement.StartMovement(BossMovementType.Swing);
        baseEnemy.Bob(true, false);
    }

    public override void StartNewPhase()
    {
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
        // Stops any running Stunned, phase or death coroutine.
        StopAllCoroutines();
        baseEnemy.PlayAnimationState(AnimatorState.Idle);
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
        GameController.Instance.DropGold(baseEnemy, baseEnemy.myTransform.position);

        // Gold is dropped at the death position before the boss is moved to (0, 15, 0).
        myTransform.position = new Vector3(0, 15, 0);

        Pooling.Instance.ReturnObject(bossExplodeDie2, explode2.gameObject, explode2.main.duration);

        // Removal waits until the second explosion has played for its full duration.
        yield return new WaitForSeconds(explode2.main.duration);
        
        GameController.Instance.RemoveEnemy(baseEnemy, true);
    }

    /// <summary>
    /// Unlike the Roach version, invulnerable hitboxes are re-armed before the stun animation
    /// plays. After the clip ends, the boss idles for 0.5 s before movement and bobbing resume.
    /// </summary>
    private IEnumerator Stunned()
    {
        bossMovement.PauseMovement();
        baseEnemy.Bob(false, true);

        //active all invulnerable hitbox when stunned
        for (int i = 0; i < currentPhase.hitBoxNames.Count; i++)
        {
            ActiveInvulnerableHitBox(currentPhase.hitBoxNames[i]);
        }

        baseEnemy.PlayAnimationState(AnimatorState.Stunned);

        ParticleSystem explode = Pooling.Instance.SpawnObject(bossExplodePhase, myTransform.position, true, "Effects/")
            .GetComponent<ParticleSystem>();
        explode.Play();
        Pooling.Instance.ReturnObject(bossExplodePhase, explode.gameObject, explode.main.duration);

        yield return new WaitForSeconds(stunAnim.length);
        baseEnemy.PlayAnimationState(AnimatorState.Idle);

        yield return new WaitForSeconds(0.5f);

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
        StartPhase();
        yield return new WaitForSeconds(1);

        yield return null;
    }

    private IEnumerator Phase2Action()
    {
        // StartPhase runs only once the stun sequence has finished.
        yield return StartCoroutine(Stunned());
        StartPhase();
        
        yield return new WaitForSeconds(1);

        yield return null;
    }

    private IEnumerator Phase3Action()
    {
        yield return StartCoroutine(Stunned());
        StartPhase();
        yield return new WaitForSeconds(2);

        yield return null;
    }
    
    private IEnumerator Attack1()
    {
        yield return null;
    }

    private IEnumerator Attack2()
    {
        yield return null;
    }

    private IEnumerator Attack3()
    {
        yield return null;
    }
}
