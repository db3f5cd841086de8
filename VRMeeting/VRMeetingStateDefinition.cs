/*
 * Holds three more int aliases of VRMeetingStateEnum values under StateID, so they follow that
 * enum's numbering.
 */
namespace VRMeeting
{
    /// <summary>State ids the telemetry compares with, as VRMeetingStateEnum values.</summary>
    public static class VRMeetingStateDefinition
    {
        public static class StateID
        {
            public const int Lobby = (int)VRMeetingStateEnum.LobbyIndoorState;
            public const int MainMeeting = (int)VRMeetingStateEnum.OnlineRoomState;
            public const int StartAnnotation = (int)VRMeetingStateEnum.RoomDisconnectionState;
        }
    }
}
