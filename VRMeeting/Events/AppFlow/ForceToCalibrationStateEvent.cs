namespace VRMeeting.Events.AppFlow
{
    // The user asks to calibrate again (from the avatar setup or while calibrating): the calibration menu opens anew.
    public class ForceToCalibrationStateEvent
    {
    }
}
