using VRMeeting.NORVATECBigScreen;

namespace VRMeeting.PDSBigScreen
{
    // Who presents on a big screen: the NORVATEC big screen's model under the name the PDS big screen controller uses.
    public class PDSBigScreenModel : NORVATECBigScreenModel
    {
    }
}
