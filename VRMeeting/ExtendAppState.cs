/*
 * Each member takes its value from VRMeetingStateEnum, so casting between the two enums keeps the
 * same state.
 */
namespace VRMeeting
{
    /// <summary>State ids of the meeting room flow, as VRMeetingStateEnum values.</summary>
    public enum ExtendAppState
    {
        MeetingRoom_OnlineRoom = VRMeetingStateEnum.OnlineRoomState,
        MeetingRoom_UnloadRoomResource = VRMeetingStateEnum.UnloadRoomResourceState,
        NewLobby_LandingState = VRMeetingStateEnum.NewLobbyLandingState,
    }
}
