namespace VRMeeting.Events.Draw3D
{
    /// <summary>The drawing tools are asked to let go of what they made (the room is being left).</summary>
    public class AutoDestroyEvent
    {
    }
}
