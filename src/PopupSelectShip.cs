/*
 * Lets the player pick one of the owned ships from a swipeable list. Start builds one list item
 * per owned ship, tags each through ButtonPressed with its list position and ship id, and then
 * selects the ship that is already current. Item taps, swipes and the next and previous buttons
 * all end in SelectShip_OnClick. That method stores the ship as current right away, highlights it,
 * shows its preview and power, clears its new-ship mark and scrolls to it. Ok_OnClick runs the
 * callback from SetCallBackShipChoose before removing the layer, while Escape removes it without
 * the callback.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PopupSelectShip : SingletonLayer<PopupSelectShip>
{
    [SerializeField] private Button btn_ok;
    [SerializeField] private GameObject prefabItemShip, listViewShip;
    [SerializeField] private Image img_pre_ship;
    [SerializeField] private Text lb_power;
    [SerializeField] private ScrollSnapRect scrollShip;
    
    private List<ShipInfo> listShip;
    /// <summary>
    /// Index i matches the idInListView set on that item, which the swipe callback relies on.
    /// </summary>
    private List<GameObject> listItemShip;
    private int sumShip;
    private int curIdShip;
    /// <summary>
    /// The scroll position of the shown ship, not a ship id; the next and previous buttons step it
    /// by one.
    /// </summary>
    private int curIdShipInView;

    UnityEngine.Events.UnityAction callBackSelectShip;

    public override void Awake()
    {
        base.Awake();
    }

    void Start()
    {
        // LoadShip appends to this list, so it must exist first.
        listItemShip = new List<GameObject>();
        LoadShip();
        SelectShip_OnClick(UIPlayerInfor.Instance.CurrentChosenShip.shipId);
    }

    private void OnEnable()
    {
        if (TutorialUnlock.isTutSelectShip)
        {
            TutorialUnlock.Instance.EndTutHasNewShip();
        }
    }

    public override void Update()
    {
        base.Update();
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ClosePopup();
        }
    }
    public void Ok_OnClick()
    {
        if (callBackSelectShip != null)
        {
            callBackSelectShip();
        }
        LayerManager.instance.RemoveLayer<PopupSelectShip>();
        OutGameSound.Instance.PlaySoundClickButton();
    }

    void LoadShip()
    {
        var listShip = UIPlayerInfor.Instance.GetListOwnedShip();
        for (int i = 0; i < listShip.Count; i++)
        {
            ShipInfo info = listShip[i];
            GameObject itemShip = Instantiate(prefabItemShip, listViewShip.transform);
            itemShip.GetComponent<ItemSelectShipInMap>().SetContent(info.shipId);
            ButtonPressed btnPress = itemShip.GetComponent<ButtonPressed>();
            btnPress.idInListView = i;
            btnPress.id = info.shipId;
            // btnPress is declared inside the loop, so each listener captures its own item and
            // selects that ship.
            itemShip.GetComponent<Button>().onClick.AddListener(() =>
            {
                SelectShip_OnClick(btnPress.id);
            });
            listItemShip.Add(itemShip);
        }
        scrollShip.SetContent();
        scrollShip.CallBackSwipe = (id =>
        {
            // The swipe reports a page index, which is turned into a ship id through listItemShip.
            int idShip = listItemShip[id].GetComponent<ButtonPressed>().id;
            SelectShip_OnClick(idShip);
        });
    }

    public void ShipBtn_OnClick(Button pSender)
    {
        int curShipKey = pSender.gameObject.GetComponent<ButtonPressed>().id;
        curIdShip = curShipKey;
        SelectShip_OnClick(curShipKey);
        OutGameSound.Instance.PlaySoundClickButton();
    }

    public void SelectShip_OnClick(int shipId)
    {
        // The choice is stored in UIPlayerInfor immediately, before any OK press.
        UIPlayerInfor.Instance.SetCurrentShip(shipId);
        curIdShip = shipId;
        ShowContentSelectShip(curIdShip);
        var currentChosenShip = UIPlayerInfor.Instance.CurrentChosenShip;
        GameData.Instance.dataKeeper.RemoveNewShipUnlocked(UIPlayerInfor.Instance.CurrentChosenShip.shipId);
        AutoMoveList(curIdShip);
    }

    public void AutoMoveList(int idShip )
    {
        for (int i = 0; i < listViewShip.transform.childCount; i++)
        {
            ButtonPressed b = listViewShip.transform.GetChild(i).GetComponent<ButtonPressed>();
            // If no item carries the id, curIdShipInView keeps its old value and the scroll goes
            // to that page.
            if (b.id == idShip)
            {
                curIdShipInView = b.idInListView;
            }
        }

        scrollShip.LerpToPage(curIdShipInView);
    }

    private void ShowContentSelectShip(int idShip)
    {
        for (int i = 0; i < listItemShip.Count; i++)
        {
            int id = listItemShip[i].GetComponent<ButtonPressed>().id;
            if (idShip == id)
            {
                listItemShip[i].GetComponent<ItemSelectShipInMap>().SetSelected();  
                img_pre_ship.sprite = UIConfig.Instance.GetUpgradeConfig().GetSpritePreShow(id);
                img_pre_ship.SetNativeSize();
                float power = GameData.Instance.dataKeeper.GetShipInfo(idShip).power;
                lb_power.text = string.Format(UILocalization.Instance.GetLocalizedValue("lb_title_power", lb_power), power.ToString());
            }
            else
            {
                listItemShip[i].GetComponent<ItemSelectShipInMap>().SetUnSelected();
            }
        }
    }

    public void ClosePopup()
    {
        LayerManager.instance.RemoveLayer<PopupSelectShip>();
    }

    public void NextShip_OnClick()
    {
        int sumShip = GameData.Instance.dataKeeper.GetListShips().Count;
        
        // Example: with 4 ships and curIdShipInView 3, the check 4 > 4 fails and nothing moves; at
        // 1, the view steps to 2 and the ship on that page is selected.
        if (sumShip > curIdShipInView + 1)
        {
            curIdShipInView = curIdShipInView + 1;
            for (int i = 0; i < listViewShip.transform.childCount; i++)
            {
                ButtonPressed b = listViewShip.transform.GetChild(i).GetComponent<ButtonPressed>();
                if (curIdShipInView == b.idInListView)
                {
                    curIdShip = b.id;  
                }
            }
            SelectShip_OnClick(curIdShip);
        }
    }

    public void PreShip_OnClick()
    {
        // Stops at the first page.
        if (curIdShipInView > 0)
        {
            curIdShipInView = curIdShipInView - 1;
            for (int i = 0; i < listViewShip.transform.childCount; i++)
            {
                ButtonPressed b = listViewShip.transform.GetChild(i).GetComponent<ButtonPressed>();
                if (curIdShipInView == b.idInListView)
                {
                    curIdShip = b.id;  
                }
            }
            SelectShip_OnClick(curIdShip);
        }
    }

    public void SetCallBackShipChoose(UnityEngine.Events.UnityAction act)
    {
        callBackSelectShip = act;
    }
}
