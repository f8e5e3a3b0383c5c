// Stand-in for UnityEngine.Time: simulated time that the frame loop advances by a fixed step per
// frame; timeScale scales deltaTime and time, not the unscaled values.
namespace UnityEngine
{
    public static class Time
    {
        static float frameDelta;
        internal static float fixedAccumulator;

        public static float timeScale { get; set; } = 1f;

        public static float deltaTime
        {
            get { return Engine.inFixedStep ? fixedDeltaTime : frameDelta * timeScale; }
        }

        public static float unscaledDeltaTime
        {
            get { return frameDelta; }
        }

        public static float smoothDeltaTime
        {
            // Not smoothed here: it equals deltaTime, where Unity averages recent frames.
            get { return deltaTime; }
        }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float fixedUnscaledDeltaTime
        {
            get { return fixedDeltaTime; }
        }

        public static float time { get; private set; }

        public static float fixedTime { get; internal set; }

        public static float unscaledTime { get; private set; }

        public static float realtimeSinceStartup { get; private set; }

        public static float timeSinceLevelLoad { get; internal set; }

        public static int frameCount { get; private set; }

        internal static void BeginFrame(float dt)
        {
            frameDelta = dt;
            frameCount++;
            time += dt * timeScale;
            timeSinceLevelLoad += dt * timeScale;
            unscaledTime += dt;
            // Grows by the simulated step, not by wall-clock time as in Unity.
            realtimeSinceStartup += dt;
        }

        internal static void Reset()
        {
            frameDelta = 0f;
            fixedAccumulator = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            time = 0f;
            fixedTime = 0f;
            unscaledTime = 0f;
            realtimeSinceStartup = 0f;
            timeSinceLevelLoad = 0f;
            frameCount = 0;
        }
    }
}
