namespace VRMeeting.Events.Multiplayer
{
    /// <summary>Event for the local player having left the room.</summary>
    public class PlayerLeftRoomEvent
    {
    }
}
