/*
 * Plain fields and no logic; screenIndex names the screen, and the presenter and the web view
 * owner are each sent as an id with a display name.
 */
using System;

namespace VRMeeting.Session
{
    /// <summary>
    /// Body of contentroom/setpresenterandwebownerdata: the room's presenter and web view owner.
    /// </summary>
    [Serializable]
    public class UpdateContentRoomPresenterData
    {
        public string version;
        public string roomId;
        public string token;
        public string presenterId;
        public string presenterName;
        public int screenIndex;
        public string webViewOwnerId;
        public string webViewOwnerName;
    }
}
