/*
 * The same as RetrieveContentRoomData without the data field: only the room, the token and the
 * screen index.
 */
using System;

namespace VRMeeting.Session
{
    /// <summary>
    /// Body of the content room requests that get a feature's state of one screen.
    /// </summary>
    [Serializable]
    public class RetrieveContentRoomDataScreens
    {
        public string roomId;
        public string token;
        public int screenIndex;
    }
}
