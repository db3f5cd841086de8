/*
 * Serializable request payload holding only the caller's session token.
 */
using System;

namespace VRMeeting
{
    // Asks for the meeting tables of the room of this token
    [Serializable]
    public class GetMeetingTablesInputModel
    {
        public string token;
    }
}
