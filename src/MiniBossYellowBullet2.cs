/*
 * Watches the bullet each physics step until it first crosses the play-area edge, then pins it.
 * Pinning adds one to a shared bullet count on MiniBossCheckInAttack3, stops the coroutines of any
 * attached UbhBullet, resets the bullet through Setup with a zero vector, and destroys it with a
 * shard effect ten seconds later. The bullet is also destroyed once Static.miniBossYellowIsDestroy
 * becomes true. Each check has its own flag, so it fires once.
 */
using System.Collections;
using UnityEngine;

public class MiniBossYellowBullet2 : Bullet {
    BoxCollider2D boxCollider2D;
    float xEdge;
    float yEdge;
    private bool checkBounce;
    private bool checkBossIsDestroy;
    protected override void Awake() {
        mytransform = GetComponent<Transform>();
    }
    void Start() {
        // The 0.15 margin moves the trigger line inside the bounds; with MaxX 5, xEdge is 4.85, so
        // x = 4.9 pins the bullet.
        xEdge = Static.MaxX - 0.15f;
        yEdge = Static.MaxY - 0.15f;
        checkBounce = true;
        checkBossIsDestroy = true;
    }

    protected override void FixedUpdate() {
        if (checkBounce) {
            Bounce(transform.position);
        }
        if (checkBossIsDestroy && Static.miniBossYellowIsDestroy == true) {
            checkBossIsDestroy = false;
            DestroyBullet();
        }
    }
    

    void Bounce(Vector2 position) {
        bool hasBounce = false;
        if (position.x < -xEdge || position.x > xEdge) {
            hasBounce = true;
        }
        if (position.y < -yEdge || position.y > yEdge) {
            hasBounce = true;
        }
        if (hasBounce) {

            checkBounce = false;
            StartPin();
        }
    }

    void StartPin() {
        // Counted even when no UbhBullet is attached; attack 3 is marked over once the count
        // reaches SUM_BULLET.
        MiniBossCheckInAttack3.COUNT_BULLET++;
        UbhBullet ubhBullet = transform.GetComponent<UbhBullet>();

        if (ubhBullet != null) {
            if (MiniBossCheckInAttack3.COUNT_BULLET >= MiniBossCheckInAttack3.SUM_BULLET) {
                MiniBossCheckInAttack3.inAttack3 = false;
            }
            ubhBullet.StopAllCoroutines();
        }
        Setup(new Vector2(0,0), 0, 1f);
        StartCoroutine(DelayAction(10f, () => {
            DestroyBullet();
        }));

    }

    public override void HitEnemy(BaseEnemy enemy = null) {
    }


    private void DestroyBullet() {
        ParticleSystem fx_destroy = Pooling.Instance.SpawnObject("MiniBossYellow_Shard_Destroy", myTransform.position, true, "Effects/").GetComponent<ParticleSystem>();
        fx_destroy.Play();
        gameObject.SetActive(false);
        Destroy(gameObject);
    }


    IEnumerator DelayAction(float dTime, System.Action callback) {
        yield return new WaitForSeconds(dTime);
        callback();
    }

}
