// Stand-in for UnityEngine.SceneManagement: a scene is what the host registered under its name;
// loading one destroys every root object not kept by DontDestroyOnLoad and creates the new scene's.
using System;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string sceneName;

        internal Scene(string name)
        {
            sceneName = name;
        }

        public string name
        {
            get { return sceneName; }
        }

        public bool isLoaded
        {
            get { return sceneName == Engine.ActiveSceneName; }
        }

        public bool IsValid()
        {
            return !string.IsNullOrEmpty(sceneName);
        }
    }

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public static class SceneManager
    {
        internal static AsyncOperation pendingAsync;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// Fixed at 1 here, whereas Unity counts every loaded scene.
        /// </summary>
        public static int sceneCount
        {
            get { return 1; }
        }

        public static Scene GetActiveScene()
        {
            return new Scene(Engine.ActiveSceneName);
        }

        public static void LoadScene(string sceneName)
        {
            Engine.RequestScene(sceneName, null);
        }

        /// <summary>
        /// The mode is ignored, so Additive loads like Single, whereas Unity would keep the open
        /// scenes and add this one.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            LoadScene(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            op.sceneName = sceneName;
            pendingAsync = op;
            return op;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return LoadSceneAsync(sceneName);
        }

        internal static void OnSceneLoaded(Scene scene)
        {
            sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        }
    }
}
