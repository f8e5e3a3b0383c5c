/*
 * Drives a ship type with a main-gun spread and a rotating turret that fires short bursts at the
 * nearest enemy. SetupShip must run first: it gives every main and turret gun a muzzle effect and,
 * per evolve stage, picks the bullet-name arrays, the shot cadence and which turret transform
 * aims. MainGun alternates normal and special volleys through a shared counter. Both turret calls
 * start the same burst coroutine with a different bullet name, and ShipStop ends any burst in
 * progress.
 */
using UnityEngine;
using System.Collections;

public class ShipValiant : BaseShip {
    private string[] superBulletNames;
    private string[] normalBullet;
    private string[] specialBullet;

    private int mainShootCount;
    private int mainDefaultShootCount;

    [SerializeField]
    private Transform[] turrets;
    [SerializeField]
    private Transform turret;

    public override void SetupShip(ShipData shipData, int shipEvolve, int shipLevel)
    {
        base.SetupShip(shipData, shipEvolve, shipLevel);

        shootEffects = new GameObject[mainGuns.Length];
        for (int i = 0; i < mainGuns.Length; i++) {
            shootEffects[i] = Pooling.Instance.SpawnObject("ValiantGunShoot", false, "Effects/");
            shootEffects[i].transform.parent = mainGuns[i];
            shootEffects[i].transform.localPosition = Vector3.zero;
        }
        turretShootEffects = new GameObject[turretGuns.Length];
        for (int i = 0; i < turretGuns.Length; i++) {
            turretShootEffects[i] = Pooling.Instance.SpawnObject("ValiantGunShoot", false, "Effects/");
            turretShootEffects[i].transform.parent = turretGuns[i];
            turretShootEffects[i].transform.localPosition = Vector3.zero;
        }


        switch (shipEvolve) {
            case 0:
                normalBullet = new string[] { bulletName, bulletName, bulletName };
                superBulletNames = new string[] { superBulletName, superBulletName, superBulletName };
                turret = turrets[0];
                break;
            case 1:
                normalBullet = new string[] { bulletName, bulletName, bulletName, bulletName };
                specialBullet = new string[] { superBulletName, superBulletName, superBulletName, superBulletName };
                superBulletNames = new string[] { superBulletName, superBulletName, superBulletName, superBulletName };

                // With a default of 2, volleys run normal, normal, special and repeat: the counter
                // goes 2 to 1, then 1 to 0, then resets to 2 on the special shot.
                mainDefaultShootCount = 2;
                mainShootCount = mainDefaultShootCount;

                turret = turrets[1];
                break;
            case 2:
                normalBullet = new string[] { bulletName, bulletName, bulletName, bulletName, bulletName };
                // The evolve 2 special volley fires the super bullet only from the middle of its
                // five guns.
                specialBullet = new string[] { bulletName, bulletName, superBulletName, bulletName, bulletName };
                superBulletNames = new string[] { superBulletName, superBulletName, superBulletName, superBulletName, superBulletName };

                // Evolve 2 also switches normal turret fire to the super bullet.
                turretBulletName = superBulletName;
                mainDefaultShootCount = 1;
                mainShootCount = mainDefaultShootCount;

                turret = turrets[2];
                break;
        }
    }

    public override void MainGun()
    {
        InGameSound.Instance.ValiantGunShot();

        // When currentShipEvolve is 0 only the normal volley fires; specialBullet is never set for
        // that stage.
        if (currentShipEvolve == 0)
            ShootMainGunBullet(normalBullet);
        else {
            if (mainShootCount > 0) {
                mainShootCount--;
                ShootMainGunBullet(normalBullet);
            }
            else {
                mainShootCount = mainDefaultShootCount;
                ShootMainGunBullet(specialBullet);
            }
        }
    }

    public override void OverloadMainGun()
    {
        InGameSound.Instance.ValiantGunOverload();
        ShootMainGunBullet(superBulletNames);
    }

    public override void TurretGun()
    {
        // Starts a burst of 8 bullets spaced 0.15 seconds apart, with the gap shortened by the
        // cooldown multiplier.
        StartCoroutine(ShootTurretBullet(.15f, 8, turretBulletName));
    }

    public override void OverloadTurretGun()
    {
        StartCoroutine(ShootTurretBullet(.15f, 8, superBulletName));
    }

    
    void ShootMainGunBullet(string[] bulletNames) {
        for (int i = 0; i < mainGuns.Length; i++) {
            shootEffects[i].SetActive(false);
            shootEffects[i].SetActive(true);
            // Each gun index needs an entry in the name array; unlike the turret, every main gun
            // uses mainGunDamage.
            Bullet _bullet = Pooling.Instance.SpawnBullet(bulletNames[i]);
            _bullet.myTransform.position = mainGuns[i].position;
            _bullet.myTransform.localEulerAngles = mainGuns[i].localEulerAngles;
            _bullet.Setup(mainGuns[i].up, bulletSpeed, mainGunDamage);
        }
    }

    public override void ShipStop()
    {
        base.ShipStop();
        // Stopping coroutines ends any turret burst still counting down.
        StopAllCoroutines();
    }

    #region Bullet
    IEnumerator ShootTurretBullet(float delayTime, int bulletCount, string bulletName) {
        do {
            // Before each volley the turret faces the nearest enemy, or straight up when there is
            // none.
            Transform target = GameController.Instance.EnemyNearestToObject(myTransform);
            if (target)
                turret.LookAtDirection2DMinus90(target.position);
            else {
                turret.LookAtDirection2DMinus90(Vector3.up + turret.position);
            }

            InGameSound.Instance.ValiantTurretShot();
            for (int i = 0; i < turretGuns.Length; i++) {
                turretShootEffects[i].SetActive(false);
                turretShootEffects[i].SetActive(true);
                Bullet _bullet = Pooling.Instance.SpawnBullet(bulletName);
                _bullet.myTransform.position = turretGuns[i].position;
                _bullet.myTransform.LookAtTarget(turretGuns[i].up + turretGuns[i].position);
                _bullet.Setup(turretGuns[i].up, bulletSpeed, turretDamage);

                // bulletCount drops per bullet, not per volley: with 8 and three turret guns the
                // count goes 8, 5, 2, -1, which gives three volleys and nine bullets.
                bulletCount--;
            }

            // A larger multiplier shortens the wait: 0.15 seconds at a multiplier of 1.5 gives 0.1
            // seconds.
            float delay = delayTime / turretCoolDownSpeedMultiple;
            yield return new WaitForSeconds(delay);
        }
        while (bulletCount > 0);
    }
    #endregion
}
