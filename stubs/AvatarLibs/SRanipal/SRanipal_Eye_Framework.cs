// Stand-in for ViveSR.anipal.Eye.SRanipal_Eye_Framework (HTC SRanipal): no eye tracker here, so the framework is
// NOT_SUPPORT unless a test's own call sets Status.
namespace ViveSR.anipal.Eye
{
    public class SRanipal_Eye_Framework : UnityEngine.MonoBehaviour
    {
        public enum FrameworkStatus { STOP, START, WORKING, ERROR, NOT_SUPPORT }

        public static FrameworkStatus Status = FrameworkStatus.NOT_SUPPORT;
    }
}
