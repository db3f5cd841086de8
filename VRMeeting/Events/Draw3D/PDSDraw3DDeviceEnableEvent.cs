/*
 * Event carrying whether to enable the pen and which hand takes it, both fixed at construction and
 * read-only afterwards.
 */
using CommonComponent;

namespace VRMeeting.Events.Draw3D
{
    /// <summary>The 3D pen is taken in a hand (or put away) from the sync menu.</summary>
    public class PDSDraw3DDeviceEnableEvent
    {
        public readonly bool isEnable;
        public readonly Hand hand;

        public PDSDraw3DDeviceEnableEvent(bool isEnable, Hand hand)
        {
            this.isEnable = isEnable;
            this.hand = hand;
        }
    }
}
