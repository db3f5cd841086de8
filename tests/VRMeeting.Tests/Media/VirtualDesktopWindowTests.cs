/*
 * Opens a window of a 2000 by 1000 monitor in the room and checks what it shows, how Ann's pointer
 * drives the PC's mouse through it, and how its keyboard button sends typed text and keys.
 * OpenMonitorWindow is shared by all three tests: it adds the monitor, raises the create-window
 * event and returns the window it finds. Each test clears DesktopStandIn's monitors at its end so
 * the next test starts with none.
 */
using System.Linq;
using System.Reflection;
using CommonComponent;
using UnityEngine;
using uWindowCapture;
using VRMeeting.Events.PDS.UI.ContentWindow;
using VRMeeting.Menu;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.Tests.Windows;
using Xunit;

namespace VRMeeting.Tests.Media
{
    /// <summary>
    /// In the room, Ann opens a window of her PC's monitor (as the conference call panel does): the window shows the
    /// monitor the room's virtual desktop manager captures, in its shape.
    /// </summary>
    public class VirtualDesktopWindowTests
    {
        // Ann's PC has a 2000x1000 monitor; a window of it opens (as the conference call panel opens one).
        internal static PDSContentWindowVirtualDesktopMenuController OpenMonitorWindow()
        {
            // Two frames after adding the monitor let the room's virtual desktop manager pick it
            // up before the window event is raised.
            DesktopStandIn.AddMonitor(0, 0, 2000, 1000);
            UnityHost.Run(2);
            EventBus.TriggerEvent(new PDSCreateVirtualDesktopWindowEvent(Hand.RIGHT, null, new VirtualDesktopDataPackage(0, 0, 0)));
            UnityHost.Run(2);
            // Returns null if no window was created.
            return Object.FindObjectOfType<PDSContentWindowVirtualDesktopMenuController>();
        }

