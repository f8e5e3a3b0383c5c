/*
 * Shard bullet for the yellow miniboss. It flies until its position first passes the bounce edges,
 * then counts itself toward the shard attack, clears MiniBossCheckInAttack3.inAttack3 once enough
 * shards have done so, and is destroyed 10 s later. It is also destroyed as soon as
 * Static.miniBossYellowIsDestroy is set.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MiniBossYellowBullet : Bullet
{
    #region FIEDL
    private BoxCollider2D boxCollider2D;
    private float xEdge;
    private float yEdge;
    private bool checkBounce;
    private bool checkBossIsDestroy;
    #endregion

    #region OVERRIDE METHOD
    protected override void Awake()
    {
        // base.Awake is not called; only the transform is cached.
        mytransform = GetComponent<Transform>();
    }
    #endregion

    #region UNITY LIFE CYCLE
    void Start()
    {
        // The edges sit 0.15 inside the positive bounds and are mirrored for the negative side.
        // Example: MaxX 3 gives xEdge 2.85, so x = -2.9 counts as past the edge.
        xEdge = Static.MaxX - 0.15f;
        yEdge = Static.MaxY - 0.15f;
        checkBounce = true;
        checkBossIsDestroy = true;
        // DOTween grows the scale to 1 over 3 s.
        transform.DOScale(new Vector3(1f, 1f, 1f), 3f);
    }

    protected override void FixedUpdate()
    {
        if (checkBounce)
            Bounce(transform.position);
        // checkBossIsDestroy makes this destroy run only once.
        if (checkBossIsDestroy && Static.miniBossYellowIsDestroy)
        {
            checkBossIsDestroy = false;
            DestroyBullet();
        }
    }
    #endregion

    #region METHOD
    private void Bounce(Vector2 position)
    {
        bool check = false;
        if (position.x < -xEdge || position.x > xEdge)
        {
            check = true;
        }

        if (position.y < -yEdge || position.y > yEdge)
        {
            check = true;
        }

        if (check)
        {
            // Cleared first so that StartPin runs once per bullet.
            checkBounce = false;
            StartPin();
        }
    }

    private void StartPin()
    {
        // Counted even when no UbhBullet is found, though only bullets that have one can clear the
        // flag.
        MiniBossCheckInAttack3.COUNT_BULLET++;
        var bullet = transform.GetComponent<UbhBullet>();//GET COMPONENT
        if (bullet != null)
        {
            if (MiniBossCheckInAttack3.COUNT_BULLET >= MiniBossCheckInAttack3.SUM_BULLET)
            {
                MiniBossCheckInAttack3.inAttack3 = false;
            }

            // Stops the coroutines running on the UbhBullet component.
            bullet.StopAllCoroutines();
        }
        Setup(new Vector2(0, 0), 0, 1f);
        StartCoroutine(DelayAction(10f, () => { DestroyBullet(); }));
    }

    public override void HitEnemy(BaseEnemy enemy = null) { }

    private void DestroyBullet()
    {
        var fxDestroy = Pooling.Instance.SpawnObject("MiniBossYellow_Shard_Destroy", myTransform.position, true, "Effects/").GetComponent<ParticleSystem>();
        fxDestroy.Play();
        gameObject.SetActive(false);
        // The bullet is destroyed rather than returned to a pool.
        Destroy(gameObject);
    }
    #endregion

    #region HELPER METHOD
    private IEnumerator DelayAction(float dTime, System.Action callback)
    {
        yield return new WaitForSeconds(dTime);
        callback.Invoke();
    }
    #endregion
}
