/*
 * A mini-boss type whose OnTriggerEnter2D override has an empty body and does not call the base.
 */
using UnityEngine;

public class SuperShooter : MiniBoss
{


    override protected void Awake()
    {
        base.Awake();
    }
    override protected void Start()
    {
        base.Start();
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
    }
}
