// Stand-in for UnityEngine.ParticleSystem: keeps its playing state and main module settings; no
// particles are made. Play and Stop reach the child systems too, as in Unity.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        float mainDuration = 5f;

        public bool isPlaying { get; private set; }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public void Play()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                ps.isPlaying = true;
            }
        }

        public void Stop()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                ps.isPlaying = false;
            }
        }

        public void Clear()
        {
        }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float duration
            {
                get { return system.mainDuration; }
                set { system.mainDuration = value; }
            }
        }
    }
}
