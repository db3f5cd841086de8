namespace VRMeeting.States.AppStates
{
    /// <summary>
    /// The height information state entered from the lobby landing's edit height button
    /// (VRMeetingNewLobbyLandingState.GoToHeightInformationState): the height menu shows the saved height, and the
    /// confirmed height is saved and calibrated as in the first set-up.
    /// </summary>
    public class VRMeetingEditHeightState : VRMeetingHeightInformationState
    {
    }
}
