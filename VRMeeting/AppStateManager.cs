/*
 * The nested enum's member shares its value with VRMeetingStateEnum, so an int cast gives the
 * state machine's id.
 */
namespace VRMeeting
{
    /// <summary>The non-VR viewer's screen ids, as VRMeetingStateEnum values.</summary>
    public static class AppStateManager
    {
        public enum ApplicationState
        {
            NV_DetailedRoomScreen = VRMeetingStateEnum.NVDetailedRoomScreenState,
        }
    }
}
