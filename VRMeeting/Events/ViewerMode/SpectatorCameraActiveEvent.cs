/*
 * One flag reports the spectator camera's new state: true when it was turned on, false when off.
 */
namespace VRMeeting.Events.ViewerMode
{
    /// <summary>
    /// The spectator camera was turned on or off (the viewer does not move the camera while it is on).
    /// </summary>
    public class SpectatorCameraActiveEvent
    {
        public readonly bool isActive;

        public SpectatorCameraActiveEvent(bool isActive)
        {
            this.isActive = isActive;
        }
    }
}
