namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The room was cleared (content windows, notes, drawings removed): the host control panel redoes its room locks.
    /// </summary>
    public class ClearRoomCompleteEvent
    {
    }
}
