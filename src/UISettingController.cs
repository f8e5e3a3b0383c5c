/*
 * Settings layer with sound, music and control-style toggles. Start copies current values from
 * SoundManager and the "ControlStyle" PlayerPrefs key (default 1, shown as on). It then sets
 * isInited, so toggle callbacks raised by that sync skip the click sound and analytics. Each click
 * applies its setting and bumps an on or off counter. Done sends exit analytics and removes the
 * layer, and the language button opens PopupSettingLaguage.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISettingController : SingletonLayer<UISettingController>
{
    [SerializeField]
    Button btnClose;

    [SerializeField]
    Button btnDone;

     [SerializeField]
    private Toggle tog_sound;

    [SerializeField]
    private Toggle tog_music;

    [SerializeField]
    private Toggle tog_control;

    [SerializeField]
    private Text versionText;

    private bool isInited = false;

    void Start()
    {
        LoadStatusToggle();
        isInited = true;

        versionText.text = "" + Application.version;
    }

    public override void Update()
    {
        base.Update();
        // Escape closes settings only while no object named "PopupLanguage(Clone)" exists, which
        // leaves Escape to the language popup when it is open on top.
        if (Input.GetKeyDown(KeyCode.Escape) && GameObject.Find("PopupLanguage(Clone)") == null)
        {
            Done_Onclick();
        }
    }

	void OnEnable()
	{
		AnalyticDataCollector.Instance.EnterSetting();
	}

    void LoadStatusToggle()
    {
        tog_sound.isOn = SoundManager.Instance.SoundOn;
        tog_music.isOn = SoundManager.Instance.MusicOn;
        tog_control.isOn = PlayerPrefs.GetInt("ControlStyle", 1) == 1;
        SetStatusViewToggle(tog_sound);
        SetStatusViewToggle(tog_music);
        SetStatusViewToggle(tog_control);
    }

    public void onUISetting_onClick(Button pSender)
    {
    }

    public void Toogle_OnCLick(Toggle pSender)
    {
        if (!isInited)
            return;
        OutGameSound.Instance.PlaySoundClickButton();
        SetStatusViewToggle(pSender);
        if (pSender == tog_control)
        {
            // Control style is stored as 1 for on and 0 for off, the same encoding
            // LoadStatusToggle reads.
            PlayerPrefs.SetInt("ControlStyle", tog_control.isOn ? 1 : 0);
			if(tog_control.isOn)
			{
				AnalyticDataCollector.Instance.controlA ++;
			}
			else
			{
				AnalyticDataCollector.Instance.controlB ++;
			}
        }
        else if (pSender == tog_music)
        {
            SoundManager.Instance.SetMusicState(tog_music.isOn);
			if(tog_music.isOn)
			{
				AnalyticDataCollector.Instance.musicOn ++;
			}
			else
			{
				AnalyticDataCollector.Instance.musicOff ++;
			}

        }
        else if (pSender == tog_sound)
        {
            SoundManager.Instance.SetSoundState(tog_sound.isOn);
			if(tog_sound.isOn)
			{
				AnalyticDataCollector.Instance.soundOn ++;
			}
			else
			{
				AnalyticDataCollector.Instance.soundOff ++;
			}
        }
    }

    public void Done_Onclick()
    {
		OutGameSound.Instance.PlaySoundClickButton();
		
		AnalyticDataCollector.Instance.ExitSetting();
        AnalyticsManager.Instance.SettingExit();

        LayerManager.instance.RemoveLayer<UISettingController>();
    }

    void SetStatusViewToggle(Toggle toggle)
    {
        // Uses the toggle's children 1 to 3: child 1 is the moving knob, child 2 shows when off,
        // and child 3 shows when on. On moves the knob 77 to the right of its current x over 0.1
        // s, so a knob at -38 ends at 39. Off moves it to x -38.
        Transform tramsMove = null;
        Transform tramsBack = null;
        Transform tramsFont = null;
        if (toggle.transform.childCount >= 4)
        {
            tramsMove = toggle.transform.GetChild(1);
            tramsBack = toggle.transform.GetChild(2);
            tramsFont = toggle.transform.GetChild(3);
        }
        if (toggle.isOn)
        {
            if(tramsMove != null)
            {
                Vector3 newpos = new Vector3(tramsMove.GetComponent<RectTransform>().localPosition.x + 77, 0, 0);
                UIEffector.MoveUIEffect(tramsMove.gameObject, newpos, 0.1f);
            }
            tramsFont.gameObject.SetActive(true);
            tramsBack.gameObject.SetActive(false);
        }
        else
        {
            Vector3 newpos = new Vector3(-38, 0, 0);
            UIEffector.MoveUIEffect(tramsMove.gameObject, newpos, 0.1f);
            tramsFont.gameObject.SetActive(false);
            tramsBack.gameObject.SetActive(true);
        }
    }

    #region choose language

    public void ChangeLaguage_OnClick()
    {
        LayerManager.CreateLayer<PopupSettingLaguage>().Show(LAYER_TYPE.POPUP);
    }

    #endregion

}
