/*
 * Fades a full-screen texture over the game and changes scenes behind it, on one object kept
 * across scene loads. GotoScreen fades to opaque and saves all data. It then waits for the fade to
 * finish, loads the scene chosen from curScreen, waits 0.2 s and fades back out. GotoScreenNow
 * loads at once, with no fade and no save. OnGUI draws the overlay and moves alpha on each call,
 * and CheckFadeFinish sets isFinishFade, which DelayChangeScene waits on; LoadingController also
 * reads curScreen to pick its target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FaderScene : MonoBehaviour
{
    private static FaderScene instance;

    /// <summary>
    /// GUI.depth value; lower depths draw on top of other OnGUI content.
    /// </summary>
    private int drawDepth = -1000;
    private float alpha = 0.0f;
    private int fadeDir = 1;
    private bool isFade;

    /// <summary>
    /// Alpha change per second; at 0.8, a full 0→1 fade takes 1 / 0.8 = 1.25 s.
    /// </summary>
    public float fadeSpeed = 0.8f;

    public Texture2D fadeOutTexture;

    /// <summary>
    /// The screen being moved to. GotoScreen and GotoScreenNow set it, and RestartScene and
    /// LoadingController read it.
    /// </summary>
    [HideInInspector]
    public SCREEN_NAME curScreen;

    /// <summary>
    /// Seconds between loading the new scene and starting the fade-out.
    /// </summary>
    private float delayChangeStatus = 0.2f;

    private bool isFadeIn;
    private bool isFadeOut;
    private bool isFinishFade;

    public static FaderScene Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void OnGUI()
    {
        if (isFade)
        {
            // Each call steps alpha by fadeDir × fadeSpeed × deltaTime and clamps it to 0–1. Unity
            // can call OnGUI more than once per frame, once per GUI event, and each call takes a
            // step.
            alpha += fadeDir * fadeSpeed * Time.deltaTime;
            alpha = Mathf.Clamp01(alpha);
            GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, alpha);
            GUI.depth = drawDepth;
            // Scales the texture to the screen height while keeping its aspect ratio, then shifts
            // it left by half the overflow. Example: a 1920×1080 texture on a 1024×768 screen gets
            // width 1920×768/1080 = 1365 (integer division) and offset −170, so the screen shows
            // the middle.
            int newWidth = fadeOutTexture.width * Screen.height / fadeOutTexture.height;
            int offset = (newWidth - Screen.width) / 2;
            if (offset > 0)
            {
                offset = -offset;
            }
            GUI.DrawTexture(new Rect(offset, 0, newWidth, Screen.height), fadeOutTexture);
            CheckFadeFinish();
        }
    }

    /// <summary>
    /// A fade-in ends at alpha 1 and any other fade ends at alpha 0. The fade-in branch also clears
    /// the flag while alpha is below 1.
    /// </summary>
    void CheckFadeFinish()
    {
        if (isFadeIn)
        {
            if (alpha >= 1)
            {
                isFinishFade = true;
            }
            else
            {
                isFinishFade = false;
            }
        }
        else
        {
            if (alpha <= 0)
            {
                isFinishFade = true;
            }
        }
    }

    IEnumerator GotoCampaign()
    {
        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene("LevelMap");
        yield break;
    }

    /// <summary>
    /// Starts a fade to opaque from fully clear; BeginFadeOut is its mirror, starting from fully
    /// opaque.
    /// </summary>
    void BeginFadeIn()
    {
        isFade = true;
        alpha = 0;
        fadeDir = 1;
        isFadeIn = true;
        isFadeOut = false;
        isFinishFade = false;
    }

    void BeginFadeOut()
    {
        isFade = true;
        alpha = 1;
        fadeDir = -1;
        isFadeOut = true;
        isFadeIn = false;
        isFinishFade = false;
    }

    /// <summary>
    /// Like BeginFadeIn, but keeps the current alpha, so the fade continues from wherever the
    /// overlay is.
    /// </summary>
    void FadeInNow()
    {
        isFade = true;
        fadeDir = 1;
        isFadeIn = true;
        isFadeOut = false;
        isFinishFade = false;
    }

    /// <summary>
    /// Fades down from the current alpha; DelayChangeScene uses it after a scene load, when alpha
    /// has reached 1.
    /// </summary>
    void FadeOutNow()
    {
        isFade = true;
        fadeDir = -1;
        isFadeOut = true;
        isFadeIn = false;
        isFinishFade = false;
    }

    void SetFadeDir(int fadeDir)
    {
        this.fadeDir = fadeDir;
    }

    public void RestartScene()
    {
        GotoScreen(curScreen);
    }

    /// <summary>
    /// Saves all data before the scene changes. The load waits in DelayChangeScene until the fade
    /// to opaque has finished, not for a fixed time.
    /// </summary>
    public void GotoScreen(SCREEN_NAME screenName)
    {
        curScreen = screenName;
        BeginFadeIn();
        GameData.Instance.dataKeeper.SaveAllData();
        StartCoroutine(DelayChangeScene());
    }
    
    /// <summary>
    /// Loads synchronously at once, with no fade and no save. Here PLAY and ENDLESSPLAY go straight
    /// to SceneInGame, while GotoScreen routes them through LoadingScene.
    /// </summary>
    public void GotoScreenNow(SCREEN_NAME screenName)
    {
        curScreen = screenName;
        string sceneToLoad = string.Empty;
        switch (curScreen)
        {
            case SCREEN_NAME.HOME:
                sceneToLoad = "HomeScene";
                break;
            case SCREEN_NAME.PLAY:
                sceneToLoad = "SceneInGame";
                break;
            case SCREEN_NAME.LEVELMAP:
                sceneToLoad = "HomeScene";
                UIPlayerInfor.Instance.IsAtlevelMap = true;
                break;
            case SCREEN_NAME.GACHA:
                sceneToLoad = "GachaScene";
                break;
            case SCREEN_NAME.ENDLESSPLAY:
                sceneToLoad = "SceneInGame";
                break;
            case SCREEN_NAME.TESTSHIP:
                sceneToLoad = "SceneTestShip";
                break;
            default:
                sceneToLoad = "HomeScene";
                break;
        }
        SceneManager.LoadScene(sceneToLoad);
    }
    

    /// <summary>
    /// Waits for the fade-in to report finished, then loads the scene; this object survives the
    /// load through DontDestroyOnLoad. It then waits delayChangeStatus and fades out from the
    /// current alpha.
    /// </summary>
    IEnumerator DelayChangeScene()
    {
        yield return new WaitUntil(() => isFinishFade);
        SceneManager.LoadScene(GetScreenToGo());
        yield return new WaitForSeconds(delayChangeStatus);
        FadeOutNow();
    }

    /// <summary>
    /// Maps curScreen to a scene name. Choosing LEVELMAP also sets UIPlayerInfor.IsAtlevelMap, so
    /// calling this method has that side effect. Screens not listed fall back to HomeScene.
    /// </summary>
    string GetScreenToGo()
    {
        string sceneToLoad = string.Empty;
        switch (curScreen)
        {
            case SCREEN_NAME.HOME:
                sceneToLoad = "HomeScene";
                break;
            case SCREEN_NAME.PLAY:
                sceneToLoad = "LoadingScene";
                break;
            case SCREEN_NAME.LEVELMAP:
                sceneToLoad = "HomeScene";
                UIPlayerInfor.Instance.IsAtlevelMap = true;
                break;
            case SCREEN_NAME.GACHA:
                sceneToLoad = "GachaScene";
                break;
            case SCREEN_NAME.ENDLESSPLAY:
                sceneToLoad = "LoadingScene";
                break;
            case SCREEN_NAME.TESTSHIP:
                sceneToLoad = "SceneTestShip";
                break;
            default:
                sceneToLoad = "HomeScene";
                break;
        }
        return sceneToLoad;
    }
}
