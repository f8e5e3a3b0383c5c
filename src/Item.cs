using UnityEngine;

/// <summary>
/// A pickup dropped by an enemy. It is thrown out, then falls until the ship touches it, the
/// ship's Magnet pulls it in, or its time runs out. ItemGunUpgrade has no class of its own and is
/// a plain Item.
/// </summary>
public class Item : MonoBehaviour
{
    [HideInInspector]
    public string itemName;
    protected Transform mytransform;
    public Transform myTransform
    {
        get { return mytransform; }
    }
    protected ShipController shipController;
    /// <summary>
    /// Set by the Magnet that pulls the item; the item stops falling on its own.
    /// </summary>
    [HideInInspector]
    public bool attracted;

    [SerializeField]
    protected float fallSpeed = 1.5f;
    [SerializeField]
    protected float scatterSpeed = 3f;
    [SerializeField]
    protected float lifeTime = 10f;
    protected Vector2 velocity;
    protected float timeLeft;

    protected virtual void Awake()
    {
        mytransform = transform;
    }

    protected virtual void Start()
    {
        shipController = GameController.Instance.PlayerShip;
    }

    /// <summary>
    /// Called on every drop: restarts the life time and throws the item up and to a random side.
    /// </summary>
    public void InititalScatter()
    {
        attracted = false;
        timeLeft = lifeTime;
        velocity = new Vector2(Random.Range(-1f, 1f), Random.Range(0.5f, 1f)) * scatterSpeed;
    }

    protected virtual void FixedUpdate()
    {
        if (!attracted)
        {
            // The throw turns into a steady fall at fallSpeed within about a second.
            velocity = Vector2.MoveTowards(velocity, Vector2.down * fallSpeed, scatterSpeed * 2 * Time.fixedDeltaTime);
            myTransform.position += (Vector3)(velocity * Time.fixedDeltaTime);
        }
        // A rate of 0.7 (wealth training) makes items last 10 / 0.7, about 14 s.
        timeLeft -= Time.fixedDeltaTime * GameController.Instance.dropItemDisappearRate;
        if (timeLeft <= 0 || myTransform.position.y < Static.MinY - 1f)
        {
            GameController.Instance.RemoveDropItem(this);
        }
    }

    protected virtual void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag.Equals("Ship"))
        {
            ItemEffect();
        }
    }

    /// <summary>
    /// Takes the item out of the scene; subclasses add their effect after this.
    /// </summary>
    protected virtual void ItemEffect()
    {
        if (itemName.Equals("ItemGunUpgrade"))
        {
            shipController.PowerUp();
        }
        GameController.Instance.RemoveDropItem(this);
    }
}
