/*
 * lineId names the line to add or delete, and data carries any content of the line as text.
 */
using System;

namespace VRMeeting.Session
{
    /// <summary>
    /// Body of the requests that add or delete one 3D drawing line of the room.
    /// </summary>
    [Serializable]
    public class UpdateContentRoomDataWithLineId
    {
        public string roomId;
        public string token;
        public string data;
        public string lineId;
    }
}
