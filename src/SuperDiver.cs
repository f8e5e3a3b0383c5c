/*
 * A mini-boss type whose Start and StartSelfBehavior just call MiniBoss.
 */
using UnityEngine;

public class SuperDiver : MiniBoss
{
    override protected void Start()
    {
        base.Start();

    }
    public override void StartSelfBehavior()
    {
        base.StartSelfBehavior();
    }
}
