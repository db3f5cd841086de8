using System.Reflection;
using CommonComponent;
using UnityEngine;
using uWindowCapture;
using VRMeeting.ConferenceCall;
using VRMeeting.Events.PDS.UI.ContentWindow;
using VRMeeting.Events.PDS.UI.Panel;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.PDS.UI.Panel;
using VRMeeting.Tests.Windows;
using Xunit;

namespace VRMeeting.Tests.Media
{
    /// <summary>
    /// In the room, Ann opens the virtual desktop panel (the sync menu's button) and presses Teams: Teams is launched on
    /// her unpublished monitor, a conference call window of that monitor opens and the panel closes; closing the window
    /// leaves the call. Zoom, pressed on the panel again, starts its call the same way.
    /// </summary>
    public class ConferenceCallPanelTests
    {
        [Fact]
        public void TeamsOrZoomFromTheVirtualDesktopPanelOpensACallWindowOfTheMonitor()
        {
            using (var room = new WindowsRoom())
            {
                // A single monitor of 2000 by 1000 at the origin; it gets id 0, which the window
                // is checked against below.
                DesktopStandIn.AddMonitor(0, 0, 2000, 1000);
                UnityHost.Run(2);
                EventBus.TriggerEvent(new PDSOpenVirtualDesktopPanelEvent(Hand.RIGHT, null));
                UnityHost.Run(2);
                Object.FindObjectOfType<PDSPanelConferenceCallView>().transform.Find("TeamsBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
                UnityHost.Run(3);

                Assert.Equal(ConferenceType.Teams, VRMeetingConferenceCallManager.instance.CurrentConCall);
                var window = Object.FindObjectOfType<PDSContentWindowVirtualDesktopMenuController>();
                Assert.Equal(0, window.MonitorId);
                // The panel closes once the call has started.
                Assert.Null(Object.FindObjectOfType<PDSPanelVirtualDesktopController>());
                // The call window shows the call's UI.
                PDSContentWindowConCallController conCall = window.GetComponentInChildren<PDSContentWindowConCallController>(true);
                // Read by reflection, since the call UI object is a private field of the
                // controller.
                Assert.True(((GameObject)typeof(PDSContentWindowConCallController).GetField("conCallUiGo", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(conCall)).activeSelf);

                // Closing the window ends the call: the current call goes back to None.
                Login.SignInTests.Press(window.StatusBar, "closeBtn");
                Assert.Equal(ConferenceType.None, VRMeetingConferenceCallManager.instance.CurrentConCall);

                // The panel again: its Zoom button.
                EventBus.TriggerEvent(new PDSOpenVirtualDesktopPanelEvent(Hand.RIGHT, null));
                UnityHost.Run(2);
                Object.FindObjectOfType<PDSPanelConferenceCallView>().transform.Find("ZoomBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
                UnityHost.Run(3);
                Assert.Equal(ConferenceType.Zoom, VRMeetingConferenceCallManager.instance.CurrentConCall);
                Login.SignInTests.Press(Object.FindObjectOfType<PDSContentWindowVirtualDesktopMenuController>().StatusBar, "closeBtn");

                // With her only monitor published, Teams asks first: "not right now" closes the question, yes starts the call.
                VRMeetingDataManager.instance.UsersData.Me.UserPaidType = ESyncPaidType.XR_Suite;
                EventBus.TriggerEvent(new PDSCreateVirtualDesktopWindowEvent(Hand.RIGHT, null, new VirtualDesktopDataPackage(0, 0, 0)));
                UnityHost.Run(2);
                var desktop = Object.FindObjectOfType<PDSContentWindowVirtualDesktopMenuController>();
                Login.SignInTests.Press(desktop.StatusBar, "publishBtn");
                // Publishing completes over later frames, so the test waits for it.
                Assert.True(UnityHost.RunUntil(() => desktop.IsPublished, 600));
                EventBus.TriggerEvent(new PDSOpenVirtualDesktopPanelEvent(Hand.RIGHT, null));
                UnityHost.Run(2);
                PDSPanelConferenceCallView view = Object.FindObjectOfType<PDSPanelConferenceCallView>();
                // For each step, the dialog must be hidden before each "TeamsBtn" press and shown
                // before each dialog button. Traced: the first press shows it, "not right now"
                // hides it, the second press shows it again, and yes starts the call.
                foreach (string button in new[] { "TeamsBtn", "WarningDialog/NotRightNowBtn", "TeamsBtn", "WarningDialog/YesBtn" })
                {
                    Assert.Equal(button != "TeamsBtn", view.transform.Find("WarningDialog").gameObject.activeSelf);
                    view.transform.Find(button).GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
                }
                UnityHost.Run(3);
                Assert.Equal(ConferenceType.Teams, VRMeetingConferenceCallManager.instance.CurrentConCall);
                // Clears the static monitor list so later tests start without this monitor.
                DesktopStandIn.Desktops.Clear();
            }
        }
    }
}
