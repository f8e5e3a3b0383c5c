using UnityEngine;

/// <summary>
/// Coral's bubble: it leaves fast and slows to a drift.
/// </summary>
public class BubbleBullet : Bullet
{
    [SerializeField] private float drag = 0.98f;
    [SerializeField] private float minSpeed = 1f;
    private float speed;

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        // Loses 2 percent a step until it reaches minSpeed.
        if (speed > minSpeed)
        {
            speed *= drag;
            direction *= drag;
        }
    }

    public override void Setup(Vector2 dir, float speed, float damage, params object[] agrs)
    {
        base.Setup(dir, speed, damage, agrs);
        this.speed = speed;
    }
}
