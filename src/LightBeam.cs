/*
 * Makes a timed strike out of three line renderers. A warning line widens, then the beam and
 * lightning lines are shown for strikeTime while an overlap box deals damage on every physics
 * step, and then both lines fade out before ResetBeam restores them. One Strike overload fires a
 * fixed beam of beamLength from the source's position along a given direction. The other stretches
 * between two transforms and follows them on every step. striking is true from Strike until
 * ResetBeam, and Cancel cuts any strike short.
 */
using System.Collections;
using UnityEngine;
public class LightBeam : MonoBehaviour
{
    [SerializeField]
    private float damage;
    [SerializeField]
    private float beamLength;
    [SerializeField]
    private float warningWidth;
    [SerializeField]
    private float lightningWidth;
    [SerializeField]
    private float beamWidth;
    [SerializeField]
    private float warningTime;
    [SerializeField]
    private float strikeTime;
    [SerializeField]
    private float beamFadeTime;
    [SerializeField]
    private float lightFadeTime;
    [SerializeField]
    private LineRenderer warning;
    [SerializeField]
    private LineRenderer beam;
    [SerializeField]
    private LineRenderer lightning;
    [SerializeField]
    private LayerMask collideMask;

    /// <summary>
    /// Raised by Strike and cleared only by ResetBeam, so callers can poll it to know when a strike
    /// has fully faded.
    /// </summary>
    [HideInInspector]
    public bool striking;

    /// <summary>
    /// The start point and end point are taken once, when the coroutine starts, so moving the
    /// source afterwards does not move this beam.
    /// </summary>
    public void Strike(Transform source, Vector2 direction)
    {
        striking = true;
        StartCoroutine(StrikeAhead(source, direction));
    }

    /// <summary>
    /// Both ends follow the transforms for the whole strike; with hasWarning false the widening
    /// warning is skipped.
    /// </summary>
    public void Strike(Transform source, Transform destination, bool hasWarning = true)
    {
        striking = true;
        StartCoroutine(StrikeFromTo(source, destination, hasWarning));
    }

    /// <summary>
    /// The fade lowers the colours' alpha, so ResetBeam has to run here as well, or the next strike
    /// would start see-through.
    /// </summary>
    public void Cancel()
    {
        StopAllCoroutines();
        ResetBeam();
    }

    /// <summary>
    /// Sets the colours back to opaque white so the next fade starts from alpha 1.
    /// </summary>
    private void ResetBeam()
    {
        warning.enabled = false;
        beam.enabled = false;
        beam.startColor = Color.white;
        beam.endColor = Color.white;
        lightning.enabled = false;
        lightning.startColor = Color.white;
        lightning.endColor = Color.white;
        striking = false;
    }

    private IEnumerator StrikeFromTo(Transform source, Transform destination, bool hasWarning)
    {
        var startPoint = (Vector2)source.position;
        var endPoint = (Vector2)destination.position;

        lightning.enabled = true;

        lightning.SetPositions(new Vector3[2] { source.position, destination.position});
        // The lightning line stays thin (0.1) during the warning and widens to lightningWidth once
        // the strike starts.
        lightning.widthMultiplier = 0.1f;

        if (hasWarning)
        {
            warning.enabled = true;
            warning.SetPositions(new Vector3[2] { source.position, destination.position});

            lightning.SetPositions(new Vector3[2] { source.position, destination.position});

            // The warning widens linearly from 0.1 to warningWidth over warningTime; for example,
            // 1.1 over 0.5 s grows it by 2 per second. As a do-while, it runs at least one frame
            // even if warningWidth is 0.1 or less.
            var warningW = 0.1f;
            var warningGrowthPerSecond = (warningWidth - warningW) / warningTime;
            do
            {
                warning.widthMultiplier = warningW;
                warningW += warningGrowthPerSecond * Time.deltaTime;
                yield return null;
            } while (warningW < warningWidth);
            warning.enabled = false;
        }

        lightning.widthMultiplier = lightningWidth;
        beam.enabled = true;
        beam.widthMultiplier = beamWidth;
        // The countdown uses fixedDeltaTime per physics step. With strikeTime 0.5 and a step of
        // 0.02 there are 25 checks, and each one deals the full damage value to every enemy in the
        // box.
        var checkTime = strikeTime;

        do
        {
            beam.SetPositions(new Vector3[2] { source.position, destination.position });
            lightning.SetPositions(new Vector3[2] { source.position, destination.position});
            DetectHit(source, destination);
            checkTime -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        } while (checkTime > 0);

        // Each alpha drops at 1/fadeTime per second from its current value; the loop stops as soon
        // as either line reaches zero, so the shorter fade time ends both.
        var beamColor = beam.startColor;
        var lightningColor = lightning.startColor;
        var beamFadePerSecond = 1f / beamFadeTime;
        var lightningFadePerSecond = 1f / lightFadeTime;
        do
        {
            beam.SetPositions(new Vector3[2] { source.position, destination.position });
            lightning.SetPositions(new Vector3[2] { source.position, destination.position });
            if (beamColor.a > 0)
            {
                beamColor.a -= beamFadePerSecond * Time.deltaTime;
                beam.startColor = beamColor;
                beam.endColor = beamColor;
            }
            if (lightningColor.a > 0)
            {
                lightningColor.a -= lightningFadePerSecond * Time.deltaTime;
                lightning.startColor = lightningColor;
                lightning.endColor = lightningColor;
            }
            yield return null;
        } while (beamColor.a > 0 && lightningColor.a > 0);

        ResetBeam();
    }

