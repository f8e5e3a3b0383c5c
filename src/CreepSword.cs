/*
 * A sword-type creep that turns each ActionType it receives into a behaviour. Plain shots fire
 * straight down. Aimed shots first turn the body toward the player's ship. Dive switches the
 * animation until ActionEnd returns it to idle. Both shot coroutines raise the Attack component's
 * attacking flag while they run, and Die stops any running coroutine and undoes what one may have
 * left half done: the charge effect, the flag and the body rotation.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class CreepSword : Creep
{
    [SerializeField] private GameObject charging;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        // Set after base.Start, so this bullet name overrides any value assigned there; both shot
        // coroutines spawn pooled bullets under this name.
        bulletName = "EnemyBullet";
    }

    public override void Action(params object[] args)
    {
        base.Action(args);
        // args[0] must be an ActionType: empty args throws IndexOutOfRangeException and another
        // type throws InvalidCastException. Types other than the three handled here get only the
        // base behaviour.
        var type = (ActionType) args[0];
        if (type.Equals(ActionType.AimShoot))
        {
            StartCoroutine(Shoot2());
        }
        else if (type.Equals(ActionType.ShootFree) || type.Equals(ActionType.Shoot))
        {
            StartCoroutine(Shoot1());
        }else if (type.Equals(ActionType.Dive))
        {
            PlayAnimationState(AnimatorState.Action,1,true,false,false);
        }
    }

    public override void ActionEnd(params object[] args)
    {
        base.ActionEnd(args);
        var type = (ActionType) args[0];
        if (type.Equals(ActionType.Dive))
        {
            PlayAnimationState(AnimatorState.Idle);
        }
    }

    IEnumerator Shoot1()
    {
        var attack = GetComponent<Attack>();
        attack.attacking = true;
        charging.SetActive(true);
        InGameSound.Instance.EnemyCharge();
        yield return new WaitForSeconds(.5f);
        charging.SetActive(false);

        InGameSound.Instance.EnemyShoot();
        var bullet = Pooling.Instance.SpawnObject(bulletName, "Bullets/").GetComponent<Bullet>();
        bullet.Setup(Vector2.down, bulletSpeed, 10);
        bullet.myTransform.position = myTransform.position;
        Static.LookAtDirection2D(bullet.myTransform, myTransform.position + Vector3.down);
        bullet.myTransform.localEulerAngles =
            new Vector3(0, 0, bullet.myTransform.localEulerAngles.z + 90);
        GameController.Instance.AddEnemyBullet(bullet);
        attack.attacking = false;
    }

    IEnumerator Shoot2()
    {
        var attack = GetComponent<Attack>();
        attack.attacking = true;
        Bob(false,false);
        bool rotating = true;
        // Vector2.Angle is unsigned (0 to 180), so the AngleDir test picks the sign. With the ship
        // offset (1, -1) the angle is 45 and the target z is 45 or -45; a ship straight below
        // gives 0 and no turn.
        float angle = Vector2.Angle(Vector2.down, GameController.Instance.ShipTransform.position - myTransform.position);
        myTransform
            .DORotate(
                new Vector3(0, 0,
                    Static.AngleDir(-myTransform.up, GameController.Instance.ShipTransform.position - myTransform.position) < 0
                        ? angle
                        : -angle), .2f).OnComplete(() => { rotating = false; });
        yield return new WaitUntil(() => !rotating);
        
        charging.SetActive(true);
        InGameSound.Instance.EnemyCharge();
        yield return new WaitForSeconds(.5f);
        charging.SetActive(false);
        InGameSound.Instance.EnemyShoot();
        var shootDirection = -myTransform.up;
        var bullet = Pooling.Instance.SpawnObject(bulletName, "Bullets/").GetComponent<Bullet>();
        bullet.Setup(shootDirection, bulletSpeed, 10);
        bullet.myTransform.position = myTransform.position;
        Static.LookAtDirection2D(bullet.myTransform, myTransform.position + shootDirection);
        bullet.myTransform.localEulerAngles =
            new Vector3(0, 0, bullet.myTransform.localEulerAngles.z + 90);
        GameController.Instance.AddEnemyBullet(bullet);
        // attacking is cleared right after firing, while the 0.2 s turn back to zero and the
        // restart of Bob still run in the tween callback.
        myTransform.DORotate(Vector3.zero, .2f).OnComplete(() => { Bob(true,true); });
        attack.attacking = false;
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        base.OnTriggerEnter2D(collision);
    }

    public override void Die(bool killed = true)
    {
        base.Die(killed);
        StopAllCoroutines();
        charging.SetActive(false);
        GetComponent<Attack>().attacking = false;
        myTransform.localEulerAngles = Vector3.zero;
    }
}
