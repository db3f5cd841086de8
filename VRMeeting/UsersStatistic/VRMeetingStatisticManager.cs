/*
 * Gives lazy access to the scene's single statistics component through a static property that
 * searches the scene when no instance is cached.
 */
using UnityEngine;

namespace VRMeeting.UsersStatistic
{
    /// <summary>
    /// The debugging statistics of the meeting room (network and voice chat), each with a visualizer that can be
    /// switched on. Present only where a debug build puts it in the scene.
    /// </summary>
    public class VRMeetingStatisticManager : MonoBehaviour
    {
        #region Singleton
        private static VRMeetingStatisticManager statisticManager;

        public static VRMeetingStatisticManager instance
        {
            get
            {
                // The overloaded Unity check treats a destroyed component as missing, so the scene
                // is searched again, and null is returned when there is none.
                if (!statisticManager)
                {
                    statisticManager = FindObjectOfType(typeof(VRMeetingStatisticManager)) as VRMeetingStatisticManager;
                }
                return statisticManager;
            }
        }
        #endregion Singleton

        public bool EnableNetworkStatVisualizer { set { } }

        public bool EnableVoiceChatStatVisualizer { set { } }
    }
}
