/*
 * Owns one persistent GameObject that hosts the SRanipal eye and lip framework components.
 * StartSRanipal adds each component the first time, starts both frameworks and logs their status;
 * the two getters read the same static Status the log shows, so they do not depend on which
 * instance is asked.
 */
using UnityEngine;
using ViveSR.anipal.Eye;
using ViveSR.anipal.Lip;

namespace VRMeeting
{
    /// <summary>
    /// Starts the facial tracker's eye and lip tracking frameworks (SRanipal) when the user agrees to use it, and
    /// tells how each one is doing.
    /// </summary>
    public class VRMeetingSRanipalInitializer : MonoBehaviour
    {
        private static VRMeetingSRanipalInitializer s_instance;

        private SRanipal_Eye_Framework eyeFramework;
        private SRanipal_Lip_Framework lipFramework;

        public static VRMeetingSRanipalInitializer instance
        {
            get
            {
                // Only this getter sets s_instance, so the first read creates the GameObject, and
                // DontDestroyOnLoad keeps it and its framework components through scene loads.
                if (s_instance == null)
                {
                    s_instance = new GameObject("VRMeetingSRanipalInitializer").AddComponent<VRMeetingSRanipalInitializer>();
                    DontDestroyOnLoad(s_instance.gameObject);
                }
                return s_instance;
            }
        }

        public void StartSRanipal()
        {
            // The components are added once and reused, so calling StartSRanipal again only starts
            // the frameworks again.
            if (eyeFramework == null)
            {
                eyeFramework = gameObject.AddComponent<SRanipal_Eye_Framework>();
            }
            if (lipFramework == null)
            {
                lipFramework = gameObject.AddComponent<SRanipal_Lip_Framework>();
            }
            eyeFramework.StartFramework();
            lipFramework.StartFramework();
            Debug.Log("[VRMeetingSRanipalInitializer] Eye tracking: " + SRanipal_Eye_Framework.Status + ", lip tracking: " + SRanipal_Lip_Framework.Status);
        }

        public SRanipal_Eye_Framework.FrameworkStatus GetEyeTrackingStatus()
        {
            return SRanipal_Eye_Framework.Status;
        }

        public SRanipal_Lip_Framework.FrameworkStatus GetLipTrackingStatus()
        {
            return SRanipal_Lip_Framework.Status;
        }
    }
}
