/*
 * Shows one reusable modal dialog. It localizes the title and content, fits the popup height to
 * the content within min/max limits, and wires OK and an optional cancel button. Either button
 * closes the panel and reports true or false to the caller's callback. Only one dialog exists, so
 * each Show replaces the text, size and callbacks of the previous one.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class PopupManager : MonoBehaviour {
    private static PopupManager instance;
    [SerializeField]
    private GameObject panel;
    [SerializeField]
    private RectTransform popup;
    [SerializeField]
    private Text titleT;
    [SerializeField]
    private Text contentT;
    [SerializeField]
    private Text okT;
    [SerializeField]
    private Text cancelT;
    [SerializeField]
    private Button okButton;
    [SerializeField]
    private Button cancelButton;

    [SerializeField]
    private int minHeight = 360;
    [SerializeField]
    private int maxHeight = 700;
    
    public static PopupManager Instance {
        get {
            return instance;
        }
    }

    private void Awake() {
        if (instance) {
            Destroy(gameObject);
            return;
        }
        instance = this;

        DontDestroyOnLoad(gameObject);
    }

    // Start is called before the first frame update
    void Start() {

    }

    public void Show(string title, string content, PopupType popupType = PopupType.Inform, string okText = "", string cancelText = "", Action<bool> action = null) {
        titleT.text = UILocalization.Instance.GetLocalizedValue(title, titleT);
        contentT.text = UILocalization.Instance.GetLocalizedValue(content, contentT);
        // 186 is the fixed space around the content. Content 250 tall gives 436. Content 100 gives
        // 286, raised to 360 with the content area left at 100. Content 600 gives 786, capped at
        // 700 with the content area shrunk to 514.
        float contentHeight = contentT.preferredHeight;
        float popupHeight = 186f + contentHeight;
        if (popupHeight < this.minHeight) {
            popupHeight = this.minHeight;
        }
        if (popupHeight > this.maxHeight) {
            popupHeight = this.maxHeight;
            contentHeight = popupHeight - 186f;
        }
        popup.sizeDelta = new Vector2(popup.sizeDelta.x, popupHeight);
        contentT.rectTransform.sizeDelta = new Vector2(contentT.rectTransform.sizeDelta.x, contentHeight);
        popup.anchoredPosition = Vector2.zero;
        if (okText.Equals(string.Empty)) {
            okT.text = UILocalization.Instance.GetLocalizedValue("btn_ok", okT);
        } else {
            okT.text = UILocalization.Instance.GetLocalizedValue(okText, okT);
        }
        okButton.gameObject.SetActive(true);
        // Clearing the listeners stops the previous Show's callback from also firing.
        okButton.onClick.RemoveAllListeners();
        okButton.onClick.AddListener(() => {
            ClosePopup();
            if (action != null) {
                action(true);
            }
        });
        // For a type other than Confirm or Inform, the cancel button keeps whatever state the last
        // popup left.
        if (popupType.Equals(PopupType.Confirm)) {
            if (cancelText.Equals(string.Empty)) {
                cancelT.text = UILocalization.Instance.GetLocalizedValue("btn_no", cancelT);
            } else {
                cancelT.text = UILocalization.Instance.GetLocalizedValue(cancelText, cancelT);
            }
            cancelButton.gameObject.SetActive(true);
            cancelButton.onClick.RemoveAllListeners();
            cancelButton.onClick.AddListener(() => {
                ClosePopup();
                if (action != null) {
                    action(false);
                }                    
            });
        } else if (popupType.Equals(PopupType.Inform)) {
            cancelButton.gameObject.SetActive(false);
        }
        panel.SetActive(true);
    }

    void ClosePopup() {
        panel.SetActive(false);
    }
}
