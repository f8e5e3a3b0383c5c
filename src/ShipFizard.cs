/*
 * Runs a ship whose main and sub barrels each fire a three-shot burst, with sub barrels at half
 * the main damage, and whose turret launches one heat-seeking missile per turret barrel. SetupShip
 * sets the sub damage, attaches muzzle effects to the main barrels, chooses bullet arrays and the
 * sub-barrel set by evolve stage, then attaches effects to the chosen sub barrels. Each barrel
 * runs its own coroutine, so the bursts overlap; ShipStop stops them all.
 */
using System.Collections;
using UnityEngine;

public class ShipFizard : BaseShip {
    string[] superBulletNames;
    string[] normalBullets;
    string[] specialBullets;
    [SerializeField]
    string specialBullet;
    [SerializeField]
    Transform[] subGunE1;
    [SerializeField]
    Transform[] subGunE2;
    [SerializeField]
    Transform[] subGunE3;
    Transform[] subGuns;

    GameObject[] subEffects;

    float subMainGunDamage;

    protected override void Start() {
        base.Start();
    }

    public override void SetupShip(ShipData shipData, int shipEvolve, int shipLevel) {
        base.SetupShip(shipData, shipEvolve, shipLevel);
        // Read after base.SetupShip and halved; a main damage of 40 gives 20 per sub shot.
        subMainGunDamage = mainGunDamage * 0.5f;

        shootEffects = new GameObject[mainGuns.Length];
        for(int i = 0; i < mainGuns.Length; i++) {
            shootEffects[i] = Pooling.Instance.SpawnObject("FizardGunShoot", false, "Effects/");
            shootEffects[i].transform.parent = mainGuns[i];
            shootEffects[i].transform.localPosition = Vector3.zero;
        }

        // The loop below reads subGuns.Length, so subGuns must be set here. The main barrels read
        // the name arrays by index.
        switch(shipEvolve) {
            case 0:
                normalBullets = new string[] { bulletName, specialBullet, specialBullet };
                superBulletNames = new string[] { superBulletName, superBulletName, superBulletName };
                subGuns = subGunE1;
                break;
            case 1:
                normalBullets = new string[] { bulletName, specialBullet, specialBullet };
                superBulletNames = new string[] { superBulletName, superBulletName, superBulletName };
                subGuns = subGunE2;
                break;
            case 2:
                normalBullets = new string[] { bulletName, specialBullet, specialBullet, specialBullet, specialBullet };
                superBulletNames = new string[] { superBulletName, superBulletName, superBulletName, superBulletName, superBulletName };
                subGuns = subGunE3;
                break;
        }

        subEffects = new GameObject[subGuns.Length];
        for(int i = 0; i < subGuns.Length; i++) {
            subEffects[i] = Pooling.Instance.SpawnObject("FizardGunShoot", false, "Effects/");
            subEffects[i].transform.parent = subGuns[i];
            subEffects[i].transform.localPosition = Vector3.zero;
        }
    }

    public override void ShipDie() {
        base.ShipDie();
    }

    /// <summary>
    /// Starts one coroutine per main barrel and per sub barrel, all in the same frame, so their
    /// bursts run side by side.
    /// </summary>
    public override void MainGun() {
        for(int i = 0; i < mainGuns.Length; i++) {
            StartCoroutine(ShootMainGun(mainGuns[i], normalBullets[i], shootEffects[i], mainGunDamage, false));
        }
        // Sub barrels always fire specialBullet, so overload changes only their sound, not their
        // bullet.
        for(int i = 0; i < subGuns.Length; i++) {
            StartCoroutine(ShootMainGun(subGuns[i], specialBullet, subEffects[i], subMainGunDamage, false));
        }
    }
    public override void OverloadMainGun() {
        for(int i = 0; i < mainGuns.Length; i++) {
            StartCoroutine(ShootMainGun(mainGuns[i], superBulletNames[i], shootEffects[i], mainGunDamage, true));
        }
        for(int i = 0; i < subGuns.Length; i++) {
            StartCoroutine(ShootMainGun(subGuns[i], specialBullet, subEffects[i], subMainGunDamage, true));
        }
    }

    public override void TurretGun() {
        ShootTurretMissle();
    }
    public override void OverloadTurretGun() {
        ShootTurretMissle();
    }

    /// <summary>
    /// Fires three shots, waiting 0.1 / gunCoolDownSpeedMultiple seconds after each; with a
    /// multiple of 1 they leave at 0, 0.1 and 0.2 s. The sound and the effect both restart on each
    /// shot.
    /// </summary>
    IEnumerator ShootMainGun(Transform mainGun, string bulletName, GameObject shootEffect, float damage,  bool overLoading) {
        for(int i = 0; i < 3; i++) {
            if(overLoading)
                InGameSound.Instance.FizardGunOverLoad();
            else
                InGameSound.Instance.FizardGunShot();

            shootEffect.SetActive(false);
            shootEffect.SetActive(true);
            Bullet bullet = Pooling.Instance.SpawnBullet(bulletName);
            bullet.myTransform.position = mainGun.position;
            bullet.myTransform.localEulerAngles = mainGun.localEulerAngles;
            bullet.Setup(mainGun.up, bulletSpeed, damage);
            float delay = (0.1f) / gunCoolDownSpeedMultiple;
            yield return new WaitForSeconds(delay);
        }
    }

    /// <summary>
    /// Looks up the nearest enemy once per barrel. Unity's bool test on a Transform treats null or
    /// a destroyed object as false, and in that case the missile aims at DummyTarget instead.
    /// </summary>
    void ShootTurretMissle() {
        InGameSound.Instance.FizardMissile();
        for(int i = 0; i < turretGuns.Length; i++) {
            Transform target = GameController.Instance.EnemyNearestToObject(myTransform, null);
            if(!target) {
                target = DummyTarget.Instance.myTransform;
            }
            HeatSeekingMissile hsm = Pooling.Instance.SpawnObject(turretBulletName, "Bullets/").GetComponent<HeatSeekingMissile>();
            hsm.myTransform.position = turretGuns[i].position;
            hsm.Setup(turretGuns[i].up, turretBulletSpeed, turretDamage);
            hsm.Shoot(target, turretGuns[i].up, 0, false);
        }
    }

    public override void ShipStop() {
        base.ShipStop();
        // Stops every burst and any other coroutine on this component, so unfinished bursts fire
        // no more shots.
        StopAllCoroutines();
    }
}
