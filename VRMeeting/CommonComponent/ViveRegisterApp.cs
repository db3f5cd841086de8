/*
 * Holds only constants, so every value is fixed at compile time and copied into any assembly that
 * uses it. Choosing another environment means changing these constants, not a setting at run time.
 */
namespace CommonComponent
{
    /// <summary>
    /// Registration of this app with the account service: client ids, the user API domains per environment, the
    /// device type it registers, and the names of the files the account handler keeps.
    /// </summary>
    public static class ViveRegisterApp
    {
        public const string PRD_AccountClientId = "vive-sync-business";
        public const string STG_AccountClientId = "vive-sync-business-stage";

        public const string PRD_UserAPIDomain = "https://meeting.example/";
        public const string STG_UserAPIDomain = "https://stage.meeting.example/";
        public const string DEV_UserAPIDomain = "https://dev.meeting.example/";
        public const string PRDK8S_UserAPIDomain = "https://k8s.meeting.example/";
        public const string STGK8S_UserAPIDomain = "https://k8s-stage.meeting.example/";
        public const string DEVK8S_UserAPIDomain = "https://k8s-dev.meeting.example/";
        /// <summary>
        /// The domain in use is the production one; the stage, dev and K8S domains take effect only
        /// where code names them directly.
        /// </summary>
        public const string UserApiDomain = PRD_UserAPIDomain;

        public const string Type = "Sync_Business";

        public const string APP_DataFolderName = "VRMeetingAccount";
        /// <summary>
        /// Each account has a plain .dat name and an .enc name, for the Sync and Viveport accounts
        /// alike.
        /// </summary>
        public const string PID_SyncFile = "SyncAccount.dat";
        public const string PID_SyncEncFile = "SyncAccount.enc";
        public const string PID_ViveportFile = "ViveportAccount.dat";
        public const string PID_ViveportEncFile = "ViveportAccount.enc";
    }
}
