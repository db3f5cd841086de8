/*
 * Treats any Android player as an all-in-one headset; every other platform counts as PC or
 * desktop.
 */
using UnityEngine;

namespace VRMeeting.NewLobby
{
    public static class NewLobbyUtils
    {
        /// <summary>
        /// An all-in-one headset runs the app itself on Android; a PC headset or a desktop does not.
        /// </summary>
        public static bool IsAIOHeadsetDevice()
        {
            return Application.platform == RuntimePlatform.Android;
        }
    }
}
