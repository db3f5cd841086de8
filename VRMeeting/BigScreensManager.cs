/*
 * The static instance is set in Awake, so the last manager to wake is the one used, and it is null
 * before any Awake has run.
 */
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// Keeps the big screens of the room; the main screen is the room's main web view monitor
    /// </summary>
    public class BigScreensManager : MonoBehaviour
    {
        public static BigScreensManager instance;

        [SerializeField]
        private WebViewMonitorController mainScreen = null;

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Is the main screen unfolded
        /// </summary>
        public bool IsMainScreenOn()
        {
            // False when no main screen is assigned.
            return mainScreen != null && mainScreen.IsScreenOn;
        }
    }
}
