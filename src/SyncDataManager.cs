using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.Networking;
using GameDevWare.Serialization;
using SimpleJSON;
using System.Collections.Generic;
using Newtonsoft.Json;
using Facebook.Unity;
#if UNITY_PURCHASING
using UnityEngine.Purchasing;
#endif

public class SyncDataManager : MonoBehaviour
{
    private class SyncedFBID
    {
        public string deviceID;
        public List<string> syncedFBIDs = new List<string>();
        public List<int> syncedFBIDTimes = new List<int>();
    }

    static SyncDataManager instance;
    public static SyncDataManager Instance
    {
        get
        {
            return instance;
        }
    }

    const string url = "https://backup.example/api2/fly/pack";

    const int maxSyncDevice = 5;
    const int maxSyncFB = 3;

    private bool haveUEverSyncBefore;
    private bool haveUEverSyncFBBefore;

    public bool HaveUEverSyncBefore
    {
        get
        {
            return haveUEverSyncBefore;
        }
    }

    public bool HaveUEverSyncFBBefore
    {
        get
        {
            return haveUEverSyncFBBefore;
        }
    }

    List<string> syncedDeviceIDs = new List<string>();
    List<int> syncedDeviceIDTimes = new List<int>();
    List<string> syncedFBIds = new List<string>();
    List<int> syncedFBIdTimes = new List<int>();

    List<SyncedFBID> deviceFBRecords = new List<SyncedFBID>();

    int fbCheckTime = 2;
    int deviceCheckTime = 2;

    private bool thisSessionGetBackupFail;

    void Awake()
    {
        if (instance)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);

