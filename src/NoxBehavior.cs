/*
 * Drives a three-phase boss built around two counter-rotating rings, whose child NoxMeteor objects
 * SpawnBoss collects and hides until a phase places them. Start turns the ring speeds into
 * per-fixed-step angles that FixedUpdate applies, and phases 2 and 3 raise them. Each phase
 * coroutine waits out an intro or stun, then calls StartPhase to give every meteor its properties.
 * It then starts endless attacks: ring projectiles aimed at the ship and a laser that detonates
 * the meteor nearest the ship. PhaseEnd stops every coroutine and resets the ship's slow and the
 * pull effect.
 */
using System;
using System.Collections;
using System.Linq;
using DG.Tweening;
using SimpleJSON;
using UnityEngine;

public class NoxBehavior : MobBehavior
{
    [SerializeField] private AnimationClip deadAnim;
    [SerializeField] private AnimationClip stunAnim;
    [SerializeField] private ParticleSystem spiral;
    [SerializeField] private ParticleSystem introSpiral;
    [SerializeField] private ParticleSystem stunEffect;
    [SerializeField] private ParticleSystem attack3Charge;
    [SerializeField] private float cwRingRotateSpeed = -15f;
    [SerializeField] private Transform cwRing;
    [SerializeField] private Transform ccwRing;
    [SerializeField] private float ccwRingRotateSpeed = 25f;
    /// <summary>
    /// These hold the per-step angles actually applied. Start sets them to the base values, and
    /// phases 2 and 3 replace them with multiples.
    /// </summary>
    private float currcwRingRotateSpeed;
    private float currccwRingRotateSpeed;
    [SerializeField] private NoxMeteor[] meteorRing;
    [SerializeField] private float slowModifier = .3f;
    [SerializeField] private ParticleSystem pullEffect;
    [SerializeField] private NoxLaser noxLaser;

    private bool attack1ing;
    private bool attack2ing;
    private bool attack3ing;
    private bool attack4ing;

    protected override void Start()
    {
        base.Start();
        // FixedUpdate runs once per fixedDeltaTime, so rotating by speed × fixedDeltaTime each
        // step turns a ring at the configured degrees per second. With -15 and a 0.02 s step, that
        // is -0.3° per step.
        cwRingRotateSpeed *= Time.fixedDeltaTime;
        ccwRingRotateSpeed *= Time.fixedDeltaTime;
        currcwRingRotateSpeed = cwRingRotateSpeed;
        currccwRingRotateSpeed = ccwRingRotateSpeed;
    }

    private void FixedUpdate()
    {
        cwRing.Rotate(new Vector3(0, 0, currcwRingRotateSpeed));
        ccwRing.Rotate(new Vector3(0, 0, currccwRingRotateSpeed));
    }

