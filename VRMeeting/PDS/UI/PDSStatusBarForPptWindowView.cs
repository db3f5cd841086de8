namespace VRMeeting.PDS.UI
{
    // The status bar of a slides window: the common bar, whose presentation button opens the presentation copy of
    // the slides.
    public class PDSStatusBarForPptWindowView : PDSStatusBarBaseView
    {
    }
}
