/*
 * Runs a three-phase boss fight as a set of coroutines. Each phase starts looping attacks:
 * repositioning followed by a main-gun burst, turret spirals, missile salvos, and in phase three
 * repeated dives across the screen. The loops coordinate through shared flags (mainGunShooting,
 * turretShooting, missileShooting, diving, changingPosition), and each one waits until the flags
 * it conflicts with are clear. Phases two and three first run a stun sequence that draws items
 * into the boss. PhaseEnd stops every coroutine and resets the flags, except diving, which the
 * BackToPosition tween clears. Death waits for diving to be false before it plays.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class DarkValiantBehavior : MobBehavior
{
    [SerializeField] AnimationClip stunAnim;
    [SerializeField] AnimationClip dieAnim;

    [SerializeField] float mainGunSpeed = 8;
    [SerializeField] float turretGunSpeed = 8;
    [SerializeField] float diveSpeed = 14;

    [SerializeField] Transform turretShootPoint;
    [SerializeField] Transform turretPredestal;
    [SerializeField] Transform[] mainGunShootPoints;
    [SerializeField] Transform[] missileSpawnPoints;
    [SerializeField] LineRenderer warningLine;
    [SerializeField] ParticleSystem shadow;

    /// <summary>
    /// Candidate positions for each side of the screen. Start indexes entries 0 to 2 directly, and
    /// ChangePosition uses an index drawn from randomPointsLeft.Length on both arrays, so each
    /// array needs at least three entries and the right array must be at least as long as the left.
    /// </summary>
    [SerializeField] Vector3[] randomPointsLeft;
    [SerializeField] Vector3[] randomPointsRight;

    /// <summary>
    /// Compared with Camera.main.aspect in Start. For example, 0.5625 / 0.5 gives 1.125, so an x of
    /// 4 becomes about 3.56 and the points move inward on a narrower screen.
    /// </summary>
    [SerializeField] float defaultScreenRatio;

    /// <summary>
    /// Index chosen by the last reposition; ChangePosition redraws until it gets a different one.
    /// </summary>
    int positionIndex = 0;

    /// <summary>
    /// Position saved by Attack4 before a dive; BackToPosition tweens back to it.
    /// </summary>
    Vector3 lastPosition = Vector3.zero;

    /// <summary>
    /// Each flag is true while its attack coroutine runs. Other loops WaitUntil these are false so
    /// that attacks don't overlap.
    /// </summary>
    bool mainGunShooting;
    bool turretShooting;
    bool missileShooting;

    /// <summary>
    /// Set by Attack4 for the whole dive and cleared by Attack4 and by BackToPosition's tween
    /// completion. Stunned, DeadAnimation and every attack loop wait on it.
    /// </summary>
    bool diving;
    bool changingPosition;

    protected override void Start()
    {
        base.Start();

        // Two units beyond the play bounds; Dive uses these as the re-entry edges.
        maxX = Static.MaxX + 2;
        maxY = Static.MaxY + 2;


        float screenRatio = defaultScreenRatio / Camera.main.aspect;


        // Only x is scaled. The serialized arrays are changed in place, once per instance.
        randomPointsLeft[0].x /= screenRatio;
        randomPointsLeft[1].x /= screenRatio;
        randomPointsLeft[2].x /= screenRatio;

        randomPointsRight[0].x /= screenRatio;
        randomPointsRight[1].x /= screenRatio;
        randomPointsRight[2].x /= screenRatio;

    }


    #region The Override Methods

    #region Boss Or Mob Methods

    public override void SpawnBoss()
    {
        base.SpawnBoss();
        
        if (baseEnemy)
        {
            animator.enabled = true;
        }
    }

    public override void StartBehavior()
    {
        base.StartBehavior();
        baseEnemy.Bob(true, true);
    }

    #endregion

    #region Multi Phase Methods

    public override void StartNewPhase()
    {
        // currentPhaseIndex + 1 gives the phase number. Any value other than 1 to 3 starts
        // nothing.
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
        // Stopping the coroutines first keeps the running loops from starting new attacks after
        // the phase is over.
        StopAllCoroutines();
        baseEnemy.PlayAnimationState(AnimatorState.Idle);
        // Kills pending move and rotate tweens before BackToPosition may start a fresh move.
        myTransform.DOKill();
        if (!diving)
        {
            baseEnemy.Bob(false);
        }
        else
        {
            // diving is not cleared here. The return tween's OnComplete clears it, so Stunned and
            // DeadAnimation wait until the boss is back in place.
            BackToPosition(10);
        }

        // The stopped coroutines never reach their own resets, so the flags are cleared here.
        mainGunShooting = false;
        turretShooting = false;
        missileShooting = false;


        changingPosition = false;

    }

    public override void StartPhase()
    {
        base.StartPhase();
    }

    #endregion 

    #region Boss Die Method
    protected override void BossDie()
    {
        base.BossDie();
        StartCoroutine(DeadAnimation());
        QuestDataCollection.Instance.KillBoss();
    }
    #endregion

    #endregion

    #region The Actions Methods

    IEnumerator DeadAnimation()
    {
        // The timeline is: a shake and the first explosion, the sound 0.55 s later, then after
        // 3.85 s more the second explosion and the gold drop. The coroutine then waits out that
        // explosion and removes the enemy.
        yield return new WaitUntil(() => diving == false);
        baseEnemy.PlayAnimationState(AnimatorState.Dead);
        CameraShake.Instance.Shake(4.4f, 0.1f);
        var explode = Pooling.Instance.SpawnObject(bossExplodeDie1, myTransform.position).GetComponent<ParticleSystem>();
        explode.Play();
        Pooling.Instance.ReturnObject(bossExplodeDie1, explode.gameObject, explode.main.duration);
        yield return new WaitForSeconds(0.55f);

		InGameSound.Instance.BossExplodeDead();
		yield return new WaitForSeconds(3.85f);
        CameraShake.Instance.Shake(1, 0.2f);
        var explode2 = Pooling.Instance.SpawnObject(bossExplodeDie2, myTransform.position).GetComponent<ParticleSystem>();
        explode2.Play();
        GameController.Instance.DropGold(baseEnemy, baseEnemy.myTransform.position);
        // Parks the boss at (0, 15) while the second explosion plays out, before removal.
        myTransform.position = new Vector3(0, 15, 0);
        Pooling.Instance.ReturnObject(bossExplodeDie2, explode2.gameObject, explode2.main.duration);
        yield return new WaitForSeconds(explode2.main.duration);

        GameController.Instance.RemoveEnemy(baseEnemy);



    }

    IEnumerator Stunned(int stunAnimIndex, int changeAnim = 1)
    {
        // Rotates the boss upright, makes each of the current phase's hit boxes invulnerable and
        // plays the stun animation with an explosion. Near the end of the animation it spawns five
        // items on a circle around the boss and tweens them inward.
        yield return new WaitUntil(() => diving == false);
        myTransform.DORotate(Vector3.zero, 0.2f);
        for (int i = 0; i < currentPhase.hitBoxNames.Count; i++)
        {
            ActiveInvulnerableHitBox(currentPhase.hitBoxNames[i]);
        }


        baseEnemy.PlayAnimationState(AnimatorState.Stunned, stunAnimIndex);
        var explode = Pooling.Instance.SpawnObject(bossExplodePhase, myTransform.position).GetComponent<ParticleSystem>();
        explode.Play();
        Pooling.Instance.ReturnObject(bossExplodePhase, explode.gameObject, explode.main.duration);
        // Items start one second before the stun clip ends.
        yield return new WaitForSeconds(stunAnim.length - 1f);

        // Index 0, used for phase two, gives the missile item; any other index gives the overload
        // item.
        string itemName = stunAnimIndex == 0 ? "DarkValiantItemMissile" : "DarkValiantItemOverload";
        float itemDistance = Static.MaxY * 2f;
        // Items move at about five units per second. For example, MaxY 10 gives a distance of 20
        // and an absorb time of 4 s.
        float absorbTime = itemDistance / 5f;
        float spawnItemDelay = 0.2f;
        float angle = 360f / 5f;
        Vector3 initDirection = Vector3.up;
        for(int i = 0; i < 5; i++)
        {
            var itemTransform = Pooling.Instance.SpawnObject(itemName, "Others/").transform;

            itemTransform.position = Static.PointDistanceFromPoint(itemDistance, initDirection, myTransform.position);

            // The target position is captured when the tween starts, while the text in OnComplete
            // reads the boss position at arrival.
            itemTransform.DOMove(myTransform.position, absorbTime).SetEase(Ease.InQuad).OnComplete(() =>
            {
                UIInGame.Instance.ShowGetItemText(Localization.LocalizationManager.Instance.GetLocalizedValue((stunAnimIndex == 0 ? LocalizationKey.darkvaliant_item_missile : LocalizationKey.darkvaliant_item_overload)), myTransform.position);
                InGameSound.Instance.GetItemSound(stunAnimIndex == 0 ? "missile" : "overload");
                Pooling.Instance.ReturnObject(itemName, itemTransform.gameObject);
            });

            // Rotates the spawn direction 72° each time, placing the five items evenly around the
            // circle.
            initDirection = (Vector3)Static.VectorByRotateAngle(angle, initDirection);
            yield return new WaitForSeconds(spawnItemDelay);
        }


        // The loop ends 0.2 s after the last spawn, which happens at 0.8 s. Waiting absorbTime -
        // 0.2 more therefore ends exactly when the last item arrives.
        yield return new WaitForSeconds(absorbTime - spawnItemDelay);





        baseEnemy.PlayAnimationState(AnimatorState.Idle);



    }

    #endregion

    #region Other Method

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

    IEnumerator ChangePosition()
    {
        float coolDown = 0.5f;
        float speed = 10f;

        for (; ; )
        {
            // Loops forever. It waits for any burst or dive to finish, moves to a point on the
            // opposite side, fires Attack1 and then cools down.
            yield return new WaitUntil(() => mainGunShooting == false);
            yield return new WaitUntil(() => diving == false);
            changingPosition = true;

            Vector3 newPosition = myTransform.position;
            int lastPositionIndex = positionIndex;
            do
            {
                // The draw repeats until the index changes, so randomPointsLeft needs at least two
                // entries or this loop never exits.
                positionIndex = Random.Range(0, randomPointsLeft.Length);
            }
            while (positionIndex == lastPositionIndex);

            // A boss at x <= 0 goes to the right-side set; otherwise it goes to the left-side set.
            if (myTransform.position.x <= 0)
            {
                newPosition = randomPointsRight[positionIndex];
            }
            else
            {
                newPosition = randomPointsLeft[positionIndex];
            }

            // Integer Random.Range excludes 8, so the offset runs from -0.8 to 0.7 in 0.1 steps.
            newPosition.x += Random.Range(-8, 8) / 10f;
            newPosition.y += Random.Range(-8, 8) / 10f;

            // Move time keeps the speed at 10 units/s. For example, 5 units takes 0.5 s. Only x
            // and y count.
            float moveTime = Vector2.Distance(myTransform.position, newPosition) / speed;
            myTransform.DOMove(newPosition, moveTime).SetEase(Ease.OutQuad);
            yield return new WaitForSeconds(moveTime);

            // Cleared before Attack1 because Attack1 waits for changingPosition to be false.
            changingPosition = false;
            yield return StartCoroutine(Attack1(1.5f));
            yield return new WaitForSeconds(coolDown);
        }
    }

    #endregion

    #region The Coroutine Methods

    IEnumerator Phase1Action()
    {
        StartPhase();

        // Attack2 starts one second after the repositioning loop. Phase two adds Attack3 and phase
        // three adds Attack4, each after its stun sequence.
        StartCoroutine(ChangePosition());
        yield return new WaitForSeconds(1f);
        StartCoroutine(Attack2(2.5f));
    }

    IEnumerator Phase2Action()
    {
        yield return StartCoroutine(Stunned(0, 2));


        StartPhase();

        StartCoroutine(ChangePosition());
        yield return new WaitForSeconds(1f);
        StartCoroutine(Attack2(2.5f));
        StartCoroutine(Attack3(4f));
    }

    IEnumerator Phase3Action()
    {
        yield return StartCoroutine(Stunned(1, 3));


        StartPhase();
        StartCoroutine(ChangePosition());
        yield return new WaitForSeconds(1f);
        StartCoroutine(Attack2(2.5f));
        StartCoroutine(Attack3(4f));
        StartCoroutine(Attack4(6f));
    }

    IEnumerator Attack1(float coolDown, float shotDelay = 0.08f)
    {
        int shotCount = 2;
        float rotateSpeed = 360f;
        // Turns so that the boss's -up faces the ship at 360°/s; a 90° turn takes 0.25 s. It then
        // fires two volleys 0.08 s apart, one bullet from each main-gun point along that point's
        // up.
        yield return new WaitUntil(() => changingPosition == false);
        yield return new WaitUntil(() => diving == false);
        mainGunShooting = true;
        Vector3 shipPosition = GameController.Instance.ShipTransform.position;
        Vector3 moveDirection = (shipPosition - myTransform.position).normalized;
        float totalAngle = Mathf.Abs(Vector2.Angle(-myTransform.up, (Vector2)moveDirection));
        float rotateTime = totalAngle / rotateSpeed;

        Vector3 desEuler = myTransform.eulerAngles;
        // Vector2.Angle is unsigned. The sign from Static.AngleDir decides whether z decreases or
        // increases.
        desEuler.z += totalAngle * (Static.AngleDir(-myTransform.up, (Vector2)moveDirection) > 0 ? -1 : +1);

        myTransform.DORotate(desEuler, rotateTime);
        yield return new WaitForSeconds(rotateTime);
        // Snaps to the exact target in case the tween stopped short of it.
        myTransform.eulerAngles = desEuler;


        for (int i = 0; i < shotCount; i++)
        {

            for (int j = 0; j < mainGunShootPoints.Length; j++)
            {
                Bullet bullet = Pooling.Instance.SpawnObject("DarkValiantMainBullet", "Bullets/BossBullet/").GetComponent<Bullet>();
                bullet.myTransform.position = mainGunShootPoints[j].position;
                Static.LookAtDirection2DMinus90(bullet.myTransform, mainGunShootPoints[j].up + mainGunShootPoints[j].position);
                bullet.Setup(mainGunShootPoints[j].up, mainGunSpeed, 10f);
            }
            yield return new WaitForSeconds(shotDelay);
        }

        mainGunShooting = false;
    }

    IEnumerator Attack2(float coolDown)
    {

        for (; ; )
        {
            yield return new WaitUntil(() => diving == false);
            // Waiting for missiles, while Attack3 waits for the turret, makes the turret and
            // missile attacks take turns.
            yield return new WaitUntil(() => missileShooting == false);
            // 72 shots at 0.025 s apart last 1.8 s.
            yield return StartCoroutine(ShootTurret(72, 0.025f, 0));
            yield return new WaitForSeconds(coolDown);
        }
    }

    IEnumerator ShootTurret(int shotCount, float shotDelay = 0.025f, float delay = 0)
    {
        // Set before the optional delay so that other loops see the turret as busy at once.
        turretShooting = true;
        int bulletPerRound = 25;
        // 360 / 25 = 14.4° between shots. 72 shots sweep 1036.8°, just under three turns.
        float angle = 360f / bulletPerRound;

        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        for (int i = 0; i < shotCount; i++)
        {
            // The pedestal is rotated before turretShootPoint's position and up are read for each
            // bullet.
            turretPredestal.localEulerAngles = new Vector3(0, 0, -(angle * i));
            Bullet bullet = Pooling.Instance.SpawnObject("DarkValiantTurretBullet", "Bullets/BossBullet/").GetComponent<Bullet>();
            bullet.myTransform.position = turretShootPoint.position;

            Static.LookAtDirection2DMinus90(bullet.myTransform, turretShootPoint.position + turretShootPoint.up);
            bullet.Setup(turretShootPoint.up, turretGunSpeed, 10f);

            yield return new WaitForSeconds(shotDelay);

        }
        turretShooting = false;
    }

    IEnumerator Attack3(float coolDown)
    {

        for (; ; )
        {
            yield return new WaitUntil(() => diving == false);
            yield return new WaitUntil(() => turretShooting == false);
            yield return StartCoroutine(ShootMissile(5, 0.2f, 0));
            yield return new WaitForSeconds(coolDown);
        }
    }

    IEnumerator ShootMissile(int missileCount, float shotDelay = 0.2f, float delay = 0)
    {

        missileShooting = true;
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        int index = 0;
        for (int i = 0; i < missileCount; i++)
        {
            DarkValiantMissile missile = Pooling.Instance.SpawnObject("DarkValiantMissle", "Bullets/BossBullet/").GetComponent<DarkValiantMissile>();
            missile.myTransform.position = missileSpawnPoints[index].position;
            // Each missile seeks the ship's transform and starts along its spawn point's up.
            missile.Shoot(GameController.Instance.ShipTransform, missileSpawnPoints[index].up);

            // Alternates between spawn points 0 and 1 only, so missileSpawnPoints needs at least
            // two entries.
            index = index + 1 >= 2 ? index = 0 : index + 1;

            yield return new WaitForSeconds(shotDelay);
        }

        missileShooting = false;
    }

    IEnumerator Attack4(float coolDown)
    {
        for (; ; )
        {
            // Every 6 s, after any burst or reposition ends, saves the position, dives, then
            // returns at speed 5 and waits for the returned travel time.
            yield return new WaitForSeconds(coolDown);
            yield return new WaitUntil(() => mainGunShooting == false && changingPosition == false);
            diving = true;
            baseEnemy.Bob(false, true);
            lastPosition = myTransform.position;
            yield return StartCoroutine(Dive());
            yield return new WaitForSeconds(BackToPosition(5));
            baseEnemy.Bob(true, true);
            diving = false;

        }

    }

    IEnumerator Dive()
    {
        // Re-entry points are drawn up to two units past maxX/maxY, and a dive counts as exited
        // three units past them.
        float maxRandomY = maxY + 2f;
        float maxRandomX = maxX + 2F;

        float exitMaxY = maxY + 3f;
        float exitMaxX = maxX + 3f;
        int diveCount = 3;
        Vector3 shipPosition = GameController.Instance.ShipTransform.position;
        Vector3 moveDirection = (shipPosition - myTransform.position).normalized;


        float totalAngle = Mathf.Abs(Vector2.Angle(-myTransform.up, moveDirection));
        // Turns at 180°/s, half of Attack1's rate.
        float rotateTime = totalAngle / 180;


        Vector3 desEuler = myTransform.eulerAngles;
        desEuler.z += totalAngle * (Static.AngleDir(-myTransform.up, moveDirection) > 0 ? -1 : +1);

        myTransform.DORotate(desEuler, rotateTime);
        yield return new WaitForSeconds(rotateTime);
        myTransform.eulerAngles = desEuler;



        // The warning line reaches 3 * MaxY along the dive direction.
        Vector3 destination = Static.PointDistanceFromPoint(Static.MaxY * 3, moveDirection, myTransform.position);


        warningLine.SetPosition(0, myTransform.position);
        warningLine.SetPosition(1, destination);
        float warningLineWidth = 0.25f;
        // The width shrinks from 0.25 to 0 at 0.5 per second, so each warning shows for about 0.5
        // s.
        float widthScaleSpeed = warningLineWidth / 0.5f;
        do
        {
            warningLine.widthMultiplier = warningLineWidth;
            warningLineWidth -= widthScaleSpeed * Time.deltaTime;
            yield return null;
        } while (warningLineWidth > 0);

        // Both ends at zero hide the line.
        warningLine.SetPositions(new Vector3[] { Vector3.zero, Vector3.zero });
        // Fires a turret spiral and missiles only if those attacks aren't already running.
        if (!turretShooting)
        {
            StartCoroutine(ShootTurret(25, 0.05f));
        }

        if (!missileShooting)
        {
            StartCoroutine(ShootMissile(3, 0.2f));
        }
        

        do
        {

            Vector3 pos = myTransform.position;
            pos += moveDirection * diveSpeed * Time.deltaTime;
            myTransform.position = pos;

            // diveCount starts at 3. The first three exits give re-entries (the count goes 2, 1,
            // 0). The fourth exit makes it -1, parks the boss and ends the loop, for four passes
            // in all.
            if (pos.x < -exitMaxX || pos.x > exitMaxX || pos.y > exitMaxY || pos.y < -exitMaxY)
            {
                diveCount--;
                if (diveCount >= 0)
                {
                    shipPosition = GameController.Instance.ShipTransform.position;

                    Vector3 newPosition = Vector3.zero;
                    // Re-enters on the side it left. A y within ±maxY puts it on the side edge;
                    // otherwise it comes in above or below, with x anywhere from 0 to the side
                    // limit.
                    if (myTransform.position.x > 0)
                    {
                        newPosition.y = Random.Range(-maxRandomY, maxRandomY);

                        if (newPosition.y < maxY && newPosition.y > -maxY)
                        {
                            newPosition.x = maxX;
                        }
                        else
                        {
                            newPosition.x = Random.Range(0, maxRandomX);
                        }


                    }
                    else
                    {
                        newPosition.y = Random.Range(-maxRandomY, maxRandomY);

                        if (newPosition.y < maxY && newPosition.y > -maxY)
                        {
                            newPosition.x = -maxX;
                        }
                        else
                        {
                            newPosition.x = Random.Range(-maxRandomX, 0);
                        }
                    }


                    // The shadow is disabled and cleared around the jump so no particles remain
                    // from the old position.
                    shadow.gameObject.SetActive(false);
                    myTransform.position = newPosition;
                    shadow.Clear();
                    shadow.gameObject.SetActive(true);

                    moveDirection = (shipPosition - myTransform.position).normalized;

                    destination = Static.PointDistanceFromPoint(Static.MaxY * 3, moveDirection, myTransform.position);

                    Static.LookAtDirection2DPlus90(myTransform, shipPosition);
                    warningLine.SetPosition(0, myTransform.position);
                    warningLine.SetPosition(1, destination);
                    warningLineWidth = 0.25f;
                    widthScaleSpeed = warningLineWidth / 0.5f;
                    do
                    {
                        warningLine.widthMultiplier = warningLineWidth;
                        warningLineWidth -= widthScaleSpeed * Time.deltaTime;
                        yield return null;
                    } while (warningLineWidth > 0);

                    warningLine.SetPositions(new Vector3[] { Vector3.zero, Vector3.zero });

                    if (!turretShooting)
                    {
                        // Shorter volleys, after small delays, on each re-entry.
                        StartCoroutine(ShootTurret(5, 0.05f, 0.2f));
                    }

                    if (!missileShooting)
                    {
                        StartCoroutine(ShootMissile(2, 0.1f, 0.3f));
                    }
                }
                else
                {
                    shadow.gameObject.SetActive(false);
                    // After the last exit the boss is placed at (0, maxY) and starts its return.
                    myTransform.position = new Vector3(0, maxY, 0);
                    shadow.Clear();
                    shadow.gameObject.SetActive(true);
                    BackToPosition(6f);
                }
            }

            yield return null;



        } while (diveCount >= 0);


    }

    float BackToPosition(float speed)
    {
        // Hides the warning line and tweens to lastPosition at the given speed, for example 20
        // units at speed 5 takes 4 s. It resets rotation over 0.1 s and returns the travel time so
        // callers can wait it out. The tween's completion clears diving.
        warningLine.SetPositions(new Vector3[] { Vector3.zero, Vector3.zero });
        float time = Vector3.Distance(myTransform.position, lastPosition) / speed;
        myTransform.DOMove(lastPosition, time).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            diving = false;
        });
        myTransform.DORotate(Vector3.zero, 0.1f);

        return time;
    }

    #endregion

}
