namespace VRMeeting.Common
{
    /// <summary>States the personal office asks for, as VRMeetingStateEnum values.</summary>
    public static class VRMeetingAppState
    {
        /// <summary>Being made to leave the room: the room is disconnected and its resources unloaded.</summary>
        public const int FORCE_LEAVE_ROOM = (int)VRMeetingStateEnum.RoomDisconnectionState;
    }
}
