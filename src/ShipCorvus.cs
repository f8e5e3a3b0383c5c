/*
 * Runs a ship whose main gun fires one barrel after another and whose turret is a ring of pooled
 * shurikens. SetupShip picks the bullet name arrays and shuriken count from the evolve stage,
 * returns any earlier shurikens to the pool, then spawns new ones inside shurikenContainer and
 * leaves them inactive. FixedUpdate spins the container each physics step, carrying its child
 * shurikens round the ship, and each turret shot reactivates the first inactive one. ShipDie and
 * ShipStop call HitEnemy(null) on each shuriken while the ship is active.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class ShipCorvus : BaseShip {
    string[] superBulletNames;
    string[] normalBullets;

    [SerializeField]
    Transform shurikenContainer;
    List<CorvusShuriken> shurikens = new List<CorvusShuriken>();

    /// <summary>
    /// SetupShip sets this to 3 for evolve stage 0 and to 4 for stages 1 and 2; any other stage
    /// keeps the earlier value.
    /// </summary>
    int maxShuriken = 2;
    float distanceToShuriken = 2.2f;
    /// <summary>
    /// Degrees added around Z on each FixedUpdate, not per second. SetupShip sets it to 280 *
    /// fixedDeltaTime, so with a 0.02 s step the ring turns 5.6 degrees a step, or 280 a second.
    /// </summary>
    float shurikenRotateSpeed = 240f;

    protected override void Start() {
        base.Start();
    }
    protected override void FixedUpdate() {
        base.FixedUpdate();

        shurikenContainer.Rotate(new Vector3(0, 0, shurikenRotateSpeed));
    }

    public override void SetupShip(ShipData shipData, int shipEvolve, int shipLevel) {
        base.SetupShip(shipData, shipEvolve, shipLevel);

        // There is only one effect, parked on mainGuns[0]; the MainGun coroutine restarts this
        // same effect for every barrel.
        shootEffects = new GameObject[1];
        for(int i = 0; i < shootEffects.Length; i++) {
            shootEffects[i] = Pooling.Instance.SpawnObject("CorvusGunShoot", false, "Effects/");
            shootEffects[i].transform.parent = mainGuns[i];
            shootEffects[i].transform.localPosition = Vector3.zero;
        }

        // MainGun reads bulletNames by barrel index, so each array needs at least mainGuns.Length
        // entries.
        switch(shipEvolve) {
            case 0:
                normalBullets = new string[] { bulletName, bulletName, bulletName };
                superBulletNames = new string[] { superBulletName, superBulletName, superBulletName };
                maxShuriken = 3;
                break;
            case 1:
                normalBullets = new string[] { bulletName, bulletName, bulletName };
                superBulletNames = new string[] { superBulletName, superBulletName, superBulletName };
                maxShuriken = 4;
                break;
            case 2:
                normalBullets = new string[] { bulletName, bulletName, bulletName, bulletName, bulletName };
                superBulletNames = new string[] { superBulletName, superBulletName, superBulletName, superBulletName, superBulletName };
                maxShuriken = 4;
                break;
        }
        // With 4 shurikens the step is 90 degrees, and with 3 it is 120. preDefined starts
        // straight up at (0, 1) and is passed through VectorByRotateAngle after each spawn, so the
        // next shuriken is placed at distance 2.2 from the container's centre.
        float rotateAngle = 360f / maxShuriken;
        Vector2 preDefined = new Vector2(0, 1);
        // Earlier shurikens go back to the pool before the list is cleared, so a repeated setup
        // starts from an empty ring.
        for(int i = shurikens.Count - 1; i >= 0; i--) {
            Pooling.Instance.ReturnObject(shurikens[i].gameObject.name, shurikens[i].gameObject, 0);
        }
        shurikens.Clear();
        for(int i = 0; i < maxShuriken; i++) {
            CorvusShuriken shuriken = Pooling.Instance.SpawnObject(turretBulletName, "Bullets/").GetComponent<CorvusShuriken>();
            shuriken.myTransform.SetParent(shurikenContainer);
            shuriken.myTransform.localPosition = Static.PointDistanceFromPoint(distanceToShuriken, preDefined, Vector3.zero);
            // Each shuriken is given zero speed and this ship through Shoot, then disabled until
            // ShootTurret enables it again.
            shuriken.Setup(Vector2.down, 0, turretDamage);
            shuriken.Shoot(this);
            shuriken.gameObject.SetActive(false);

            shurikens.Add(shuriken);

            preDefined = Static.VectorByRotateAngle(rotateAngle, preDefined);
        }

        shurikenRotateSpeed = 280 * Time.fixedDeltaTime;
    }

    public override void ShipDie() {
        base.ShipDie();
        if(gameObject.activeSelf) {
            for(int i = shurikens.Count - 1; i >= 0; i--) {
                shurikens[i].HitEnemy(null);
            }
        }
    }

    public override void ShipStop() {
        base.ShipStop();
        if(gameObject.activeSelf) {
            for(int i = 0; i < shurikens.Count; i++) { 
                shurikens[i].HitEnemy(null);
            }
        }
    }

    public override void MainGun() {
        StartCoroutine(MainGun(normalBullets));
    }
    public override void OverloadMainGun() {
        StartCoroutine(MainGun(superBulletNames));
    }
    public override void TurretGun() {
        ShootTurret();
    }
    public override void OverloadTurretGun() {
        ShootTurret();
    }

    /// <summary>
    /// Fires the barrels in index order, waiting 0.1 / gunCoolDownSpeedMultiple seconds after each
    /// shot; with a multiple of 2 the wait is 0.05 s. Turning the effect off and then on restarts
    /// it for every shot.
    /// </summary>
    IEnumerator MainGun(string[] bulletNames) {
        for(int i = 0; i < mainGuns.Length; i++) {
            shootEffects[0].SetActive(false);
            shootEffects[0].SetActive(true);
            ShootMainGun(mainGuns[i], bulletNames[i]);
            float delay = (0.1f) / gunCoolDownSpeedMultiple;
            yield return new WaitForSeconds(delay);
        }
    }

    void ShootMainGun(Transform mainGun, string bulletName) {
        InGameSound.Instance.ValiantGunShot();

        Bullet bullet = Pooling.Instance.SpawnBullet(bulletName);
        bullet.myTransform.position = mainGun.position;
        bullet.myTransform.localEulerAngles = mainGun.localEulerAngles;
        bullet.Setup(mainGun.up, bulletSpeed, mainGunDamage);
    }

    /// <summary>
    /// Wakes only the first inactive shuriken and resets its damage to the current turretDamage. If
    /// every shuriken is already active, the shot does nothing.
    /// </summary>
    void ShootTurret() {
        for(int i = 0; i < shurikens.Count; i++) {
            if(!shurikens[i].gameObject.activeSelf) {
                shurikens[i].Setup(Vector2.down, 0, turretDamage);
                shurikens[i].gameObject.SetActive(true);
                break;
            }
        }
    }
}
