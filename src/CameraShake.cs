using UnityEngine;

/// <summary>
/// Shakes the camera it sits on, then puts it back where it was. With none in the scene, Instance
/// adds one to the main camera.
/// </summary>
public class CameraShake : MonoBehaviour
{
    private static CameraShake instance;

    private Vector3 originPosition;
    private float timeLeft;
    private float amount;

    public static CameraShake Instance
    {
        get
        {
            if (!instance)
            {
                Camera cam = Camera.main;
                (cam != null ? cam.gameObject : new GameObject("CameraShake")).AddComponent<CameraShake>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Shakes for duration seconds, up to amount world units off the rest position. A shake given
    /// while one runs keeps the rest position and lasts until the longer of the two ends.
    /// </summary>
    public void Shake(float duration = 1f, float amount = 0.2f)
    {
        if (timeLeft <= 0f)
        {
            originPosition = transform.localPosition;
        }
        timeLeft = Mathf.Max(timeLeft, duration);
        this.amount = amount;
    }

    private void Update()
    {
        if (timeLeft <= 0f)
        {
            return;
        }
        timeLeft -= Time.deltaTime;
        if (timeLeft > 0f)
        {
            transform.localPosition = originPosition + (Vector3)(Random.insideUnitCircle * amount);
        }
        else
        {
            transform.localPosition = originPosition;
        }
    }
}
