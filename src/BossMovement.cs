/*
 * Sweeps the boss left and right with DOTween. Swing mode first eases from the current position to
 * the edge at swingX times direction. It then ping-pongs between -swingX and swingX forever, with
 * each leg's OnComplete starting the next tween. Each duration is distance divided by swingSpeed.
 * StopMovement kills the tweens, while Pause and Play suspend and resume them.
 */
using UnityEngine;
using DG.Tweening;

public class BossMovement : MonoBehaviour {
    private Transform myTransform;

    [SerializeField]
    private float swingX;
    [SerializeField]
    private float swingSpeed = 0.55f;

    private int direction = -1;

    private void Awake() {
        myTransform = transform;
    }

    public void StopMovement() {
        // Killing without completing means no OnComplete fires, so the Swing chain ends here.
        StopAllCoroutines();
        myTransform.DOKill(false);
    }

    public void StartMovement(BossMovementType type) {
        StopAllCoroutines();
        switch (type) {
            case BossMovementType.Teleport:
                break;
            case BossMovementType.Swing:
                Vector3 point1 = myTransform.position;
                // Example: swingX 3, direction -1, boss at x 1. The first leg goes to x -3 over 4
                // units, taking 4 / 0.55 ≈ 7.3 s, and every later leg covers 6 units.
                float d = Mathf.Abs(direction * swingX - point1.x);
                float duration = d / swingSpeed;

                myTransform.DOMove(new Vector3(swingX * direction, point1.y, 0), duration, false).SetEase(Ease.InOutQuad).OnComplete(() => {
                    d = swingX * 2;
                    duration = d / swingSpeed;
                    // Flipping direction before Swing makes the next target the opposite edge.
                    direction = -direction;
                    Swing(d, duration, new Vector3(swingX * direction, point1.y, 0));
                });

                break;
        }
    }

    private void Swing (float s, float duration, Vector3 endPoint) {
        myTransform.DOMove(endPoint, duration, false).SetEase(Ease.InOutQuad).OnComplete(()=> {
            endPoint.x = -endPoint.x;
            direction = -direction;
            Swing(s, duration, endPoint);
        });
    }

    public void PauseMovement() {
        myTransform.DOPause();
    }

    public void PlayMovement() {
        myTransform.DOPlay();
    }
}
public enum BossMovementType {
    Teleport,
    Swing
}
