namespace CommonComponent
{
    /// <summary>
    /// Raised by VRSystem once the camera rig, the HMD and the controllers are in place.
    /// </summary>
    public class CameraRigBuiltEvent
    {
    }
}
