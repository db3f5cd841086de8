/*
 * Adds the room id and password to the fields of ClientVersionData; neither is checked here.
 */
using System;

namespace VRMeeting.Session
{
    /// <summary>
    /// Body of meetingarea/joinroom: the room id and password a user types.
    /// </summary>
    [Serializable]
    public class EnterContentRoomData : ClientVersionData
    {
        public string roomId;
        public string password;
    }
}
