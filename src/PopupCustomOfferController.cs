/*
 * Picks which custom offer pack to show on a popup, shows it, and handles buying it.
 * ShowPopupCustomOffer first sets a default home pack. On the START screen it then tries a random
 * eligible pack from GetListItemCanOfferSessionStart. Otherwise it filters packs with
 * GetListItemCanOffer for the given screen, sorts them by descending priority and shows the top
 * one. Both filters hide every pack and its first three children before testing them, so only the
 * chosen pack ends up visible. BuyPack stores the pack in itemPackSelect and starts the purchase,
 * and the listener registered in Start grants that pack's rewards on success or hides everything
 * on failure.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using Fabric.Crashlytics;

public class PopupCustomOfferController : SingletonLayer<PopupCustomOfferController> {

	/// <summary>
	/// Candidate packs. Each entry's transform needs at least three children: child 2 is faded in
	/// when the pack is offered, child 0 when the buy is confirmed, and all three are hidden
	/// whenever packs are reset.
	/// </summary>
	[SerializeField] private List<ItemCrystalsPacksData> mListCustomOfferPack;
	/// <summary>
	/// Set by BuyPack and read by OnPurchaseSuccess to grant rewards. If it is still null when a
	/// purchase succeeds, the popup closes and no rewards are granted.
	/// </summary>
	private ItemCrystalsPacksData itemPackSelect;

	public Transform mPopupConfirmStarterPack;
	/// <summary>
	/// Reward popups each need a UIFader, because OnPurchaseSuccess fades in the one matching the
	/// bought product id.
	/// </summary>
	public Transform mPopupRewardsReceivedStarter;

	public Transform mPopupConfirmBravePack;
	public Transform mPopupRewardsReceivedBravePack;

	public Transform mPopupConfirmEvolveRareShipPack;
	public Transform mPopupRewardsReceivedEvolveRareShipPack;

	public Transform mPopupRewardsReceivedEvolveEpicShipPack;

	public Transform mPopupConfirmSurvivalKitPack;
	public Transform mPopupRewardsReceivedSurvivalKitPack;

	public Transform mPopupConfirmEnhancementPack;
	public Transform mPopupRewardsReceivedEnhancementPack;

	private void Start() 
	{
		// The listener has to be registered before any BuyPack call, so that purchase callbacks
		// reach this popup.
		Purchaser.Instance.SetPurchaseListener(new PurchaseListener(OnInitPurchaseSuccess, OnInitPurchseFailed, OnPurchaseSuccess, OnPurchaseFailed));
		SetLocalizedPriceString();
	}

	#region

	protected override void OnDisable() 
	{
		base.OnDisable();
	}

	private void OnEnable()
	{
	}

	public override void Update() 
	{
		base.Update();

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape closes the popup only while no active object named after a daily gift popup
			// clone exists, since GameObject.Find matches active objects by exact name.
			if (gameObject != null && GameObject.Find("PopupDailyGift(Clone)") == null)
			{		
				gameObject.SetActive(false);
			}
		}
	}

	#endregion

	#region
	
	/// <summary>
	/// Shows at most one pack. The session-start path returns early once it has shown a pack;
	/// otherwise the screen filter's highest-priority pack is shown, or the popup hides when
	/// nothing qualifies.
	/// </summary>
	public void ShowPopupCustomOffer(ScreenOffer screenOffer)
	{
		// Setting the default first means Static.typePackInHome has a value even when no offer is
		// shown.
		SelectPackInHomeDefault();
		if (screenOffer == ScreenOffer.START)
		{
			if (ShowOfferSessionStart(screenOffer))
			{
				return;
			}
		}
		List<ItemCrystalsPacksData> listShowOffer = GetListItemCanOffer(screenOffer);
		// Sorts in descending priority because the comparison is p2 minus p1; for example,
		// priorities 1, 5, 3 become 5, 3, 1, so index 0 is the highest.
		listShowOffer.Sort(delegate(ItemCrystalsPacksData p1, ItemCrystalsPacksData p2) { 
			return p2.priority - p1.priority; 
		});	
		if (listShowOffer.Count > 0)
		{
			// When custom offers are disabled the popup hides even though packs qualified, and
			// typePackInHome keeps the default value.
			if (!Static.useCustomOffers)
			{
				gameObject.SetActive(false);
				return;
			}
			
			Static.typePackInHome = listShowOffer[0].typeCrystalsPacks;
			// These counters are called with 1 when a pack is shown. The filters call them with -1
			// and drop a pack once the result reaches 1 or more.
			switch(listShowOffer[0].typeCrystalsPacks)
			{
			case TypeCrystalsPacks.BravePack:
				GameData.Instance.dataKeeper.CheckCanOfferBravePack(1);
				break;
			case TypeCrystalsPacks.EvolvePackEpicShip:
				GameData.Instance.dataKeeper.CheckCanOfferEvolveEpic(1);
				break;
			case TypeCrystalsPacks.EvolvePackRareShip:
				GameData.Instance.dataKeeper.CheckCanOfferEvolveRare(1);
				break;
			case TypeCrystalsPacks.EnhancementPack:
				GameData.Instance.dataKeeper.CheckCanOfferEnhancement(1);
				break;
			case TypeCrystalsPacks.SurvivalKit:
				GameData.Instance.dataKeeper.CheckCanOfferSurvivalKit(1);
				break;
			}

			if (listShowOffer[0].typeCrystalsPacks == TypeCrystalsPacks.StarterPack)
			{
				// A starter pack is shown only when this check passes; otherwise the whole popup
				// hides instead of falling back to the next pack.
				if (!GameData.Instance.dataKeeper.SetGetStaterPack1stWinLevel(-1))
				{
					gameObject.SetActive(false);
					return;
				}
				listShowOffer[0].gameObject.SetActive(true);
				listShowOffer[0].transform.GetChild(2).GetComponent<UIFader>().FadeIn();
				GameData.Instance.dataKeeper.CheckCanOfferStarterPack(1);
				AnalyticsManager.Instance.ShowButtonOffer(listShowOffer[0].mProductId);
				// GetDirectPoint returns an empty string for screens it does not map, so those
				// screens log only the button-show event.
				if (GetDirectPoint(screenOffer) != string.Empty)
					AnalyticsManager.Instance.ShowOfferDirectPoint(listShowOffer[0].mProductId, GetDirectPoint(screenOffer));
			}
			else
			{
				listShowOffer[0].gameObject.SetActive(true);
				listShowOffer[0].transform.GetChild(2).GetComponent<UIFader>().FadeIn();
				AnalyticsManager.Instance.ShowButtonOffer(listShowOffer[0].mProductId);
				if (GetDirectPoint(screenOffer) != string.Empty)
					AnalyticsManager.Instance.ShowOfferDirectPoint(listShowOffer[0].mProductId, GetDirectPoint(screenOffer));
			}
		}
		else
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Example: with the starter time at 1000 and the current time at 200000, 199000 is below
	/// 259200 seconds (72 hours), so StarterPack is chosen, as long as GetStarterPackTime(false) is
	/// not 1. Otherwise an active subscription wins, and the last fallback is ReinforcementPack.
	/// </summary>
	private void SelectPackInHomeDefault()
	{
		if (GameData.Instance.dataKeeper.GetStarterPackTime(false) != 1 && Static.CurrentTimeInSecond - GameData.Instance.dataKeeper.GetStarterPackTime(true) < 259200)
		{
			Static.typePackInHome = TypeCrystalsPacks.StarterPack;
		}
		else if (GameData.Instance.dataKeeper.IsActiveSubscription())
		{
			Static.typePackInHome = TypeCrystalsPacks.SubscriptionPack;
		}
		else
		{
			Static.typePackInHome = TypeCrystalsPacks.ReinforcementPack;
		}
	}

	/// <summary>
	/// Filter for the session-start screen. Unlike GetListItemCanOffer, it has no screen-list test
	/// and no ship-part test, and StarterPack has no counter test. Per-type counters here keep a
	/// pack only when the result is exactly 1.
	/// </summary>
	public List<ItemCrystalsPacksData> GetListItemCanOfferSessionStart()
	{
		List<ItemCrystalsPacksData> listShowOffer = new List<ItemCrystalsPacksData>();
		for (int i = 0; i < mListCustomOfferPack.Count; i++)
		{
			ItemCrystalsPacksData itemPacksData = mListCustomOfferPack[i];
			// The reset runs before any test, so calling this filter hides every pack even when it
			// returns an empty list.
			itemPacksData.gameObject.SetActive(false);
			itemPacksData.transform.GetChild(0).gameObject.SetActive(false);
			itemPacksData.transform.GetChild(1).gameObject.SetActive(false);
			itemPacksData.transform.GetChild(2).gameObject.SetActive(false);
			// The level window is inclusive. With level_min 5 and level_max 10, a max level of 10
			// is kept and 11 is dropped.
			if (itemPacksData.level_min > GameData.Instance.dataKeeper.GetMaxLevel() || itemPacksData.level_max < GameData.Instance.dataKeeper.GetMaxLevel())
			{				
				continue;
			}
			// A sum_iap of 0 turns this test off. Example: sum_iap 3 with 2 purchases skips the
			// pack.
			if (itemPacksData.sum_iap > 0 && itemPacksData.sum_iap > GameData.Instance.dataKeeper.GetSumPurchasedIAP())
			{
				continue;
			}
			if (itemPacksData.sum_use_revive > 0 && itemPacksData.sum_use_revive > GameData.Instance.dataKeeper.GetSumRevivePerHour())
			{
				continue;
			}
			// time_exists is converted from hours to seconds. Example: time_exists 24, created at
			// 100000, now 186500 gives 86500, which is over 86400, so the pack has expired. Types
			// not handled in GetTimeCreatePack count as created at 0.
			if (itemPacksData.time_exists > 0 && Static.CurrentTimeInSecond - GetTimeCreatePack(itemPacksData.typeCrystalsPacks) > itemPacksData.time_exists * 3600)
			{
				continue;
			}
			bool canContinue = false;
			switch(itemPacksData.typeCrystalsPacks)
			{
			case TypeCrystalsPacks.BravePack:
				if (GameData.Instance.dataKeeper.CheckCanOfferBravePack(-1) != 1)
				{
					canContinue = true;
				}
				break;
			case TypeCrystalsPacks.EvolvePackEpicShip:
				if (GameData.Instance.dataKeeper.CheckCanOfferEvolveEpic(-1) != 1)
				{
					canContinue = true;
				}
				break;
			case TypeCrystalsPacks.EvolvePackRareShip:
				if (GameData.Instance.dataKeeper.CheckCanOfferEvolveRare(-1) != 1)
				{
					canContinue = true;
				}
				break;
			case TypeCrystalsPacks.EnhancementPack:
				if (GameData.Instance.dataKeeper.CheckCanOfferEnhancement(-1) != 1)
				{
					canContinue = true;
				}
				break;
			case TypeCrystalsPacks.SurvivalKit:
				if (GameData.Instance.dataKeeper.CheckCanOfferSurvivalKit(-1) != 1)
				{
					canContinue = true;
				}
				break;
			}
			if (canContinue) continue;
			listShowOffer.Add(itemPacksData);
		}
		return listShowOffer;
	}

	/// <summary>
	/// Returns true only when a pack was shown, which lets ShowPopupCustomOffer stop. A false
	/// result falls through to the screen-based selection.
	/// </summary>
	private bool ShowOfferSessionStart(ScreenOffer screenOffer)
	{
		List<ItemCrystalsPacksData> listShowOffer = GetListItemCanOfferSessionStart();
		for (int i = 0; i < listShowOffer.Count; i++)
		{
			Debug.Log("______________________________: " + listShowOffer[i].mProductId);
		}
		listShowOffer.Sort(delegate(ItemCrystalsPacksData p1, ItemCrystalsPacksData p2) { 
			return p2.priority - p1.priority; 
		});	
		if (listShowOffer.Count > 0)
		{
			// Returning false here hands the decision to the caller, which then hides the popup at
			// its own useCustomOffers check.
			if (!Static.useCustomOffers)
				return false;
			
			// The pick is uniform over all candidates, not the highest priority.
			int p = UnityEngine.Random.Range(0, listShowOffer.Count);
			if (listShowOffer[p].typeCrystalsPacks == TypeCrystalsPacks.StarterPack)
			{
				// A starter pack at session start also needs an even session count; for example, a
				// count of 3 gives 3 % 2 = 1 and fails. Failing triggers a recursive re-pick,
				// which rebuilds the list, when other candidates exist.
				if (GameData.Instance.dataKeeper.SetGetStaterPack1stWinLevel(-1) == false || GameData.Instance.dataKeeper.GetSessionCount() % 2 != 0)
				{
					if (listShowOffer.Count > 1)
						return ShowOfferSessionStart(screenOffer);
					return false;
				}
				listShowOffer[p].gameObject.SetActive(true);
				listShowOffer[p].transform.GetChild(2).GetComponent<UIFader>().FadeIn();
				Static.typePackInHome = listShowOffer[p].typeCrystalsPacks;
				AnalyticsManager.Instance.ShowButtonOffer(listShowOffer[p].mProductId);
				if (GetDirectPoint(screenOffer) != string.Empty)
					AnalyticsManager.Instance.ShowOfferDirectPoint(listShowOffer[p].mProductId, GetDirectPoint(screenOffer));
				return true;
			}
			else
			{
				listShowOffer[p].gameObject.SetActive(true);
				listShowOffer[p].transform.GetChild(2).GetComponent<UIFader>().FadeIn();
				Static.typePackInHome = listShowOffer[p].typeCrystalsPacks;
				AnalyticsManager.Instance.ShowButtonOffer(listShowOffer[p].mProductId);
				if (GetDirectPoint(screenOffer) != string.Empty)
					AnalyticsManager.Instance.ShowOfferDirectPoint(listShowOffer[p].mProductId, GetDirectPoint(screenOffer));
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Maps a screen to its analytics label. Screens not in the switch give an empty string, which
	/// callers treat as "no direct-point event".
	/// </summary>
	private string GetDirectPoint(ScreenOffer sc)
	{
		string point = string.Empty;
		switch(sc)
		{
		case ScreenOffer.BACK_TO_MAIN_MENU:
			point = "BACK_TO_MAIN_MENU";
			break;
		case ScreenOffer.DEFEAT:
			point = "DEFEAT_SCREEN";
			break;
		case ScreenOffer.START:
			point = "SESSION_START";
			break;
		}
		return point;
	}

	/// <summary>
	/// Filter for screen-triggered offers: the pack must list the screen and pass the level,
	/// purchase, revive and lifetime tests. It is dropped once its per-type counter is 1 or more,
	/// and evolve packs must also pass the ship-part test.
	/// </summary>
	public List<ItemCrystalsPacksData> GetListItemCanOffer(ScreenOffer screenOffer)
	{
		List<ItemCrystalsPacksData> listShowOffer = new List<ItemCrystalsPacksData>();
		for (int i = 0; i < mListCustomOfferPack.Count; i++)
		{
			ItemCrystalsPacksData itemPacksData = mListCustomOfferPack[i];
			itemPacksData.gameObject.SetActive(false);
			itemPacksData.transform.GetChild(0).gameObject.SetActive(false);
			itemPacksData.transform.GetChild(1).gameObject.SetActive(false);
			itemPacksData.transform.GetChild(2).gameObject.SetActive(false);
			if (!itemPacksData.listScreenOffer.Contains(screenOffer)) 
			{				
				continue;
			}
			if (itemPacksData.level_min > GameData.Instance.dataKeeper.GetMaxLevel() || itemPacksData.level_max < GameData.Instance.dataKeeper.GetMaxLevel())
			{				
				continue;
			}
			if (itemPacksData.sum_iap > 0 && itemPacksData.sum_iap > GameData.Instance.dataKeeper.GetSumPurchasedIAP())
			{
				continue;
			}
			if (itemPacksData.sum_use_revive > 0 && itemPacksData.sum_use_revive > GameData.Instance.dataKeeper.GetSumRevivePerHour())
			{
				continue;
			}
			if (itemPacksData.time_exists > 0 && Static.CurrentTimeInSecond - GetTimeCreatePack(itemPacksData.typeCrystalsPacks) > itemPacksData.time_exists * 3600)
			{
				continue;
			}
			bool canContinue = false;
			switch(itemPacksData.typeCrystalsPacks)
			{
			case TypeCrystalsPacks.BravePack:
				if (GameData.Instance.dataKeeper.CheckCanOfferBravePack(-1) >= 1)
				{
					canContinue = true;
				}
				break;
			case TypeCrystalsPacks.EvolvePackEpicShip:
				if (GameData.Instance.dataKeeper.CheckCanOfferEvolveEpic(-1) >= 1)
				{
					canContinue = true;
				}
				break;
			case TypeCrystalsPacks.EvolvePackRareShip:
				if (GameData.Instance.dataKeeper.CheckCanOfferEvolveRare(-1) >= 1)
				{
					canContinue = true;
				}
				break;
			case TypeCrystalsPacks.EnhancementPack:
				if (GameData.Instance.dataKeeper.CheckCanOfferEnhancement(-1) >= 1)
				{
					canContinue = true;
				}
				break;
			case TypeCrystalsPacks.SurvivalKit:
				if (GameData.Instance.dataKeeper.CheckCanOfferSurvivalKit(-1) >= 1)
				{
					canContinue = true;
				}
				break;
			case TypeCrystalsPacks.StarterPack:
				if (GameData.Instance.dataKeeper.CheckCanOfferStarterPack(-1) >= 1)
				{
					canContinue = true;
				}
				break;
			}
			if (canContinue) continue;
			// The ship-part test runs only for evolve packs with a positive sum_ship_parts; other
			// packs skip it.
			if (itemPacksData.sum_ship_parts > 0)
			{
				if (itemPacksData.typeCrystalsPacks == TypeCrystalsPacks.EvolvePackRareShip)
				{
					// The getter is called with 1000; only a negative result lets the pack go on,
					// and any other result drops it.
					if (GameData.Instance.dataKeeper.GetSetShipIdCurrentEvolveRarePack(1000) < 0)
					{
						int shipId = GameData.Instance.dataKeeper.CurrentSelectedShipId;
						// Rare evolve packs apply to ship ids below 4, and epic ones below apply
						// to ids above 3, so the two pack types split the ships at 4.
						if (shipId >= 4)
						{
							continue;
						}
						ShipInfo shipInfo = GameData.Instance.dataKeeper.GetShipInfo(shipId);
						int evolveTo = UIPlayerInfor.Instance.GetNumPieceToEvolve(shipInfo.evolve + 1);
						int numberShipPart = UIPlayerInfor.Instance.GetShipPieceQuantity(shipId);
						// Example: the next evolve needs 50 pieces and the player owns 40. A pack
						// giving 10 reaches 50, which is not below 50, so it is kept; with 39
						// owned it is skipped.
						if (numberShipPart + itemPacksData.sum_ship_parts < evolveTo)
						{
							continue;
						}
						else
						{
							// Binds the selected ship id while filtering, before it is known
							// whether this pack will be the one shown.
							GameData.Instance.dataKeeper.GetSetShipIdCurrentEvolveRarePack(shipId);
						}
					}
					else
					{
						continue;
					}
				}
				else if (itemPacksData.typeCrystalsPacks == TypeCrystalsPacks.EvolvePackEpicShip)
				{
					if (GameData.Instance.dataKeeper.GetSetShipIdCurrentEvolveEpicPack(1000) < 0)
					{
						int shipId = GameData.Instance.dataKeeper.CurrentSelectedShipId;
						if (shipId <= 3)
						{
							continue;
						}
						ShipInfo shipInfo = GameData.Instance.dataKeeper.GetShipInfo(shipId);
						int evolveTo = UIPlayerInfor.Instance.GetNumPieceToEvolve(shipInfo.evolve + 1);
						int numberShipPart = UIPlayerInfor.Instance.GetShipPieceQuantity(shipId);
						if (numberShipPart + itemPacksData.sum_ship_parts < evolveTo)
						{
							continue;
						}
						else
						{
							GameData.Instance.dataKeeper.GetSetShipIdCurrentEvolveEpicPack(shipId);
						}
					}
					else
					{
						continue;
					}
				}
			}
			listShowOffer.Add(itemPacksData);
		}
		return listShowOffer;
	}

	/// <summary>
	/// packParent must carry an ItemCrystalsPacksData. This shows the confirm view (child 0), hides
	/// the offer button (child 2) and logs the click, plus the last game level when it is above 0.
	/// </summary>
	public void ShowPopupConfirmBuyPack(Transform packParent)
	{		
		packParent.GetChild(0).GetComponent<UIFader>().FadeIn();
		packParent.GetChild(2).gameObject.SetActive(false);
		ItemCrystalsPacksData item = packParent.GetComponent<ItemCrystalsPacksData>();
		AnalyticsManager.Instance.ShowButtonOfferClick(item.mProductId);
		if (UIPlayerInfor.Instance.CurrentLevel > 0)
		{
			AnalyticsManager.Instance.ShowOfferLastGameClickBuy(item.mProductId, UIPlayerInfor.Instance.CurrentLevel);
		}
	}

	public void BuyPack(ItemCrystalsPacksData it)
	{
		try
		{
			// A pack with no children is ignored, and itemPackSelect is only set before the
			// purchase call so that the success callback knows which rewards to grant.
			if (it.transform.childCount > 0)
			{
				it.transform.GetChild(0).gameObject.SetActive(false);
				itemPackSelect = it;
				string productId = it.mProductId;
				Purchaser.Instance.BuyProductID(productId);
				AnalyticDataCollector.Instance.SelectProduct(productId);
				OutGameSound.Instance.PlaySoundClickButton();	
			}		
		}
		catch (System.Exception ex)
		{
			// Exceptions are recorded through Crashlytics and not rethrown, so a failed buy leaves
			// the popup as it was.
			Crashlytics.RecordCustomException("PopupCustomOffer", "Buy Pack", ex.Message);
		}
	}

	/// <summary>
	/// Copies the first non-empty configured price whose product name equals the pack's product id.
	/// Packs with no match keep their existing Price.
	/// </summary>
	private void SetLocalizedPriceString()
	{
		for (int i = 0; i < mListCustomOfferPack.Count; i++)
		{
			string productID = mListCustomOfferPack[i].mProductId;
			List<ProductConfig> productConfig = UIConfig.Instance.GetIAPConfig().GetListProduct();
			for (int j = 0; j < productConfig.Count; j++)
			{
				string nameProduct = productConfig[j].nameProduct;
				string priceString = productConfig[j].priceString;
				if (productID.Equals(nameProduct) && !priceString.Equals(string.Empty))
				{
					mListCustomOfferPack[i].Price = priceString;
					break;
				}
			}
		}
	}

	private void OnInitPurchaseSuccess() {
		Debug.Log ("Init Purchase Succeed !");
	}

	private void OnInitPurchseFailed() {
		Debug.Log ("Init Purchase Failed !");
	}

	/// <summary>
	/// The product id only chooses the per-type counter update and the reward popup. Rewards always
	/// come from itemPackSelect, so an id not matched below still grants that pack's rewards.
	/// </summary>
	private void OnPurchaseSuccess(Product product) {
		Static.typePackInHome = TypeCrystalsPacks.None;
		Debug.Log ("Buy success item: " + product.definition.id);

		if (itemPackSelect == null)
		{
			gameObject.SetActive(false);
			return;
		}

		if (product.definition.id.Equals("starterpack_3"))
		{
			// The starter pack records its time through CreateStarterPackTime; the other packs
			// pass 2 to their counters.
			GameData.Instance.dataKeeper.CreateStarterPackTime(1);
			mPopupRewardsReceivedStarter.GetComponent<UIFader>().FadeIn();
		}
		else if (product.definition.id.Equals("brave_pack_20"))
		{
			GameData.Instance.dataKeeper.CheckCanOfferBravePack(2);
			mPopupRewardsReceivedBravePack.GetComponent<UIFader>().FadeIn();
		}
		else if (product.definition.id.Equals("rare_evolve_pack_5") || product.definition.id.Equals("rare_evolve_pack_10"))
		{
			GameData.Instance.dataKeeper.CheckCanOfferEvolveRare(2);
			mPopupRewardsReceivedEvolveRareShipPack.GetComponent<UIFader>().FadeIn();
		}
		else if (product.definition.id.Equals("epic_evolve_pack_10") || product.definition.id.Equals("epic_evolve_pack_20"))
		{
			GameData.Instance.dataKeeper.CheckCanOfferEvolveEpic(2);
			mPopupRewardsReceivedEvolveEpicShipPack.GetComponent<UIFader>().FadeIn();
		}
		else if (product.definition.id.Equals("survival_kit_2"))
		{
			GameData.Instance.dataKeeper.CheckCanOfferSurvivalKit(2);
			mPopupRewardsReceivedSurvivalKitPack.GetComponent<UIFader>().FadeIn();
		}
		else if (product.definition.id.Equals("enhancement_pack_10"))
		{
			GameData.Instance.dataKeeper.CheckCanOfferEnhancement(2);
			mPopupRewardsReceivedEnhancementPack.GetComponent<UIFader>().FadeIn();
		}
		for (int i = 0; i < itemPackSelect.mListItemReward.Count; i++)
		{
			UIPlayerInfor.Instance.AddReward(itemPackSelect.mListItemReward[i].itemName, itemPackSelect.mListItemReward[i].sumItem);
		}
		AnalyticsManager.Instance.InAppPurchase (product.definition.id);
		AnalyticsManager.Instance.InAppSelect (product.definition.id, "success");
		OutGameSound.Instance.PlaySoundClaimGem();
	}

	/// <summary>
	/// Cancellation logs both a cancel and a "cancel" select event, while any other reason logs
	/// "fail". All packs and the popup are hidden afterwards.
	/// </summary>
	private void OnPurchaseFailed(Product product, PurchaseFailureReason reson) {
		Debug.Log (product.definition.id + " failed: " + reson.ToString());
		if (reson.Equals(PurchaseFailureReason.UserCancelled)) {
			AnalyticDataCollector.Instance.CancelProduct(product.definition.id);
			AnalyticsManager.Instance.InAppSelect (product.definition.id, "cancel");
		} else {
			AnalyticsManager.Instance.InAppSelect (product.definition.id, "fail");
		}
		for (int i = 0; i < mListCustomOfferPack.Count; i++)
		{
			ItemCrystalsPacksData itemPacksData = mListCustomOfferPack[i];
			itemPacksData.gameObject.SetActive(false);
			itemPacksData.transform.GetChild(0).gameObject.SetActive(false);
			itemPacksData.transform.GetChild(1).gameObject.SetActive(false);
			itemPacksData.transform.GetChild(2).gameObject.SetActive(false);
		}
		gameObject.SetActive(false);
	}

	public void PlaySoundButtonOnClick()
	{
        OutGameSound.Instance.PlaySoundClickButton();
    }

	/// <summary>
	/// Resets every pack like the filters do, then closes the popup. The click sound plays only
	/// when no active object named GameController is found.
	/// </summary>
	public void HideAll()
	{
		for (int i = 0; i < mListCustomOfferPack.Count; i++)
		{
			ItemCrystalsPacksData itemPacksData = mListCustomOfferPack[i];
			itemPacksData.gameObject.SetActive(false);
			itemPacksData.transform.GetChild(0).gameObject.SetActive(false);
			itemPacksData.transform.GetChild(1).gameObject.SetActive(false);
			itemPacksData.transform.GetChild(2).gameObject.SetActive(false);
		}
		gameObject.SetActive(false);
		if (GameObject.Find("GameController") == null)
			OutGameSound.Instance.PlaySoundClickButton();
	}

	/// <summary>
	/// Returns the stored creation time for the six timed pack types and 0 for any other type.
	/// </summary>
	private int GetTimeCreatePack(TypeCrystalsPacks type)
	{
		int createTime = 0;
		switch(type)
		{
		case TypeCrystalsPacks.StarterPack:
			createTime = GameData.Instance.dataKeeper.GetStarterPackTime(true);
			break;
		case TypeCrystalsPacks.SurvivalKit:
			createTime = GameData.Instance.dataKeeper.GetSurvivalKitPackTime(true);
			break;
		case TypeCrystalsPacks.EnhancementPack:
			createTime = GameData.Instance.dataKeeper.GetEnhancementPackTime(true);
			break;
		case TypeCrystalsPacks.BravePack:
			createTime = GameData.Instance.dataKeeper.GetBravePackTime(true);
			break;
		case TypeCrystalsPacks.EvolvePackRareShip:
			createTime = GameData.Instance.dataKeeper.GetEvolveRareShipPackTime(true);
			break;
		case TypeCrystalsPacks.EvolvePackEpicShip:
			createTime = GameData.Instance.dataKeeper.GetEvolveEpicShipPackTime(true);
			break;
		}
		return createTime;
	}
	#endregion
}
