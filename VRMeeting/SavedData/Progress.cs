/*
 * Serializable flags recording first-time steps a user has passed; both start false.
 */
using System;

namespace VRMeeting.SavedData
{
    /// <summary>
    /// First-time steps a user has been through.
    /// </summary>
    [Serializable]
    public class Progress
    {
        public bool progressLobbyLoginPage;
        public bool progressInMeetingSafeZone;
    }
}
