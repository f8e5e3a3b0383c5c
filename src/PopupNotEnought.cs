/*
 * Generic message popup with up to three buttons. The caller sets a header, localized content and,
 * for each button it wants, a label and an action. Setting an action is what makes a button
 * visible, and nothing here hides a button again. A click removes the layer and then runs the
 * stored action, while Escape only deactivates the object.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopupNotEnought : SingletonLayer<PopupNotEnought>
{

    [SerializeField]
    private Text txt_title = null;
    [SerializeField]
    private Text txt_content = null;

    [SerializeField]
    private Button btnLeft = null;
    [SerializeField]
    private Button btnRight = null;
    [SerializeField]
    private Button btnCenter = null;

    private UnityAction actCenterBtn;
    private UnityAction actLeftBtn;
    private UnityAction actRightBtn;

    public override void Update()
    {
        base.Update();
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape deactivates the object without removing the layer and without running any
            // action.
            gameObject.SetActive(false);
        }
    }

    public void SetTextHeader(string txt_header)
    {
        // The header is shown as given; only the content and button labels go through
        // localization.
        txt_title.text = txt_header;
    }
    public void SetTextContent(string textContent)
    {
        txt_content.text = UILocalization.Instance.GetLocalizedValue(textContent, this.txt_content);
    }
    public void SetActionCenterButton(UnityAction act)
    {
        btnCenter.gameObject.SetActive(true);
        actCenterBtn = act;
    }
    public void SetTextCenterButton(string text)
    {
        // The label is the Text on the button's first child, and that same component is passed to
        // the localizer.
        btnCenter.transform.GetChild(0).GetComponent<Text>().text = UILocalization.Instance.GetLocalizedValue(text, btnCenter.transform.GetChild(0).GetComponent<Text>());
    }
    public void SetActionLeftButton(UnityAction act)
    {
        btnLeft.gameObject.SetActive(true);
        actLeftBtn = act;
    }
    public void SetTextLeftButton(string text)
    {
        btnLeft.transform.GetChild(0).GetComponent<Text>().text = UILocalization.Instance.GetLocalizedValue(text, btnLeft.transform.GetChild(0).GetComponent<Text>());
    }

    public void SetActionRightButton(UnityAction act)
    {
        btnRight.gameObject.SetActive(true);
        actRightBtn = act;
    }
    public void SetTextRightButton(string text)
    {
        btnRight.transform.GetChild(0).GetComponent<Text>().text = UILocalization.Instance.GetLocalizedValue(text,btnRight.transform.GetChild(0).GetComponent<Text>());
    }

    public void Switch_Center_OnClick()
    {
        // With no action set, the click does nothing and the popup stays open.
        if(actCenterBtn!= null)
        {
            // The layer is removed first, so the action runs after this popup is gone and may open
            // another one.
            LayerManager.instance.RemoveLayer<PopupNotEnought>();
            actCenterBtn();
        }
    }

    public void Switch_Left_OnClick()
    {
        if (actLeftBtn != null)
        {
            LayerManager.instance.RemoveLayer<PopupNotEnought>();
            actLeftBtn();
        }
    }

    public void Switch_Right_OnClick()
    {
        if (actRightBtn != null)
        {
            LayerManager.instance.RemoveLayer<PopupNotEnought>();
            actRightBtn();
        }
    }
}
