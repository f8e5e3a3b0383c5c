/*
 * Shows the result of opening a batch of loot boxes. Once the layer is enabled, the caller passes
 * the rewards to SetContentOpenBox, which hides and fills each slot. Timers set in OnEnable allow
 * skipping, reveal the slots and then enable the follow-up buttons; SetEndAni jumps straight to
 * that final state. listRw keeps the rewards in slot order, so a tooltip id maps to a reward. The
 * open-again buttons remove this layer and run the callback stored by SetActOpen1Another or
 * SetActOpen5Another.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopupOpen5Box : SingletonLayer<PopupOpen5Box>
{
    [SerializeField]
    GameObject prefToolTip;
    [SerializeField]
    GameObject loot;

    /// <summary>
    /// Child i carries slot i's BuffTooltip and is the anchor the tooltip appears above.
    /// </summary>
    [SerializeField]
    GameObject g_PosToolTip;
    [SerializeField]
    Image img_Box, img_Face, img_FaceVariable;

    [SerializeField]
    Sprite spClassicBox, spFaceClassicBox, spTempestBox, spFaceTempestBox, spProximoBox, spFaceProximoBox;

    [SerializeField]
    GameObject g_button;
    [SerializeField]
    Text txt_crystal;
    [SerializeField]
    Button btnOpen1Box, btnOpen5Box;
    [SerializeField]
    Text txt_1free_box, txt_5free_box;
    [SerializeField]
    GameObject g_buy_1box, g_buy_5box;
    [SerializeField]
    GameObject fx_openBox;
    [SerializeField]
    Animation ani;

    Coroutine coroutToolTip;
    /// <summary>
    /// Rewards in the same order as the slots, so a tooltip id indexes it directly; it is recreated
    /// empty on each enable.
    /// </summary>
    List<UIReward> listRw;
    GameObject toolTip;
    /// <summary>
    /// Blocks tooltips until SetEnableClosePopup runs, so touches during the opening animation show
    /// nothing.
    /// </summary>
    bool enableShowTip;
    /// <summary>
    /// Set 1 second after enable; SetEndAni ignores skip requests before then.
    /// </summary>
    bool endAni;

    /// <summary>
    /// Run by the open-again buttons without a null check, so each must be set before those buttons
    /// become usable.
    /// </summary>
    UnityAction actOpen1Next;
    UnityAction actOpen5Next;

    List<GameObject> listObjectReward;

    // Use this for initialization
    void Start ()
    {
    }

    /// <summary>
    /// Schedules the sequence: skip allowed at 1 s, slots revealed from 3 s (the last at 3 + 14 ×
    /// 0.2 = 5.8 s), buttons enabled at 7 s. The crystal count shown is read only once, here.
    /// </summary>
    void OnEnable()
    {
        listRw = new List<UIReward>();
        g_button.SetActive(false);
        Invoke("SetEnableClosePopup", 7f);
        Invoke("ShowDelayReward", 3f);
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
    /// Once endAni is set, cancels the pending ShowDelayReward and SetEnableClosePopup calls and
    /// sets normalizedTime to 1 to put the clip on its last frame. It moves fx_openBox to (2000,
    /// 2000, 2000) instead of disabling it, shows all 15 slots at once and enables the buttons
    /// immediately.
    /// </summary>
    public void SetEndAni()
    {
        if (endAni)
        {
            CancelInvoke("SetEnableClosePopup");
            CancelInvoke("ShowDelayReward");
            AnimationClip c = ani.clip;
            ani[c.name].normalizedTime = 1.0f;
            fx_openBox.transform.position = new Vector3(2000,2000,2000);
            for (int i = 0; i < 15; i++)
            {
                GameObject obj = loot.transform.GetChild(i).gameObject;
                obj.SetActive(true);
            }
            OutGameSound.Instance.StopSoundGacha();
            SetEnableClosePopup();
        }
    }

    /// <summary>
    /// Enables tooltips and the follow-up buttons, then sets up each open button: the free label
    /// replaces the price when a free open is available, and the button is usable if the player has
    /// enough crystals or a free open.
    /// </summary>
    void SetEnableClosePopup()
    {
        enableShowTip = true;
        g_button.SetActive(true);

        float currentCrystal = GameData.Instance.dataKeeper.Crystal;
        // Prices in crystals: 5 for one box, 23 for five. For example, with 10 crystals and no
        // free opens, the one-box button is enabled (10 ≥ 5) and the five-box button is disabled
        // (10 < 23).
        float needCrystal1Box = 5;
        float needCrystal5Box = 23;

        if(LootBoxController.Instance.CanOpen1FreeBox)
        {
            txt_1free_box.gameObject.SetActive(true);
            txt_1free_box.text = string.Format(UILocalization.Instance.GetLocalizedValue("txt_num_free_box", txt_1free_box),1);
            g_buy_1box.SetActive(false);
        }
        else
        {
            g_buy_1box.SetActive(true);
            txt_1free_box.gameObject.SetActive(false);
        }

        if (LootBoxController.Instance.CanOpen5FreeBox)
        {
            txt_5free_box.gameObject.SetActive(true);
            txt_5free_box.text = string.Format(UILocalization.Instance.GetLocalizedValue("txt_num_free_box", txt_5free_box), 5);
            g_buy_5box.SetActive(false);
        }
        else
        {
            g_buy_5box.SetActive(true);
            txt_5free_box.gameObject.SetActive(false);
        }

        //if player dont have enough crystal
        if (currentCrystal >= needCrystal1Box)
        {
            btnOpen1Box.interactable = true;
        }
        else if (LootBoxController.Instance.CanOpen1FreeBox)
        {
            btnOpen1Box.interactable = true;
        }
        else
        {
            btnOpen1Box.interactable = false;
        }

        if (currentCrystal >= needCrystal5Box)
        {
            btnOpen5Box.interactable = true;
        }
        else if (LootBoxController.Instance.CanOpen5FreeBox)
        {
            btnOpen5Box.interactable = true;
        }
        else
        {
            btnOpen5Box.interactable = false;
        }

        OutGameSound.Instance.PlaySoundTrackHome();
    }

    public void SetActOpen1Another(UnityAction act)
    {
        actOpen1Next = act;
    }

    public void SetActOpen5Another(UnityAction act)
    {
        actOpen5Next = act;
    }

    public void ClosePopup_OnClick()
    {
        LayerManager.instance.RemoveLayer<PopupOpen5Box>();
        CheckLiveTime.Instance.ShowNotiCanEvolve();
        OutGameSound.Instance.PlaySoundClickButton();
    }

    public void Open1Another_OnClick()
    {
        HideToolTip(0);
        LayerManager.instance.RemoveLayer<PopupOpen5Box>();
        actOpen1Next();
    }

    public void Open5Another_OnClick()
    {
        HideToolTip(0);
        LayerManager.instance.RemoveLayer<PopupOpen5Box>();
        actOpen5Next();
    }

    /// <summary>
    /// Needs OnEnable to have run first, since listRw is created there and appended to here. Each
    /// reward i fills the first child of loot child i and hides the slot itself, so the timed
    /// reveal or skip can show it. The reward count must not exceed the child counts of loot or
    /// g_PosToolTip.
    /// </summary>
    public void SetContentOpenBox(List<UIReward> listReward, BOX_TYPE type)
    {
        listRw.AddRange(listReward);
        ChangeViewBox(type);
        for (int i = 0; i < listReward.Count; i++)
        {
            UIReward temp = listReward[i];
            Transform imgChild = loot.transform.GetChild(i).GetChild(0);

            imgChild.parent.gameObject.SetActive(false);

            Transform tmpChild = g_PosToolTip.transform.GetChild(i);
            tmpChild.GetComponent<BuffTooltip>().SetDelegateEvent(ShowToolTip, null, i);

            // Child 0 gets the reward's background and its own first child gets the item icon;
            // child 2 shows the amount.
            imgChild.GetChild(0).GetComponent<Image>().sprite = UIConfig.Instance.GetLootBoxConfig().GetBGReward(temp.itemReward);
            imgChild.GetChild(0).GetChild(0).GetComponent<Image>().sprite = UIConfig.Instance.GetItemConfig().GetSpriteItemWithName(temp.itemReward);

            imgChild.GetChild(2).GetComponent<Text>().text = temp.sumReward.ToString();

            // Child 1 is shown only for small gold and ship-piece rewards; boosts and all other
            // rewards hide it, and child 3 is hidden in every case.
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

            Debug.Log("Type" + i + " : " + temp.itemType);

            // Rarity marks: EPIC turns on child 0's child 1 and child 6, RARE turns on child 0's
            // child 2 and child 7, and any other type hides all four.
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
    /// Box types other than these three keep the sprites set before; both face images get the same
    /// sprite.
    /// </summary>
    void ChangeViewBox(BOX_TYPE box_type)
    {
        switch (box_type)
        {
            case BOX_TYPE.CLASSIC_BOX:
                img_Box.sprite = spClassicBox;
                img_Face.sprite = spFaceClassicBox;
                img_FaceVariable.sprite = spFaceClassicBox;
                break;
            case BOX_TYPE.PROXIMO_BOX:
                img_Box.sprite = spProximoBox;
                img_Face.sprite = spFaceProximoBox;
                img_FaceVariable.sprite = spFaceProximoBox;
                break;
            case BOX_TYPE.TEMPEST_BOX:
                img_Box.sprite = spTempestBox;
                img_Face.sprite = spFaceTempestBox;
                img_FaceVariable.sprite = spFaceTempestBox;
                break;
        }
    }

    void ShowDelayReward()
    {
        StartCoroutine(StartShowDelayReward());
    }

    /// <summary>
    /// Activates slots 0 to 14 at 0.2-second intervals, whether or not a reward was set for each.
    /// </summary>
    IEnumerator StartShowDelayReward()
    {
        for (int i = 0; i < 15; i++)
        {
            var objRw = loot.transform.GetChild(i).gameObject;
            objRw.SetActive(true);
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// id is the slot index passed back by BuffTooltip. The tooltip appears 1.7 units above that
    /// slot's anchor and hides after 2 seconds or on a touch outside it. Its text is the localized
    /// string for the reward's tooltip key.
    /// </summary>
    void ShowToolTip(int id)
    {
        if (!enableShowTip)
            return;

        UIReward temp = listRw[id];
        if (toolTip == null)
        {
            toolTip = Instantiate(prefToolTip, transform);
        }

        Tooltip tmp = toolTip.GetComponent<Tooltip>();
        tmp.SetToolTipType(TOOLTIP_TYPE.NORMAL);
        Vector3 oldPosition = g_PosToolTip.transform.GetChild(id).position;
        tmp.Show(new Vector3(oldPosition.x, oldPosition.y + 1.7f, 0));

        tmp.SetHideSelf();
        tmp.SetHideTouchOut();
        tmp.SetDelayHide(2f);

        tmp.SetContent(UILocalization.Instance.GetLocalizedValue(Static.GetTooltipTextby(temp.itemReward), tmp.TextContent));
    }

    /// <summary>
    /// id is ignored; the single shared tooltip is deactivated if it has been created.
    /// </summary>
    void HideToolTip(int id)
    {
        if (toolTip != null)
        {
            toolTip.SetActive(false);
        }
    }
}
