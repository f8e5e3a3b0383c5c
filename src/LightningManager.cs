/*
 * Runs a chain-lightning attack as a coroutine. The first bolt strikes the given target. Each
 * later hop picks a random unvisited enemy within chainRange of the last hit, halves the damage,
 * and waits strikeDelay between strikes. Lightning objects are taken from a local list of finished
 * strikes or spawned from the pool. Each one is handed to a coroutine that waits for its
 * strikeDone flag, then resets and deactivates it so it can be reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightningManager : MonoBehaviour
{
  #region FILED

  [SerializeField] private float lightningDamage;
  [SerializeField] private LayerMask enemyMask;
  [SerializeField] private float strikeDelay = 0.28f;
  [SerializeField] private float chainRange = 3;

  [SerializeField] private string lightningName = "Lightning";

  private List<Transform> hitEnemies = new List<Transform>();
  private List<Lightning> lightnings = new List<Lightning>();

  #endregion FILED

  #region Unity Callback

  private void Awake()
  {
  }

  #endregion Unity Callback

  #region API

  public void SetDamage(float damage)
  {
    lightningDamage = damage;
  }

  public void ChainLightning(Transform source, Transform target, int strikeTimes)
  {
    // hitEnemies is one shared list, so each new chain starts with an empty record of visited
    // targets.
    hitEnemies.Clear();
    StartCoroutine(Strike(source, target, strikeTimes));
  }

  private IEnumerator Strike(Transform source, Transform target, int strikeTimes)
  {
    // The damage falls by half on every hop, e.g. 40 for the first strike, then 20, then 10.
    var damage = lightningDamage;
    var firstLightning = GetLightning();
    firstLightning.SetDamage(damage);
    firstLightning.StrikeOne(source, target);
    hitEnemies.Add(target);
    var lastStrikePosition = target.position;
    ReturnLightning(firstLightning);

    yield return new WaitForSeconds(strikeDelay);

    // strikeTimes counts the first strike, so 3 allows at most two further hops. A value of 0 or 1
    // stops after the first bolt.
    for (var i = 0; i < strikeTimes - 1; i++)
    {
      var colliders = Physics2D.OverlapCircleAll(lastStrikePosition, chainRange, enemyMask.value);
      // Shuffling the overlap results makes the next hop a random eligible enemy rather than the
      // first collider returned.
      colliders.Shuffle();
      var chainable = false;
      for (int a = 0; a < colliders.Length; a++)
      {
        var t = colliders[a].transform;
        if (hitEnemies.Contains(t))
          continue;
        var pos = t.position;
        // Enemies at or beyond the Static vertical bounds are skipped, so the chain only jumps to
        // targets inside that band.
        if (pos.y >= Static.MaxY) continue;
        if (pos.y <= Static.MinY) continue;
        source = target;
        target = t;
        chainable = true;
        break;
      }

      // With no unvisited enemy in range the chain ends early, before strikeTimes is reached.
      if (!chainable) break;
      damage *= 0.5f;
      var lightning = GetLightning();
      lightning.SetDamage(damage);
      // If the previous target has been deactivated, the bolt starts from its recorded position
      // instead of its transform.
      if (source.gameObject.activeSelf)
        lightning.StrikeOne(source, target);
      else
        lightning.StrikeOne(lastStrikePosition, target);
      hitEnemies.Add(target);
      lastStrikePosition = target.position;
      ReturnLightning(lightning);
      yield return new WaitForSeconds(strikeDelay);
    }
  }

  #endregion API

  #region Helper

  /// <summary>
  /// Reuses the first tracked Lightning whose strikeDone is set. Otherwise it spawns a new one from
  /// the pool and adds it to the list, so the list only grows.
  /// </summary>
  private Lightning GetLightning()
  {
    Lightning l = null;
    for (int i = 0; i < lightnings.Count; i++)
    {
      if (lightnings[i].strikeDone)
      {
        l = lightnings[i];
        break;
      }
    }

    if (l == null)
    {
      l = Pooling.Instance.SpawnObject(lightningName, "Bullets/").GetComponent<Lightning>();
      lightnings.Add(l);
    }

    l.gameObject.SetActive(true);
    return l;
  }

  private void ReturnLightning(Lightning lightning)
  {
    StartCoroutine(DisableLightning(lightning));
  }

  /// <summary>
  /// Waits until the strike reports it is done, then resets the bolt and deactivates it. Only then
  /// can GetLightning hand it out again.
  /// </summary>
  private IEnumerator DisableLightning(Lightning lightning)
  {
    yield return new WaitUntil(() => lightning.strikeDone);
    lightning.ResetLightning();
    lightning.gameObject.SetActive(false);
  }

  #endregion
}
