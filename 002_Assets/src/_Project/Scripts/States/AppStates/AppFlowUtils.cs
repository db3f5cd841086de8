namespace VRMeeting
{
    /// <summary>
    /// What the app flow remembers between states: the last personal office the user went to (as its owner, or the
    /// office a guest knocked on, kept to rejoin it).
    /// </summary>
    public static class AppFlowUtils
    {
        public static bool IsLastOfficeOwner { get; set; }
        public static string LastOfficeToken { get; set; }
        public static string LastOfficeOwner { get; set; }
        public static string LastOfficeId { get; set; }
        public static string LastOfficePwd { get; set; }
    }
}
