/*
 * Makes an enemy dash toward the ship when Action receives ActionType.Stalk. StalkTarget aims at
 * the ship and picks a destination at half the current distance, clamped to 2.5 to 4.5 units. It
 * accelerates over two thirds of the way and brakes over the last third, keeping the position
 * inside the play bounds. With a Stalker component it first turns to face the move direction and
 * toggles the stalker animation. isFree is false while a dash runs, and OnEnable resets it.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stalk : EnemyBehavior {
    /// <summary>
    /// Random acceleration range: index 0 is the minimum and index 1 the maximum.
    /// </summary>
    public float[] accels;
    private bool stalking;
    private Stalker stalker;

    public override bool isFree() {
        return !stalking;
    }

    protected override void Start() {
        base.Start();
        stalker = GetComponent<Stalker>();
    }

    protected override void OnEnable() {
        base.OnEnable();
        stalking = false;
    }

    public override void Action(params object[] args) {
        base.Action(args);
        if (((ActionType)args[0]).Equals(ActionType.Stalk)) {
            StartCoroutine(StalkTarget());
        }
    }

    public override void SpecialAction(params object[] args) {
        base.SpecialAction(args);
    }

    private IEnumerator StalkTarget() {
        stalking = true;
        // Detached from any parent so moving the transform is not affected by a parent's motion.
        myTransform.SetParent(null);
        Vector2 moveDirection = (GameController.Instance.ShipTransform.position - myTransform.position).normalized;

        // Example: a ship 10 units away gives 5, clamped to 4.5. A ship 3 units away gives 1.5,
        // raised to 2.5.
        float dis = Vector2.Distance(GameController.Instance.ShipTransform.position, myTransform.position) * 0.5f;
        dis = Mathf.Clamp(dis, 2.5f, 4.5f);
        Vector3 destination = Static.PointDistanceFromPoint(dis, moveDirection, myTransform.position);
        float totalS = Vector2.Distance(myTransform.position, destination);
        float accel = Random.Range(accels[0], accels[1]);
        float firstSegment = totalS * 2 / 3;
        float secondSegment = totalS - firstSegment;

        float currentTime = 0;
        // Time to cover firstSegment from rest, from s = a·t²/2. Example: 3 units at acceleration
        // 6 take sqrt(1) = 1 s, reaching a speed of about 6.
        float time = Mathf.Sqrt(firstSegment * 2 / accel);
        float speed = 0;

        if (stalker) {
            float totalAngle = Mathf.Abs(Vector3.Angle(-myTransform.up, moveDirection));
            // Turning takes one second per 360 degrees, so 90 degrees takes 0.25 s.
            float rotateTime = totalAngle / 360;
            Vector3 oriEuler = myTransform.eulerAngles;
            Vector3 desEuler = oriEuler;
            // Vector3.Angle is at most 180, so the turn takes the smaller way, with its sign from
            // Static.AngleDir between the facing (-up) and the move direction.
            desEuler.z += totalAngle * (Static.AngleDir(-myTransform.up, moveDirection) > 0 ? -1 : 1);
            myTransform.DORotate(desEuler, rotateTime);
            yield return new WaitForSeconds(rotateTime);
            // Sets the exact target angle after the wait, whatever the tween reached.
            myTransform.eulerAngles = desEuler;
        }

        if (stalker) {
            stalker.TriggerAnim(true);
            yield return new WaitForSeconds(0.2f);
        }

        do {
            Vector2 pos = myTransform.position;
            pos += moveDirection * speed * Time.deltaTime;
            // Clamping to the play bounds can stop the enemy short of the destination.
            pos.x = Mathf.Clamp(pos.x, Static.MinX, Static.MaxX);
            pos.y = Mathf.Clamp(pos.y, Static.MinY, Static.MaxY);
            myTransform.position = pos;
            speed += accel * Time.deltaTime;
            currentTime += Time.deltaTime;
            yield return null;
        } while (currentTime < time);

        // Braking uses acceleration plus 3, with the time again from s = a·t²/2 for the last
        // third.
        accel += 3;
        currentTime = 0;
        time = Mathf.Sqrt(secondSegment * 2 / accel);

        if (stalker) {
            stalker.TriggerAnim(false);
        }

        do {
            Vector2 pos = myTransform.position;
            pos += moveDirection * speed * Time.deltaTime;
            pos.x = Mathf.Clamp(pos.x, Static.MinX, Static.MaxX);
            pos.y = Mathf.Clamp(pos.y, Static.MinY, Static.MaxY);
            myTransform.position = pos;
            speed -= accel * Time.deltaTime;
            currentTime += Time.deltaTime;
            yield return null;
        } while (currentTime < time);

        stalking = false;
    }
}
