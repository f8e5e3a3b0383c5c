/*
 * A creep with a charge effect and an animator bool named "1". TriggerAnim sets that bool for
 * callers, ActionEnd returns a Dive to idle, and Die hides the effect and clears the bool so a
 * reused instance starts without them.
 */
using System.Collections;
using UnityEngine;

public class Stalker : Creep
{
    [SerializeField] private GameObject fxCharge;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        bulletName = "EnemyBullet";
    }

    public override void Die(bool killed = true)
    {
        base.Die(killed);
        // Stops this creep's running coroutines first, so none of them can re-enable fxCharge
        // after it is hidden below.
        StopAllCoroutines();
        fxCharge.SetActive(false);
        animator.SetBool("1",false);
    }

    public override void Action(params object[] args)
    {
        base.Action(args);
        var type = (ActionType) args[0];
        if (type.Equals(ActionType.ShootFree) || type.Equals(ActionType.Shoot))
        {
        }else if (type.Equals(ActionType.AimShoot))
        {
        }
    }

    public override void ActionEnd(params object[] args)
    {
        base.ActionEnd(args);
        var type = (ActionType) args[0];
        // args[0] must be an ActionType; only Dive has an end step here.
        if (type.Equals(ActionType.Dive))
        {
            PlayAnimationState(AnimatorState.Idle);
        }
    }

    IEnumerator Shoot()
    {
        var attack = GetComponent<Attack>();
        attack.attacking = true;
        fxCharge.SetActive(true);
        InGameSound.Instance.EnemyCharge();
        yield return new WaitForSeconds(.5f);
        fxCharge.SetActive(false);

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

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        base.OnTriggerEnter2D(collision);
    }

    public void TriggerAnim(bool trigger)
    {
        // Writes directly to the same bool that Die clears, so a true set here lasts until the
        // next call or until death.
        animator.SetBool("1",trigger);
    }
}
