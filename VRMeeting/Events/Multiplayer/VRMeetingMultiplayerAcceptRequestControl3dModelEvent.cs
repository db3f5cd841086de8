/*
 * Carries a long model id and the requester's string id; the sender id passes to
 * VRMeetingMultiplayerBaseEvent first.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>
    /// Another player's "accept request control3d model" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerAcceptRequestControl3dModelEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly long modelId;
        /// <summary>
        /// This is kept apart from the sender id, so both the accepting player and the requesting
        /// player are known.
        /// </summary>
        public readonly string requesterId;

        public VRMeetingMultiplayerAcceptRequestControl3dModelEvent(string senderPlayerId, long modelId, string requesterId)
            : base(senderPlayerId)
        {
            this.modelId = modelId;
            this.requesterId = requesterId;
        }
    }
}
