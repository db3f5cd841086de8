/*
 * Returns at once on any platform but Android; on Android it logs the stop-transition action name.
 */
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// Intents to the Android launcher; on other platforms there is no launcher to tell.
    /// </summary>
    public static class AndroidIntentUtils
    {
        private const string StopTransitionAction = "com.htc.vr.STOP_TRANSITION";

        // Tells the launcher the app shows its own UI now, so its loading transition can stop.
        public static void SendStopTransitionIntent()
        {
            // Editor and desktop runs end here, so callers need no platform check of their own.
            if (Application.platform != RuntimePlatform.Android)
            {
                return;
            }
            Debug.Log("[AndroidIntentUtils] Send intent " + StopTransitionAction);
        }
    }
}
