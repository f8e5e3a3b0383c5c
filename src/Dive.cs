/*
 * Dive behavior that pulls an enemy out of its formation, flies it at the player's ship and
 * returns it to its slot. Action chooses the dive kind, and most kinds go through DivePrepair.
 * DivePrepair saves the parent and local slot, detaches the enemy and flings it upward under
 * constant downward acceleration before handing off to a steering or retreat coroutine. A seeking
 * dive ends when FixedUpdate sees the enemy below the screen; BackToPosition then drops it in from
 * above and tweens it back to its slot. isDiving is what isFree reports, and every finished return
 * calls ActionEnd on the enemy.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Dive : EnemyBehavior
{
    public enum DiverType
    {
        Normal,
        Diver,
        SuperDiver
    }

    private bool isDiving;
    private bool staring;
    /// <summary>
    /// isSeeking arms the below-screen check in FixedUpdate; targetSeeking keeps the steering loop
    /// running.
    /// </summary>
    private bool isSeeking = false;
    private bool targetSeeking = false;
    /// <summary>
    /// When set, BackToPosition removes the enemy from the game instead of returning it;
    /// SpecialAction sets it and Action clears it.
    /// </summary>
    public bool lastDive = false;

    private Transform parent;   // formation's parent
    /// <summary>
    /// Local position in the formation, saved when a dive starts and used as the return target.
    /// </summary>
    private Vector2 positionInFormation;
    /// <summary>
    /// Current velocity in world units per second, shared by the dive coroutines; each step lowers
    /// its y by acceleration, like gravity.
    /// </summary>
    private Vector2 moveDirection;
    
    [SerializeField]
    private float initialSpeed;
    [SerializeField]
    private float diveTurnRate;
    [SerializeField]
    private float acceleration;
    /// <summary>
    /// Below-screen limit set in Start one unit under Static.MinY; crossing it ends a seeking dive.
    /// </summary>
    private float minY = 0;
    public float maxSpeed;

    public DiverType diverType = DiverType.Normal;

    public override bool isFree()
    {
        return !isDiving;
    }

    /// <summary>
    /// Reads diverType, so it must run after the type is set. An initialSpeed of 4 gives a Diver
    /// speed 6 and maxSpeed 6; other types get speed 4 and maxSpeed 6.
    /// </summary>
    public void SetDiveStat(float initialSpeed, float diveTurnRate, float acceleration)
    {
        this.diveTurnRate = diveTurnRate;
        if (diverType.Equals(DiverType.Diver))
        {
            this.initialSpeed = initialSpeed * 1.5f;
            this.acceleration = acceleration;
            this.maxSpeed = this.initialSpeed;
        } else
        {
            this.initialSpeed = initialSpeed;
            this.acceleration = acceleration;
            this.maxSpeed = 1.5f * this.initialSpeed;
        }
    }

    protected override void Start()
    {
        base.Start();
        baseEnemy = GetComponent<BaseEnemy>();
        minY = Static.MinY - 1;
    }

    void FixedUpdate()
    {
        if (isSeeking)
        {
            // Stopping all coroutines also ends the steering loop, so the enemy is not moved again
            // before BackToPosition places it.
            if (myTransform.position.y < minY)
            {
                StopAllCoroutines();
                isSeeking = false;
                targetSeeking = false;
                if (gameObject.activeSelf)
                {
                    BackToPosition();
                }
            }
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        isDiving = false;
        isSeeking = false;
        staring = false;
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    public void BackToPosition()
    {
        isSeeking = false;
        targetSeeking = false;
        staring = false;
        if (lastDive)
        {
            // A last dive ends here: the enemy is removed and ActionEnd is not called.
            GameController.Instance.RemoveEnemy(baseEnemy, true);
        } else
        {
            // The enemy is placed at world (0, 11) before reparenting, which keeps that world
            // position. It then flies back taking 0.25 s per unit of distance, so 8 units takes 2
            // s.
            myTransform.position = new Vector2(0, 11);
            myTransform.SetParent(parent);
            myTransform.localEulerAngles = Vector3.zero;
            myTransform.DOLocalPath(new Vector3[] { myTransform.localPosition, positionInFormation },
                        0.25f * Vector2.Distance(positionInFormation, myTransform.localPosition), PathType.CatmullRom,
                        PathMode.Full3D, 5, null)
                        .OnComplete(() =>
                        {
                            // isDiving clears only when the return tween completes, so isFree
                            // stays false during the whole trip back.
                            isDiving = false;
                            baseEnemy.ActionEnd(ActionType.Dive);
                        });
        }
    }

    public override void Action(params object[] args)
    {
        base.Action(args);
        lastDive = false;
        // args[0] must be a BehaviorType; the enemy is told about the dive and given the ship's
        // transform before any movement starts.
        baseEnemy.Action(ActionType.Dive, GameController.Instance.ShipTransform);
        if (((BehaviorType)args[0]).Equals(BehaviorType.TrainDive))
        {
            // Train and group dives expect a path name string, a float delay and the leader enemy
            // in args[1] to args[3]. Unboxing a different type, such as an int delay, throws
            // InvalidCastException.
            StartCoroutine(TrainDive((string)args[1],(float)args[2], (BaseEnemy)args[3]));
        } else if (((BehaviorType)args[0]).Equals(BehaviorType.GroupDive))
        {
            StartCoroutine(GroupDive((string)args[1], (float)args[2], (BaseEnemy)args[3]));
        } else
        {
            // Normal divers map each dive type to its own starter, Divers always seek the ship,
            // and SuperDivers start nothing here.
            switch (diverType)
            {
                case DiverType.Normal:
                    switch ((BehaviorType)args[0])
                    {
                        case BehaviorType.Dive:
                            SeekingDive();
                            break;
                        case BehaviorType.SDive:
                            SDive();
                            break;
                        case BehaviorType.ODive:
                            CircleDive();
                            break;
                        case BehaviorType.MassDive:
                            RetreatDive();
                            break;
                        default:
                            break;
                    }
                    break;
                case DiverType.Diver:
                    SeekingDive();
                    break;
                case DiverType.SuperDiver:
                    break;
            }
        }
    }
    public override void SpecialAction(params object[] args)
    {
        base.SpecialAction(args);
        lastDive = true;
        StartCoroutine(LastDive());
    }

    public IEnumerator LastDive()
    {
        // Clears the enemy's own busy flag so the wait below ends once every behavior, this one
        // included, reports free.
        baseEnemy.isDoingSomething = false;
        yield return new WaitUntil(() => { return baseEnemy.isFree; });
        baseEnemy.Action(ActionType.Dive, GameController.Instance.ShipTransform);
        // lastDive stays true because this path does not go through Action, so the following
        // BackToPosition removes the enemy.
        SeekingDive();
    }

    public void SeekingDive()
    {
        InGameSound.Instance.EnemyDive();
        // The ship's position is captured once as the destination. The sideways direction is -1
        // when the ship is left of the enemy, else 1.
        StartCoroutine(DivePrepair(BehaviorType.Dive, GameController.Instance.ShipTransform.position, GameController.Instance.ShipTransform.position.x < myTransform.position.x ? -1 : 1));
    }

    IEnumerator StartSeekingDive(Transform target)
    {
        float rotateSpeed = diveTurnRate;
        // Skipped entirely while the Diver component is charge diving; other types never fetch
        // that component.
        if (!diverType.Equals(DiverType.Diver) || !GetComponent<Diver>().isChargeDiving)
        {
            isSeeking = true;
            targetSeeking = true;
            CalculteSinCos(rotateSpeed);
            bool changeDirection = true;
            do
            {
                if (changeDirection)
                {
                    // Steering stops for good once the ship is within about 1.41 units (squared
                    // distance 2) or inactive; the enemy then keeps its last heading.
                    if (Vector2.SqrMagnitude(target.position - myTransform.position) > 2f && target != null && target.gameObject.activeSelf)
                    {
                        moveDirection = CalculateNewDirection(target, rotateSpeed);
                    }
                    else
                    {
                        changeDirection = false;
                    }
                }
                Vector2 myPosition = myTransform.position;
                myPosition += moveDirection * Time.fixedDeltaTime;
                myTransform.position = myPosition;
                // After steering, velocity still loses acceleration × step on y each physics step,
                // pulling the path downward.
                moveDirection.y -= acceleration * Time.fixedDeltaTime;
                yield return new WaitForFixedUpdate();
            } while (targetSeeking);
        }
    }

    #region S Dive
    public void SDive()
    {
        InGameSound.Instance.EnemyDive();
        StartCoroutine(DivePrepair(BehaviorType.SDive, GameController.Instance.ShipTransform.position, GameController.Instance.ShipTransform.position.x < myTransform.position.x ? -1 : 1));
    }

    IEnumerator StartSDive(Transform target, float rotateDirection)
    {
        yield return null;
    }

    #endregion

    #region O dive
    public void CircleDive()
    {
        InGameSound.Instance.EnemyDive();
        StartCoroutine(DivePrepair(BehaviorType.ODive, GameController.Instance.ShipTransform.position, GameController.Instance.ShipTransform.position.x < myTransform.position.x ? -1 : 1));
    }

    IEnumerator StartCircleDive(Transform target, float angle, float rotateDirection)
    {
        yield return null;
    }
    #endregion

    #region Retreat Dive
    public void RetreatDive()
    {
        InGameSound.Instance.EnemyDive();
        StartCoroutine(DivePrepair(BehaviorType.MassDive, GameController.Instance.ShipTransform.position, GameController.Instance.ShipTransform.position.x < myTransform.position.x ? -1 : 1));
    }

    IEnumerator StartRetreatDive(Vector3 divePosition, float diveTime)
    {
        if (!diverType.Equals(DiverType.Diver) || !GetComponent<Diver>().isChargeDiving)
        {
            float currentTime = 0;
            // Random.Range with ints excludes the maximum, so the stopping margin is 1.1 to 2.4
            // units.
            float distanceToEdge = (float)Random.Range(11, 25) / 10.0f;
            float maxX = Static.MaxX + Random.value + 1;
            // The fall ends a random 0 to 1 unit plus that margin above Static.MinY, or 1 to 2
            // units beyond either side edge.
            float minY = Static.MinY + Random.value + distanceToEdge;
            while (true)
            {
                Vector2 myPosition = myTransform.position;
                myPosition += moveDirection * Time.fixedDeltaTime;
                myTransform.position = myPosition;
                moveDirection.y -= acceleration * Time.fixedDeltaTime;
                currentTime += Time.fixedDeltaTime;
                if (myPosition.y < minY || myPosition.x < -maxX || myPosition.x > maxX)
                {
                    break;
                }
                yield return new WaitForFixedUpdate();
            }
            // Braking time is the margin over the current vertical speed: a margin of 2 at a speed
            // of 8 gives 0.25 s, over which the velocity is lerped to zero.
            float time = distanceToEdge / Mathf.Abs(moveDirection.y);
            currentTime = 0;
            Vector2 lastMoveDirection = moveDirection;
            do
            {
                Vector2 myPosition = myTransform.position;
                myPosition += moveDirection * Time.fixedDeltaTime;
                myTransform.position = myPosition;
                moveDirection = Vector2.Lerp(lastMoveDirection, Vector2.zero, currentTime / time);
                currentTime += Time.deltaTime;
                yield return null;
            } while (currentTime < time);
            yield return new WaitForSeconds(0.05f);
            myTransform.SetParent(parent);
            // Time is the vertical gap to the slot divided by initialSpeed. The curve's control
            // point sits 3 units above the slot at the enemy's current x, and its points are
            // applied one per physics step.
            time = (positionInFormation.y - myTransform.localPosition.y) / initialSpeed;
            currentTime = 0;
            Vector3[] path = Curve.GetQuadraticBezierCurve(time, myTransform.localPosition, 
                new Vector3(myTransform.position.x, positionInFormation.y + 3), positionInFormation);

            foreach (Vector3 p in path)
            {
                myTransform.localPosition = p;
                yield return new WaitForFixedUpdate();
            }
            // Snapping to the slot removes any gap left by the last curve point before the dive is
            // marked done.
            myTransform.localPosition = positionInFormation;
            myTransform.localEulerAngles = Vector3.zero;
            isDiving = false;
            baseEnemy.ActionEnd(ActionType.Dive);
        }
    }
    #endregion

    #region Train Dive
    IEnumerator TrainDive(string pathName, float delay, BaseEnemy leader)
    {
        yield return new WaitForSeconds(delay);
        // The path is shifted so it starts at the leader's current position, letting each follower
        // trace the same shape from there.
        Vector3[] path = ClonePath(GameData.Instance.paths[pathName].path, leader);
        positionInFormation = myTransform.localPosition;
        parent = myTransform.parent;
        myTransform.SetParent(null);
        isDiving = true;
        // Speed-based, so initialSpeed is units per second along the path rather than a duration;
        // the return to the slot uses the same speed.
        myTransform.DOPath(path, initialSpeed, PathType.CatmullRom, PathMode.TopDown2D, 5, Color.green)
                    .SetSpeedBased()
                    .SetEase(Ease.Linear)
                    .OnComplete(() =>
                    {
                        myTransform.SetParent(parent);
                        myTransform.localEulerAngles = Vector3.zero;
                        myTransform.DOLocalPath(new Vector3[] { myTransform.localPosition, positionInFormation },
                        initialSpeed, PathType.CatmullRom,
                        PathMode.TopDown2D, 5, null)
                        .SetSpeedBased()
                        .OnComplete(() =>
                        {
                            isDiving = false;
                            baseEnemy.ActionEnd(ActionType.Dive);
                        });
                    });
    }
    #endregion

    #region Group Dive
    IEnumerator GroupDive(string pathName, float delay, BaseEnemy leader)
    {
        yield return new WaitForSeconds(delay);

    }

    IEnumerator DragonFlyDive()
    {

        yield return null;
    }
    #endregion

    /// <summary>
    /// Same shutdown as the below-screen case in FixedUpdate.
    /// </summary>
    private void EndDive()
    {
        StopAllCoroutines();
        isSeeking = false;
        targetSeeking = false;
        if (gameObject.activeSelf)
        {
            BackToPosition();
        }
    }

    IEnumerator DivePrepair(BehaviorType diveType, Vector3 destination, int rotateDirection)
    {
        positionInFormation = myTransform.localPosition;
        parent = myTransform.parent;
        myTransform.parent = null;
        isDiving = true;
        float currentTime = 0;
        // Time for the upward speed initialSpeed to become the same speed downward: 6 and 12 give
        // 1 s.
        float turnTime = initialSpeed / acceleration * 2;       
        float totalTime = CalculateTotalTimeToTarget(destination);
        // Horizontal speed closes the current x gap to the ship over totalTime, signed by
        // rotateDirection: a 3-unit gap over 1.62 s is about 1.85 units per second.
        moveDirection = new Vector2(rotateDirection * (Mathf.Abs(myTransform.position.x - GameController.Instance.ShipTransform.position.x) / totalTime), initialSpeed);

        // This phase steps on frame time, while the follow-up coroutines step on the physics
        // clock.
        do
        {
            Vector2 pos = myTransform.position;
            pos += moveDirection * Time.deltaTime;
            myTransform.position = pos;
            moveDirection.y -= acceleration * Time.deltaTime;
            currentTime += Time.deltaTime;
            yield return null;
        } while (currentTime < turnTime);
        switch (diveType)
        {
            // Dive, SDive and ODive all hand off to the seeking loop; MassDive gets the retreat
            // path with the time left after the turn.
            case BehaviorType.Dive:
                StartCoroutine(StartSeekingDive(GameController.Instance.ShipTransform));
                break;
            case BehaviorType.SDive:
                StartCoroutine(StartSeekingDive(GameController.Instance.ShipTransform));
                break;
            case BehaviorType.ODive:
                StartCoroutine(StartSeekingDive(GameController.Instance.ShipTransform));
                break;
            case BehaviorType.MassDive:
                StartCoroutine(StartRetreatDive(destination, (totalTime - turnTime)));
                break;
        }

        yield return null;
    }

    IEnumerator Staring(Transform target)
    {
        if (!staring)
        {
            staring = true;
            float minY = -(Static.MaxY / 3 * 2);
            do
            {
                if (myTransform.position.y > minY)
                {
                    Static.LookAtDirection2DPlus90(myTransform, target.position);
                }
                yield return null;
            } while (staring);
        }
    }

    private void FlyBackToPosition()
    {

    }
    
    Vector2 CalculateNewDirection(Transform target, float rotateSpeed)
    {
        Vector2 newDirection = moveDirection;
        // Vector2.Angle is unsigned, so the turn side comes from whether the target is left or
        // right of the enemy, not from the heading.
        float angle = Vector2.Angle(moveDirection, target.position - myTransform.position);
        // Under 5 the heading is kept. Larger gaps turn by the gap itself when it exceeds
        // rotateSpeed, else by rotateSpeed, scaled by the physics step: a gap of 40 with
        // rotateSpeed 90 and a 0.02 s step turns by 1.8.
        if (angle > 5)
        {
            if (angle > rotateSpeed)
            {
                newDirection = Static.VectorByRotateAngle(angle * (target.position.x < myTransform.position.x ? -1 : 1) * Time.fixedDeltaTime, moveDirection);
            }
            else
            {
                newDirection = Static.VectorByRotateAngle(rotateSpeed * (target.position.x < myTransform.position.x ? -1 : 1) * Time.fixedDeltaTime, moveDirection);
            }
        }
        return newDirection;
    }

    public void CalculteSinCos(float rotateSpeed)
    {
    }

    float CalculateTotalTimeToTarget(Vector3 destination)
    {
        // Rise time to the apex; the apex is 0.5 × a × t² above the start, and the fall covers
        // that plus the height gap. With initialSpeed 6, acceleration 12 and a gap of 6: 0.5 s up,
        // 1.5 apex, 7.5 to fall in √1.25 ≈ 1.12 s, about 1.62 s in all.
        float time = initialSpeed / acceleration;
        float dist = 0.5f * acceleration * time * time + Mathf.Abs(myTransform.position.y - destination.y);
        return Mathf.Sqrt(dist * 2 / acceleration) + time;
    }

    private Vector3[] ClonePath(Vector3[] path, BaseEnemy leader)
    {
        List<Vector3> clonePath = new List<Vector3>(path); ;
        List<Vector3> cloneData = new List<Vector3>();

        // Copying into a list leaves the shared path data untouched. The first point becomes the
        // leader's position, and the rest are shifted by leader minus the path's start: start (0,
        // 5) and leader (2, 4) give offset (2, -1), so (1, 3) becomes (3, 2).
        int size = clonePath.Count - 1;
        Vector3 leaderPosition = leader.myTransform.position;
        Vector3 offset = leader.myTransform.position - clonePath[0];
        // The last point is added separately, so a one-point path returns two copies of the
        // leader's position and an empty path throws.
        Vector3 lastP = clonePath[clonePath.Count - 1] + offset;
        cloneData.Add(leaderPosition);
        for (int i = 1; i < size; i++)
        {
            cloneData.Add(clonePath[i] + offset);
        }
        cloneData.Add(lastP);

        return cloneData.ToArray();
    }
}
