namespace VRMeeting.Events.Multiplayer
{
    /// <summary>Event for the local player having left the lobby.</summary>
    public class PlayerLeftLobbyEvent
    {
    }
}
