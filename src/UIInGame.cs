/*
 * Holds the in-game overlay as a singleton set in Awake: wave announcements, pickup labels, shield
 * and overload indicators, the warning banner, the boss health bar and, in test mode, a level
 * picker. Gameplay code calls its methods to show or restart each element. Announcement texts come
 * from the localization service, and each wave message is written to both a text and its shadow
 * copy. Several displays restart their animation by switching their object off and on.
 */
using UnityEngine;
using UnityEngine.UI;
using Localization;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class UIInGame : MonoBehaviour {
    private static UIInGame instance;
    public static UIInGame Instance { get { return instance; } }

    [SerializeField]
    private Text informText;

    [SerializeField]
    private Text fpsText;

    [SerializeField]
    private Text waveText, waveTextShadow; //Text show announce text
    [SerializeField]
    private GameObject levelButtonPrefabs, waveTextPrefabs, switchShipButton,
                        bossHealthBar;
    [SerializeField]
    private GameObject[] itemTextPrefabs;
    [SerializeField]
    private Text[] itemNameTexts;
    private int currentInuseItemText;

    [SerializeField]
    private Transform levelButtonContainer;
    [SerializeField]
    private GameObject shieldUI, overloadUI, warningUI;
    [SerializeField]
    private Image[] bossHealthPhases;

    LocalizationKey[] great = new LocalizationKey[] { 
        LocalizationKey.txt_congrat_awesome, 
        LocalizationKey.txt_congrat_excellent, 
        LocalizationKey.txt_congrat_exceptional, 
        LocalizationKey.txt_congrat_outstanding
    };

    LocalizationKey[] good = new LocalizationKey[]{
        LocalizationKey.txt_congrat_good,
        LocalizationKey.txt_congrat_nice, 
        LocalizationKey.txt_congrat_cool,
    };

    void Awake() {
        // Instance is assigned here, so callers must wait until after Awake; if several instances
        // wake, the last one is kept.
        instance = this;
    }

    void Start() {
        UILocalization.Instance.GetSceneUIText();

        // Outside test mode the level picker and its parent start hidden; LoadLevelButton shows
        // them again.
        if (!Static.testMode) {
            levelButtonContainer.parent.gameObject.SetActive(false);
            levelButtonContainer.gameObject.SetActive(false);
        }

        Static.canShowPopupCustomOfferBackToMain = true;
        Static.canShowPopupCustomOfferSessionStart = false;
    }

    public void Back() {
        SceneManager.LoadScene("HomeScene");
    }

    public void ShowUI() {
    }

    public void WaveEndText(int rating) {
        // The banner is hidden first, so a rating other than 1 or 2 leaves it off.
        waveTextPrefabs.SetActive(false);
        if (rating == 1) {
            // The integer form of Random.Range excludes the upper bound, so this picks among all
            // four phrases.
            int i = Random.Range(0, great.Length);

            waveText.text = UILocalization.Instance.GetLocalizedValue(great[i].ToString(), waveText);
            waveTextShadow.text = UILocalization.Instance.GetLocalizedValue(great[i].ToString(), waveTextShadow);
            waveTextPrefabs.SetActive(true);
        } else if (rating == 2) {
            int i = Random.Range(0, good.Length);

            waveText.text = UILocalization.Instance.GetLocalizedValue(good[i].ToString(), waveText);
            waveTextShadow.text = UILocalization.Instance.GetLocalizedValue(good[i].ToString(), waveTextShadow);
            waveTextPrefabs.SetActive(true);
        }
    }

    public void StartWaveText(int currentWave, int maxWave) {
        // With a pattern like "Wave {0}/{1}", wave 3 of 10 reads "Wave 3/10"; a maxWave of 0 fills
        // in an empty total and the slash is stripped, giving "Wave 3".
        string s = string.Format(UILocalization.Instance.GetLocalizedValue(LocalizationKey.txt_currentwave.ToString(), waveText), currentWave, maxWave == 0 ? string.Empty : maxWave.ToString());
        if (maxWave == 0) {
            s = s.Replace("/", string.Empty);
        }
        waveText.text = s;

        string s2 = string.Format(UILocalization.Instance.GetLocalizedValue(LocalizationKey.txt_currentwave.ToString(), waveTextShadow), currentWave, maxWave == 0 ? string.Empty : maxWave.ToString());
        if (maxWave == 0) {
            s2 = s2.Replace("/", string.Empty);
        }
        waveTextShadow.text = s2;

        // Switching the banner off and on restarts its display even if it was already showing.
        waveTextPrefabs.SetActive(false);
        waveTextPrefabs.SetActive(true);
    }

    public void ShowText(string text) {
        waveText.text = text;
        waveTextShadow.text = text;
        waveTextPrefabs.SetActive(false);
        waveTextPrefabs.SetActive(true);
    }

    public void SetTextStyle(string key) {
        UILocalization.Instance.SetStyleText(key, waveText);
        UILocalization.Instance.SetStyleText(key, waveTextShadow);
    }

    public void ShowGetItemText(string itemName, Vector3 position) {
        // Labels are reused round-robin: with three slots, successive pickups use slots 0, 1, 2,
        // then 0 again.
        itemNameTexts[currentInuseItemText].text = itemName;
        itemTextPrefabs[currentInuseItemText].SetActive(false);
        // The position is set while the label is inactive, so it appears at the new spot when
        // enabled.
        itemTextPrefabs[currentInuseItemText].transform.position = position;
        itemTextPrefabs[currentInuseItemText].SetActive(true);

        if (++currentInuseItemText > itemTextPrefabs.Length - 1)
            currentInuseItemText = 0;
    }

    public void SetTextStyleItemText(string key) {
        // Styles the slot the next ShowGetItemText will use, so call it before that method; the
        // bound check covers itemNameTexts being shorter than the slot list.
        if (currentInuseItemText < itemNameTexts.Length)
            UILocalization.Instance.SetStyleText(key, itemNameTexts[currentInuseItemText]);
    }

    public void LoadLevelButton() {
        levelButtonContainer.gameObject.SetActive(true);
        levelButtonContainer.parent.gameObject.SetActive(true);

        // One button per level in GameData, in the dictionary's value order.
        List<Level> levelList = new List<Level>(GameData.Instance.levels.Values);
        for (int i = 0; i < levelList.Count; i++) {
            Transform t = Instantiate(levelButtonPrefabs).transform;
            t.SetParent(levelButtonContainer);
            t.localScale = Vector3.one;

            // levelNumber is a fresh local on each pass, so each click handler loads its own
            // level.
            string levelNumber = levelList[i].levelNumber;
            t.GetChild(0).GetComponent<Text>().text = string.Format(LocalizationManager.Instance.GetLocalizedValue(LocalizationKey.txt_current_level), levelNumber);
            Button btn = t.GetComponent<Button>();
            btn.onClick.AddListener(() => {
                GameController.Instance.LoadLevel(levelNumber);

                levelButtonContainer.gameObject.SetActive(false);
                levelButtonContainer.parent.gameObject.SetActive(false);
            });
        }
    }

    public void SwitchShipButton() {
        GameController.Instance.PlayerShip.ChangeShip();
    }

    public void ShieldOn() {
        shieldUI.SetActive(true);
        shieldUI.GetComponent<Animator>().enabled = true;

        QuestDataCollection.Instance.EnableShield();
    }

    public void ShieldOff() {
        shieldUI.GetComponent<Animator>().enabled = false;   // fix bug shield bar not be turn off
        shieldUI.SetActive(false);

        QuestDataCollection.Instance.DisableShield();
    }

    public void ShieldBreak(bool sbreak = true) {
        if(sbreak)
            shieldUI.GetComponent<Animator>().SetTrigger("Break");
        else  // fix bug shield bar not be turn off
        {
            // Switching the Animator off and on sends it back to its default state instead of
            // playing Break.
            shieldUI.GetComponent<Animator>().enabled = false;
            shieldUI.GetComponent<Animator>().enabled = true;
        }

    }

    public void OverloadOn() {
        overloadUI.SetActive(true);
        QuestDataCollection.Instance.EnableOverload();
    }

    public void OverloadOff() {
        overloadUI.SetActive(false);
        QuestDataCollection.Instance.DisableOverLoad();
    }

    public void WarningUI(bool on) {
        warningUI.SetActive(on);
    }

    public void ShowBossHealthBar() {
        bossHealthBar.SetActive(true);

        // Every phase bar is refilled each time the boss bar opens.
        for (int i = 0; i < bossHealthPhases.Length; i++) {
            bossHealthPhases[i].fillAmount = 1;
        }
    }

    public void HideBossHealthBar() {
        bossHealthBar.SetActive(false);
    }

    public void SetBossHealth(int index, float healthPercent) {
        // index must lie within bossHealthPhases; fillAmount is clamped to 0..1, so 0.25 shows a
        // quarter-filled bar.
        bossHealthPhases[index].fillAmount = healthPercent;
    }
}
