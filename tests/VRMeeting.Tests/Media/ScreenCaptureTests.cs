/*
 * Creates the screen capture tool on its own, shoots one picture with the trigger and checks the
 * shot follows the camera's snapshot settings. A shot disables the tool until a
 * ScreenCaptureNoteSaveEvent turns it back on. When the host locks snapshots, the tool closes and
 * its controller is gone.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.HostControl;
using VRMeeting.Events.Note;
using VRMeeting.Events.ScreenCapture;
using VRMeeting.Menu;
using VRMeeting.ScreenCapture;
using VRMeeting.Tests.Start;
using Xunit;

namespace VRMeeting.Tests.Media
{
    public class ScreenCaptureTests
    {
        // On the PC the trigger is the left mouse button.
        private static void Click(int button)
        {
            // One frame down and one frame up, so the press and the release fall in separate
            // frames.
            Input.SetMouseButton(button, true);
            UnityHost.Run(1);
            Input.SetMouseButton(button, false);
            UnityHost.Run(1);
        }

        [Fact]
        public void TheCameraToolShootsAtItsSnapshotSettingsAndClosesWhenTheHostLocksSnapshots()
        {
            using (new AppRun(new string[0], "Vive"))
            {
                // No desktop 2D menu holds the controller input (a test before may have left it switched off).
                IInputManager.DisableInput(false);
                ScreenCaptureEvent shot = null;
                // The listener keeps the last shot event for the asserts.
                EventBus.StartListeningEvent<ScreenCaptureEvent>(e => shot = e);
                var tool = new GameObject("ScreenCaptureTool");
                tool.AddComponent<ScreenCaptureView>();
                ScreenCaptureController controller = tool.AddComponent<ScreenCaptureController>();
                // Two frames let the components start and create their camera.
                UnityHost.Run(2);
                Camera camera = tool.GetComponentInChildren<Camera>();
                Assert.True(controller.IsEnable);
                Assert.Equal((60f, 1920, 1080), (camera.fieldOfView, camera.targetTexture.width, camera.targetTexture.height));

                Click(0);
                Assert.Equal((ScreenCaptureMode.NormalMode, 1920, 1080), (shot.screenCaptureMode, shot.renderTexture.width, shot.renderTexture.height));
                Assert.False(controller.IsEnable);
                // A note save event, even with a null first argument, re-enables the tool.
                EventBus.TriggerEvent(new ScreenCaptureNoteSaveEvent(null, false, Vector3.zero, Quaternion.identity));
                UnityHost.Run(1);
                Assert.True(controller.IsEnable);

                // The host locks snapshots: the tool closes.
                EventBus.TriggerEvent(new HostControlBeRequestedToLockSnapshotEvent(true));
                UnityHost.Run(1);
                Assert.Null(Object.FindObjectOfType<ScreenCaptureController>());
            }
        }
    }
}
