/*
 * Carries one float web view volume with the sender's player ID; the value is stored as given,
 * with no clamping.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerSetWebViewVolumeEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly float webView01Volume;

        public VRMeetingMultiplayerSetWebViewVolumeEvent(string senderPlayerId, float webView01Volume) : base(senderPlayerId)
        {
            this.webView01Volume = webView01Volume;
        }
    }
}
