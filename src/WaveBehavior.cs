/*
 * Base for wave-wide enemy behaviors: a per-frame coroutine counts the cooldown down and calls the
 * overridable Action whenever it reaches zero, and subclasses reset coolDown inside Action.
 */
using UnityEngine;
using System.Collections;

public class WaveBehavior : MonoBehaviour
{
    protected float coolDown;
    protected bool playingWaveBehavior;

    protected virtual void Start()
    {

    }

    private void OnDestroy()
    {
        playingWaveBehavior = false;
    }

    /// <summary>
    /// The flag check keeps a second call from starting a second update loop.
    /// </summary>
    public virtual void StartWaveBehavior()
    {
        if (!playingWaveBehavior)
        {
            playingWaveBehavior = true;
            StartCoroutine(ActionUpdate());
        }
    }

    public virtual void StopWaveBehavior()
    {
        playingWaveBehavior = false;
        // Stops this object's coroutines, including any volleys or dives a subclass started.
        StopAllCoroutines();
    }

    protected IEnumerator ActionUpdate()
    {
        while(playingWaveBehavior)
        {
            if(coolDown <= 0)
            {
                Action();
            }
            else
            {
                coolDown -= Time.deltaTime;
            }
            yield return null;
        }
    }

    /// <summary>
    /// When Action is not overridden, coolDown stays at zero and this runs every frame.
    /// </summary>
    protected virtual void Action()
    {

    }

    public virtual void SetSkillRate(MobBehaviorDifficult difficult, DifficultScaling diffScaling, BehaviorScript behaviorScript)
    {

    }
}
