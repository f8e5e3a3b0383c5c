/*
 * Boss type whose Awake, Start and trigger handling defer unchanged to Boss.
 */
using UnityEngine;

public class Diptera : Boss
{
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        base.OnTriggerEnter2D(collision);
    }
}
