// Stand-in for Uni Bullet Hell's UbhBaseShot: the base of the shot patterns. Each bullet is a clone of
// _BulletPrefab (a blank object when there is none) set flying by its UbhBullet. Angles are degrees,
// 0 to the right and 90 up. IsShooting holds while a shot is still spawning bullets.
using System.Collections;
using UnityEngine;
using UbhUtility;

public abstract class UbhBaseShot : MonoBehaviour
{
    public GameObject _BulletPrefab;
    public int _BulletNum = 10;
    public float _BulletSpeed = 2f;
    public float _AccelerationSpeed;
    protected UbhShotCtrl shotCtrl;

    public bool IsShooting { get; protected set; }

    public bool IsBusy { get; set; }

    public void SetShotCtrl(UbhShotCtrl ctrl)
    {
        shotCtrl = ctrl;
    }

    public abstract void Shot();

    public void FinishedShot()
    {
        IsShooting = false;
        IsBusy = false;
    }

    // Runs a pattern that spawns over time; the shot counts as shooting until it ends.
    protected void StartShot(IEnumerator pattern)
    {
        IsShooting = true;
        IsBusy = true;
        if (StartCoroutine(Shooting(pattern)) == null)
        {
            FinishedShot();
        }
    }

    IEnumerator Shooting(IEnumerator pattern)
    {
        yield return pattern;
        FinishedShot();
    }

    protected UbhBullet FireBullet(float angle, float speed)
    {
        GameObject go = _BulletPrefab != null ? Instantiate(_BulletPrefab, transform.position, Quaternion.identity) : new GameObject("Bullet");
        go.transform.position = transform.position;
        go.SetActive(true);
        UbhBullet bullet = go.GetComponent<UbhBullet>();
        if (bullet == null)
        {
            bullet = go.AddComponent<UbhBullet>();
        }
        bullet.Shot(speed, angle, _AccelerationSpeed);
        return bullet;
    }

    // Fires count bullets in a fan round the centre angle, between degrees apart.
    protected void FireFan(int count, float center, float between, float speed)
    {
        for (int i = 0; i < count; i++)
        {
            FireBullet(center + (i - (count - 1) / 2f) * between, speed);
        }
    }

    protected float ShotAngle
    {
        get { return transform.eulerAngles.z; }
    }
}

/// <summary>Base of the lock-on shots: aims at _TargetTransform, or at the object tagged _TargetTagName when there is one.</summary>
public abstract class UbhLockOnShotBase : UbhBaseShot
{
    public Transform _TargetTransform;
    public string _TargetTagName = "Player";

    protected float TargetAngle
    {
        get { return UbhMath.AngleToTarget(transform, _TargetTransform, _TargetTagName); }
    }
}
