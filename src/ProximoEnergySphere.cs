/*
 * Drives an energy sphere that flies in a set direction until it touches an enemy-tagged collider
 * or climbs maxDistance above its spawn height. Either event calls Trigger once. Trigger plays one
 * of two burst effects, damages every enemy-tagged collider in the aoe radius, makes bullet-tagged
 * colliders call HitEnemy, and returns the sphere to the pool after 1.5 seconds so the effect can
 * finish.
 */
using System;
using UnityEngine;

public class ProximoEnergySphere : Flare
{
  [SerializeField] private ParticleSystem effect1;
  [SerializeField] private ParticleSystem effect2;
  [SerializeField] private ParticleSystem glow;

  private float maxDistance = 5;
  private float maxY = 5;
  private float speed = 8f;

  private bool hitable;
  private bool moving;
  private float aoe;
  private int evolve;

  protected override void FixedUpdate()
  {
    if (moving)
    {
      var pos = myTransform.position;
      pos = pos + direction * speed * Time.fixedDeltaTime;
      myTransform.position = pos;
      if (pos.y >= maxY)
      {
        Trigger();
      }
    }
  }

  public override void Setup(float damage, params object[] pars)
  {
    base.Setup(damage, pars);
    // pars must be, in order, a Vector2, a float, a float and an int. The unboxing casts need
    // exact types, so passing an int for speed throws.
    direction = (Vector2) pars[0];
    speed = (float) pars[1];
    aoe = (float) pars[2];
    evolve = (int) pars[3];
    moving = true;
    hitable = true;
    glow.Play();
    // Only height is checked. A sphere set up at y = -2 triggers once it reaches y = 3, whatever
    // its sideways travel.
    maxY = myTransform.position.y + maxDistance;
  }

  protected override void OnTriggerEnter2D(Collider2D collision)
  {
    if (hitable && collision.tag.Equals("Enemy"))
    {
      Trigger();
    }
  }

  protected void Trigger()
  {
    // Clearing hitable and moving makes Trigger run once per setup, even if more colliders touch
    // the sphere while its effect plays.
    hitable = false;
    moving = false;
    glow.Stop();
    if (evolve < 1)
    {
      effect1.Play();
    }
    else
    {
      effect2.Play();
    }

    InGameSound.Instance.ProximoTurret();
    // No layer mask is used here, so tags alone decide what gets damaged or cancelled.
    var cols = Physics2D.OverlapCircleAll(myTransform.position, aoe);
    for (int i = 0; i < cols.Length; i++)
    {
      if (cols[i].tag.Equals("Enemy"))
      {
        var e = cols[i].GetComponent<BaseEnemy>();
        var explode =
          Pooling.Instance.SpawnObject(flareExplodeName, cols[i].transform.position, true, "Effects/");
        Pooling.Instance.ReturnObject(flareExplodeName, explode, 2f);
        e.TakeDamage(damage);
      }
      else if (cols[i].tag.Equals("Bullet"))
      {
        var bullet = cols[i].GetComponent<Bullet>();
        bullet.HitEnemy();
      }
    }

    Pooling.Instance.ReturnFlare(this, 1.5f);
  }
}
