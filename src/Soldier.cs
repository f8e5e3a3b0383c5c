/*
 * A basic creep that maps received ActionType values to attacks. Shoot or ShootFree fire one
 * bullet straight down after a short charge. AimShoot first turns toward the player's ship and
 * fires along the new facing. Dive holds an action animation until ActionEnd restores idle. The
 * Attack component's attacking flag is raised while a shot coroutine runs, and Die resets the
 * flag, the charge effect and the rotation an interrupted coroutine would leave behind.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class Soldier : Creep
{
    [SerializeField] private GameObject charging;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        bulletName = "EnemyBullet";
    }

    public override void Action(params object[] args)
    {
        base.Action(args);
        // The first argument must be an ActionType; missing or other-typed arguments throw before
        // any branch runs.
        var type = (ActionType) args[0];
        if (type.Equals(ActionType.AimShoot))
        {
            StartCoroutine(AimShoot());
        }
        else if (type.Equals(ActionType.ShootFree) || type.Equals(ActionType.Shoot))
        {
            StartCoroutine(ShootDown());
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

    IEnumerator ShootDown()
    {
        var attack = GetComponent<Attack>();
        // Raised before the 0.5 s charge and lowered only after the bullet is registered with
        // GameController.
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

    IEnumerator AimShoot()
    {
        var attack = GetComponent<Attack>();
        attack.attacking = true;
        Bob(false,false);
        bool rotating = true;
        // This is the unsigned angle between straight down and the ship's offset, e.g. 45 for an
        // offset of (1, -1). The AngleDir test below chooses whether the turn goes to +45 or -45.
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
        // After the turn, -up points at where the ship was when the angle was taken, so the bullet
        // does not follow later movement.
        var shootDirection = -myTransform.up;
        var bullet = Pooling.Instance.SpawnObject(bulletName, "Bullets/").GetComponent<Bullet>();
        bullet.Setup(shootDirection, bulletSpeed, 10);
        bullet.myTransform.position = myTransform.position;
        Static.LookAtDirection2D(bullet.myTransform, myTransform.position + shootDirection);
        bullet.myTransform.localEulerAngles =
            new Vector3(0, 0, bullet.myTransform.localEulerAngles.z + 90);
        GameController.Instance.AddEnemyBullet(bullet);
        // attacking drops right away, while the 0.2 s turn back and the Bob restart finish in the
        // tween callback.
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
