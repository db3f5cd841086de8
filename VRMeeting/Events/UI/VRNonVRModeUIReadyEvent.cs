namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The VR / non-VR mode selection canvas is ready.
    /// </summary>
    public class VRNonVRModeUIReadyEvent
    {
    }
}
