using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A persistent singleton created on first access that reports boost multipliers: damage 1.3, gold
/// 3, and 1.0 when a boost is inactive. Damage boost runs a coroutine that subtracts frame time
/// from boostDamageTime and clears the flag when it reaches zero. Pausing stops that coroutine and
/// resuming restarts it from the remaining time.
/// </summary>
public class ShortTermBuff : MonoBehaviour {
    private static ShortTermBuff instance;
    bool isDamageBoosting = false;
    bool isShieldBoosting = false;
    bool isGoldBoosting = false;

    private float boostDamage = 1.3f;
    private float boostDamageTime = 3600.0f;
    private float boostShieldTime = 3600.0f;
    private float goldBoostAmount = 3f;
    private float boostGoldTime = 3600.0f;

    /// <summary>
    /// Creates a GameObject on first access, so callers never get null.
    /// </summary>
    public static ShortTermBuff Instance {
        get {
            if (!instance) {
                GameObject obj = new GameObject("ShortTermBuff");
                instance = obj.AddComponent<ShortTermBuff>();
                DontDestroyOnLoad(obj);
            }
            return instance;
        }
    }

    // Start is called before the first frame update
    void Start() {

    }

    /// <summary>
    /// StopAllCoroutines halts the countdown. Since boostDamageTime is not reset, the restarted
    /// countdown continues from where it stopped.
    /// </summary>
    private void OnApplicationPause(bool pause) {
        if (pause) {
            StopAllCoroutines();
        } else if (this.isDamageBoosting) {
            StartCoroutine(DamageBoostCountDown());
        }
    }
    public float BoostDamage {
        get {
            if (this.isDamageBoosting) {
                return this.boostDamage;
            }
            return 1.0f;
        }
    }

    /// <summary>
    /// Reading this clears the flag, so it returns true at most once per activation.
    /// </summary>
    public bool ShieldBoosting {
        get {
            if (this.isShieldBoosting) {
                this.isShieldBoosting = false;
                return true;
            }
            return false;
        }
    }

    public float GoldBoosting {
        get {
            if (this.isGoldBoosting) {
                return this.goldBoostAmount;
            }
            return 1.0f;
        }
    }

    #region Public methods
    /// <summary>
    /// The timer is refilled only after a previous boost has fully run out, and a call during an
    /// active boost does not extend it. After one hour the time is at or below 0, so the next call
    /// resets it to 3600.
    /// </summary>
    public void ActiveDamageBoost() {
        if (this.boostDamageTime <= 0) {
            this.boostDamageTime = 3600.0f;
        }
        if (!this.isDamageBoosting) {
            this.isDamageBoosting = true;
            StartCoroutine(DamageBoostCountDown());
        }
    }

    public void ActiveShieldBoost() {
    }

    public void ActiveGoldBoost() {
    }

    /// <summary>
    /// Time.deltaTime is scaled, so the countdown stalls while Time.timeScale is 0.
    /// </summary>
    IEnumerator DamageBoostCountDown() {
        while (this.boostDamageTime > 0) {
            this.boostDamageTime -= Time.deltaTime;
            yield return null;
        }
        this.isDamageBoosting = false;
    }

    IEnumerator ShieldBoostCountDown() {
        yield return null;
    }

    IEnumerator GoldBoostCountDown() {
        yield return null;
    }
    #endregion
}
