/*
 * Drives the endless-mode panel. It shows the starting wave for the chosen ship, the best wave
 * reached, a row of milestone reward slots with tooltips, and a 24-hour countdown until rewards
 * reset. LoadContent does all the drawing and is re-run on language change, on re-enable, after a
 * ship change and when the countdown expires. Each run replaces the countdown coroutine, so only
 * one runs at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIEndLessController : MonoBehaviour {
	#region Variable

	[SerializeField] Image img_ship_choose;

	[SerializeField] Text lb_level;

	[SerializeField] Text lb_best_wave;

	[SerializeField] Text txt_time_cowndown;

	[SerializeField] GameObject listViewReward;

	[SerializeField] GameObject objToolTip;

	private Tooltip toolTip;

	private Coroutine corCowndownTime;

	private bool isContentLoaded;
	#endregion

	#region Mono

	private void Start()
	{
		// Reloads text whenever the language changes.
		EventDispatcher.Instance.RegisterListener(EventID.CHANGE_LANG, (obj) => { LoadContent();});
		LoadContent();

		isContentLoaded = true;
	}

    private void OnEnable()
    {
		// The first OnEnable comes before Start, so content is only reloaded here on later
		// enables; the analytics call still runs on every enable.
		if (isContentLoaded)
		{
			LoadContent();
		}

		AnalyticDataCollector.Instance.PickModeEndless();
	}

	#endregion

	#region Logic

	void LoadContent()
    {
		// Ship data is keyed by "Ship" plus the 1-based id in two digits. For example, shipId 0
		// gives "Ship01" and shipId 9 gives "Ship10".
		int level = Formula.GetEndlessStartWaveNumber(UIPlayerInfor.Instance.CurrentChosenShip.level, UIPlayerInfor.Instance.CurrentChosenShip.evolve, GameData.Instance.ships["Ship" + (UIPlayerInfor.Instance.CurrentChosenShip.shipId + 1).ToString("00")].rarityMod);
		lb_level.text = level.ToString();
		lb_best_wave.text = string.Format(UILocalization.Instance.GetLocalizedValue("txt_best_wave", lb_best_wave), GameData.Instance.dataKeeper.GetHighestEndlessPassedWave());

		//Load image
		img_ship_choose.sprite = UIConfig.Instance.GetUpgradeConfig().GetSpritePreShow(UIPlayerInfor.Instance.CurrentChosenShip.shipId);

		List<EndlessReward> listEndlessRw = UIConfig.Instance.GetEndlessConfig().GetListReward();
		int numEndlessRwReceived = GameData.Instance.dataKeeper.NumEndlessRewardReceived;

		// Stops at whichever is shorter, the slot children or the configured rewards. Slot
		// children are used in this layout: 0 is the background with its icon, 1 is the received
		// checkmark, 2 is the wave label, 4 is the amount and 5 is an extra marker.
		for (int i = 0; i < listViewReward.transform.childCount && i < listEndlessRw.Count; i++)
		{
			Transform transItem = listViewReward.transform.GetChild(i);

			var endlessRw = listEndlessRw[i];

			transItem.GetChild(0).GetComponent<Image>().sprite = UIConfig.Instance.GetItemConfig().GetSpriteBgItem(endlessRw.reward);

			transItem.GetChild(0).GetChild(0).GetComponent<Image>().sprite = UIConfig.Instance.GetItemConfig().GetSpriteItemWithName(endlessRw.reward);

			//Checkmark got
			if (i < numEndlessRwReceived)
			{
				transItem.GetChild(1).gameObject.SetActive(true);
			}
			else
			{
				transItem.GetChild(1).gameObject.SetActive(false);
			}

			// Milestones are every five waves: slot 0 shows 5 and slot 2 shows 15.
			transItem.GetChild(2).GetComponent<Text>().text = ((i + 1) * 5) + string.Empty;

			// Ship and piece rewards show the extra marker and an "x" count; boosters show only
			// the "x" count; other rewards show the plain amount.
			if (endlessRw.reward.Equals(ITEM_NAME.RANDOM_EPIC_SHIP) || endlessRw.reward.Equals(ITEM_NAME.RANDOM_RARE_SHIP) || endlessRw.reward.Equals(ITEM_NAME.PIECE))
			{
				transItem.GetChild(5).gameObject.SetActive(true);
				transItem.GetChild(4).GetComponent<Text>().text = "x" + endlessRw.sumReward;
			}
			else
			if (endlessRw.reward.Equals(ITEM_NAME.RANDOM_BOOSTER))
            {
				transItem.GetChild(5).gameObject.SetActive(false);
				transItem.GetChild(4).GetComponent<Text>().text = "x" + endlessRw.sumReward;
			}
			else
			{
				transItem.GetChild(5).gameObject.SetActive(false);
				transItem.GetChild(4).GetComponent<Text>().text = endlessRw.sumReward.ToString();
			}

			transItem.GetComponent<BuffTooltip>().id = i;
			// All slots share one tooltip, created on the first tap and placed 3 units above the
			// tapped slot. The reward is looked up by the id handed back, which was set to the
			// slot index.
			transItem.GetComponent<BuffTooltip>().SetDelegateEvent((int id) => {
				if (toolTip == null)
				{
					toolTip = Instantiate(objToolTip, transform).GetComponent<Tooltip>();
				}
				var pos = transItem.position;
				toolTip.Show(new Vector3(pos.x, pos.y + 3, pos.z));
				toolTip.SetContent(UILocalization.Instance.GetLocalizedValue(Static.GetTooltipTextby(listEndlessRw[id].reward), toolTip.TextContent));
				toolTip.SetDelayHide(2);
				toolTip.SetHideTouchOut();
				toolTip.SetHideSelf();
			}, null, transItem.GetComponent<BuffTooltip>().id);
		}
		if (corCowndownTime != null)
			StopCoroutine(corCowndownTime);
		// Unity cannot start a coroutine on an inactive object, so the countdown only starts when
		// this panel and its parent are active.
		if (gameObject.activeSelf && gameObject.transform.parent.gameObject.activeSelf)
			corCowndownTime = StartCoroutine(CowndownTimeResetReward());
	}

	IEnumerator CowndownTimeResetReward()
    {
		int curReward = GameData.Instance.dataKeeper.NumEndlessRewardReceived;
		bool counting = false;
		while (curReward >= 0)
		{
			// Rewards reset 86400 seconds (24 hours) after the stored receive time. For example, a
			// receive time 3600 seconds ago leaves 82800. Once the time is up the label is no
			// longer updated and keeps its last value.
			int seconds = (86400) - (Static.CurrentTimeInSecond - GameData.Instance.dataKeeper.GetEndlessRewardReceivedTime());
			if (seconds > 0)
			{
				txt_time_cowndown.text = Static.FormatTimeLong(seconds);
			}
			// Content reloads on the first tick at or past 0 after a counting tick. LoadContent
			// replaces this coroutine with a fresh one, which starts not counting.
			if(seconds <= 0 && counting)
            {
				curReward = GameData.Instance.dataKeeper.NumEndlessRewardReceived;
				LoadContent();
			}
			// Reloading only happens when a positive tick is followed by an expired one. This
			// keeps a fresh coroutine that starts with the timer already expired from reloading on
			// every tick.
			counting = seconds > 0;
			yield return new WaitForSeconds(1);
		}
	}

	#endregion

	#region delegate
	public void UpdateUI()
	{
		img_ship_choose.sprite = UIConfig.Instance.GetUpgradeConfig().GetSpritePreShow(UIPlayerInfor.Instance.CurrentChosenShip.shipId);
		LoadContent();
	}
	#endregion

	#region click_event

	public void ShowPopupSelectShip()
    {
		PopupSelectShip popup = LayerManager.CreateLayer<PopupSelectShip>();
		popup.Show(LAYER_TYPE.POPUP);
		popup.SetCallBackShipChoose(UpdateUI);
	}

	public void PlayEndless_OnClick()
	{
		OutGameSound.Instance.PlaySoundClickButton();
		AnalyticDataCollector.Instance.levelDirectPoint = DirectPoint.map;
		AnalyticDataCollector.Instance.ExitMap();
		AnalyticsManager.Instance.ExitMap();
		FaderScene.Instance.GotoScreen(SCREEN_NAME.ENDLESSPLAY);
	}

	/// <summary>
	/// Takes an object argument, which is ignored, and redraws the panel.
	/// </summary>
	private void ChangeShip(object obj)
	{
		LoadContent();
	}
	#endregion
}