        [Fact]
        public void MonitorWindowShowsTheCapturedMonitor()
        {
            using (var room = new WindowsRoom())
            {
                PDSContentWindowVirtualDesktopMenuController window = OpenMonitorWindow();
                Assert.Equal(0, window.MonitorId);
                // The same instance: the window shows the manager's own render texture for monitor
                // 0.
                Assert.Same(PDSVirtualDesktopManager.instance.GetSelfMonitorRenderTexture(0), window.rawImage.texture);
                Assert.NotNull(window.rawImage.texture);
                // 2000 / 1000 gives the 2.0 aspect ratio.
                Assert.Equal(2f, window.aspectRatioFitter.aspectRatio);
                Assert.True(PDSVirtualDesktopManager.instance.IsPrivateWindowOpened(0));
                // Titled with its owner and its monitor.
                Assert.EndsWith(" 0", window.panelText.text);
                // No dialog that a remote desktop has disconnected.
                Assert.False(((GameObject)typeof(PDSContentWindowVirtualDesktopMenuController).GetField("remoteDesktopDisconnectDialog", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window)).activeSelf);
                // Not a call window: no call UI.
                PDSContentWindowConCallController conCall = window.GetComponentInChildren<PDSContentWindowConCallController>(true);
                Assert.False(((GameObject)typeof(PDSContentWindowConCallController).GetField("conCallUiGo", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(conCall)).activeSelf);
                DesktopStandIn.Desktops.Clear();
            }
        }

        /// <summary>
        /// Ann points her right controller at the monitor window's screen, a quarter of its width and three quarters of its
        /// height, and pulls the trigger: her pointer takes the window's mouse, the PC's cursor goes there; her next pull
        /// left-clicks there, her grip right-clicks there, and her touchpad's upper half scrolls up there.
        /// </summary>
        [Fact]
        public void ThePointerOnTheMonitorWindowDrivesThePcsMouse()
        {
            using (var room = new WindowsRoom())
            {
                // The mouse control's transform is the screen the pointer aims at.
                Transform screen = OpenMonitorWindow().virtualDesktopMouseControl.transform;
                // Re-enabled so the controller's trigger reaches the pointer.
                IInputManager.DisableInput(false);
                // Her right controller's pointer aims at a quarter of the screen's width and three quarters of its height.
                Transform controller = VRSystem.instance.RightControllerManager.ControllerObj.transform;
                controller.rotation = Quaternion.LookRotation(screen.forward);
                // Local point (-0.25, 0.25) on a screen spanning -0.5 to 0.5 is a quarter of the
                // width from the left and three quarters of the height up; z = -1 puts the
                // pointer's origin one unit in front, looking along forward.
                controller.position += screen.TransformPoint(new Vector3(-0.25f, 0.25f, -1f)) - controller.GetComponentInChildren<ILaserPointer>().transform.position;
                UnityHost.Run(2);
                Input.SetMouseButton(0, true);
                UnityHost.Run(2);
                Input.SetMouseButton(0, false);
                UnityHost.Run(2);
                // The first pull only takes the mouse and moves the cursor: 0.25 × 2000 = 500
                // across, and three quarters up is a quarter down from the top, so 0.25 × 1000 =
                // 250.
                Assert.Equal((500, 250), (DesktopStandIn.Cursor.x, DesktopStandIn.Cursor.y));
                // Her pointer has the mouse: the next pull left-clicks.
                Input.SetMouseButton(0, true);
                UnityHost.Run(2);
                Input.SetMouseButton(0, false);
                UnityHost.Run(2);
                // The last two log lines must be the press and the release at the cursor.
                Assert.Equal(new[] { "LeftDown 500,250", "LeftUp 500,250" }, DesktopStandIn.InputLog.Skip(DesktopStandIn.InputLog.Count - 2));
                // Mouse button 2 is the grip, which right-clicks.
                Input.SetMouseButton(2, true);
                UnityHost.Run(2);
                Input.SetMouseButton(2, false);
                UnityHost.Run(2);
                Assert.Equal(new[] { "RightDown 500,250", "RightUp 500,250" }, DesktopStandIn.InputLog.Skip(DesktopStandIn.InputLog.Count - 2));
                // Pressing her touchpad's upper half turns the PC's mouse wheel up there.
                var pad = (VRMeeting.Start.HeadsetInput)VRSystem.instance.Input;
                // A touch at y 0.8 lies in the pad's upper half; while the touch is held, a button
                // 2 press turns the wheel up.
                pad.Touch(Hand.RIGHT, new Vector2(0f, 0.8f));
                Input.SetMouseButton(2, true);
                UnityHost.Run(2);
                Input.SetMouseButton(2, false);
                // Passing null lifts the finger so later input is not read as a touch.
                pad.Touch(Hand.RIGHT, null);
                UnityHost.Run(2);
                Assert.Contains("WheelUp 500,250", DesktopStandIn.InputLog);
                DesktopStandIn.Desktops.Clear();
            }
        }

        /// <summary>
        /// Ann presses the monitor window's keyboard button: the window takes the focus and the keyboard opens; what she
        /// types reaches the PC.
        /// </summary>
        [Fact]
        public void TheKeyboardButtonFocusesTheWindowAndTypesOnThePc()
        {
            using (var room = new WindowsRoom())
            {
                PDSContentWindowVirtualDesktopMenuController window = OpenMonitorWindow();
                // Cleared first so that the press below is what sets the focus.
                window.IsFocus = false;

                window.virtualDesktopKeyboardControl.transform.Find("keyboardBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
                Assert.True(window.IsFocus);
                MultiLanguageKeyboardBaseController keyboard = ManagerComponent<MultiLanguageKeyboardManager>.Instance.Keyboard;
                Assert.True(keyboard.gameObject.activeSelf);
                // Lowercase so that the keys type "hi", not "HI".
                keyboard.SwitchToLowerCase();
                // A slip cleared with the keyboard's clear button; its Esc button presses Esc on the PC.
                Login.SignInTests.Press(keyboard.transform.Find("engKeysPanel"), "Key_x");
                Login.SignInTests.Press(keyboard, "clearStringBtn");
                // The text reaches the PC as one entry on Enter; the cleared x is not part of it.
                foreach (char c in "hi") Login.SignInTests.Press(keyboard.transform.Find("engKeysPanel"), "Key_" + c);
                Login.SignInTests.Press(keyboard.transform.Find("engKeysPanel"), "EnterKey");
                Assert.Contains("Text hi", DesktopStandIn.InputLog);
                Login.SignInTests.Press(keyboard, "escBtn");
                Assert.Contains("Key ESCAPE", DesktopStandIn.InputLog);
                // Its voice button puts the voice typing panel in place of the English keys.
                Login.SignInTests.Press(keyboard, "voiceBtn");
                // activeInHierarchy is false once the English keys' panel is hidden, even if the
                // key itself stays active.
                Assert.False(keyboard.transform.Find("engKeysPanel/Key_a").gameObject.activeInHierarchy);
                Assert.True(keyboard.transform.Find("votPanel").gameObject.activeSelf);
                DesktopStandIn.Desktops.Clear();
            }
        }
    }
}
