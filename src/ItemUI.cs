/*
 * Shows countdown overlays for timed pickups through a shared instance set in Awake. Each start
 * call stores a duration, shows the overlay, and starts a coroutine that shrinks the image fill
 * from full to empty frame by frame, then hides the overlay. Magnet time runs on plain frame time,
 * while overload and shield time are scaled by GameController's powerupCountDownRate. Passing
 * reset as true only replaces the remaining time and lets the running coroutine continue.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ItemUI : MonoBehaviour {

    private static ItemUI instance;

    [SerializeField]
    private Transform magnetCoolDown;
    [SerializeField]
    private Transform powerUpCoolDown;
    [SerializeField]
    private Transform overLoadCoolDown;
    [SerializeField]
    private Transform shieldCoolDown;

    [SerializeField]
    private Image magnetCoolDownImage;
    [SerializeField]
    private Image powerUpCoolDownImage;
    [SerializeField]
    private Image overLoadCoolDownImage;
    [SerializeField]
    private Image shieldCoolDownImage;

    private float magnetCoolDownTime = 0;
    private float powerUpCoolDownTime = 0;
    private float overLoadCoolDownTime = 0;
    private float shieldCoolDownTime = 0;

    public static ItemUI Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    public void MagnetCoolDown (float time, bool reset = false) {
        magnetCoolDownTime = time;
        if (!reset)
        {
            magnetCoolDown.gameObject.SetActive(true);
            StartCoroutine(MagnetCD());
        }
        // Moving the overlay to first sibling puts it first in its parent's layout and drawing
        // order.
        magnetCoolDown.SetAsFirstSibling();
    }

    IEnumerator MagnetCD () {
        // The starting time is captured once, so after a reset the fill is measured against the
        // original duration. For example, 10 s with 4 s left shows 0.4.
        float maxCoolDownTime = magnetCoolDownTime;
        do {
            magnetCoolDownImage.fillAmount = magnetCoolDownTime / maxCoolDownTime;
            // The do-while draws a full bar on the first frame before any time is subtracted.
            magnetCoolDownTime = magnetCoolDownTime - Time.deltaTime;
            yield return null;
        } while (magnetCoolDownTime > 0);
        magnetCoolDown.gameObject.SetActive(false);
    }

    /// <summary>
    /// Zeroing the time also ends the running coroutine the next time its loop condition is
    /// checked, besides hiding the overlay.
    /// </summary>
    public void CancelMagnetCoolDown () {
        magnetCoolDownTime = 0;
        magnetCoolDown.gameObject.SetActive(false);
    }

    public void OverLoadCoolDown (float time, bool reset = false) {
        overLoadCoolDownTime = time;
        if (!reset)
        {
            overLoadCoolDown.gameObject.SetActive(true);
            StartCoroutine(OverLoadCD());
        }
        overLoadCoolDown.SetAsFirstSibling();
    }

    IEnumerator OverLoadCD () {
        float maxCoolDownTime = overLoadCoolDownTime;
        do {
            overLoadCoolDownImage.fillAmount = overLoadCoolDownTime / maxCoolDownTime;
            // Example: with a rate of 0.5, a 10 s overload lasts 20 s of frame time.
            overLoadCoolDownTime = overLoadCoolDownTime - (Time.deltaTime * GameController.Instance.powerupCountDownRate);
            yield return null;
        } while (overLoadCoolDownTime > 0);
        overLoadCoolDown.gameObject.SetActive(false);
    }

    public void CancelOverloadCoolDown () {
        overLoadCoolDownTime = 0;
        overLoadCoolDown.gameObject.SetActive(false);
    }

    public void ShieldCoolDown (float time, bool reset = false) {
        shieldCoolDownTime = time;
        if (!reset)
        {
            shieldCoolDown.gameObject.SetActive(true);
            StartCoroutine(ShieldCD());
        }
        shieldCoolDown.SetAsFirstSibling();
    }

    IEnumerator ShieldCD() {
        float maxCoolDownTime = shieldCoolDownTime;
        do {
            shieldCoolDownImage.fillAmount = shieldCoolDownTime / maxCoolDownTime;
            shieldCoolDownTime = shieldCoolDownTime - (Time.deltaTime * GameController.Instance.powerupCountDownRate);
            yield return null;
        } while (shieldCoolDownTime > 0);
        shieldCoolDown.gameObject.SetActive(false);
    }
}
