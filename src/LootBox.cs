/*
 * Classic loot box card that rolls three rewards in advance and shows an open button priced in
 * crystals. Start registers UpdateUI for gold-and-ruby update events, which OnDestroy removes,
 * then rolls the first rewards. OpenLootBox pays, AddReward grants the rolled rewards, a
 * PopupOpenBox is given the list, and GenItemLootBox then rolls the next set, so the grant must
 * come before the re-roll. ShowDetail_OnClick and HideDetail switch the card between two heights.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class LootBox : MonoBehaviour
{
    /// <summary>
    /// Card heights written to sizeDelta.y; the width is kept as it is.
    /// </summary>
    private const float HEIGHT_DETAIL = 646;
    private const float HEIGHT_NORMAL = 225;
    private const int crystalCost = 5;

    [SerializeField]
    private GameObject g_Extent;
    [SerializeField]
    private Image img_LootBox;
    [SerializeField]
    private Image imgIntro;

    [SerializeField]
    private Image imgPiece;
    [SerializeField]
    private Text lootBoxName;
    [SerializeField]
    private Text lootBoxPercent;
    [SerializeField]
    private Text lootBoxTime;
    [SerializeField]
    private GameObject rwPiece;
    [SerializeField]
    private GameObject rwRare;
    [SerializeField]
    private GameObject rwCommon;
    [SerializeField]
    private GameObject rwEpic;
    [SerializeField]
    private GameObject boxItem;

    [SerializeField]
    private Button btnOpen;
    [SerializeField]
    private Button btn_watch;

    [SerializeField]
    private Sprite spBoxValiant;
    [SerializeField]
    private Sprite fValiant;

    [SerializeField]
    private Sprite spBoxRedTail;
    [SerializeField]
    private Sprite fRedTail;

    [SerializeField]
    private Sprite spBoxSpitfire;
    [SerializeField]
    private Sprite fSpitfire;

    private List<ItemBox> listItemBox;

    private bool isShowDetail;
    private GachaController cbLootBox;

    private bool isFree = false;
    private List<UIReward> listRewardBox;
    /// <summary>
    /// Kept so that OnDestroy can pass the same delegate instance to RemoveListener.
    /// </summary>
    private System.Action<object> actUpdateGold;

    private void Start()
    {
        listRewardBox = new List<UIReward>();

        actUpdateGold = new System.Action<object>(UpdateUI);
        EventDispatcher.Instance.RegisterListener(EventID.UpdateGoldAndRuby, actUpdateGold);

        g_Extent.SetActive(false);
        GenItemLootBox();
        //init UI for button
        UpdateUI(null);
    }

    private void OnDestroy()
    {
        if (actUpdateGold != null)
            EventDispatcher.Instance.RemoveListener(EventID.UpdateGoldAndRuby, actUpdateGold);
    }
    public void GenItemLootBox()
    {
        // Clearing first means each call leaves exactly three rewards.
        listRewardBox.Clear();

        for (int i = 0; i < 3; i++)
        {
            // Integer Range(0, 100) yields 0 to 99: 0 to 59 is common (60%), 60 to 89 rare (30%)
            // and 90 to 99 epic (10%).
            var rate = Random.Range(0, 100);
            ITEM_TYPE itemType = ITEM_TYPE.COMMON;
            List<UIReward> listReward = null;
            if (rate >= 0 && rate < 60)
                itemType = ITEM_TYPE.COMMON;
            else if (rate >= 60 && rate < 90)
                itemType = ITEM_TYPE.RARE;
            else
                itemType = ITEM_TYPE.EPIC;

            switch (itemType)
            {
                case ITEM_TYPE.COMMON:
                    listReward = UIConfig.Instance.GetLootBoxConfig().GetLootBoxCommon();
                    break;
                case ITEM_TYPE.RARE:
                    listReward = UIConfig.Instance.GetLootBoxConfig().GetLootBoxRare();
                    break;
                case ITEM_TYPE.EPIC:
                    listReward = UIConfig.Instance.GetLootBoxConfig().GetLootBoxEpic();
                    break;
            }

            // Picks uniformly from the tier's config list, so each tier list must be non-empty.
            UIReward randomReward = listReward[Random.Range(0, listReward.Count)];

            // A new UIReward is built so that setting itemType leaves the shared config entry
            // unchanged.
            var obj = new UIReward(randomReward.itemReward, randomReward.sumReward);
            obj.itemType = itemType;
            listRewardBox.Add(obj);
        }

        for (int i = 0; i < listRewardBox.Count; i++)
        {
            UIReward re = listRewardBox[i];
            switch (re.itemType)
            {
                case ITEM_TYPE.COMMON:
                    // Reports one item of this tier, plus its amount only for small gold or small
                    // crystal rewards; other rewards send 0 for both amounts.
                    AnalyticDataCollector.Instance.GachaGetItem(1, 0, 0, re.itemReward.Equals(ITEM_NAME.GOLD_SMALL_AMOUNT) ? (int)re.sumReward : 0, re.itemReward.Equals(ITEM_NAME.CRYSTAL_SMALL_AMOUNT) ? (int)re.sumReward : 0);
                    break;
                case ITEM_TYPE.RARE:
                    AnalyticDataCollector.Instance.GachaGetItem(0, 1, 0, re.itemReward.Equals(ITEM_NAME.GOLD_SMALL_AMOUNT) ? (int)re.sumReward : 0, re.itemReward.Equals(ITEM_NAME.CRYSTAL_SMALL_AMOUNT) ? (int)re.sumReward : 0);
                    break;
                case ITEM_TYPE.EPIC:
                    AnalyticDataCollector.Instance.GachaGetItem(0, 0, 1, re.itemReward.Equals(ITEM_NAME.GOLD_SMALL_AMOUNT) ? (int)re.sumReward : 0, re.itemReward.Equals(ITEM_NAME.CRYSTAL_SMALL_AMOUNT) ? (int)re.sumReward : 0);
                    break;
                default:
                    break;
            }
        }
    }
    private void UpdateUI(object obj)
    {
        // Both branches show the open button and hide the
        // watch button; only whether the button is clickable differs.
        if (GameData.Instance.dataKeeper.Crystal >= crystalCost)
        {
            isFree = false;
            btnOpen.gameObject.SetActive(true);
            btn_watch.gameObject.SetActive(false);
            btnOpen.interactable = true;
            // Child 2 of the open button must hold the Text that shows the price.
            btnOpen.transform.GetChild(2).GetComponent<Text>().text = crystalCost.ToString();
        }
        else
        {
            isFree = false;
            btnOpen.gameObject.SetActive(true);
            btn_watch.gameObject.SetActive(false);
            btnOpen.interactable = false;
            btnOpen.transform.GetChild(2).GetComponent<Text>().text = crystalCost.ToString();
        }
    }

    #region mono phase
    public void ShowDetail_OnClick()
    {
        RectTransform rect = base.gameObject.GetComponent<RectTransform>();
        if (!isShowDetail)
        {
            // Expands the card and reveals the extra panel; the next click reverses both and
            // resets the flag.
            base.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(rect.sizeDelta.x, HEIGHT_DETAIL);
            g_Extent.SetActive(true);
            isShowDetail = true;
        }
        else
        {
            base.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(rect.sizeDelta.x, HEIGHT_NORMAL);
            g_Extent.SetActive(false);
            isShowDetail = false;
        }
        OutGameSound.Instance.PlaySoundClickButton();
    }

    public void HideDetail()
    {
        RectTransform rect = base.gameObject.GetComponent<RectTransform>();
        base.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(rect.sizeDelta.x, HEIGHT_NORMAL);
        g_Extent.SetActive(false);
        isShowDetail = false;
        OutGameSound.Instance.PlaySoundClickButton();
    }

    public void SetDelegate(GachaController cbLootBox)
    {
    }

    public void OpenLootBox()
    {
        // The paid branch charges crystalCost crystals; the free branch calls UseLootBox and
        // refreshes the buttons instead.
        if (!isFree)
        {
            UIPlayerInfor.Instance.AddCrystal(-crystalCost);
            AnalyticDataCollector.Instance.OpenlootBox(crystalCost, 1, false);
        }
        else
        {
            GameData.Instance.dataKeeper.UseLootBox(0);
            UpdateUI(null);
            AnalyticDataCollector.Instance.OpenlootBox(0, 1, true);
        }
        // Must run before GenItemLootBox, which clears listRewardBox and rolls new rewards.
        AddReward();
        PopupOpenBox layer = LayerManager.CreateLayer<PopupOpenBox>();
        layer.SetContentOpenBox(listRewardBox, BOX_TYPE.CLASSIC_BOX);
        // Passing OpenLootBox lets the popup open another box through the same charging path.
        layer.SetActOpenAnother(OpenLootBox);
        GenItemLootBox();
        OutGameSound.Instance.PlaySoundClickButton();
    }

    private void AddReward()
    {

        for (int i = 0; i < listRewardBox.Count; i++)
        {
            UIReward item = listRewardBox[i];
            int _sumBuffWillAdd = (int)listRewardBox[i].sumReward;
            if (UIConfig.Instance.GetBuffConfig().GetConfig(listRewardBox[i].itemReward) != null)
            {
                // Buff rewards multiply the amount by leftHour; a sum of 2 with leftHour 3 grants
                // 6.
                _sumBuffWillAdd = (int)UIConfig.Instance.GetBuffConfig().GetConfig(listRewardBox[i].itemReward).leftHour * _sumBuffWillAdd;
            }
            UIPlayerInfor.Instance.AddReward(listRewardBox[i].itemReward, _sumBuffWillAdd);
        }

    }
    #endregion

    public void WatchAds_OnClick()
    {
        AdsManager.Instance.ShowRewardVideoAds((bool result) =>
        {
            //show update UI
            if (result)
            {
                // A successful ad runs the same OpenLootBox path as the open button.
                OpenLootBox();
                AnalyticsManager.Instance.ShowAdsGachaClickComplete();
            }
        });
    }
}
