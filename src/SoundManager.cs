/*
 * Manages game audio through a singleton that is created on first use and kept across scene loads.
 * On Awake it reads the sound and music on/off flags from PlayerPrefs and applies them as 0 or -80
 * dB on two mixer parameters. Effects and music play on AudioSource components created from
 * prefabs under this object and reused once idle. Looping effects move from audioSources into
 * loopAudioSources while playing and back when stopped, so a source sits in only one of the two
 * lists.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour 
{
 
	/// <summary>
	/// Unity's overloaded bool test on this field treats a destroyed component as missing, so
	/// Instance then builds a fresh one.
	/// </summary>
	private static SoundManager instance;
	private Transform myTransform;
	[SerializeField]
	private AudioMixer audioMixer;
	
	private bool soundOn;
	private bool musicOn;

	public List<AudioSource> audioSources = new List<AudioSource>();
	public List<AudioSource> musicSources = new List<AudioSource>();
	public List<AudioSource> loopAudioSources = new List<AudioSource>();

	/// <summary>
	/// Get the instance of the SoundManager
	/// </summary>
	public static SoundManager Instance
	{
		// AddComponent runs Awake at once on the new active object, so the mixer and flags are set
		// before the instance is returned.
		get
		{
			if (!instance)
			{
				var go = new GameObject("SoundManager");
				instance = go.AddComponent<SoundManager>();
				DontDestroyOnLoad(go);
			}
			return instance;
		}
	}

	/// <summary>
	/// Is Sound On?
	/// </summary>
	public bool SoundOn 
	{
		get 
		{ 
			return soundOn;
		}
	}

	public bool MusicOn 
	{
		get 
		{ 
			return musicOn; 
		}
	}
	
	void Awake() 
	{
		myTransform = transform;
		myTransform.position = Vector3.zero;
		// Replaces any mixer assigned in the inspector with the one loaded from Resources.
		audioMixer = Resources.Load<AudioMixer>("Sounds/AudioMixer");
		soundOn = PlayerPrefs.GetInt("SoundOn", 1) == 1;
		musicOn = PlayerPrefs.GetInt("MusicOn", 1) == 1;

        // 0 dB is full level and -80 dB is the mixer's floor, which is effectively silent.
        audioMixer.SetFloat("SoundVolume", soundOn ? 0 : -80);
        audioMixer.SetFloat("MusicVolume", musicOn ? 0 : -80);
    }

	public void Init() 
	{
	}
    
    /// <summary>
    /// Silences effects for now without changing the saved flag. False forces -80 dB; true restores
    /// 0 dB only when soundOn is set, so unmuting never overrides a player's off setting. Returns
    /// the stored flag, not the mixer's current state.
    /// </summary>
    public bool MuteSound(bool on)
    {
        if (on == false)
        {
            audioMixer.SetFloat("SoundVolume", on? 0 : -80);
        }
        else
        {
            if (soundOn)
            {
                audioMixer.SetFloat("SoundVolume", soundOn ? 0 : -80);
            }
        }
        return soundOn;
    }

    public bool SetSoundState(bool on)
	{
		soundOn = on;
		PlayerPrefs.SetInt("SoundOn", soundOn ? 1 : 0);
		audioMixer.SetFloat("SoundVolume", soundOn ? 0 : -80);

		return soundOn;
	}

	public bool SetMusicState(bool on)
	{
		musicOn = on;
		PlayerPrefs.SetInt("MusicOn", musicOn ? 1 : 0);
		audioMixer.SetFloat("MusicVolume", musicOn ? 0 : -80);

		return musicOn;
	}

	/// <summary>
	/// Returns early when the clip is already playing, so repeated calls do not restart it. Every
	/// music source is stopped first, so any existing source is idle and a prefab is created only
	/// when the list is empty.
	/// </summary>
	public void PlayMusic(AudioClip sound, float volume = 1f, float pitch = 1f, bool loop = true)
	{

        for (int i = 0; i < musicSources.Count; i++)
        {
            if (musicSources[i].clip == sound && musicSources[i].isPlaying)
            {
                return;
            }
        }

        for (int i = 0; i < musicSources.Count; i++)
            musicSources[i].Stop();

		AudioSource auSrc = musicSources.Where(source => !source.isPlaying).FirstOrDefault();
		if (auSrc == null)
		{
			var obj = Instantiate(Resources.Load("Prefabs/MusicPrefab")) as GameObject;
			obj.transform.SetParent(myTransform);
			auSrc = obj.GetComponent<AudioSource>();
			musicSources.Add(auSrc);
		}
		auSrc.clip = sound;
		auSrc.volume = volume;
		auSrc.loop = loop;
		auSrc.pitch = pitch;
		auSrc.Play();
	}

    /// <summary>
    /// One-shots return null while sound is off, so callers must handle null. Loops still start,
    /// silenced by the mixer, so they are heard once SoundVolume returns to 0.
    /// </summary>
    AudioSource PlaySound(AudioClip sound, bool isLoop = false, float volume = 1f, float pitch = 1f)
    {
        if (!soundOn && !isLoop) return null;

        var audioSource = audioSources.Where(source => !source.isPlaying).FirstOrDefault();
		if (audioSource == null)
		{
			var obj = Instantiate(Resources.Load("Prefabs/SoundPrefab")) as GameObject;
			obj.transform.SetParent(myTransform);
			audioSource = obj.GetComponent<AudioSource>();
			audioSources.Add(audioSource);
		}
		audioSource.clip = sound;
		audioSource.volume = volume;
		audioSource.loop = isLoop;
		audioSource.pitch = pitch;
		audioSource.Play();
        // Moving the loop out of audioSources keeps the idle search from handing it to a later
        // one-shot while it is marked as not playing, for example after a pause.
        if (isLoop)
        {
            loopAudioSources.Add(audioSource);
            audioSources.Remove(audioSource);
        }
       

        return audioSource;
	}

	public AudioSource PlaySound(AudioClip sound, float volume = 1f, float pitch = 1f)
	{
		return PlaySound(sound, false, volume, pitch);
	}

	/// <summary>
	/// If a loop with this clip is already running, only its volume is updated and null is
	/// returned, so a clip never loops on two sources.
	/// </summary>
	public AudioSource PlayLoopSound(AudioClip sound, float volume = 1f)
	{
		bool notLooping = true;
		foreach (AudioSource source in loopAudioSources)
		{
			if (source.clip.Equals(sound))
			{
				notLooping = false;
				source.volume = volume;
				break;
			}
		}
		if (!notLooping) return null;

		return PlaySound(sound, true, volume);
	}

	public void StopSound(AudioClip clip)
	{
		// Searches only audioSources, so a running loop of the same clip is left alone;
		// StopLoopSound handles those.
		AudioSource[] sources = audioSources.Where(source => source.isPlaying).Where(source => source.clip.Equals(clip)).ToArray();
		foreach (var source in sources)
		{
			source.Stop();
		}
	}

	/// <summary>
	/// Stop all sound, music...
	/// </summary>
	public void StopAllSound()
	{
        for (int i = 0; i < audioSources.Count; i++)
            audioSources[i].Stop();

        // Walks backwards because each pass removes the current item from the list.
        for (int i = loopAudioSources.Count - 1; i >= 0; i--)
        {
            var source = loopAudioSources[i];
            source.Stop();
            loopAudioSources.Remove(source);
            audioSources.Add(source);
        }

        for (int i = 0; i < musicSources.Count; i++)
            musicSources[i].Stop();
    }

	public void StopAllEffectSound()
	{
		for (int i = 0; i < audioSources.Count; i++)
			audioSources[i].Stop();

		for (int i = loopAudioSources.Count - 1; i >= 0; i--)
		{
			var source = loopAudioSources[i];
			source.Stop();
			loopAudioSources.Remove(source);
			audioSources.Add(source);
		}
	}

    public void MuteLoopSound()
    {
        // Paused sources stay in loopAudioSources, so UnMuteLoopSound can find them again.
        foreach (AudioSource source in loopAudioSources)
        {
            source.Pause();
        }
    }

    public void UnMuteLoopSound()
    {
        foreach (AudioSource source in loopAudioSources)
        {
            source.Play();
        }
    }

    /// <summary>
    /// Only the first loop with a matching clip is stopped and returned to the effect pool.
    /// </summary>
    public void StopLoopSound(AudioClip sound)
	{
		for (int i = 0; i < loopAudioSources.Count; i++)
		{
			if (loopAudioSources[i].clip == sound)
			{
				var source = loopAudioSources[i];
				source.Stop();
				loopAudioSources.Remove(source);
				audioSources.Add(source);
				break;
			}
		}
	}

	public void StopMusic(AudioClip sound)
	{
		for (int i = 0; i < musicSources.Count; i++)
		{
			if (musicSources[i].clip == sound)
			{
				musicSources[i].Stop();
				break;
			}
		}
	}
    
	public void StopAllMusic()
	{
		for (int i = 0; i < musicSources.Count; i++)
		{
			musicSources[i].Stop();
		}
	}

	public void FadeOutMusic(AudioClip clip)
	{
    }

    /// <summary>
    /// Lowers volume by 0.03 every 0.1 s. From 1.0 that takes 34 steps, about 3.4 s; Unity clamps
    /// volume at 0, so the loop ends.
    /// </summary>
    IEnumerator DoFadeOutMusic(AudioSource auScr)
    {
        float deltaVolunm = 0.03f;
        float delayVolunm = 0.1f;

        do
        {
            auScr.volume -= deltaVolunm;
            yield return new WaitForSeconds(delayVolunm);

        } while (auScr.volume > 0);

        auScr.Stop();
    }

    /// <summary>
    /// Returns a source already playing this clip. Otherwise it sets up an idle or new looping
    /// source without starting it.
    /// </summary>
    private AudioSource GetPlaySourceMusic(AudioClip sound, float volume = 1f, float pitch = 1f)
    {
        for (int i = 0; i < musicSources.Count; i++)
        {
            if (musicSources[i].clip == sound && musicSources[i].isPlaying)
            {
                return musicSources[i];
            }
        }

        var tmpAudioSources = musicSources.Where(source => !source.isPlaying).Take(1).ToArray();
        AudioSource audioSource = null;
        if (tmpAudioSources.Length > 0)
            audioSource = tmpAudioSources[0];
        else
        {
            var obj = Instantiate(Resources.Load("Prefabs/MusicPrefab")) as GameObject;
            obj.transform.SetParent(myTransform);
            audioSource = obj.GetComponent<AudioSource>();
            musicSources.Add(audioSource);
        }
        audioSource.clip = sound;
        audioSource.volume = volume;
        audioSource.loop = true;
        audioSource.pitch = pitch;

        return audioSource;
    }

    public void PlayFadeInMusics(AudioClip clip)
    {
    }

    /// <summary>
    /// Starts at 0 and adds 0.02 every 0.1 s until reaching 0.5, about 25 steps or 2.5 s. It stops
    /// at 0.5 whatever volume the source had before.
    /// </summary>
    IEnumerator DoFadeInMusics(AudioSource auSrc)
    {
        auSrc.volume = 0;
        auSrc.Play();
        float deltaVolunm = 0.02f;
        float delayVolunm = 0.1f;
        do
        {
            auSrc.volume += deltaVolunm;
            yield return new WaitForSeconds(delayVolunm);
        } while (auSrc.volume < 0.5f);

    }
}
