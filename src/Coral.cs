/*
 * Mini-boss whose Awake and Start do nothing beyond calling the MiniBoss versions.
 */
using UnityEngine;
using DG.Tweening;

public class Coral : MiniBoss
{
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

}
