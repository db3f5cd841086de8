/*
 * Plain fields and no logic; data carries extra text for the request, and screenIndex names a
 * screen.
 */
using System;

namespace VRMeeting.Session
{
    /// <summary>
    /// Body of the content room requests that get a feature's state of the room.
    /// </summary>
    [Serializable]
    public class RetrieveContentRoomData
    {
        public string roomId;
        public string token;
        public string data;
        public int screenIndex;
    }
}
