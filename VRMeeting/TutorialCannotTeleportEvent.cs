namespace VRMeeting
{
    /// <summary>
    /// The user pointed the teleporter at a place that cannot be reached.
    /// </summary>
    public class TutorialCannotTeleportEvent
    {
    }
}
