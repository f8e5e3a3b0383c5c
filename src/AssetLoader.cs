/*
 * Runs once as a persistent singleton and decides whether level data and difficulty-scaling data
 * come from downloaded asset bundles or from built-in resources. Init reads the saved versions,
 * checks for a network connection and, when offline, loads local data straight away. When online,
 * it makes sure Firebase is ready (CheckFireBase), then fetches Remote Config
 * (CheckBundleWhenNetworkOn), which starts CheckBundleVersion. That method compares remote
 * versions with the saved ones, downloads newer bundles through GetAssetBundle, and saves their
 * version and URL, or falls back to the local loaders. Each finished path initializes quests and
 * sets isUpdated and isLoaded.
 */
using System.Collections;
using Firebase;
using Firebase.RemoteConfig;
using UnityEngine;
using UnityEngine.Networking;
using Firebase.Analytics;
using System;

public class AssetLoader : MonoBehaviour
{
    /// <summary>
    /// The enum name of each key, through ToString(), serves both as the Remote Config parameter
    /// name and as the PlayerPrefs key.
    /// </summary>
    private  VersionConfigKey configKeyLevelDataURL = VersionConfigKey.leveldata_url;
    private  VersionConfigKey configKeyDifficultScalingVersion = VersionConfigKey.difficult_scaling_version;
    private  VersionConfigKey configKeyDifficultScalingURL = VersionConfigKey.difficult_scaling_url;
    private  VersionConfigKey configKeyEnemyVersion = VersionConfigKey.enemy_version;
    private  VersionConfigKey configKeyDifficultVersion = VersionConfigKey.difficult_version;
    /// <summary>
    /// With no initializer this holds the enum default 0, which is leveldata_version, so its
    /// ToString() is "leveldata_version".
    /// </summary>
    private VersionConfigKey configKeyLevelDataVersion;

    /// <summary>
    /// These member names are the exact strings that are looked up, so renaming a member changes
    /// which remote parameter or saved preference is read.
    /// </summary>
    private enum VersionConfigKey
    {
        leveldata_version,
        difficult_scaling_version,
        leveldata_url,
        difficult_scaling_url,
        enemy_version,
        difficult_version,
        leveldata_version_ios,
        difficult_scaling_version_ios,
        leveldata_url_ios,
        difficult_scaling_url_ios,
        enemy_version_ios,
        difficult_version_ios
    }

    /// <summary>
    /// Set by the first instance to reach Awake; any later copy destroys its own GameObject.
    /// </summary>
    private static AssetLoader instance;

    public static AssetLoader Instance => instance;

    /// <summary>
    /// Remote level and scaling versions are only adopted while the remote enemy_version and
    /// difficult_version are not above these two values.
    /// </summary>
    private const int enemyVersion = 1;
    private const int difficultVersion = 1;
    /// <summary>
    /// Version of the built-in level data; a saved version above 10 means a downloaded bundle was
    /// adopted earlier.
    /// </summary>
    private const int defaultLevelDataVersion = 10;
    private const int defaultDifficultVersion = 1;
    public int leveldata_version;
    public int difficult_scaling_version;
    /// <summary>
    /// isLoaded and isUpdated become true at the end of each load path; firebaseChecked becomes
    /// true once the dependency check finishes, whether or not Firebase is available.
    /// </summary>
    public bool isLoaded = false;
    public bool isUpdated = false;
    public bool firebaseChecked = false;

