/*
 * Shows a loading animation and a random localized tip, then loads a target scene asynchronously
 * and switches to it once the scene is ready. In app-start mode it first waits for AssetLoader,
 * initializes the player and CheckLiveTime, and loads the home screen. Otherwise it loads the
 * screen that FaderScene.curScreen names.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingController : MonoBehaviour
{
    [SerializeField]
    Animation aniLoading;
    [SerializeField]
    Text txt_tip_loading;
    [SerializeField]
    List<string> listTip;
    [SerializeField]
    bool isLoadingApp;

    /// <summary>
    /// Screen to load next; Start or StartLoadingScreen sets it before LoadingScreen reads it.
    /// </summary>
    SCREEN_NAME screenTo;
    AsyncOperation async;
    bool isFadingSound = false;

    void Start()
    {
        // As the app loading screen, the tip appears after 0.2 s, and once AssetLoader has the data
        // in, the player's session starts and the home screen loads.
        if (!isLoadingApp)
        {
            ShowTipLoading();
            screenTo = FaderScene.Instance.curScreen;
            StartCoroutine(LoadingScreen());
        }
        else
        {
            Invoke("ShowTipLoading", 0.2f);
            StartCoroutine(WaitForAppLoaded());
        }
    }

    IEnumerator WaitForAppLoaded()
    {
        yield return new WaitUntil(() => AssetLoader.Instance != null && AssetLoader.Instance.isLoaded);
        // UIPlayerInfor is initialized before CheckLiveTime, because CheckLiveTime's daily-crystal
        // loop calls UIPlayerInfor.Instance.AddReward.
        UIPlayerInfor.Instance.Init();
        CheckLiveTime.Instance.Init();
        StartLoadingScreen(SCREEN_NAME.HOME);
    }

    void ShowTipLoading()
    {
        // listTip needs at least one entry; the int overload of Random.Range excludes its upper
        // bound, so indexes run from 0 to Count−1.
        txt_tip_loading.text = UILocalization.Instance.GetLocalizedValue(listTip[Random.Range(0, listTip.Count)], txt_tip_loading);
    }

    IEnumerator LoadingScreen()
    {
        if (!aniLoading.isPlaying)
        {
            aniLoading.Play();
        }
        // Real-time wait, so a timeScale of 0 does not stall the loading screen.
        yield return new WaitForSecondsRealtime(0.5f);

        string nameSreen = GetNameScreenToLoading();
        async = SceneManager.LoadSceneAsync(nameSreen);
        // With activation held, Unity stops progress at 0.9 until allowSceneActivation is set.
        // That is why the loop checks for 0.9 before stopping the animation and letting the scene
        // switch.
        async.allowSceneActivation = false;

        while (!async.isDone)
        {
            if (async.progress == 0.9f)
            {
                aniLoading.Stop();
                async.allowSceneActivation = true;
            }

            yield return null;
        }
        SoundManager.Instance.StopAllMusic();
    }

    /// <summary>
    /// Only HOME, PLAY and ENDLESSPLAY have their own scenes here; any other screen loads
    /// HomeScene.
    /// </summary>
    string GetNameScreenToLoading()
    {
        string sceneToLoad = string.Empty;
        switch (screenTo)
        {
            case SCREEN_NAME.HOME:
                sceneToLoad = "HomeScene";
                break;
            case SCREEN_NAME.PLAY:
                sceneToLoad = "SceneInGame";
                break;
            case SCREEN_NAME.ENDLESSPLAY:
                sceneToLoad = "SceneEndless";
                break;
            default:
                sceneToLoad = "HomeScene";
                break;
        }
        return sceneToLoad;
    }

    /// <summary>
    /// Restarts the animation and picks a new tip without loading anything.
    /// </summary>
    public void StartRunAniloading()
    {
        aniLoading.Play();
        ShowTipLoading();
    }

    public void StartLoadingScreen(SCREEN_NAME screen)
    {
        screenTo = screen;
        StartCoroutine(LoadingScreen());
    }
}
