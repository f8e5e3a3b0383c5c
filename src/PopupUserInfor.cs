/*
 * Shows the player's profile popup. Each time it is enabled, it fills in campaign, endless and
 * star totals from saved data. It adds one entry per owned ship and one per pilot-training skill
 * whose level is above 0. It then loads the Facebook avatar and name and shows the login button
 * only when logged out. Escape or the close handler removes the popup through LayerManager, and a
 * successful login from the button refreshes the avatar and name in place.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
public class PopupUserInfor : SingletonLayer<PopupUserInfor>
{
    [SerializeField] GameObject prefabItemPilot;
    [SerializeField] GameObject prefabItemShip;
    [SerializeField] GameObject listViewPilot;
    [SerializeField] GameObject listViewShip;
    [SerializeField] GameObject fbLoginButton;
    [SerializeField] Text lb_user_name;
    [SerializeField] Text lb_sum_campaign;
    [SerializeField] Text lb_sum_endless;
    [SerializeField] Text lb_sum_star;

    [SerializeField] Image userAvatar;

    /// <summary>
    /// base.Update runs first so the layer's own per-frame work continues. Escape closes the popup
    /// only while no active object named PopupMessage exists, which leaves Escape to that message.
    /// </summary>
    public override void Update()
    {
        base.Update();
        if (Input.GetKeyDown(KeyCode.Escape) && GameObject.Find("PopupMessage") == null)
        {
            Close_OnClick();
        }
    }

    /// <summary>
    /// Content is rebuilt each time the popup is enabled, so the totals reflect the current saved
    /// data.
    /// </summary>
    private void OnEnable()
    {
        LoadContentView();
    }

    private void LoadContentView()
    {
        lb_sum_campaign.text = GameData.Instance.dataKeeper.GetMaxLevel().ToString();
        lb_sum_endless.text = GameData.Instance.dataKeeper.GetHighestEndlessPassedWave().ToString();
        lb_sum_star.text = GameData.Instance.dataKeeper.TotalStar.ToString();

       // One ship entry per owned ship; child 0 of the ship prefab is the image that gets the
       // ship's default sprite.
       for( int i = 0; i < UIPlayerInfor.Instance.GetListOwnedShip().Count; i++)
        {
            ShipInfo shipInfor = UIPlayerInfor.Instance.GetListOwnedShip()[i];
            GameObject item= Instantiate(prefabItemShip, listViewShip.transform);
            item.transform.GetChild(0).GetComponent<Image>().sprite = UIConfig.Instance.GetUpgradeConfig().GetSpriteDefaultShip(shipInfor.shipId);
        }

        // Each of the five training skills gets an entry only when its level is above 0. That
        // level selects the training config whose active slot and item sprites are shown.
        if(GameData.Instance.dataKeeper.GetGunUpgradeLevel() > 0)
        {
            PilotTraningConfig config = UIConfig.Instance.GetPilotTrainingConfig().GetTrainingConfig(TRANING_TYPE.PILOT_GUN, GameData.Instance.dataKeeper.GetGunUpgradeLevel());

            // Pilot prefab layout: child 0 is the slot image, with the item image as its own child
            // 0, and child 1 holds the rank markers.
            GameObject item = Instantiate(prefabItemPilot, listViewPilot.transform);
            item.transform.GetChild(0).GetComponent<Image>().sprite = config.spSlotActive;
            item.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = config.spItemActive;

            SetRankItemPilot(item.transform.GetChild(1), GameData.Instance.dataKeeper.GetGunUpgradeLevel());
        }

        if (GameData.Instance.dataKeeper.GetOverloadLevel() > 0)
        {
            PilotTraningConfig config = UIConfig.Instance.GetPilotTrainingConfig().GetTrainingConfig(TRANING_TYPE.PILOT_OVERLOAD, GameData.Instance.dataKeeper.GetOverloadLevel());

            GameObject item = Instantiate(prefabItemPilot, listViewPilot.transform);
            item.transform.GetChild(0).GetComponent<Image>().sprite = config.spSlotActive;
            item.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = config.spItemActive;

            SetRankItemPilot(item.transform.GetChild(1), GameData.Instance.dataKeeper.GetOverloadLevel());
        }

        if (GameData.Instance.dataKeeper.GetShieldLevel() > 0)
        {
            PilotTraningConfig config = UIConfig.Instance.GetPilotTrainingConfig().GetTrainingConfig(TRANING_TYPE.PILOT_SHIELD, GameData.Instance.dataKeeper.GetShieldLevel());

            GameObject item = Instantiate(prefabItemPilot, listViewPilot.transform);
            item.transform.GetChild(0).GetComponent<Image>().sprite = config.spSlotActive;
            item.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = config.spItemActive;

            SetRankItemPilot(item.transform.GetChild(1), GameData.Instance.dataKeeper.GetShieldLevel());
        }

        if (GameData.Instance.dataKeeper.GetMissileLevel() > 0)
        {
            PilotTraningConfig config = UIConfig.Instance.GetPilotTrainingConfig().GetTrainingConfig(TRANING_TYPE.PILOT_MISSILE, GameData.Instance.dataKeeper.GetMissileLevel());

            GameObject item = Instantiate(prefabItemPilot, listViewPilot.transform);
            item.transform.GetChild(0).GetComponent<Image>().sprite = config.spSlotActive;
            item.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = config.spItemActive;

            SetRankItemPilot(item.transform.GetChild(1), GameData.Instance.dataKeeper.GetMissileLevel());
        }

        if (GameData.Instance.dataKeeper.GetWealthLevel() > 0)
        {
            PilotTraningConfig config = UIConfig.Instance.GetPilotTrainingConfig().GetTrainingConfig(TRANING_TYPE.PILOT_WEALTH, GameData.Instance.dataKeeper.GetWealthLevel());
            
            GameObject item = Instantiate(prefabItemPilot, listViewPilot.transform);
            item.transform.GetChild(0).GetComponent<Image>().sprite = config.spSlotActive;
            item.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = config.spItemActive;

            SetRankItemPilot(item.transform.GetChild(1), GameData.Instance.dataKeeper.GetWealthLevel());
        }

        SetAvatar();
        SetUserName();

        // The login button is visible only while the player is not logged in to Facebook.
        if (FBManager.Instance.isLoggedIn)
        {
            fbLoginButton.SetActive(false);
        }
        else
        {
            fbLoginButton.SetActive(true);
        }
    }

    public void Close_OnClick()
    {
        LayerManager.instance.RemoveLayer<PopupUserInfor>();
    }

    public void FaceBookLogin_OnClick()
    {
        // On a successful login the button is hidden and the avatar and name are fetched again; on
        // failure the button stays.
        FBManager.Instance.Login((result) =>
        {
            if (result)
            {
                fbLoginButton.SetActive(false);
                SetAvatar();
                SetUserName();
            }
            else fbLoginButton.SetActive(true);
        });
    }

    void SetAvatar()
    {
        FBManager.Instance.GetAvatar((av) =>
        {
            userAvatar.sprite = av;
            // The same avatar goes to the navigator's img_ava, so the profile popup and the
            // navigator show the same picture.
            UINavigatorController.instance.img_ava.sprite = av;
        }, false);

    }

    void SetUserName()
    {        
        FBManager.Instance.GetUserName((un) =>
        {
            lb_user_name.text = un;
        }, false);

    }

    /// <summary>
    /// Turns on the first rank children of trans and turns off the rest. With five markers and rank
    /// 3, markers 0–2 show and 3–4 hide; a rank at or above the child count shows all of them.
    /// </summary>
    void SetRankItemPilot(Transform trans, int rank)
    {
        for (int i = 0; i < trans.childCount; i++)
        {
            if (i < rank)
            {
                trans.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                trans.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
}
