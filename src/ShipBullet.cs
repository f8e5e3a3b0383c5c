/*
 * Bullet subclass whose Awake, FixedUpdate and Setup only forward to the base versions, so it
 * behaves exactly like Bullet. ProximoBullet derives from it.
 */
using UnityEngine;

public class ShipBullet : Bullet
{
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
    }

    public override void Setup(Vector2 dir, float speed, float damage, params object[] agrs)
    {
        base.Setup(dir, speed, damage, agrs);
    }
}
