/*
 * Holds one PrenseterAndWebViewOwnerData value, set by the constructor and read-only from then on.
 */
using VRMeeting.Session;

namespace VRMeeting.Events
{
    public class SetBigScreenPresenterEvent 
    {
        public readonly PrenseterAndWebViewOwnerData data;

        public SetBigScreenPresenterEvent(PrenseterAndWebViewOwnerData data)
        {
            this.data = data;
        }   
    }
}
