/*
 * Serializable request payload holding only the caller's session token.
 */
using System;

namespace VRMeeting
{
    // Asks the meeting web service for the windows published in the room of this token
    [Serializable]
    public class GetContentWindowsInputData
    {
        public string token;
    }
}
