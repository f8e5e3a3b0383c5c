/*
 * Keeps its line renderer and effects hidden from Awake on. ShootLaser starts a coroutine that
 * marks the given meteor unavailable and calls its ShootAndExplode.
 */
using System.Collections;
using UnityEngine;

public class NoxLaser : MonoBehaviour
{
    /// <summary>
    /// Cached in Awake and exposed read-only through myTransform.
    /// </summary>
    private Transform mytransform;
    public Transform myTransform => mytransform;
    [SerializeField] protected LineRenderer lineRenderer;
    [SerializeField] private Transform glowEffect;
    [SerializeField] private Transform hitEffect;

    protected bool shooting;

    private void Awake()
    {
        mytransform = transform;
        glowEffect.gameObject.SetActive(false);
        hitEffect.gameObject.SetActive(false);
        lineRenderer.enabled = false;
        lineRenderer.sortingOrder = 0;
    }

    public void ShootLaser(float duration, NoxMeteor noxMeteor)
    {
        shooting = true;
        StartCoroutine(Laser(duration, noxMeteor));
    }

    IEnumerator Laser(float duration, NoxMeteor noxMeteor)
    {
        noxMeteor.Available = false;
        noxMeteor.ShootAndExplode();
        yield return null;
    }
}
