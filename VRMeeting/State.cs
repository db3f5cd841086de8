/*
 * Gives boot-flow names to VRMeetingStateEnum values. Each member is defined as one of that enum's
 * values, so casting a State to VRMeetingStateEnum gives the matching state. The numbers come only
 * from the other enum, so renumbering that enum renumbers these members too.
 */
namespace VRMeeting
{
    /// <summary>State ids of the boot flow (settings, SSO check, device check), as VRMeetingStateEnum values.</summary>
    public enum State
    {
        INIT_PLUGINS = VRMeetingStateEnum.SettingState,
        /// <summary>
        /// The device checker start maps to the boot-up screen state.
        /// </summary>
        EState_DeviceChecker_Start = VRMeetingStateEnum.BootUpScreenState,
        EState_CheckSSO = VRMeetingStateEnum.CheckSSOState,
        EState_CheckAndWaitViveport = VRMeetingStateEnum.CheckAndWaitViveportState,
        EState_SSO_Select_No_Valid_Viveport_Account = VRMeetingStateEnum.SelectAccountState,
        /// <summary>
        /// The reload name maps to the state that loads the lobby scene.
        /// </summary>
        EState_ReloadLobbyScene = VRMeetingStateEnum.LoadLobbySceneState,
        EState_CheckCalibrationData = VRMeetingStateEnum.CheckCalibrationDataState,
        EState_SelectAvatarSetupWay = VRMeetingStateEnum.SelectAvatarSetupWayState,
        CHECK_VIVE_VIBE = VRMeetingStateEnum.CheckFacialTrackingState,
        NEW_LOBBY_CALIBRATION = VRMeetingStateEnum.NewLobbyCalibrationState,
        CHECK_FIRST_LIAR_DICE = VRMeetingStateEnum.CheckFirstLiarDiceState,
    }
}
