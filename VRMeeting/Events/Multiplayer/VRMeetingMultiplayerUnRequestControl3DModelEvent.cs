/*
 * Holds a remote player giving up control of a 3D model: the model's long id and the id of who
 * gave it up, with a second name for that id.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>
    /// Another player's "un request control3 dmodel" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerUnRequestControl3DModelEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly long modelId;
        public readonly string unRequesterId;

        public VRMeetingMultiplayerUnRequestControl3DModelEvent(string senderPlayerId, long modelId, string unRequesterId)
            : base(senderPlayerId)
        {
            this.modelId = modelId;
            this.unRequesterId = unRequesterId;
        }

        /// <summary>The co-owner giving up control (the model viewer's name for it).</summary>
        public string requesterId
        {
            // Returns the same unRequesterId field, so requesterId and unRequesterId always agree.
            get { return unRequesterId; }
        }
    }
}
