/*
 * Drives a drone that fires from every gun transform on a repeating timer and leaves movement to
 * subclasses. Awake caches the transform. Start passes the serialized mother ship to SetupDrone,
 * which also resets damage to the base value. Update counts the cooldown down and calls Shoot,
 * which takes one pooled bullet per gun and aims it along that gun. LateUpdate then calls
 * MoveDrone, so any movement runs after the shots of the same frame.
 */
using UnityEngine;

public class BaseDrone : MonoBehaviour
{
    private Transform mytransform;

    [SerializeField] protected Transform motherShip;

    protected ShipController shipController;
    [SerializeField] protected Vector2 offset;
    [SerializeField] protected Transform[] guns;
    protected GameObject[] shootEffects;

    [SerializeField] protected float attackSpeed;
    [SerializeField] protected float attackCoolDown;
    [SerializeField] protected float droneBaseDamage;
    protected float droneDamage;

    [SerializeField] protected float droneSpeed;
    [SerializeField] protected float droneMaxSpeed;
    [SerializeField] protected string bulletName = "Bullet";
    [SerializeField] protected float bulletSpeed = 18;

    public Transform myTransform
    {
        get { return mytransform; }
    }

    protected virtual void Awake()
    {
        mytransform = GetComponent<Transform>();
    }

    protected virtual void Start()
    {
        SetupDrone(motherShip);
    }

    public virtual void SetupDrone(Transform motherShip)
    {
        this.motherShip = motherShip;
        // A multiplier of 1 makes droneDamage equal droneBaseDamage, so each setup undoes any
        // earlier SetDroneDamage scaling.
        SetDroneDamage(1);
    }

    public void SetDroneDamage(float multiply)
    {
        droneDamage = droneBaseDamage * multiply;
    }

    protected virtual void Update()
    {
        float delta = Time.deltaTime;

        attackCoolDown -= delta;
        // The serialized attackCoolDown is the delay before the first shot. After that the reset
        // to attackSpeed fixes the interval, e.g. 0.5 gives a shot about every half second.
        if (attackCoolDown < 0)
        {
            Shoot();
            attackCoolDown = attackSpeed;
        }
    }

    protected virtual void LateUpdate()
    {
        MoveDrone();
    }

    protected virtual void Shoot()
    {
        for (int i = 0; i < guns.Length; ++i)
        {
            // shootEffects is indexed in step with guns. Turning the effect off and then on
            // re-enables it even if it is still active from the last shot.
            shootEffects[i].SetActive(false);
            shootEffects[i].SetActive(true);
            var bullet = Pooling.Instance.SpawnObject(bulletName, "Bullets/").GetComponent<Bullet>();
            bullet.myTransform.position = guns[i].position;
            bullet.myTransform.localEulerAngles = guns[i].localEulerAngles;
            bullet.Setup(guns[i].up, bulletSpeed, droneDamage);
        }
    }

    /// <summary>
    /// Empty hook that LateUpdate calls every frame, so a subclass moves the drone after Update has
    /// fired.
    /// </summary>
    protected virtual void MoveDrone()
    {
    }
}
