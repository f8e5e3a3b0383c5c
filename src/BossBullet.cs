using UnityEngine;

/// <summary>
/// Enemy bullet taken with Pooling.SpawnObject: it goes back to the pool under its own name and
/// leaves GameController's enemy bullet list.
/// </summary>
public class BossBullet : Bullet
{
    protected override void Awake()
    {
        base.Awake();
    }

    public override void HitEnemy(BaseEnemy enemy = null)
    {
        Pooling.Instance.ReturnBulletExplode(Pooling.Instance.SpawnBulletExplode(bullletExplodeName, myTransform.position), 1f);
        GameController.Instance.RemoveEnemyBullet(this);
    }

    protected override void OnBecameInvisible()
    {
        // Skips a bullet already returned, so it is not returned twice.
        if (gameObject.activeSelf)
        {
            GameController.Instance.RemoveEnemyBullet(this);
        }
    }
}
