/*
 * Drives the pilot training tab. It wires every ItemPilotTraining child button to ItemOnClick,
 * which shows one type and level in the detail panel with its sprites, card requirement and learn
 * button state. curTrainingType, curLevel and cardRequire hold the last selection. Learn_OnClick
 * spends cardRequire through the matching dataKeeper level-up, redraws all slots and the panel,
 * then plays the learning animation. The same selection is redrawn on language change and on each
 * enable after Start, and the static GetLevelPilotTraining is shared with ItemPilotTraining.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabPilotTraining : MonoBehaviour {
    [SerializeField]
    Text txt_sum_card;
    [SerializeField]
    Text txt_card_require;
    [SerializeField]
    Text txt_name_training;
    [SerializeField]
    Text txt_title_btn_learn;
    [SerializeField]
    Text txt_desc_training;
    [SerializeField]
    Text txt_status_learned;
    [SerializeField]
    Image img_cur_card;
    [SerializeField]
    Image img_cur_slot_card;
    [SerializeField]
    Image img_select_training;

    [SerializeField]
    private Button btnLearn;
    [SerializeField]
    private Animation aniLearning;

    /// <summary>
    /// Last selection; read by Learn_OnClick and by the CHANGE_LANG and OnEnable redraws.
    /// </summary>
    TRANING_TYPE curTrainingType;
    int curLevel;

    /// <summary>
    /// Card cost of the selected level, cached by ItemOnClick for Learn_OnClick.
    /// </summary>
    int cardRequire;
    /// <summary>
    /// Created on the first ShowToolTip and reused afterwards.
    /// </summary>
    GameObject toolTip;
    [SerializeField]
    GameObject firstCell;
    [SerializeField]
    GameObject areaToolTip;
    [SerializeField]
    GameObject prefabToolTip;

    /// <summary>
    /// Set at the end of Start; Unity runs OnEnable before Start on the first enable, so this flag
    /// keeps that call from redrawing before setup.
    /// </summary>
    bool isContenteLoaded = false;
    Vector3 posDefaultSelected;

    // Use this for initialization
    void Start() {
        var listIem = gameObject.GetComponentsInChildren<ItemPilotTraining>();
        foreach (var item in listIem) {
            // Each foreach pass has its own item variable, so every listener reports its own
            // slot's type and level.
            item.gameObject.GetComponent<Button>().onClick.AddListener(() => {
                ItemOnClick(item.tranining_type, item.LevelTraining);
                (img_select_training).transform.position = (item).transform.position;
            });
        }

        EventDispatcher.Instance.RegisterListener(EventID.CHANGE_LANG, (a) => {
            // Re-running the selection reloads all localized texts in the panel.
            ItemOnClick(curTrainingType, curLevel);
        });

         areaToolTip.GetComponent<BuffTooltip>().SetDelegateEvent(ShowToolTip, HideToolTip, 0);

        curTrainingType = TRANING_TYPE.PILOT_GUN;
        curLevel = 1;
        // Starts on gun level 1; the highlight is parked far off screen until SetFirstSelect moves
        // it onto firstCell 0.1 seconds later.
        ItemOnClick(curTrainingType, curLevel);
        (img_select_training).transform.position = new Vector3(5000, 5000, 0);
        Invoke("SetFirstSelect", 0.1f);
        isContenteLoaded = true;
    }

    void ShowToolTip(int id) {
        if (toolTip == null) {
            toolTip = Instantiate(prefabToolTip, transform);
        }

        toolTip.GetComponent<Tooltip>().SetHideSelf();
        toolTip.GetComponent<Tooltip>().SetHideTouchOut();
        toolTip.GetComponent<Tooltip>().SetContent(UILocalization.Instance.GetLocalizedValue("txt_pilot_tooltip", toolTip.GetComponent<Tooltip>().TextContent));
        var pos = Input.mousePosition;
        toolTip.GetComponent<Tooltip>().Show(new Vector3(0, 2, 0));
    }

    void HideToolTip(int id) {
        // Assumes ShowToolTip has already created toolTip.
        toolTip.GetComponent<Tooltip>().SetDelayHide(2);
    }

    void SetFirstSelect() {
        (img_select_training).transform.position = firstCell.transform.position;
    }

    void OnEnable() {
        // Redraws the last selection so card counts and levels are current on return.
        if(isContenteLoaded)
        ItemOnClick(curTrainingType, curLevel);
    }

    void OnDisable() {
        if (toolTip != null)
            toolTip.SetActive(false);
    }
    void ItemOnClick(TRANING_TYPE type, int levelSelect) {
        curTrainingType = type;
        curLevel = levelSelect;
        int levelTraning = GetLevelPilotTraining(type);
        PilotTraningConfig config = UIConfig.Instance.GetPilotTrainingConfig().GetTrainingConfig(type, levelSelect);
        cardRequire = config.cardRequire;
        int sumCard = GameData.Instance.dataKeeper.TrainingCardAmount;

        // Learned level: the learn button is hidden and the green learned note is shown.
        if (levelTraning >= levelSelect) {
            btnLearn.gameObject.SetActive(false);
            txt_status_learned.gameObject.SetActive(true);
            txt_status_learned.color = new Color(0.3f, 1f, 0.34f, 1f);
            txt_status_learned.text = UILocalization.Instance.GetLocalizedValue("txt_pilot_note_learn", txt_status_learned);
            img_cur_card.sprite = config.spItemActive;
            img_cur_slot_card.sprite = config.spSlotActive;
        } else if (levelTraning < levelSelect) {
            txt_card_require.text = cardRequire.ToString();
            // Only the level right after the trained one can be learned, and a later level shows
            // the red learn-previous note; e.g. trained 1 shows the button on level 2 and the note
            // on level 3.
            if (levelTraning == (levelSelect - 1)) {
                btnLearn.gameObject.SetActive(true);
                txt_status_learned.gameObject.SetActive(false);
            } else {
                btnLearn.gameObject.SetActive(false);
                txt_status_learned.gameObject.SetActive(true);
                txt_status_learned.text = UILocalization.Instance.GetLocalizedValue("txt_pilot_note_learn_previous", txt_status_learned); ;
                txt_status_learned.color = new Color(0.9f, 0f, 0f, 1f);
            }
            // Affordability is set even when the button is hidden; e.g. a cost of 5 with 3 cards
            // disables the button and turns the labels red.
            if (cardRequire > sumCard) {
                btnLearn.interactable = false;
                txt_title_btn_learn.color = new Color(0.9f, 0f, 0f, 1f);
                txt_card_require.color = new Color(0.9f, 0f, 0f, 1f);
            } else {
                btnLearn.interactable = true;
                txt_title_btn_learn.color = new Color(1f, 1f, 1f, 1f);
                txt_card_require.color = new Color(1f, 1f, 1f, 1f);
            }
            img_cur_card.sprite = config.spItemDeActive;
            img_cur_slot_card.sprite = config.spSlotDeActive;
        }
        txt_sum_card.text = sumCard.ToString();
        
        txt_desc_training.text = UILocalization.Instance.GetLocalizedValue(config.descTraining,txt_desc_training);
        // The localized name is a format string that receives the selected level.
        txt_name_training.text =string.Format(UILocalization.Instance.GetLocalizedValue(config.nameTraining, txt_name_training),curLevel);

    }

    /// <summary>
    /// Reads the player's trained level for a type from dataKeeper; a type missing from the switch
    /// yields 0.
    /// </summary>
    public static int GetLevelPilotTraining(TRANING_TYPE tranining_type) {
        int levelTraning = 0;
        switch (tranining_type) {
            case TRANING_TYPE.PILOT_GUN:
                levelTraning = GameData.Instance.dataKeeper.GetGunUpgradeLevel();
                break;
            case TRANING_TYPE.PILOT_OVERLOAD:
                levelTraning = GameData.Instance.dataKeeper.GetOverloadLevel();
                break;
            case TRANING_TYPE.PILOT_SHIELD:
                levelTraning = GameData.Instance.dataKeeper.GetShieldLevel();
                break;
            case TRANING_TYPE.PILOT_MISSILE:
                levelTraning = GameData.Instance.dataKeeper.GetMissileLevel();
                break;
            case TRANING_TYPE.PILOT_WEALTH:
                levelTraning = GameData.Instance.dataKeeper.GetWealthLevel();
                break;
        }
        return levelTraning;
    }

    public void Learn_OnClick() {
        switch (curTrainingType) {
            case TRANING_TYPE.PILOT_GUN:
                // Uses the cost cached by the last ItemOnClick, so a selection must have been made
                // first.
                GameData.Instance.dataKeeper.GunUpgradeLevelUp(cardRequire);
                break;
            case TRANING_TYPE.PILOT_OVERLOAD:
                GameData.Instance.dataKeeper.OverloadLevelUp(cardRequire);
                break;
            case TRANING_TYPE.PILOT_SHIELD:
                GameData.Instance.dataKeeper.ShieldLevelUp(cardRequire);
                break;
            case TRANING_TYPE.PILOT_MISSILE:
                GameData.Instance.dataKeeper.MissileLevelUp(cardRequire);
                break;
            case TRANING_TYPE.PILOT_WEALTH:
                GameData.Instance.dataKeeper.WealthLevelUp(cardRequire);
                break;
        }
        var upgradeItem = gameObject.GetComponentsInChildren<ItemPilotTraining>();
        foreach (var item in upgradeItem) {
            // Redraws every slot so the learned state and the next-learnable marker follow the new
            // level.
            item.UpdateUI();
        }
        // Redraws the panel for the same selection, which shows as learned once the level has gone
        // up.
        ItemOnClick(curTrainingType, curLevel);
        aniLearning.Play();
    }

}
