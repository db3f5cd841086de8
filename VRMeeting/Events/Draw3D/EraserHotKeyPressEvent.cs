namespace VRMeeting.Events.Draw3D
{
    /// <summary>
    /// The grip button switched between the pen and the eraser while drawing.
    /// </summary>
    public class EraserHotKeyPressEvent
    {
    }
}
