namespace VRMeeting.Events.Multiplayer
{
    /// <summary>Event for the lobby's room list having been updated.</summary>
    public class RoomListUpdateEvent
    {
    }
}
