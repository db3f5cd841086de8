/*
 * Carries a scene name chosen by the sender; the string is stored unchecked, so a null or empty
 * name passes through.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerChangeEnvironmentEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string sceneName;

        public VRMeetingMultiplayerChangeEnvironmentEvent(string senderPlayerId, string sceneName)
            : base(senderPlayerId)
        {
            this.sceneName = sceneName;
        }
    }
}
