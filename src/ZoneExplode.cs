/*
 * A bullet-type zone whose HitEnemy does nothing, so it stays put on contact. It deactivates and
 * stops its coroutines once no camera sees it.
 */
using UnityEngine;

public class ZoneExplode : Bullet
{
    #region  Unity callback
    protected virtual void OnBecameInvisible()
    {
        gameObject.SetActive(false);
        StopAllCoroutines();
    }

    #endregion

    public override void HitEnemy(BaseEnemy enemy = null)
    {
    }
}
