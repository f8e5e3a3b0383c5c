/*
 * Moves a ship bullet straight by a fixed offset each physics step. Once it passes just above the
 * top bound, it spawns a short vanish effect and returns itself to the pool.
 */
using UnityEngine;

public class ProximoBullet : ShipBullet
{
  [SerializeField] private string vanishEffect = "BulletExplode";
  private float maxY = 5f;

  private void Start()
  {
    // The removal line sits one unit beyond Static.MaxY, so the bullet is fully past the top edge
    // before it vanishes.
    maxY = Static.MaxY + 1f;
  }

  protected override void FixedUpdate()
  {
    var pos = myTransform.position;
    // direction is added without a time factor, so it acts as the distance travelled per physics
    // step.
    pos = pos + direction;
    myTransform.position = pos;
    if (pos.y >= maxY)
      DestroyBullet();
  }

  public override void Setup(Vector2 dir, float speed, float damage, params object[] agrs)
  {
    base.Setup(dir, speed, damage, agrs);
  }

  private void DestroyBullet()
  {
    var explode = Pooling.Instance.SpawnBulletExplode(vanishEffect, myTransform.position);
    Pooling.Instance.ReturnBulletExplode(explode, 1f);
    Pooling.Instance.ReturnBullet(this, 0);
  }
}
