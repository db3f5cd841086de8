using VRMeeting.NORVATECBigScreen;

namespace VRMeeting.PDSBigScreen
{
    // The big screen's look: the NORVATEC big screen's view under the name the PDS big screen controller uses.
    public class PDSBigScreenView : NORVATECBigScreenView
    {
    }
}
