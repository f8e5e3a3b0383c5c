/*
 * A boss subclass that only flags inScreen on visibility changes and ignores 2D trigger entries;
 * Awake and Start only call the base.
 */
using UnityEngine;
using DG.Tweening;

public class Gravox : Boss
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
