/*
 * Members alias VRMeetingStateEnum values, so (int) of a member equals the state machine's id, and
 * the two enums convert into each other through int. Some ids are shared with AppState, such as
 * the calibration data check, so a cast from either enum lands on the same state.
 */
namespace VRMeeting
{
    /// <summary>State ids of the avatar setup flow, as VRMeetingStateEnum values.</summary>
    public enum AppStateType
    {
        VRMeetingCheckAndWaitViveportState = VRMeetingStateEnum.CheckAndWaitViveportState,
        VRMeetingWaitLoginBeforeLobbyState = VRMeetingStateEnum.WaitLoginState,
        VRMeetingCheckCalibrationDataState = VRMeetingStateEnum.CheckCalibrationDataState,
        VRMeetingCalibrationState = VRMeetingStateEnum.CalibrationState,
        VRMeetingHeightInformationState = VRMeetingStateEnum.HeightInformationState,
        VRMeetingPoseSelectionState = VRMeetingStateEnum.PoseSelectionState,
        VRMeetingAvatarConfirmationState = VRMeetingStateEnum.AvatarConfirmState,
        VRMeetingAvatarHeadSelectionState = VRMeetingStateEnum.AvatarHeadSelectionState,
        VRMeetingWaitPopupDialog = VRMeetingStateEnum.WaitPopupDialogState,
    }
}
