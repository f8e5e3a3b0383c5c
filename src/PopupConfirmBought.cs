/*
 * Purchase confirmation popup. A caller fills it with ShowContent and registers buy and close
 * callbacks; then the buy button, the close button or the Escape key runs the matching callback
 * and removes the layer.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopupConfirmBought : SingletonLayer<PopupConfirmBought>
{

    [SerializeField]
    private Button btn_close = null;
    [SerializeField]
    private Button btn_action = null;

    [SerializeField]
    private Text txt_name_item = null;
    [SerializeField]
    private Text txt_price_item = null;

    [SerializeField]
    private Image img_slot_item = null;
    [SerializeField]
    private Image img_item = null;

    /// <summary>
    /// Callbacks are kept until replaced, so a later showing reuses them unless the caller sets new
    /// ones.
    /// </summary>
    private UnityAction callBack_Buy;
    private UnityAction callBack_CLose;

    public override void Update()
    {
        base.Update();
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Close_OnClick();
        }
    }

    public void ShowContent(string itemName,float priceGold,Sprite spSlotItem,Sprite spItem)
    {
        this.txt_name_item.text = UILocalization.Instance.GetLocalizedValue(itemName, this.txt_name_item);
        // The "0" format rounds to a whole number, e.g. 99.6 shows as 100.
        this.txt_price_item.text = priceGold.ToString("0");
        this.img_slot_item.sprite = spSlotItem;
        this.img_item.sprite = spItem;
    }

    public void Close_OnClick()
    {
        if (callBack_CLose != null)
        {
            // The callback runs before the layer is removed, while this popup is still present.
            callBack_CLose.Invoke();
        }
        LayerManager.instance.RemoveLayer<PopupConfirmBought>();
    }

    public void Buy_OnClick()
    {
        if (callBack_Buy != null)
        {
            callBack_Buy.Invoke();
        }
        LayerManager.instance.RemoveLayer<PopupConfirmBought>();
    }

    public void SetCallBackBuyItem(UnityAction act)
    {
        callBack_Buy = act;
    }

    public void SetCallBackCloseItem(UnityAction act)
    {
        callBack_CLose = act;
    }
}
