/*
 * Carries only the long id of a 3D model that a remote player is requesting control of, plus the
 * sender id.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>
    /// Another player's "under requesting control3 dmodel" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerUnderRequestingControl3DModelEvent : VRMeetingMultiplayerBaseEvent
    {
        /// <summary>
        /// Same long id type as in the un request message, so both refer to one model.
        /// </summary>
        public readonly long modelId;

        public VRMeetingMultiplayerUnderRequestingControl3DModelEvent(string senderPlayerId, long modelId)
            : base(senderPlayerId)
        {
            this.modelId = modelId;
        }
    }
}
