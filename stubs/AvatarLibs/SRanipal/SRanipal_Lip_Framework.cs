// Stand-in for ViveSR.anipal.Lip.SRanipal_Lip_Framework (HTC SRanipal): no lip tracker here, so the framework is
// STOP, and ERROR once started, unless a test's own call sets Status.
namespace ViveSR.anipal.Lip
{
    public class SRanipal_Lip_Framework : UnityEngine.MonoBehaviour
    {
        public enum FrameworkStatus { STOP, START, WORKING, ERROR, NOT_SUPPORT }

        public static FrameworkStatus Status = FrameworkStatus.STOP;

        // Starting finds no lip tracker: a stopped framework fails.
        public void StartFramework()
        {
            if (Status == FrameworkStatus.STOP)
            {
                Status = FrameworkStatus.ERROR;
            }
        }
    }
}
