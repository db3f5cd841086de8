/*
 * Carries only the sender's player ID; the type alone signals that sharing stops.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerDesktopViewerUnShareEvent : VRMeetingMultiplayerBaseEvent
    {
        public VRMeetingMultiplayerDesktopViewerUnShareEvent(string senderPlayerId) : base(senderPlayerId)
        {
        }
    }
}
