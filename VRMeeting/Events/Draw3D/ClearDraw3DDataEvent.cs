namespace VRMeeting.Events.Draw3D
{
    /// <summary>Another player cleared the room's 3D drawings.</summary>
    public class ClearDraw3DDataEvent
    {
    }
}
