/*
 * Adds only the token to the fields inherited from ClientVersionData; nothing is checked here.
 */
using System;

namespace VRMeeting.Session
{
    /// <summary>
    /// Body of meetingarea/joinroombytoken: the token of a room joined before.
    /// </summary>
    [Serializable]
    public class EnterContentRoomByTokenData : ClientVersionData
    {
        public string token;
    }
}
