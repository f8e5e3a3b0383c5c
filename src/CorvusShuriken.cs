using UnityEngine;

/// <summary>
/// A blade in Corvus's ring. It spins where the ring holds it; a hit only hides it, so the ship
/// can enable it again.
/// </summary>
public class CorvusShuriken : Bullet
{
    [SerializeField] private float spinSpeed = 720f;
    protected BaseShip ship;

    protected override void FixedUpdate()
    {
        myTransform.Rotate(new Vector3(0, 0, spinSpeed * Time.fixedDeltaTime));
    }

    /// <summary>
    /// Binds the blade to the ship whose ring holds it.
    /// </summary>
    public void Shoot(BaseShip ship)
    {
        this.ship = ship;
    }

    public override void HitEnemy(BaseEnemy enemy = null)
    {
        // Blades already hidden make no explosion.
        if (gameObject.activeSelf)
        {
            Pooling.Instance.ReturnBulletExplode(Pooling.Instance.SpawnBulletExplode(bullletExplodeName, myTransform.position), 1f);
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The ring may swing the blade off screen; it stays in the ring.
    /// </summary>
    protected override void OnBecameInvisible()
    {
    }
}
