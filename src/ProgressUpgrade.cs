/*
 * Draws a staged progress bar from a single level. Every 10 levels form a stage, and the stage
 * picks the sprites from listImgStatus. The remainder sets the current bar's width out of
 * maxWidthBar, and a next-upgrade marker is placed at the bar's end.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProgressUpgrade : MonoBehaviour {

    [SerializeField]
    private Image img_pre_status;
    [SerializeField]
    private Image img_cur_status;
    [SerializeField]
    private Image img_next_upgrade;
    [SerializeField]
    List<Sprite> listImgStatus;

    float maxWidthBar = 300f;
    void Start() {

    }

    void Update() {

    }

    public void SetContentBar(int curLevel) {
        // Example: level 27 gives stage 2 and remainder 7, so sprites 2 and 3, a bar 210 wide, and
        // the marker at bar x + 210 - 16.
        int curStage = curLevel / 10;
        int modLevel = curLevel % 10;

        // Level 0 hides the current bar and the marker; the sprite set here is assigned again just
        // below with the same index.
        if (curStage == 0 && modLevel == 0) {
            img_cur_status.gameObject.SetActive(false);
            img_pre_status.sprite = listImgStatus[0];
            img_next_upgrade.gameObject.SetActive(false);
        } else {
            img_cur_status.gameObject.SetActive(true);
            img_pre_status.gameObject.SetActive(true);
            img_next_upgrade.gameObject.SetActive(true);
        }

        // listImgStatus needs an entry at curStage + 1 below stage 6, and at curStage from stage 6
        // on.
        img_pre_status.sprite = listImgStatus[curStage];
        if (curStage >= 6) {
            img_cur_status.sprite = listImgStatus[curStage];
        } else {
            img_cur_status.sprite = listImgStatus[curStage + 1];
        }

        float widthBet = SetSizeStatus(img_cur_status, modLevel);

        float posX = img_cur_status.GetComponent<RectTransform>().localPosition.x + widthBet - (16);
        img_next_upgrade.GetComponent<RectTransform>()
            .localPosition = new Vector3(posX,
            img_next_upgrade.GetComponent<RectTransform>().localPosition.y,
            img_next_upgrade.GetComponent<RectTransform>().localPosition.z);
        // On a whole stage such as level 30, the bar has width 0 and the marker is hidden.
        if(modLevel == 0) {
            img_next_upgrade.gameObject.SetActive(false);

        }
        else {
            img_next_upgrade.gameObject.SetActive(true);
        }

    }
    float SetSizeStatus(Image imgStatus, int modeLevel) {
        Vector2 widthRect = imgStatus.GetComponent<RectTransform>().sizeDelta;
        // Float division keeps the fraction, so the width runs from 0 to 270 for remainders 0 to
        // 9.
        float w = maxWidthBar * (modeLevel / 10f);
        imgStatus.GetComponent<RectTransform>().sizeDelta = new Vector2(w, widthRect.y);
        return w;
    }
}
