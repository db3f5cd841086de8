namespace VRMeeting.Events.Draw3D
{
    /// <summary>
    /// The 3D drawing menu was closed: the pen state goes to the others again.
    /// </summary>
    public class CloseDrawMenuEvent
    {
    }
}
