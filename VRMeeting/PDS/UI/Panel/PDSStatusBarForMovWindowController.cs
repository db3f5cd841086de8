/*
 * Overrides the web page bar's buttons to act on the parent movie menu, found by casting
 * parentUiStackObj and cached.
 */
using UnityEngine;
using VRMeeting.PDS.UI.ContentWindow;

namespace VRMeeting.PDS.UI.Panel
{
    /// <summary>
    /// The status bar of a movie window: publish and unpublish go through the window (its stream and player state),
    /// the bar sends the window's published data to the web service as the web page window's bar does.
    /// </summary>
    public class PDSStatusBarForMovWindowController : PDSStatusBarForWebPageController
    {
        private PDSContentWindowMovMenuController movMenuController;

        /// <summary>
        /// A failed cast leaves the field null, so the cast is retried on each access.
        /// </summary>
        private PDSContentWindowMovMenuController MovMenuController
        {
            get
            {
                if (null == movMenuController)
                {
                    movMenuController = parentUiStackObj as PDSContentWindowMovMenuController;
                }
                return movMenuController;
            }
        }

        public override void OnPublishBtnClick()
        {
            Debug.Log("[PDSStatusBarForMovWindowController][OnPublishBtnClick]");
            // Publish logs an error without the menu, while unpublish returns quietly.
            if (null == MovMenuController)
            {
                Debug.LogError("[PDSStatusBarForMovWindowController][OnPublishBtnClick] movMenuController is null");
                return;
            }
            MovMenuController.PublishWindow();
            // The view switches only after PublishWindow has been called; with no movie menu
            // neither happens.
            statusBarView.OnPublishBtnClick();
        }

        public override void OnUnPublishBtnClick()
        {
            Debug.Log("[PDSStatusBarForMovWindowController][OnUnPublishBtnClick]");
            if (null == MovMenuController)
            {
                return;
            }
            MovMenuController.UnPublishWindow();
        }

        public override void OnCloseBtnClick()
        {
            // The base close runs first, then the movie menu's CloseImp when present.
            base.OnCloseBtnClick();
            if (null != MovMenuController)
            {
                MovMenuController.CloseImp();
            }
        }
    }
}
