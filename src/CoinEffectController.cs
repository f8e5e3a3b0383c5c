/*
 * Flies each child sprite of this object toward the gold or ruby icon in the scene, then destroys
 * the parent object. Start caches the children, OnEnable schedules MoveToTarget 0.6 seconds later,
 * and MoveToTarget starts staggered tweens plus a one-second coroutine that removes the whole
 * parent.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CoinEffectController : MonoBehaviour
{
    private List<Transform> listSpGift;
    private Vector3 targetGold;
    private Vector3 targetCryatal;
    public REWARD_QUEST rwQuest;
    #region Unity phase
    private void Start()
    {
        targetGold = new Vector3(-175.8f, 608.5f, 0);
        listSpGift = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            listSpGift.Add(transform.GetChild(i));
        }
    }
    private void OnEnable()
    {
        // Invoke finds the method by its string name, so renaming MoveToTarget breaks this call
        // without a compile error.
        Invoke("MoveToTarget", 0.6f);
    }
    #endregion

    public void MoveToTarget()
    {
        Vector3 target = new Vector3();
        if (rwQuest == REWARD_QUEST.GOLD)
            target = GameObject.Find("icon_gold").transform.position;
        else
            target = GameObject.Find("icon_ruby").transform.position;

        for (int i = 0; i < listSpGift.Count; i++)
        {
            // Integer Random.Range excludes the upper bound, so each delay is 0.10 to 0.19
            // seconds.
            var delayTime = Random.Range(10, 20) / 100f;
            listSpGift[i].DOMove(target, 0.3f).SetDelay(delayTime);
        }
        StartCoroutine(DestroyParent());
    }
    IEnumerator DestroyParent()
    {
        // One second outlasts the longest tween, which is at most 0.19 s of delay plus 0.3 s of
        // movement.
        yield return new WaitForSeconds(1f);
        Destroy(transform.parent.gameObject);
    }
}
