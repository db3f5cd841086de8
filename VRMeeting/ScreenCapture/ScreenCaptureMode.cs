/*
 * Selfie mode turns the capture camera 180 degrees about its up axis.
 */
namespace VRMeeting.ScreenCapture
{
    // The snapshot camera faces the scene (normal) or the user (selfie).
    public enum ScreenCaptureMode
    {
        NormalMode,
        SelfieMode,
    }
}
