/*
 * Overlord boss body that only records when it enters or leaves the screen; its empty trigger
 * handler keeps the base trigger logic from running.
 */
using UnityEngine;
using DG.Tweening;

public class Overlord : Boss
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
        inScreen = true;
    }
    protected override void OnBecameInvisible()
    {
        inScreen = false;
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {

    }
}
