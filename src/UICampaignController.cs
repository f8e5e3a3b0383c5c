/*
 * Builds the campaign level map and scrolls it to the player's current level. Start records where
 * the fifth level button sits, then InitLevelView runs once to set star icons, locked or unlocked
 * sprites, boss and mini-boss markers, click callbacks and a highlight effect on the newest
 * playable level. Each later re-enable only re-scrolls the map and refreshes the ship image. It
 * does not repaint locks or stars. Every tenth-of-a-map pattern is fixed: every eighth level is a
 * boss and the fourth of each eight is a mini-boss.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UICampaignController : MonoBehaviour
{

	[SerializeField] Transform levelMap;

	[SerializeField] Sprite spLockLevel;

	[SerializeField] Sprite spUnlockLevel;

	[SerializeField] Sprite ringDefault;

	[SerializeField] Sprite ringLocked;

	[SerializeField] Image img_ShipSelected;

	[SerializeField] Text lb_sumStars;

	[SerializeField] Sprite spMarkBossUnlock;

	[SerializeField] Sprite spMarkBossLock;

	[SerializeField] Sprite spRingBoss;

	[SerializeField] Sprite sprMiniBoss;

	[SerializeField] Sprite sprMiniBossRing;

	[SerializeField] GameObject prefabToplevel;

	[SerializeField] GameObject fx_normalLevel;

	[SerializeField] GameObject fx_minibossLevel;

	[SerializeField] GameObject fx_bossLevel;

	private bool isContentLoaded;

	private bool isPlaySoundEff;

	/// <summary>
	/// World position of child index 4 (level 5), captured before any scrolling; the map is moved
	/// so the target level lands at this height.
	/// </summary>
	private Vector3 pos4;

	#region MonoBehaviour
	void Awake()
	{
		// Loads saved data in Awake so that Start and InitLevelView read current stars and
		// progress.
		GameData.Instance.LoadData();
	}

	void OnEnable()
	{
		// The first OnEnable runs before Start, while pos4 is still unset, so re-scrolling waits
		// until Start has built the map.
		if (isContentLoaded)
		{
			UpdatePosition();
		}
	}

	void Start()
	{
		isPlaySoundEff = true;

		pos4 = levelMap.GetChild(4).position;
		InitLevelView();
		isContentLoaded = true;
	}

	#endregion
	#region Method
	private void InitLevelView()
	{
		int sumStars = GameData.Instance.dataKeeper.TotalStar;
		bool isFoundTopPoint = false;
		Vector3 offSet = Vector3.zero;

		for (int i = 0; i < levelMap.childCount; i++)
		{
			GameObject lvButton = levelMap.GetChild(i).gameObject;
			if (lvButton.activeSelf)
			{
				int level = i + 1;

				SetStarLevel(lvButton, level);

				// The scroll target is the first active level from 4 up that has zero stars, or
				// the last child if it already has stars. For example, if levels 1 to 6 have stars
				// and level 7 has none, the offset is level 7's position minus pos4. If no level
				// matches, the offset stays zero and the tween does not move the map.
				if (!isFoundTopPoint && level >= 4)
				{
					if (GameData.Instance.dataKeeper.GetStarRatingByLevel(level) == 0 || (GameData.Instance.dataKeeper.GetStarRatingByLevel(level) > 0 && level == levelMap.childCount))
					{
						isFoundTopPoint = true;
						offSet = lvButton.transform.position - pos4;
					}
				}
			}
		}
		lb_sumStars.text = sumStars.ToString();

		img_ShipSelected.sprite = UIConfig.Instance.GetUpgradeConfig().GetSpritePreShow(UIPlayerInfor.Instance.CurrentChosenShip.shipId);

		// Shifts the map down by the target's height above pos4 over half a second, which puts the
		// target level at the anchor height.
		levelMap.DOMoveY(levelMap.position.y - offSet.y, 0.5f);

		int maxLevelPass = GameData.Instance.dataKeeper.GetMaxLevel();

		//set level locked
		for (int i = maxLevelPass; i <= levelMap.childCount; i++)
		{
			int childIndex = i - 1;
			GameObject lvButton = levelMap.GetChild(childIndex).gameObject;
			lvButton.GetComponent<Button>().enabled = false;
			lvButton.transform.GetChild(1).GetComponent<Image>().sprite = ringLocked;
			// Index 7 of each group of eight (levels 8, 16, …) is a boss, and index 3 (levels 4,
			// 12, …) is a mini-boss.
			if (childIndex % 8 == 7)
			{
				SetLevelBoss(lvButton, false);
			}
			else
			if (childIndex % 8 == 3)
			{
				SetLevelMiniBoss(lvButton, false);
			}
			else
				lvButton.GetComponent<Image>().sprite = spLockLevel;
		}

		//set level unlock
		for (int i = 0; i < maxLevelPass && i < levelMap.childCount; i++)
		{
			var lvButton = levelMap.GetChild(i).gameObject;
			lvButton.GetComponent<Button>().enabled = true;
			int lv = i + 1;
			// Reuses an existing hover component or adds one, then registers the 1-based level
			// number so a button release opens that level.
			var hoverButton = lvButton.GetComponent<UIButtonOnClickHover>();
			if (hoverButton == null)
			{
				hoverButton = lvButton.gameObject.AddComponent<UIButtonOnClickHover>();
			}
			hoverButton.SetButtonUpCallBack(ButtonLevelOnUp, lv);

			bool isBossLevel = false;
			bool isMiniBoss = false;
			if (i % 8 == 7)
			{
				SetLevelBoss(lvButton, true);
				isBossLevel = true;
				isMiniBoss = false;
			}
			else
			if (i % 8 == 3)
			{
				SetLevelMiniBoss(lvButton, true);
				isBossLevel = false;
				isMiniBoss = true;
			}
			else
			{
				lvButton.GetComponent<Image>().sprite = spUnlockLevel;
				lvButton.transform.GetChild(1).GetComponent<Image>().sprite = ringDefault;
			}

			// Only the newest playable level gets a highlight effect, chosen by level type; the
			// boss effect is scaled up by 1.3.
			if (i == maxLevelPass - 1)
			{
				GameObject ray = null;
				if (isBossLevel)
					ray = Instantiate(fx_bossLevel, lvButton.transform);
				else
				if (isMiniBoss)
					ray = Instantiate(fx_minibossLevel, lvButton.transform);
				else
					ray = Instantiate(fx_normalLevel, lvButton.transform);

				if (isBossLevel)
					ray.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
			}
		}
	}

	void UpdatePosition()
	{
		int sumStars = GameData.Instance.dataKeeper.TotalStar;
		bool isFoundTopPoint = false;
		Vector3 offSet = Vector3.zero;

		for (int i = 0; i < levelMap.childCount; i++)
		{
			GameObject lvButton = levelMap.GetChild(i).gameObject;
			if (lvButton.activeSelf)
			{
				int level = i + 1;

				if (!isFoundTopPoint && level >= 4)
				{
					if (GameData.Instance.dataKeeper.GetStarRatingByLevel(level) == 0 || (GameData.Instance.dataKeeper.GetStarRatingByLevel(level) > 0 && level == levelMap.childCount))
					{
						isFoundTopPoint = true;
						offSet = lvButton.transform.position - pos4;
					}
				}
			}
		}

		img_ShipSelected.sprite = UIConfig.Instance.GetUpgradeConfig().GetSpritePreShow(UIPlayerInfor.Instance.CurrentChosenShip.shipId);

		levelMap.DOMoveY(levelMap.position.y - offSet.y, 0.5f);
	}

	void ButtonLevelOnUp(int id)
	{
		Level_OnClick(id);
	}

	/// <summary>
	/// Child 0 of the button holds the stars. Star children start at index 1, and index 1 through
	/// numStar are shown. For example, two stars with five children turns on children 1 and 2 and
	/// turns off 3 and 4.
	/// </summary>
	void SetStarLevel(GameObject btn_level, int level)
	{
		int numStar = GameData.Instance.dataKeeper.GetStarRatingByLevel(level);
		GameObject star = btn_level.transform.GetChild(0).gameObject;
		for (int i = 1; i < star.transform.childCount; i++)
		{
			if (i <= numStar)
			{
				star.transform.GetChild(i).gameObject.SetActive(true);
			}
			else
			{
				star.transform.GetChild(i).gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// When locked, only the button sprite changes, so the ring keeps the locked sprite the caller
	/// already set.
	/// </summary>
	void SetLevelBoss(GameObject levelButton, bool isUnlock)
	{
		Image levelBtn = levelButton.GetComponent<Image>();
		Image ring = levelButton.transform.GetChild(1).GetComponent<Image>();
		if (isUnlock)
		{
			levelBtn.sprite = spMarkBossUnlock;
			ring.sprite = spRingBoss;
		}
		else
		{
			levelBtn.sprite = spMarkBossLock;
		}
	}

	void SetLevelMiniBoss(GameObject levelButton, bool isUnlock)
	{
		Image levelBtn = levelButton.GetComponent<Image>();
		Image ring = levelButton.transform.GetChild(1).GetComponent<Image>();
		if (isUnlock)
		{
			levelBtn.sprite = sprMiniBoss;
			ring.sprite = sprMiniBossRing;
		}
		else
		{
			levelBtn.sprite = spLockLevel;
		}
	}

	#endregion
	#region on click

	public void SelectShip_Onclick()
	{
		PopupSelectShip popup = LayerManager.CreateLayer<PopupSelectShip>();
		popup.Show(LAYER_TYPE.POPUP);
		// UpdateUI is passed as the popup's ship-chosen callback so the ship image refreshes after
		// a new choice.
		popup.SetCallBackShipChoose(UpdateUI);

		OutGameSound.Instance.PlaySoundClickButton();
		GameData.Instance.dataKeeper.SetFirstTimeProgression(UNLOCK_PROGRESS.HAS_NEW_SHIP.ToString());
		EventDispatcher.Instance.PostEvent(EventID.NOTI_HIDE_TOOL_TIP);
	}

	public void UpdateUI()
	{
		img_ShipSelected.sprite = UIConfig.Instance.GetUpgradeConfig().GetSpritePreShow(UIPlayerInfor.Instance.CurrentChosenShip.shipId);
	}

	public void Level_OnClick(int level)
	{
		PopupLevelConfirm popUp = LayerManager.CreateLayer<PopupLevelConfirm>();
		// Sets the level status before showing the popup.
		popUp.ShowStatus(level);
		popUp.Show(LAYER_TYPE.POPUP);
		OutGameSound.Instance.PlaySoundClickButton();
		AnalyticDataCollector.Instance.PickLevel();
		EventDispatcher.Instance.PostEvent(EventID.NOTI_HIDE_TOOL_TIP);
	}

	#endregion

}
