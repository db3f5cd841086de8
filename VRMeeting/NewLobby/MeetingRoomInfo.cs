/*
 * A plain data record: public fields under [Serializable], so a serializer that matches field
 * names can fill it. Any field that receives no value stays null, 0 or false, and the two times
 * are 64-bit.
 */
using System;

namespace VRMeeting.NewLobby
{
    /// <summary>
    /// One booked meeting (or personal office) as the room management service lists it; times are Unix seconds.
    /// </summary>
    [Serializable]
    public class MeetingRoomInfo
    {
        public string roomId;
        public string token;
        public string creator;
        public string ownerName;
        public string description;
        public string customScene;
        public string hostCode;
        public string partCode;
        public long startTime;
        public long endTime;
        public bool isRecurring;
    }
}
