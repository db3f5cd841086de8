/*
 * Shows the release notes in the viewer's shared web view instead of on its own canvas. Whenever
 * the root is asked to show, it keeps its own root hidden and raises a web-active event with an
 * address built from the current release-note version. Closing the web view and clicking confirm
 * both raise the same confirmed event, so listeners see one outcome either way.
 */
using CommonComponent;
using static CommonComponent.EventBus;
using UnityEngine;
using UnityEngine.UI;
//using VRMeeting.Audio;
//using VRMeeting.DataStructure;
//using VRMeeting.Events.Device;
using VRMeeting.Menu;
using VRMeeting.Users;
//using VRMeeting.Devices.HTCCMV2NonVRMode;
//using VRMeeting.User;
using VRMeeting.Events.PDS;
using VRMeeting.UserRole;
using SmartLocalization;
//using VRMeeting.Settings;
using VRMeeting.Events.UI;
using VRMeeting.Events;
//using VRMeeting.Events.Meeting;
//using VRMeeting.Events.DocShare;
using VRMeeting.Events.ViewerMode;
using CommonComponent.LogManager;
//using VRMeeting.PagePanel;
//using VRMeeting.PagePanel.Confirm;
using UnityEngine.EventSystems;
//using VRMeeting.DocShare;

namespace VRMeeting.NoneVR.UICanvas
{
    public class ReleaseNoteStateCanvasController : ViewerModeCanvasController
    {
        private ReleaseNoteStateCanvasView releaseNoteStateCanvasView;
        string releaseNoteMessage = string.Empty;

        protected override void SetMenuView(MenuView view)
        {
            releaseNoteStateCanvasView = view as ReleaseNoteStateCanvasView;
            uiId = 6;
        }

        protected override void CreateMenuModel()
        {
        }

        private void OnEnable()
        {
            // Refreshes the language and note text on enable, even though this canvas's root stays
            // hidden.
            this.releaseNoteStateCanvasView.OnLanguageChange();
            this.releaseNoteStateCanvasView.SetReleaseNote();
        }

        public override void SetUiRootActive(bool value)
        {
            Debug.Log("[ReleaseNoteStateCanvasController::SetUiRootActive] value:" + value);
            // Always passes false, so this canvas's own root never shows; value only decides
            // whether the web view opens.
            base.SetUiRootActive(false);
            if (value)
            {
                string curVersion = VRMeetingVersionControlManager.instance.ReleaseNoteVersion;
                // The version is appended as a path segment, so a version of 5.2 makes the path
                // end in app-5.2/.
                string targetUrl = "https://releasenotes.example/release-notes/app-" + curVersion + "/";
                EventBus.TriggerEvent(new ViewerModeCommonWebActiveEvent(true, targetUrl, OnWebCloseCallback));
            }
        }

        public void OnConfirmdClick()
        {
            Debug.Log("[ReleaseNoteStateCanvasController::OnConfirmdClick]");
            EventBus.TriggerEvent(new OnReleaseNoteConfirmedButtonClickedEvent());
        }

        public void OnWebCloseCallback()
        {
            Debug.Log("[ReleaseNoteStateCanvasController::OnWebCloseCallback]");
            // Raises the same event as OnConfirmdClick, so closing the web view counts as
            // confirming.
            EventBus.TriggerEvent(new OnReleaseNoteConfirmedButtonClickedEvent());
        }
    }
}
