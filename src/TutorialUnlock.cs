using UnityEngine;

/// <summary>
/// The unlock tutorials: a hint per screen (0 upgrade screen, 1 navigator tabs, 2 play mode,
/// 3 upgrade congratulation) and a blocker that locks the screen. The static flags tell screens
/// which tutorial is showing. Ending a tutorial records its progression as seen in DataKeeper, so
/// CheckLiveTime stops asking for it.
/// </summary>
public class TutorialUnlock : MonoBehaviour
{
    public static bool isTutUpgradeShowing;
    public static bool isTutEvolveShowing;
    public static bool isTutUnlockSpitfireShowing;
    public static bool isTutUnlockRedtailShowing;
    public static bool isTutEndlessShowing;
    public static bool isTutSelectShip;

    private static TutorialUnlock instance;

    [SerializeField]
    private GameObject lockScreen, tipUpgrade, tipNavigator, tipPlayMode, tipCongratulation;

    private GameObject[] listToolTip;

    /// <summary>
    /// The scene's tutorial, made when the scene has none.
    /// </summary>
    public static TutorialUnlock Instance
    {
        get
        {
            if (!instance)
            {
                new GameObject("TutorialUnlock").AddComponent<TutorialUnlock>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
        listToolTip = new GameObject[] { tipUpgrade, tipNavigator, tipPlayMode, tipCongratulation };
        ResetTut();
        LockScreen(false);
    }

    private void ShowToolTip(int id)
    {
        for (int i = 0; i < listToolTip.Length; i++)
        {
            listToolTip[i].SetActive(i == id);
        }
        UpdateSiblingToolTip();
    }

    public void HideToolTip(int id)
    {
        listToolTip[id].SetActive(false);
    }

    /// <summary>
    /// Keeps the hints above the layer shown last.
    /// </summary>
    public void UpdateSiblingToolTip()
    {
        transform.SetAsLastSibling();
    }

    public void LockScreen(bool isLock)
    {
        lockScreen.SetActive(isLock);
    }

    /// <summary>
    /// Hides every hint and clears the flags; the screen lock is left as it is.
    /// </summary>
    public void ResetTut()
    {
        isTutUpgradeShowing = false;
        isTutEvolveShowing = false;
        isTutUnlockSpitfireShowing = false;
        isTutUnlockRedtailShowing = false;
        isTutEndlessShowing = false;
        isTutSelectShip = false;
        for (int i = 0; i < listToolTip.Length; i++)
        {
            listToolTip[i].SetActive(false);
        }
    }

    private void EndTut(UNLOCK_PROGRESS progress)
    {
        GameData.Instance.dataKeeper.SetFirstTimeProgression(progress.ToString());
        ResetTut();
    }

    public void ShowTutUpgradeInHome()
    {
        ShowToolTip(1);
    }

    public void ShowTutUnlockShop()
    {
        ShowToolTip(1);
    }

    public void ShowTutUnlockGacha()
    {
        ShowToolTip(1);
    }

    public void ShowTutUpgradeInMode()
    {
        ShowToolTip(0);
        isTutUpgradeShowing = true;
    }

    public void ShowTutPressUpgrade()
    {
        ShowToolTip(0);
        isTutUpgradeShowing = true;
    }

    public void ShowTutPressEvolve()
    {
        ShowToolTip(0);
        isTutEvolveShowing = true;
    }

    public void ShowTutUnlockSpifireInMode()
    {
        ShowToolTip(0);
        isTutUnlockSpitfireShowing = true;
    }

    public void ShowTutUnlockRedtailInMode()
    {
        ShowToolTip(0);
        isTutUnlockRedtailShowing = true;
    }

    public void ShowTutUnlockEndlessInMode()
    {
        ShowToolTip(2);
        isTutEndlessShowing = true;
    }

    public void ShowTutHasNewShip()
    {
        ShowToolTip(2);
        isTutSelectShip = true;
    }

    /// <summary>
    /// Ends the upgrade tutorial: the congratulation shows and the screen unlocks.
    /// </summary>
    public void ShowCongradeUpgrade()
    {
        EndTut(UNLOCK_PROGRESS.UNLOCK_UPGRADESHIP);
        ShowToolTip(3);
        LockScreen(false);
    }

    public void EndTutUnlockShop()
    {
        EndTut(UNLOCK_PROGRESS.UNLOCK_SHOP);
    }

    public void EndTutUnlockGacha()
    {
        EndTut(UNLOCK_PROGRESS.UNLOCK_GACHA);
    }

    public void EndTutUnlockQuest()
    {
        EndTut(UNLOCK_PROGRESS.UNLOCK_QUEST);
    }

    public void EndTutUnlockEndless()
    {
        EndTut(UNLOCK_PROGRESS.UNLOCK_ENDLESS);
    }

    public void EndTutUnlockEvolve()
    {
        EndTut(UNLOCK_PROGRESS.UNLOCK_EVOLVESHIP);
    }

    public void EndTutUnlockSpitFire()
    {
        EndTut(UNLOCK_PROGRESS.UNLOCK_SPITFIRE);
    }

    public void EndTutUnlockRedtail()
    {
        EndTut(UNLOCK_PROGRESS.UNLOCK_REDTAIL);
    }

    public void EndTutHasNewShip()
    {
        EndTut(UNLOCK_PROGRESS.HAS_NEW_SHIP);
    }
}
