/*
 * Drives a shell bullet that explodes when it reaches an inset screen edge or when its HitEnemy is
 * called. On contact with a bullet-tagged collider, it makes that other bullet call HitEnemy. An
 * exploding shell spawns a pooled explosion and asks GameController to remove it.
 */
using System;
using UnityEngine;

public class ShellBullet : Bullet
{
  private float xEdge;
  private float yEdge;

  protected override void Awake()
  {
    base.Awake();
    // The edges sit 0.15 inside the Static bounds, e.g. a MaxX of 3 gives an edge at 2.85.
    xEdge = Static.MaxX - 0.15f;
    yEdge = Static.MaxY - 0.15f;
  }

  #region Unity Msg

  protected override void FixedUpdate()
  {
    // This override does not call the base FixedUpdate, so each physics step here only checks the
    // edges.
    ExplodeAtEdge(transform.position);
  }

  protected virtual void OnBecameInvisible()
  {
    gameObject.SetActive(false);
    StopAllCoroutines();
  }

  protected virtual void OnTriggerEnter2D(Collider2D collision)
  {
    if (collision.tag.Equals("Bullet"))
    {
      var b = collision.GetComponent<Bullet>();
      b.HitEnemy();
    }
  }

  public override void HitEnemy(BaseEnemy enemy = null)
  {
    var explode = Pooling.Instance.SpawnBullet(bullletExplodeName);
    explode.transform.position = myTransform.position;
    Pooling.Instance.ReturnBullet(explode, 0.5f);
    GameController.Instance.RemoveBullet(this);
  }

  #endregion

  #region Helper

  private void ExplodeAtEdge(Vector2 position)
  {
    // The x and y checks are independent, so a position past both a side edge and a vertical edge
    // calls HitEnemy twice in the same step.
    if (position.x < -xEdge || position.x > xEdge)
    {
      HitEnemy();
    }

    if (position.y < -yEdge || position.y > yEdge)
    {
      HitEnemy();
    }
  }

  #endregion
}
