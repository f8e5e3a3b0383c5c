// Stand-in for UnityEngine.Application. persistentDataPath is the folder that the host sets; the
// environment variable GAME_DATA_PATH may point it elsewhere.
using System;

namespace UnityEngine
{
    public static class Application
    {
        static string dataFolder;

        /// <summary>
        /// Unity's persistentDataPath is read-only; here a host may set it, and setting it makes
        /// PlayerPrefs reload.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataFolder == null)
                {
                    dataFolder = Environment.GetEnvironmentVariable("GAME_DATA_PATH")
                        ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-data");
                }
                return dataFolder;
            }
            set
            {
                dataFolder = value;
                PlayerPrefs.Reload();
            }
        }

        public static string dataPath
        {
            get { return System.IO.Path.Combine(AppContext.BaseDirectory, "Assets"); }
        }

        public static string streamingAssetsPath
        {
            get { return System.IO.Path.Combine(dataPath, "StreamingAssets"); }
        }

        public static string version { get; set; } = "1.0.0";

        public static string identifier { get; set; } = "com.game.spaceshooter";

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static bool isPlaying
        {
            get { return true; }
        }

        /// <summary>
        /// Fixed true here whatever platform is set to, while Unity's depends on the platform the
        /// player runs on.
        /// </summary>
        public static bool isMobilePlatform
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Settable here and NotReachable unless set; Unity's is read-only and reports the device's
        /// network.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.NotReachable;

        /// <summary>The last address that OpenURL was asked to open (there is no browser here).</summary>
        public static string lastOpenedURL { get; private set; }

        /// <summary>True once Quit was called.</summary>
        public static bool quitRequested { get; private set; }

        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Debug.Log("OpenURL " + url);
        }

        public static void Quit()
        {
            quitRequested = true;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        French = 14,
        German = 15,
        Japanese = 22,
        Korean = 23,
        Portuguese = 28,
        Russian = 30,
        Spanish = 34,
        Vietnamese = 39,
        Unknown = 42
    }
}
