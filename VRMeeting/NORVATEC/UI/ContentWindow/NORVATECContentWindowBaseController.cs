using VRMeeting.PDS.UI.ContentWindow;

namespace VRMeeting.NORVATEC.UI.ContentWindow
{
    /// <summary>
    /// Base of the NORVATEC room's content windows: a PDS content window (focus, publish, cast) of the room scene.
    /// </summary>
    public class NORVATECContentWindowBaseController : PDSContentWindowBaseController
    {
    }
}
