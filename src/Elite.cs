using UnityEngine;

/// <summary>
/// Big formation enemy with its own attack loops. It bobs once its behaviour starts; its
/// subclasses pause the bob while they aim.
/// </summary>
public class Elite : BaseEnemy
{
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    public override void StartSelfBehavior()
    {
        base.StartSelfBehavior();
        Bob();
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        base.OnTriggerEnter2D(collision);
    }

    public override void Die(bool killed = true)
    {
        base.Die(killed);
        if (killed)
        {
            AnalyticDataCollector.Instance.analIngame.KillEnemy("elite");
        }
    }
}
