/*
 * A shock wave bullet that, once visible with isScaleMoved set, grows from 0.3 to 1.55 over 0.5 s
 * with its collider on, then turns the collider off, grows to 1.8 while fading, and deactivates.
 * Leaving view deactivates it and stops its coroutines.
 */
using UnityEngine;
using System.Collections;

public class GolemShockWave : BossBullet {
    [SerializeField]
    bool isScaleMoved;
    [SerializeField]
    bool isRandomScale;

    protected override void Awake()
    {
        base.Awake();

        spr = GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        if (isRandomScale)
        {
            SetRandomScale();
        }
    }

    protected override void OnBecameInvisible()
    {
        gameObject.SetActive(false);
        StopAllCoroutines();
    }

    private void OnBecameVisible()
    {
        if (isScaleMoved)
        {
            StartScaler();
        }
    }

    void SetRandomScale()
    {
        // Range(-2, 2) on ints gives -2 to 1, so each axis changes by -0.2 to 0.1.
        float randomScale = UnityEngine.Random.Range(-2, 2) / 10f;
        myTransform.localScale += new Vector3(randomScale, randomScale, randomScale);
    }

    void StartScaler()
    {
        gameObject.SetActive(true);
        StartCoroutine(DoActionSoundWave());
    }

    IEnumerator DoActionSoundWave()
    {
        boxCollider.enabled = true;
        spr.color = Color.white;
        float currentTime = 0;
        float time = 0.5f;
        myTransform.localScale = new Vector3(0.3f, 0.3f, 1);
        Vector3 oriScale = new Vector3(0.3f, 0.3f, 1);
        Vector3 desScale = new Vector3(1.55f, 1.55f, 1);
        float scaleSpeed = (desScale.x - oriScale.x) / time;
        do
        {
            myTransform.localScale = Vector3.Lerp(oriScale, desScale, currentTime / time);
            currentTime += Time.deltaTime;
            yield return null;
        } while (currentTime < time);
        boxCollider.enabled = false;
        Color color = spr.color;
        oriScale = new Vector3(1.55f, 1.55f, 1);
        desScale = new Vector3(1.8f, 1.8f, 1);
        currentTime = 0;
        // scaleSpeed is 1.25 / 0.5 = 2.5, so this time is 0.25 / 12.5 = 0.02 s, and fadeSpeed is
        // 0.8 / 0.02 = 40 alpha per second.
        time = (desScale.x - oriScale.x) / (scaleSpeed/0.2f);
        float fadeSpeed = 0.8f / time;
        do
        {
            myTransform.localScale = Vector3.Lerp(oriScale, desScale, currentTime / time);
            color.a -= fadeSpeed * Time.deltaTime;
            spr.color = color;
            currentTime += Time.deltaTime;
            yield return null;
        } while (currentTime < time);
        gameObject.SetActive(false);
    }
}
