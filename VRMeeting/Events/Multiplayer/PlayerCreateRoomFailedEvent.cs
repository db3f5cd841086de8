namespace VRMeeting.Events.Multiplayer
{
    /// <summary>Event for a failed attempt to create a room.</summary>
    public class PlayerCreateRoomFailedEvent
    {
    }
}
