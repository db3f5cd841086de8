namespace VRMeeting.Events.AvatarEvents
{
    /// <summary>The local avatar's information is to be sent to the other players.</summary>
    public class SyncLocalAvatarInfoToNetworkEvent
    {
    }
}
