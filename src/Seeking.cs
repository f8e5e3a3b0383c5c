/*
 * Steers a transform toward a target in a coroutine, moving it each physics step and turning its
 * direction by at most a fixed angle per step. TargetSeeking starts TargetSeek, which first caches
 * the step rotation with CalculteSinCos and then loops on CalculateNewDirection. The loop ends on
 * Cancel, on a lost or inactive target, or when stopSeeking is set. While isSeeking stays true it
 * then restarts against the nearest enemy or the dummy target, carrying over the current speed and
 * direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Seeking : MonoBehaviour
{
    private Transform myTransform;
    [SerializeField]
    private bool isSeeking;
    public bool stopSeeking;
    public Vector2 moveDirection;
    public float speed;
    private float rotSpeed;
    private float cos, sin, cosMinus, sinMinus;

    private void Awake()
    {
        myTransform = transform;
    }

    public void TargetSeeking(Transform target, float rotateSpeed, float movingSpeed, Vector3 initDirection, bool lookAtTarget = false)
    {
        StartCoroutine(TargetSeek(target, rotateSpeed, movingSpeed, lookAtTarget, initDirection, 0, 0));
    }

    public void TargetSeeking(Transform target, float rotateSpeed, float movingSpeed, bool lookAtTarget = false)
    {
        StartCoroutine(TargetSeek(target, rotateSpeed, movingSpeed, lookAtTarget, Vector3.zero, 0, 0));
    }

    /// <summary>
    /// Acceleration applies only when maxSpeed is positive.
    /// </summary>
    public void TargetSeeking(Transform target, float rotateSpeed, float movingSpeed, Vector3 initDirection, bool lookAtTarget = false, float acceleration = 0, float maxSpeed = 0)
    {
        StartCoroutine(TargetSeek(target, rotateSpeed, movingSpeed, lookAtTarget, initDirection, acceleration, maxSpeed));
    }

    public void Cancel()
    {
        isSeeking = false;
        stopSeeking = false;
        // Stops every coroutine on this behaviour, including MoveOut and any retargeting seek
        // already started.
        StopAllCoroutines();
    }

    IEnumerator TargetSeek(Transform target, float rotateSpeed, float movingSpeed, bool lookAtTarget, Vector3 initDirection, float acceleration = 0, float maxSpeed = 0)
    {
        isSeeking = true;
        stopSeeking = false;

        // The starting direction points at the target unless a nonzero initDirection is given.
        moveDirection = (target.position - myTransform.position).normalized;
        if (initDirection != Vector3.zero)
        {
            moveDirection = initDirection.normalized;
        }
        // Must run before the loop because CalculateNewDirection reads the cached sine and cosine
        // values.
        CalculteSinCos(rotateSpeed);
        speed = movingSpeed;

        do
        {
            moveDirection = CalculateNewDirection(target);
            Vector2 myPosition = myTransform.position;
            // Distance per step is speed times fixedDeltaTime, which matches the
            // WaitForFixedUpdate yield below.
            myPosition += moveDirection * speed * Time.fixedDeltaTime;
            if (lookAtTarget)
            {
                Static.LookAtDirection2D(myTransform, myPosition); //special 
            }
            myTransform.position = myPosition;

            //Account for acceleration
            if (maxSpeed > 0)
            {
                // speed can pass maxSpeed by up to one step's increase, since the check happens
                // before the addition.
                if (speed < maxSpeed)
                {
                    speed += Time.fixedDeltaTime * acceleration;
                }
            }
            yield return new WaitForFixedUpdate();
        } while (isSeeking && target && target.gameObject.activeSelf && !stopSeeking);
        if (isSeeking)
        {
            Transform nearest = GameController.Instance.EnemyNearestToObject(myTransform);
            if (nearest == null)
            {
                nearest = DummyTarget.Instance.myTransform;
            }
            // A destroyed target also fails this check, so in that case the coroutine ends without
            // retargeting.
            if (target && !target.gameObject.activeSelf)
            {
                TargetSeeking(nearest, rotateSpeed, speed, moveDirection, lookAtTarget);
            }
            if (stopSeeking)
            {
                TargetSeeking(DummyTarget.Instance.myTransform, rotateSpeed, speed, moveDirection, lookAtTarget);
            }
        }
    }

    private Vector2 CalculateNewDirection(Transform target)
    {
        Vector2 newDirection = (target.position - myTransform.position), temp = moveDirection;
        // Within one unit of the target the current direction is kept, so the mover does not spin
        // around a close target.
        if (newDirection.sqrMagnitude > 1f)
        {
            newDirection.Normalize();
            float angle = Vector2.Angle(moveDirection, newDirection);
            // When the difference is under one degree, the direction snaps straight to the target.
            if (angle < 1f)
            {
                temp = newDirection;
            }
            else if (Static.AngleDir(moveDirection, newDirection) > 0f) //Turn anticlockwise
            {
                // Rotates moveDirection by -rotSpeed degrees with the 2D rotation matrix; the else
                // branch rotates it by +rotSpeed.
                temp = new Vector2(moveDirection.x * cosMinus - moveDirection.y * sinMinus, moveDirection.x * sinMinus + moveDirection.y * cosMinus).normalized;
            }
            else
            {
                temp = new Vector2(moveDirection.x * cos - moveDirection.y * sin, moveDirection.x * sin + moveDirection.y * cos).normalized;
            }
        }
        return temp;

    }

    public void CalculteSinCos(float rotateSpeed)
    {
        // Degrees per physics step: 180 degrees per second with a fixedDeltaTime of 0.02 gives
        // 3.6.
        rotSpeed = rotateSpeed * Time.fixedDeltaTime;
        cos = Mathf.Cos(Static.DegreeToRadian(rotSpeed));
        sin = Mathf.Sin(Static.DegreeToRadian(rotSpeed));

        cosMinus = Mathf.Cos(Static.DegreeToRadian(-rotSpeed));
        sinMinus = Mathf.Sin(Static.DegreeToRadian(-rotSpeed));
    }

    IEnumerator MoveOut(float rotateSpeed, float movingSpeed, Vector3 initDirection, bool lookAtTarget = false)
    {
        // Coasts along the current direction for about one second of frame time, then seeks the
        // dummy target.
        float time = 1f;
        do
        {
            Vector2 myPosition = myTransform.position;
            myPosition += moveDirection * speed * Time.deltaTime;
            myTransform.position = myPosition;
            time -= Time.deltaTime;
            yield return null;
        } while (time >= 0);
        TargetSeeking(DummyTarget.Instance.myTransform, rotateSpeed, speed, moveDirection, lookAtTarget);
    }
}
