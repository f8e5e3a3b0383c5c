/*
 * Drives a ship type that fires a spread of pooled bullets from its main guns and a pooled missile
 * from each turret launcher. SetupShip must run before any firing call: it gives every main gun a
 * muzzle effect and, by evolve stage, fills the bullet-name and damage arrays that
 * ShootMainGunBullet reads by gun index. Normal and overload main fire share that path and differ
 * only in the name array passed. Both turret calls go through ShootMissile with a different pooled
 * missile name.
 */
using UnityEngine;

public class ShipSpitfire : BaseShip {
    [SerializeField]
    private string overloadMissile;
    [SerializeField]
    private string specialBulletName = "Bullet";

    private string[] superBulletNames;
    private string[] normalBullet;
    private string[] specialBullet;

    private int mainShootCount;
    private int mainDefaultShootCount;

    private float[] damageMultipliers;

    protected override void Start()
    {
        base.Start();

        string missleExplode = "SpitfireMissleExplode";
        // Spawning each explosion effect and handing it straight back under the same key puts two
        // instances in the pool before any missile needs one.
        Pooling.Instance.ReturnObject(missleExplode, Pooling.Instance.SpawnObject(missleExplode, "Effects/"), 0.0f);
        Pooling.Instance.ReturnObject(missleExplode, Pooling.Instance.SpawnObject(missleExplode, "Effects/"), 0.0f);
    }

    public override void SetupShip(ShipData shipData, int shipEvolve, int shipLevel)
    {
        base.SetupShip(shipData, shipEvolve, shipLevel);

        // One muzzle effect per main gun, parented at the gun's origin, so shootEffects[i] matches
        // mainGuns[i].
        shootEffects = new GameObject[mainGuns.Length];
        for (int i = 0; i < mainGuns.Length; i++) {
            shootEffects[i] = Pooling.Instance.SpawnObject("SpitfireGunShoot", false, "Effects/");
            shootEffects[i].transform.parent = mainGuns[i];
            shootEffects[i].transform.localPosition = Vector3.zero;
        }

        // Only evolve 0, 1 and 2 fill the bullet and damage arrays; any other value leaves them
        // unset for the firing methods.
        switch(shipEvolve) {
            case 0:
                SetupEvolve0();
                break;
            case 1:
                SetupEvolve1();
                break;
            case 2:
                SetupEvolve2();
                break;
        }
    }

    private void SetupEvolve0() {
        // Evolve 0 and 1 expect four main guns: the two outer ones tilt 5 degrees outward and the
        // two middle ones fire straight.
        mainGuns[0].localEulerAngles = new Vector3(0, 0, 5);
        mainGuns[3].localEulerAngles = new Vector3(0, 0, -5);

        normalBullet = new string[] { bulletName, specialBulletName, specialBulletName, bulletName };
        superBulletNames = new string[] { superBulletName, superBulletName, superBulletName, superBulletName };
        // Outer guns deal half damage: with a mainGunDamage of 20, guns 0 and 3 hit for 10 and
        // guns 1 and 2 for 20.
        damageMultipliers = new float[] { .5f, 1, 1, .5f };
    }

    private void SetupEvolve1() {
        mainGuns[0].localEulerAngles = new Vector3(0, 0, 5);
        mainGuns[3].localEulerAngles = new Vector3(0, 0, -5);

        mainDefaultShootCount = 1;
        mainShootCount = mainDefaultShootCount;

        normalBullet = new string[] { bulletName, specialBulletName, specialBulletName, bulletName };
        specialBullet = new string[] { bulletName, specialBulletName, specialBulletName, bulletName };
        superBulletNames = new string[] { superBulletName, superBulletName, superBulletName, superBulletName };
        damageMultipliers = new float[] { .5f, 1, 1, .5f };
    }

    private void SetupEvolve2() {
        // Evolve 2 expects six guns, fanned 10 and 5 degrees on each side, with the two straight
        // middle guns at full damage.
        mainGuns[0].localEulerAngles = new Vector3(0, 0, 10);
        mainGuns[1].localEulerAngles = new Vector3(0, 0, 5);
        mainGuns[4].localEulerAngles = new Vector3(0, 0, -5);
        mainGuns[5].localEulerAngles = new Vector3(0, 0, -10);

        normalBullet = new string[] { bulletName, bulletName, specialBulletName, specialBulletName, bulletName, bulletName };
        superBulletNames = new string[] { superBulletName, superBulletName, superBulletName, superBulletName, superBulletName, superBulletName };
        damageMultipliers = new float[] { .5f, .5f, 1, 1, .5f, .5f };
    }

    public override void MainGun()
    {
        InGameSound.Instance.SpitfireShot();
        ShootMainGunBullet(normalBullet);
    }

    public override void OverloadMainGun()
    {
        InGameSound.Instance.SpitfireGunOverload();
        ShootMainGunBullet(superBulletNames);
    }

    public override void TurretGun()
    {
        for(int i = 0; i < turretGuns.Length; i++)
            ShootMissile(turretGuns[i], null, turretBulletName);
    }

    public override void OverloadTurretGun()
    {
        for (int i = 0; i < turretGuns.Length; i++)
            ShootMissile(turretGuns[i], null, overloadMissile);
    }

    private void ShootMainGunBullet(string[] bulletNames) {
        for (int i = 0; i < mainGuns.Length; i++) {
            // Turning the effect off and on restarts it even while the previous flash is still
            // showing.
            shootEffects[i].SetActive(false);
            shootEffects[i].SetActive(true);
            // bulletNames and damageMultipliers are read at the same index as mainGuns, so both
            // need an entry for every gun.
            Bullet _bullet = Pooling.Instance.SpawnBullet(bulletNames[i]);
            _bullet.myTransform.position = mainGuns[i].position;
            _bullet.myTransform.localEulerAngles = mainGuns[i].localEulerAngles;
            _bullet.Setup(mainGuns[i].up, bulletSpeed, mainGunDamage * damageMultipliers[i]);
        }
    }

    private void ShootMissile(Transform launcher, Transform target, string missileName) {
        InGameSound.Instance.SpitfireMissile();

        SpitfireMissile missile = Pooling.Instance.SpawnBullet(missileName).GetComponent<SpitfireMissile>();
        // The missile appears half a unit above the launcher in world space, and the sound plays
        // once per missile, so once per launcher each volley.
        missile.myTransform.position = launcher.position + new Vector3(0, .5f);
        missile.Setup(launcher.up, turretBulletSpeed, turretDamage);
    }
}
