/*
 * Builds one ItemTraining row per configured skill under listTraining and keeps them in
 * listItemSkill. When an UpdateUI event arrives, it refreshes every row and, if it is open, the
 * detail popup. Rows call back into ShowDetailTraining to open that popup for their skill.
 */
using System.Collections.Generic;
using UnityEngine;

public class PilotTrainingController : MonoBehaviour {

    [SerializeField]
    GameObject listTraining;
    [SerializeField]
    GameObject prefabItemTraining;
    [SerializeField]
    PopupDetailTraining popupDetail;

    List<ItemTraining> listItemSkill;
    void Start () {
        popupDetail.gameObject.SetActive(false);
        // The list must exist before LoadContentView adds to it and before the first UpdateUI
        // event reaches RefreshUI.
        listItemSkill = new List<ItemTraining>();
        LoadContentView();

        System.Action<object> cb_UpdateUI = RefreshUI;
        EventDispatcher.Instance.RegisterListener(EventID.UpdateUI, cb_UpdateUI);
    }	
	
   void LoadContentView() {
        int sumSkill = UIConfig.Instance.GetUpgradeConfig().GetSumSkill();
        for(int i = 0; i < sumSkill; i++) {
            GameObject goItem = Instantiate(prefabItemTraining, listTraining.transform);
            ItemTraining itemTraining = goItem.GetComponent<ItemTraining>();
            // Skill ids are the loop index, so a sumSkill of 3 gives ids 0, 1 and 2.
            itemTraining.InitContentWithId(i);
            itemTraining.SetListener(this);
            listItemSkill.Add(itemTraining);
        }
    }

    public void ShowDetailTraining(int idItem) {
        popupDetail.gameObject.SetActive(true);
        popupDetail.SetContentView(idItem);
    }

    public void RefreshUI(object obj) {
        for(int i = 0; i < listItemSkill.Count; i++) {
            (listItemSkill.ToArray()[i]).RefreshUI();
        }
        // A hidden popup is skipped; SetContentView redraws it when it is next opened.
        if (popupDetail.gameObject.activeSelf) {
            popupDetail.RefreshUI();   
        }
    }
}
