// Stand-in for Unity's audio: AudioClip, AudioSource and UnityEngine.Audio.AudioMixer. Nothing is
// heard; a source keeps its settings and plays until stopped, or, when not looping, until its clip's
// length (0 unless set) has passed in unscaled time.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        bool playing;
        float startTime;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        public bool loop { get; set; }

        public bool isPlaying
        {
            get
            {
                if (playing && !loop && Time.unscaledTime - startTime > (clip == null ? 0f : clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f)))
                {
                    playing = false;
                }
                return playing;
            }
        }

        public void Play()
        {
            playing = true;
            startTime = Time.unscaledTime;
        }

        public void Pause()
        {
            playing = false;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return values.TryGetValue(name, out value);
        }
    }
}
