/*
 * Shows one claimed daily gift's background, icon and amount, and on close hides itself and runs
 * the callback that PopupDailyGift sets.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopupOpenDailyGift : MonoBehaviour
{

    [SerializeField]
    private Image img_reward;
    [SerializeField]
    private Image img_slotShip;
    [SerializeField]
    private Image img_timer;
    [SerializeField]
    private Text txt_sum;
    private UnityAction callBackClose;

    public void OpenGift(DailyGiftCFG gift)
    {
        this.gameObject.SetActive(true);

        //get Image from config
        this.img_slotShip.sprite = UIConfig.Instance.GetItemConfig().GetSpriteBgItem(gift.nameReward);
        this.img_reward.sprite = UIConfig.Instance.GetItemConfig().GetSpriteItemWithName(gift.nameReward);

        // Boost rewards show the amount with an "x" prefix, so a sumReward of 3 shows "x3"; other
        // rewards show the bare number. The timer image is hidden in both cases.
        if (gift.nameReward.Equals(ITEM_NAME.DAMAGE_BOOST) || gift.nameReward.Equals(ITEM_NAME.GOLD_BOOST) || gift.nameReward.Equals(ITEM_NAME.SHIELD_BOOST) || gift.nameReward.Equals(ITEM_NAME.OVERLOAD_BOOST))
        {
            this.img_timer.gameObject.SetActive(false);
            this.txt_sum.text = "x" + gift.sumReward;
        }
        else
        {
            this.img_timer.gameObject.SetActive(false);
            this.txt_sum.text = gift.sumReward.ToString();
        }
    }

    public UnityAction CallBackClose
    {
        get => callBackClose;
        set => callBackClose = value;
    }

    public void Close_OnClick()
    {
        OutGameSound.Instance.PlaySoundClickButton();
        this.gameObject.SetActive(false);
        // The null check lets the popup close even when no callback has been set.
        if (callBackClose != null)
            this.callBackClose();
    }
}
