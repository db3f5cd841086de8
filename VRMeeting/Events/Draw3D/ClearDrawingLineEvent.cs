namespace VRMeeting.Events.Draw3D
{
    /// <summary>Clear every 3D line of the room (the options menu's clear button).</summary>
    public class ClearDrawingLineEvent
    {
    }
}
