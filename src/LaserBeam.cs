/*
 * Fires a straight beam along the object's up axis. It can first show a warning line that shrinks
 * to nothing. Then, once per frame, it casts rays from the centre and from two edge points, cuts
 * the beam short at the first hit, damages enemies and hits the ship. ShootLaser raises shooting
 * and starts the Laser coroutine, which runs until shooting drops (when the duration is used up)
 * or CancelLaser stops every coroutine on the behaviour. Awake must run first: it caches the
 * transform, hides every renderer and effect, and places the edge transforms.
 */
using System;
using System.Collections;
using UnityEngine;
public class LaserBeam : MonoBehaviour
{
    /// <summary>
    /// Filled in Awake; the myTransform property returns null until Awake has run.
    /// </summary>
    private Transform mytransform;
    public Transform myTransform
    {
        get {
            return mytransform;
        }
    }
    [SerializeField]
    protected LineRenderer lineRenderer;
    [SerializeField]
    protected LineRenderer laserWarningRenderer;
    [SerializeField]
    private Transform glowEffect;
    [SerializeField]
    private Transform hitEffect;
    [SerializeField]
    private LayerMask collideMask;
    [SerializeField]
    private Transform leftEdge;
    [SerializeField]
    private Transform rightEdge;

    [SerializeField]
    protected float damagePerSecond;
    [SerializeField]
    protected float laserWidth = 1;
    protected bool shooting;
    protected float laserLength;
    protected Vector2 laserBoxSize;

    private void Awake()
    {
        mytransform = transform;

        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.sortingOrder = 12;

        // Twice Static.MaxY, used as the beam length whenever no ray hits anything.
        laserLength = Static.MaxY * 2;
        laserBoxSize = new Vector2(laserWidth, 5);
        glowEffect.gameObject.SetActive(false);
        hitEffect.gameObject.SetActive(false);
        lineRenderer.enabled = false;
        laserWarningRenderer.enabled = false;
        // If no edge transforms were assigned, child objects are created so the side rays have an
        // origin; as children they follow the beam's position and rotation.
        if (leftEdge == null)
        {
            leftEdge = new GameObject("LeftEdge").transform;
            leftEdge.transform.SetParent(myTransform);
        }
        if (rightEdge == null)
        {
            rightEdge = new GameObject("RightEdge").transform;
            rightEdge.transform.SetParent(myTransform);
        }
        // Edges sit laserWidth to each side on local x; with the default width 1 they are at -1
        // and +1.
        leftEdge.localPosition = new Vector3(-laserWidth, 0, 0);
        leftEdge.localEulerAngles = Vector3.zero;
        rightEdge.localPosition = new Vector3(+laserWidth, 0, 0);
        rightEdge.localEulerAngles = Vector3.zero;
    }
    /// <summary>
    /// The damage overwrites damagePerSecond, so later calls to the overload without damage reuse
    /// it; the stop-sound callback is kept so CancelLaser can call it too.
    /// </summary>
    public void ShootLaser(float damage, float duration = -1f, bool hasWarning = false, float warningTime = 1f, Action playLaserSound = null, Action stopLaserSound = null)
    {
        shooting = true;
        damagePerSecond = damage;
        StopLaserSoundAction = stopLaserSound;
        StartCoroutine(Laser(duration, hasWarning, warningTime, playLaserSound, stopLaserSound));
    }

    /// <summary>
    /// Uses whatever damagePerSecond currently holds: the serialized value, or the damage from an
    /// earlier call.
    /// </summary>
    public void ShootLaser(float duration = -1f, bool hasWarning = false, float warningTime = 1f, Action playLaserSound = null, Action stopLaserSound = null)
    {
        ShootLaser(damagePerSecond, duration, hasWarning, warningTime, playLaserSound, stopLaserSound);
    }

    private Action StopLaserSoundAction = null;
    /// <summary>
    /// StopAllCoroutines ends Laser before its own cleanup runs, so this method hides the renderers
    /// and effects and stops the sound itself.
    /// </summary>
    public void CancelLaser()
    {
        StopAllCoroutines();
        shooting = false;
        laserWarningRenderer.enabled = false;
        lineRenderer.enabled = false;
        glowEffect.gameObject.SetActive(false);
        hitEffect.gameObject.SetActive(false);

        if (StopLaserSoundAction != null)
            StopLaserSoundAction();
        else
            InGameSound.Instance.LaserLaser(false);
    }

