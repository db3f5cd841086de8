/*
 * Same fields as UpdateContentRoomDataScreens; screenIndex is an int, so when it is left unset it
 * is 0 rather than missing.
 */
using System;

namespace VRMeeting.Session
{
    /// <summary>
    /// Body of the content room requests that save a feature's state of the room (a screen's, when screenIndex is set).
    /// </summary>
    [Serializable]
    public class UpdateContentRoomData
    {
        public string roomId;
        public string token;
        public string data;
        public int screenIndex;
    }
}
