using CommonComponent;

namespace VRMeeting.Events.Draw3D
{
    // The drawing pen of one hand is switched on or off.
    public class PDSDraw3DDeviceEnableEvent
    {
        public readonly Hand hand;
        public readonly bool isEnable;

        public PDSDraw3DDeviceEnableEvent(Hand hand, bool isEnable)
        {
            this.hand = hand;
            this.isEnable = isEnable;
        }
    }
}
