namespace VRMeeting.Events.AvatarEvents
{
    /// <summary>
    /// The user's own avatar was created for the first time in this session.
    /// </summary>
    public class FirstTimeCreateSelfAvatarEvent
    {
    }
}
