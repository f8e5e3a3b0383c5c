/*
 * Runs the player ship: it turns pointer drags into movement inside screen bounds, sends bullet
 * hits through the shield or death logic, and runs the timed power-ups (gun level, overload,
 * shield, magnet, missiles and chain lightning). Start reads the pilot-training levels from saved
 * data into the durations and multipliers that the pickup methods use later. Each timed effect is
 * a coroutine that counts down a field shared with its pickup method, so a repeat pickup while the
 * effect is active refreshes that field instead of starting a second countdown. FlyInDone begins a
 * level, ShipDie and Revive handle death and return, and ToInfinityAndBeyond strips the powers and
 * flies the ship out before LevelWin. While shipOut is set, new pickups are ignored.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Linq;

public class ShipController : MonoBehaviour
{
    private Transform mytransform;
    public Transform myTransform => mytransform;
    private BoxCollider2D boxCollider;
    public bool moveAble = false;

    // Control
    private float movingSpeed = 35f;
    public float MovingSpeed => movingSpeed;
    private bool controlStyleA = true;
    public bool ControlStyleA => controlStyleA;
    /// <summary>
    /// Offset captured when the pointer is pressed. In style A it is the pointer-to-ship offset, so
    /// the ship keeps its distance from the finger while dragging. In style B it is Vector2.up,
    /// which puts the target one unit above the pointer.
    /// </summary>
    private Vector2 transVector = Vector2.zero;

    [SerializeField]
    private List<BaseShip> listShips = new List<BaseShip>();
    [SerializeField]
    private int currentShipIndex = 0;
    public int CurrentShipIndex => currentShipIndex;
    private BaseShip currentShip;
    public BaseShip CurrentShip => currentShip;
    private DummyTarget dummyTarget;

    [HideInInspector]
    public Magnet magnet;
    [SerializeField]
    private int maxPowerUp = 5;
    public bool isDead = false;
    /// <summary>
    /// Half-extents of the playable area, copied from Static in Start and used as ±bounds by
    /// ControlA and ControlB.
    /// </summary>
    private float maxX, maxY;
    Vector2 lastMousePosition;

    // Power Ups
    private int currentPowerUp = 0;
    public int CurrentPowerUp => currentPowerUp;
    public int MaxPowerUp => maxPowerUp;
    private bool activeOverloadWhenGetGunUpgrade = false;
    private float powerUpDamagePercento = 0f;

    //Magnet
    private bool magnetUpgrading;
    private float magnetUpgradeCoolDown;
    private float magnetDefaultRadious;

    //Overload
    [HideInInspector]
    public bool overLoading = false;
    /// <summary>
    /// Remaining overload time in seconds. OverLoad sets it and GunOverLoad drains it, so a refresh
    /// during overload extends the running loop.
    /// </summary>
    private float overLoadCoolDown;
    private float overloadDuration = 6f;
    private float overloadDamageMultiply = 1.35f;

    //Shield
    [SerializeField]
    private bool shielding = false;
    public bool Shielding => shielding;
    [SerializeField]
    private bool shieldHit;

    /// <summary>
    /// Remaining shield time in seconds. OverLoad-style refreshes in ShieldUp raise it,
    /// ShieldCoolDownToBreak drains it, and ShieldCoolDown reads it to size the grace period after
    /// a hit.
    /// </summary>
    private float shieldCoolDown;
    private bool shieldCoolDownToBreak = false;

    private float shieldDuration;
    /// <summary>
    /// Grace period in seconds that a shield survives after its first hit. It is capped by the
    /// shield time that remains.
    /// </summary>
    private float shieldDurationAfterBroken;

    public bool gainShieldOnRevive;

    // missiles  
    private float missileDamageMultiply;
    private int missileCount;
    private bool missileDoSplashDamage;

    // Lightning
    [SerializeField]
    private LightningManager lightningManager;
    [SerializeField]
    private float lightningBaseDamage;
    [SerializeField]
    private bool strikeLightning = false;
    private float strikeLightningCoolDown = 2.5f;
    [SerializeField]
    private bool ableToStrikeLightning = false;

    //Other
    [SerializeField]
    private GameObject shipMagnetEffect;
    [SerializeField]
    private GameObject shipShield;
    [SerializeField]
    private GameObject shipGunUpgradeEffect;
    [SerializeField]
    private GameObject shipOverloadEffect;
    public GameObject reviveShield;

    /// <summary>
    /// Starts true so hits are ignored during the fly-in. FlyInDone clears it outside the tutorial,
    /// and ShipVulnerable clears it 1.5 s after a revive.
    /// </summary>
    public bool invulnerable = true;

    bool isMouseDown;

    // Booster 

    public bool gunBooster;
    public bool overloadBooster;
    public bool shieldBooster;

    /// <summary>
    /// Booster values: gun booster gives two PowerUp calls, overload booster lasts 30 s, shield
    /// booster lasts 60 s. Each booster is used once.
    /// </summary>
    const float gunBoosterPowerUpCount = 2;
    const float overloadBoosterDuration = 30;
    const float shieldBoosterDuration = 60;

    bool beingSlowed = false;

    [SerializeField]
    private Vector3 inScreenPosition;
    [SerializeField]
    private Vector3 startPosition;

    public bool gameEnd = false;
    bool shipOut = false;

    [SerializeField]
    private float slowModifier = 1f;
    public float SlowModifier => slowModifier;

    void Awake()
    {
        mytransform = transform;
        boxCollider = GetComponent<BoxCollider2D>();
        // When no preference is saved, the default of 1 selects control style A.
        controlStyleA = PlayerPrefs.GetInt("ControlStyle", 1) == 1;
    }

    void Start()
    {
        maxY = Static.MaxY;
        maxX = Static.MaxX;
        magnet = GetComponent<Magnet>();
        dummyTarget = DummyTarget.Instance;
        // In test mode each ship is set up from data keyed by its list position, e.g. index 0
        // reads "Ship01", at level 1. Only the entry at currentShipIndex stays active.
        if (Static.testMode)
        {
            for (int i = 0; i < listShips.Count; i++)
            {
                string shipID = "Ship0" + (i + 1);
                listShips[i].SetupShip(GameData.Instance.ships[shipID], listShips[i].currentShipEvolve, 1);
                if (i == currentShipIndex) { currentShip = listShips[i]; }
                else
                {
                    listShips[i].gameObject.SetActive(false);
                }
            }
        }
        SetPilotTraining();
        // Booster flags are read only in normal levels. In endless or test-ship modes they keep
        // their existing values.
        if (!GameController.Instance.isEndless && !GameController.Instance.isTestShip)
        {
            SetBooster();
        }
    }

    void Update()
    {
        if (moveAble)
        {
            // While the pointer is over UI, nothing moves this frame, and that includes a drag
            // already in progress.
            if (EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }

            Vector2 mousePosition = Input.mousePosition;
            mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);

            // A press records the starting offset and arms isMouseDown. Later held frames move the
            // ship only if the press began off the UI.
            if (Input.GetMouseButtonDown(0))
            {
                if (EventSystem.current.IsPointerOverGameObject())
                {
                    isMouseDown = false;
                }
                else
                {
                    isMouseDown = true;
                    lastMousePosition = mousePosition;
                    if (controlStyleA)
                    {
                        transVector = mousePosition - (Vector2)myTransform.position;
                    }
                    else
                    {
                        transVector = Vector2.up;
                    }
                }
            }
            else if (Input.GetMouseButton(0) && isMouseDown)
            {
                Move(mousePosition);
                lastMousePosition = mousePosition;
            }
        }
    }

    /// <summary>
    /// Any collider tagged "Bullet" goes through ShipGetHit, which ignores it while invulnerable.
    /// The bullet's HitEnemy(null) is called either way.
    /// </summary>
    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag.Equals("Bullet"))
        {
            ShipGetHit();
            Bullet bullet = collision.GetComponent<Bullet>();
            bullet.HitEnemy(null);
        }
    }

    /// <summary>
    /// Every ship receives the data, but only the one whose GameObject name equals
    /// shipData.shipName becomes current. If no name matches, currentShip keeps its previous value.
    /// BaseShip.SetupShip receives evolveLevel before shipLevel. Lightning damage is the base
    /// damage scaled by the ship-level modifier.
    /// </summary>
    public void SetupShip(ShipData shipData, int shipLevel, int evolveLevel)
    {
        for (int i = 0; i < listShips.Count; i++)
        {
            listShips[i].SetupShip(shipData, evolveLevel, shipLevel);
            if (listShips[i].gameObject.name.Equals(shipData.shipName))
            {
                currentShip = listShips[i];
            }
            else
            {
                listShips[i].gameObject.SetActive(false);
            }
        }
        CheckDamageBuff();
        lightningManager.SetDamage(lightningBaseDamage * Formula.GetShipUpgradeModifier(shipLevel));
    }

    /// <summary>
    /// Each training track is tiered, and higher levels keep the lower bonuses. For example, gun
    /// level 3 gives maxPowerUp 5, powerUpDamagePercento 4 and overload on every gun pickup, while
    /// level 0 gives a cap of 4.
    /// </summary>
    void SetPilotTraining()
    {
        //Gun Upgrade
        int gunUpgradeLevel = GameData.Instance.dataKeeper.GetGunUpgradeLevel();
        if (gunUpgradeLevel >= 1)
        {
            maxPowerUp = 1 + 4;
            if (gunUpgradeLevel >= 2)
            {
                powerUpDamagePercento = 4;
                activeOverloadWhenGetGunUpgrade = gunUpgradeLevel >= 3;
            }
            else
            {
                powerUpDamagePercento = 0;
            }
        }
        else
        {
            maxPowerUp = 4;
            powerUpDamagePercento = 0;
            activeOverloadWhenGetGunUpgrade = false;
        }
        // Called once maxPowerUp has its final value for this run.
        UINaviInGame.instance.SetPowerBarCount();
        int overloadLevel = GameData.Instance.dataKeeper.GetOverloadLevel();
        if (overloadLevel >= 1)
        {
            // Overload: 7.2 s at level 1 or above, otherwise 6 s. The multiplier is 1.5 at level 2
            // or above, otherwise 1.3, which replaces the field's 1.35 default. Level 3 also
            // enables chain lightning.
            overloadDuration = 6f + 1.2f;
            if (overloadLevel >= 2)
            {
                overloadDamageMultiply = 1.3f + 0.2f;
                ableToStrikeLightning = overloadLevel >= 3;
            }
            else
            {
                overloadDamageMultiply = 1.3f;
            }
        }
        else
        {
            overloadDuration = 6f;
            overloadDamageMultiply = 1.3f;
        }
        int shieldLevel = GameData.Instance.dataKeeper.GetShieldLevel();
        if (shieldLevel >= 1)
        {
            // Shield: 22.5 s at level 1 or above, otherwise 15 s. The post-hit grace is 3 s at
            // level 2 or above, otherwise 2 s. Level 3 grants a shield on revive.
            shieldDuration = 15f + 7.5f;
            if (shieldLevel >= 2)
            {
                shieldDurationAfterBroken = 2f + 1;
                gainShieldOnRevive = shieldLevel >= 3;
            }
            else
            {
                shieldDurationAfterBroken = 2;
            }
        }
        else
        {
            shieldDuration = 15;
            shieldDurationAfterBroken = 2;
            gainShieldOnRevive = false;
        }
        int missileLevel = GameData.Instance.dataKeeper.GetMissileLevel();
        if (missileLevel >= 1)
        {
            // Missiles: damage ×1.25 at level 1 or above, 8 missiles instead of 6 at level 2 or
            // above, and splash damage at level 3.
            missileDamageMultiply = 1f + 0.25f;
            if (missileLevel >= 2)
            {
                missileCount = 8;
                missileDoSplashDamage = missileLevel >= 3;
            }
            else
            {
                missileCount = 6;
            }
        }
        else
        {
            missileDamageMultiply = 1f;
            missileCount = 6;
            missileDoSplashDamage = false;
        }
        int wealthLevel = GameData.Instance.dataKeeper.GetWealthLevel();
        if (wealthLevel >= 1)
        {
            // Wealth: magnet radius 1.56 instead of 1.2 at level 1 or above, and a drop-item
            // disappear rate of 0.7 instead of 1 at level 2 or above. Level 3 pauses the drop
            // countdown at wave end. These rates are written onto GameController, not kept here.
            magnetDefaultRadious = 1.2f + 0.36f;
            if (wealthLevel >= 2)
            {
                GameController.Instance.dropItemDisappearRate = 1f - 0.3f;
                GameController.Instance.dropItemPauseCountDownWhileWaveEnd = wealthLevel >= 3;
            }
            else
            {
                GameController.Instance.dropItemDisappearRate = 1f;
            }
        }
        else
        {
            magnetDefaultRadious = 1.2f;
            GameController.Instance.dropItemDisappearRate = 1f;
            GameController.Instance.dropItemPauseCountDownWhileWaveEnd = false;
        }
        // The trained radius is kept in magnetDefaultRadious so CancelMagnet can restore it after
        // an upgrade raises the range to 5.
        magnet.magnetRange = magnetDefaultRadious;
    }

    void SetBooster()
    {
        // Copies the booster purchases for this run. ApplyBooster later uses them, and OverLoad
        // and ShieldUp clear their own flags when they use them.
        gunBooster = UIPlayerInfor.Instance.IsGunBoostActived;
        overloadBooster = UIPlayerInfor.Instance.IsOverLoadBoostActived;
        shieldBooster = UIPlayerInfor.Instance.IsShieldBoostActived;
        AnalyticDataCollector.Instance.analIngame.booster_gunupgrade = gunBooster ? 1 : 0;
        AnalyticDataCollector.Instance.analIngame.booster_shield = shieldBooster ? 1 : 0;
        AnalyticDataCollector.Instance.analIngame.booster_overload = overloadBooster ? 1 : 0;
    }

    public bool ChangeControlStyle(bool styleA)
    {
        controlStyleA = styleA;
        PlayerPrefs.SetInt("ControlStyle", controlStyleA ? 1 : 0);
        return controlStyleA;
    }

    /// <summary>
    /// MoveTowards caps each step at MovingSpeed·deltaTime, e.g. 35 × 0.02 = 0.7 units per frame at
    /// 50 fps. While slowed, that capped step is scaled again, so a slowModifier of 0.5 moves 0.35
    /// units.
    /// </summary>
    void Move(Vector2 mousePosition)
    {
        Vector2 targetPosition = Vector2.zero;
        if (controlStyleA)
        {
            targetPosition = ControlA(mousePosition);
        }
        else
        {
            targetPosition = ControlB(mousePosition);
        }

        if (beingSlowed)
        {
            Vector3 cappedTargetPosition = Vector2.MoveTowards(myTransform.position, targetPosition, MovingSpeed * Time.deltaTime);
            myTransform.position += (cappedTargetPosition - myTransform.position) * slowModifier;
        }
        else
        {
            myTransform.position = Vector2.MoveTowards(myTransform.position, targetPosition, MovingSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// Style A target: pointer minus the recorded offset, clamped on both axes to ±maxX and ±maxY.
    /// </summary>
    Vector2 ControlA(Vector2 mousePosition)
    {
        Vector2 position;
        position = mousePosition - transVector;
        position.x = Mathf.Clamp(position.x, -maxX, maxX);
        position.y = Mathf.Clamp(position.y, -maxY, maxY);
        return position;
    }

    /// <summary>
    /// Style B target: pointer plus the offset. Only the upper y edge is clamped; x and the lower y
    /// edge are not.
    /// </summary>
    Vector2 ControlB(Vector2 mousePosition)
    {
        Vector2 position = mousePosition + transVector;
        if (position.y > maxY)
        {
            position.y = maxY;
        }
        return position;
    }

    /// <summary>
    /// Cycles through the ships and wraps to the start, e.g. with 3 ships index 2 goes to 0.
    /// EnableShip and DisableShip are used here instead of SetActive.
    /// </summary>
    public void ChangeShip()
    {
        currentShipIndex++;
        if (currentShipIndex > listShips.Count - 1)
        {
            currentShipIndex = 0;
        }
        for (int i = 0; i < listShips.Count; i++)
        {
            if (i == currentShipIndex)
            {
                currentShip = listShips[i];
                currentShip.EnableShip();
            }
            else
            {
                listShips[i].DisableShip();
            }
        }
    }

    /// <summary>
    /// With no shield, a hit kills the ship. The first hit on a shield starts its grace break.
    /// Later hits on an already-hit shield do nothing until the shield turns off.
    /// </summary>
    public void ShipGetHit()
    {
        if (invulnerable)
        {
            return;
        }
        if (!shielding)
        {
            ShipDie();
        }
        else
        {
            if (!shieldHit)
            {
                Pooling.Instance.ReturnObject("Fx_Enemies_Shield_Hit",
                    Pooling.Instance.SpawnObject("Fx_Enemies_Shield_Hit", myTransform.position, true, "Effects/"), 1f);
                ShieldHit();
            }
        }
    }

    /// <summary>
    /// Deactivating the GameObject stops this behaviour's coroutines, so the magnet and overload
    /// countdowns would never finish on their own. Their cancel methods are therefore called here
    /// to reset range, guns and UI. CancelInvoke drops any pending ShipVulnerable.
    /// </summary>
    void ShipDie()
    {
        // destroy ship
        for (int i = 0; i < listShips.Count; i++)
        {
            listShips[i].ShipDie();
        }
        Pooling.Instance.ReturnObject("CharacterDie", Pooling.Instance.SpawnObject("CharacterDie", myTransform.position, true, "Effects/"), 5f);
        isDead = true;
        shipGunUpgradeEffect.SetActive(false);
        gameObject.SetActive(false);
        CancelInvoke();
        moveAble = false;
        CancelMagnet();
        CancelOverload();
        InGameSound.Instance.ShipExplode();
        GameController.Instance.GameLose();
    }

    /// <summary>
    /// Reactivates control and the ship object, then has the magnet re-check items.
    /// </summary>
    public void ShipRevive()
    {
        shipGunUpgradeEffect.SetActive(false);
        moveAble = true;
        isDead = false;
        gameObject.SetActive(true);
        magnet.CheckItem();
    }

    public void ShipShoot()
    {
        for (int i = 0; i < listShips.Count; i++)
        {
            listShips[i].ShipStart();
        }
    }

    public void ShipStopShooting()
    {
        for (int i = 0; i < listShips.Count; i++)
        {
            listShips[i].ShipStop();
        }
    }

    public void DisableAllHitBox()
    {
        boxCollider.enabled = false;
    }

    /// <summary>
    /// A repeat pickup only resets the 10 s timer, and the running countdown reads the new value.
    /// The first pickup scales the effect in over 0.5 s before starting the countdown. If the ship
    /// was deactivated in the meantime, the magnet is cancelled instead, because a coroutine cannot
    /// be started on an inactive object.
    /// </summary>
    public void MagnetUpgrade()
    {
        if (shipOut)
        {
            return;
        }
        magnetUpgradeCoolDown = 10f;
        if (magnetUpgrading)
        {
            ItemUI.Instance.MagnetCoolDown(10, true);
        }
        else
        {
            magnetUpgrading = true;
            shipMagnetEffect.SetActive(true);
            Transform magnetEffect = shipMagnetEffect.transform;
            magnetEffect.localScale = Vector3.zero;
            magnetEffect.DOScale(Vector3.one, 0.5f).OnComplete(() =>
            {
                ItemUI.Instance.MagnetCoolDown(10, false);
                if (gameObject.activeSelf)
                {
                    StartCoroutine(MagnetUpgradeCountDown());
                } else
                {
                    CancelMagnet();
                }
            });
        }
    }
    /// <summary>
    /// Range stays at 5 while the timer runs. It drains with plain deltaTime and is not scaled by
    /// powerupCountDownRate.
    /// </summary>
    IEnumerator MagnetUpgradeCountDown()
    {
        magnet.magnetRange = 5f;
        do
        {
            magnetUpgradeCoolDown -= Time.deltaTime;
            yield return null;
        } while (magnetUpgradeCoolDown > 0);
        CancelMagnet();
    }

    public void CancelMagnet()
    {
        magnetUpgrading = false;
        magnet.magnetRange = magnetDefaultRadious;
        InGameSound.Instance.StopMagnetLoop();
        ItemUI.Instance.CancelMagnetCoolDown();
        shipMagnetEffect.transform.DOScale(Vector3.zero, 0.5f).OnComplete(() =>
        {
            shipMagnetEffect.SetActive(false);
        });
    }

    public void SetUseMaxMagnetRange(bool useIt)
    {
        magnet.useMaxRange = useIt;
    }

    /// <summary>
    /// Pickups at the cap do not fly an effect; they only trigger overload when training allows it.
    /// The cap is checked at pickup time, so several effects can be in flight at once.
    /// </summary>
    public void PowerUp()
    {
        if (shipOut)
        {
            return;
        }
        if (currentPowerUp < maxPowerUp)
        {
            Transform powerUp = Pooling.Instance.SpawnObject("Fx_powerUp_Damage", "Effects/").GetComponent<Transform>();
            powerUp.position = myTransform.position;
            powerUp.GetChild(2).GetComponent<TrailRenderer>().Clear();
            Vector3 targetPos = UINaviInGame.instance.NextPowerUpPosition();
            targetPos.z = 0;
            Vector2 dir = (targetPos - myTransform.position);
            float distance = Vector2.Distance(targetPos, myTransform.position);
            // The flight takes distance/8 seconds, e.g. 4 units takes 0.5 s. The curve's control
            // point sits halfway along a direction turned 8–15 degrees to either side.
            float duration = distance / 8;
            distance /= 2;
            dir.Normalize();
            dir = Static.VectorByRotateAngle(Random.Range(8, 16) * (Random.value < 0.5f ? -1 : 1), dir);
            Vector3 controlPoint = Static.PointDistanceFromPoint(distance, dir, myTransform.position);
            Vector3[] path = { myTransform.position, controlPoint, targetPos };
            powerUp.DOPath(path, duration, PathType.CatmullRom, PathMode.TopDown2D, 5, Color.red).SetEase(Ease.InQuad).OnComplete(delegate
            {
                shipGunUpgradeEffect.SetActive(false);
                shipGunUpgradeEffect.SetActive(true);
                // The level rises only when the flying effect arrives, not when the item is picked
                // up, so a second effect in flight may arrive at the cap. Overload keeps the guns
                // at the cap.
                currentPowerUp = Mathf.Min(currentPowerUp + 1, maxPowerUp);
                for (int i = 0; i < listShips.Count; i++)
                {
                    // During overload the guns stay at maxPowerUp. The raised currentPowerUp takes
                    // effect when CancelOverload runs.
                    listShips[i].GunUpgrade(overLoading ? maxPowerUp : currentPowerUp);
                }
                UINaviInGame.instance.InCreaseNumPowerActived();
                Pooling.Instance.ReturnObject("Fx_powerUp_Damage_Exp",
                    Pooling.Instance.SpawnObject("Fx_powerUp_Damage_Exp", powerUp.position, true, "Effects/"), 0.8f);
                Pooling.Instance.ReturnObject("Fx_powerUp_Damage", powerUp.gameObject, 0);
                if (activeOverloadWhenGetGunUpgrade)
                {
                    OverLoad();
                }
            });
        }
        else if (activeOverloadWhenGetGunUpgrade)
        {
            OverLoad();
        }
    }

    /// <summary>
    /// The booster sets 30 s once and is then used up. Otherwise remaining time is only raised to
    /// overloadDuration, never shortened, so 10 s left from a booster survives a 7.2 s pickup. If
    /// overload is already running, only the UI and effect are refreshed, and the running
    /// GunOverLoad loop sees the new time.
    /// </summary>
    public void OverLoad()
    {
        if (shipOut)
        {
            return;
        }
        if (overloadBooster)
        {
            overLoadCoolDown = overloadBoosterDuration;
            overloadBooster = false;
        }
        else if (overLoadCoolDown < overloadDuration)
        {
            overLoadCoolDown = overloadDuration;
        }
        if (overLoading)
        {
            ItemUI.Instance.OverLoadCoolDown(overLoadCoolDown, true);
            UIInGame.Instance.OverloadOff();
            UIInGame.Instance.OverloadOn();
            shipOverloadEffect.SetActive(true);
        }
        else
        {
            shipOverloadEffect.SetActive(true);
            shipOverloadEffect.transform.localScale = Vector3.zero;
            UIInGame.Instance.OverloadOn();
            StartCoroutine(GunOverLoad());
            ItemUI.Instance.OverLoadCoolDown(overLoadCoolDown, false);
            if (ableToStrikeLightning)
            {
                StartCoroutine(StrikeChainLightning());
            }
        }
    }

    /// <summary>
    /// Puts every ship at maximum gun level with the training multiplier. The countdown is scaled
    /// by powerupCountDownRate, so a rate of 0.5 makes 7.2 s last 14.4 s.
    /// </summary>
    IEnumerator GunOverLoad()
    {
        for (int i = 0; i < listShips.Count; i++)
        {
            listShips[i].SetOverLoadDamage(overloadDamageMultiply);
            listShips[i].GunUpgrade(MaxPowerUp);
        }
        overLoading = true;
        do
        {
            overLoadCoolDown -= Time.deltaTime * GameController.Instance.powerupCountDownRate;
            yield return null;
        } while (overLoadCoolDown > 0);
        CancelOverload();
    }

    /// <summary>
    /// Restores each ship to multiplier 1 and its real gun level. Clearing strikeLightning ends
    /// StrikeChainLightning once its current wait is over.
    /// </summary>
    public void CancelOverload()
    {
        overLoading = false;
        for (int i = 0; i < listShips.Count; i++)
        {
            listShips[i].SetOverLoadDamage(1);
            listShips[i].GunUpgrade(currentPowerUp);
        }
        shipOverloadEffect.SetActive(false);
        UIInGame.Instance.OverloadOff();
        strikeLightning = false;
        ItemUI.Instance.CancelOverloadCoolDown();
    }

    /// <summary>
    /// Timer handling matches OverLoad: the booster gives 60 s once, and otherwise time is only
    /// raised to shieldDuration. Refreshing a broken shield stops its grace countdown, so the
    /// shield then lasts the full main timer again.
    /// </summary>
    public void ShieldUp()
    {
        if (shipOut)
        {
            return;
        }
        if (shieldBooster)
        {
            shieldCoolDown = shieldBoosterDuration;
            shieldBooster = false;
        }
        else if (shieldCoolDown < shieldDuration)
        {
            shieldCoolDown = shieldDuration;
        }
        if (shielding)
        {
            if (shieldHit)
            {
                ShieldRecover();
            }
            ItemUI.Instance.ShieldCoolDown(shieldCoolDown, true);
        }
        else
        {
            shipShield.SetActive(true);
            shipShield.transform.GetChild(1).gameObject.SetActive(true);
            shipShield.transform.GetChild(2).gameObject.SetActive(false);
            shieldHit = false;
            shielding = true;
            Transform shield = shipShield.transform;
            shield.localScale = Vector3.zero;
            shield.DOScale(Vector3.one, 0.3f);
            UIInGame.Instance.ShieldOn();
            QuestDataCollection.Instance.EnableShield();
            ItemUI.Instance.ShieldCoolDown(shieldCoolDown, false);
            this.PostEvent(EventID.SHIELD_UP);
            // Started by name so ShieldCoolDown can stop it by name.
            StartCoroutine("ShieldCoolDownToBreak");
        }
    }
    /// <summary>
    /// When time runs out, the shield is turned off only if it was never hit. A hit shield is
    /// turned off by ShieldCoolDown instead.
    /// </summary>
    IEnumerator ShieldCoolDownToBreak()
    {
        shieldCoolDownToBreak = true;
        do
        {
            shieldCoolDown -= Time.deltaTime * GameController.Instance.powerupCountDownRate;
            if (shieldCoolDown <= 0)
            {
                shieldCoolDownToBreak = false;
            }
            yield return null;
        } while (shieldCoolDownToBreak);
        if (!shieldHit)
        {
            TurnOffShield();
        }
    }

    void ShieldHit()
    {
        shieldHit = true;
        StartCoroutine("ShieldCoolDown");
        // The grace period is the smaller of remaining time and shieldDurationAfterBroken. For
        // example, 10 s left with 3 s of grace gives 3 s, and 1.5 s left gives 1.5 s.
        ItemUI.Instance.ShieldCoolDown(shieldCoolDown > shieldDurationAfterBroken ? shieldDurationAfterBroken : shieldCoolDown, true);
        InGameSound.Instance.ShieldHitEffect(true);
        UIInGame.Instance.ShieldBreak(true);
    }

    void ShieldRecover()
    {
        shieldHit = false;
        StopCoroutine("ShieldCoolDown");
        shipShield.GetComponent<Animation>().Stop();
        InGameSound.Instance.ShieldHitEffect(false);
        UIInGame.Instance.ShieldBreak(false);
    }

    /// <summary>
    /// Unlike the main timer, the grace period drains with plain deltaTime.
    /// </summary>
    IEnumerator ShieldCoolDown()
    {
        shipShield.GetComponent<Animation>().Play();
        float coolDown = shieldCoolDown > shieldDurationAfterBroken ? shieldDurationAfterBroken : shieldCoolDown;
        do
        {
            coolDown -= Time.deltaTime;
            yield return null;
        } while (coolDown > 0);
        InGameSound.Instance.ShieldDownEffect();
        // The main countdown would else run on and drain the next shield's time as well.
        StopCoroutine("ShieldCoolDownToBreak");
        TurnOffShield();
    }

    /// <summary>
    /// Clears both flags so the next ShieldUp takes the fresh-shield branch. The shield shrinks to
    /// 0.1 scale before it is hidden.
    /// </summary>
    public void TurnOffShield()
    {
        shielding = false;
        shieldHit = false;
        UIInGame.Instance.ShieldOff();
        QuestDataCollection.Instance.DisableShield();
        this.PostEvent(EventID.SHIELD_OFF);
        shipShield.GetComponent<Animation>().Stop();
        shipShield.transform.DOScale(new Vector3(0.1f, 0.1f, 0.1f), 0.3f).OnComplete(() =>
        {
            shipShield.SetActive(false);
        });
    }

    public void ShootMissle()
    {
        if (gameObject.activeSelf)
        {
            StartCoroutine(ShootHeatSeekingMissle());
        }
    }

    /// <summary>
    /// Missiles fan out evenly starting straight up: 360/6 = 60° apart, or 45° with 8 missiles.
    /// Each missile targets a random in-screen enemy from a snapshot taken at launch, so several
    /// can pick the same one. With none in screen, all missiles aim at the dummy target. Every
    /// missile spawns in the same frame.
    /// </summary>
    IEnumerator ShootHeatSeekingMissle()
    {
        float spacingAngle = 360f / missileCount;
        Vector2 shootDirection = Static.VectorByRotateAngle(0, Vector2.up);
        BaseEnemy[] inScreenEnemies = GameController.Instance.enemies.Where(enemy => enemy.inScreen == true).ToArray();

        InGameSound.Instance.RocketLaunch();
        for (int i = 0; i < missileCount; i++)
        {
            HeatSeekingMissile missle = Pooling.Instance.SpawnObject("HeatSeekingMissile", myTransform.position, true, "Bullets/").GetComponent<HeatSeekingMissile>();
            missle.myTransform.position = myTransform.position;
            missle.SetDamage(currentShip.currentShipLevel, missileDamageMultiply);
            if (inScreenEnemies.Length > 0)
            {
                BaseEnemy target = inScreenEnemies[Random.Range(0, inScreenEnemies.Length)];
                missle.Shoot(target.myTransform, shootDirection, 0, missileDoSplashDamage);
            }
            else
            {
                missle.Shoot(dummyTarget.myTransform, shootDirection, 0, missileDoSplashDamage);
            }
            shootDirection = Static.VectorByRotateAngle(spacingAngle, shootDirection);
        }
        yield return null;
    }

    /// <summary>
    /// The first strike is immediate, then one follows every 2.5 s at the nearest enemy. A nearest
    /// target that is the dummy is skipped. The do-while runs at least once and stops after
    /// CancelOverload clears the flag.
    /// </summary>
    public IEnumerator StrikeChainLightning()
    {
        strikeLightning = true;
        do
        {
            Transform target = GameController.Instance.EnemyNearestToObject(myTransform);
            if (target != null && target != dummyTarget.myTransform)
            {
                lightningManager.ChainLightning(myTransform, target, 3);
            }
            yield return new WaitForSeconds(strikeLightningCoolDown);
        } while (strikeLightning);
    }

    /// <summary>
    /// Remaining buff time comes from saved data, and while it is positive every ship deals ×1.3
    /// damage. The countdown always starts, so with 0 remaining the ships are reset to ×1 on the
    /// next frame.
    /// </summary>
    void CheckDamageBuff()
    {
        int buffRemainTime = GameData.Instance.dataKeeper.GetBuffRemainTime(ITEM_NAME.DAMAGE_BOOST.ToString());
        if (buffRemainTime > 0)
        {
            for (int i = 0; i < listShips.Count; i++)
            {
                listShips[i].SetDamageBuff(1.3f);
            }
        }

        StartCoroutine(CountDownDamageBuff(buffRemainTime));
    }

    IEnumerator CountDownDamageBuff(int expireTime)
    {
        // Real-time wait, so changes to Time.timeScale do not stretch the buff.
        yield return new WaitForSecondsRealtime(expireTime);
        for (int i = 0; i < listShips.Count; i++)
        {
            listShips[i].SetDamageBuff(1f);
        }
    }

    public void UseBooster()
    {
        StartCoroutine(ApplyBooster());
    }

    /// <summary>
    /// Gun booster: two PowerUp calls 0.5 s apart. Overload and shield follow after 0.5 s waits
    /// each. OverLoad and ShieldUp read their booster flags themselves, which gives the 30 s and 60
    /// s durations.
    /// </summary>
    IEnumerator ApplyBooster()
    {
        if (gunBooster)
        {
            UIInGame.Instance.ShowGetItemText(UILocalization.Instance.GetLocalizedValue("txt_booster_gun"), myTransform.position);
            UIInGame.Instance.SetTextStyleItemText(UILocalization.Instance.GetLocalizedValue("txt_booster_gun"));
            for (int i = 0; i < gunBoosterPowerUpCount; i++)
            {
                if (i != 0)
                {
                    yield return new WaitForSeconds(0.5f);
                }
                PowerUp();
            }
            gunBooster = false;
        }

        if (overloadBooster)
        {
            yield return new WaitForSeconds(0.5f);
            OverLoad();
            UIInGame.Instance.ShowGetItemText(UILocalization.Instance.GetLocalizedValue("txt_booster_overload"), myTransform.position);
            UIInGame.Instance.SetTextStyleItemText(UILocalization.Instance.GetLocalizedValue("txt_booster_overload"));
        }

        if (shieldBooster)
        {
            yield return new WaitForSeconds(0.5f);
            UIInGame.Instance.ShowGetItemText(UILocalization.Instance.GetLocalizedValue("txt_booster_shield"), myTransform.position);
            UIInGame.Instance.SetTextStyleItemText(UILocalization.Instance.GetLocalizedValue("txt_booster_shield"));
            ShieldUp();
        }
    }

    /// <summary>
    /// Values of 1 or more mean no slow. Lower values are used as given, e.g. 0.4 applies 40% of
    /// each step.
    /// </summary>
    public void SetSlow( float value)
    {
        if (value >=1)
        {
            value = 1;
            beingSlowed = false;
        } else
        {
            beingSlowed = true;
        }
        slowModifier = value;
    }

    /// <summary>
    /// The ship flies from startPosition to inScreenPosition over 1 s with movement disabled, and
    /// becomes vulnerable 1.5 s after it arrives. The revive-shield visual is shown only when
    /// training does not grant a real shield. When gameEnd is set, arrival only clears isDead,
    /// which releases the wait in ToInfinityAndBeyond.
    /// </summary>
    public void Revive()
    {
        invulnerable = true;
        gameObject.SetActive(true);
        moveAble = false;
        myTransform.position = startPosition;
        if(!gainShieldOnRevive)
        {
            reviveShield.gameObject.SetActive(true);
        }
        myTransform.DOMove(inScreenPosition, 1f).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            if (gameEnd)
            {
                isDead = false;
            }
            else
            {
                ShipRevive();
                ShipShoot();
            }
            Invoke("ShipVulnerable", 1.5f);
        });
        if (!gameEnd && gainShieldOnRevive)
        {
            ShieldUp();
        }
        // Revives are counted only once the saved max level is above 1.
        if (GameData.Instance.dataKeeper.GetMaxLevel() > 1)
        {
            GameData.Instance.dataKeeper.CountRevivePerHour();
        }
    }

    void ShipVulnerable()
    {
        reviveShield.gameObject.SetActive(false);
        invulnerable = false;
    }

    /// <summary>
    /// The tutorial path only posts ShipInPosition, leaving the ship invulnerable and still.
    /// Otherwise the level starts and the boosters are applied.
    /// </summary>
    public IEnumerator FlyInDone(float time)
    {
        yield return new WaitForSeconds(time);
        shipOut = false;
        InGameSound.Instance.PlayShipEngine(0.1f, false);
        if (GameController.Instance.showTutorial)
        {
            this.PostEvent(EventID.ShipInPosition);
        }
        else
        {
            invulnerable = false;
            ShipRevive();
            ShipShoot();
            GameController.Instance.StartLevel();
            UseBooster();
            this.PostEvent(EventID.SHIP_IN);
        }
    }

    /// <summary>
    /// A dead ship is revived first, and the coroutine waits until isDead clears after the 1 s
    /// revive flight. Then every power and the hitbox are removed, and shipOut blocks pickups still
    /// in flight. The ship moves to (0, -1) over 0.75 s, and FlyOut calls LevelWin 2.2 s later.
    /// </summary>
    public IEnumerator ToInfinityAndBeyond()
    {
        if (isDead)
        {
            Revive();
        }
        yield return new WaitUntil(() => !isDead);
        moveAble = false;
        DisableAllHitBox();
        ShipStopShooting();
        TurnOffShield();
        CancelMagnet();
        CancelOverload();
        CurrentShip.PlayFlyOutAnimation();
        shipOut = true;
        myTransform.DOMove(new Vector3(0f, -1f), 0.75f).OnComplete(
            () =>
            {
                StartCoroutine(FlyOut());
            }
            );
        yield return null;
    }

    IEnumerator FlyOut()
    {
        yield return new WaitForSeconds(2.2f);
        InGameSound.Instance.StopShipEngine();
        GameController.Instance.LevelWin();
    }
}
