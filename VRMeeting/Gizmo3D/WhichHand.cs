/*
 * Hand ids where None is -1, so Left and Right keep 0 and 1.
 */
namespace VRMeeting.Gizmo3D
{
    /// <summary>
    /// The hand dragging a gizmo handle (the values of CommonComponent.Hand), or none.
    /// </summary>
    public enum WhichHand
    {
        None = -1,
        Left = 0,
        Right = 1,
    }
}
