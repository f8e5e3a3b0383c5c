/*
 * Shows the result of opening a single loot box. OnEnable starts the timers, then the caller
 * passes the rewards to SetContentOpenBox, which records the box type and fills one slot per
 * reward. Skipping is allowed after 1 second, and the close and open-again buttons appear at 4.7
 * seconds, or at once through SetEndAni. The open-again button removes this layer and runs the
 * callback stored by SetActOpenAnother. All slots share one tooltip instance, placed at fixed
 * positions for the first three slots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopupOpenBox : SingletonLayer<PopupOpenBox>
{
    [SerializeField]
    GameObject prefToolTip;
    [SerializeField]
    GameObject loot;
    /// <summary>
    /// Child i carries slot i's BuffTooltip, which reports i back to ShowToolTip.
    /// </summary>
    [SerializeField]
    GameObject tmpLoot;
    [SerializeField]
    Image imgBox, imgFace, imgFaceVariable;

    [SerializeField]
    Sprite spClassicBox, spFaceClassicBox, spTempestBox, spFaceTempestBox, spProximoBox, spFaceProximoBox;

    [SerializeField]
    GameObject g_button;
    [SerializeField]
    GameObject objBtnOpenBox, fx_openBox;
    [SerializeField]
    Text txt_crystal, txt_open_free_box;

    [SerializeField]
    Animation ani;

    Coroutine coroutToolTip;
    List<UIReward> listRw;
    GameObject toolTip;
    bool enableShowTip;

    UnityAction actOpenNext;
    /// <summary>
    /// Saved by SetContentOpenBox; SetEnableClosePopup uses it to decide whether a free open can be
    /// offered.
    /// </summary>
    BOX_TYPE boxType;

    bool endAni;

    // Use this for initialization
    void Start ()
    {
    }

    /// <summary>
    /// Unlike PopupOpen5Box there is no staggered reveal; only the skip flag at 1 s and the buttons
    /// at 4.7 s are scheduled.
    /// </summary>
    void OnEnable()
    {
        listRw = new List<UIReward>();
        g_button.SetActive(false);
        Invoke("SetEnableClosePopup", 4.7f);
        Invoke("SetCanEndAni", 1f);

        enableShowTip = false;
        txt_crystal.text = GameData.Instance.dataKeeper.Crystal.ToString();

        OutGameSound.Instance.StopSoundTrackHome();
        OutGameSound.Instance.PlayGachaSound();
    }

    void SetCanEndAni()
    {
        endAni = true;
    }

    /// <summary>
    /// Once endAni is set, puts the clip on its last frame and moves fx_openBox to (2000, 2000,
    /// 2000). It cancels the timed SetEnableClosePopup before calling it directly, so the buttons
    /// are set up only once.
    /// </summary>
    public void SetEndAni()
    {
        if (endAni)
        {
            AnimationClip c = ani.clip;
            ani[c.name].normalizedTime = 1.0f;
            fx_openBox.transform.position = new Vector3(2000, 2000, 2000);
            CancelInvoke("SetEnableClosePopup");
            SetEnableClosePopup();
            OutGameSound.Instance.StopSoundGacha();
        }
    }

    /// <summary>
    /// The free label is used only for a classic box while LootBoxController reports IsFree. Any
    /// other box, or no free open, shows the price, and the button at child 2 of g_button is
    /// disabled below 5 crystals. For example, a tempest box shows the price even when IsFree is
    /// true.
    /// </summary>
    void SetEnableClosePopup()
    {
        g_button.SetActive(true);
        enableShowTip = true;

        if (boxType.Equals(BOX_TYPE.CLASSIC_BOX) && LootBoxController.Instance.IsFree)
        {
            objBtnOpenBox.transform.GetChild(0).gameObject.SetActive(false);
            objBtnOpenBox.transform.GetChild(1).gameObject.SetActive(true);
            txt_open_free_box.text = string.Format(UILocalization.Instance.GetLocalizedValue("txt_num_free_box", txt_open_free_box), 1);
        }
        else
        {
            objBtnOpenBox.transform.GetChild(0).gameObject.SetActive(true);
            objBtnOpenBox.transform.GetChild(1).gameObject.SetActive(false);
            if (GameData.Instance.dataKeeper.Crystal < 5)
            {
                g_button.transform.GetChild(2).GetComponent<Button>().interactable = false;
            }
        }

        OutGameSound.Instance.PlaySoundTrackHome();
    }

    public void SetActOpenAnother(UnityAction act)
    {
        actOpenNext = act;
    }

    public void ClosePopup_OnClick()
    {
        LayerManager.instance.RemoveLayer<PopupOpenBox>();
        CheckLiveTime.Instance.ShowNotiCanEvolve();
        OutGameSound.Instance.PlaySoundClickButton();
    }

    /// <summary>
    /// actOpenNext is invoked without a null check, so SetActOpenAnother must be called before the
    /// buttons appear.
    /// </summary>
    public void OpenAnother_OnClick()
    {
        HideToolTip(0);
        LayerManager.instance.RemoveLayer<PopupOpenBox>();
        actOpenNext();
    }

    /// <summary>
    /// Needs OnEnable to have run first so that listRw exists; it appends rather than replaces.
    /// Each reward i fills loot child i directly and registers tmpLoot child i for tooltips, so the
    /// reward count must not exceed either child count.
    /// </summary>
    public void SetContentOpenBox(List<UIReward> listReward, BOX_TYPE type)
    {
        boxType = type;
        listRw.AddRange(listReward);
        ChangeViewBox(type);
        for (int i = 0; i < listReward.Count; i++)
        {
            UIReward temp = listReward[i];
            Transform imgChild = loot.transform.GetChild(i);
            Transform tmpChild = tmpLoot.transform.GetChild(i);
            tmpChild.GetComponent<BuffTooltip>().SetDelegateEvent(ShowToolTip, null, i);
            imgChild.GetChild(0).GetComponent<Image>().sprite = UIConfig.Instance.GetLootBoxConfig().GetBGReward(temp.itemReward);
            imgChild.GetChild(0).GetChild(0).GetComponent<Image>().sprite = UIConfig.Instance.GetItemConfig().GetSpriteItemWithName(temp.itemReward);

            imgChild.GetChild(2).GetComponent<Text>().text = temp.sumReward.ToString();

            // Child 1 is shown only for small gold and ship-piece rewards, child 3 is hidden for
            // every reward, and child 2 always holds the amount.
            if (temp.itemReward == ITEM_NAME.GOLD_SMALL_AMOUNT || temp.itemReward == ITEM_NAME.SPITFIRE_PIECES || temp.itemReward == ITEM_NAME.REDTAIL_PIECES
                || temp.itemReward == ITEM_NAME.PROXIMO_PIECES || temp.itemReward == ITEM_NAME.FIZARD_PIECES || temp.itemReward == ITEM_NAME.TEMPEST_PIECES
                || temp.itemReward == ITEM_NAME.CRYO_PIECES || temp.itemReward == ITEM_NAME.CORVUS_PIECES)
            {
                imgChild.GetChild(2).GetComponent<Text>().text = temp.sumReward.ToString();
                imgChild.GetChild(1).gameObject.SetActive(true);
                imgChild.GetChild(3).gameObject.SetActive(false);
            }
            else if (temp.itemReward == ITEM_NAME.GOLD_BOOST || temp.itemReward == ITEM_NAME.DAMAGE_BOOST || temp.itemReward == ITEM_NAME.SHIELD_BOOST)
            {
                imgChild.GetChild(2).GetComponent<Text>().text = temp.sumReward.ToString();
                imgChild.GetChild(3).gameObject.SetActive(false);
                imgChild.GetChild(1).gameObject.SetActive(false);
            }
            else
            {
                imgChild.GetChild(1).gameObject.SetActive(false);
                imgChild.GetChild(3).gameObject.SetActive(false);
            }

            // EPIC shows child 0's child 1 and child 6, RARE shows child 0's child 2 and child 7,
            // and any other type shows none of them.
            if (temp.itemType.Equals(ITEM_TYPE.EPIC))
            {
                imgChild.GetChild(0).GetChild(1).gameObject.SetActive(true);
                imgChild.GetChild(0).GetChild(2).gameObject.SetActive(false);
                imgChild.GetChild(6).gameObject.SetActive(true);
                imgChild.GetChild(7).gameObject.SetActive(false);
            }
            else if (temp.itemType.Equals(ITEM_TYPE.RARE))
            {
                imgChild.GetChild(0).GetChild(1).gameObject.SetActive(false);
                imgChild.GetChild(0).GetChild(2).gameObject.SetActive(true);
                imgChild.GetChild(6).gameObject.SetActive(false);
                imgChild.GetChild(7).gameObject.SetActive(true);
            }
            else
            {
                imgChild.GetChild(0).GetChild(1).gameObject.SetActive(false);
                imgChild.GetChild(0).GetChild(2).gameObject.SetActive(false);
                imgChild.GetChild(6).gameObject.SetActive(false);
                imgChild.GetChild(7).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Other box types leave the previous sprites in place.
    /// </summary>
    void ChangeViewBox(BOX_TYPE box_type)
    {
        switch (box_type)
        {
            case BOX_TYPE.CLASSIC_BOX:
                imgBox.sprite = spClassicBox;
                imgFace.sprite = spFaceClassicBox;
                imgFaceVariable.sprite = spFaceClassicBox;
                break;
            case BOX_TYPE.PROXIMO_BOX:
                imgBox.sprite = spProximoBox;
                imgFace.sprite = spFaceProximoBox;
                imgFaceVariable.sprite = spFaceProximoBox;
                break;
            case BOX_TYPE.TEMPEST_BOX:
                imgBox.sprite = spTempestBox;
                imgFace.sprite = spFaceTempestBox;
                imgFaceVariable.sprite = spFaceTempestBox;
                break;
        }
    }

    /// <summary>
    /// Does nothing until the buttons are enabled. Slots 0, 1 and 2 place the tooltip at x = -120,
    /// 0 and 120 with y = 2.5, and any other id skips Show. The tooltip hides after 1 second or on
    /// a touch outside it.
    /// </summary>
    void ShowToolTip(int id)
    {
        if (!enableShowTip)
            return;

        UIReward temp = listRw[id];
        if(toolTip == null)
        {
            toolTip = Instantiate(prefToolTip, transform);
        }

        Tooltip tmp = toolTip.GetComponent<Tooltip>();

        tmp.SetHideSelf();
        tmp.SetHideTouchOut();
        tmp.SetDelayHide(1f);

        switch (id)
        {
            case 0:
                tmp.Show(new Vector3(-120, 2.5f, 0));
                break;
            case 1:
                tmp.Show(new Vector3(0, 2.5f, 0));
                break;
            case 2:
                tmp.Show(new Vector3(120, 2.5f, 0));
                break;
        }
        tmp.SetContent(UILocalization.Instance.GetLocalizedValue(Static.GetTooltipTextby(temp.itemReward), tmp.TextContent));
    }

    /// <summary>
    /// id is ignored; only the shared tooltip, if created, is deactivated.
    /// </summary>
    void HideToolTip(int id)
    {
        if(toolTip != null)
        {
            toolTip.SetActive(false);
        }
    }
}
