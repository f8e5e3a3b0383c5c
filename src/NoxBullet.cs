/*
 * A bullet with no per-step movement and no reaction to enemies. Setup starts a coroutine that
 * grows it from zero to 12 × 3 over a shoot time, fades it out near full size, and returns it to
 * the pool when that time is up.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class NoxBullet : Bullet
{
    [SerializeField] private SpriteRenderer spriteRenderer;

    protected override void FixedUpdate()
    {
    }

    public override void Setup(Vector2 dir, float speed, float damage, params object[] args)
    {
        base.Setup(dir, speed, damage, args);
        // args[0] must be a boxed float, because any other type throws InvalidCastException on
        // this cast.
        StartCoroutine(ScaleAndFade((float) args[0]));
    }

    IEnumerator ScaleAndFade(float shootTime)
    {
        const float maxScaleY = 3;
        const float maxScaleX = 12;
        var desScale = new Vector3(maxScaleX, maxScaleY, 0);
        myTransform.localScale = Vector3.zero;
        spriteRenderer.color = Color.white;
        var c = spriteRenderer.color;

        var time = shootTime;
        var currentTime = 0f;
        var fadeOut = false;
        var fadeSpeed = 1f;
        CameraShake.Instance.Shake(0.2f, .3f);
        myTransform.DOScale(desScale, time).SetEase(Ease.OutQuad);
        do
        {
            if (myTransform.localScale.x >= 11.8f)
            {
                if (!fadeOut)
                {
                    // Computed once, when x first reaches 11.8, so that alpha, starting at 1, hits
                    // 0 as time runs out. With 1.5 s and the threshold reached at 1.2 s, the speed
                    // is 1 / 0.3 ≈ 3.33 per second.
                    fadeSpeed = 1 / (time - currentTime);
                    fadeOut = true;
                }

                c.a -= fadeSpeed * Time.deltaTime;
                spriteRenderer.color = c;
            }

            currentTime += Time.deltaTime;
            yield return null;
        } while (currentTime < time);

        Pooling.Instance.ReturnObject(gameObject.name, gameObject, 0f);
    }

    public override void HitEnemy(BaseEnemy enemy = null)
    {
    }
}
