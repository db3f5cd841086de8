namespace VRMeeting.States.AppStates
{
    /// <summary>
    /// The head selection a new user gets after the calibration (VRMeetingCalibrationState and
    /// VRMeetingCheckCalibrationDataState ask for it as AvatarHeadSelectionState): the avatar setup state's avatar
    /// selection menu picks the preset avatar and its cloth colour, confirm goes on to the room login and back to the calibration.
    /// </summary>
    public class VRMeetingAvatarHeadSelectionState : VRMeetingAvatarSetupState
    {
    }
}
