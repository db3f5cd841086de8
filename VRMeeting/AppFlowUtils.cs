/*
 * Static properties shared by the whole app flow for the life of the process. They are not saved,
 * so a restart sets the office fields back to null and the first-launch flag back to true.
 * IsSecondTimeUser reads the saved data instead.
 */
namespace VRMeeting
{
    /// <summary>
    /// What the app flow remembers between states: the last personal office the user went to (as its owner, or the
    /// office a guest knocked on, kept to rejoin it), and whether the user is new.
    /// </summary>
    public static class AppFlowUtils
    {
        public static bool IsLastOfficeOwner { get; set; }
        public static string LastOfficeToken { get; set; }
        public static string LastOfficeOwner { get; set; }
        public static string LastOfficeId { get; set; }
        public static string LastOfficePwd { get; set; }

        /// <summary>True until the user is found to have used the app before (it is this launch's first pass).</summary>
        public static bool IsUserFirstTimeLaunch { get; set; } = true;

        /// <summary>The user went through the lobby login page before and asked for neither the tutorial nor the demo.</summary>
        public static bool IsSecondTimeUser()
        {
            // Needs the data manager's instance and its current data. Lobby login seen, tutorial
            // off and demo off give true; any other mix gives false.
            SavedData.Data data = VRMeetingDataManager.instance.PersonalSavedData.CurrentData;
            return data.progress.progressLobbyLoginPage && !data.setting.alwaysShowTutorial && !data.setting.demoMode;
        }
    }
}
