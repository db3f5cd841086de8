/*
 * Carries the list of co-owner records for the room's 3D models after one closes, exposed under
 * two property names that return the same list.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>
    /// Another player's "update closed3 dmodel" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerUpdateClosed3DModelEvent : VRMeetingMultiplayerBaseEvent
    {
        /// <summary>
        /// The constructor keeps the caller's list instance, so later changes to that list are seen
        /// through this event; readonly only stops the field from being reassigned.
        /// </summary>
        public readonly System.Collections.Generic.List<VRMeeting.Session.UpdateContentRoomDataCoOwnerIds> coOwnerIds;

        public VRMeetingMultiplayerUpdateClosed3DModelEvent(string senderPlayerId, System.Collections.Generic.List<VRMeeting.Session.UpdateContentRoomDataCoOwnerIds> coOwnerIds)
            : base(senderPlayerId)
        {
            this.coOwnerIds = coOwnerIds;
        }

        /// <summary>The 3D models the room still has (the model viewer's name for the list).</summary>
        public System.Collections.Generic.List<VRMeeting.Session.UpdateContentRoomDataCoOwnerIds> urdList
        {
            // Returns the same list as coOwnerIds, not a copy.
            get { return coOwnerIds; }
        }
    }
}
