/*
 * Drives a respawning meteor enemy: a rotating stone (child 0) over a UbhRandomShot spread gun
 * (child 1), with a pooled charge effect parented at its center. A lethal hit, ShootAndExplode or
 * Explode makes it dormant (stone hidden, collider off, Available false). Except after Explode, a
 * Revive coroutine then waits respawnCoolDown, flies it back in from 15 units out and refills
 * health. Callers set stats with SetProp, check Explodeable, then call ShootAndExplode.
 */
using DG.Tweening;
using UnityEngine;
using UbhUtility;
using System.Collections;

public class NoxMeteor : BaseEnemy
{
    [SerializeField]
    int[] rotateRange;
    [SerializeField]
    float rotateSpeed;
    [SerializeField]
    ParticleSystem chargeEffect;

    UbhRandomShot randomShot;
    Transform stone;
    Vector3 myLocalPosition;
    bool available;
    public bool Available
    {
        get { return available; }
        set { available = value; }
    }
    float maxX;

    public float respawnCoolDown = 10f;

    protected override void Awake()
    {
        base.Awake();

        stone = myTransform.GetChild(0);
        randomShot = myTransform.GetChild(1).GetComponent<UbhRandomShot>();
        // A meteor more than 4.5 from its parent's origin gets maxX 0, so Explodeable needs it
        // left of world x 0; local (5, 0, 0) is 5 away and gives 0, while (3, 0, 0) uses
        // Static.MaxX.
        maxX = Vector3.Distance(myTransform.localPosition, Vector3.zero) > 4.5f ? 0f : Static.MaxX;

        var middleEffect = Pooling.Instance.SpawnObject("BlackHole_Meteor_Transform", myTransform.position, true, "Effects/");
        middleEffect.transform.SetParent(myTransform);
        middleEffect.transform.localPosition = Vector3.zero;
        // The pooled effect spawned above replaces any chargeEffect assigned in the inspector.
        chargeEffect = middleEffect.GetComponent<ParticleSystem>();
    }
    protected override void Start()
    {
        base.Start();
    }

    private void Update()
    {
        stone.Rotate(new Vector3(0, 0, rotateSpeed * Time.deltaTime));
    }

    private void OnEnable()
    {
        var color = flashRenderer.color;
        color.a = 0;
        flashRenderer.color = color;

        // int Random.Range excludes its upper bound, so rotateRange {30, 90} gives a speed from 30
        // to 89; with fewer than two entries the previous speed is kept.
        if (rotateRange.Length > 1)
            rotateSpeed = Random.Range(rotateRange[0], rotateRange[1]);
    }
    /// <summary>
    /// This empty override, like the one for Die, keeps the base implementation from running, so a
    /// killed meteor goes dormant in TakeDamage instead of being removed.
    /// </summary>
    protected override void OnDisable()
    {
    }
    protected override void OnBecameVisible()
    {
        inScreen = true;
    }
    protected override void OnBecameInvisible()
    {
        inScreen = false;
    }
    public override void Die(bool killed = true)
    {
    }
    public override void TakeDamage(float damage)
    {
        HitFlash();
        InGameSound.Instance.MiniBossGetHit();

        // When health.TakeDamage returns true the meteor goes dormant; StopAllCoroutines cancels a
        // pending charge or an earlier Revive, so only one revive is pending.
        if (health.TakeDamage(damage))
        {
            Pooling.Instance.ReturnObject(explodeEffectName, Pooling.Instance.SpawnObject(explodeEffectName, myTransform.position, true, "Effects/"), 1.5f);
            stone.gameObject.SetActive(false); boxCollider.enabled = false; available = false;
            chargeEffect.Stop();
            StopAllCoroutines();
            StartCoroutine(Revive());
        }
    }
    /// <summary>
    /// Current and max health get the same value, so the meteor starts full and Revive refills it
    /// to that value.
    /// </summary>
    public void SetProp(float meteorHealth, float explodeMeteorMinSpeed, float explodeMeteorMaxSpeed, int meteorCount)
    {
        health.SetHealth(meteorHealth);
        health.SetMaxHealth(meteorHealth);
        randomShot._RandomSpeedMin = explodeMeteorMinSpeed;
        randomShot._RandomSpeedMax = explodeMeteorMaxSpeed;
        randomShot._BulletNum = meteorCount;
    }
    IEnumerator Revive()
    {
        yield return new WaitForSeconds(respawnCoolDown);
        // Before flying back in, Revive waits until the meteor is at or above its parent's height.
        if (myTransform.position.y < myTransform.parent.position.y)
        {
            yield return new WaitUntil(() => { return myTransform.position.y >= myTransform.parent.position.y; });
        }
        ToPosition();
        health.SetHealth(health.MaxHealth);
    }

    public void ToPosition()
    {
        myLocalPosition = myTransform.localPosition;

        // The meteor starts 15 units out along the direction of its local position and tweens back
        // to the saved spot over 2 s; collider and Available stay off until the tween completes.
        myTransform.localPosition = Static.PointDistanceFromPoint(15f, myTransform.localPosition.normalized, myLocalPosition);
        gameObject.SetActive(true);
        stone.gameObject.SetActive(true); boxCollider.enabled = false; available = false;

        myTransform.DOLocalMove(myLocalPosition, 2).OnComplete(() =>
        {
            boxCollider.enabled = true; available = true;
        });
    }

    public void Explode()
    {
        chargeEffect.Stop();
        StopAllCoroutines();
        Pooling.Instance.ReturnObject(explodeEffectName, Pooling.Instance.SpawnObject(explodeEffectName, myTransform.position, true, "Effects/"), 1.5f);
        stone.gameObject.SetActive(false); boxCollider.enabled = false; available = false;
    }
    public bool Explodeable()
    {
        // All four must hold: on screen, left of maxX, not dormant or flying in, and the
        // GameObject active.
        return (inScreen && myTransform.position.x < maxX && available && gameObject.activeSelf);
    }
    public void ShootAndExplode()
    {
        StartCoroutine(ChargeAndExplode());
    }
    IEnumerator ChargeAndExplode()
    {
        // A 0.8 s charge comes before the spread; afterwards the meteor goes dormant and revives
        // as after a lethal hit.
        chargeEffect.Play();
        yield return new WaitForSeconds(0.8f);
        randomShot.Shot();
        stone.gameObject.SetActive(false); boxCollider.enabled = false; available = false;
        StartCoroutine(Revive());
    }
}
