/*
 * Holds the game's content tables and the player's free-form JSON user data in one persistent
 * singleton. Content is loaded either from SaveLoad's defaults (empty string arguments) or from an
 * AssetBundle. The dataLoaded flag only short-circuits LoadData, yet every loader sets it. User
 * data is kept in ud.txt: Init reads it as plain JSON or in a numeric form, and SaveUserData
 * writes it back as plain JSON. DataKeeper and QuestKeeper are created by the
 * Init*Quest/InitBlankData methods, and DataKeeper saves on quit or pause.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Text;
using SimpleJSON;
using Firebase;
using DG.Tweening;

/// <summary>
/// Low is 1, so Medium, Hard and LowInflation are 2, 3 and 4.
/// </summary>
public enum FormulaType {
    Low = 1, Medium, Hard, LowInflation
};
public class GameData : MonoBehaviour {
    static GameData instance;
    public FormulaType formulaType;
    public FormulaType upgradeType = FormulaType.Low;
    public JSONArray bossScalings;
    public DifficultScaling difficultScaling;
    /// <summary>
    /// Once any loader sets this, a later LoadData returns at once, so it will not overwrite
    /// bundle-loaded tables.
    /// </summary>
    bool dataLoaded = false;
    public Dictionary<string, Level> levels = new Dictionary<string, Level>();
    public Dictionary<string, Wave> waves = new Dictionary<string, Wave>();
    public Dictionary<string, Formation> formations = new Dictionary<string, Formation>();
    public Dictionary<string, Enemy> enemies = new Dictionary<string, Enemy>();
    public Dictionary<string, Path> paths = new Dictionary<string, Path>();
    public Dictionary<string, DropItem> dropItems = new Dictionary<string, DropItem>();
    public Dictionary<string, ShipData> ships = new Dictionary<string, ShipData>();
    public Firebase.FirebaseApp firebaseApp;
    public bool firebaseReady = false;

    protected JSONNode userData;

    public static GameData Instance {
        get {
            return instance;
        }
    }

    private void Awake() {
        if (instance != null) {
            Destroy(gameObject);
            return;
        }
        instance = this;

        DontDestroyOnLoad(gameObject);
    }

    [SerializeField]
    DataKeeper datakeeper;
    QuestKeeper questkeeper;

    public DataKeeper dataKeeper {
        get {
            return datakeeper;
        }
    }

    public QuestKeeper questKeeper {
        get {
            return questkeeper;
        }
    }

    private void OnApplicationQuit() {
        if (datakeeper != null) {
            datakeeper.SaveAllData();
        }
    }

    /// <summary>
    /// Skips the pause-time save while AdsManager reports an ad on screen.
    /// </summary>
    private void OnApplicationPause(bool pause) {
        if (pause && datakeeper != null && !AdsManager.Instance.ShowingAds) {
            datakeeper.SaveAllData();
        }
    }

    /// <summary>
    /// Calls UIConfig.Init first. An empty ud.txt produces a new object marked isfirsttimeinit 1,
    /// and cached data is marked 0.
    /// </summary>
    public void Init() {
        UIConfig.Instance.Init();

        string cachedData = SaveLoad.LoadText(Static.strPathSavedData, "ud.txt");
        if (cachedData == string.Empty) {
            userData = new JSONObject();
            userData.Add("isfirsttimeinit", 1);
        } else {
            // Text with no "{" is read as comma-separated numbers. The first number is a stride,
            // and from index 1 one number is dropped every stride + 1 positions. The rest are
            // bytes of UTF-8 JSON.
            if (!cachedData.Contains("{")) {
                cachedData = "[" + cachedData + "]";
                JSONArray numbers = JSON.Parse(cachedData).AsArray;
                int stride = (int)numbers[0];
                int nextSkippedIndex = 1;
                List<byte> data = new List<byte>();
                for (int i = 1; i < numbers.Count; i++) {
                    // With stride 2, indices 1, 4, 7, … are dropped and indices 2, 3, 5, 6, … are
                    // kept.
                    if (i == nextSkippedIndex) {
                        nextSkippedIndex += stride + 1;
                    } else {
                        data.Add((byte)(int)numbers[i]);
                    }
                }
                string rawData = Encoding.UTF8.GetString(data.ToArray());
                userData = JSON.Parse(rawData);
            } else {
                userData = JSON.Parse(cachedData);
            }
            userData.Add("isfirsttimeinit", 0);
        }
    }

    public void WakeUP() {

    }

    /// <summary>
    /// Deletes every PlayerPrefs key, including the Facebook cache, and writes an empty ud.txt,
    /// which Init treats as first-time data.
    /// </summary>
    public void ClearUserData() {
        PlayerPrefs.DeleteAll();

        userData = new JSONObject();
        SaveLoad.SaveText(Static.strPathSavedData, "ud.txt", string.Empty);
    }

    public void SaveUserData() {
        Debug.Log(Static.strPathSavedData);
        string content = userData.ToString();
        SaveLoad.SaveText(Static.strPathSavedData, "ud.txt", content);
    }

    /// <summary>
    /// Loads both the level tables and the difficulty data, but only the first time. LoadLevelData
    /// and LoadDifficultScaling each load one half and reload even when already loaded.
    /// </summary>
    public void LoadData() {
        if (dataLoaded) {
            return;
        }
        dropItems = SaveLoad.LoadDropItem(string.Empty);
        levels = SaveLoad.LoadLevel(string.Empty);
        waves = SaveLoad.LoadWave(string.Empty);
        formations = SaveLoad.LoadFormation(string.Empty);
        enemies = SaveLoad.LoadEnemy(string.Empty);
        paths = SaveLoad.LoadPath(string.Empty);
        ships = SaveLoad.LoadShip();
        difficultScaling = Resources.Load("Data/DifficultScaling") as DifficultScaling;
        bossScalings = SaveLoad.GetBossScaling();
        dataLoaded = true;
    }

    public void LoadLevelData() {
        dropItems = SaveLoad.LoadDropItem(string.Empty);
        levels = SaveLoad.LoadLevel(string.Empty);
        waves = SaveLoad.LoadWave(string.Empty);
        formations = SaveLoad.LoadFormation(string.Empty);
        enemies = SaveLoad.LoadEnemy(string.Empty);
        paths = SaveLoad.LoadPath(string.Empty);
        ships = SaveLoad.LoadShip();
        dataLoaded = true;
    }

    public void LoadDifficultScaling() {
        difficultScaling = Resources.Load("Data/DifficultScaling") as DifficultScaling;
        bossScalings = SaveLoad.GetBossScaling();
        dataLoaded = true;
    }

    /// <summary>
    /// The bundle needs TextAssets named dropitems, levels, waves, formations, enemies, paths and
    /// ships. LoadShip receives false plus the text.
    /// </summary>
    public void LoadLevelDataFromBundle(AssetBundle bundle) {
        dropItems = SaveLoad.LoadDropItem(bundle.LoadAsset<TextAsset>("dropitems").text);
        levels = SaveLoad.LoadLevel(bundle.LoadAsset<TextAsset>("levels").text);
        waves = SaveLoad.LoadWave(bundle.LoadAsset<TextAsset>("waves").text);
        formations = SaveLoad.LoadFormation(bundle.LoadAsset<TextAsset>("formations").text);
        enemies = SaveLoad.LoadEnemy(bundle.LoadAsset<TextAsset>("enemies").text);
        paths = SaveLoad.LoadPath(bundle.LoadAsset<TextAsset>("paths").text);
        ships = SaveLoad.LoadShip(false,bundle.LoadAsset<TextAsset>("ships").text);
        dataLoaded = true;
    }

    public void LoadDifficultDataFromBundle(AssetBundle bundle) {
        difficultScaling = bundle.LoadAsset<DifficultScaling>("DifficultScaling");
        bossScalings = JSON.Parse(bundle.LoadAsset<TextAsset>("bossscaling").text).AsArray;
        dataLoaded = true;
    }

    public void InitDataQuest() {
        datakeeper = new DataKeeper();
        questkeeper = new QuestKeeper();
        questkeeper.LoadData();
    }

    public void InitBlankData() {
        datakeeper = new DataKeeper(true);
    }

    public void InitQuest() {
        questkeeper = new QuestKeeper();
        questkeeper.LoadData();
    }

    public List<string> GetLevels() {
        return new List<string>(levels.Keys);
    }
    // --------------User Data----------------
    public void AddValue(string key, JSONNode value) {
        userData.Add(key, value);
    }
    public int GetNodeIntValue(string key, int defaultValue = 0) {
        return Static.GetNodeIntValue(userData, key, defaultValue);
    }
    public string GetNodeStringValue(string key, string defaultValue = "") {
        return Static.GetNodeStringValue(userData, key, defaultValue);
    }
    public float GetNodeFloatValue(string key, float defaultValue = 0f) {
        return Static.GetNodeFloatValue(userData, key, defaultValue);
    }
    /// <summary>
    /// The default here is true, unlike the other getters, which default to zero or empty.
    /// </summary>
    public bool GetNodeBoolValue(string key, bool defaultValue = true) {
        return Static.GetNodeBoolValue(userData, key, defaultValue);
    }
    public JSONNode GetNode(string key) {
        return userData[key];
    }
    public bool NodeHasKey(string key) {
        return Static.NodeHasKey(userData, key);
    }
}
