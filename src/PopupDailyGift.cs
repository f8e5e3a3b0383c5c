/*
 * Daily gift popup that shows past days as finished, the current day as claimable and later days
 * as upcoming, and grants the current reward on claim. Start gathers ItemGift components row by
 * row from the grid and calls LoadContent. Claim_OnClick grants the reward, shows it in
 * PopupOpenDailyGift, saves the claim count and reloads the view; closing that inner popup also
 * closes this one through the callback LoadContent sets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopupDailyGift : SingletonLayer<PopupDailyGift>
{
    [SerializeField]
    private GameObject gColunmGift;

    [SerializeField]
    private Button btnClaim;
    [HideInInspector]
    public UnityAction actCallBackClaimed = null;

    private List<ItemGift> listDailyGift;

    [SerializeField]
    private PopupOpenDailyGift popupOpenGift;

    private bool hasClaim = false;
    private int curDay = 0;

    #region unity phase
    void Start()
    {
        listDailyGift = new List<ItemGift>();
        // Children are read row by row in order, so a gift's position in listDailyGift is the
        // index later passed to SetContent.
        for (int i = 0; i < gColunmGift.transform.childCount; i++)
        {
            var row = gColunmGift.transform.GetChild(i);
            for (int j = 0; j < row.childCount; j++)
            {
                ItemGift newGift = row.GetChild(j).GetComponent<ItemGift>();
                listDailyGift.Add(newGift);
            }
        }
        LoadContent();
    }
    #endregion

    public override void Update()
    {
        base.Update();
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape closes the inner gift popup first if it is showing, and only otherwise closes
            // this popup.
            if (popupOpenGift.gameObject.activeSelf)
            {
                this.popupOpenGift.Close_OnClick();
            }
            else
            {
                Close_OnClick();
            }
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    public void LoadContent()
    {
        List<DailyGiftCFG> listConfig = UIConfig.Instance.GetDailyGiftConfig().GetListDailyGift();
        this.curDay = GameData.Instance.dataKeeper.GetCurDayDailyGift();

        // Within the config list, the current day gets the claim view; past the end, every day
        // from curDay on shows as upcoming and claiming is turned off.
        if (this.curDay < listConfig.Count)
        {
            hasClaim = true;
            listDailyGift[this.curDay].SetContent(this.curDay);
            listDailyGift[this.curDay].SetViewAbleClaim();
            //whit done
            for (int i = this.curDay - 1; i >= 0; i--)
            {
                listDailyGift[i].SetContent(i);
                listDailyGift[i].SetViewFinish();
            }
            for (int i = this.curDay + 1; i < listDailyGift.Count; i++)
            {
                listDailyGift[i].SetContent(i);
                listDailyGift[i].SetViewNextGift();
            }

        }
        else
        {
            hasClaim = false;
            for (int i = this.curDay; i < listDailyGift.Count; i++)
            {
                listDailyGift[i].SetContent(i);
                listDailyGift[i].SetViewNextGift();
            }
            //whit done
            for (int i = this.curDay - 1; i >= 0; i--)
            {
                listDailyGift[i].SetContent(i);
                listDailyGift[i].SetViewFinish();
            }
        }
        if (!hasClaim)
        {
            this.btnClaim.interactable = false;
        }
        else
        {
            this.btnClaim.interactable = true;
        }

        // Reassigned on each LoadContent, so only one close callback is ever stored.
        this.popupOpenGift.CallBackClose = delegate ()
        {
            Close_OnClick();
        };

    }

    #region Mono phase
    public void Close_OnClick()
    {
        OutGameSound.Instance.PlaySoundClickButton();
        LayerManager.instance.RemoveLayer<PopupDailyGift>();
        Static.indexShowPopupOnHome = 1;
    }

    public void Claim_OnClick()
    {
        Static.indexShowPopupOnHome = 1;

        // hasClaim is set by LoadContent, so a click with nothing to claim does nothing.
        if (hasClaim)
        {
            DailyGiftCFG cfg = UIConfig.Instance.GetDailyGiftConfig().GetListDailyGift()[this.curDay];
            if (cfg.nameReward.Equals(ITEM_NAME.PIECE))
                cfg.nameReward = GenRandomPeice();
            UIPlayerInfor.Instance.AddReward(cfg.nameReward, (int)cfg.sumReward);
            popupOpenGift.OpenGift(cfg);
            GameData.Instance.dataKeeper.SaveCountReceiveDailiGift();
            // When a callback is set, it runs in place of removing the daily gift quest.
            if (actCallBackClaimed != null)
                actCallBackClaimed();
            else
                GameData.Instance.questKeeper.RemoveDailyGiftQuest();
            OutGameSound.Instance.PlaySoundClaimGem();

            // Reloading after the count is saved refreshes the views and the claim button from the
            // new day value.
            LoadContent();
        }
    }

    private ITEM_NAME GenRandomPeice()
    {
        List<UIReward> listRare = UIConfig.Instance.GetLootBoxConfig().GetLootBoxRare();
        List<UIReward> listEpic = UIConfig.Instance.GetLootBoxConfig().GetLootBoxEpic();
        // curDay 14 draws an epic piece and other days a rare one; Range(1, Count) picks index 1
        // to Count - 1, skipping index 0.
        if (curDay == 14)
        {
            UIReward epicPiece = listEpic[UnityEngine.Random.Range(1, listEpic.Count)];
            return epicPiece.itemReward;
        }
        else if (listRare.Count > 0)
        {
            var rarePiece = listRare[UnityEngine.Random.Range(1, listRare.Count)];
            return rarePiece.itemReward;
        }

        // Reached only when curDay is not 14 and the rare list is empty.
        return ITEM_NAME.VALIANT_PIECES;
    }
    #endregion
}
