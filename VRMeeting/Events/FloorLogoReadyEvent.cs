namespace VRMeeting.Events
{
    /// <summary>
    /// The logo of the room's floor is loaded (or there is none): the room can be entered.
    /// </summary>
    public class FloorLogoReadyEvent
    {
    }
}
