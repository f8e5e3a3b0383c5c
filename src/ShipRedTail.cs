/*
 * Runs a ship that fires one bullet from each main barrel at once and a laser from each turret
 * barrel. SetupShip attaches a muzzle effect to each main barrel, fills lasers from the LaserBeam
 * on each turret barrel, and picks bullet name arrays by evolve stage. ShipDie and ShipStop cancel
 * every laser.
 */
using UnityEngine;

public class ShipRedTail : BaseShip {
    [SerializeField]
    LaserBeam[] lasers;

    string[] superBulletNames;
    string[] normalBullet;
    string[] specialBullet;

    [SerializeField]
    AudioClip laserSound;

    protected override void Start() {
        base.Start();
    }
    public override void SetupShip(ShipData shipData, int shipEvolve, int shipLevel) {
        base.SetupShip(shipData, shipEvolve, shipLevel);

        shootEffects = new GameObject[mainGuns.Length];
        for(int i = 0; i < mainGuns.Length; i++) {
            shootEffects[i] = Pooling.Instance.SpawnObject("RedTailGunShoot", false, "Effects/");
            shootEffects[i].transform.parent = mainGuns[i];
            shootEffects[i].transform.localPosition = Vector3.zero;
        }

        // Replaces the serialized array. GetComponent returns null for a barrel without a
        // LaserBeam, so each turret barrel must carry one.
        lasers = new LaserBeam[turretGuns.Length];
        for(int i = 0; i < lasers.Length; i++) {
            lasers[i] = turretGuns[i].GetComponent<LaserBeam>();
        }

        // ShootMainGunBullet reads these arrays by barrel index, so each array needs at least
        // mainGuns.Length entries; stage 0 holds only two names.
        switch(shipEvolve) {
            case 0:
                normalBullet = new string[] { bulletName, bulletName };
                superBulletNames = new string[] { superBulletName, superBulletName };
                break;
            case 1:
                normalBullet = new string[] { bulletName, bulletName, bulletName };
                superBulletNames = new string[] { superBulletName, superBulletName, superBulletName };
                break;
            case 2:
                normalBullet = new string[] { bulletName, bulletName, bulletName, bulletName, bulletName };
                superBulletNames = new string[] { superBulletName, superBulletName, superBulletName, superBulletName, superBulletName };
                break;
        }
    }

    public override void MainGun() {
        // One sound plays per volley, not per barrel.
        InGameSound.Instance.RedtailGunShot();
        ShootMainGunBullet(normalBullet);
    }
    public override void OverloadMainGun() {
        InGameSound.Instance.RedtailGunOverload();
        ShootMainGunBullet(superBulletNames);
    }

    public override void TurretGun() {
        base.TurretGun();
        // Every laser gets the same settings, with callbacks that call RedtailRedLaser once with
        // true and once with false.
        for(int i = 0; i < lasers.Length; i++) {
            lasers[i].ShootLaser(turretDamage, 1.25f, false, 1f,
            () => { InGameSound.Instance.RedtailRedLaser(true); }, () => { InGameSound.Instance.RedtailRedLaser(false); });
        }
    }
    /// <summary>
    /// Fires the lasers exactly as TurretGun does; only the base method called first differs.
    /// </summary>
    public override void OverloadTurretGun() {
        base.OverloadTurretGun();
        for(int i = 0; i < lasers.Length; i++) {
            lasers[i].ShootLaser(turretDamage, 1.25f, false, 1f,
            () => { InGameSound.Instance.RedtailRedLaser(true); }, () => { InGameSound.Instance.RedtailRedLaser(false); });
        }
    }

    public override void ShipDie() {
        base.ShipDie();
        for(int i = 0; i < lasers.Length; i++) {
            lasers[i].CancelLaser();
        }
    }

    /// <summary>
    /// All barrels fire in the same frame, each restarting its own effect and taking the bullet
    /// name at its index.
    /// </summary>
    void ShootMainGunBullet(string[] bulletNames) {
        for(int i = 0; i < mainGuns.Length; i++) {
            shootEffects[i].SetActive(false);
            shootEffects[i].SetActive(true);
            Bullet bullet = Pooling.Instance.SpawnBullet(bulletNames[i]);
            bullet.myTransform.position = mainGuns[i].position;
            bullet.myTransform.localEulerAngles = mainGuns[i].localEulerAngles;
            bullet.Setup(mainGuns[i].up, bulletSpeed, mainGunDamage);
        }
    }

    public override void ShipStop() {
        base.ShipStop();
        for(int i = 0; i < lasers.Length; i++) {
            lasers[i].CancelLaser();
        }
    }
}
