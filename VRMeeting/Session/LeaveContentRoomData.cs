/*
 * Token and version fields only; unlike the join bodies, it does not extend ClientVersionData.
 */
using System;

namespace VRMeeting.Session
{
    /// <summary>
    /// Body of meetingarea/leaveroom.
    /// </summary>
    [Serializable]
    public class LeaveContentRoomData
    {
        public string token;
        public string version;
    }
}
