/*
 * Shows and grants the subscription bonus. Start reads the bonus day count once, and Claim_OnClick
 * grants that many supply boxes and revives plus 1000 gold per day, then marks the bonus as
 * received.
 */
using UnityEngine;
using UnityEngine.UI;

public class TradingLicensePopup : SingletonLayer<TradingLicensePopup>
{
    public Text textSumRevive;
    public Text textSumSupplyBox;
    public Text textSumGold;

    int dayBonusSubscription;
    private void Start()
    {
        dayBonusSubscription = GameData.Instance.dataKeeper.NumberDayBonusSubscriptionPack();

        textSumRevive.text = "x" + dayBonusSubscription;
        textSumSupplyBox.text = "x" + dayBonusSubscription;
        // Example: 3 bonus days show x3, x3 and 3000 gold, passed through
        // Static.FormatNumberAddChar.
        textSumGold.text = Static.FormatNumberAddChar(dayBonusSubscription * 1000, ",", 999999999);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    public void LoadContent()
    {
    }

    public override void Update()
    {
        base.Update();
        if (Input.GetKeyDown(KeyCode.Escape) && gameObject != null)
        {
            gameObject.SetActive(false);
        }
    }

    public void Close_OnClick()
    {
        Static.indexShowPopupOnHome = 2;
        OutGameSound.Instance.PlaySoundClickButton();
    }

    /// <summary>
    /// Uses the count read in Start and does not hide the popup itself.
    /// </summary>
    public void Claim_OnClick()
    {
        Static.indexShowPopupOnHome = 2;

        OutGameSound.Instance.PlaySoundClickButton();

        GameData.Instance.dataKeeper.AddFreeSupplyBox(dayBonusSubscription);
        UIPlayerInfor.Instance.AddReward(ITEM_NAME.GOLD_SMALL_AMOUNT, 1000 * dayBonusSubscription);
        GameData.Instance.dataKeeper.AddFreeRevive(dayBonusSubscription);

        GameData.Instance.dataKeeper.SetDayBonusSubscriptionPackWhenReceved();

    }
}
