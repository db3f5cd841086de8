/*
 * Gives short int names to some VRMeetingStateEnum values so code can compare them with the int
 * that GetCurStateId returns; being const, their values are built into the code that uses them.
 */
namespace VRMeeting
{
    /// <summary>State ids compared with VRMeetingStateManager.GetCurStateId(), as VRMeetingStateEnum values.</summary>
    public static class VRMeetingState
    {
        public const int VIVEPORT_LOGIN = (int)VRMeetingStateEnum.CheckAndWaitViveportState;
        public const int LOAD_PERSONAL_RESOURCE = (int)VRMeetingStateEnum.LoadPersonalResourceState;
        public const int WAIT = (int)VRMeetingStateEnum.WaitState;
        public const int NewLOBBY_LANDING = (int)VRMeetingStateEnum.NewLobbyLandingState;
        public const int VrInRoomScreen = (int)VRMeetingStateEnum.OnlineRoomState;
        public const int END_SCREEN = (int)VRMeetingStateEnum.EndScreenState;
        public const int StatusVideoScreen = (int)VRMeetingStateEnum.StatusVideoScreenState;
        public const int StatusSharedScreen = (int)VRMeetingStateEnum.StatusSharedScreenState;
    }
}
