/*
 * Boss bullet that, on hitting an enemy, spawns a pooled explosion (returned after one second) and
 * returns itself to the pool. It also returns itself when it stops being visible.
 */
using UnityEngine;

public class DarkValiantBullet : Bullet
{
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
    }

    public override void Setup(Vector2 dir, float speed, float damage, params object[] args)
    {
        base.Setup(dir, speed, damage, args);
    }

    public override void HitEnemy(BaseEnemy enemy = null)
    {
        Pooling.Instance.ReturnObject(bullletExplodeName, Pooling.Instance.SpawnObject(bullletExplodeName, myTransform.position), 1f);
        Pooling.Instance.ReturnObject(name, gameObject);
    }

    private void OnBecameInvisible()
    {
        // Skips objects already deactivated, such as one just returned by HitEnemy.
        if (gameObject.activeSelf)
        {

            Pooling.Instance.ReturnObject(name, gameObject);
        }
    }
}
