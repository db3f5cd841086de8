/*
 * Plain serializable record of one screen's presenter and web view owner, with no logic beyond its
 * two constructors.
 */
using System;

namespace VRMeeting.Session
{
    /// <summary>
    /// Who presents on a big screen (and owns its web view), as kept by the contentroom presenter calls.
    /// </summary>
    [Serializable]
    public class PrenseterAndWebViewOwnerData
    {
        public int id;
        public string token;
        public int screenIndex;
        public string presenterId;
        public string presenterName;
        public string webViewOwnerId;
        public string webViewOwnerName;
        public bool isOccupiedByRoomCreator;
        public long lastUpdateTime;
        public long currentTime;

        /// <summary>
        /// Kept explicitly because the other constructor exists; without it the type could no
        /// longer be built with no arguments.
        /// </summary>
        public PrenseterAndWebViewOwnerData()
        {
        }

        /// <summary>
        /// Sets every field except lastUpdateTime and currentTime, which stay 0. The argument order
        /// differs from the field order, because inScreenIndex comes after the web view owner's
        /// name.
        /// </summary>
        public PrenseterAndWebViewOwnerData(int inId, string inToken, string inPresenterId, string inPresenterName, string inWebViewOwnerId, string inWebViewOwnerName, int inScreenIndex, bool inIsOccupiedByRoomCreator)
        {
            id = inId;
            token = inToken;
            presenterId = inPresenterId;
            presenterName = inPresenterName;
            webViewOwnerId = inWebViewOwnerId;
            webViewOwnerName = inWebViewOwnerName;
            screenIndex = inScreenIndex;
            isOccupiedByRoomCreator = inIsOccupiedByRoomCreator;
        }
    }
}
