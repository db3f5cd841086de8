/*
 * utcTime is an unsigned 64-bit value, so a time below zero cannot be sent.
 */
using System;

namespace VRMeeting.Session
{
    /// <summary>
    /// Body of the request that gets the room's 3D drawings added since a UTC time.
    /// </summary>
    [Serializable]
    public class RetrieveContentRoomWithTimeData
    {
        public string roomId;
        public string token;
        public ulong utcTime;
    }
}
