/*
 * Controls the 2D permission-check canvas. It keeps the view the menu framework hands in, and when
 * the close-app button is clicked it runs whatever action the owner set in OnCloseAppCallback. If
 * no action was set, the click does nothing.
 */
using CommonComponent;
using static CommonComponent.EventBus;
using CommonComponent.LogManager;
using SmartLocalization;
using System;
//using VRMeeting.DataStructure;
using VRMeeting.Events.AppEvents;
using VRMeeting.Events.UI;
using VRMeeting.Menu;
//using VRMeeting.PagePanel;
//using VRMeeting.PagePanel.Confirm;
using VRMeeting.Users;

namespace VRMeeting.NoneVR.UICanvas
{
    public class PermissionCheckCanvasController : MenuController
    {
        private PermissionCheckCanvasView permissionCheckView;

        public Action OnCloseAppCallback { get; set; } = null;

        protected override void SetMenuView(MenuView view)
        {
            permissionCheckView = view as PermissionCheckCanvasView;
        }

        protected override void CreateMenuModel()
        {
        }

        public void OnCloseAppButtonClick()
        {
            OnCloseAppCallback?.Invoke();
        }
    }
}
