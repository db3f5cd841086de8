/*
 * Same fields as UpdateContentRoomData; screenIndex names the screen, and data holds that screen's
 * state as text.
 */
using System;

namespace VRMeeting.Session
{
    /// <summary>
    /// Body of the content room requests that save a feature's state of one screen.
    /// </summary>
    [Serializable]
    public class UpdateContentRoomDataScreens
    {
        public string roomId;
        public string token;
        public string data;
        public int screenIndex;
    }
}