    public override void SpawnBoss()
    {
        base.SpawnBoss();
        // Rebuilt on each spawn: ccw children fill indices 0 to n - 1, and cw children follow,
        // offset by the ccw count. With 6 and 8 children, the cw meteors sit at indices 6–13, and
        // every child must carry a NoxMeteor.
        meteorRing = new NoxMeteor[ccwRing.childCount + cwRing.childCount];
        for (int i = 0; i < ccwRing.childCount; i++)
        {
            meteorRing[i] = ccwRing.GetChild(i).GetComponent<NoxMeteor>();
            meteorRing[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < cwRing.childCount; i++)
        {
            meteorRing[i + ccwRing.childCount] = cwRing.GetChild(i).GetComponent<NoxMeteor>();
            meteorRing[i + ccwRing.childCount].gameObject.SetActive(false);
        }

        if (baseEnemy)
        {
            animator.enabled = true;
            baseEnemy.PlayAnimationState(AnimatorState.Action, 1, true, true, false);
        }
    }

    /// <summary>
    /// Sets phase index 0 and its phase itself and starts it, without calling base.StartBehavior.
    /// </summary>
    public override void StartBehavior()
    {
        currentPhaseIndex = 0;
        currentPhase = phases[currentPhaseIndex];
        StartNewPhase();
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

    public override void StartPhase()
    {
        base.StartPhase();
        for (int i = 0; i < meteorRing.Length; i++)
        {
            // Every meteor gets a tenth of the new phase's health as its first value, so a
            // 1000-health phase gives 100.
            meteorRing[i].SetProp(currentPhase.PhaseHealth * .1f, 3f, 4f, 8);
        }
    }

    protected override void PhaseEnd()
    {
        base.PhaseEnd();
        StopAllCoroutines();
        baseEnemy.PlayAnimationState(AnimatorState.Idle);
        // The slow is reset here because StopAllCoroutines can interrupt Attack4 between slowing
        // the ship and restoring it, which would leave the ship slowed.
        GameController.Instance.PlayerShip.SetSlow(1f);
        attack2ing = false;
        attack3ing = false;
        attack4ing = false;
        pullEffect.Stop();
    }

    protected override void BossDie()
    {
        base.BossDie();
        StartCoroutine(DeadAnimation());
        QuestDataCollection.Instance.KillBoss();
        for (int i = 0; i < meteorRing.Length; i++)
        {
            meteorRing[i].Explode();
        }
    }

    /// <summary>
    /// Shakes for 5.15 s, drops gold at 5.25 s and removes the enemy at 8.25 s.
    /// </summary>
    private IEnumerator DeadAnimation()
    {
        baseEnemy.PlayAnimationState(AnimatorState.Dead);
        CameraShake.Instance.Shake(5.15f, 0.1f);
        yield return new WaitForSeconds(5.25f);
        CameraShake.Instance.Shake(3f, .3f);
        GameController.Instance.DropGold(baseEnemy, baseEnemy.myTransform.position);
        yield return new WaitForSeconds(3f);
        GameController.Instance.RemoveEnemy(baseEnemy, true);
    }

    /// <summary>
    /// The animation state uses stunAnimIndex, but the shake and the wait always use stunAnim's
    /// length, and hit boxes are handled only after that wait.
    /// </summary>
    private IEnumerator Stunned(int stunAnimIndex)
    {
        baseEnemy.PlayAnimationState(AnimatorState.Stunned, stunAnimIndex, false, false, false);
        stunEffect.Play();
        CameraShake.Instance.Shake(stunAnim.length, 0.05f);
        yield return new WaitForSeconds(stunAnim.length);
        stunEffect.Stop();

        foreach (var hit in currentPhase.hitBoxNames)
        {
            ActiveInvulnerableHitBox(hit);
        }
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
    /// Timeline: at 2 s it leaves the intro loop and plays the intro spiral. At 4.5 s the main
    /// spiral starts and the cw ring's meteors move into place, and at 6.5 s the health bar
    /// appears. The ccw ring waits for phase 2.
    /// </summary>
    private IEnumerator BossIntro()
    {
        yield return new WaitForSeconds(2f);
        baseEnemy.ExitActionLoop();
        introSpiral.Play();
        yield return new WaitForSeconds(2.5f);
        spiral.Play();
        for (int i = 0; i < cwRing.childCount; i++)
        {
            cwRing.GetChild(i).GetComponent<NoxMeteor>().ToPosition();
        }

        yield return new WaitForSeconds(2f);
        UIInGame.Instance.ShowBossHealthBar();
    }

    private IEnumerator Phase1Action()
    {
        // Waiting on the intro holds StartPhase and the attacks until the health bar is shown.
        yield return StartCoroutine(BossIntro());
        StartPhase();
        // Only phase 1 sets a respawn cooldown, and it uses 0.25 s.
        SetMeteorRespawnCoolDown(.25f);
        // Rings come every 2.5 s: the 1.5 s cooldown plus the 1 s charge.
        StartCoroutine(Attack3(1.5f));
    }

    private IEnumerator Phase2Action()
    {
        yield return StartCoroutine(Stunned(0));
        StartPhase();
        // The ccw ring's meteors are placed only now, after StartPhase has given them this phase's
        // properties.
        for (int i = 0; i < ccwRing.childCount; i++)
        {
            ccwRing.GetChild(i).GetComponent<NoxMeteor>().ToPosition();
        }

        yield return new WaitForSeconds(1.5f);
        // Speeds rise 1.5 s after placement, so -15 °/s becomes -22.5 °/s.
        currcwRingRotateSpeed = cwRingRotateSpeed * 1.5f;
        currccwRingRotateSpeed = ccwRingRotateSpeed * 1.5f;

        StartCoroutine(Attack2(.75f));
    }

    private IEnumerator Phase3Action()
    {
        yield return StartCoroutine(Stunned(1));
        StartPhase();
        yield return new WaitForSeconds(1f);
        // This multiplies the base speeds, not phase 2's, so -15 °/s becomes -33.75 °/s.
        currcwRingRotateSpeed = cwRingRotateSpeed * 2.25f;
        currccwRingRotateSpeed = ccwRingRotateSpeed * 2.25f;

        // Phase 3 fires a laser each 1.05 s (0.75 s wait plus 0.3 s) and a ring each 3.5 s (2.5 s
        // wait plus the 1 s charge).
        StartCoroutine(Attack2(.75f));
        StartCoroutine(Attack3(2.5f));
    }

    private void SetMeteorRespawnCoolDown(float respawnCoolDown)
    {
        for (int i = 0; i < meteorRing.Length; i++)
        {
            meteorRing[i].respawnCoolDown = respawnCoolDown;
        }
    }

    private IEnumerator Attack2(float coolDown)
    {
        while (true)
        {
            yield return new WaitForSeconds(coolDown);

            attack2ing = true;
            // Only explodeable meteors are considered, and the one nearest the ship is picked. With none
            // (all shot down or spent), this round fires nothing.
            var meteors = meteorRing.Where(met => met.Explodeable()).ToArray();
            var index = 0;
            // The strict < keeps the earlier meteor when distances are equal, and because index
            // starts at 0, a single meteor needs no comparison.
            for (int i = 1; i < meteors.Length; i++)
            {
                if (Vector3.Distance(meteors[i].myTransform.position, GameController.Instance.ShipTransform.position) <
                    Vector3.Distance(
                        meteors[index].myTransform.position, GameController.Instance.ShipTransform.position))
                {
                    index = i;
                }
            }

            if (meteors.Length > 0)
            {
                noxLaser.ShootLaser(.2f, meteors[index]);
            }
            yield return new WaitForSeconds(0.3f);
            attack2ing = false;
        }
    }

    private IEnumerator Attack3(float coolDown)
    {
        const float shootTime = 1.5f;
        while (true)
        {
            yield return new WaitForSeconds(coolDown);
            attack3ing = true;
            attack3Charge.Play();
            yield return new WaitForSeconds(1f);
            // The aim is taken after the 1 s charge, so the ring heads where the ship is at firing
            // time.
            var shootDirection = (GameController.Instance.ShipTransform.position - myTransform.position).normalized;
            var bullet = Pooling.Instance.SpawnObject("NoxRing", "Bullets/BossBullet/").GetComponent<Bullet>();
            bullet.myTransform.position = myTransform.position;
            // Turns the bullet to face its direction before Setup, and shootTime is passed as the
            // trailing args value.
            Static.LookAtDirection2D(bullet.myTransform, myTransform.position + shootDirection);
            bullet.Setup(shootDirection, 10f, 10f, shootTime);
            attack3ing = false;
        }
    }

    /// <summary>
    /// Every coolDown seconds, slows the ship to slowModifier (0.3 by default) for pullTime seconds
    /// while the pull effect plays, then restores speed 1.
    /// </summary>
    private IEnumerator Attack4(float coolDown, float pullTime)
    {
        while (true)
        {
            yield return new WaitForSeconds(coolDown);
            attack4ing = true;
            pullEffect.Play();
            GameController.Instance.PlayerShip.SetSlow(slowModifier);
            yield return new WaitForSeconds(pullTime);
            GameController.Instance.PlayerShip.SetSlow(1f);
            pullEffect.Stop();
            attack4ing = false;
        }
    }

    #endregion
}
