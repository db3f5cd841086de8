/*
 * Carries the index of the screen to close.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerScreenCloseEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly int screenIndex;

        /// <summary>
        /// Omitting screenIndex yields -1, which lies outside the range of valid array indices and
        /// so differs from any real screen index.
        /// </summary>
        public VRMeetingMultiplayerScreenCloseEvent(string senderPlayerId, int screenIndex = -1) : base(senderPlayerId)
        {
            this.screenIndex = screenIndex;
        }
    }
}
