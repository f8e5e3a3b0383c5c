/*
 * Moves an Overlord bullet in a straight line at a speed that decays toward a floor. When it
 * leaves the screen bounds, or HitEnemy is called, it spawns a ring hazard and destroys itself. A
 * static counter, shared by these bullets and reset by each SetMoveBullet, decides which bursts
 * play a sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OverlordBullet : Bullet
{
    public static int countOverlordBoom;
    const int MIN_SPEED = 2, MAX_SPEED = 15;
    [HideInInspector] public float accelSpeed, speed;
    BoxCollider2D boxCollider2D;
    float xEdge, yEdge;
    bool canMove;
    Vector3 moveDirection;
    int SUM_BULLET;
    public void SetMoveBullet(Vector3 dir, int sumbullet)
    {
        moveDirection = dir;
        accelSpeed = -3;
        speed = 10;
        canMove = true;
        SUM_BULLET = sumbullet;
        countOverlordBoom = 0;
    }

    protected override void Awake()
    {
        mytransform = GetComponent<Transform>();
    }

    private void Start()
    {
        xEdge = Static.MaxX - 0.15f;
        yEdge = Static.MaxY - 0.15f;
    }

    protected override void FixedUpdate()
    {
        BurstAtEdge(myTransform.position);
        if (canMove)
        {
            // Speed starts at 10 and drops by 3 per second, so after about 2.7 s it stays at the
            // MIN_SPEED floor of 2.
            speed += accelSpeed * Time.deltaTime;
            if (speed < MIN_SPEED)
            {
                speed = MIN_SPEED;
            }
            else if (speed > MAX_SPEED)
            {
                speed = MAX_SPEED;
            }
            myTransform.position += moveDirection * speed * Time.deltaTime;
        }
    }

    private void BurstAtEdge(Vector2 position)
    {
        bool shouldBoom = false;
        if (position.x < -xEdge || position.x > xEdge)
        {
            shouldBoom = true;
        }
        if (position.y < -yEdge || position.y > yEdge)
        {
            shouldBoom = true;
        }

        if (shouldBoom)
        {
            StartBoom();
        }
    }

    void StartBoom()
    {
        // StartCoroutine runs the body up to its first yield at once, so the ring spawns and the
        // count updates before the object is deactivated and destroyed.
        StartCoroutine(SpawnBoomBullet1());
        gameObject.SetActive(false);
        Destroy(gameObject);
    }
    

    IEnumerator SpawnBoomBullet1()
    {
        ToxicZone toxicZone = Pooling.Instance.SpawnObject("OverlordBulletRing", "Bullets/").GetComponent<ToxicZone>();
        toxicZone.myTransform.position = transform.position;
        toxicZone.StartFloating(Vector3.down, 0, true, 0, 0.5f);
        countOverlordBoom++;
        // With SUM_BULLET 20, the sound plays on bursts 1, 10 and 20; integer division makes
        // SUM_BULLET 5 use bursts 1, 2 and 5.
        if (countOverlordBoom == 1 || countOverlordBoom == SUM_BULLET / 2 ||
            countOverlordBoom == SUM_BULLET)
        {
            InGameSound.Instance.BossPartExplode();
        }
        yield return new WaitForSeconds(0);
    }

    public override void HitEnemy(BaseEnemy enemy = null)
    {
        StartBoom();
    }
}
