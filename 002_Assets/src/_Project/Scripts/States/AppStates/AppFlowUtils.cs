namespace VRMeeting
{
    /// <summary>
    /// What the app flow remembers between states: the last personal office the user went to (as its owner, or the
    /// office a guest knocked on, kept to rejoin it), and whether the user has been through the first-time setup.
    /// </summary>
    public static class AppFlowUtils
    {
        public static bool IsLastOfficeOwner { get; set; }
        public static string LastOfficeToken { get; set; }
        public static string LastOfficeOwner { get; set; }
        public static string LastOfficeId { get; set; }
        public static string LastOfficePwd { get; set; }
        public static bool IsUserFirstTimeLaunch { get; set; }

        // A user who got past the lobby login page before and has neither the tutorial always shown nor the demo mode
        // on goes straight to the lobby.
        public static bool IsSecondTimeUser()
        {
            var savedData = VRMeetingDataManager.instance.PersonalSavedData.CurrentData;
            return savedData.progress.progressLobbyLoginPage && !savedData.setting.alwaysShowTutorial && !savedData.setting.demoMode;
        }
    }
}
