/*
 * Carries a file ID, its folder and a page index for showing a slide as an image; no URL is
 * included, and the page index is stored without a bounds check.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerPlayPptSlideImageEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string fileId;
        public readonly string underFolder;
        public readonly int pageIndex;

        public VRMeetingMultiplayerPlayPptSlideImageEvent(string senderPlayerId, string fileId, string underFolder, int pageIndex) : base(senderPlayerId)
        {
            this.fileId = fileId;
            this.underFolder = underFolder;
            this.pageIndex = pageIndex;
        }
    }
}
