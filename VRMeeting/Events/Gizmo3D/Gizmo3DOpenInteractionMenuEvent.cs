namespace VRMeeting.Events.Gizmo3D
{
    /// <summary>
    /// The interaction (context) menu of a 3D model was opened.
    /// </summary>
    public class Gizmo3DOpenInteractionMenuEvent
    {
    }
}
