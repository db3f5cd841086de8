/*
 * Carries a single read-only unfold flag, chosen once when the message is built.
 */
namespace VRMeeting.Events
{
    public class SetExtraBigScreenFoldUnFoldEvent
    {
        public readonly bool unfold;
        
        public SetExtraBigScreenFoldUnFoldEvent(bool unfold)
        {
            this.unfold = unfold;
        }
    }
}
