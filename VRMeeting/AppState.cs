/*
 * Each member takes its value from VRMeetingStateEnum, so a cast to int gives the state machine's
 * id. Names can differ: WaitForEnterAvatarCodeState is EnterAvatarCodeState, and OnlineLobbyState
 * is LobbyIndoorState.
 */
namespace VRMeeting
{
    /// <summary>State ids of the lobby and avatar setup way flow, as VRMeetingStateEnum values.</summary>
    public enum AppState
    {
        CheckCalibrationDataState = VRMeetingStateEnum.CheckCalibrationDataState,
        SelectAvatarSetupWayState = VRMeetingStateEnum.SelectAvatarSetupWayState,
        WaitForEnterAvatarCodeState = VRMeetingStateEnum.EnterAvatarCodeState,
        WaitForEnterFileCodeState = VRMeetingStateEnum.WaitForEnterFileCodeState,
        OnlineLobbyState = VRMeetingStateEnum.LobbyIndoorState,
        NewLobbyLanding = VRMeetingStateEnum.NewLobbyLandingState,
    }
}
