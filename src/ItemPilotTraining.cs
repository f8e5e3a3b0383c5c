/*
 * Draws one slot of the pilot training tree. The slot and item sprites switch between active and
 * inactive forms depending on whether the player's trained level for tranining_type has reached
 * levelPilot. Child 2 shows only on the slot that can be learned next, and the level-1 slot also
 * colours the two segments of the sibling line rank. TabPilotTraining finds these components,
 * wires their buttons and calls UpdateUI again after a level is learned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemPilotTraining:MonoBehaviour {
    private Image img_slot;
    private Image img_traning;
    public TRANING_TYPE tranining_type;
    [SerializeField]
    private int levelPilot;
    /// <summary>
    /// First child of this slot's parent; only the level-1 slot writes to its two child images.
    /// </summary>
    private GameObject lineRank;

    void Start() {
        lineRank = transform.parent.GetChild(0).gameObject;
        UpdateUI();
    }

    public void UpdateUI() {
        // Child order is fixed: 0 is the slot frame, 1 the item icon, 2 the object shown only on
        // the next learnable slot.
        img_slot = transform.GetChild(0).GetComponent<Image>();
        img_traning = transform.GetChild(1).GetComponent<Image>();

        int levelTraning = TabPilotTraining.GetLevelPilotTraining(tranining_type);
        // GetTrainingConfig yields null when no entry matches this type and level, so such an
        // entry must exist for every placed slot.
        PilotTraningConfig config = UIConfig.Instance.GetPilotTrainingConfig().GetTrainingConfig(tranining_type, levelPilot);

        if (levelPilot <= levelTraning) {
            img_slot.sprite = config.spSlotActive;
            img_traning.sprite = config.spItemActive;
            transform.GetChild(2).gameObject.SetActive(false);
        } else {
            img_slot.sprite = config.spSlotDeActive;
            img_traning.sprite = config.spItemDeActive;
            // Example: with trained level 2, the level-3 slot shows child 2 while the level-4 slot
            // hides it.
            if (levelPilot == levelTraning+1) {
                transform.GetChild(2).gameObject.SetActive(true);
            } else {
                transform.GetChild(2).gameObject.SetActive(false);
            }

        }

        // Only the level-1 slot updates the line: trained 3 colours both segments, trained 2
        // colours the first, and anything lower leaves both in the fixed dark colour.
        if (levelPilot == 1) {
            if (levelTraning == 3) {
                lineRank.transform.GetChild(0).GetComponent<Image>().color = GetColorLineRank(tranining_type);
                lineRank.transform.GetChild(1).GetComponent<Image>().color = GetColorLineRank(tranining_type);
            } else if (levelTraning == 2) {
                lineRank.transform.GetChild(0).GetComponent<Image>().color = GetColorLineRank(tranining_type);
                lineRank.transform.GetChild(1).GetComponent<Image>().color = new Color(0.2f,0.24f,0.26f,1f);
            } else {
                lineRank.transform.GetChild(0).GetComponent<Image>().color = new Color(0.2f,0.24f,0.26f,1f);
                lineRank.transform.GetChild(1).GetComponent<Image>().color = new Color(0.2f,0.24f,0.26f,1f);
            }
        }
    }

    void Update() {
    }

    public void SetViewEnactive() {
    }

    public void SetViewDeActive() {
    }

    public int LevelTraining {
        get {
            return levelPilot;
        }
    }

    /// <summary>
    /// Types missing from the switch return the default Color, whose components are all zero.
    /// </summary>
    Color GetColorLineRank(TRANING_TYPE type) {
        Color c = new Color();
        switch (type) {
            case TRANING_TYPE.PILOT_GUN:
                c = new Color(0.43f, 0.215f, 0.98f, 1f);        break;
            case TRANING_TYPE.PILOT_OVERLOAD:
                c = new Color(0.3f, 0.13f, 0.55f, 1f);
                break;
            case TRANING_TYPE.PILOT_SHIELD:
                c = new Color(0.13f, 0.3f, 0.55f, 1f);
                break;
            case TRANING_TYPE.PILOT_MISSILE:
                c = new Color(0.43f, 0.09f, 0.09f, 1f);
                break;
            case TRANING_TYPE.PILOT_WEALTH:
                c = new Color(0.09f, 0.67f, 0.19f, 1f);
                break;
        }
        return c;
    }

}
