/*
 * Event carrying one read-only flag, true to switch the eraser on and false to switch it off.
 */
namespace VRMeeting.Events.Draw3D
{
    /// <summary>The eraser of the 3D pen is switched on or off.</summary>
    public class PDSDraw3DEraserEnableEvent
    {
        public readonly bool isEnable;

        public PDSDraw3DEraserEnableEvent(bool isEnable)
        {
            this.isEnable = isEnable;
        }
    }
}
