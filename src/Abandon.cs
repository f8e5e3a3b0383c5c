/*
 * Turns action commands into this enemy's attacks, and args[0] of Action and ActionEnd must be an
 * ActionType. AimShoot turns toward the player's ship, charges for half a second, fires one pooled
 * bullet along the new facing and turns back. Shoot and ShootFree charge and fire straight down.
 * Dive loops an action animation until ActionEnd restores idle. The Attack component's attacking
 * flag stays set while a shot runs.
 */
using DG.Tweening;
using UnityEngine;

public class Abandon : Creep
{
    /// <summary>
    /// Charge effect object, shown only during the half-second wind-up before each shot and hidden
    /// again by Die.
    /// </summary>
    [SerializeField] GameObject charging;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        // Set after base.Start, so it wins over any value the base Start leaves. Both shots spawn
        // this pool entry from Bullets/.
        bulletName = "EnemyBullet";
    }

    public override void Action(params object[] args)
    {
        base.Action(args);

        // args[0] is cast without a check, so an empty args array throws and a value that is not
        // an ActionType fails the cast. Action types not listed below do nothing here.
        ActionType action = (ActionType)args[0];

        if (action.Equals(ActionType.AimShoot))
        {
            StartCoroutine(Shoot2());
        }
        else if (action.Equals(ActionType.ShootFree) || action.Equals(ActionType.Shoot))
        {
            StartCoroutine(Shoot1());
        }
        else if (action.Equals(ActionType.Dive))
        {
            PlayAnimationState(AnimatorState.Action, 1, loop: true, exitLoop: false);
        }
    }

    public override void ActionEnd(params object[] args)
    {
        base.ActionEnd(args);

        ActionType action = (ActionType)args[0];

        if (action.Equals(ActionType.Dive))
        {
            PlayAnimationState(AnimatorState.Idle);
        }
    }

    System.Collections.IEnumerator Shoot1()
    {
        Attack attack = GetComponent<Attack>();
        attack.attacking = true;

        charging.SetActive(true);
        InGameSound.Instance.EnemyCharge();

        yield return new WaitForSeconds(0.5f);

        charging.SetActive(false);

        InGameSound.Instance.EnemyShoot();

        Bullet bullet = Pooling.Instance.SpawnObject(bulletName, "Bullets/").GetComponent<Bullet>();

        bullet.Setup(Vector2.down, bulletSpeed);
        bullet.myTransform.position = myTransform.position;

        Static.LookAtDirection2D(bullet.myTransform, myTransform.position + Vector3.down);
        bullet.myTransform.localEulerAngles = new Vector3(0, 0, bullet.myTransform.localEulerAngles.z + 90f);

        GameController.Instance.AddEnemyBullet(bullet);
        attack.attacking = false;
    }

    System.Collections.IEnumerator Shoot2()
    {
        Attack attack = GetComponent<Attack>();
        attack.attacking = true;
        Bob(false, false);

        bool rotating = true;

        // Vector2.Angle is unsigned (0 to 180), so the sign from Static.AngleDir picks the
        // direction to turn. A ship straight below gives 0, so there is no turn.
        float angle = Vector2.Angle(Vector2.down, (GameController.Instance.ShipTransform.position - myTransform.position));
        myTransform.DORotate(new Vector3(0, 0, Static.AngleDir(-myTransform.up, GameController.Instance.ShipTransform.position - myTransform.position) < 0 ?
            angle : -angle), 0.2f)
            .OnComplete(() =>
        {
            rotating = false;
        });

        yield return new WaitUntil(() => !rotating);

        charging.SetActive(true);
        InGameSound.Instance.EnemyCharge();

        yield return new WaitForSeconds(0.5f);
        InGameSound.Instance.EnemyShoot();

        charging.SetActive(false);

        Vector3 shootDirection = -myTransform.up;

        Bullet bullet = Pooling.Instance.SpawnObject(bulletName, "Bullets/").GetComponent<Bullet>();
        bullet.Setup(shootDirection, bulletSpeed);
        bullet.myTransform.position = myTransform.position;

        Static.LookAtDirection2D(bullet.myTransform, myTransform.position + shootDirection);
        bullet.myTransform.localEulerAngles = new Vector3(0, 0, bullet.myTransform.localEulerAngles.z + 90f);

        GameController.Instance.AddEnemyBullet(bullet);

        myTransform.DORotate(Vector3.zero, 0.2f).OnComplete(() =>
        {
            Bob();
        });
        attack.attacking = false;
    }

    protected override void OnTriggerEnter2D(Collider2D collision)
    {
        base.OnTriggerEnter2D(collision);
    }

    public override void Die(bool killed = true)
    {
        base.Die(killed);
        // Coroutines stop after base.Die, so a shot that is still charging never fires. The lines
        // below undo the effect, flag and rotation that shot had set.
        StopAllCoroutines();

        charging.SetActive(false);
        GetComponent<Attack>().attacking = false;
        myTransform.localEulerAngles = Vector3.zero;
    }
}
