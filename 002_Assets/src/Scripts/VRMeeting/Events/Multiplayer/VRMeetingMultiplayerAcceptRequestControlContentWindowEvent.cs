namespace VRMeeting.Events.Multiplayer
{
    // The owner accepted requesterId's request for control of the published content window guid.
    public class VRMeetingMultiplayerAcceptRequestControlContentWindowEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string guid;
        public readonly string requesterId;

        public VRMeetingMultiplayerAcceptRequestControlContentWindowEvent(string senderPlayerId, string inGuid, string inRequesterId)
            : base(senderPlayerId)
        {
            guid = inGuid;
            requesterId = inRequesterId;
        }
    }
}
