// Stand-in for Uni Bullet Hell's shot patterns. Shots that don't lock on turn with the shot's own
// rotation; lock-on shots aim from the shot's position at the target.
using System.Collections;
using UnityEngine;
using UbhUtility;

/// <summary>_BulletNum bullets at once, evenly round the full circle.</summary>
public class UbhCircleShot : UbhBaseShot
{
    public override void Shot()
    {
        for (int i = 0; i < _BulletNum; i++)
        {
            FireBullet(ShotAngle + 360f * i / _BulletNum, _BulletSpeed);
        }
        FinishedShot();
    }
}

/// <summary>_BulletNum bullets one after another, _BetweenDelay apart, each aimed at the target.</summary>
public class UbhLinearLockOnShot : UbhLockOnShotBase
{
    public float _BetweenDelay = 0.1f;

    public override void Shot()
    {
        StartShot(Pattern());
    }

    IEnumerator Pattern()
    {
        for (int i = 0; i < _BulletNum; i++)
        {
            if (i > 0)
            {
                yield return new WaitForSeconds(_BetweenDelay);
            }
            FireBullet(TargetAngle, _BulletSpeed);
        }
    }
}

/// <summary>Fans of _WayNum bullets, _BetweenAngle apart and aimed at the target, a fan every _NextLineDelay until _BulletNum are out.</summary>
public class UbhNwayLockOnShot : UbhLockOnShotBase
{
    public int _WayNum = 5;
    public float _BetweenAngle = 10f;
    public float _NextLineDelay = 0.1f;

    public override void Shot()
    {
        StartShot(Pattern());
    }

    IEnumerator Pattern()
    {
        for (int left = _BulletNum; left > 0; left -= _WayNum)
        {
            if (left < _BulletNum)
            {
                yield return new WaitForSeconds(_NextLineDelay);
            }
            FireFan(Mathf.Min(_WayNum, left), TargetAngle, _BetweenAngle, _BulletSpeed);
        }
    }
}

/// <summary>One fan of _BulletNum bullets, _BetweenAngle apart, aimed at the target.</summary>
public class UbhSpreadNwayLockOnShot : UbhLockOnShotBase
{
    public float _BetweenAngle = 10f;

    public override void Shot()
    {
        FireFan(_BulletNum, TargetAngle, _BetweenAngle, _BulletSpeed);
        FinishedShot();
    }
}

/// <summary>_BulletNum bullets at random angles within _RandomRangeSize round the centre and random speeds, a short random delay apart.</summary>
public class UbhRandomShot : UbhBaseShot
{
    public float _RandomSpeedMin = 1f;
    public float _RandomSpeedMax = 3f;
    public float _RandomCenterAngle = 270f;
    public float _RandomRangeSize = 360f;
    public float _RandomDelayMin = 0.01f;
    public float _RandomDelayMax = 0.1f;

    public override void Shot()
    {
        StartShot(Pattern());
    }

    protected virtual float CenterAngle
    {
        get { return ShotAngle + _RandomCenterAngle; }
    }

    IEnumerator Pattern()
    {
        for (int i = 0; i < _BulletNum; i++)
        {
            if (i > 0)
            {
                yield return new WaitForSeconds(Random.Range(_RandomDelayMin, _RandomDelayMax));
            }
            float half = _RandomRangeSize / 2f;
            FireBullet(CenterAngle + Random.Range(-half, half), Random.Range(_RandomSpeedMin, _RandomSpeedMax));
        }
    }
}

/// <summary>A random shot whose centre is aimed at the target.</summary>
public class UbhRandomLockOnShot : UbhRandomShot
{
    public Transform _TargetTransform;
    public string _TargetTagName = "Player";

    public UbhRandomLockOnShot()
    {
        _RandomRangeSize = 45f;
    }

    protected override float CenterAngle
    {
        get { return UbhMath.AngleToTarget(transform, _TargetTransform, _TargetTagName); }
    }
}
