/*
 * The same as UpdateContentRoomPresenterData without the web view owner fields, so only the
 * presenter of the screen is sent.
 */
using System;

namespace VRMeeting.Session
{
    /// <summary>
    /// Body of contentroom/setpresenterdatascreens: the presenter of one screen.
    /// </summary>
    [Serializable]
    public class UpdateContentRoomPresenterDataScreens
    {
        public string version;
        public string roomId;
        public string token;
        public string presenterId;
        public string presenterName;
        public int screenIndex;
    }
}
