/*
 * Each member takes its meeting state's value, so casting between the two enums keeps the state.
 */
namespace VRMeeting
{
    /// <summary>States entered on an alarm (a lost room connection), as VRMeetingStateEnum values.</summary>
    public enum AlarmStateType
    {
        RoomDisconnected = VRMeetingStateEnum.RoomDisconnectionState,
    }
}
