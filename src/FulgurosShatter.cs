/*
 * A boss bullet used as a crystal shard that skips the base bullet's FixedUpdate, hit and
 * off-screen handling, and instead either bobs vertically in place or dashes to a screen edge.
 * InitShard detaches the shard from its parent and restarts the bob loop. ChangeShardPosition
 * stops bobbing, shows a warning line toward a random edge point on the other side, then tweens
 * there with DOTween and plays a hit effect and camera shake just before arrival. BackToParent
 * reattaches the shard to the remembered parent and resets its local transform. changingPosition
 * stays true from the dash start until the move tween completes, while onTheLeft and inBottom
 * record where the last dash went.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class FulgurosShatter : BossBullet
{
    [SerializeField]
    Vector3[] leftPositions;
    [SerializeField]
    Vector3[] rightPositions;
    [SerializeField]
    float bobOffset;
    [SerializeField]
    float bobMaxSpeed;
    [SerializeField]
    LineRenderer warningLine;
    public bool onTheLeft = true;
    public bool changingPosition;
    bool isBobing;
    bool inBottom;
    Transform parent;
    Coroutine bobRoutine;

    void Start()
    {
        // The handle is kept so InitShard can stop this loop before starting a new one, which
        // keeps two bob loops from moving the shard at the same time.
        bobRoutine = StartCoroutine(Bobing());
    }

    /// <summary>
    /// Empty override, so the BossBullet FixedUpdate is not run for this shard; the same applies to
    /// the two overrides below.
    /// </summary>
    protected override void FixedUpdate()
    {
    }

    public override void HitEnemy(BaseEnemy enemy = null)
    {
    }

    protected override void OnBecameInvisible()
    {
    }

    public void InitShard(bool onLeft)
    {
        onTheLeft = onLeft;
        inBottom = false;
        // The parent is remembered for BackToParent, and detaching makes the shard's world
        // position independent of the boss while it bobs and dashes.
        parent = myTransform.parent;
        myTransform.SetParent(null);
        if (bobRoutine != null)
            StopCoroutine(bobRoutine);
        bobRoutine = StartCoroutine(Bobing());
    }

    public void ChangeShardPosition(float moveSpeed)
    {
        // Set before the coroutine starts and cleared only by the move tween's OnComplete, so
        // callers can poll it to wait for the dash to end.
        changingPosition = true;
        StartCoroutine(ChangePosition(moveSpeed));
    }

    public void CancelAllAction()
    {
        // Setting both points to the origin hides the warning line, and clearing isBobing makes
        // the Bobing loop exit the next time it checks its condition after a yield.
        warningLine.SetPosition(0, Vector3.zero);
        warningLine.SetPosition(1, Vector3.zero);
        isBobing = false;
    }

    public void BackToParent()
    {
        // Local position, rotation and scale are reset after reparenting, so the shard sits
        // exactly at the parent's origin with unit scale.
        myTransform.SetParent(parent);
        CancelAllAction();
        myTransform.localPosition = Vector3.zero;
        myTransform.localEulerAngles = Vector3.zero;
        myTransform.localScale = Vector3.one;
    }

    IEnumerator ChangePosition(float moveSpeed)
    {
        // Stops the bob loop so it does not fight the dash tween over the position.
        isBobing = false;
        Vector3 oriPos = myTransform.position;
        // Starting from Vector3.one leaves z at 1; only x and y are set below.
        Vector3 destination = Vector3.one;
        // The side flips on every call: from the right it goes to the left edge using
        // leftPositions, and from the left to the right edge using rightPositions.
        if (!onTheLeft)
        {
            // There is a 30% chance to land on the bottom edge (Static.MinY) with x taken from a
            // random table entry, but never twice in a row; otherwise it lands on the side edge
            // with y from the table. Random.Range(-5, 5) on ints gives -5 to 4, so the jitter is
            // -0.5 to 0.4.
            if (Random.value < 0.3f && !inBottom)
            {
                destination.x = leftPositions[Random.Range(0, leftPositions.Length)].x + Random.Range(-5, 5) / 10f;
                destination.y = Static.MinY;
                inBottom = true;
            }
            else
            {
                destination.y = leftPositions[Random.Range(0, leftPositions.Length)].y + Random.Range(-5, 5) / 10f;
                destination.x = Static.MinX;
                inBottom = false;
            }
            onTheLeft = true;
        }
        else
        {
            if (Random.value < 0.3f && !inBottom)
            {
                destination.x = rightPositions[Random.Range(0, rightPositions.Length)].x + Random.Range(-5, 5) / 10f;
                destination.y = Static.MinY;
                inBottom = true;
            }
            else
            {
                destination.y = rightPositions[Random.Range(0, rightPositions.Length)].y + Random.Range(-5, 5) / 10f;
                destination.x = Static.MaxX;
                inBottom = false;
            }
            onTheLeft = false;
        }
        warningLine.SetPosition(0, oriPos);
        // The far end comes from Static.PointDistanceFromPoint with 20f, the normalized travel
        // direction and the start point.
        warningLine.SetPosition(1, Static.PointDistanceFromPoint(20f, (destination - oriPos).normalized, oriPos));
        // Vector3.Angle is unsigned (0 to 180), measured against up when heading left and down
        // when heading right; 26 degrees are subtracted, 180 more are added when heading left, and
        // the turn takes 0.1 s.
        myTransform.DORotate(new Vector3(0, 0, Vector3.Angle(onTheLeft ? Vector3.up : Vector3.down, destination - oriPos) - 26f + (onTheLeft ? 180 : 0)), 0.1f);
        // The warning line stays up for 0.5 s before the shard moves.
        yield return new WaitForSeconds(0.5f);
        warningLine.SetPosition(0, Vector3.zero);
        warningLine.SetPosition(1, Vector3.zero);
        // The travel time is distance over speed, and timeToShake works out to 0.6 / moveSpeed,
        // the time needed for the last 0.6 units. For example, a distance of 6 at speed 3 gives
        // time 2 and timeToShake 0.2, so the effect fires at 1.8 s.
        float time = Vector3.Distance(oriPos, destination) / (moveSpeed);
        float timeToShake = time * (0.6f / Vector3.Distance(oriPos, destination));
        myTransform.DOMove(destination, time).SetEase(Ease.Linear).OnComplete(() => changingPosition = false);
        yield return new WaitForSeconds(time - timeToShake);
        // The hit effect is spawned at the destination and handed back to the pool after 1 s.
        Pooling.Instance.ReturnObject("Fulguros_Crystal_HiT", Pooling.Instance.SpawnObject("Fulguros_Crystal_HiT", destination, true, "Effects/"), 1f);
        CameraShake.Instance.Shake(0.1f, 0.3f);
    }

    IEnumerator Bobing()
    {
        isBobing = true;
        float offset = bobOffset, bobSpeed = bobMaxSpeed;
        // The acceleration equals bobMaxSpeed² / bobOffset. For example, an offset of 0.5 with a
        // max speed of 1 gives 2 units/s².
        float accelerationSpeed = bobMaxSpeed / (offset / bobMaxSpeed);
        // The first frame moves down at full speed.
        bool movingUp = false;
        // Offsets are measured from the y position at the moment the loop starts, so the bob is
        // centered there.
        float originY = myTransform.position.y;
        do
        {
            Vector3 newPos = myTransform.position;
            float moveY = bobSpeed * Time.deltaTime;
            if (movingUp)
            {
                newPos.y += moveY;
            }
            else
            {
                newPos.y -= moveY;
            }

            float distance = newPos.y;
            if (movingUp)
            {
                // While rising, the shard slows once it is more than half the offset above the
                // origin and turns down when it passes the full offset. While still more than half
                // below the origin, it speeds up.
                distance = newPos.y - originY;
                if (distance > offset / 2)
                {
                    bobSpeed += -accelerationSpeed * Time.deltaTime;
                    if (distance > offset)
                    {
                        movingUp = false;
                    }
                }
                else if (distance < -offset / 2)
                {
                    bobSpeed += accelerationSpeed * Time.deltaTime;
                }
            }
            else
            {
                // This mirrors the rising case: the shard speeds up while more than half the
                // offset above the origin, slows once more than half below it, and turns up when
                // it passes the full offset below.
                distance = -originY + newPos.y;
                if (distance > offset / 2)
                {
                    bobSpeed += accelerationSpeed * Time.deltaTime;
                }
                else if (distance < -offset / 2)
                {
                    bobSpeed += -accelerationSpeed * Time.deltaTime;
                    if (distance < -offset)
                    {
                        movingUp = true;
                    }
                }
            }
            myTransform.position = newPos;
            yield return null;
        } while (isBobing);
    }
}
