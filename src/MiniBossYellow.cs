/*
 * Yellow miniboss enemy; both overrides simply defer to MiniBoss.
 */
using DG.Tweening;
using UnityEngine;

public class MiniBossYellow : MiniBoss
{
    protected override void Start()
    {
        base.Start();
    }

    public override void StartSelfBehavior()
    {
        base.StartSelfBehavior();
    }
}
