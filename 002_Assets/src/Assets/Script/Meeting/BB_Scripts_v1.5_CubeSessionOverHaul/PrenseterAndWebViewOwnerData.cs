using System;

namespace VRMeeting.Session
{
    /// <summary>
    /// Who presents on a big screen (and owns its web view), as kept by the contentroom presenter calls.
    /// </summary>
    [Serializable]
    public class PrenseterAndWebViewOwnerData
    {
        public int screenIndex;
        public string presenterId;
        public string presenterName;
        public string webViewOwnerId;
        public bool isOccupiedByRoomCreator;
    }
}
