/*
 * Runs a ship with a staggered main burst, a turret that charges and then launches a sphere from
 * the first main barrel, and reactor pieces that show shield cooldown. SetupShip gathers the
 * pieces from the evolve stage's reactor transform, sets the bullet arrays and turret range, and
 * derives the seconds per piece. SHIELD_OFF and SHIP_IN zero the cooldown time and hide all
 * pieces, after which FixedUpdate adds time and lights pieces; SHIELD_UP stops the count and
 * lights them all. Those handlers read reactor, so SetupShip must run first.
 */
using System.Collections;
using UnityEngine;

public class ShipProximo : BaseShip {
    string[] superBulletNames;
    string[] normalBullets;

    [SerializeField]
    float turretRange = 2.5f;
    [SerializeField]
    ParticleSystem turretCharge;

    /// <summary>
    /// Seconds since the shield went off. The value is never capped; SetReactorStatus bounds the
    /// index instead.
    /// </summary>
    [SerializeField]
    float shieldCoolDownTime = 15;
    [SerializeField]
    float defaultShieldCoolDownTime = 15;
    [SerializeField]
    Transform reactorE1;
    [SerializeField]
    Transform reactorE2;
    [SerializeField]
    Transform reactorE3;
    [SerializeField]
    string specialBullet;

    GameObject[] reactor;
    /// <summary>
    /// Seconds of cooldown per lit piece: 15 s over 5 pieces gives 3 s each.
    /// </summary>
    float timePerPiece = 15;

    bool shieldCoolDownAble;
    string turretImpactEffect = "BulletExp_ShieldBlue";

    protected override void Start() {
        base.Start();
        this.RegisterListener(EventID.SHIELD_UP, (sender) => OnShieldUp());
        this.RegisterListener(EventID.SHIELD_OFF, (sender) => OnShieldOff());
        this.RegisterListener(EventID.SHIP_IN, (sender) => ShipIn());
    }

    protected override void FixedUpdate() {
        base.FixedUpdate();
        if(shieldCoolDownAble) {
            shieldCoolDownTime += Time.fixedDeltaTime;
            SetReactorStatus();
        }
    }

    public override void SetupShip(ShipData shipData, int shipEvolve, int shipLevel) {
        base.SetupShip(shipData, shipEvolve, shipLevel);

        shootEffects = new GameObject[mainGuns.Length];
        for(int i = 0; i < mainGuns.Length; i++) {
            shootEffects[i] = Pooling.Instance.SpawnObject("ProximoGunShoot", false, "Effects/");
            shootEffects[i].transform.parent = mainGuns[i];
            shootEffects[i].transform.localPosition = Vector3.zero;
        }

        switch(shipEvolve) {
            case 0:
                // The pieces are the children of the stage's reactor in child order, which is also
                // the order they light in.
                reactor = new GameObject[reactorE1.childCount];
                for(int i = 0; i < reactor.Length; i++) {
                    reactor[i] = reactorE1.GetChild(i).gameObject;
                }
                normalBullets = new string[] { bulletName, specialBullet, specialBullet };
                superBulletNames = new string[] { superBulletName, superBulletName, superBulletName };
                // turretRange is passed to the sphere in ShootTurretGun.
                turretRange = 2f;
                break;
            case 1:
                reactor = new GameObject[reactorE2.childCount];
                for(int i = 0; i < reactor.Length; i++) {
                    reactor[i] = reactorE2.GetChild(i).gameObject;
                }
                normalBullets = new string[] { bulletName, specialBullet, specialBullet };
                superBulletNames = new string[] { superBulletName, superBulletName, superBulletName };
                turretRange = 2.5f;
                break;
            case 2:
                reactor = new GameObject[reactorE3.childCount];
                for(int i = 0; i < reactor.Length; i++) {
                    reactor[i] = reactorE3.GetChild(i).gameObject;
                }
                normalBullets = new string[] { bulletName, bulletName, bulletName, specialBullet, specialBullet };
                superBulletNames = new string[] { superBulletName, superBulletName, superBulletName, superBulletName, superBulletName };
                turretRange = 2.5f;
                break;
        }
        // This is float division, so with no pieces the result is infinity; SetReactorStatus then
        // gets index -1 and lights nothing.
        timePerPiece = (defaultShieldCoolDownTime) / (reactor.Length);
    }

    public override void ShipDie() {
        base.ShipDie();
    }

    public override void MainGun() {
        StartCoroutine(MainGun(normalBullets));
    }
    public override void OverloadMainGun() {
        StartCoroutine(MainGun(superBulletNames));
    }

    /// <summary>
    /// Fires the barrels in index order with 0.1 / gunCoolDownSpeedMultiple seconds between shots,
    /// restarting the single effect on mainGuns[0] each time.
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

    public override void TurretGun() {
        StartCoroutine(ShootTurretGun());
    }
    public override void OverloadTurretGun() {
        StartCoroutine(ShootTurretGun());
    }

    /// <summary>
    /// The sphere leaves 0.5 s after the charge effect starts. A ShipStop in that half second stops
    /// the coroutine, so no sphere is launched and currentTurretAttackSpeed is left as it was.
    /// </summary>
    IEnumerator ShootTurretGun() {
        turretCharge.Play();
        yield return new WaitForSeconds(0.5f);

        Flare proximoSphere = Pooling.Instance.SpawnFlare(turretBulletName);
        proximoSphere.myTransform.position = mainGuns[0].position;
        proximoSphere.Setup(turretDamage, Vector2.up, turretBulletSpeed, turretRange, currentShipEvolve);

        currentTurretAttackSpeed = turretAttackSpeed;
    }

    public override void ShipStop() {
        base.ShipStop();
        StopAllCoroutines();
    }

    /// <summary>
    /// Arriving resets the cooldown the same way a shield going off does.
    /// </summary>
    void ShipIn() {
        OnShieldOff();
    }

    /// <summary>
    /// Stops the count and sets the time to the default, so every piece up to the last is lit.
    /// </summary>
    void OnShieldUp() {
        shieldCoolDownAble = false;
        shieldCoolDownTime = defaultShieldCoolDownTime;
        SetReactorStatus();
    }

    /// <summary>
    /// Restarts the count at zero and hides every piece, because SetReactorStatus only turns pieces
    /// on.
    /// </summary>
    void OnShieldOff() {
        shieldCoolDownAble = true;
        shieldCoolDownTime = 0;
        for(int i = 0; i < reactor.Length; i++) {
            reactor[i].SetActive(false);
        }
    }

    void SetReactorStatus() {
        // With shieldCoolDownTime 15 and 3 s per piece, this is 15 / 3 - 1 = 4, the last of five
        // pieces. Every piece up to that index is lit, and out-of-range indices are skipped.
        int currentIndex = (int)(shieldCoolDownTime / timePerPiece) - 1;
        // At 7 s with 3 s per piece the index is 1, which lights pieces 0 and 1; below 3 s the
        // index is -1 and nothing is lit.
        for(int i = 0; i <= currentIndex && i < reactor.Length; i++) {
            reactor[i].SetActive(true);
        }
    }
}