    private IEnumerator Laser(float duration, bool hasWarning = false, float warningTime = 1f, Action playLaserSound = null, Action stopLaserSound = null)
    {
        // Only exactly -1 means no time limit; with it the beam lasts until CancelLaser. Any other
        // negative value is treated as a duration and ends the beam after its first frame.
        var hasDuration = duration != -1f;
        if (hasWarning)
        {
            laserWarningRenderer.enabled = true;
            laserWarningRenderer.widthMultiplier = 0.5f;

            laserWarningRenderer.SetPosition(0, myTransform.position);
            laserWarningRenderer.SetPosition(1, Static.PointDistanceFromPoint(laserLength, myTransform.up, myTransform.position));

            // The width starts at 0.5 and drops by 0.5/warningTime each second, so warningTime 2
            // shrinks it by 0.25 per second and the warning lasts about 2 s; the endpoints are
            // refreshed each frame so the line follows the transform.
            do
            {
                laserWarningRenderer.SetPosition(0, myTransform.position);
                laserWarningRenderer.SetPosition(1, Static.PointDistanceFromPoint(laserLength, myTransform.up, myTransform.position));
                laserWarningRenderer.widthMultiplier -= (0.5f / warningTime) * Time.deltaTime;
                yield return null;
            } while (laserWarningRenderer.widthMultiplier > 0);

            // Restores the width so the next warning starts at 0.5 again.
            laserWarningRenderer.widthMultiplier = 0.5f;
            laserWarningRenderer.enabled = false;
        }

        glowEffect.gameObject.SetActive(true);
        hitEffect.gameObject.SetActive(true);
        // Sets a full-length beam for the first frame, before any hit test has run.
        var startPoint = (Vector2)myTransform.position;
        var endPoint = (Vector2)Static.PointDistanceFromPoint(laserLength, myTransform.up, startPoint);

        lineRenderer.SetPosition(0, startPoint);
        glowEffect.position = startPoint;

        lineRenderer.SetPosition(1, endPoint);
        hitEffect.position = endPoint;

        lineRenderer.enabled = true;
        if (playLaserSound != null)
            playLaserSound();
        else if (InGameSound.Instance != null)
            InGameSound.Instance.LaserLaser(true);

        // Each pass is checked after rendering. The centre ray is cast first, then the left edge,
        // then the right edge, and only the first of these that hits is used, so at most one
        // collider is handled per pass. Each ray is 10 units long and points the same way as the
        // beam.
        while (shooting)
        {
            yield return new WaitForEndOfFrame();

            startPoint = (Vector2)myTransform.position;
            endPoint = (Vector2)Static.PointDistanceFromPoint(laserLength, myTransform.up, startPoint);
            var hit = Physics2D.Raycast(startPoint, (endPoint - startPoint).normalized, 10f, collideMask.value);
            if (hit.collider != null)
            {
                LaserHitObject(hit, startPoint, ref endPoint);
            }
            else
            {
                hit = Physics2D.Raycast((Vector2)leftEdge.position, (endPoint - startPoint).normalized, 10f, collideMask.value);
                if (hit.collider != null)
                {
                    LaserHitObject(hit, startPoint, ref endPoint);
                }
                else
                {
                    hit = Physics2D.Raycast((Vector2)rightEdge.position, (endPoint - startPoint).normalized, 10f, collideMask.value);
                    if (hit.collider != null)
                    {
                        LaserHitObject(hit, startPoint, ref endPoint);
                    }
                }
            }

            lineRenderer.SetPosition(0, startPoint);
            glowEffect.position = startPoint;
            lineRenderer.SetPosition(1, endPoint);
            hitEffect.position = endPoint;

            // The remaining duration drops by Time.deltaTime per pass; for example, 1.5 s lasts
            // about 90 passes at 60 fps.
            if (hasDuration)
            {
                duration -= Time.deltaTime;
                if (duration <= 0)
                {
                    shooting = false;
                }
            }

            yield return null;
        }
        // Reached only when the loop ends by itself; CancelLaser handles cleanup when the
        // coroutine is stopped instead.
        if (stopLaserSound != null)
            stopLaserSound();
        else if (InGameSound.Instance != null)
            InGameSound.Instance.LaserLaser(false);
        lineRenderer.enabled = false;
        glowEffect.gameObject.SetActive(false);
        hitEffect.gameObject.SetActive(false);
    }
    /// <summary>
    /// The hit distance is measured from the beam's centre, even for edge rays, and the beam is
    /// shortened to that distance along up from startPoint; a hit 3 units away ends the beam 3
    /// units out. Enemies take damagePerSecond times deltaTime each pass, while the ship gets
    /// ShipGetHit on every pass; colliders with other tags only block the beam. Subclasses can
    /// override this.
    /// </summary>
    protected virtual void LaserHitObject(RaycastHit2D hit, Vector2 startPoint, ref Vector2 endPoint)
    {
        float distance = Vector3.Distance(hit.point, myTransform.position);
        endPoint = (Vector2)Static.PointDistanceFromPoint(distance, myTransform.up, startPoint);
        if (hit.collider.tag.Equals("Enemy"))
        {
            var enemy = hit.collider.GetComponent<BaseEnemy>();
            enemy.TakeDamage(damagePerSecond * Time.deltaTime);
        }
        else if (hit.collider.tag.Equals("Ship"))
        {
            hit.collider.GetComponent<ShipController>().ShipGetHit();
        }
    }
}
