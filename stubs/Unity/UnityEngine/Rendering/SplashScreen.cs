// Stand-in for UnityEngine.Rendering.SplashScreen (Unity engine): the start-up splash; the stand-in shows none, so it
// is finished at once.
namespace UnityEngine.Rendering
{
    public static class SplashScreen
    {
        public enum StopBehavior
        {
            StopImmediate = 0,
            FadeOut = 1
        }

        public static bool isFinished { get; private set; } = true;

        public static void Begin() { isFinished = false; }

        public static void Stop(StopBehavior stopBehavior) { isFinished = true; }
    }
}