    /// <summary>
    /// The survivor is marked DontDestroyOnLoad and only it calls GameData.WakeUP, so a duplicate
    /// never touches GameData.
    /// </summary>
    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
        instance = this;
        GameData.Instance.WakeUP();
    }

    private void Start()
    {
        StartCoroutine(Init());
    }

    private IEnumerator Init()
    {
        GameData.Instance.Init();
        // On a first run with no saved keys, this gives leveldata_version 10 and
        // difficult_scaling_version 1.
        leveldata_version = PlayerPrefs.GetInt(configKeyLevelDataVersion.ToString(),
                                                defaultLevelDataVersion);
        difficult_scaling_version = PlayerPrefs.GetInt(configKeyDifficultScalingVersion.ToString(),
                                                defaultDifficultVersion);

        bool hasInternet = false;
        // A coroutine cannot return a value, so the result is written to a local variable through
        // the callback; yielding here makes sure it is set before the branch below.
        yield return StartCoroutine(CheckInternetConnection((result) =>
        {
            hasInternet = result;
        }));

        if (hasInternet)
        {
            // When Firebase is already ready, the dependency check is skipped and Remote Config is
            // fetched at once.
            if (GameData.Instance.firebaseReady)
            {
                CheckBundleWhenNetworkOn();
            }
            else
            {
                CheckFireBase();
            }
        }
        else
        {
            yield return StartCoroutine(GetLevelDataAssetLocal());
            yield return StartCoroutine(GetDifficulScalingAssetLocal());

            GameData.Instance.InitDataQuest();
            isUpdated = true;
            isLoaded = true;


            // The "00" format pads to two digits, so the defaults give "lb10" and "ds01".
            FirebaseAnalytics.SetUserProperty("test_type", "lb" + leveldata_version.ToString("00"));
            FirebaseAnalytics.SetUserProperty("test_type_ds", "ds" + difficult_scaling_version.ToString("00"));
        }
        yield return null;
    }

    /// <summary>
    /// Returns null when the resource is missing or is not of type T, because of the as cast.
    /// </summary>
    public static T Load<T>(string path) where T : class
    {
        return Resources.Load(path) as T;
    }

    private void CheckBundleWhenNetworkOn()
    {
        //fetch data from firebase remote config
        FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero).ContinueWith(task =>
        {
            if (!task.IsCompleted)
            {
                Debug.Log("Failed: " + task.Exception);
            }
            else
            {
                Debug.LogFormat("Fetched firebase remote config");
                // Activation makes the fetched values visible to GetValue, so it has to come
                // before CheckBundleVersion, which reads them.
                FirebaseRemoteConfig.ActivateFetched();

                StartCoroutine(CheckBundleVersion());

                // If the value does not parse, the error is logged and the saved A/B value is left
                // unchanged.
                try
                {
                    PlayerPrefs.SetInt(Static.abtestingKey, int.Parse(FirebaseRemoteConfig.GetValue(Static.abtestingKey).StringValue));
                    FirebaseAnalytics.SetUserProperty("test_type_eco", "mobhp_" + FirebaseRemoteConfig.GetValue(Static.abtestingKey).StringValue);
                }
                catch (Exception e)
                {
                    Debug.Log("ABTestingError: " + e.Message);
                }
            }
        });
    }
    /// <summary>
    /// Example: with build enemyVersion 1, a remote enemy_version of 2 leaves levelDataVersion at
    /// the saved value, so nothing is downloaded. If the remote enemy_version is 1 and
    /// leveldata_version is 12 while 10 is saved, bundle version 12 is downloaded from
    /// leveldata_url.
    /// </summary>
    private IEnumerator CheckBundleVersion()
    {
        #region Check leveldata version
            int fbEnemyVersion;

        fbEnemyVersion = int.Parse(FirebaseRemoteConfig.GetValue(configKeyEnemyVersion.ToString()).StringValue);
        

        // init value default in case value in firebase not set
        int levelDataVersion = leveldata_version;

        if (enemyVersion >= fbEnemyVersion)
        {
            //update level version from firebase
            levelDataVersion = int.Parse(FirebaseRemoteConfig.GetValue(configKeyLevelDataVersion.ToString()).StringValue);
        }
        // Only a strictly higher version triggers a download; an equal or lower remote version
        // keeps the current data.
        if (leveldata_version < levelDataVersion)
        {
            string levelDataURL = FirebaseRemoteConfig.GetValue(configKeyLevelDataURL.ToString()).StringValue;

            AssetBundle bundle = null;
            yield return StartCoroutine(GetAssetBundle(levelDataURL, levelDataVersion, (result) => bundle = result));
            if (bundle)
            {
                GameData.Instance.LoadLevelDataFromBundle(bundle);

                leveldata_version = levelDataVersion;

                // Saving both the version and the URL lets later runs, including offline ones,
                // reload this bundle through GetLevelDataAssetLocal.
                PlayerPrefs.SetInt(configKeyLevelDataVersion.ToString(), levelDataVersion);
                PlayerPrefs.SetString(configKeyLevelDataURL.ToString(), levelDataURL);

                // Unload(false) frees the bundle but keeps the assets already loaded from it, so
                // the data handed to GameData stays valid.
                bundle.Unload(false);
                Debug.Log(levelDataURL + " succeed");
            }
            else
            {
                Debug.Log(levelDataURL + " false");
                // After a failed download, the local loader may still reload a previously saved
                // bundle or fall back to the built-in data.
                yield return StartCoroutine(GetLevelDataAssetLocal());
            }
        }
        else
        {
            // The local load runs only while nothing is loaded yet, so data that is already in
            // memory is not loaded twice.
            if (!isLoaded)
            {
                yield return StartCoroutine(GetLevelDataAssetLocal());
            }
        }
        #endregion

        #region Check difficult scaling version
        int fbDifficultVersion = int.Parse(FirebaseRemoteConfig.GetValue(configKeyDifficultVersion.ToString()).StringValue);

        int difficultScalingVersion = difficult_scaling_version;
        // Same gate as for level data: the remote scaling version is used only when the remote
        // difficult_version is at most 1.
        if (difficultVersion >= fbDifficultVersion)
        {
            difficultScalingVersion = int.Parse(FirebaseRemoteConfig.GetValue(configKeyDifficultScalingVersion.ToString()).StringValue);
        }

        if (difficult_scaling_version < difficultScalingVersion)
        {
            string difficultScalingURL = FirebaseRemoteConfig.GetValue(configKeyDifficultScalingURL.ToString()).StringValue;

            AssetBundle bundle = null;
            yield return StartCoroutine(GetAssetBundle(difficultScalingURL, difficultScalingVersion, (result) => bundle = result));
            if (bundle)
            {
                GameData.Instance.LoadDifficultDataFromBundle(bundle);

                difficult_scaling_version = difficultScalingVersion;

                PlayerPrefs.SetInt(configKeyDifficultScalingVersion.ToString(), difficultScalingVersion);
                PlayerPrefs.SetString(configKeyDifficultScalingURL.ToString(), difficultScalingURL);

                bundle.Unload(false);
                Debug.Log(difficultScalingURL + " succeed");
            }
            else
            {
                yield return StartCoroutine(GetDifficulScalingAssetLocal());
            }
        }
        else
        {
            if (!isLoaded)
            {
                yield return StartCoroutine(GetDifficulScalingAssetLocal());
            }
        }
        #endregion
        FirebaseAnalytics.SetUserProperty("test_type", "lb" + leveldata_version.ToString("00"));
        FirebaseAnalytics.SetUserProperty("test_type_ds", "ds" + difficult_scaling_version.ToString("00"));

        // On a first sync, the callback decides: when server data is restored, quest
        // initialization and backup are skipped. The flags are set only once the callback runs.
        if (!SyncDataManager.Instance.HaveUEverSyncBefore)
        {
            SyncDataManager.Instance.CheckRestoreDeviceId((useServerData) =>
            {
                if (!useServerData)
                {
                    GameData.Instance.InitDataQuest();
                    SyncDataManager.Instance.BackupData();
                }
                isUpdated = true;
                isLoaded = true;
            }, false);
        }
        else
        {
            GameData.Instance.InitDataQuest();
            SyncDataManager.Instance.BackupData();
            isUpdated = true;
            isLoaded = true;
        }
    }

    /// <summary>
    /// Passing the version makes Unity cache the bundle by URL and version, so raising the version
    /// forces a new download instead of reusing an older cached copy. The callback receives null on
    /// a network or HTTP error.
    /// </summary>
    IEnumerator GetAssetBundle(string url, int version, System.Action<AssetBundle> action)
    {
        // fix loi version cu bi cache neu ko tang version
        UnityWebRequest www = UnityWebRequest.GetAssetBundle(url, (uint)version, 0);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError) {
            Debug.Log(www.error);
            action.Invoke(null);
        }
        else {
            // Get downloaded asset bundle
            AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(www);
            action.Invoke(bundle);
        }
    }

    //local
    IEnumerator GetLevelDataAssetLocal()
    {
        // Example: a saved version of 12 with a saved URL reloads bundle version 12, which can
        // come from Unity's cache without a network. A version of 10 loads the built-in data.
        if(PlayerPrefs.HasKey(configKeyLevelDataURL.ToString()) && leveldata_version > defaultLevelDataVersion)
        {
            yield return StartCoroutine(GetAssetBundle(PlayerPrefs.GetString(configKeyLevelDataURL.ToString()), 
                                                        leveldata_version, (result) => {
                                                            if(result)
                                                            {
                                                                GameData.Instance.LoadLevelDataFromBundle(result);
                                                            }
                                                            else
                                                            {
                                                                GameData.Instance.LoadLevelData();
                                                            }

                }));
        }
        else
        {
            GameData.Instance.LoadLevelData();
        }
    }

    //local
    IEnumerator GetDifficulScalingAssetLocal()
    {
        // The saved scaling version has to be above difficultVersion (1) before the saved URL is
        // tried.
        if (PlayerPrefs.HasKey(configKeyDifficultScalingURL.ToString()) && difficult_scaling_version > difficultVersion)
        {
            yield return StartCoroutine(GetAssetBundle(PlayerPrefs.GetString(configKeyDifficultScalingURL.ToString()),
                                                        difficult_scaling_version, (result) =>
                                                        {
                                                            if (result)
                                                            {
                                                                GameData.Instance.LoadDifficultDataFromBundle(result);
                                                            }
                                                            else
                                                            {
                                                                GameData.Instance.LoadDifficultScaling();
                                                            }

                                                        }));
        }
        else
        {
            GameData.Instance.LoadDifficultScaling();
        }
    }

    /// <summary>
    /// firebaseChecked is reset so callers can wait for this check again. On Available, the app is
    /// stored in GameData, the Remote Config fetch starts and messaging is initialized; any other
    /// status is only logged.
    /// </summary>
    private void CheckFireBase()
    {
        firebaseChecked = false;
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
            DependencyStatus dependencyStatus = task.Result;
            if (dependencyStatus == DependencyStatus.Available)
            {
                Debug.Log("Firebase Ready");
                firebaseChecked = true;
                GameData.Instance.firebaseReady = true;
                GameData.Instance.firebaseApp = FirebaseApp.DefaultInstance;

                CheckBundleWhenNetworkOn();
                NotificationManager.Instance.InitializeFirebaseCM();
            }
            else
            {
                Debug.LogError(System.String.Format(
                    "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                firebaseChecked = true;
            }
        });
    }

    /// <summary>
    /// Any network or HTTP error within the 2-second timeout reports false to the callback; a
    /// successful response reports true.
    /// </summary>
    IEnumerator CheckInternetConnection(System.Action<bool> action)
    {
        UnityWebRequest www = UnityWebRequest.Get("https://www.google.com/");
        www.timeout = 2;
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            action.Invoke(false);
        }
        else
        {
            action.Invoke(true);
        }
    }
    /// <summary>
    /// The callback receives the response body only on success; on an error it is only logged.
    /// </summary>
    IEnumerator GetText(string url, System.Action<string> action)
    {
        UnityWebRequest www = UnityWebRequest.Get(url);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            action.Invoke(www.downloadHandler.text);
        }
    }
}
