/*
 * Runs a boss blade that rides on its parent until thrown, then moves straight down by itself each
 * physics step. Throw detaches it and allows three downward passes. The first two wrap it to the
 * top above the player's ship, and the third puts it above the parent and tweens it back to its
 * saved local position. On return it sets bladeReady, shows the parent sprite again, calls
 * VisionBehavior.BladeComeBack and fades its glow. TurnBack cuts a throw short or resets the blade
 * in place.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class VisionBlade : Bullet
{
    private bool throwing;

    [SerializeField] private VisionBehavior visionBehavior;
    [SerializeField] private Transform parent;
    [SerializeField] private SpriteRenderer mySprite;
    [SerializeField] private SpriteRenderer parentSprite;

    [SerializeField] private GameObject bladeTrail;
    [SerializeField] private GameObject bladeHeadHeat;
    [SerializeField] private TrailRenderer trail;

    /// <summary>
    /// Saved by Throw. Both return tweens move back to it after re-parenting.
    /// </summary>
    private Vector3 lastLocalPosition;

    public bool bladeReady = true;

    private float minY;
    private float maxY;

    private int teleTimes = 0;

    private void Start()
    {
        minY = Static.MinY;
        maxY = Static.MaxY;

        // Widened by 2 units each way, so the blade wraps only once well past Static.MinY and
        // reappears above Static.MaxY.
        minY -= 2;
        maxY += 2;
    }

    protected override void FixedUpdate()
    {
        if (throwing)
        {
            Vector3 pos = myTransform.position;

            // direction already holds speed × fixedDeltaTime from Throw. Speed 12 at a 0.02 s step
            // moves 0.24 units.
            pos += direction;

            myTransform.position = pos;

            if (pos.y < minY)
            {
                // Throw sets 3: the first pass leaves 2 and the second leaves 1, and both wrap
                // above the ship. The third reaches 0 and returns the blade.
                teleTimes--;
                if (teleTimes <= 0)
                {
                    pos = new Vector3(parent.position.x, maxY, 0);
                    myTransform.position = pos;
                    // Clearing the trail stops it from streaking across the jump.
                    trail.Clear();
                    throwing = false;
                    myTransform.SetParent(parent);
                    myTransform.DOLocalMove(lastLocalPosition, 1f).OnComplete(() =>
                    {
                        bladeReady = true;
                        parentSprite.enabled = true;
                        visionBehavior.BladeComeBack();
                        bladeTrail.SetActive(false);
                        bladeHeadHeat.SetActive(false);
                        StartCoroutine(Glowing(false, 0.5f));
                    });
                }
                else
                {
                    pos = new Vector3(GameController.Instance.ShipTransform.position.x, maxY, 0);
                    myTransform.position = pos;
                    trail.Clear();
                }
            }
        }
    }

    public override void HitEnemy(BaseEnemy enemy = null)
    {

    }

    public void BladePrepairtoThrow(float time)
    {
        bladeTrail.SetActive(true);
        StartCoroutine(Glowing(true, time));
    }

    IEnumerator Glowing(bool on, float time)
    {
        Color c = mySprite.color;
        // Alpha moves at 1/time per second from its current value, so 0.5 s gives 2 per second.
        // After the loop it is set to exactly 1 or 0, since the last frame overshoots.
        float glowSpeed = 1 / time;

        if (on)
        {
            do
            {
                c.a += glowSpeed * Time.deltaTime;
                mySprite.color = c;
                yield return null;
            } while (c.a < 1);
            c.a = 1;
        }
        else
        {
            do
            {
                c.a -= glowSpeed * Time.deltaTime;
                mySprite.color = c;
                yield return null;
            } while (c.a > 0);
            c.a = 0;
        }

        mySprite.color = c;
    }

    public void Throw(float speed)
    {
        direction = Vector3.down * speed * Time.fixedDeltaTime;
        lastLocalPosition = myTransform.localPosition;
        myTransform.SetParent(null);

        throwing = true;
        bladeReady = false;
        teleTimes = 3;
        parentSprite.enabled = false;
        bladeHeadHeat.SetActive(true);
    }

    public void TurnBack()
    {
        // Stops any glow still running before a new fade starts.
        StopAllCoroutines();
        // Mid-throw the blade returns in 0.25 s instead of 1 s. Otherwise it is reset where it is,
        // with a 0.3 s fade.
        if (throwing && !bladeReady)
        {
            throwing = false;
            myTransform.SetParent(parent);
            bladeHeadHeat.SetActive(false);
            myTransform.DOLocalMove(lastLocalPosition, 0.25f).OnComplete(() =>
            {
                bladeReady = true;
                parentSprite.enabled = true;
                visionBehavior.BladeComeBack();
                StartCoroutine(Glowing(false, 0.5f));
                bladeTrail.SetActive(false);
            });
        }
        else
        {
            bladeHeadHeat.SetActive(false);
            bladeReady = true;
            parentSprite.enabled = true;
            StartCoroutine(Glowing(false, 0.3f));
            bladeTrail.SetActive(false);
        }
    }
}
