/*
 * Carries a clearAll flag alongside a single long model ID; both are always populated, since the
 * constructor makes neither optional.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerClose3DModelEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly bool clearAll;
        public readonly long id;

        public VRMeetingMultiplayerClose3DModelEvent(string senderPlayerId, bool clearAll, long id)
            : base(senderPlayerId)
        {
            this.clearAll = clearAll;
            this.id = id;
        }
    }
}
