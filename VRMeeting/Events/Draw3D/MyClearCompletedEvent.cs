namespace VRMeeting.Events.Draw3D
{
    /// <summary>The room's 3D drawings were cleared by the local player.</summary>
    public class MyClearCompletedEvent
    {
    }
}
