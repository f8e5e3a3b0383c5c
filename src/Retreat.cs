/*
 * Lets an enemy teleport away. Action starts a three-second charge that shows a blink-cast effect
 * under the first child. After the charge a blink effect spawns and the enemy is removed. Leaving
 * the screen during the charge cancels it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Retreat : EnemyBehavior {
    private GameObject hoarderBlinkCast;
    private bool vanishing;

    protected override void Start() {
        base.Start();
        // The cast effect is spawned once per instance, hung 0.34 below the first child, and kept
        // hidden until a vanish starts.
        if (!hoarderBlinkCast) {
            hoarderBlinkCast = Pooling.Instance.SpawnObject("Hoarder_FX_BlinkCastTime", "Effects/");
            hoarderBlinkCast.transform.SetParent(myTransform.GetChild(0));
            hoarderBlinkCast.transform.localPosition = new Vector3(0, -0.34f, 0);
        }
        hoarderBlinkCast.SetActive(false);
    }

    private void OnBecameInvisible() {
        if (vanishing) {
            CancelVanish();
        }
    }

    protected override void OnEnable() {
        base.OnEnable();
    }

    public override void Action(params object[] args) {
        base.Action(args);
        StartCoroutine(Vanish());
    }

    public void CancelVanish() {
        // Stopping the coroutine and clearing vanishing both matter: the flag guards removal if
        // the wait was already past.
        StopAllCoroutines();
        hoarderBlinkCast.SetActive(false);
        vanishing = false;
    }

    private IEnumerator Vanish() {
        BaseEnemy baseEnemy = GetComponent<BaseEnemy>();
        baseEnemy.Bob(false, true);
        vanishing = true;
        hoarderBlinkCast.SetActive(true);
        InGameSound.Instance.RetreatCharge();
        yield return new WaitForSeconds(3f);
        InGameSound.Instance.RetreatCast();
        hoarderBlinkCast.SetActive(false);
        // Removal happens only if the object is still active and the vanish was not cancelled
        // during the wait.
        if (gameObject.activeSelf && vanishing) {
            Vector3 offSet = myTransform.position;
            // The 0.34 drop matches the cast effect's local offset.
            offSet.y -= 0.34f;
            GameObject hoarderBlink = Pooling.Instance.SpawnObject("Hoarder_FX_Blink", offSet, true, "Effects/");
            Pooling.Instance.ReturnObject("Hoarder_FX_Blink", hoarderBlink, 1f);
            GameController.Instance.RemoveEnemy(baseEnemy, true);
        }
    }
}
