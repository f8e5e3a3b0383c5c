/*
 * Drives one ship's firing and stats. SetupShip reads the damage and attack speeds for one evolve
 * stage from ShipData, activates the matching ShipLevel visual and gun points, and derives damage
 * and reload intervals. While shootable, FixedUpdate counts down two independent timers and fires
 * the main guns and the turret guns. It switches to the overload variants while the parent
 * ShipController reports overloading. Damage is base damage times three factors, and each setter
 * recomputes it. Reload intervals are the base attack speeds divided by upgrade multiples.
 */
using UnityEngine;

public class BaseShip : MonoBehaviour
{
    private Transform mytransform;
    protected ShipController shipController;

    [SerializeField]
    private Animator animator;

    [SerializeField]
    protected ShipLevel[] shipLevels;

    /// <summary>
    /// Gate for FixedUpdate firing: ShipStart sets it, and ShipStop and ShipDie clear it.
    /// </summary>
    protected bool shootable;
    /// <summary>
    /// MainGun indexes this in step with mainGuns, so it needs at least one entry per main gun
    /// before firing starts; nothing here assigns it.
    /// </summary>
    protected GameObject[] shootEffects;
    protected GameObject[] turretShootEffects;

    protected Transform[] mainGuns;
    protected Transform[] turretGuns;

    [SerializeField]
    protected float baseDamage;
    [SerializeField]
    protected float turretBaseDamage;
    [SerializeField]
    protected float mainGunDamage;
    [SerializeField]
    protected float turretDamage;

    public int currentShipEvolve = 1;

    public int currentShipLevel = 1;

    protected float maxPower;
    protected float shipPower;

    /// <summary>
    /// These three factors multiply into both gun damages in SetGunDamage. Each starts at 1, so a
    /// factor that was never set leaves damage unchanged.
    /// </summary>
    private float damageMultiply = 1;
    private float damageBuff = 1;
    private float damageOverLoad = 1;

    private bool gunUpDamage;
    private bool turretUpDamage;

    [SerializeField]
    protected float bulletSpeed = 18;
    [SerializeField]
    protected float turretBulletSpeed = 18;

    [SerializeField]
    protected string bulletName = "Bullet";
    [SerializeField]
    protected string turretBulletName = "Bullet";

    [SerializeField]
    protected string superBulletName = "Bullet";

    [SerializeField]
    protected float attackCoolDown;
    [SerializeField]
    protected float attackSpeed;
    /// <summary>
    /// Reload interval used after each shot, derived by SetCoolDownRate from attackSpeed.
    /// </summary>
    [SerializeField]
    protected float currentAttackSpeed;
    [SerializeField]
    protected float turretAttackCoolDown;
    [SerializeField]
    protected float turretAttackSpeed;
    [SerializeField]
    protected float currentTurretAttackSpeed;
    /// <summary>
    /// Divisors on the base attack speeds, raised by GunUpgrade when the matching weapon does not
    /// upgrade damage.
    /// </summary>
    protected float gunCoolDownSpeedMultiple = 1;
    protected float turretCoolDownSpeedMultiple = 1;

    private SpriteRenderer[] shipSpriteRenders;

    public Transform myTransform
    {
        get
        {
            return mytransform;
        }
    }

    public float ShipPower
    {
        get
        {
            return shipPower;
        }
    }

    protected virtual void Awake()
    {
        mytransform = transform;
        // The ShipController is taken from the grandparent, so the ship must sit exactly two
        // levels below it.
        shipController = mytransform.parent.parent.GetComponent<ShipController>();
    }

    protected virtual void Start()
    {
    }

    /// <summary>
    /// shipEvolve indexes both shipData.shipBaseDamages and shipLevels, so it must be a valid
    /// zero-based index into each. Base damage is scaled by the level modifier first.
    /// SetDamageMultiply(1) then clears any earlier gun upgrade and recomputes damage, while
    /// SetCoolDownRate keeps the current cooldown multiples.
    /// </summary>
    public virtual void SetupShip(ShipData shipData, int shipEvolve, int shipLevel)
    {
        currentShipEvolve = shipEvolve;
        currentShipLevel = shipLevel;
        float upgradeModifier = Formula.GetShipUpgradeModifier(shipLevel);
        baseDamage = shipData.shipBaseDamages[shipEvolve].cannonBaseDamage * upgradeModifier;
        turretBaseDamage = shipData.shipBaseDamages[shipEvolve].turretBaseDamage * upgradeModifier;
        attackSpeed = shipData.shipBaseDamages[shipEvolve].cannonAttackSpeed;
        turretAttackSpeed = shipData.shipBaseDamages[shipEvolve].turretAttackSpeed;
        shipPower = Formula.GetShipPower(shipLevel, shipEvolve, shipData.rarityMod);
        SetDamageMultiply(1);
        SetCoolDownRate();
        // Only the chosen stage's object is activated. Its sprites and Animator replace the stored
        // ones, so SetShipAlpha and the fly animations need this call first.
        shipLevels[shipEvolve].ship.SetActive(true);
        shipSpriteRenders = shipLevels[shipEvolve].ship.GetComponentsInChildren<SpriteRenderer>();
		animator = shipLevels[shipEvolve].ship.GetComponent<Animator>();
        animator.enabled = true;
        mainGuns = shipLevels[shipEvolve].mainGuns;
        turretGuns = shipLevels[shipEvolve].turret;
        gunUpDamage = shipData.mainGunUpDamage;
        turretUpDamage = shipData.turretGunUpDamage;
    }

