using System;

namespace VRMeeting.SavedData
{
    /// <summary>
    /// How far the user got through the first-time pages and cards.
    /// </summary>
    [Serializable]
    public class Progress
    {
        public bool progressLobbyLoginPage;
        public bool progressInMeetingSafeZone;
    }
}
