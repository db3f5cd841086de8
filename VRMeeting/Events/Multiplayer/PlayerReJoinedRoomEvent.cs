namespace VRMeeting.Events.Multiplayer
{
    /// <summary>Event for the local player having rejoined the room after a drop.</summary>
    public class PlayerReJoinedRoomEvent
    {
    }
}
