// Stand-in for Unity's Time: simulated, each frame adds a fixed step, so game time costs no wall time.
namespace UnityEngine
{
    public static class Time
    {
        public const float Step = 1f / 30f;
        static float s_levelLoadTime;
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get { return Step; } }
        /// <summary>
        /// smoothDeltaTime is simply deltaTime in this stub, unlike Unity, which smooths it over
        /// recent frames; fixedTime likewise just returns time.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 0.333f;
        public static float time { get; private set; }
        public static float fixedTime { get { return time; } }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - s_levelLoadTime; } }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = Step * timeScale;
            time += deltaTime;
            unscaledTime += Step;
        }
        internal static void OnSceneLoaded() { s_levelLoadTime = time; }
        internal static void Reset() { time = 0; unscaledTime = 0; deltaTime = 0; frameCount = 0; timeScale = 1f; s_levelLoadTime = 0; }
    }
}
