/*
 * One flag carries the choice: true for non-VR (viewer) mode, false for VR.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The user chose VR or non-VR (viewer) mode.
    /// </summary>
    public class SelectVRNonVRModeEvent
    {
        public readonly bool isNonVRMode;

        public SelectVRNonVRModeEvent(bool isNonVRMode)
        {
            this.isNonVRMode = isNonVRMode;
        }
    }
}
