/*
 * Popup that lists progress rows for the stored daily and weekly quests. It builds the rows each
 * time it is enabled and removes its layer when closed.
 */
using UnityEngine;

public class PopupQuestProgress : SingletonLayer<PopupQuestProgress>
{
        [SerializeField]
        private GameObject prefabItemQuestProgress;

        [SerializeField]
        private GameObject listViewQuest;

        private void OnEnable()
        {
                LoadContent();
        }

        private void LoadContent()
        {
                // Daily quests come first. The video ads quest gets no row here.
                for (var i = 0; i < GameData.Instance.questKeeper.listDailyQuest.Count; i++)
                {
                        var quest = GameData.Instance.questKeeper.listDailyQuest[i];
                        if (quest.strCondition.Equals(QUEST_ADS.VIDEO_ADS.ToString())) continue;
                        var item = Instantiate(prefabItemQuestProgress, listViewQuest.transform);
                        item.GetComponent<ItemQuestProgression>().SetContent(quest);
                }

                // Every weekly quest gets a row, added after the daily rows under the same list
                // view.
                for (var i = 0; i < GameData.Instance.questKeeper.listWeekQuest.Count; i++)
                {
                        var quest = GameData.Instance.questKeeper.listWeekQuest[i];
                        var item = Instantiate(prefabItemQuestProgress, listViewQuest.transform);
                        item.GetComponent<ItemQuestProgression>().SetContent(quest);
                }
        }

        public void Close_OnClick()
        {
                LayerManager.instance.RemoveLayer<PopupQuestProgress>();
        }
}
