/*
 * Drives a pooled homing missile. It first flies a curved launch arc from its launcher, then hands
 * control to the Seeking component to chase the target. Each Shoot overload works out how many
 * degrees to turn and in which direction, then starts a coroutine. Each frame, that coroutine
 * moves the missile along its heading, faces it the way it moved, and rotates the heading until
 * the angle is used up. When the arc ends, isSeeking is set, which lets OnBecameInvisible return
 * the missile to the pool. Both HitEnemy and that path cancel seeking, hide the trail, and return
 * the object under its GameObject name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class VolleyMissile : Bullet
{
  private Seeking seeking;
  private bool isSeeking;
  [SerializeField] private float movingSpeed;
  [SerializeField] private float rotateSpeed;
  [SerializeField] protected TrailRenderer trail;
  public float seekingRotateSpeed = 30f;

  #region Unity Msg

  protected override void Awake()
  {
    base.Awake();
    seeking = GetComponent<Seeking>();
    trail.enabled = false;
  }

  private void OnBecameInvisible()
  {
    // A missile that leaves view during its launch arc is not returned, because isSeeking is only
    // set once the arc has finished.
    if (isSeeking)
    {
      seeking.Cancel();
      isSeeking = false;
      trail.enabled = false;
      Pooling.Instance.ReturnObject(name, gameObject);
    }
  }

  #endregion

  #region API

  public override void HitEnemy(BaseEnemy enemy = null)
  {
    isSeeking = false;
    trail.enabled = false;
    seeking.Cancel();
    // The explosion is released back to the pool after 1.5 seconds, while the missile itself
    // returns at once.
    var explode = Pooling.Instance.SpawnObject("HeatMissleExplode", myTransform.position, true, "Effects/");
    Pooling.Instance.ReturnObject("HeatMissleExplode", explode, 1.5f);
    Pooling.Instance.ReturnObject(name, gameObject);
  }

  public void Shoot(Transform launcher, Transform target)
  {
    InGameSound.Instance.RocketLaunch();
    float angle = 0;
    float rotateDiretion = 1f;

    // Launchers left of x = 0 curve the missile with direction -1, and the others with +1. The
    // sign of Static.AngleDir then decides which angle formula applies.
    if (launcher.position.x < 0)
    {
      if (Static.AngleDir(Vector2.up, launcher.up) > 0)
      {
        // Both formulas give the same turn for a launcher pointing straight up: the angle to down
        // is 180, and the angle to up plus 180 is also 180.
        angle = Vector2.Angle(launcher.up, Vector2.down);
      }
      else
      {
        angle = Vector2.Angle(launcher.up, Vector2.up) + 180f;
      }

      rotateDiretion = -1f;
    }
    else
    {
      if (Static.AngleDir(Vector2.up, launcher.up) > 0)
      {
        angle = Vector2.Angle(launcher.up, Vector2.up) + 180f;
      }
      else
      {
        angle = Vector2.Angle(launcher.up, Vector2.down);
      }
    }

    StartCoroutine(LaunchMissile(launcher, target, angle, rotateDiretion));
  }

  private IEnumerator LaunchMissile(Transform launcher, Transform target, float angle, float rotateDiretion)
  {
    myTransform.position = launcher.position;
    // Aiming at a point one launcher.up away from the missile points it along the launcher.
    Static.LookAtDirection2D(myTransform, launcher.up + myTransform.position);
    var moveDirection = (Vector2) launcher.up;

    trail.enabled = true;
    // The do-while runs at least one frame even when the angle is already 0. At a rotateSpeed of
    // 360, a 180 degree arc takes about half a second.
    do
    {
      var myPos = (Vector2) myTransform.position;
      myPos += moveDirection * movingSpeed *Time.deltaTime;
      Static.LookAtDirection2D(myTransform, myPos);
      myTransform.position = myPos;

      var rotateAngle = rotateSpeed * Time.deltaTime;
      moveDirection = Static.VectorByRotateAngle(rotateAngle * rotateDiretion, moveDirection);
      // angle counts down the degrees still to turn, and the arc ends once it reaches 0 or below.
      angle -= rotateAngle;
      yield return null;
    } while (angle > 0);

    isSeeking = true;
    // The current facing is passed as the starting heading, so seeking continues from where the
    // arc left off.
    seeking.TargetSeeking(target, seekingRotateSpeed, movingSpeed, myTransform.right, true);
  }

  public void Shoot(Transform launcher, Transform target, float rotateSpeed)
  {
    InGameSound.Instance.RocketLaunch();
    float angle = 0;
    float rotateDiretion = 1f;

    if (launcher.position.x < 0)
    {
      // Both sides compute the same angle to straight down and differ only in turn direction.
      angle = Vector2.Angle(launcher.up, Vector2.down);
    }
    else
    {
      angle = Vector2.Angle(launcher.up, Vector2.down);
      rotateDiretion = -1f;
    }

    StartCoroutine(LaunchMissileWithFastStart(launcher, target, angle, rotateDiretion, rotateSpeed));
  }

  private IEnumerator LaunchMissileWithFastStart(Transform launcher, Transform target, float angle,
    float rotateDiretion, float rotSpeed)
  {
    myTransform.position = launcher.position;
    Static.LookAtDirection2D(myTransform, launcher.up + myTransform.position);
    var moveDirection = (Vector2) launcher.up;

    trail.enabled = true;
    // This assigns the rotateSpeed field, not a local, so the 180 degree arc speed stays in place
    // for later launches of this instance. The rotSpeed argument only sets the seeking turn rate.
    rotateSpeed = 180;
    do
    {
      var myPos = (Vector2) myTransform.position;
      myPos += moveDirection * movingSpeed * Time.deltaTime;
      Static.LookAtDirection2D(myTransform, myPos);
      myTransform.position = myPos;

      var rotateAngle = rotateSpeed * Time.deltaTime;
      moveDirection = Static.VectorByRotateAngle(rotateAngle * rotateDiretion, moveDirection);
      angle -= rotateAngle;
      yield return null;
    } while (angle > 0);

    isSeeking = true;
    seeking.TargetSeeking(target, rotSpeed, movingSpeed, myTransform.right, true);
  }

  public void ShootVertical(Transform launcher, Transform endOfSpawn, Transform target, float direct)
  {
    float angle = 0;
    float rotateDiretion = 1f;

    // The arc turns from the launcher's right until it matches endOfSpawn.up, and the extra 3
    // degrees slightly overshoots that.
    angle = Vector2.Angle(launcher.transform.right, endOfSpawn.up);

    if (direct < 0)
      rotateDiretion = -1f;
    else
      rotateDiretion = 1f;

    StartCoroutine(LaunchMissileVertical(launcher, target, angle + 3f, rotateDiretion));
  }

  private IEnumerator LaunchMissileVertical(Transform launcher, Transform target, float angle, float rotateDiretion)
  {
    Vector2 moveDirection = new Vector2(0, 0);
    myTransform.position = launcher.position;
    // A negative direction starts along launcher.right and a positive one along -launcher.right,
    // each then curving with its own sign.
    if (rotateDiretion < 0)
    {
      moveDirection = launcher.right;
    }
    else
    {
      moveDirection = -launcher.right;
    }

    trail.enabled = true;
    do
    {
      var myPos = (Vector2) myTransform.position;
      myPos += moveDirection * movingSpeed * Time.deltaTime;
      Static.LookAtDirection2D(myTransform, myPos);
      myTransform.position = myPos;

      var rotateAngle = rotateSpeed * Time.deltaTime;
      moveDirection = Static.VectorByRotateAngle(rotateAngle * rotateDiretion, moveDirection);
      angle -= rotateAngle;
      yield return null;
    } while (angle > 0);

    isSeeking = true;
    // Seeking after a vertical launch always uses a turn rate of 30, not seekingRotateSpeed.
    seeking.TargetSeeking(target, 30, movingSpeed, myTransform.right, true);
  }

  #endregion
}
