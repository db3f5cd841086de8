/*
 * Serializable request body holding a token, the client version and the host code to check.
 */
using System;

namespace VRMeeting
{
    // Asks the meeting web service whether a host code is the host code of the room of this token
    [Serializable]
    public class CheckHostCodeModel
    {
        public string token;
        public string version;
        public string hostCode;
    }
}
