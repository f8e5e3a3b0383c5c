/*
 * Shows one daily gift slot. SetContent fills the label, icon and amount from the gift row for a
 * zero-based day, and the three SetView methods switch the slot between its claimable, claimed and
 * upcoming looks. The claimable look raises the slot's Canvas sortingOrder to 2, so it draws above
 * neighbours left at 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemGift : MonoBehaviour
{
    [SerializeField]
    Image img_Item;
    [SerializeField]
    Image img_Slot;
    [SerializeField]
    Image img_Reward;
    [SerializeField]
    Image img_Cover;
    [SerializeField]
    Image img_peice;
    [SerializeField]
    Text lb_Sum;
    [SerializeField]
    Text lb_Day;
    [SerializeField]
    Sprite spAbleClaim;
    [SerializeField]
    Sprite spNormal;
    [SerializeField]
    Sprite spFinish;
    [SerializeField]
    GameObject objTimer;
    [SerializeField] GameObject fxCurDay;
    [HideInInspector]
    public int idGift;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// day must index an existing gift row; past the end GetGiftConfig returns null and the first
    /// use of giftCfg throws. The label uses the localized strDay text as a format string with day
    /// + 1, so day 0 shows as day 1.
    /// </summary>
    public void SetContent(int day)
    {
        DailyGiftCFG giftCfg = UIConfig.Instance.GetDailyGiftConfig().GetGiftConfig(day);
        lb_Day.text = string.Format(UILocalization.Instance.GetLocalizedValue(giftCfg.strDay, lb_Day), day + 1);
        img_Slot.sprite = UIConfig.Instance.GetItemConfig().GetSpriteBgItem(giftCfg.nameReward);
        img_Reward.sprite = UIConfig.Instance.GetItemConfig().GetSpriteItemWithName(giftCfg.nameReward);
        lb_Sum.text = giftCfg.sumReward.ToString();

        if(giftCfg.nameReward.Equals(ITEM_NAME.PIECE))
        {
            img_peice.gameObject.SetActive(true);
        }
        else
        {
            img_peice.gameObject.SetActive(false);
            // Without the piece icon, the amount label is resized to 60 × 36.4.
            lb_Sum.GetComponent<RectTransform>().sizeDelta = new Vector2(60, 36.4f);
        }
        // For the four boost items, the amount is shown as "x" followed by the number. The timer
        // text is set to the number followed by "h", although the timer stays hidden.
        if(giftCfg.nameReward.Equals(ITEM_NAME.GOLD_BOOST) || giftCfg.nameReward.Equals(ITEM_NAME.SHIELD_BOOST) || giftCfg.nameReward.Equals(ITEM_NAME.DAMAGE_BOOST) || giftCfg.nameReward.Equals(ITEM_NAME.OVERLOAD_BOOST))
        {
            objTimer.SetActive(false);
            objTimer.transform.GetChild(0).GetComponent<Text>().text = giftCfg.sumReward + "h";
            lb_Sum.text = "x" + giftCfg.sumReward.ToString();
        }
        else
        {
            objTimer.SetActive(false);
        }
    }

    public void SetViewAbleClaim()
    {
        img_Item.sprite = spAbleClaim;
        img_Cover.gameObject.SetActive(false);
        lb_Day.color = new Color(0.75f, 0.93f, 0.4f, 1f);
        fxCurDay.SetActive(true);
        // Needs a Canvas on this GameObject; otherwise GetComponent returns null and this line
        // throws.
        this.gameObject.GetComponent<Canvas>().sortingOrder = 2;
    }

    /// <summary>
    /// Lays the finished cover over the slot; img_Item keeps whatever sprite it had before.
    /// </summary>
    public void SetViewFinish()
    {
        img_Cover.gameObject.SetActive(true);
        img_Cover.sprite = spFinish;
        lb_Day.color = new Color(1f, 1f, 1f, 1f);
        fxCurDay.SetActive(false);
        this.gameObject.GetComponent<Canvas>().sortingOrder = 1;
    }

    public void SetViewNextGift()
    {
        img_Item.sprite = spNormal;
        img_Cover.gameObject.SetActive(false);
        lb_Day.color = new Color(1f, 1f, 1f, 1f);
        fxCurDay.SetActive(false);
        this.gameObject.GetComponent<Canvas>().sortingOrder = 1;
    }
}
