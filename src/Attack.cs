/*
 * Attack behavior that forwards one of the shooting actions to the owning enemy and then blocks
 * further attacks for a cooldown counted down frame by frame. isFree reports ready only once the
 * countdown reaches zero and the attacking flag is off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Attack : EnemyBehavior
{
    [SerializeField]
    private float coolDown = 0;

    private Coroutine coolDownRoutine;
    
    public bool attacking;

    public override bool isFree()
    {
        return coolDown <= 0 && !attacking;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Restarts the countdown on enable, so a cooldown left over when the object was
        // deactivated keeps running down.
        coolDownRoutine = StartCoroutine(CoolDown());
    }

    public override void Action(params object[] args)
    {
        base.Action(args);
        switch ((ActionType)args[0])
        {
            case ActionType.Shoot:
                baseEnemy.Action(ActionType.Shoot);
                break;
            case ActionType.AimShoot:
                baseEnemy.Action(ActionType.AimShoot);
                break;
            case ActionType.ShootFree:
                baseEnemy.Action(ActionType.ShootFree);
                break;
        }
        // Each attack costs the base cooldown plus half a second, so a base of 2 keeps the enemy
        // busy for about 2.5 s. The running countdown is replaced so only one coroutine decrements
        // it.
        coolDown = Static.enemyAttackCoolDown + 0.5f;
        if (coolDownRoutine != null)
            StopCoroutine(coolDownRoutine);
        coolDownRoutine = StartCoroutine(CoolDown());
    }

    public void ResetCoolDown()
    {
        coolDown = Static.enemyAttackCoolDown;
    }

    IEnumerator CoolDown()
    {
        while(coolDown > 0)
        {
            coolDown -= Time.deltaTime;
            yield return null;
        }
    }
}
