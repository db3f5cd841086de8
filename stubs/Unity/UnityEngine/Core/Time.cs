// Stand-in for UnityEngine.Time (Unity engine): frame time kept by the player loop (UnityHost.Step advances it).
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float unscaledTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static float maximumDeltaTime => 0.3333333f;

        public static int frameCount { get; private set; }

        /// <summary>Wall-clock seconds when UnityHost.RealTime is set, else the unscaled frame time and the time spent paused.</summary>
        public static float realtimeSinceStartup => UnityHost.RealTime ? UnityHost.WallSeconds : unscaledTime + pausedTime;

        private static float pausedTime;

        /// <summary>A frame's time passing while the app is paused: only the real-time clock goes on.</summary>
        internal static void PassPaused(float dt)
        {
            pausedTime += dt;
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt;
            time += deltaTime;
        }

        internal static void ResetClock()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            pausedTime = 0f;
        }
    }
}
