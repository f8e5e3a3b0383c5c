/*
 * Shows one skill row: name, description, owned level over max level, the shared training card
 * count against the per-skill card target, and the gold cost of the next level.
 * PilotTrainingController creates it, calls InitContentWithId and SetListener, and calls RefreshUI
 * on every UpdateUI event.
 */
using UnityEngine;
using UnityEngine.UI;
using static UIPlayerInfor;

public class ItemTraining : MonoBehaviour {
    [SerializeField]
    private Button btnGetMore;
    [SerializeField]
    private Button btnTrain;
    [SerializeField]
    private Slider sliProgess;

    [SerializeField]
    private Image img_Item;
    [SerializeField]
    private Text lb_name;
    [SerializeField]
    private Text lb_status;
    [SerializeField]
    private Text lb_decs;
    [SerializeField]
    private Text lb_progress_collect;
    [SerializeField]
    private Text lb_gold;
    [SerializeField]
    private Slider slider_progress_collect;
    [SerializeField]
    private Button btn_GetMore;
    [SerializeField]
    private Button btnMaxLevel;

    private int idItem;

    private PilotTrainingController _listener;

    public void InitContentWithId(int idItem) {
        this.idItem = idItem;
        slider_progress_collect.minValue = 0;
        // The slider range is set once here; RefreshUI only moves its value.
        slider_progress_collect.maxValue = UIConfig.Instance.GetUpgradeConfig().GetSkillConfig(idItem).num_card_to_upgrade;
        RefreshUI();
    }

    public void RefreshUI() {
        UpgradeTraining config = UIConfig.Instance.GetUpgradeConfig().GetSkillConfig(idItem);
        // A skill missing from the player's list counts as level 0 and keeps both the train button
        // and the max-level button off.
        OwnedSkill skill = UIPlayerInfor.Instance.dataPlayer.listSkill.Find(s => s.idSkill == idItem);
        int level = skill == null ? 0 : skill.level;
        lb_name.text = config.nameSkill.ToString();
        lb_decs.text = config.description;
        lb_status.text = level + "/" + config.max_level;
        // The card amount is one pool read from dataKeeper with no skill id, so every row shows
        // the same count.
        slider_progress_collect.value = GameData.Instance.dataKeeper.TrainingCardAmount;
        lb_progress_collect.text = GameData.Instance.dataKeeper.TrainingCardAmount + "/" + config.num_card_to_upgrade;
        // The cost is asked for level + 1, so an owned level-2 skill shows the price of level 3.
        lb_gold.text = Static.FormatNumberAddChar((long)UIConfig.Instance.GetUpgradeConfig().GetInforGoldToUpLevelSkill(level + 1, idItem), ",");
        // Training needs an owned skill below its max level; the gold is checked on the click.
        btnTrain.interactable = skill != null && level < config.max_level;
        btnMaxLevel.gameObject.SetActive(skill != null && level >= config.max_level);
    }

    public void SetListener (PilotTrainingController listener) {
        _listener = listener;
    }

    public void Training_OnClick() {
        UIPlayerInfor.Instance.DoUpLevelSkill(idItem);
    }

    public void GetMore_OnClick() {
        // Needs SetListener to have run first; the controller calls it right after creating the
        // row.
        _listener.ShowDetailTraining(idItem);
    }
}
