/*
 * Lists the controller models that can be drawn, starting with None.
 */
namespace CommonComponent
{
    public enum VRControllerRenderModelType
    {
        None,
        Vive,
        Index,
        Focus,
        FocusFinch,
        Horus,
        Oculus,
        OculusQuest,
        Phone,
    }
}
