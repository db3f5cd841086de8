namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The user asked to clear the room.
    /// </summary>
    public class ClearRoomRequestEvent
    {
    }
}
