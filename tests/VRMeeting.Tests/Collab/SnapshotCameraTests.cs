using CommonComponent;
using UnityEngine;
using VRMeeting.Events.Note;
using VRMeeting.Events.ScreenCapture;
using VRMeeting.Events.SyncMenu;
using VRMeeting.Note;
using VRMeeting.ScreenCapture;
using VRMeeting.ScreenCapture.NetworkView;
using VRMeeting.SyncMenu;
using VRMeeting.SyncMenu.Tool;
using Xunit;

namespace VRMeeting.Tests.Collab
{
    public class SnapshotCameraTests
    {
        [Fact]
        public void TheCameraInAnnsHandTakesAPhotoKeptAsANoteZoomsTurnsToASelfieAndBobSeesIt()
        {
            using (CollabRoom room = new CollabRoom())
            {
                CollabRoom.SignIn("ann");
                // No desktop 2D menu holds the controller input (a test before may have left it switched off).
                IInputManager.DisableInput(false);
                // As VRMeetingOnlineRoomState does when the room is entered.
                new GameObject("ScreenCaptureDevice").AddComponent<ScreenCaptureDevice>();
                Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.hostControlDevicePrefab);
                Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.noteDevicePrefab);
                Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.screenCaptureNetworkDevice);
                Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.syncMenuDevicePrefab);
                UnityHost.Run(2);
                room.Record<ScreenCaptureNoteSaveEvent>();

                // The sync menu's camera button puts the camera in Ann's right hand; Bob's program shows it in her hand.
                EventBus.TriggerEvent(new PDSOpenSyncMenuEvent(Hand.RIGHT));
                UnityHost.Run(30);
                Shell.SyncMenuTests.PointAndPress(Object.FindObjectOfType<PDSSyncMenuView>().CameraToolButtonMenuController);
                ScreenCaptureNetworkViewController seen = null;
                Assert.True(UnityHost.RunUntil(() => (seen = Object.FindObjectOfType<ScreenCaptureNetworkViewController>()) != null, 300));
                Assert.Equal(("ann", Hand.RIGHT), (seen.TargetUserID, seen.TargetHand));
                Camera camera = Object.FindObjectOfType<ScreenCaptureTool>().GetComponentInChildren<Camera>();
                Assert.Equal(60f, camera.fieldOfView);

                // The option menu's zoom and selfie buttons.
                EventBus.TriggerEvent(new ChangeScreenCaptureFovEvent(30));
                EventBus.TriggerEvent(new ChangeScreenCaptureModeEvent(ScreenCaptureMode.SelfieMode));
                Assert.Equal(30f, camera.fieldOfView);
                Assert.Equal(180f, Quaternion.Angle(Quaternion.identity, camera.transform.localRotation), 1);
                Assert.Equal(ScreenCaptureMode.SelfieMode, Object.FindObjectOfType<ScreenCaptureDevice>().CurrentScreenCaptureMode);

                // The trigger (on the PC the left mouse button) takes the photo; it pops up as an image note Ann saves.
                Input.SetMouseButton(0, true);
                UnityHost.Run(1);
                Input.SetMouseButton(0, false);
                ScreenCaptureNoteController note = null;
                Assert.True(UnityHost.RunUntil(() => (note = Object.FindObjectOfType<ScreenCaptureNoteController>()) != null, 60));
                Login.SignInTests.Press(note, "saveBtn");
                Texture2D photo = room.WaitFor<ScreenCaptureNoteSaveEvent>().texture2D;
                Assert.Equal((1920, 1080), (photo.width, photo.height));

                // Her next press on the camera button puts the camera away; the one after gives it back.
                PDSIToolButtonMenuController cameraButton = Object.FindObjectOfType<PDSSyncMenuView>().CameraToolButtonMenuController;
                cameraButton.SelectOnTool(Hand.RIGHT);
                Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<ScreenCaptureTool>() == null, 60));
                cameraButton.SelectOnTool(Hand.RIGHT);
                Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<ScreenCaptureTool>() != null && Object.FindObjectOfType<ScreenCaptureNetworkViewController>() != null, 300));

                // The host locks the room's cameras: Ann's goes from her hand and from Bob's view.
                room.Bob.SendHostControlLockSnapshotRoomMessage(true);
                Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<ScreenCaptureTool>() == null && Object.FindObjectOfType<ScreenCaptureNetworkViewController>() == null, 300));
                // Once he unlocks them, her first press on the camera button gives her the camera again.
                room.Bob.SendHostControlLockSnapshotRoomMessage(false);
                Assert.True(UnityHost.RunUntil(() => room.App.Log.Exists(l => l.Contains("[HostControlDevice][OnHostControlBeRequestLockSnapshotEvent][Enter] lock : False")), 300));
                cameraButton.SelectOnTool(Hand.RIGHT);
                Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<ScreenCaptureTool>() != null, 60));
            }
        }
#if AVATAR_ROOM

        [Fact]
        public void TheCameraInAnnsHandGoesWhenSheLeavesTheRoom()
        {
            Photon.Realtime.PhotonServerStandIn.Reset();
            using (var app = new VRMeeting.Tests.Start.AppRun(new string[0], "Vive"))
            {
                VRMeeting.Tests.Viewer.SafeZoneTests.EnterTheRoom(app);
                EventBus.TriggerEvent(new CreateScreenCaptureToolEvent(Hand.RIGHT));
                Assert.NotNull(Object.FindObjectOfType<ScreenCaptureTool>());

                // The leave button's state change: the room's devices go with its scene, the hand stays.
                app.GoThrough(VRMeetingStateEnum.RoomDisconnectionState, VRMeetingStateEnum.LoadLobbySceneState);
                Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<ScreenCaptureDevice>() == null, 600), "room not left");
                UnityHost.Run(1);
                Assert.Null(Object.FindObjectOfType<ScreenCaptureTool>());
            }
            Photon.Realtime.PhotonServerStandIn.Reset();
        }
#endif
    }
}
