/*
 * Fills one read-only progress row with a quest's localized description, a current/total label and
 * a slider value.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemQuestProgression : MonoBehaviour
{
    [SerializeField]                private Text   txt_quest_name;
    [SerializeField]                private Text   txt_prog;
    [SerializeField]                private Slider progSlider;

    public void SetContent(IQuest quest)
    {
        // Description arguments follow the same rule as in ItemQuest. RANDOM_SHIP adds the ship
        // name from valTarget, and PASS_WAVE_WITH_TIME uses the fixed value 26.
        if (quest.strCondition.Equals(QUEST_KILLER.RANDOM_SHIP.ToString()))
                txt_quest_name.text = string.Format(UILocalization.Instance.GetLocalizedValue(quest.description
                                                   , txt_quest_name)
                                                  , quest.sumValQuest
                                                  , ((SHIP_NAME)quest.valTarget).ToString());
        else if (quest.strCondition.Equals(QUEST_PERFORMANCE.PASS_WAVE_WITH_TIME.ToString()))
                txt_quest_name.text = string.Format(UILocalization.Instance.GetLocalizedValue(quest.description
                        , txt_quest_name), 26);
        else
                txt_quest_name.text = string.Format(UILocalization.Instance.GetLocalizedValue(quest.description
                        , txt_quest_name), quest.sumValQuest);

        var f = 0f;
        // A finished quest shows total/total and a full slider, whatever curProgress holds. For
        // example, 10/10 with value 1.
        if (quest.isFinish)
        {
                txt_prog.text = quest.sumValQuest + "/" + quest.sumValQuest;
                f = 1;
        }
        else
        {
                txt_prog.text = quest.curProgress + "/" + quest.sumValQuest;
                f = quest.curProgress / quest.sumValQuest;
        }

        progSlider.value = f;
    }
}
