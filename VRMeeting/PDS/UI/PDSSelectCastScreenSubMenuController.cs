/*
 * Drives the sub menu in which a content window picks a big screen to cast to. Show asks the big
 * screen manager how many screens the room has and has the view build or reuse one cast button per
 * screen. It then puts the uncast button in place for the first screen the parent window is
 * already casting to, and raises an event that opens the screen index preview. Hide raises the
 * matching close event. The remaining methods pass button state changes, by screen index, to the
 * view, which ignores indices outside the buttons it has built.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting.PDS.UI
{
    public class PDSSelectCastScreenSubMenuController : MonoBehaviour
    {
        [SerializeField]
        private ContentWindow.PDSContentWindowBaseController parentContenWindow;
        [SerializeField]
        private PDSStatusBarBaseView statusBarView;
        [SerializeField]
        private PDSSelectCastScreenSubMenuView menuView;

        public void Show()
        {
            // If either reference is unassigned, Show returns before doing anything, so the menu
            // stays hidden and no preview event is raised.
            if (null == menuView)
            {
                Debug.LogError("[PDSSelectCastScreenSubMenuController][Show] No menuView, please assign it");
                return;
            }

            if (null == parentContenWindow)
            {
                Debug.LogError("[PDSSelectCastScreenSubMenuController][Show] No parentContenWindow, please assign it");
                return;
            }

            int tempBigScreenNum = PDSBigScreen.VRMeetingPDSBigScreenManager.instance.GetBigScreenNumber();
            Debug.Log("[PDSSelectCastScreenSubMenuController][Show] tempBigScreenNum : " + tempBigScreenNum);

            // This must run before the loop below, because CreateCastScreenBtns hides every uncast
            // button. The loop then restores the one that applies.
            menuView.CreateCastScreenBtns(tempBigScreenNum, parentContenWindow);

            gameObject.SetActive(true);

            // Here we need re-shown the unCast btn
            for (int i = 0; i < tempBigScreenNum; i++)
            {
                // The break ends the search at the first screen found, so at most one uncast
                // button is shown.
                if (parentContenWindow.IsCastingToBigScreen(i))
                {
                    Debug.Log("[PDSSelectCastScreenSubMenuController][Show] window is casting to big screen : " + i);
                    menuView.ShowUnCastBtn(i);
                    break;
                }
            }

            // The parent window's game object travels with the event so listeners can tell which
            // window opened the preview.
            EventBus.TriggerEvent(new Events.PDSBigScreen.OpenBigScreenIndexPreviewEvent(parentContenWindow.gameObject));
        }

        public void Hide()
        {
            // Closes the preview before deactivating the menu, pairing with the open event raised
            // by Show.
            EventBus.TriggerEvent(new Events.PDSBigScreen.CloseBigScreenIndexPreviewEvent(parentContenWindow.gameObject));
            gameObject.SetActive(false);
        }

        public void ShowUnCastBtn(int inScreenIndex)
        {
            menuView.ShowUnCastBtn(inScreenIndex);
        }

        public void ShowCastBtn(int inScreenIndex)
        {
            menuView.ShowCastBtn(inScreenIndex);
        }

        public void SwitchToOpenCastToScreenSubMenuBtn()
        {
            // Closing goes through the status bar view's handler for its close button rather than
            // through Hide.
            statusBarView.OnCloseCastToBigScreenSubMenuClick();
        }

        public void SetCastToScreenBtnToNormal(int inScreenIndex)
        {
            Debug.Log("[PDSSelectCastScreenSubMenuController][SetCastToScreenBtnToNormal] inScreenIndex : " + inScreenIndex);

            menuView.SetCastToScreenBtnToNormal(inScreenIndex);
        }

        public void SetCastToScreenBtnEnable(int inScreenIndex, bool inEnable)
        {
            Debug.Log("[PDSSelectCastScreenSubMenuController][SetCastToScreenBtnEnable] inScreenIndex : " + inScreenIndex + 
                ", enable : " + inEnable);
            menuView.SetBtnEnable(inScreenIndex, inEnable);
        }

        public void ForceClickUnCastToScreenBtnAndNoMoveBack(int inIndex, bool inNeedToMoveToHmd = true)
        {
            // The flag, true by default, is passed to the view unchanged; the method name
            // describes the opposite of the default.
            menuView.ForceClickUnCastToScreenBtn(inIndex, inNeedToMoveToHmd);
        }
    }
}