    /// <summary>
    /// Tints every sprite of the active stage white with the given alpha, replacing any earlier
    /// color.
    /// </summary>
    public void SetShipAlpha(float value)
    {
        Color color = new Color(1, 1, 1, value);
        for (int i = 0; i < shipSpriteRenders.Length; i++)
        {
            shipSpriteRenders[i].color = color;
        }
    }

    protected virtual void FixedUpdate()
    {
        if (shootable)
        {
            // Each timer fires once it drops below zero and is then reset, so shots come about
            // every currentAttackSpeed seconds plus up to one fixed step. For example, 0.3 s at a
            // 0.02 s step fires after about 16 steps, 0.32 s.
            attackCoolDown = attackCoolDown - Time.fixedDeltaTime;
            if (attackCoolDown < 0)
            {
                if (shipController.overLoading)
                {
                    OverloadMainGun();
                }
                else
                {
                    MainGun();
                }
                attackCoolDown = currentAttackSpeed;
            }

            // The turret timer runs independently of the main gun timer, so both weapons can fire
            // in the same step.
            turretAttackCoolDown = turretAttackCoolDown - Time.fixedDeltaTime;
            if (turretAttackCoolDown < 0)
            {
                if (shipController.overLoading)
                {
                    OverloadTurretGun();
                }
                else
                {
                    TurretGun();
                }
                turretAttackCoolDown = currentTurretAttackSpeed;
            }
        }
    }

    public virtual void MainGun()
    {
        for (int i = 0; i < mainGuns.Length; i++)
        {
            // Turning the effect off and then on restarts it even if it is still playing.
            shootEffects[i].SetActive(false);
            shootEffects[i].SetActive(true);
            Bullet bullet = Pooling.Instance.SpawnBullet(bulletName);
            // The bullet copies the gun's position and local rotation, travels along the gun's up
            // vector, and takes the damage value current at fire time.
            bullet.myTransform.position = mainGuns[i].position;
            bullet.myTransform.localEulerAngles = mainGuns[i].localEulerAngles;
            bullet.Setup(mainGuns[i].up, bulletSpeed, mainGunDamage);
        }
    }

    public virtual void OverloadMainGun()
    {

    }

    public virtual void TurretGun()
    {
    }

    public virtual void OverloadTurretGun()
    {

    }

    /// <summary>
    /// Example: upgradeLevel 2 gives 1.7. A weapon flagged for damage gets a 1.7 damage multiplier;
    /// otherwise it gets a 1.7 cooldown divisor. Both damage branches write the same shared
    /// multiplier, which scales main and turret damage together.
    /// </summary>
    public void GunUpgrade(int upgradeLevel)
    {
        if (gunUpDamage)
        {
            SetDamageMultiply(1 + 0.35f * upgradeLevel);
        }
        else
        {
            gunCoolDownSpeedMultiple = 1 + 0.35f * upgradeLevel;
        }
        if (turretUpDamage)
        {
            SetDamageMultiply(1 + 0.35f * upgradeLevel);
        }
        else
        {
            turretCoolDownSpeedMultiple = 1 + 0.35f * upgradeLevel;
        }

        SetCoolDownRate();
    }

    public void SetCoolDownRate()
    {
        // Example: an attackSpeed of 0.5 with a multiple of 1.7 gives an interval of about 0.29 s.
        currentAttackSpeed = attackSpeed / gunCoolDownSpeedMultiple;
        currentTurretAttackSpeed = turretAttackSpeed / turretCoolDownSpeedMultiple;
    }

    public void SetDamageMultiply(float multiply)
    {
        damageMultiply = multiply;
        SetGunDamage();
    }

    public void SetDamageBuff(float buff)
    {
        damageBuff = buff;
        SetGunDamage();
    }

    public void SetOverLoadDamage(float overload)
    {
        damageOverLoad = overload;
        SetGunDamage();
    }

    public virtual void SetGunDamage()
    {
        // Example: base 10, multiply 1.7, buff 1 and overload 2 give 34.
        mainGunDamage = baseDamage * damageMultiply * damageBuff * damageOverLoad;
        turretDamage = turretBaseDamage * damageMultiply * damageBuff * damageOverLoad;
    }

    public virtual void EnableShip()
    {
        this.gameObject.SetActive(true);
    }

    public virtual void DisableShip()
    {
        this.gameObject.SetActive(false);
    }

    public virtual void ShipStart()
    {
        shootable = true;
    }

    public virtual void ShipDie()
    {
        ShipStop();
    }

    /// <summary>
    /// Stops firing and hides any shot effects; an effects array that was never assigned is
    /// skipped.
    /// </summary>
    public virtual void ShipStop()
    {
        shootable = false;
        if (shootEffects != null)
        {
            for (int i = 0; i < shootEffects.Length; i++)
            {
                shootEffects[i].SetActive(false);
            }
        }

        if (turretShootEffects != null)
        {
            for (int i = 0; i < turretShootEffects.Length; i++)
            {
                turretShootEffects[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Reads the fly-in clip of the current evolve stage, so SetupShip must have run first. The
    /// coroutine runs on this ship and stops if the ship's object is deactivated.
    /// </summary>
    public void PlayFlyinAnimation()
    {
        gameObject.SetActive(true);
        animator.SetTrigger("In");
        StartCoroutine(shipController.FlyInDone(shipLevels[currentShipEvolve].flyInAnimation.length));
    }

    public void PlayFlyOutAnimation()
    {
        animator.SetTrigger("Out");
    }
}

/// <summary>
/// One evolve stage: the visual root, the gun points used once that stage is set up, and its fly-in
/// clip.
/// </summary>
[System.Serializable]
public class ShipLevel
{
    public GameObject ship;
    public Transform[] mainGuns;
    public Transform[] turret;
    public AnimationClip flyInAnimation;
}
