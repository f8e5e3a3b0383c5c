/*
 * Runs a ship that fires all main barrels at once and a turret of ice bullets whose scatter count
 * grows with the evolve stage. SetupShip attaches a pooled muzzle effect to every main and turret
 * barrel, then picks bullet name arrays, ice sprite sets and a scatter count for stages 0 to 2.
 * TurretGun hides the chosen turret ice sprite, fires every turret barrel, and starts a coroutine
 * that fades the sprite back in over half the turret attack interval. The overload turret shot
 * fires the same ice without touching the sprite.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class ShipCryo : BaseShip {
    string[] superBulletNames;
    string[] normalBullets;
    [SerializeField]
    SpriteRenderer[] mainGunIces0;
    [SerializeField]
    SpriteRenderer[] mainGunIces1;
    [SerializeField]
    SpriteRenderer[] mainGunIces2;
    [SerializeField]
    SpriteRenderer[] mainGunIces3;
    [SerializeField]
    SpriteRenderer turretIce0;
    [SerializeField]
    SpriteRenderer turretIce1;
    [SerializeField]
    SpriteRenderer turretIce2;
    [SerializeField]
    SpriteRenderer turretIce3;
    SpriteRenderer[] mainGunIces;
    SpriteRenderer turretIce;
    bool turretDoSplashDamage = false;
    int iceScatterCount = 6;

    protected override void Start() {
        base.Start();
    }
    protected override void FixedUpdate() {
        base.FixedUpdate();
    }

    public override void SetupShip(ShipData shipData, int shipEvolve, int shipLevel) {
        base.SetupShip(shipData, shipEvolve, shipLevel);

        // One effect per main barrel, indexed the same way as mainGuns.
        shootEffects = new GameObject[mainGuns.Length];
        for(int i = 0; i < shootEffects.Length; i++) {
            shootEffects[i] = Pooling.Instance.SpawnObject("CryOGunShoot", false, "Effects/");
            shootEffects[i].transform.parent = mainGuns[i];
            shootEffects[i].transform.localPosition = Vector3.zero;
        }

        turretShootEffects = new GameObject[turretGuns.Length];
        for(int i = 0; i < turretShootEffects.Length; i++) {
            turretShootEffects[i] = Pooling.Instance.SpawnObject("CryOGunShoot", false, "Effects/");
            turretShootEffects[i].transform.parent = turretGuns[i];
            turretShootEffects[i].transform.localPosition = Vector3.zero;
        }

        // MainGun and OverloadMainGun read the name arrays by barrel index, so each array needs at
        // least mainGuns.Length entries. For any other stage, every field set here keeps its
        // earlier value.
        switch(shipEvolve) {
            case 0:
                normalBullets = new string[] { bulletName, bulletName, bulletName };
                superBulletNames = new string[] { superBulletName, superBulletName, superBulletName };
                turretDoSplashDamage = false;
                mainGunIces = mainGunIces0;
                turretIce = turretIce0;
                iceScatterCount = 6;
                break;
            case 1:
                normalBullets = new string[] { bulletName, bulletName, bulletName };
                superBulletNames = new string[] { superBulletName, superBulletName, superBulletName };
                turretDoSplashDamage = true;
                mainGunIces = mainGunIces1;
                turretIce = turretIce1;
                iceScatterCount = 8;
                break;
            case 2:
                normalBullets = new string[] { bulletName, bulletName, bulletName, bulletName, bulletName };
                superBulletNames = new string[] { superBulletName, superBulletName, superBulletName, superBulletName, superBulletName };
                turretDoSplashDamage = true;
                mainGunIces = mainGunIces2;
                turretIce = turretIce2;
                iceScatterCount = 8;
                break;
        }
    }

    public override void ShipDie() {
        base.ShipDie();
    }

    public override void MainGun() {
        for(int i = 0; i < mainGuns.Length; i++) {
            // Turning the effect off and then on restarts it for each shot.
            shootEffects[i].gameObject.SetActive(false);
            shootEffects[i].gameObject.SetActive(true);
            ShootMainGun(mainGuns[i], normalBullets[i]);
        }
    }
    public override void OverloadMainGun() {
        for(int i = 0; i < mainGuns.Length; i++) {
            shootEffects[i].gameObject.SetActive(false);
            shootEffects[i].gameObject.SetActive(true);
            ShootMainGun(mainGuns[i], superBulletNames[i]);
        }
    }

    public override void TurretGun() {
        // Color is a struct, so the alpha is changed on a copy and then written back; alpha 0
        // hides the ice before the shot.
        Color color = turretIce.color;
        color.a = 0;
        turretIce.color = color;
        for(int i = 0; i < turretGuns.Length; i++) {
            ShootTurret(turretGuns[i], turretBulletName);
        }
        StartCoroutine(TurretIceGrowOut());
    }
    /// <summary>
    /// Unlike TurretGun, this leaves the ice sprite as it is and starts no fade.
    /// </summary>
    public override void OverloadTurretGun() {
        for(int i = 0; i < turretGuns.Length; i++) {
            ShootTurret(turretGuns[i], turretBulletName);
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
    /// Each pooled turret bullet must be a CryoIce, because the cast after Setup throws
    /// InvalidCastException otherwise. The bullet then takes the current stage's scatter count.
    /// </summary>
    void ShootTurret(Transform turretGun, string bulletName) {
        Bullet cryoIce = Pooling.Instance.SpawnBullet(bulletName);
        cryoIce.myTransform.position = turretGun.position;
        cryoIce.myTransform.localEulerAngles = turretGun.localEulerAngles;
        cryoIce.Setup(turretGun.up, turretBulletSpeed, turretDamage);
        ((CryoIce)cryoIce).scatterCount = iceScatterCount;
    }

    /// <summary>
    /// Raises the alpha of every main ice sprite, starting from the first sprite's alpha, by 1 /
    /// (attackSpeed / 2) per second. With attackSpeed 1 the rate is 2 per second, so from 0 the
    /// alpha passes 0.95 after about 0.48 s.
    /// </summary>
    IEnumerator MainIceGrowOut() {
        float delay = attackSpeed / 2f;
        Color color = mainGunIces[0].color;
        float growSpeed = 1f / delay;
        do {
            color.a += growSpeed * Time.deltaTime;
            for(int a = 0; a < mainGunIces.Length; a++) {
                mainGunIces[a].color = color;
            }
            yield return null;
        } while(color.a < 0.95f);
        // The loop exits at 0.95 or a little above, so the alpha is then set to exactly 1; the
        // do-while always runs for at least one frame.
        color.a = 1;
        for(int a = 0; a < mainGunIces.Length; a++) {
            mainGunIces[a].color = color;
        }
    }
    /// <summary>
    /// Applies the same fade to the turret sprite over half of turretAttackSpeed. With 0.8 the rate
    /// is 2.5 per second, so the fade takes about 0.38 s from 0.
    /// </summary>
    IEnumerator TurretIceGrowOut() {
        float delay = turretAttackSpeed / 2f;
        Color color = turretIce.color;
        float growSpeed = 1f / delay;
        do {
            color.a += growSpeed * Time.deltaTime;
            turretIce.color = color;
            yield return null;
        } while(color.a < 0.95f);
        color.a = 1;
        turretIce.color = color;
    }
}
