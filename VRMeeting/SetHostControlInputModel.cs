/*
 * data is the settings as one JSON string, not an object, so callers serialize
 * HostControlStatusData before sending.
 */
using System;

namespace VRMeeting
{
    // Saves the room-wide host control settings (HostControlStatusData as JSON; null clears them); only with the room's host code
    [Serializable]
    public class SetHostControlInputModel
    {
        public string hostCode;
        public string token;
        public string version;
        public string data;
    }
}
