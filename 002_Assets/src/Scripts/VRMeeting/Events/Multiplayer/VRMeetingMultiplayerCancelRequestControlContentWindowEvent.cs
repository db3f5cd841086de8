namespace VRMeeting.Events.Multiplayer
{
    // The requester cancelled the request for control of the published content window guid.
    public class VRMeetingMultiplayerCancelRequestControlContentWindowEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string guid;
        public readonly string requesterId;

        public VRMeetingMultiplayerCancelRequestControlContentWindowEvent(string senderPlayerId, string inGuid, string inRequesterId)
            : base(senderPlayerId)
        {
            guid = inGuid;
            requesterId = inRequesterId;
        }
    }
}
