/*
 * Draws lightning bolts with a LineRenderer, damages the struck target halfway through strikeTime,
 * and can chain from target to target. The StrikeOne and ChainLightning overloads accept either
 * transforms or fixed positions and start the Strike coroutine; while striking, FixedUpdate keeps
 * the line's ends on any moving transforms. A chain strike looks for a random enemy within
 * chainRange of the last target that it has not hit yet, and starts the next bolt until
 * strikeCount runs out. The bolt is animated by stepping the material's vertical texture offset
 * through rowCount rows. hitEnemies and strikeDone last across a whole chain until ResetLightning
 * clears them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Lightning : MonoBehaviour
{
    private Transform mytransform;
    public Transform myTransform
    {
        get
        {
            return mytransform;
        }
    }
    [SerializeField]
    protected float damage;
    [SerializeField]
    protected float strikeSpeed;
    [SerializeField]
    protected float chainRange;
    [SerializeField]
    protected float strikeTime;
    [SerializeField]
    protected float nextStrikeDelay;
    [SerializeField]
    private int rowCount;
    [SerializeField]
    protected LineRenderer lightning;
    [SerializeField]
    protected LayerMask enemyMask;
    [SerializeField]
    protected Transform[] lightningEffects;

    private float lightningOffset;
    /// <summary>
    /// A 1-based row index that cycles from 1 to rowCount; it is kept between animations, so the
    /// next one continues from the same row.
    /// </summary>
    private int lightningTexIndex = 1;
    public bool striking = false;
    /// <summary>
    /// Turns false when a strike starts and true again only in ResetLightning, so for a chain it
    /// stays false until the last hop ends.
    /// </summary>
    public bool strikeDone = true;
    public bool lightningAnimated = false;
    /// <summary>
    /// Stays null when a strike was given a position; FixedUpdate then leaves that end of the line
    /// where it is.
    /// </summary>
    private Transform strikeSource;
    private Transform strikeHit;
    private Vector3 lastSourcePosition;
    private Vector3 lastHitPosition;
    /// <summary>
    /// Targets already struck in the current chain, so a hop never returns to them; it is cleared
    /// by ResetLightning.
    /// </summary>
    private List<Transform> hitEnemies = new List<Transform>();

    private void Awake()
    {
        mytransform = GetComponent<Transform>();
        lightning = GetComponent<LineRenderer>();
    }
    private void Start()
    {
        // The height of one texture row; for example, rowCount 4 gives 0.25.
        lightningOffset = 1f / rowCount;
    }
    private void OnEnable()
    {
    }
    /// <summary>
    /// The target end follows only while the target's y is strictly between Static.MinY and
    /// Static.MaxY, so the bolt and hit effect stay put once the target leaves that band; inactive
    /// transforms are not followed either.
    /// </summary>
    private void FixedUpdate()
    {
        if (striking)
        {
            if (strikeSource && strikeSource.gameObject.activeSelf)
            {
                lightning.SetPosition(0, strikeSource.position);
            }
            if (strikeHit && strikeHit.gameObject.activeSelf)
            {
                if (strikeHit.position.y < Static.MaxY)
                {
                    if (strikeHit.position.y > Static.MinY)
                    {
                        lightningEffects[1].position = strikeHit.position;
                        lightning.SetPosition(1, strikeHit.position);
                    }
                }
            }
        }
    }

    public void SetDamage(float damage)
    {
        this.damage = damage;
    }

    /// <summary>
    /// Every strikeTime/rowCount seconds the next row is shown. With rowCount 4 and strikeTime 0.4
    /// it shows offsets 0.25, 0.5, 0.75 and 1.0 at 0.1 s intervals; when the index wraps to 1
    /// without loop, the flag clears, so one pass takes about strikeTime. With loop it goes on
    /// until something else clears lightningAnimated, for example ResetLightning, and then the line
    /// is hidden.
    /// </summary>
    private IEnumerator LightningAnimation(bool loop = false)
    {
        lightning.enabled = true;
        lightningAnimated = true;
        var delay = strikeTime / rowCount;
        do
        {
            var offset = lightning.material.mainTextureOffset;
            offset.y = lightningTexIndex * lightningOffset;
            lightning.material.mainTextureOffset = offset;
            lightningTexIndex = lightningTexIndex == rowCount ? 1 : lightningTexIndex + 1;
            if (lightningTexIndex == 1 && !loop)
            {
                lightningAnimated = false;
            }
            yield return new WaitForSeconds(delay);
        } while (lightningAnimated);
        lightning.enabled = false;
    }

    /// <summary>
    /// Folds the line to the origin without disabling it, and ends a strike or chain: it hides both
    /// effects, clears the hit list and raises strikeDone.
    /// </summary>
    public void ResetLightning()
    {
        lightning.SetPositions(new Vector3[2] { Vector3.zero, Vector3.zero});
        lightning.startColor = Color.white;
        lightning.endColor = Color.white;
        lightningTexIndex = 1;
        lightningAnimated = false;
        striking = false;
        lightningEffects[0].gameObject.SetActive(false);
        lightningEffects[1].gameObject.SetActive(false);
        hitEnemies.Clear();
        strikeDone = true;
    }

    /// <summary>
    /// Single-bolt overloads; where a position is given instead of a transform, null is passed, so
    /// that end stays fixed and a position target takes no damage.
    /// </summary>
    public void StrikeOne(Transform source, Transform target)
    {
        StartCoroutine(Strike(source, target, source.position, target.position));
    }
    public void StrikeOne(Transform source, Vector3 targetPosition)
    {
        StartCoroutine(Strike(source, null, source.position, targetPosition));
    }
    public void StrikeOne(Vector3 sourcePosition, Transform target)
    {
        StartCoroutine(Strike(null, target, sourcePosition, target.position));
    }
    public void StrikeOne(Vector3 sourcePosition, Vector3 targetPosition)
    {
        StartCoroutine(Strike(null, null, sourcePosition, targetPosition));
    }

    /// <summary>
    /// strikeCount counts this bolt too, so 1 strikes once and 3 allows up to two hops.
    /// </summary>
    public void ChainLightning(Transform source, Transform target, int strikeCount, bool animateLightning = true)
    {
        StartCoroutine(Strike(source, target, source.position, target.position, strikeCount, animateLightning));
    }
    public void ChainLightning(Transform source, Vector3 targetPosition, int strikeCount, bool animateLightning = true)
    {
        StartCoroutine(Strike(source, null, source.position, targetPosition, strikeCount, animateLightning));
    }
    public void ChainLightning(Vector3 sourcePosition, Transform target, int strikeCount, bool animateLightning = true)
    {
        StartCoroutine(Strike(null, target, sourcePosition, target.position, strikeCount, animateLightning));
    }
    public void ChainLightning(Vector3 sourcePosition, Vector3 targetPosition, int strikeCount, bool animateLightning = true)
    {
        StartCoroutine(Strike(null, null, sourcePosition, targetPosition, strikeCount, animateLightning));
    }

    /// <summary>
    /// Call when strike created
    /// </summary>
    private IEnumerator CheckHit(Transform target,float delay)
    {
        yield return new WaitForSeconds(delay);
        if (target != null&& target.gameObject.activeSelf)
        {
            if (target.tag.Equals("Enemy"))
            {
                var enemy = target.GetComponent<BaseEnemy>();
                enemy.TakeDamage(damage);
            }
            if (target.tag.Equals("Ship"))
            {
                target.GetComponent<ShipController>().ShipGetHit();
            }
        }
    }
    /// <summary>
    /// A single bolt shows the line and hit effect, schedules damage at half of strikeTime, and
    /// animates one pass, or just waits strikeTime if an animation is already running. It then
    /// hides the hit effect, waits nextStrikeDelay and resets.
    /// </summary>
    private IEnumerator Strike(Transform source, Transform target, Vector3 sourcePosition, Vector3 targetPosition)
    {
        striking = true;
        strikeDone = false;
        lightning.enabled = true;

        strikeSource = source;
        strikeHit = target;
        lightningEffects[1].gameObject.SetActive(true);

        lightningEffects[1].position = targetPosition;
        hitEnemies.Add(target);

        // Bolts shorter than 2.5 units are drawn at 0.65 width, so a 2-unit bolt is thinner than a
        // 4-unit one at 1.
        lightning.widthMultiplier = Vector3.Distance(sourcePosition, targetPosition) < 2.5f ? 0.65f : 1f;
        lightning.SetPosition(0, sourcePosition);
        lightning.SetPosition(1, targetPosition);
        StartCoroutine(CheckHit(target, strikeTime / 2f));
        InGameSound.Instance.LightningSound();
        // A running animation is not restarted, since a second one would advance the same shared
        // row index.
        if (!lightningAnimated)
        {
            yield return StartCoroutine(LightningAnimation(false));
        }
        else
        {
            yield return new WaitForSeconds(strikeTime);
        }

        striking = false;
        lightningEffects[1].gameObject.SetActive(false);
        
        yield return new WaitForSeconds(nextStrikeDelay);
        ResetLightning();
    }

    /// <summary>
    /// Same steps as the single strike, plus the optional chain hop at the end; lightningLoop is
    /// never set by the overloads here.
    /// </summary>
    private IEnumerator Strike(Transform source,Transform target, Vector3 sourcePosition, Vector3 targetPosition, int strikeCount, bool animateLightning = true, bool lightningLoop = false)
    {
        striking = true;
        strikeDone = false;
        lightning.enabled = true;

        lightningEffects[1].gameObject.SetActive(true);
        lightningEffects[1].position = targetPosition;
        strikeSource = source;
        strikeHit = target;
        hitEnemies.Add(target);

        lightning.widthMultiplier = Vector3.Distance(sourcePosition, targetPosition) < 2.5f ? 0.65f : 1f;
        lightning.SetPosition(0, sourcePosition);
        lightning.SetPosition(1, targetPosition);
        StartCoroutine(CheckHit(target, strikeTime / 2f));
        InGameSound.Instance.LightningSound();
        if (animateLightning)
        {
            if (!lightningAnimated)
            {
                yield return StartCoroutine(LightningAnimation(lightningLoop));
            }
            else
            {
                yield return new WaitForSeconds(strikeTime);
            }
        }
        else
        {
            // Without animation, one random row from 1 to rowCount is held for the whole strike;
            // the integer Random.Range leaves out its upper bound, hence rowCount + 1.
            var offset = lightning.material.mainTextureOffset;
            offset.y = Random.Range(1, rowCount + 1) * lightningOffset;
            lightning.material.mainTextureOffset = offset;
            yield return new WaitForSeconds(strikeTime);
        }

        striking = false;
        lightningEffects[1].gameObject.SetActive(false);

        yield return new WaitForSeconds(nextStrikeDelay);
        // The search is centred on the position where this bolt landed, not where the target is
        // now. The colliders are shuffled so the first eligible one is a random pick, skipping
        // enemies already hit or outside the MinY and MaxY band.
        if (strikeCount > 1)
        {
            var enemyColliders = Physics2D.OverlapCircleAll(targetPosition, chainRange, enemyMask.value);
            Static.Shuffle(enemyColliders);
            var isFind = false;
            for (var i = 0; i < enemyColliders.Length; i++)
            {
                var enemyTf = enemyColliders[i].transform;
                if (!hitEnemies.Contains(enemyTf))
                {
                    if (enemyTf.position.y < Static.MaxY)
                    {
                        if (enemyTf.position.y > Static.MinY)
                        {
                            source = target;
                            target = enemyTf;
                            isFind = true;
                            break;
                        }
                    }
                }
            }
            // The next hop starts from the old target if it is still active, otherwise from this
            // bolt's landing point. The new coroutine carries hitEnemies forward, because this one
            // ends without resetting.
            if (isFind)
            {
                if (source != null && source.gameObject.activeSelf)
                {
                    ChainLightning(source, target, strikeCount - 1, animateLightning);
                }
                else
                {
                    ChainLightning(targetPosition, target, strikeCount - 1, animateLightning);
                }
            }
            else
            {
                // No eligible enemy is in range, so the chain ends here with fewer bolts than
                // strikeCount allowed.
                ResetLightning();
            }
        }
        else
        {
            ResetLightning();
        }
    }
}
