namespace VRMeeting.Gizmo3D
{
    /// <summary>
    /// The scale handle of the gizmo (the model is rebuilt and its bounds measured again when it is let go).
    /// </summary>
    public class ScalePoint : TransformControl
    {
    }
}
