/*
 * Groups telemetry name enums. Funnel lists page identifiers by scene, settings menu page and
 * dialog, and the menu and dialog groups each have a Close page.
 */
namespace VRMeeting.Telemetry
{
    /// <summary>
    /// Names used by telemetry.
    /// </summary>
    public static class VRMeetingTelemetryDefinition
    {
        /// <summary>
        /// Pages of the user funnel, reported when the user moves from one to another.
        /// </summary>
        public enum Funnel
        {
            VR_Page_Scene_Lobby,
            VR_Page_Scene_Room,
            VR_Page_Menu_Close,
            VR_Page_Menu_Settings_General,
            VR_Page_Menu_Settings_Audio,
            VR_Page_Menu_Settings_Language,
            VR_Page_Menu_Settings_Help_Feedback,
            VR_Page_Dialog_New_Feature_Available,
            VR_Page_Dialog_Close,
        }
    }
}
