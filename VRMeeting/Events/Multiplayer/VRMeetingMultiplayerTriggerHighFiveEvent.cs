/*
 * Carries a remote high five effect as the world position, rotation and size at which to play it,
 * using Unity's vector and quaternion types.
 */
using UnityEngine;

namespace VRMeeting.Events.Multiplayer
{
    /// <summary>
    /// Another player's "trigger high five" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerTriggerHighFiveEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly Vector3 effectPos;
        /// <summary>
        /// The field name is spelled effetcRot; code reading it must use that spelling.
        /// </summary>
        public readonly Quaternion effetcRot;
        /// <summary>
        /// Size as an integer, taken as given with no range check.
        /// </summary>
        public readonly int effectSize;

        public VRMeetingMultiplayerTriggerHighFiveEvent(string senderPlayerId, Vector3 effectPos, Quaternion effetcRot, int effectSize)
            : base(senderPlayerId)
        {
            this.effectPos = effectPos;
            this.effetcRot = effetcRot;
            this.effectSize = effectSize;
        }
    }
}
