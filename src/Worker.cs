/*
 * Basic creep that answers shoot-type actions with one charged shot straight down and the Dive
 * action with a dive animation, going back to idle when the dive ends. While charging it holds its
 * Attack component's attacking flag, which Die clears along with the charge effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Worker : Creep
{
    [SerializeField]
    GameObject fxCharge;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        // Set after base.Start so this bullet name replaces any value the base assigns.
        bulletName = "EnemyBullet";
    }

    public override void Die(bool killed = true)
    {
        base.Die(killed);
        StopAllCoroutines();
        fxCharge.SetActive(false);
        GetComponent<Attack>().attacking = false;
    }

    public override void Action(params object[] args)
    {
        base.Action(args);
        // args[0] must hold an ActionType; an empty array or another type throws here.
        ActionType type = (ActionType)args[0];
        if (type.Equals(ActionType.ShootFree) || type.Equals(ActionType.Shoot) || type.Equals(ActionType.AimShoot))
        {
            StartCoroutine(Shoot());
        }
        else if (type.Equals(ActionType.Dive))
        {
            PlayAnimationState(AnimatorState.Action, 1);
        }
    }

    public override void ActionEnd(params object[] args)
    {
        base.ActionEnd(args);
        if (((ActionType)args[0]).Equals(ActionType.Dive))
        {
            PlayAnimationState(AnimatorState.Idle);
        }
    }

    /// <summary>
    /// Shows half a second of charge effect and sound, then fires one bullet at normal speed
    /// straight down from the Worker.
    /// </summary>
    IEnumerator Shoot()
    {
        Attack attack = this.GetComponent<Attack>();
        attack.attacking = true;

        fxCharge.SetActive(true);
        InGameSound.Instance.EnemyCharge();

        yield return new WaitForSeconds(0.5f);
        fxCharge.SetActive(false);

        InGameSound.Instance.EnemyShoot();
        Bullet bullet = Pooling.Instance.SpawnObject(bulletName, "Bullets/").GetComponent<Bullet>();
        bullet.Setup(Vector2.down, bulletSpeed, 10f);
        bullet.myTransform.position = myTransform.position;
        Static.LookAtDirection2D(bullet.myTransform, myTransform.position + Vector3.down);
        bullet.myTransform.localEulerAngles = new Vector3(0f, 0f, bullet.myTransform.localEulerAngles.z + 90f);
        GameController.Instance.AddEnemyBullet(bullet);

        // Cleared once the bullet is out. If the Worker dies first, StopAllCoroutines ends this
        // coroutine early and Die clears the flag instead.
        attack.attacking = false;
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        base.OnTriggerEnter2D(collision);
    }
}
