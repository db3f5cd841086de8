namespace VRMeeting.Events.Multiplayer
{
    // Another user deleted (or made private again) the published content window guid.
    public class VRMeetingMultiplayerDelContentWindowEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string guid;
        public readonly long timeStamp;

        public VRMeetingMultiplayerDelContentWindowEvent(string senderPlayerId, string inGuid, long inTimeStamp)
            : base(senderPlayerId)
        {
            guid = inGuid;
            timeStamp = inTimeStamp;
        }
    }
}
