/*
 * Carries a content window GUID and the page number to show; the page is stored as given, with no
 * bounds check.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerPdfContentWindowChangePageEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string guid;
        public readonly int page;

        public VRMeetingMultiplayerPdfContentWindowChangePageEvent(
            string senderPlayerId
            , string inGuid
            , int inPage)
            : base(senderPlayerId)
        {
            guid = inGuid;
            page = inPage;
        }
    }
}
