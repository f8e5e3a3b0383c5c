/*
 * A BaseEnemy whose overridden methods only call the base versions and whose Update and OnEnable
 * are empty. MeteorNew reads its health.MaxHealth to size meteor health and removes it from
 * GameController to end the wave.
 */
using UnityEngine;

public class MeteorNewBaseEnemy : BaseEnemy
{
    protected override void Awake()
    {
        base.Awake();
    }

    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnEnable()
    {
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void OnBecameVisible()
    {
        base.OnBecameVisible();
    }

    protected override void OnBecameInvisible()
    {
        base.OnBecameInvisible();
    }

    public override void Die(bool killed = true)
    {
        base.Die(killed);
    }

    public override void TakeDamage(float damage)
    {
        base.TakeDamage(damage);
    }
}
