/*
 * Wraps the Facebook SDK in one persistent component that initializes the SDK on focus, logs in,
 * and keeps the player's name, id and avatar. That identity is cached in PlayerPrefs ("fbname",
 * "fbid") and in an avatar.png under Static.strPathSavedData, and InitCallback reloads it before
 * asking the Graph API for fresh values. Login stores a callback that AuthCallback later invokes
 * with the outcome, after SyncDataManager decides whether this account may be used. GetUserName
 * and GetAvatar answer from memory unless told to refresh. Logout clears all three caches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using UnityEngine.UI;
using System.IO;
using System;
using UnityEngine.Networking;

public class FBManager : MonoBehaviour {
    private static FBManager instance;
    [SerializeField]
    private Sprite myAvatar;
    private string myName = string.Empty;
    private string myId = string.Empty;
    private Action<bool> loginDone;
    private static Action<bool> ahd;
    public static FBManager Instance {
        get {
            return instance;
        }
    }
    public bool isLoggedIn {
        get {
            return FB.IsLoggedIn;
        }
    }
    public string myFacebookId {
        get {
            return myId;
        }
    }
    /// <summary>
    /// The first instance wins and survives scene loads; any later copy destroys its own
    /// GameObject.
    /// </summary>
    void Awake() {
        if (instance) {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        instance = this;
    }
    // Start is called before the first frame update
    void Start() {

    }
    /// <summary>
    /// Runs on every focus gain, so Init is retried until it succeeds; after that only ActivateApp
    /// is called.
    /// </summary>
    void OnApplicationFocus(bool focus) {
        if (focus) {
            if (FB.IsInitialized) {
                Debug.Log("Initialized the Facebook SDK");
                FB.ActivateApp();
            } else {
                FB.Init(InitCallback, OnHideUnity);
            }
        }
    }
    /// <summary>
    /// The cached identity is used only when both "fbid" and "fbname" are non-empty, so a
    /// half-cleared cache is ignored. If the user is logged in, both values are then refetched with
    /// refresh = true, bypassing the in-memory copies just loaded.
    /// </summary>
    private void InitCallback() {
        if (FB.IsInitialized) {
            Debug.Log("Initialized the Facebook SDK");
            FB.ActivateApp();
            if (PlayerPrefs.GetString("fbid", string.Empty) != string.Empty && PlayerPrefs.GetString("fbname", string.Empty) != string.Empty) {
                myName = PlayerPrefs.GetString("fbname");
                myId = PlayerPrefs.GetString("fbid");
                if (File.Exists(Static.strPathSavedData + "avatar.png")) {
                    // The 100x100 size is only a starting size; LoadImage resizes the texture to
                    // the stored PNG.
                    Texture2D tex2D = new Texture2D(100, 100);
                    tex2D.LoadImage(System.IO.File.ReadAllBytes(Static.strPathSavedData + "avatar.png"));
                    tex2D.Apply();
                    myAvatar = Sprite.Create(tex2D, new Rect(0, 0, tex2D.width, tex2D.height), new Vector2(0.5f, 0.5f));
                }
            }
            if (FB.IsLoggedIn) {
                Debug.Log("FB Logged in during Init");
                GetUserName(null, true);
                GetAvatar(null, true);
            } else {
                Debug.Log("FB NOT Logged in during Init");
            }
        } else {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }
    /// <summary>
    /// Freezes game time while the SDK hides Unity and restores normal speed when the game is shown
    /// again.
    /// </summary>
    private void OnHideUnity(bool isGameShown) {
        if (!isGameShown) {
            Time.timeScale = 0;
        } else {
            Time.timeScale = 1;
        }
    }
    private void AutoLogin() {
        List<string> permissions = new List<string>() { "public_profile", "email" };
        FB.LogInWithReadPermissions(permissions, result => {
            if (FB.IsLoggedIn) {
                GetUserName(null, true);
                GetAvatar(null, true);
            }
        });
    }
    /// <summary>
    /// The callback is kept in one field, so a second Login before the first finishes replaces the
    /// first caller's callback.
    /// </summary>
    public void Login(Action<bool> action) {
        List<string> permissions = new List<string>() { "public_profile", "email" };
        FB.LogInWithReadPermissions(permissions, AuthCallback);
        loginDone = action;
    }
    public void Logout() {
        FB.LogOut();
        myName = string.Empty;
        myId = string.Empty;
        myAvatar = null;
        PlayerPrefs.SetString("fbname", string.Empty);
        PlayerPrefs.SetString("fbid", string.Empty);
        File.Delete(Static.strPathSavedData + "avatar.png");
    }
    /// <summary>
    /// Has three outcomes. Not logged in reports false. An id equal to SyncDataManager's last
    /// synced id is stored and reports true. A different id is stored and reports true only if
    /// AbleToLoginFB allows it, and on a first-ever Facebook sync a restore is offered that
    /// restarts the scene when server data is chosen. If refused, the SDK is logged out again and
    /// the callback gets false.
    /// </summary>
    void AuthCallback(ILoginResult result) {
        if (FB.IsLoggedIn) {
            // AccessToken class will have session details
            var aToken = AccessToken.CurrentAccessToken;
            Debug.Log("FB Id: " + aToken.UserId);
            if (aToken.UserId != SyncDataManager.Instance.LastSyncFBID()) {
                    if (SyncDataManager.Instance.AbleToLoginFB(aToken.UserId)) {
                        PlayerPrefs.SetString("fbid", aToken.UserId);
                        loginDone(true);
                    if (!SyncDataManager.Instance.HaveUEverSyncFBBefore) {
                        SyncDataManager.Instance.CheckRestoreFB((useServerData) => {
                            if (useServerData) {
                                FaderScene.Instance.RestartScene();
                            }
                        }, aToken.UserId, true);
                    }
                    } else {
                        FB.LogOut();
                        loginDone(false);
                    }
            } else {
                PlayerPrefs.SetString("fbid", aToken.UserId);
                loginDone(true);
            }
        } else {
            Debug.Log("User cancelled login");
            loginDone(false);
        }
    }
    /// <summary>
    /// When neither a cached name nor a login exists, it returns without ever calling action.
    /// Otherwise the response's "name" and "id" become the cached values and are written to
    /// PlayerPrefs after the callback runs.
    /// </summary>
    public void GetUserName(Action<string> action, bool refresh = false) {
        if (!refresh && myName != string.Empty) {
            if (action != null) {
                action(myName);
            }
            return;
        }
        if (!FB.IsLoggedIn) {
            return;
        }
        FB.API("me?field=name", HttpMethod.GET, result => {
            myName = ((IDictionary)result.ResultDictionary)["name"].ToString();
            myId = ((IDictionary)result.ResultDictionary)["id"].ToString();
            if (action != null) {
                action(myName);
            }
            PlayerPrefs.SetString("fbname", myName);
            PlayerPrefs.SetString("fbid", myId);
        });
    }
    /// <summary>
    /// The fetched texture replaces the cached sprite and is saved as avatar.png, which
    /// InitCallback reads on the next launch.
    /// </summary>
    public void GetAvatar(Action<Sprite> action, bool refresh = false) {
        if (!refresh && myAvatar != null) {
            if (action != null) {
                action(myAvatar);
            }
            return;
        }
        if (!FB.IsLoggedIn) {
            return;
        }
        FB.API("me/picture?type=large", HttpMethod.GET, result => {
            Texture2D texture = result.Texture;
            myAvatar = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            if (action != null) {
                action(myAvatar);
            }
            File.WriteAllBytes(Static.strPathSavedData + "avatar.png", texture.EncodeToPNG());
        }
        );
    }
    /// <summary>
    /// Must be run through StartCoroutine. On a network or HTTP error only the error is logged and
    /// action is never called.
    /// </summary>
    public IEnumerator GetImage(string url, Action<Sprite> action) {
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError) {
            Debug.Log(www.error);
        } else {
            DownloadHandlerTexture downloadImage = (DownloadHandlerTexture)www.downloadHandler;
            Texture2D texture = downloadImage.texture;
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            action(sprite);
        }
    }
}
