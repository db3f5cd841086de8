// Stand-in for ViveSR.anipal.Eye.SRanipal_Eye_Framework (HTC SRanipal): no eye tracker here, so the framework is
// NOT_SUPPORT (also once started) unless a test's own call sets Status.
namespace ViveSR.anipal.Eye
{
    public class SRanipal_Eye_Framework : UnityEngine.MonoBehaviour
    {
        public enum FrameworkStatus { STOP, START, WORKING, ERROR, NOT_SUPPORT }

        public static FrameworkStatus Status = FrameworkStatus.NOT_SUPPORT;

        // Starting finds no eye tracker: a stopped framework becomes NOT_SUPPORT.
        public void StartFramework()
        {
            if (Status == FrameworkStatus.STOP)
            {
                Status = FrameworkStatus.NOT_SUPPORT;
            }
        }
    }
}
