using UnityEngine;
using UnityEngine.UI;


public class FixCamera : MonoBehaviour
{
    private void Awake()
    {
        // Aspect 0.7 or wider only widens the tagged background to 720 and leaves the camera
        // alone. Narrower screens fall through to the camera resize below.
        if (Camera.main.aspect >= 0.7f)
        {
            //Cách 3 fix bằng UI bg
            GameObject bg = GameObject.FindGameObjectWithTag("BGImage");
            if (bg != null)
            {
                bg.GetComponent<Image>().preserveAspect = false;
                Vector2 size = bg.GetComponent<RectTransform>().sizeDelta;
                size.x = 720;
                bg.GetComponent<RectTransform>().sizeDelta = size;
            }
            ////Cách 3 fix bằng UI bg
            return;
        }

        //Cách 2 fix bằng cam
        float height = Camera.main.orthographicSize;
        float referenceAspect = 9f / 16f;
        // Keeps the visible width at what 9:16 would show. For example, size 5 at aspect 0.5 gives
        // 5 × 0.5625 / 0.5 = 5.625.
        Camera.main.orthographicSize = height * referenceAspect / Camera.main.aspect;
        ////Cách 2 fix bằng cam
    }
}
