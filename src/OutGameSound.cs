/*
 * Keeps one persistent sound component for the menu and home screens, and turns named UI events
 * into calls on SoundManager.Instance using the serialized clips. The first instance to wake
 * becomes the shared Instance and survives scene loads. Any later copy destroys itself, so the
 * clips assigned on the first object are the ones used. Most methods play a one-shot effect. The
 * gacha rotation track is started and stopped as a loop, and the home track is played, stopped or
 * faded as music.
 */
using UnityEngine;

public class OutGameSound : MonoBehaviour
{
    /// <summary>
    /// Stays null until the first Awake runs, so any caller reaching Instance earlier gets null.
    /// </summary>
    private static OutGameSound instance = null;
    [SerializeField]
    private AudioClip effBtnClick;
    [SerializeField]
    private AudioClip trackGachaRota;
    [SerializeField]
    private AudioClip trackHome;
    [SerializeField]
    private AudioClip upgrade;
    [SerializeField]
    private AudioClip upgrade_fail;
    [SerializeField]
    private AudioClip effChangeScreen;
    [SerializeField]
    private AudioClip gachaSound;
    [SerializeField]
    private AudioClip evolveSound;
    [SerializeField]
    private AudioClip unlockSound;
    [SerializeField]
    private AudioClip purchaseSuccessful;
    [SerializeField]
    private AudioClip buttonPlayHome;
    [SerializeField]
    private AudioClip buttonBack;
    [SerializeField]
    private AudioClip claimCoinReward;
    [SerializeField]
    private AudioClip claimGemReward;



    public static OutGameSound Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        // Uses Unity's object boolean test, so a destroyed earlier instance also counts as missing
        // and lets this one take over.
        if (!instance)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void PlaySoundClickButton()
    {
        // The click plays at half volume; methods that pass no volume get whatever default
        // SoundManager.PlaySound applies.
        SoundManager.Instance.PlaySound(effBtnClick, 0.5f);
    }

    public void PlaySoundGacha()
    {
        // Started as a loop at 0.8 volume; it keeps playing until StopSoundGacha passes the same
        // clip.
        SoundManager.Instance.PlayLoopSound(trackGachaRota,0.8f);
    }

    public void StopSoundGacha()
    {
        SoundManager.Instance.StopLoopSound(trackGachaRota);
    }

    /// <summary>
    /// success defaults to true, so a call with no argument plays the success clip.
    /// </summary>
    public void PlayEffectUpgrade(bool success = true)
    {
        if (success)
        {
            SoundManager.Instance.PlaySound(upgrade);
        }
        else
        {
            SoundManager.Instance.PlaySound(upgrade_fail);
        }
    }

    public void PlayEffectEvolve()
    {
        PlaySoundClickButton();
    }

    public void PlayFadeInBgMusicsHome()
    {
        SoundManager.Instance.PlayFadeInMusics(trackHome);
    }

    public void PlaySoundTrackHome()
    {
        SoundManager.Instance.PlayMusic(trackHome);
    }

    public void StopSoundTrackHome()
    {
        SoundManager.Instance.StopMusic(trackHome);
    }

    public void FadeOutBgMusicsHome()
    {
        SoundManager.Instance.FadeOutMusic(trackHome);
    }

    public void PlayEffChangeScreen()
    {
        SoundManager.Instance.PlaySound(effChangeScreen);
    }

    public void StopAllSound()
    {
        SoundManager.Instance.StopAllSound();
    }

    public void PlayGachaSound()
    {
        SoundManager.Instance.PlaySound(gachaSound);
    }

    public void PlayEvolveSound()
    {
        SoundManager.Instance.PlaySound(evolveSound);
    }

    public void PlayUnlockSound()
    {
        SoundManager.Instance.PlaySound(unlockSound);
    }

    public void PlayButtonBackSound()
    {
        SoundManager.Instance.PlaySound(buttonBack);
    }

    public void PlayButtonPlayHome()
    {
        SoundManager.Instance.PlaySound(buttonPlayHome);
    }

    public void PlaySoundClaimCoin()
    {
        SoundManager.Instance.PlaySound(claimCoinReward);
    }

    public void PlaySoundClaimGem()
    {
        SoundManager.Instance.PlaySound(claimGemReward);
    }

    public void PurchaseSuccessful()
    {
        SoundManager.Instance.PlaySound(purchaseSuccessful);
    }
}
