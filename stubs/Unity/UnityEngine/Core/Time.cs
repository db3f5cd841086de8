// Stand-in for UnityEngine.Time (Unity engine): frame time kept by the player loop (UnityHost.Step advances it).
// As in Unity, the clocks are kept in double and read as float, so that frame times add up exactly after hours.
namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)timeD;

        public static float deltaTime { get; private set; }

        public static float unscaledTime => (float)unscaledTimeD;

        public static float unscaledDeltaTime { get; private set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static float maximumDeltaTime => 0.3333333f;

        public static int frameCount { get; private set; }

        /// <summary>Wall-clock seconds when UnityHost.RealTime is set, else the unscaled frame time and the time spent paused.</summary>
        public static float realtimeSinceStartup => UnityHost.RealTime ? UnityHost.WallSeconds : (float)(unscaledTimeD + pausedTime);

        private static double timeD;
        private static double unscaledTimeD;
        private static double pausedTime;

        /// <summary>A frame's time passing while the app is paused: only the real-time clock goes on.</summary>
        internal static void PassPaused(float dt)
        {
            pausedTime += dt;
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTimeD += dt;
            // deltaTime here is dt unchanged, as there is no timeScale; Unity multiplies by
            // Time.timeScale.
            deltaTime = dt;
            timeD += deltaTime;
        }

        internal static void ResetClock()
        {
            timeD = unscaledTimeD = pausedTime = 0;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }
}
