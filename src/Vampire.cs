/*
 * Elite enemy that, once its behaviour starts, launches a pooled bullet every 2 seconds along a
 * curve ending just past the left screen edge. It also holds a sweep attack that crosses the
 * screen in three rows, each announced by a shrinking warning line. Die stops its coroutines and
 * the charge sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Vampire : Elite
{

    [SerializeField]
    LineRenderer aoeWarning;

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Marks the Vampire as on screen from the start and turns its animator on; OnEnable repeats
    /// the animator step on reactivation.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        inScreen = true;
        animator.enabled = true;
    }

    private void OnEnable()
    {
        animator.enabled = true;
    }

    /// <summary>
    /// Forces a bullet speed modifier of 1 before passing on, whatever the caller gives.
    /// </summary>
    public override void ReassignMobBevior(MobBehaviorDifficult mobDifficult, DifficultScaling difficultScaling, float bulletSpeedMod)
    {
        bulletSpeedMod = 1f;
        base.ReassignMobBevior(mobDifficult, difficultScaling, bulletSpeedMod);
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        base.OnTriggerEnter2D(collision);
    }

    public override void Die(bool killed = true)
    {
        base.Die(killed);
        StopAllCoroutines();
        InGameSound.Instance.EliteStopCharge();
    }

    public override void StartSelfBehavior()
    {
        base.StartSelfBehavior();
        StartCoroutine(TripleBat());
    }

    /// <summary>
    /// The sweep exits right in 1 s, then three times jumps past the left edge, shows the warning
    /// line and sweeps right in 1 s, each row deltaY lower than the last. It then re-enters from
    /// the left to its start and rests 5 s. With MinY -5 and a start x of 1, deltaY is 2, so the
    /// rows lie 2, 4 and 6 below the start.
    /// </summary>
    IEnumerator SwarnAttack()
    {
        Vector3 curPos = myTransform.position;
        float deltaY = (Mathf.Abs(Static.MinY) + curPos.x) / 3;
        float radius = 3f;
        while (true)
        {
            myTransform.DOMoveX(Static.MaxX + radius, 1);
            yield return new WaitForSeconds(1f);
            // i runs from 1 to 3 to give the three rows below the starting height.
            for (int i = 1; i < 4; i++)
            {
                Vector3 swarnFrom, swarnDes;
                swarnFrom = new Vector3(Static.MinX - radius, curPos.y - deltaY * i, 0f);
                swarnDes = new Vector3(Static.MaxX + radius, curPos.y - deltaY * i, 0f);
                myTransform.position = swarnFrom;
                yield return StartCoroutine(ShowWarning(swarnFrom, swarnDes));
                myTransform.DOMoveX(Static.MaxX + radius, 1);
                yield return new WaitForSeconds(1f);
            }
            // Returns at the original height from beyond the left edge, so the slide back to the
            // start x comes from offscreen.
            myTransform.position = new Vector3(Static.MinX - radius, curPos.y, curPos.z);
            myTransform.DOMoveX(curPos.x, 1);

            yield return new WaitForSeconds(5f);
        }
    }



    /// <summary>
    /// Each bullet spawns at the Vampire and follows the curve in 2 s, the same as the spawn
    /// interval.
    /// </summary>
    IEnumerator TripleBat()
    {
        while (true)
        {
            Bullet bullet = Pooling.Instance.SpawnObject("CoralBullet", "Bullets/BossBullet/").GetComponent<Bullet>();
            bullet.transform.position = this.transform.position;

            float radius = 3f;
            // When MinY is negative, this is the Vampire's height above the bottom edge.
            float distance = Mathf.Abs(Static.MinY) + this.transform.position.y;
            Vector3 p0 = this.transform.position;
            Vector3 p1L = new Vector3(p0.x, p0.y - distance + 0.2f * distance, p0.z);
            Vector3 p1R = new Vector3(Static.MaxX + 1, p0.y - distance * 1.5f, p0.z);
            Vector3 p2L = new Vector3(Static.MinX - 1, p0.y - distance * 1.5f, p0.z);
            // Quadratic curve from the Vampire down past p1L to p2L, just off the left edge.
            // Example: MinY -5 and y 0 give distance 5. p1L is then 4 below the start and p2L is
            // 7.5 below it.
            Vector3[] path = Curve.GetQuadraticBezierCurve(1f, p0, p1L, p2L);

            // Plays the sampled curve points as a Catmull-Rom path.
            bullet.transform.DOPath(path, 2, PathType.CatmullRom, PathMode.Full3D, 10);
            yield return new WaitForSeconds(2f);
        }
    }

    /// <summary>
    /// Draws the warning from startPoint to endPoint at width 0.15 and thins it by 0.3 per second,
    /// so it lasts 0.5 s. Each frame the start point follows the line object's own position.
    /// </summary>
    IEnumerator ShowWarning(Vector3 startPoint, Vector3 endPoint)
    {
        aoeWarning.gameObject.SetActive(true);
        aoeWarning.SetPosition(0, startPoint);
        aoeWarning.SetPosition(1, endPoint);
        aoeWarning.widthMultiplier = 0.15f;
        float widthShrinkPerSecond = 0.3f;
        do
        {
            aoeWarning.SetPosition(0, aoeWarning.transform.position);
            aoeWarning.SetPosition(1, endPoint);

            // Frame time drives the shrink, so the line lasts about 0.5 s at any frame rate.
            aoeWarning.widthMultiplier -= Time.deltaTime * widthShrinkPerSecond;
            yield return null;
        } while (aoeWarning.widthMultiplier > 0f);
        aoeWarning.gameObject.SetActive(false);
    }


    public override void Action(params object[] args)
    {
        base.Action(args);
    }

    public override void TakeDamage(float damage)
    {
        base.TakeDamage(damage);
        InGameSound.Instance.EliteTankGetHit();
    }
}