    private IEnumerator StrikeAhead(Transform source, Vector2 direction)
    {
        var startPoint = (Vector2)source.position;
        // The box rotation comes from the source's z rotation, not from direction, so the two need
        // to agree for the hit box to line up with the drawn beam.
        var startAngle = 180 - source.eulerAngles.z;
        // The far end is beamLength away from the source along direction.
        var endPoint = (Vector2)Static.PointDistanceFromPoint(beamLength, direction, startPoint);

        lightning.enabled = true;

        lightning.SetPositions(new Vector3[2] { startPoint, endPoint});
        lightning.widthMultiplier = 0.1f;

        warning.enabled = true;
        warning.SetPositions(new Vector3[2] { startPoint, endPoint});

        var warningW = 0.1f;
        var warningGrowthPerSecond = (warningWidth - warningW) / warningTime;
        do
        {
            warning.widthMultiplier = warningW;
            warningW += warningGrowthPerSecond * Time.deltaTime;
            yield return null;
        } while (warningW < warningWidth);
        warning.enabled = false;

        lightning.widthMultiplier = lightningWidth;
        beam.enabled = true;
        beam.SetPositions(new Vector3[2] { startPoint, endPoint});
        beam.widthMultiplier = beamWidth;
        var checkTime = strikeTime;

        do
        {
            // Hits are tested against the points taken at launch, matching the fixed beam that is
            // drawn.
            DetectHit(startPoint, direction, startAngle);
            checkTime -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        } while (checkTime > 0);

        var beamColor = beam.startColor;
        var lightningColor = lightning.startColor;
        var beamFadePerSecond = 1f / beamFadeTime;
        var lightningFadePerSecond = 1f / lightFadeTime;
        do
        {
            if (beamColor.a > 0)
            {
                beamColor.a -= beamFadePerSecond * Time.deltaTime;
                beam.startColor = beamColor;
                beam.endColor = beamColor;
            }
            if (lightningColor.a > 0)
            {
                lightningColor.a -= lightningFadePerSecond * Time.deltaTime;
                lightning.startColor = lightningColor;
                lightning.endColor = lightningColor;
            }
            yield return null;
        } while (beamColor.a > 0 && lightningColor.a > 0);

        ResetBeam();
    }

    /// <summary>
    /// The box is centred halfway along the beam, beamLength long and 80% of beamWidth wide (width
    /// 1 gives 0.8), and rotated by angle degrees. Each overlapping collider is handled once per
    /// call: Ship takes priority over Enemy, and enemies take the full damage each time.
    /// </summary>
    private void DetectHit(Vector2 start, Vector2 direction, float angle)
    {
        var collideObjects = Physics2D.OverlapBoxAll(Static.PointDistanceFromPoint(beamLength / 2, direction, start), new Vector2(beamWidth - (0.20f * beamWidth), beamLength), angle);
        for (var i = 0; i < collideObjects.Length; i++)
        {
            if (collideObjects[i].tag.Equals("Ship"))
            {
                collideObjects[i].GetComponent<ShipController>().ShipGetHit();
            }
            else if (collideObjects[i].tag.Equals("Enemy"))
            {
                var enemy = collideObjects[i].GetComponent<BaseEnemy>();
                enemy.TakeDamage(damage);
            }
        }
    }
    /// <summary>
    /// The box length and angle are rebuilt from the transforms on every call. For source (0,0) and
    /// destination (3,4) the box is centred at (1.5,2), is 5 long, and is turned about 36.87° from
    /// up. Vector3.Angle is unsigned, so Static.AngleDir picks the sign: a negative result keeps
    /// the angle positive, anything else negates it.
    /// </summary>
    private void DetectHit(Transform source, Transform destination)
    {
        var direction = (Vector2)(destination.position - source.position);
        var angle = Vector3.Angle(Vector3.up, direction) * (Static.AngleDir((Vector2)Vector3.up, direction) < 0 ? 1 : -1);
        var position = new Vector3((destination.position.x + source.position.x) / 2, (destination.position.y + source.position.y) / 2);
        var collideObjects = Physics2D.OverlapBoxAll(position, new Vector2(beamWidth - (0.20f * beamWidth), direction.magnitude), angle);
        for (var i = 0; i < collideObjects.Length; i++)
        {
            if (collideObjects[i].tag.Equals("Ship"))
            {
                collideObjects[i].GetComponent<ShipController>().ShipGetHit();
            }
            else if (collideObjects[i].tag.Equals("Enemy"))
            {
                var enemy = collideObjects[i].GetComponent<BaseEnemy>();
                enemy.TakeDamage(damage);
            }
        }
    }
}