        haveUEverSyncBefore = File.Exists(Static.strPathSavedRData + "00") && PlayerPrefs.GetInt("datasynced", 0) == 1;
        haveUEverSyncFBBefore = PlayerPrefs.GetInt("fbdatasynced", 0) == 1;
    }

    void Start()
    {
        int count = PlayerPrefs.GetInt("synccount", 0);
        for (int index = 0; index < count; ++index)
        {
            syncedDeviceIDs.Add(PlayerPrefs.GetString("sync" + index));
            syncedDeviceIDTimes.Add(PlayerPrefs.GetInt("synctime" + index));
        }

        count = PlayerPrefs.GetInt("syncfbcount", 0);
        for (int index = 0; index < count; ++index)
        {
            syncedFBIds.Add(PlayerPrefs.GetString("syncfb" + index));
            syncedFBIdTimes.Add(PlayerPrefs.GetInt("syncfbtime" + index));
        }

        count = PlayerPrefs.GetInt("syncdevicefbidcount", 0);
        for (int index = 0; index < count; ++index)
        {
            string json = PlayerPrefs.GetString("syncdevicefbid" + index);
            deviceFBRecords.Add(JsonConvert.DeserializeObject<SyncedFBID>(json));
        }


    }

    private void OnApplicationFocus(bool focus)
    {
        if (!focus && HaveUEverSyncBefore && GameData.Instance.dataKeeper != null && GameData.Instance.questKeeper != null)
        {
            GameData.Instance.dataKeeper.SaveAllData();
            BackupToServer(GameData.Instance.dataKeeper, GameData.Instance.questKeeper);
        }
    }

    public void BackupData()
    {
        if (thisSessionGetBackupFail)
        {
            return;
        }
        BackupToServer(GameData.Instance.dataKeeper, GameData.Instance.questKeeper);
    }

    public void CheckRestoreFB(System.Action<bool> action, string fbId = "", bool backupFirst = true)
    {
        SyncData.LoadRequest req = new SyncData.LoadRequest();
        req.id = fbId.Equals(string.Empty) ? PlayerPrefs.GetString("fbid") : fbId;
        req.deviceType = SyncData.DeviceType.FACEBOOK;

        StartCoroutine(Request(req, (result) =>
        {
            if (result != null)
            {
                SyncData.LoadResponse response = MsgPack.Deserialize<SyncData.LoadResponse>(result);
                if (response != null && response.status == 0)
                {
                    if (response.data != null)
                    {
                        JSONNode fullData = JSON.Parse(response.data.data);

                        syncedDeviceIDs.Clear();
                        syncedDeviceIDTimes.Clear();

                        JSONArray syncedIds = fullData["syncedids"].AsArray;
                        JSONArray syncedTimes = fullData["syncedidtimes"].AsArray;
                        for (int i = 0; i < syncedIds.Count; ++i)
                        {
                            syncedDeviceIDs.Add(syncedIds[i].Value);
                            syncedDeviceIDTimes.Add(syncedTimes[i].AsInt);
                        }

                        for (int i = syncedDeviceIDs.Count - 1; i >= 0; --i)
                        {
                            // expired in 7 days device
                            if (Static.CurrentTimeInSecond - syncedDeviceIDTimes[i] > 7 * 24 * 60 * 60)
                            {
                                syncedDeviceIDs.RemoveAt(i);
                                syncedDeviceIDTimes.RemoveAt(i);
                            }
                        }

                        // fb data
                        if (syncedDeviceIDs.Count < maxSyncDevice || syncedDeviceIDs.Contains(Static.GetDeviceId()))
                        {
                            // load all synced fb id data
                            JSONArray fbIds = fullData["syncedfbid"].AsArray;
                            deviceFBRecords.Clear();
                            for (int i = 0; i < fbIds.Count; ++i)
                            {
                                SyncedFBID sfbid = JsonConvert.DeserializeObject<SyncedFBID>(fbIds[i].Value);
                                deviceFBRecords.Add(sfbid);

                                if (sfbid.deviceID.Equals(Static.GetDeviceId()))
                                {
                                    for (int j = 0; j < sfbid.syncedFBIDs.Count; ++j)
                                    {
                                        if (!syncedFBIds.Contains(sfbid.syncedFBIDs[j]))
                                        {
                                            syncedFBIds.Add(sfbid.syncedFBIDs[j]);
                                            syncedFBIdTimes.Add(sfbid.syncedFBIDTimes[j]);
                                        }
                                    }
                                }
                            }

                            if (!syncedDeviceIDs.Contains(Static.GetDeviceId()))
                            {
                                syncedDeviceIDs.Add(Static.GetDeviceId());
                                syncedDeviceIDTimes.Add(Static.CurrentTimeInSecond);
                            }
                            else
                            {
                                var index = syncedDeviceIDs.IndexOf(Static.GetDeviceId());
                                syncedDeviceIDTimes[index] = Static.CurrentTimeInSecond;
                            }

                            SetPref();

                            if (backupFirst)
                            {
                                BackupToServer(GameData.Instance.dataKeeper, GameData.Instance.questKeeper);
                            }

                            PlayerPrefs.SetInt("fbsync", 1);

                            PopupManager.Instance.Show(LocalizationKey.lb_inform.ToString(), LocalizationKey.lb_restore_asking.ToString(), PopupType.Confirm, LocalizationKey.btn_yes.ToString(), LocalizationKey.btn_no.ToString(), (answer) =>
                            {
                                if (answer)
                                {
                                    SaveDataFromServer(fullData);
                                    action.Invoke(true);
                                }
                                else
                                {
                                    if (backupFirst)
                                    {
                                        BackupToServer(GameData.Instance.dataKeeper, GameData.Instance.questKeeper);
                                    }
                                    action.Invoke(false);
                                }

                                haveUEverSyncBefore = true;
                                PlayerPrefs.SetInt("datasynced", 1);

                                haveUEverSyncFBBefore = true;
                                PlayerPrefs.SetInt("fbdatasynced", 1);
                            });
                        }
                        else
                        {
                            PopupManager.Instance.Show(LocalizationKey.lb_inform.ToString(), LocalizationKey.lb_lockdevicesync.ToString(), PopupType.Inform, LocalizationKey.btn_ok.ToString(), string.Empty);
                            action.Invoke(false);
                        }
                    }
                    else
                    {
                        Debug.Log("Data Null or You have no backup on server");

                        syncedDeviceIDs.Clear();
                        syncedDeviceIDTimes.Clear();
                        syncedDeviceIDs.Add(Static.GetDeviceId());
                        syncedDeviceIDTimes.Add(Static.CurrentTimeInSecond);

                        SetPref();

                        BackupToServer(GameData.Instance.dataKeeper, GameData.Instance.questKeeper);

                        PlayerPrefs.SetInt("fbsync", 1);

                        BackupToServer(GameData.Instance.dataKeeper, GameData.Instance.questKeeper);

                        action.Invoke(false);

                        haveUEverSyncBefore = true;
                        PlayerPrefs.SetInt("datasynced", 1);

                        haveUEverSyncFBBefore = true;
                        PlayerPrefs.SetInt("fbdatasynced", 1);
                    }
                }
                else
                {
                    Debug.Log("Response NUll or status != 0");

                    if (fbCheckTime > 0)
                    {
                        fbCheckTime--;
                        StartCoroutine(ReRequestFB(action, fbId, backupFirst));
                    }
                    else
                    {
                        thisSessionGetBackupFail = true;
                        action.Invoke(false);
                    }
                }
            }
            else
            {
                Debug.Log("Result NUll");

                if (fbCheckTime > 0)
                {
                    fbCheckTime--;
                    StartCoroutine(ReRequestFB(action, fbId, backupFirst));
                }
                else
                {
                    thisSessionGetBackupFail = true;
                    action.Invoke(false);
                }
            }
        }));
    }

    IEnumerator ReRequestFB(System.Action<bool> action, string fbId, bool backupFirst)
    {
        yield return new WaitForSeconds(0.2f);
        CheckRestoreFB(action, fbId, backupFirst);
    }

    public void CheckRestoreDeviceId(System.Action<bool> action, bool replaceData = false)
    {
        SyncData.LoadRequest req = new SyncData.LoadRequest();
        req.id = Static.GetDeviceId();
        req.deviceType = SyncData.DeviceType.ANDROID;

        StartCoroutine(Request(req, (result) =>
        {
            if (result != null)
            {
                SyncData.LoadResponse response = MsgPack.Deserialize<SyncData.LoadResponse>(result);
                if (response != null && response.status == 0)
                {
                    if (response.data != null)
                    {
                        JSONNode fullData = JSON.Parse(response.data.data);

                        syncedDeviceIDs.Clear();
                        syncedDeviceIDTimes.Clear();

                        JSONArray syncedIds = fullData["syncedids"].AsArray;
                        JSONArray syncedTimes = fullData["syncedidtimes"].AsArray;
                        for (int i = 0; i < syncedIds.Count; ++i)
                        {
                            syncedDeviceIDs.Add(syncedIds[i].Value);
                            syncedDeviceIDTimes.Add(syncedTimes[i].AsInt);
                        }

                        // load all synced fb id data
                        JSONArray fbIds = fullData["syncedfbid"].AsArray;
                        deviceFBRecords.Clear();
                        syncedFBIds.Clear();
                        syncedFBIdTimes.Clear();
                        for (int i = 0; i < fbIds.Count; ++i)
                        {
                            SyncedFBID sfbid = JsonConvert.DeserializeObject<SyncedFBID>(fbIds[i].Value);
                            deviceFBRecords.Add(sfbid);

                            if (sfbid.deviceID.Equals(Static.GetDeviceId()))
                            {
                                for (int j = 0; j < sfbid.syncedFBIDs.Count; ++j)
                                {
                                    if (!syncedFBIds.Contains(sfbid.syncedFBIDs[j]))
                                    {
                                        syncedFBIds.Add(sfbid.syncedFBIDs[j]);
                                        syncedFBIdTimes.Add(sfbid.syncedFBIDTimes[j]);
                                    }
                                }
                            }
                        }

                        SetPref();

                        if (syncedFBIds.Count > 0)
                        {
                            Debug.Log("Use fb");

                            PlayerPrefs.SetString("fbid", syncedFBIds[syncedFBIds.Count - 1]);
                            CheckRestoreFB(action, syncedFBIds[syncedFBIds.Count - 1], false);
                        }
                        else
                        {
                            Debug.Log("Use device");
                            PopupManager.Instance.Show(LocalizationKey.lb_inform.ToString(), LocalizationKey.lb_restore_asking.ToString(), PopupType.Confirm, LocalizationKey.btn_yes.ToString(), LocalizationKey.btn_no.ToString(), (answer) =>
                            {
                                if (answer)
                                {
                                    SaveDataFromServer(fullData);
                                    action.Invoke(true);
                                }
                                else
                                {
                                    action.Invoke(false);
                                }

                                haveUEverSyncBefore = true;
                                PlayerPrefs.SetInt("datasynced", 1);
                            });
                        }
                    }
                    else
                    {
                        Debug.Log("Data Null or You have no backup on server");

                        action.Invoke(false);

                        haveUEverSyncBefore = true;
                        PlayerPrefs.SetInt("datasynced", 1);
                    }
                }
                else
                {
                    Debug.Log("Response NUll or status != 0");

                    if (deviceCheckTime > 0)
                    {
                        deviceCheckTime--;
                        StartCoroutine(ReRequestDevice(action, replaceData));
                    }
                    else
                    {
                        thisSessionGetBackupFail = true;
                        action.Invoke(false);
                    }
                }
            }
            else
            {
                Debug.Log("Result NUll");

                if (deviceCheckTime > 0)
                {
                    deviceCheckTime--;
                    StartCoroutine(ReRequestDevice(action, replaceData));
                }
                else
                {
                    thisSessionGetBackupFail = true;
                    action.Invoke(false);
                }
            }
        }));
    }

    IEnumerator ReRequestDevice(System.Action<bool> action, bool replaceData)
    {
        yield return new WaitForSeconds(0.2f);
        CheckRestoreDeviceId(action, replaceData);
    }

    void SaveDataFromServer(JSONNode fullData)
    {
        GameData.Instance.InitBlankData();

        GameData.Instance.dataKeeper.SetPlayerDataFromJson(fullData["pd"].Value);
        GameData.Instance.dataKeeper.SetPlayerShipFromJson(fullData["ps"].Value);
        GameData.Instance.dataKeeper.SetPlayerProgressFromJson(fullData["pp"].Value);
        GameData.Instance.dataKeeper.SetPlayerInappFromJson(fullData["pi"].Value);
        GameData.Instance.dataKeeper.SetTrackingFromJson(fullData["t"].Value);
        GameData.Instance.dataKeeper.SetPilotTrainingFromJson(fullData["pt"].Value);

        if (!Directory.Exists(Static.strPathSavedData))
        {
            Directory.CreateDirectory(Static.strPathSavedData);
        }

        string userQuest = fullData["uq"].Value;
        SaveLoad.SaveText(Static.strPathSavedData, "uq.txt", userQuest);

        GameData.Instance.InitQuest();

        if (fullData["sd"] != null)
        {
            string shopData = fullData["sd"].Value;
            SaveLoad.SaveText(Static.strPathSavedData, "shop_data.txt", shopData);
        }

        GameData.Instance.dataKeeper.SaveAllData();
    }

    public string LastSyncFBID()
    {
        if (syncedFBIds.Count > 0)
        {
            return syncedFBIds[syncedFBIds.Count - 1];
        }

        return string.Empty;
    }

    public bool AbleToLoginFB(string fbId)
    {
        for (int i = syncedFBIds.Count - 1; i >= 0; --i)
        {
            // expired in 30 days fb id
            if (Static.CurrentTimeInSecond - syncedFBIdTimes[i] > 30 * 24 * 60 * 60)
            {
                syncedFBIds.RemoveAt(i);
                syncedFBIdTimes.RemoveAt(i);
            }
        }

        if (syncedFBIds.Count < maxSyncFB || syncedFBIds.Contains(fbId))
        {
            if (syncedFBIds.Contains(fbId))
            {
                var index = syncedFBIds.IndexOf(fbId);
                syncedFBIdTimes[index] = Static.CurrentTimeInSecond;
            }
            else
            {
                syncedFBIds.Add(fbId);
                syncedFBIdTimes.Add(Static.CurrentTimeInSecond);
            }
            
            SetPref();
            return true;
        }

        PopupManager.Instance.Show(LocalizationKey.lb_inform.ToString(), LocalizationKey.lb_lockfbsync.ToString(), PopupType.Inform, LocalizationKey.btn_ok.ToString(), string.Empty);

        return false;
    }

    void SetPref()
    {
        PlayerPrefs.SetInt("synccount", syncedDeviceIDs.Count);
        for (int i = 0; i < syncedDeviceIDs.Count; ++i)
        {
            PlayerPrefs.SetString("sync" + i, syncedDeviceIDs[i]);
            PlayerPrefs.SetInt("synctime" + i, syncedDeviceIDTimes[i]);
        }

        PlayerPrefs.SetInt("syncfbcount", syncedFBIds.Count);
        for (int i = 0; i < syncedFBIds.Count; ++i)
        {
            PlayerPrefs.SetString("syncfb" + i, syncedFBIds[i]);
            PlayerPrefs.SetInt("syncfbtime" + i, syncedFBIdTimes[i]);
        }

        PlayerPrefs.SetInt("syncdevicefbidcount", deviceFBRecords.Count);

        bool entryExists = false;
        for (int i = 0; i < deviceFBRecords.Count; ++i)
        {
            if (deviceFBRecords[i].deviceID.Equals(Static.GetDeviceId()))
            {
                entryExists = true;
                deviceFBRecords[i].syncedFBIDs = new List<string>(syncedFBIds);
                deviceFBRecords[i].syncedFBIDTimes = new List<int>(syncedFBIdTimes);
                break;
            }
        }

        if (!entryExists)
        {
            SyncedFBID sfbid = new SyncedFBID();
            sfbid.deviceID = Static.GetDeviceId();
            sfbid.syncedFBIDs = new List<string>(syncedFBIds);
            sfbid.syncedFBIDTimes = new List<int>(syncedFBIdTimes);
            deviceFBRecords.Add(sfbid);
        }

        for (int i = 0; i < deviceFBRecords.Count; ++i)
        {
            string json = JsonConvert.SerializeObject(deviceFBRecords[i]);
            PlayerPrefs.SetString("syncdevicefbid" + i, json);
        }
    }

    SyncData.DeviceType deviceType
    {
        get
        {
            if (PlayerPrefs.GetInt("fbsync", 0).Equals(1))
            {
                return SyncData.DeviceType.FACEBOOK;
            }
            else
            {
                return SyncData.DeviceType.ANDROID;
            }
        }
    }

    string myId
    {
        get
        {
            if (PlayerPrefs.GetInt("fbsync", 0).Equals(1))
            {
                return PlayerPrefs.GetString("fbid");
            }
            else
            {
                return Static.GetDeviceId();
            }
        }
    }

    bool MyBackupTime()
    {
        if (syncedDeviceIDs.Contains(Static.GetDeviceId()))
        {
            var index = syncedDeviceIDs.IndexOf(Static.GetDeviceId());
            syncedDeviceIDTimes[index] = Static.CurrentTimeInSecond;
        }

        if (deviceType.Equals(SyncData.DeviceType.FACEBOOK) && syncedFBIds.Contains(PlayerPrefs.GetString("fbid")))
        {
            var index = syncedFBIds.IndexOf(PlayerPrefs.GetString("fbid"));
            syncedFBIdTimes[index] = Static.CurrentTimeInSecond;
        }

        return true;
    }

    #region Backup
    void BackupToServer(DataKeeper dataKeeper, QuestKeeper questKeeper)
    {
        MyBackupTime();

        JSONArray allDeviceIds = new JSONArray();
        JSONArray allDeviceIdTimes = new JSONArray();
        for (int i = 0; i < syncedDeviceIDs.Count; ++i)
        {
            allDeviceIds.Add(syncedDeviceIDs[i]);
            allDeviceIdTimes.Add(syncedDeviceIDTimes[i]);
        }

        JSONArray allFBIds = new JSONArray();
        for (int i = 0; i < deviceFBRecords.Count; ++i)
        {
            allFBIds.Add(JsonConvert.SerializeObject(deviceFBRecords[i]));
        }

        string PlayerDataJson = dataKeeper.GetPlayerDataJson();
        string PlayerShipJson = dataKeeper.GetPlayerShipJson();
        string PlayerProgressJson = dataKeeper.GetPlayerProgressJson();
        string PlayerInappJson = dataKeeper.GetPlayerInappJson();
        string TrackingJson = dataKeeper.GetTrackingJson();
        string PilotTrainingJson = dataKeeper.GetPilotTrainingJson();
        string UserQuestJson = questKeeper.GetQuestJson();

        JSONNode fullData = new JSONObject();

        fullData.Add("syncedids", allDeviceIds);
        fullData.Add("syncedidtimes", allDeviceIdTimes);
        fullData.Add("syncedfbid", allFBIds);

        fullData.Add("pd", PlayerDataJson);
        fullData.Add("ps", PlayerShipJson);
        fullData.Add("pp", PlayerProgressJson);
        fullData.Add("pi", PlayerInappJson);
        fullData.Add("t", TrackingJson);
        fullData.Add("pt", PilotTrainingJson);
        fullData.Add("uq", UserQuestJson);

        if (File.Exists(Static.strPathSavedData + "shop_data.txt"))
        {
            fullData.Add("sd", SaveLoad.LoadText(Static.strPathSavedData, "shop_data.txt"));
        }

        SyncData.SaveRequest req = new SyncData.SaveRequest();
        req.data = new SyncData.SaveData(myId, fullData.ToString());
        req.deviceType = deviceType;

        StartCoroutine(Request(req, (result) =>
        {
            if (result != null)
            {
                SyncData.SaveResponse response = MsgPack.Deserialize<SyncData.SaveResponse>(result);
                if (response != null)
                {
                    Debug.Log("Backup response status: " + response.status);

                    Debug.Log("Backup Done with id " + req.data.id + " DeviceType " + deviceType.ToString());
                }
                else
                {
                    Debug.Log("Backup response null");
                }
            }
            else
            {
                Debug.Log("Result Null");
            }
        }));
    }

    void RestoreFromServer(System.Action<JSONNode> action)
    {
        SyncData.LoadRequest req = new SyncData.LoadRequest();
        req.id = myId;
        req.deviceType = deviceType;

        StartCoroutine(Request(req, (result) =>
        {
            if (result != null)
            {
                SyncData.LoadResponse response = MsgPack.Deserialize<SyncData.LoadResponse>(result);
                if (response != null && response.data != null)
                {
                    JSONNode fullData = JSON.Parse(response.data.data);
                    if (action != null)
                    {
                        action(fullData);
                    }
                }
                else
                {
                    Debug.Log("Response or Data Null");
                    action(null);
                }
            }
            else
            {
                Debug.Log("Result NUll");
                action(null);
            }
        }));
    }
    #endregion

    #region Request
    IEnumerator Request<T>(T req, System.Action<MemoryStream> callback)
    {
        using (UnityWebRequest w = new UnityWebRequest(url, "POST"))
        {
            w.timeout = 3;

            MemoryStream stream = new MemoryStream();
            MsgPack.Serialize(req, stream, GameDevWare.Serialization.SerializationOptions.SuppressTypeInformation);
            var bytes = stream.ToArray();

            w.uploadHandler = new UploadHandlerRaw(bytes);
            w.downloadHandler = new DownloadHandlerBuffer();
            w.SetRequestHeader("Content-Type", "application/json");

            yield return w.SendWebRequest();

            if (w.isNetworkError || w.isHttpError)
            {
                print("Request Failed with error: " + w.error);
                callback(null);
            }
            else
            {
                print("Request Successful");
                byte[] data = w.downloadHandler.data;
                if (data.Length > 0)
                {
                    MemoryStream inputStream = new MemoryStream(data);
                    callback(inputStream);
                }
                else
                {
                    callback(null);
                }
            }
        }
    }
    #endregion
}
