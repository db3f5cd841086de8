/*
 * Carries a content window GUID plus the image's x and y position and its x and y scale as
 * separate floats, which allows non-uniform scaling; nothing is validated, so zero or negative
 * scales pass through unchanged.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerPDSContentWindowUpdateImageMoveZoomEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string guid;
        public readonly float x;
        public readonly float y;
        public readonly float scaleX;
        public readonly float scaleY;

        public VRMeetingMultiplayerPDSContentWindowUpdateImageMoveZoomEvent(
            string senderPlayerId
            , string inGuid
            , float inX
            , float inY
            , float inScaleX
            , float inScaleY)
            : base(senderPlayerId)
        {
            guid = inGuid;
            x = inX;
            y = inY;
            scaleX = inScaleX;
            scaleY = inScaleY;
        }
    }
}
