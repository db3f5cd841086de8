/*
 * Serializable request payload pairing the session token with a version string.
 */
using System;

namespace VRMeeting
{
    // Asks for the host control settings (room-wide locks) saved for the room of this token
    [Serializable]
    public class GetHostControlInputModel
    {
        public string token;
        public string version;
    }
}
