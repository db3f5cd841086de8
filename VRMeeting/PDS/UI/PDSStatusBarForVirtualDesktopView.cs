/*
 * Status bar for a virtual desktop window that can swallow exactly one publish click and can turn
 * off all of its own buttons in one call. SetNotSwitchToUnPublishOnce arms a skip flag, and the
 * next OnPublishBtnClick clears it.
 */
namespace VRMeeting.PDS.UI
{
    /// <summary>
    /// The status bar of a virtual desktop window: the common bar; a publish click refused before it is sent (the
    /// sharing time limit) leaves the publish button as it is once; a lost remote desktop disables every button.
    /// </summary>
    public class PDSStatusBarForVirtualDesktopView : PDSStatusBarBaseView
    {
        private bool isNotSwitchToUnPublishOnce = false;

        public void SetNotSwitchToUnPublishOnce()
        {
            isNotSwitchToUnPublishOnce = true;
        }

        public override void OnPublishBtnClick()
        {
            // The armed flag is used up by this click, so only the first click after arming is
            // skipped and every later click runs the base handling again.
            if (isNotSwitchToUnPublishOnce)
            {
                isNotSwitchToUnPublishOnce = false;
                return;
            }
            base.OnPublishBtnClick();
        }

        public void UnCastToScreenBtnToNormal(int inScreenIndex)
        {
            SetCastToScreenBtnToNormal(inScreenIndex);
        }

        public void SetAllBtnsDisabled()
        {
            SetPublishBtnEnable(false);
            SetUnPublishBtnEnable(false);
            SetCastRootBtnEnable(false);
            SetOpenScaleMenuBtnEnable(false);
            SetCloseScaleMenuBtnEnable(false);
            SetRequestControlBtnEnable(false);
        }
    }
}
