/*
 * Fades a CanvasGroup's alpha with a coroutine. FadeIn activates the object at alpha 0 and raises
 * it to 1 over 0.2 seconds. FadeOut lowers the current alpha to 0 over 0.1 seconds and leaves the
 * object active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class UIFader : MonoBehaviour
{
    public void FadeIn()
    {
        GetComponent<CanvasGroup>().alpha = 0;
        // Activation has to come before StartCoroutine, which Unity refuses on an inactive object.
        gameObject.SetActive(true);
        float alpha = GetComponent<CanvasGroup>().alpha;
        StartCoroutine(FadeCanvasGroup(alpha, 1, 0.2f));
    }

    public void FadeOut()
    {
        float alpha = GetComponent<CanvasGroup>().alpha;
        StartCoroutine(FadeCanvasGroup(alpha, 0, 0.1f));
    }

    public IEnumerator FadeCanvasGroup(float start, float end, float lerpTime = 1)
    {
        float _timeStartedLerping = Time.time;
        float timeSinceStarted = Time.time - _timeStartedLerping;
        float percentageComplete = timeSinceStarted / lerpTime;
        while (true)
        {
            timeSinceStarted = Time.time - _timeStartedLerping;
            percentageComplete = timeSinceStarted / lerpTime;
            // Mathf.Lerp clamps its fraction at 1, so the last step sets alpha to exactly end.
            var currentValue = Mathf.Lerp(start, end, percentageComplete);
            GetComponent<CanvasGroup>().alpha = currentValue;
            if (percentageComplete >= 1) break;
            yield return new WaitForFixedUpdate();
        }
    }
}
