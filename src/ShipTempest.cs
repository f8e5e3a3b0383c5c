/*
 * Drives a ship type whose main guns fire pooled bullets by gun index and whose turret calls a
 * lightning manager to chain between enemies. SetupShip must run first: it parents a muzzle effect
 * to each main gun and, per evolve stage, picks the bullet-name arrays and the chain count. Normal
 * and overload main fire differ only in the name array passed. Both turret calls run the same
 * ActiveTurret.
 */
using UnityEngine;

public class ShipTempest : BaseShip
{
    [SerializeField]
    private string specialBulletName;
    [SerializeField]
    private string specialMiddleBulletName;

    private string[] superBulletNames;
    private string[] normalBullets;

    [SerializeField]
    private LightningManager lightningManager;

    [SerializeField]
    private int[] turretChainCounts;

    private int turretChainCount;
    private int[] dirs;

    protected override void Start()
    {
        base.Start();
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
    }

    public override void SetupShip(ShipData shipData, int shipEvolve, int shipLevel)
    {
        base.SetupShip(shipData, shipEvolve, shipLevel);

        shootEffects = new GameObject[mainGuns.Length];
        for (int i = 0; i < mainGuns.Length; i++) {
            shootEffects[i] = Pooling.Instance.SpawnObject("ProximoGunShoot", false, "Effects/");
            shootEffects[i].transform.parent = mainGuns[i];
            shootEffects[i].transform.localPosition = Vector3.zero;
        }

        switch (shipEvolve) {
            case 0:
                // Evolve 0 names three guns and evolves 1 and 2 name six; in overload the first
                // entries use the special middle bullet instead of the super one.
                normalBullets = new string[] { bulletName, specialBulletName, specialBulletName };
                superBulletNames = new string[] { specialMiddleBulletName, superBulletName, superBulletName };

                // turretChainCounts is indexed by evolve stage, so it needs an entry for every
                // stage in use.
                turretChainCount = turretChainCounts[0];
                dirs = new int[6];
                break;
            case 1:
                normalBullets = new string[] { bulletName, bulletName, specialBulletName, specialBulletName, specialBulletName, specialBulletName };
                superBulletNames = new string[] { specialMiddleBulletName, specialMiddleBulletName, superBulletName, superBulletName, superBulletName, superBulletName };

                turretChainCount = turretChainCounts[1];
                dirs = new int[6];
                break;
            case 2:
                normalBullets = new string[] { bulletName, bulletName, specialBulletName, specialBulletName, specialBulletName, specialBulletName };
                superBulletNames = new string[] { specialMiddleBulletName, specialMiddleBulletName, superBulletName, superBulletName, superBulletName, superBulletName };

                turretChainCount = turretChainCounts[2];
                dirs = new int[6];
                break;
        }
    }

    public override void ShipDie()
    {
        base.ShipDie();
    }

    public override void MainGun()
    {
        ShootMainGun(normalBullets);
    }

    public override void OverloadMainGun()
    {
        ShootMainGun(superBulletNames);
    }

    public override void TurretGun()
    {
        ActiveTurret();
    }

    public override void OverloadTurretGun()
    {
        ActiveTurret();
    }

    void ShootMainGun(string[] bulletNames) {
        for (int i = 0; i < mainGuns.Length; i++) {
            // Every gun fires at the same mainGunDamage, and the name array must have an entry for
            // each gun index.
            Bullet _bullet = Pooling.Instance.SpawnBullet(bulletNames[i]);
            _bullet.myTransform.position = mainGuns[i].position;
            _bullet.myTransform.localEulerAngles = mainGuns[i].localEulerAngles;
            _bullet.Setup(mainGuns[i].up, bulletSpeed, mainGunDamage);
        }
    }
    
    private void ActiveTurret() {
        // Damage is pushed to the lightning manager on every activation, so a changed turretDamage
        // applies from the next shot.
        lightningManager.SetDamage(turretDamage);

        Transform target = GameController.Instance.EnemyNearestToObject(myTransform);
        // No lightning starts when there is no enemy or when the nearest object found is the dummy
        // target.
        if (target && target != DummyTarget.Instance.myTransform)
            lightningManager.ChainLightning(myTransform, target, turretChainCount);
    }

    public override void ShipStop()
    {
        base.ShipStop();
        this.StopAllCoroutines();
    }
}
