/*
 * Static DOTween helpers for UI motion and fades. MoveBouceOutButton and MoveBouceInButton work as
 * a pair: the first lifts an object, and the second kills that tween and restores a given
 * position.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UIEffector
{
    public static void MoveBouceOutButton(GameObject obj)
    {
        // Lifts the object 20 local units over 0.2 seconds, starting from wherever it is now.
        obj.transform.DOLocalMove(new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y + 20,
            obj.transform.localPosition.z), 0.2f);
    }

    public static void MoveBouceInButton(Transform obj, Vector3 posReset)
    {
        obj.transform.DOKill();
        obj.transform.localPosition = posReset;
    }

    public static void ChangeSizeUIEff(RectTransform rectTrans, Vector2 newSize)
    {
        rectTrans.DOSizeDelta(newSize, 0.1f);
    }

    public static void ShowTextNotiSystem(Text txt)
    {
        txt.DOKill();
        Sequence sqe = DOTween.Sequence();
        sqe.Append(txt.DOFade(255, 0));
        // Both fades are instant, but the second waits 1 second, so the text shows and then hides.
        sqe.Append(txt.DOFade(0, 0).SetDelay(1f));

    }


    public static void MoveUIEffect(GameObject obj, Vector3 pos, float time, UnityEngine.Events.UnityAction callBack = null)
    {
        obj.transform.DOLocalMove(pos, time).OnComplete(() =>
        {
            if (callBack != null)
                callBack.Invoke();
        });
    }
}
