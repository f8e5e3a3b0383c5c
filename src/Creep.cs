using UnityEngine;

/// <summary>
/// Formation mob. It starts bobbing once it is on screen, stops while it dives and bobs again when
/// the dive ends.
/// </summary>
public class Creep : BaseEnemy
{
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnBecameVisible()
    {
        base.OnBecameVisible();
        Bob();
    }

    /// <summary>
    /// args[0] is the ActionType.
    /// </summary>
    public override void Action(params object[] args)
    {
        base.Action(args);
        if (((ActionType)args[0]).Equals(ActionType.Dive))
        {
            Bob(false, false);
        }
    }

    public override void ActionEnd(params object[] args)
    {
        base.ActionEnd(args);
        if (((ActionType)args[0]).Equals(ActionType.Dive))
        {
            Bob();
        }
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
            AnalyticDataCollector.Instance.analIngame.KillEnemy();
        }
    }
}
