/*
 * Gives every application state a fixed int: the state manager keys its state objects by these
 * ints and the state change events carry them. Every value is written out, so a new state takes an
 * unused number and existing numbers must stay as they are, because GetCurStateId's result and the
 * const aliases in VRMeetingState and VRMeetingStateDefinition are compared with them.
 */
namespace VRMeeting
{
    /// <summary>
    /// Every state of the application, in the order the app goes through them. The other id families
    /// (AppStateType, AppState, State, ExtendAppState, VRMeetingState, StateID, AlarmStateType, Common.VRMeetingAppState, AppStateManager.ApplicationState, Define.State and the int ids
    /// the states pass) name these same values. The int values 4, 26, 28, 33 and 51 are fixed by the states
    /// that pass them as literals.
    /// </summary>
    public enum VRMeetingStateEnum
    {
        // Boot
        InitAppState = 0,
        SettingState = 1,
        BootUpScreenState = 2,
        CheckSSOState = 3,
        CheckAndWaitViveportState = 4,
        SelectAccountState = 5,
        LoadPersonalResourceState = 6,
        CheckEmailLoginState = 7,
        LoadCommonResourceState = 8,
        VRMeetingLoadOnlineViewerModeSceneState = 9,
        LoadUserLoginSceneState = 10,
        LoadLogoSceneState = 11,
        LogoState = 12,
        LoadLobbySceneState = 13,
        WaitVrState = 14,
        /// <summary>
        /// An alias: WaitVrState and WaitVRState are the same value 14, so either spelling compares
        /// equal, and the state manager looks for a class under both names.
        /// </summary>
        WaitVRState = WaitVrState,
        IntroduceState = 15,
        ReleaseNoteState = 16,
        WelcomeState = 17,
        LanguageSelectionState = 18,
        SelectVRNonVRModeState = 19,
        SetupInstructionState = 20,
        WaitLoginState = 21,
        /// <summary>
        /// Same for 21: both spellings of the wait-login state are one value.
        /// </summary>
        WaitLogInState = WaitLoginState,

        // Avatar setup
        CheckCalibrationDataState = 22,
        CalibrationState = 23,
        HeightInformationState = 24,
        PoseSelectionState = 25,
        AvatarConfirmState = 26,
        SelectAvatarSetupWayState = 27,
        AvatarHeadSelectionState = 28,
        AvatarOutfitSelectionState = 29,
        AvatarColorSelectionState = 30,
        EnterAvatarCodeState = 31,

        // Lobby and meeting room
        WaitState = 32,
        ServerConnectionState = 33,
        LobbyIndoorState = 34,
        PortalState = 35,
        RoomConnectionState = 36,
        LoadRoomResourceState = 37,
        LoadRoomSceneState = 38,
        PostLoadRoomSceneState = 39,
        OnlineRoomState = 40,
        RoomDisconnectionState = 41,
        UnloadRoomResourceState = 42,
        QuitToViewerState = 43,
        RTMPersonalOfficeState = 44,
        /// <summary>
        /// Another alias, for 44; the two names differ in more than case, so the state manager
        /// tries both VRMeetingRTMPersonalOfficeState and VRMeetingRtmPersonOfficeState as class
        /// names and keeps whichever it finds first.
        /// </summary>
        RtmPersonOfficeState = RTMPersonalOfficeState,

        // Later additions
        CheckFacialTrackingState = 45,
        EditHeightState = 46,
        AvatarSetupState = 47,
        WaitForEnterFileCodeState = 48,
        NewLobbyCheckCalibrationDataState = 49,
        NewLobbyCheckAvatarAvailableState = 50,
        NewLobbyLandingState = 51,
        NewLobbyAvatarSelectionState = 52,
        NewLobbyCalibrationState = 53,
        NewLobbyForceUpdateAvatarState = 54,
        NewLobbyWaitForEnterAvatarCodeState = 55,
        NewLobbyAvatarHeadSelectionState = 56,
        NewLobbyAvatarColorSelectionState = 57,
        NewLobbyAvatarOutfitSelectionState = 58,
        WaitPopupDialogState = 59,
        CheckFirstLiarDiceState = 60,
        StartAnnotationState = 61,
        EndScreenState = 62,
        StatusVideoScreenState = 63,
        StatusSharedScreenState = 64,
        NVDetailedRoomScreenState = 65,
        ModelViewingState = 66,
    }
}
