/*
 * Drives a multi-phase boss: difficulty data sets its attack stats, then each phase starts looping
 * coroutines for up to four attacks while a DOTween path keeps the boss moving between fixed
 * points. Attacks 2, 3 and 4 share the attack2/3/4IsActive flags so only one of them runs at a
 * time, while Attack1 fires on its own timer. SetBossScaling must run before the first phase,
 * since Attack2 reads attack2CoolDowns. PhaseEnd stops every coroutine, then StartNewPhase stuns
 * the boss and starts the next phase's set. Death runs a timed explosion sequence before removing
 * the enemy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using SimpleJSON;

public class OverlordBehaviour : MobBehavior
{
    [SerializeField] private AnimationClip[] DefaultAnimations,Attack3Animations;
    [SerializeField] private UbhBaseShot attackGunMiddle, attackGunLeft1, attackGunLeft2, attackGunRight1, attackGunRight2;
    [SerializeField] private Transform gunHead;
    [SerializeField] private LineRenderer[] lineRendererWarning;
    [SerializeField] private GameObject[] lineRendererEndPoint;
    private bool canAttackAoe, attack2IsActive, attack3IsActive, attack4IsActive;
    [SerializeField] private GameObject LineRendererWarningGO;
    [SerializeField] private ParticleSystem particleSystemAttack1;
    [SerializeField] private ParticleSystem[] particleSystemAttack2;
    [SerializeField] private ParticleSystem[] particleSystemAttack3;
    [SerializeField] private ParticleSystem particleSystemAttack4;
    /// <summary>
    /// One cooldown per phase, filled by SetBossScaling and indexed 0–2 by Phase1Action to
    /// Phase3Action; null until then.
    /// </summary>
    private float[] attack2CoolDowns;
    float attack1BulletAmount = 20;
    float attack3BulletSpeed = 10;
    float attack4BulletSpeed = 10;
    const int SUM_BULLET_ON_HEAD = 20;
    protected override void Start()
    {
        base.Start();
        animator.enabled = true;
        attack2IsActive = false;
        attack3IsActive = false;
        attack4IsActive = false;
        // Each child of gunHead becomes a muzzle in Attack4, so these 20 instances, with any
        // children gunHead already has, fix how many bullets that ring fires. SetParent with false
        // keeps the prefab's local position, rotation and scale relative to gunHead.
        for (int i = 0; i < SUM_BULLET_ON_HEAD; i++)
        {
            GameObject warning = Instantiate(LineRendererWarningGO);
            warning.transform.SetParent(gunHead, false);
        }
    }
    public override void SetBossScaling(DifficultScaling difficultScaling, float myDifficult)
    {
        base.SetBossScaling(difficultScaling, myDifficult);
        JSONNode statData = null;
        for (int i = 0; i < GameData.Instance.bossScalings.Count; i++)
        {
            JSONNode bossScaling = GameData.Instance.bossScalings[i];
            // Takes the first entry whose boss_name matches. Each stat below comes from
            // Static.DifficultStatCalculate, given this boss's difficulty, the min/max boss
            // difficulty range and the entry's min/max pair for that stat.
            if (bossScaling["boss_name"].Value.Equals("Balos"))
            {
                statData = bossScaling;
                break;
            }
        }
        attack1BulletAmount = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
            statData["attack1_bulletamount_min"].AsFloat, statData["attack1_bulletamount_max"].AsFloat);
        attack2CoolDowns = new float[3];
        attack2CoolDowns[0] = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
            statData["attack2_cooldownP1_min"].AsFloat, statData["attack2_cooldownP1_max"].AsFloat);
        attack2CoolDowns[1] = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
            statData["attack2_cooldownP2_min"].AsFloat, statData["attack2_cooldownP2_max"].AsFloat);
        attack2CoolDowns[2] = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
            statData["attack2_cooldownP3_min"].AsFloat, statData["attack2_cooldownP3_max"].AsFloat);
        attack3BulletSpeed = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
            statData["attack3_bulletspeed_min"].AsFloat, statData["attack3_bulletspeed_max"].AsFloat);
        attack4BulletSpeed = Static.DifficultStatCalculate(myDifficult, difficultScaling.minBossDifficult, difficultScaling.maxBossDifficult,
            statData["attack4_bulletspeed_min"].AsFloat, statData["attack4_bulletspeed_max"].AsFloat);
    }
    public override void SpawnBoss()
    {
        base.SpawnBoss();
        animator.enabled = true;
    }
    public override void StartBehavior()
    {
        base.StartBehavior();
    }
    public override void HitBoxBroken(Transform damagedPart, BossHitBox hitBox)
    {
        base.HitBoxBroken(damagedPart, hitBox);
        InGameSound.Instance.BossPartExplode();
    }

    public override void TakeDamage(float damage)
    {
        base.TakeDamage(damage);
        InGameSound.Instance.BossGetHit();
    }

    void StartMoveFlight()
    {
        StartCoroutine(MoveFlight());
    }

    void StopMoveFlight()
    {
        // Killing the transform's tweens halts the current lap without running its OnComplete;
        // clearing the flag stops MoveFlight from starting another lap.
        baseEnemy.myTransform.DOKill();
        isMoveFlightPath = false;
    }

    bool isMoveFlightPath;
    IEnumerator MoveFlight()
    {
        isMoveFlightPath = true;
        // One lap runs from the centre point to the right loop, back through the centre, to the
        // left loop and back to the centre, so laps join at (0, 3).
        Vector3[] _pathMove = new Vector3[] {
            new Vector3(0f, 3f, 0f),
            new Vector3(2.5f, 2.3f, 0f),
            new Vector3(2.5f, 3.8f, 0f),
            new Vector3(0f, 3f, 0f),
            new Vector3(-2.5f, 2.3f, 0f),
            new Vector3(-2.5f, 3.8f, 0f),
            new Vector3(0f, 3f, 0f)
        };

        bool isLoopPath = false;
        do
        {
            isLoopPath = false;
            // Each lap takes 5–7 s at linear ease. OnComplete sets the local flag so WaitUntil
            // resumes, and the loop checks isMoveFlightPath before starting the next lap.
            baseEnemy.myTransform.DOPath(_pathMove, UnityEngine.Random.Range(5f, 7f), PathType.CatmullRom, PathMode.TopDown2D, 5, Color.green).SetEase(Ease.Linear).OnComplete(() =>
            {
                isLoopPath = true;
            });
            yield return new WaitUntil(() => isLoopPath == true);
        } while (isMoveFlightPath);
    }
    public override void StartNewPhase()
    {
        // Phases are numbered from 1, so currentPhaseIndex 0 starts Phase1Action; an index outside
        // 0–2 starts nothing.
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
        // Cancels every coroutine on this component, including attack loops, pending DelayAction
        // starts and the MoveFlight loop. An attack cut off mid-run keeps its IsActive flag set,
        // and Phase2Action and Phase3Action clear those flags before starting attacks.
        StopAllCoroutines();
    }

    protected override void BossDie()
    {
        base.BossDie();
        // Stops the flight path before the death sequence so the tween does not keep moving the
        // exploding boss.
        StopMoveFlight();
        StartCoroutine(DeadAnimation());
        QuestDataCollection.Instance.KillBoss();
    }   

    IEnumerator DeadAnimation()
    {
        // Timeline: the first explosion plays at once and the sound at 0.55 s. At 4.4 s come the
        // second explosion, the gold drop and the move to y = 15. The enemy is removed once the
        // second effect's duration has passed.
        baseEnemy.PlayAnimationState(AnimatorState.Dead);
        CameraShake.Instance.Shake(4.4f, 0.1f);
        var explode1 = Pooling.Instance.SpawnObject(bossExplodeDie1, myTransform.position, true, "Effects/").GetComponent<ParticleSystem>();
        explode1.Play();
        Pooling.Instance.ReturnObject(bossExplodeDie1, explode1.gameObject, explode1.main.duration);
        yield return new WaitForSeconds(0.55f);
        InGameSound.Instance.BossExplodeDead();
        yield return new WaitForSeconds(3.85f);
        CameraShake.Instance.Shake(1, 0.2f);
        var explode2 = Pooling.Instance.SpawnObject(bossExplodeDie2, myTransform.position, true, "Effects/").GetComponent<ParticleSystem>();
        explode2.Play();
        GameController.Instance.DropGold(baseEnemy, baseEnemy.myTransform.position);
        myTransform.position = new Vector3(0, 15, 0);
        Pooling.Instance.ReturnObject(bossExplodeDie2, explode2.gameObject, explode2.main.duration);
        yield return new WaitForSeconds(explode2.main.duration);
        GameController.Instance.RemoveEnemy(baseEnemy, true);
    }

    private IEnumerator Stunned(int stunIndex, int stunAnimIndex)
    {
        baseEnemy.Bob(false, true);
        // Passes every hitbox name of the current phase to ActiveInvulnerableHitBox while the boss
        // is stunned.
        for (int i = 0; i < currentPhase.hitBoxNames.Count; i++)
        {
            ActiveInvulnerableHitBox(currentPhase.hitBoxNames[i]);
        }
        StopMoveFlight();
        for (int i = 0; i < lineRendererWarning.Length; i++)
        {
            lineRendererWarning[i].gameObject.SetActive(false);
        }
        baseEnemy.PlayAnimationState(AnimatorState.Stunned, stunAnimIndex, false, false, false);
        ParticleSystem pt = Pooling.Instance.SpawnObject(bossExplodePhase, myTransform.position, true, "Effects/").GetComponent<ParticleSystem>();
        pt.Play();
        Pooling.Instance.ReturnObject(bossExplodePhase, pt.gameObject, pt.main.duration);
        // Phase2Action and Phase3Action yield on this coroutine, so their attacks wait out these 2
        // s.
        yield return new WaitForSeconds(2);
        baseEnemy.Bob(true, true);
    }

    IEnumerator Phase1Action()
    {
        // Waits 3 s after leaving the action loop. Attack1 then fires at once and Attack2 joins 2
        // s later.
        baseEnemy.ExitActionLoop();
        yield return new WaitForSeconds(3f);
        SetDefaultAnim();
        baseEnemy.PlayAnimationState(AnimatorState.Idle);
        StartMoveFlight();
        StartPhase();
        StartCoroutine(Attack1(6));
        StartCoroutine(DelayAction(2, () =>
        {
            StartCoroutine(Attack2(attack2CoolDowns[0], 3, 6));
        }));
        yield return null;
    }

    IEnumerator Phase2Action()
    {
        yield return StartCoroutine(Stunned(0, 0));
        // Clears flags a stopped attack may have left set; otherwise the waiting loops in Attack2,
        // Attack3 and Attack4 would block forever.
        attack2IsActive = false;
        attack3IsActive = false;
        attack4IsActive = false;
        SetDefaultAnim();
        baseEnemy.PlayAnimationState(AnimatorState.Idle);
        StartMoveFlight();
        StartPhase();
        StartCoroutine(Attack1(5.5f));
        StartCoroutine(DelayAction(1, () =>
        {
            StartCoroutine(Attack2(attack2CoolDowns[1], 3, 6));
        }));
        StartCoroutine(DelayAction(2.5f, () =>
        {
            StartCoroutine(Attack3(5));
        }));
        // Attack4 starts 6–8 s in. With a 2000 s cooldown it fires once, then waits over 33
        // minutes before its next ring.
        StartCoroutine(DelayAction(UnityEngine.Random.Range(6f, 8f), () =>
        {
            StartCoroutine(Attack4(2000));
        }));
    }

    IEnumerator Phase3Action()
    {
        yield return StartCoroutine(Stunned(0, 0));
        attack2IsActive = false;
        attack3IsActive = false;
        attack4IsActive = false;
        SetDefaultAnim();
        baseEnemy.PlayAnimationState(AnimatorState.Idle);
        StartMoveFlight();
        StartPhase();
        // Same set as phase 2 with shorter timings: Attack1 every 5 s, Attack2 from 1 s, Attack3
        // from 2.5 s, and Attack4 from 5.5 s with a 5 s cooldown.
        StartCoroutine(Attack1(5));
        StartCoroutine(DelayAction(1, () =>
        {
            StartCoroutine(Attack2(attack2CoolDowns[2], 3, 6));
        }));
        StartCoroutine(DelayAction(2.5f, () =>
        {
            StartCoroutine(Attack3(5));
        }));
        StartCoroutine(DelayAction(5.5f, () =>
        {
            StartCoroutine(Attack4(5));
        }));
        yield return null;
    }

    /// <summary>
    /// Started through this component, so PhaseEnd's StopAllCoroutines also cancels a callback that
    /// has not fired yet.
    /// </summary>
    IEnumerator DelayAction(float dTime, Action callback)
    {
        yield return new WaitForSeconds(dTime);
        callback();
    }

    IEnumerator Attack1(float coolDown)
    {
        attackGunMiddle._BulletNum = (int)attack1BulletAmount;
        while (true)
        {
            particleSystemAttack1.Play();
            attackGunMiddle.Shot();
            yield return new WaitForSeconds(coolDown);
        }
    }

    IEnumerator Attack2(float coolDown, int bulletCount, float bulletSpeed)
    {
        while (true)
        {
            // Polls every 0.2 s until neither Attack3 nor Attack4 holds its flag. No yield
            // separates this check from setting attack2IsActive, and coroutines resume one after
            // another, so two attacks cannot both claim the turn in one frame.
            while (attack3IsActive || attack4IsActive)
            {
                yield return new WaitForSeconds(0.2f);
            }
            attack2IsActive = true;
            baseEnemy.PlayAnimationState(AnimatorState.Attack, 1, true, false, false);
            attackGunLeft1._BulletSpeed = bulletSpeed;
            attackGunLeft2._BulletSpeed = bulletSpeed;
            attackGunRight1._BulletSpeed = bulletSpeed;
            attackGunRight2._BulletSpeed = bulletSpeed;
            // Fires bulletCount volleys 0.2 s apart from all four side guns. With 3 volleys they
            // go at 0, 0.2 and 0.4 s, and after the last one the boss returns to Idle with no
            // trailing wait.
            for(int i = 0; i < bulletCount; i++)
            {
                for (int j = 0; j < particleSystemAttack2.Length; j++)
                {
                    particleSystemAttack2[j].Play();
                }
                attackGunLeft1.Shot();
                attackGunLeft2.Shot();
                attackGunRight1.Shot();
                attackGunRight2.Shot();
                if (i < bulletCount - 1)
                    yield return new WaitForSeconds(0.2f);
                else
                {
                    baseEnemy.PlayAnimationState(AnimatorState.Idle);
                    break;
                }
            }
            attack2IsActive = false;
            yield return new WaitForSeconds(coolDown + UnityEngine.Random.Range(0, 2f));
        }
    }

    IEnumerator Attack3(float coolDown)
    {
        while (true)
        {
            while (attack2IsActive || attack4IsActive)
            {
                yield return new WaitForSeconds(0.2f);
            }
            attack3IsActive = true;
            // The flight path stays stopped for the whole attack and restarts only after the
            // default animation set is restored.
            StopMoveFlight();
            SetAttack3Anim();
            baseEnemy.PlayAnimationState(AnimatorState.Attack, 2);
            for (int j = 0; j < particleSystemAttack3.Length; j++)
            {
                particleSystemAttack3[j].Play();
            }
            yield return new WaitForSeconds(0.25f);
            yield return new WaitForSeconds(0.75f);
            baseEnemy.PlayAnimationState(AnimatorState.Attack, 4);
            // Fires one bullet per warning line, from that line's position toward the
            // lineRendererEndPoint entry at the same index, so that array needs at least as many
            // entries. Each bullet is turned so its up axis points along its path.
            for (int i = 0; i < lineRendererWarning.Length; i++)
            {
                for (int j = 0; j < particleSystemAttack2.Length; j++)
                {
                    particleSystemAttack2[j].Play();
                }
                OverlordBullet overlordBullet = Pooling.Instance.SpawnObject("OverlordBullet", "Bullets/BossBullet/").GetComponent<OverlordBullet>();
                overlordBullet.myTransform.position = lineRendererWarning[i].transform.position;
                overlordBullet.speed = attack3BulletSpeed;
                Vector3 dir = (lineRendererEndPoint[i].transform.position - lineRendererWarning[i].transform.position).normalized;
                overlordBullet.SetMoveBullet(dir, lineRendererWarning.Length);
                float zAngle = GetZangleFromTwoPosition(lineRendererWarning[i].transform, lineRendererEndPoint[i].transform);
                overlordBullet.transform.rotation = UnityEngine.Quaternion.Euler(0,0, zAngle);
            }
            yield return new WaitForSeconds(1);
            SetDefaultAnim();
            baseEnemy.PlayAnimationState(AnimatorState.Idle);
            StartMoveFlight();
            attack3IsActive = false;
            yield return new WaitForSeconds(coolDown + UnityEngine.Random.Range(0f, 3f));
        }
    }

    IEnumerator Attack4(float coolDown)
    {
        while (true)
        {
            while (attack2IsActive || attack3IsActive)
            {
                yield return new WaitForSeconds(0.2f);
            }
            attack4IsActive = true;
            // Unlike Attack3, only the 0.85 s charge holds the boss still; flight resumes right
            // after the ring is fired.
            StopMoveFlight();
            particleSystemAttack4.Play();
            yield return new WaitForSeconds(0.1f);
            yield return new WaitForSeconds(0.75f);
            for (int i = 0; i < gunHead.childCount; i++)
            {
                Transform child = gunHead.GetChild(i);
                OverlordBullet overlordBullet = Pooling.Instance.SpawnObject("OverlordBullet", "Bullets/BossBullet/").GetComponent<OverlordBullet>();
                overlordBullet.myTransform.position = child.position;
                overlordBullet.speed = attack4BulletSpeed;
                // Spreads the bullets evenly around a 14-unit circle centred on gunHead, with the
                // angle measured from up toward +x. With 20 children each step is 18°, and i = 5
                // gives 90°, so that bullet heads toward gunHead + (14, 0).
                float angleChangeToSpawnB = i * 360f / gunHead.childCount;
                angleChangeToSpawnB = angleChangeToSpawnB * Mathf.PI / 180f;
                float radius = 14;
                Vector3 desVec = new Vector3(radius * Mathf.Sin(angleChangeToSpawnB), radius * Mathf.Cos(angleChangeToSpawnB), 0) + gunHead.position;
                Vector3 dir = (desVec - child.position).normalized;
                overlordBullet.SetMoveBullet(dir, gunHead.childCount);
                Static.LookAtDirection2DMinus90(overlordBullet.myTransform, desVec);
            }
            StartMoveFlight();
            attack4IsActive = false;
            yield return new WaitForSeconds(coolDown + UnityEngine.Random.Range(0f, 3f));
        }
    }

    void SetDefaultAnim()
    {
        // Builds a fresh override controller on top of the current one and maps each state clip
        // name to a fixed slot, so DefaultAnimations needs at least 7 clips (indices 0–6).
        AnimatorOverrideController anim = new AnimatorOverrideController(animator.runtimeAnimatorController);
        anim.name = "Overlord";
        anim["Stunned"] = DefaultAnimations[0];
        anim["Idle"] = DefaultAnimations[1];
        anim["Die"] = DefaultAnimations[2];
        anim["Attack1"] = DefaultAnimations[3];
        anim["Attack2"] = DefaultAnimations[4];
        anim["Attack3"] = DefaultAnimations[5];
        anim["Attack4"] = DefaultAnimations[6];
        animator.runtimeAnimatorController = anim;
    }

    void SetAttack3Anim()
    {
        // Maps Attack3Animations, which needs at least 6 clips, for the duration of Attack3; Idle
        // and Attack3 both get clip 4.
        AnimatorOverrideController anim = new AnimatorOverrideController(animator.runtimeAnimatorController);
        anim.name = "Overlord";
        anim["Stunned"] = Attack3Animations[0];
        anim["Idle"] = Attack3Animations[4];
        anim["Die"] = Attack3Animations[1];
        anim["Attack1"] = Attack3Animations[2];
        anim["Attack2"] = Attack3Animations[3];
        anim["Attack3"] = Attack3Animations[4];
        anim["Attack4"] = Attack3Animations[5];
        animator.runtimeAnimatorController = anim;
    }

    void SetDefaultAnim2()
    {
        // Like SetAttack3Anim, except Idle keeps whatever clip the copied controller maps to it.
        AnimatorOverrideController anim = new AnimatorOverrideController(animator.runtimeAnimatorController);
        anim.name = "Overlord";
        anim["Stunned"] = Attack3Animations[0];
        anim["Die"] = Attack3Animations[1];
        anim["Attack1"] = Attack3Animations[2];
        anim["Attack2"] = Attack3Animations[3];
        anim["Attack3"] = Attack3Animations[4];
        anim["Attack4"] = Attack3Animations[5];
        animator.runtimeAnimatorController = anim;
    }

    IEnumerator ShowWarning(LineRenderer lineRenderer, Vector3 startPoint, Vector3 endPoint)
    {
        lineRenderer.gameObject.SetActive(true);
        // The line runs from the renderer's own position to endPoint. Width starts at 0.15 and
        // shrinks by 0.3 per second, so it reaches zero after 0.5 s and the line is then hidden.
        lineRenderer.SetPosition(0, lineRenderer.transform.position);
        lineRenderer.SetPosition(1, endPoint);
        lineRenderer.widthMultiplier = 0.15f;
        float widthShrinkPerSecond = 0.3f;
        do
        {
            lineRenderer.widthMultiplier -= Time.deltaTime * widthShrinkPerSecond;
            yield return null;
        } while (lineRenderer.widthMultiplier > 0);
        lineRenderer.gameObject.SetActive(false);
    }

    private float GetZangleFromTwoPosition(Transform fromTrans, Transform toTrans)
    {
        if (fromTrans == null || toTrans == null)
        {
            return 0;
        }
        float xChange = toTrans.position.x - fromTrans.position.x;
        float yChange = toTrans.position.y - fromTrans.position.y;
        // Atan2 with x and y swapped gives the clockwise angle from up, so the negated result is
        // the counter-clockwise z rotation that points a sprite's up axis at toTrans. For a target
        // directly right, atan2(1, 0) = 90°, returned as -90°.
        float ntAngle = Mathf.Atan2(xChange, yChange) * Mathf.Rad2Deg;
        ntAngle = -Get360Angle(ntAngle);
        return ntAngle;
    }

    private float Get360Angle(float angle)
    {
        // Brings the angle into 0–360, so -90 becomes 270. Atan2 results lie within ±180, so each
        // loop runs at most once here.
        while (angle < 0f)
        {
            angle += 360f;
        }

        while (360f < angle)
        {
            angle -= 360f;
        }
        return angle;
    }
}
