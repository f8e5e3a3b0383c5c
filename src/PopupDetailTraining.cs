/*
 * Fills the skill detail popup for one skill id: name, upgrade status text, level, current power
 * and the power after one upgrade, and the shared training card count against the cards the next
 * upgrade needs. SetContentView picks between a detail layout and an upgrade layout and opens the
 * popup itself. RefreshUI redraws the last id, and PilotTrainingController calls it on UpdateUI
 * events while the popup is active.
 */
using UnityEngine;
using UnityEngine.UI;
using static UIPlayerInfor;

public class PopupDetailTraining : MonoBehaviour {

    [SerializeField]
    Button btnClose;
    [SerializeField]
    Button btn_upgrade;
    [SerializeField]
    Button btn_MaxUpgrade;

    [SerializeField]
    GameObject g_not_upgrade;
    [SerializeField]
    GameObject g_can_upgrade;
    [SerializeField]
    GameObject g_owner;

    [SerializeField]
    Image img_backGround;
    [SerializeField]
    Image img_skill;

    [SerializeField]
    Text lb_name;
    [SerializeField]
    Text lb_power;
    [SerializeField]
    Text lb_power_up;

    [SerializeField]
    Text lb_level;
    [SerializeField]
    Text lb_level_up;

    [SerializeField]
    Text lb_status;

    [SerializeField]
    Text lb_num_card_progress;
    [SerializeField]
    Slider slider_Progr_Collected;

    int curIdSkill;
    /// <summary>
    /// Background heights for the detail layout and the upgrade layout.
    /// </summary>
    const float HEIGHT_DETAIL = 864;
    const float HEIGHT_UPGRADE = 566;
    public void Close_Onclick() {
        gameObject.SetActive(false);
    }

    public void Upgrade_Onclick() {

    }

    public void SetContentView(int idSkill) {
        curIdSkill = idSkill;
        UpgradeTraining config = UIConfig.Instance.GetUpgradeConfig().GetSkillConfig(idSkill);
        OwnedSkill skill = UIPlayerInfor.Instance.dataPlayer.listSkill.Find(s => s.idSkill == idSkill);
        int numUpgrade = skill == null ? 0 : skill.num_upgrade;
        // An unowned skill shows its config base power and is treated as having 0 upgrades.
        float power = skill == null ? config.base_power : skill.power;
        int sumCard = GameData.Instance.dataKeeper.TrainingCardAmount;
        int cardNeed = UIConfig.Instance.GetUpgradeConfig().GetSumCardToUpGradeSkill(idSkill, numUpgrade);
        lb_name.text = config.nameSkill.ToString();
        lb_status.text = GetStringInforUpGrade(numUpgrade);
        lb_level.text = (skill == null ? 0 : skill.level).ToString();
        lb_power.text = power.ToString();
        // Example: power 200 with a 10 percent increase shows 220 as the next value.
        lb_power_up.text = (power * (100 + config.base_percent_damage_inc_after_upgrade) / 100f).ToString();
        lb_num_card_progress.text = sumCard + "/" + cardNeed;
        // Max is set before value because the Slider clamps its value to the current range.
        slider_Progr_Collected.maxValue = cardNeed;
        slider_Progr_Collected.value = sumCard;
        g_owner.SetActive(skill != null);
        // The upgrade layout shows only while the cards are there and upgrades are left.
        SetViewDetailPopup(sumCard < cardNeed || numUpgrade >= config.max_upgrade);
    }

    string GetStringInforUpGrade(int numUpgrade) {
        string status = string.Empty;
        // Counts 0 to 3 map to status strings; any other count leaves the empty string.
        switch (numUpgrade) {
            case 0:
                status = STRING_TRAING_UPGRADE.UNLOCK;
                break;
            case 1:
                status = STRING_TRAING_UPGRADE.UPGRADE_BRONZE;
                break;
            case 2:
                status = STRING_TRAING_UPGRADE.UPGRADE_SILVER;
                break;
            case 3:
                status = STRING_TRAING_UPGRADE.UPGRADE_GOLD;
                break;
        }
        return status;
    }

    public void SetViewDetailPopup(bool isShowDetail) {
        // Activates the popup, so a call to this alone opens it.
        gameObject.SetActive(true);
        if (isShowDetail) {
            g_not_upgrade.SetActive(true);
            g_can_upgrade.SetActive(false);
            img_backGround.type = Image.Type.Sliced;
            RectTransform rectBG = img_backGround.GetComponent<RectTransform>();
            rectBG.sizeDelta = new Vector2(rectBG.sizeDelta.x, HEIGHT_DETAIL);
        }
        else {
            g_not_upgrade.SetActive(false);
            g_can_upgrade.SetActive(true);
            img_backGround.type = Image.Type.Sliced;
            RectTransform rectBG = img_backGround.GetComponent<RectTransform>();
            rectBG.sizeDelta = new Vector2(rectBG.sizeDelta.x, HEIGHT_UPGRADE);
        }

    }

    public void RefreshUI () {
        SetContentView(curIdSkill);
    }
}
