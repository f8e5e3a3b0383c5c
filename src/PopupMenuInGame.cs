/*
 * Drives the in-game pause menu. Start loads the sound, music and control-style toggles from
 * SoundManager and the player ship, and each enable refreshes the level and wave label. Toggle
 * clicks write the new state back, and Resume_OnClick unpauses the game. Back_MainMenu unpauses
 * and records the exit, then leaves the scene or, in endless mode, ends the run in place with the
 * endless lose popup.
 */
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PopupMenuInGame : MonoBehaviour
{
    [SerializeField]
    private Toggle tog_sound;
    [SerializeField]
    private Toggle tog_music;
    [SerializeField]
    private Toggle tog_control;
    [SerializeField]
    private Button btn_Resume;
    [SerializeField]
    private Button btn_BackMain;
    [SerializeField]
    private Text level_infor;

    /// <summary>
    /// Toggle.isOn raises its value-changed event when the value changes. This flag is set only
    /// after LoadStatusToggle, so Toogle_OnCLick ignores calls caused by the initial sync and does
    /// not play a click or write the settings back.
    /// </summary>
    private bool isInited = false;

    void Start()
    {
        LoadStatusToggle();
        isInited = true;
    }

    private void LoadStatusToggle()
    {
        tog_sound.isOn = SoundManager.Instance.SoundOn;
        tog_music.isOn = SoundManager.Instance.MusicOn;
        tog_control.isOn = GameController.Instance.PlayerShip.ControlStyleA;
        SetStatusViewToggle(tog_sound);
        SetStatusViewToggle(tog_music);
        SetStatusViewToggle(tog_control);
    }
    private void OnEnable()
    {
        // The wave index is zero-based, so +1 gives the number shown: index 2 of 10 waves shows
        // wave 3 of 10.
        SetLabelLevelInfor(GameController.Instance.currentLevelNumber,
            GameController.Instance.currentWaveIndex + 1 ,
            GameController.Instance.WaveLists.Count);
        SoundManager.Instance.MuteSound(false);
    }

    private void OnDisable()
    {
        SoundManager.Instance.MuteSound(true);
    }

    public void Toogle_OnCLick(Toggle pSender)
    {
        if (!isInited)
        {
            return;
        }
        InGameSound.Instance.ButtonClick();
        SetStatusViewToggle(pSender);
        // Each toggle is matched by reference to decide which setting its new isOn value is
        // written to.
        if (pSender == tog_music)
        {
            SoundManager.Instance.SetMusicState(tog_music.isOn);
        }
        else if (pSender == tog_sound)
        {
            SoundManager.Instance.SetSoundState(tog_sound.isOn);
        }
        else if (pSender == tog_control)
        {
            GameController.Instance.PlayerShip.ChangeControlStyle(tog_control.isOn);
        }
    }

    /// <summary>
    /// Moves the knob (child 1) and bar (child 2) to match the state. On shifts the knob 77 right
    /// of its current x and puts the bar at -41; off puts the knob at -67 and the bar at 38. The on
    /// case is relative, the off case absolute.
    /// </summary>
    private void SetStatusViewToggle(Toggle toggle)
    {
        Transform transToggle = null;
        Transform bar = null;
        if (toggle.transform.childCount >= 3)
        {
            transToggle = toggle.transform.GetChild(1);
            bar = toggle.transform.GetChild(2);
        }
        if (toggle.isOn)
        {
            if (transToggle != null)
            {
                Vector3 newPos = new Vector3(transToggle.GetComponent<RectTransform>().localPosition.x + 77, 0, 0);
                transToggle.transform.localPosition = newPos;
            }
            bar.transform.localPosition = new Vector3(-44f + 3f, 0, 0);
        }
        else
        {
            Vector3 newPos = new Vector3(-67, 0, 0);
            transToggle.transform.localPosition = newPos;

            bar.transform.localPosition = new Vector3(38f, 0, 0);
        }
        // The control toggle shows the letters A or B instead of localized on/off text.
        SetToggleText(toggle, toggle != tog_control);
    }

    private void SetToggleText(Toggle toggle, bool useOnOffText)
    {
        // Writes into the Text on child 2, the same child that SetStatusViewToggle moves as the
        // bar.
        Text txt = toggle.transform.GetChild(2).GetComponent<Text>();
        if (toggle.isOn)
        {
            txt.text = useOnOffText ? UILocalization.Instance.GetLocalizedValue(LocalizationKey.lbl_on.ToString(), txt) : "A";
        }
        else
        {
            txt.text = useOnOffText ? UILocalization.Instance.GetLocalizedValue(LocalizationKey.lbl_off.ToString(), txt) : "B";
        }
    }
    public void Resume_OnClick()
    {
        // Keeps the screen awake during play and re-enables time and ship movement.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        gameObject.SetActive(false);
        GameController.Instance.pausing = false;
        GameController.Instance.PlayerShip.moveAble = true;
        Time.timeScale = 1;
        InGameSound.Instance.ButtonClick();
    }


    public void Back_MainMenu()
    {
        // Unpauses first, so the transition or endless popup that follows runs with normal time.
        // The sleep setting then goes back to the system, replacing the NeverSleep just set.
        Resume_OnClick();
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        SoundManager.Instance.StopAllSound();
        // The test-ship scene returns to the upgrade tab without any end-of-level analytics.
        if (SceneManager.GetActiveScene().name.Equals("SceneTestShip"))
        {
            UIPlayerInfor.Instance.curTab = TAB_TYPE.TAB_UPGRADE;
            FaderScene.Instance.GotoScreen(SCREEN_NAME.HOME);
            return;
        }
        if (GameController.Instance.isEndless)
        {
            //analytic
            AnalyticDataCollector.Instance.EndlessEnd(GameController.Instance.CurrentWaveNumber);
            AnalyticsManager.Instance.EndlessEnd();
        }
        else
        {
            //analytic
            AnalyticDataCollector.Instance.LevelEnd();
            AnalyticsManager.Instance.LevelEnd("exit", 0, "levelmap");
            AnalyticsManager.Instance.CustomLevelEnd(UIPlayerInfor.Instance.CurrentLevel, "exit", 3 - UINaviInGame.instance.reviveCount);
        }
        AnalyticDataCollector.Instance.mapDirectPoint = AnalyticDataCollection.DirectPoint.endlevel;


		InGameSound.Instance.ButtonBack();
        if (!GameController.Instance.isEndless)
        {
            // Campaign exits go home when CheckLiveTime reports new unlock progress, otherwise to
            // the level map.
            if (CheckLiveTime.Instance.CheckHasNewUnLockProgress())
            {
                FaderScene.Instance.GotoScreen(SCREEN_NAME.HOME);
            }
            else
            {
                FaderScene.Instance.GotoScreen(SCREEN_NAME.LEVELMAP);
            }
        }
        else
        {
            GameController.Instance.ClearAllEnemy();
            GameController.Instance.PlayerShip.DisableAllHitBox();
            GameController.Instance.PlayerShip.ShipStopShooting();

            // The wave being played does not count as passed, so leaving on wave 7 saves 6.
            GameData.Instance.dataKeeper.SaveHighestEndlessPassedWave(GameController.Instance.CurrentWaveNumber - 1);

            UINaviInGame.instance.ShowPopupLoseEndless(GameController.Instance.CurrentWaveNumber, new int[] { GameController.Instance.collectedGold });
        }
    }
    /// <summary>
    /// The level string is used only outside endless mode and the test-ship scene; endless shows
    /// CurrentWaveNumber instead of curWave.
    /// </summary>
    public void SetLabelLevelInfor(string level, int curWave, int sumWave)
    {
        if (SceneManager.GetActiveScene().name.Equals("SceneTestShip"))
        {
            level_infor.text = string.Format(UILocalization.Instance.GetLocalizedValue(LocalizationKey.lbl_pause_current_wave.ToString(), level_infor), curWave);
        }
		else if(GameController.Instance.isEndless)
		{
			level_infor.text = string.Format(UILocalization.Instance.GetLocalizedValue(LocalizationKey.lbl_pause_current_wave.ToString(), level_infor), GameController.Instance.CurrentWaveNumber);
		}
        else
        {
            level_infor.text = string.Format(UILocalization.Instance.GetLocalizedValue(LocalizationKey.lbl_pause_current_level_wave.ToString(), level_infor), level, curWave, sumWave);
        }
    }
}
