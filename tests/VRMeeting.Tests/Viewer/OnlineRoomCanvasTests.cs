#if AVATAR_ROOM
// Built with VRMeeting.Start/AvatarServices.cs: the online room canvas comes in with the room states (see there).
using System.Linq;
using CommonComponent;
using CommonComponent.Multiplayer;
using Photon.Realtime;
using VRMeeting.Multiplayer;
using UnityEngine;
using VRMeeting.Events.AppEvents;
using VRMeeting.Events.LocalMic;
using VRMeeting.Events.ViewerMode;
using VRMeeting.Events.VoiceChat;
using VRMeeting.NoneVR;
using VRMeeting.NoneVR.UICanvas;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Viewer
{
    public class OnlineRoomCanvasTests
    {
        /// <summary>Job 1: the viewer (no headset) joining a room gets the in-room canvas on its 2D menu; its mute button
        /// mutes the microphone and shows the unmute icon.</summary>
        [Fact]
        public void ViewerInTheRoomGetsTheRoomCanvasWhoseMuteButtonMutesTheMicrophone()
        {
            PhotonServerStandIn.Reset();
            using (var app = new AppRun(new[] { "--ViewerMode" }))
            {
                EnterTheRoomAsViewer(app);
                OnlineRoomStateCanvasController canvas = null;
                Assert.True(UnityHost.RunUntil(() => (canvas = Object.FindObjectOfType<OnlineRoomStateCanvasController>()) != null, 100), "no room canvas");
                UnityHost.Run(5);
                // A new viewer (the saved setting's default) gets the action tutorial in the first room, and it counts as taught.
                GameObject actionTutorial = (GameObject)typeof(OnlineRoomStateCanvasController).GetField("actionTutorialUI", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(canvas);
                Assert.True(actionTutorial.activeInHierarchy);
                Assert.True(VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.viewerModeActionTutorial);
                actionTutorial.transform.Find("cancelBtn").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                Assert.False(actionTutorial.activeSelf);
                // Her click on the settings button opens the settings panel (closed on entering) over the view, whose camera
                // stops meanwhile; the panel's back button closes it and the camera goes on.
                ViewerSettingsPanelController settingsPanel = canvas.GetComponentInChildren<ViewerSettingsPanelController>(true);
                Assert.False(settingsPanel.IsSettingsUiVisible);
                canvas.transform.Find("UIRoot/settingsButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                Assert.True(settingsPanel.IsSettingsUiVisible);
                Assert.False(canvas.ViewCamera.enabled);
                settingsPanel.transform.Find("panelRoot/backButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                Assert.False(settingsPanel.IsSettingsUiVisible);
                Assert.True(canvas.ViewCamera.enabled);
                // The panel's tutorial button shows the action tutorial again and closes the panel.
                canvas.transform.Find("UIRoot/settingsButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                settingsPanel.transform.Find("panelRoot/tutorialButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                Assert.True(actionTutorial.activeSelf);
                Assert.False(settingsPanel.IsSettingsUiVisible);
                actionTutorial.transform.Find("cancelBtn").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                // Nothing is recorded and the view is awake: the recording warning's and the power save's texts are not shown.
                Assert.DoesNotContain(canvas.GetComponentsInChildren<TMPro.TextMeshProUGUI>(), t => t.name == "meetingMinutesWarningText" || t.name == "powerSaveDescriptionText");
                // The mouse on the mute button shows its hint text until it leaves.
                GameObject muteHint = canvas.transform.Find("UIRoot/muteTextUGUI").gameObject;
                Assert.False(muteHint.activeSelf);
                var mouse = new UnityEngine.EventSystems.PointerEventData(null);
                canvas.transform.Find("UIRoot/muteButton").GetComponent<UnityEngine.EventSystems.EventTrigger>().OnPointerEnter(mouse);
                Assert.True(muteHint.activeSelf);
                canvas.transform.Find("UIRoot/muteButton").GetComponent<UnityEngine.EventSystems.EventTrigger>().OnPointerExit(mouse);
                Assert.False(muteHint.activeSelf);
                // The emoji button opens the emoji list (closed on entering) once her room avatar is made.
                Assert.True(UnityHost.RunUntil(() => VRMeetingAvatarManager.instance.SelfAvatar != null, 100), "no self avatar");
                canvas.OnEmojiRootButtonClick();
                Assert.True(canvas.GetComponentInChildren<OnlineRoomStateCanvasView>().IsEmojiListActive());
                // The viewer speaks: the wave behind the viewer's icon shows.
                GameObject speakingWave = canvas.transform.Find("UIRoot/SelfSpeakingBackground").gameObject;
                EventBus.TriggerEvent(new VoiceChatLocalPlayerStartedSpeakingEvent());
                UnityHost.Run(40);
                Assert.True(speakingWave.activeSelf);
                int requester = 0;
                EventBus.StartListeningEvent<LocalMicMuteEvent>(e => requester = e.requester);
                canvas.transform.Find("UIRoot/muteButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                Assert.Equal((int)LocalMicMuteEvent.Requester.Ui, requester);
                UnityHost.Run(5);
                Assert.False(speakingWave.activeSelf);
                // Muted, she still speaks: the self mute toast tells her she is muted.
                ToastNotificationView toasts = canvas.GetComponentInChildren<ToastNotificationView>(true);
                EventBus.TriggerEvent(new VoiceChatLocalPlayerStartedSpeakingEvent());
                UnityHost.Run(40);
                Assert.True(toasts.IsNotifyVisible(ToastNotificationController.ToastNotify.selfMute), "no self mute toast");
            }
            PhotonServerStandIn.Reset();
        }

        /// <summary>Job 2: Bob in the room is in the viewer's participant list (an item with his name, showing his mute and speaking) until he leaves.</summary>
        [Fact]
        public void BobInTheRoomIsInTheViewersUserListUntilHeLeaves()
        {
            PhotonServerStandIn.Reset();
            using (var app = new AppRun(new[] { "--ViewerMode" }))
            {
                EnterTheRoomAsViewer(app);
                OnlineRoomStateCanvasController canvas = null;
                Assert.True(UnityHost.RunUntil(() => (canvas = Object.FindObjectOfType<OnlineRoomStateCanvasController>()) != null, 100), "no room canvas");
                UserProfileScrollViewer list = canvas.GetComponentInChildren<UserProfileScrollViewer>(true);
                System.Func<bool> bobListed = () => list.GetComponentsInChildren<UserProfile2DView>(true)
                    .Any(v => v.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true).Any(t => t.text == "bob"));

                VRMeetingMultiplayerManager bob = Multiplayer.RoomFlowTests.ConnectBob(keepOnLoad: false, joinRoom: true);
                VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);
                Assert.True(UnityHost.RunUntil(bobListed, 600), "bob not listed");
                // Her click on the list's user list button hands the canvas the listed users (Bob).
                list.transform.Find("userListButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                Assert.Contains(app.Log, l => l.Contains("[OnlineRoomStateCanvasController::OnUserListButtonClick] user count:1"));
                // Once the room's devices are made, Bob mutes (his client's user is "me" then): his item shows it, as his name card does.
                UserProfile2DView bobsItem = list.GetComponentsInChildren<UserProfile2DView>(true).Single(v => v.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true).Any(t => t.text == "bob"));
                GameObject muteIcon = (GameObject)typeof(UserProfile2DView).GetField("muteIcon", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(bobsItem);
                Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<VRMeeting.Menu.LocalMicDevice>() != null, 600), "no local mic device");
                VRMeetingDataManager.instance.UsersData.AddUser("bob", "bob", UserStatus.Available, UserRelationship.Myself);
                EventBus.TriggerEvent(new LocalMicMuteEvent(LocalMicMuteRequester.Self));
                Assert.True(UnityHost.RunUntil(() => muteIcon.activeSelf, 300), "bob's item not muted");
                // His voice is heard (as the voice chat manager tells it): his item shows him speaking until he stops.
                GameObject speaking = (GameObject)typeof(UserProfile2DView).GetField("speakingImage", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(bobsItem);
                EventBus.TriggerEvent(new VoiceChatOtherPlayerStartedSpeakingEvent("bob", null));
                Assert.True(speaking.activeSelf);
                EventBus.TriggerEvent(new VoiceChatOtherPlayerStoppedSpeakingEvent("bob"));
                Assert.False(speaking.activeSelf);
                VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);
                bob.DisconnectToServer(true);
                Assert.True(UnityHost.RunUntil(() => !bobListed(), 200), "bob still listed");
            }
            PhotonServerStandIn.Reset();
        }

        /// <summary>Bob, muted, is in the room before the viewer Ann comes: her participant list shows him muted.</summary>
        [Fact]
        public void BobMutedInTheRoomBeforeTheViewerComesIsListedMuted()
        {
            PhotonServerStandIn.Reset();
            using (var app = new AppRun(new[] { "--ViewerMode" }))
            {
                // The microphone is muted before Bob comes (one microphone in this process): Bob joins muted.
                VRMeetingVoiceChatManager.instance.MuteLocalPlayer(true);
                EnterTheRoomAsViewer(app, bobFirst: true);
                Assert.True(UnityHost.RunUntil(() => VRMeetingMultiplayerManager.instance.IsInRoom(), 600), "not in the room");
                Assert.True(VRMeetingMultiplayerManager.instance.IsPlayerMute("bob"));
                UserProfile2DView bobsItem = null;
                Assert.True(UnityHost.RunUntil(() => (bobsItem = Object.FindObjectsOfType<UserProfile2DView>(true)
                    .FirstOrDefault(v => v.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true).Any(t => t.text == "bob"))) != null, 600), "bob not listed");
                GameObject muteIcon = (GameObject)typeof(UserProfile2DView).GetField("muteIcon", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(bobsItem);
                Assert.True(muteIcon.activeSelf, "bob's item not muted");
            }
            PhotonServerStandIn.Reset();
        }

        // The viewer Ann, signed in (no headset: the mode state takes the viewer mode), joins a meeting room.
        internal static void EnterTheRoomAsViewer(AppRun app, FileRoomData room = null, bool bobFirst = false)
        {
            app.SettleInSignIn();
            VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.SelectVRNonVRModeState));
            // Without a headset the mode state takes the viewer mode and goes on to the avatar setup.
            Assert.True(UnityHost.RunUntil(() => app.StateChanges.Contains("SelectAvatarSetupWayState -> CheckCalibrationDataState"), 2000), "mode stuck in " + app.State);
            UnityHost.Run(30);
            Assert.True(VRSystem.instance.IsNonVRMode);
            // The room login state, which the room is left for (its exit drops the set-up avatar).
            app.GoTo(VRMeetingStateEnum.WaitLoginState, VRMeetingStateEnum.WaitLoginState);
            SafeZoneTests.JoinTheMeetingRoom(app, room, bobFirst);
        }

        /// <summary>The first-time viewer closes the action tutorial, once it shows, by its cancel button.</summary>
        internal static void CloseActionTutorial(OnlineRoomStateCanvasController canvas)
        {
            UnityEngine.UI.Button cancel = canvas.GetComponentsInChildren<UnityEngine.UI.Button>(true).Single(b => b.transform.parent.name == "actionTutorialUI");
            Assert.True(UnityHost.RunUntil(() => cancel.gameObject.activeInHierarchy, 100), "no action tutorial");
            cancel.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
        }

        /// <summary>The viewer opens the send-log page with the send log button of the room canvas's settings panel (the
        /// canvas's own send log button stays hidden); the panel closes.</summary>
        internal static void OpenSendLogPage(OnlineRoomStateCanvasController canvas)
        {
            canvas.transform.Find("UIRoot/settingsButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
            ViewerSettingsPanelController settings = canvas.GetComponentInChildren<ViewerSettingsPanelController>(true);
            settings.transform.Find("panelRoot/sendLogButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
            Assert.False(settings.IsSettingsUiVisible);
        }

        /// <summary>Job 2: in the room the viewer steps forward with the W key (the view moves ahead).</summary>
        [Fact]
        public void ViewerStepsForwardWithTheWKey()
        {
            PhotonServerStandIn.Reset();
            using (var app = new AppRun(new[] { "--ViewerMode" }))
            {
                EnterTheRoomAsViewer(app);
                Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<NoneLanneVoMoveController>() != null, 100), "no move controller");
                UnityHost.Run(5);
                bool moved = false;
                EventBus.StartListeningEvent<ViewerModeAvatarMoveEvent>(e => moved = true);
                Transform head = VRSystem.instance.HmdManager.CameraHeadObj.transform;
                Vector3 before = head.position;
                Input.SetKey(KeyCode.W, true);
                UnityHost.Run(1);
                Input.SetKey(KeyCode.W, false);
                Assert.True(moved);
                Assert.True(Vector3.Dot(head.position - before, head.forward) > 0f, "no step forward");
            }
            PhotonServerStandIn.Reset();
        }
        /// <summary>Job 2: in the room the viewer double-clicks the floor low in the view: the view turns toward that
        /// spot and the viewer is moved onto it; on a floor that is not teleportable he stays.</summary>
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ViewerDoubleClicksTheFloorAndIsMovedThere(bool teleportable)
        {
            PhotonServerStandIn.Reset();
            using (var app = new AppRun(new[] { "--ViewerMode" }))
            {
                EnterTheRoomAsViewer(app);
                // The height the avatar set-up measured: the view is at the user's eye height.
                VRMeetingDataManager.instance.UsersData.Me.StandPoseHmdHeight = 1.6f;
                NoneLanneVoMoveController move = null;
                Assert.True(UnityHost.RunUntil(() => (move = Object.FindObjectOfType<NoneLanneVoMoveController>()) != null, 100), "no move controller");
                // The room state's teleporter (the lobby's went with the lobby scene).
                Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<VRMeeting.Teleport.Teleporter>() != null, 200), "no teleporter");
                UnityHost.Run(5);
                TeleportTests.TheRoomsFloor(teleportable ? VRMeeting.Teleport.TeleportingTag.Valid : VRMeeting.Teleport.TeleportingTag.NONE);
                // The first-time viewer closes the action tutorial (the view's icons stay hidden while it shows).
                CloseActionTutorial(Object.FindObjectOfType<OnlineRoomStateCanvasController>());
                bool teleported = false;
                EventBus.StartListeningEvent<ViewerModeAvatarTeleportEvent>(e => teleported = true);
                Transform head = VRSystem.instance.HmdManager.CameraHeadObj.transform;
                Vector3 before = head.position;
                // The view fills the middle of the screen (the blank image the canvas gets): the click is a little
                // above its bottom edge, right of its middle.
                Input.SetMousePosition(new Vector3(1000f, 444f, 0f));
                UnityHost.Run(1);
                for (int click = 1; click <= 2; click++)
                {
                    move.GetComponent<UnityEngine.EventSystems.EventTrigger>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null) { clickCount = click, clickTime = Time.unscaledTime, position = Input.mousePosition });
                }
                Input.SetMousePosition(Vector3.zero);
                Assert.Equal(teleportable, teleported);
                UnityHost.Run(2);
                Vector3 step = head.position - before;
                Assert.True(teleportable ? step.z > 2f && step.x > 0f : step == Vector3.zero, "moved: " + step);
                Assert.Equal(before.y, head.position.y, 2);
            }
            PhotonServerStandIn.Reset();
        }

        /// <summary>Job 2: in the room the viewer turns the view with the mouse: moved right with the right button held,
        /// the view turns right by the mouse sensitivity; without the button it stays.</summary>
        [Fact]
        public void ViewerTurnsTheViewByDraggingWithTheRightMouseButton()
        {
            PhotonServerStandIn.Reset();
            using (var app = new AppRun(new[] { "--ViewerMode" }))
            {
                EnterTheRoomAsViewer(app);
                Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<NoneLanneVoMoveController>() != null, 100), "no move controller");
                UnityHost.Run(5);
                Transform head = VRSystem.instance.HmdManager.CameraHeadObj.transform;
                float before = head.localEulerAngles.y;
                Input.SetAxis("Mouse X", 1f);
                UnityHost.Run(1);
                Assert.Equal(before, head.localEulerAngles.y, 2);
                Input.SetMouseButton(1, true);
                UnityHost.Run(1);
                Input.SetMouseButton(1, false);
                Input.SetAxis("Mouse X", 0f);
                Assert.Equal((before + 15f) % 360f, head.localEulerAngles.y, 2);
            }
            PhotonServerStandIn.Reset();
        }
        /// <summary>Job 1: in the room the viewer keeps moving the mouse to the right: the canvas keeps its icons shown
        /// (they hide after 7 s without a move) and the view does not go to power save (after the saved period).</summary>
        [Fact]
        public void MouseKeptMovingKeepsTheIconsAndTheViewAwake()
        {
            PhotonServerStandIn.Reset();
            using (var app = new AppRun(new[] { "--ViewerMode" }))
            {
                // The user's saved power-save period: 10 s.
                VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.viewerPowerSavePeriod = 10;
                EnterTheRoomAsViewer(app);
                OnlineRoomStateCanvasController canvas = null;
                Assert.True(UnityHost.RunUntil(() => (canvas = Object.FindObjectOfType<OnlineRoomStateCanvasController>()) != null, 100), "no room canvas");
                UnityHost.Run(2);
                CloseActionTutorial(canvas);
                float start = Time.time;
                for (float x = 100f; Time.time - start < 12f; x += 5f)
                {
                    Input.SetMousePosition(new Vector3(x, 300f, 0f));
                    UnityHost.Run(1);
                    Assert.False(canvas.IsHideIcon, "icons hidden at " + (Time.time - start));
                    Assert.NotEqual(OnlineRoomStateCanvasController.CameraMode.PowerSave, canvas.NowMode);
                }
                Input.SetMousePosition(Vector3.zero);
            }
            PhotonServerStandIn.Reset();
        }

        /// <summary>Job 2: in the room a long press (over 2 s) in the lower left corner opens the debug panel with the frame rate;
        /// its debug buttons work.</summary>
        [Fact]
        public void LongPressInTheCornerOpensTheDebugPanel()
        {
            PhotonServerStandIn.Reset();
            using (var app = new AppRun(new[] { "--ViewerMode" }))
            {
                EnterTheRoomAsViewer(app);
                Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<CommonDebugInfo2DView>() != null, 100), "no debug panel");
                GameObject panel = Object.FindObjectOfType<CommonDebugInfo2DView>().transform.Find("DebugRoot").gameObject;
                Input.SetMousePosition(new Vector3(50f, 50f, 0f));
                Input.SetMouseButton(0, true);
                UnityHost.Run(30);
                Assert.False(panel.activeSelf);
                bool opened = UnityHost.RunUntil(() => panel.activeSelf, 300);
                Input.SetMouseButton(0, false);
                Input.SetMousePosition(Vector3.zero);
                Assert.True(opened, "no debug panel after the long press");
                UnityHost.Run(30);
                Assert.Contains(Object.FindObjectOfType<CommonDebugInfo2DView>().GetComponentsInChildren<TMPro.TextMeshProUGUI>(true), t => t.text.StartsWith("FPS: "));
                System.Action<string> click = button => panel.transform.Find(button).GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                // Its quality buttons set the visual quality.
                foreach (VisualQuality quality in new[] { VisualQuality.Low, VisualQuality.Mid, VisualQuality.High })
                {
                    click("quality" + quality + "Button");
                    Assert.Equal(quality, QualityUtils.GetCurrentVisualQuality());
                }
                // Its camera buttons count the cameras (all of them, the enabled ones) and switch the headset's and the view's camera off and on.
                click("findCamerasButton");
                Camera[] cameras = Object.FindObjectsOfType<Camera>();
                Assert.Contains(Object.FindObjectOfType<CommonDebugInfo2DView>().GetComponentsInChildren<TMPro.TextMeshProUGUI>(true), t => t.text == "Cameras: " + cameras.Length + "-" + cameras.Count(c => c.enabled));
                Camera headCamera = VRSystem.instance.HmdManager.CameraHeadObj.GetComponentInChildren<Camera>();
                Camera viewCamera = Object.FindObjectOfType<OnlineRoomStateCanvasController>().ViewCamera;
                foreach (var (button, camera) in new[] { ("cameraRigCameraButton", headCamera), ("viewerModeUguiCameraButton", viewCamera) })
                {
                    bool enabled = camera.enabled;
                    click(button);
                    Assert.NotEqual(enabled, camera.enabled);
                    click(button);
                    Assert.Equal(enabled, camera.enabled);
                }
                // Its microphone list shows the microphones; its restart restarts the audio source.
                click("micListButton");
                Assert.Contains(Object.FindObjectOfType<CommonDebugInfo2DView>().GetComponentsInChildren<TMPro.TextMeshProUGUI>(true), t => t.text.Contains(Microphone.devices[0]));
                click("restartAudioSourceButton");
                Assert.Contains("[CommonDebugInfo2DController::OnRestartAudioSourceButtonClick]", app.Log);
                // Its threshold buttons raise and lower the recorder's voice detection threshold (from 0.07).
                click("voiceDetectThresholdUpButton");
                Assert.Equal(0.08f, Photon.Voice.PUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.VoiceDetectionThreshold, 3);
                click("voiceDetectThresholdDownButton");
                Assert.Equal(0.07f, Photon.Voice.PUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.VoiceDetectionThreshold, 3);
                // Its echo cancellation, noise suppression and gain control buttons switch them, and a second press back.
                VRMeetingVoiceChatManager voice = VRMeetingVoiceChatManager.instance;
                bool aec = voice.IsAECEnabled(), ns = voice.IsNoiseSuppressionEnabled(), agc = voice.IsAGCEnabled();
                click("aecButton");
                click("noiseSuppressionButton");
                click("agcButton");
                Assert.Equal((!aec, !ns, !agc), (voice.IsAECEnabled(), voice.IsNoiseSuppressionEnabled(), voice.IsAGCEnabled()));
                click("aecButton");
                Assert.Equal(aec, voice.IsAECEnabled());
                // Its bluetooth button takes the bluetooth headset's microphone.
                bool bluetooth = false;
                EventBus.StartListeningEvent<VRMeeting.Events.MobileNative.BluetoothHeadsetActiveEvent>(e => bluetooth = e.isActive);
                click("bluetoothToggleButton");
                Assert.True(bluetooth);
                // Its sensitivity buttons change the view's rotate sensitivity.
                NoneLanneVoMoveController move = Object.FindObjectOfType<NoneLanneVoMoveController>();
                float sensitivityX = move.RotateSensitivityX, sensitivityY = move.RotateSensitivityY;
                click("rotateHorizontalSensitivityUpButton");
                click("rotateVerticalSensitivityDownButton");
                Assert.Equal(sensitivityX + 0.2f, move.RotateSensitivityX, 3);
                Assert.Equal(sensitivityY - 0.2f, move.RotateSensitivityY, 3);
                click("rotateHorizontalSensitivityDownButton");
                click("rotateVerticalSensitivityUpButton");
                Assert.Equal((sensitivityX, sensitivityY), (move.RotateSensitivityX, move.RotateSensitivityY));
                // Its version warning buttons open the version notice (the server's and the icon's close with OK).
                GameObject notice = Object.FindObjectOfType<VersionCheckCavnasController>().transform.Find("UIRoot").gameObject;
                foreach (string warning in new[] { "serverVersionWarningButton", "iconVersionWarningButton", "clientVersionWarningButton" })
                {
                    Assert.False(notice.activeSelf);
                    click(warning);
                    Assert.True(notice.activeSelf, warning);
                    if (warning != "clientVersionWarningButton")
                    {
                        notice.transform.Find("confirmButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                    }
                }
                // Its reset button resets the user's saved data (the upload hint closed for good shows again) and saves it
                // (then quits, once saved: this viewer, not signed in to the web service, stays).
                VRMeetingDataManager.instance.PersonalSavedData.TotalData.ClosedUploadFileHint = true;
                click("resetPersonalInfoButton");
                Assert.False(VRMeetingDataManager.instance.PersonalSavedData.TotalData.ClosedUploadFileHint);
                // Its hide button closes it.
                panel.transform.Find("hideButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                Assert.False(panel.activeSelf);
            }
            PhotonServerStandIn.Reset();
        }
        /// <summary>Job 1: the viewer's quit button asks on the message dialog whether to leave; confirming leaves the
        /// meeting through the detailed room screen state and the room disconnection.</summary>
        [Fact]
        public void ViewerConfirmsTheQuitDialogAndLeavesTheMeeting()
        {
            PhotonServerStandIn.Reset();
            using (var app = new AppRun(new[] { "--ViewerMode" }))
            {
                EnterTheRoomAsViewer(app);
                OnlineRoomStateCanvasController canvas = null;
                Assert.True(UnityHost.RunUntil(() => (canvas = Object.FindObjectOfType<OnlineRoomStateCanvasController>()) != null, 100), "no room canvas");
                Assert.True(UnityHost.RunUntil(() => Photon.Voice.PUN.PhotonVoiceNetwork.Instance.Client.InRoom, 200), "voice session not joined");
                // she sits down a while and stands up again
                Assert.True(UnityHost.RunUntil(() => VRMeetingAvatarManager.instance.SelfAvatar != null, 200), "no self avatar");
                for (int press = 0; press < 2; press++)
                {
                    canvas.GetComponentInChildren<OnlineRoomStateCanvasView>().transform.Find("standSitButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                    UnityHost.Run(60);
                }
                // she clicks the canvas's quit button, cancels the dialog (she stays) and clicks quit again
                Transform quit = canvas.GetComponentInChildren<OnlineRoomStateCanvasView>().transform.Find("quitButton");
                quit.GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                CommonMessageDlgCanvasController dialog = Object.FindObjectOfType<CommonMessageDlgCanvasController>();
                Assert.True(dialog.IsDialogDisplaying);
                dialog.cancelBtn.GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                UnityHost.Run(30);
                Assert.False(dialog.IsDialogDisplaying);
                Assert.Equal(VRMeetingStateEnum.OnlineRoomState, app.State);
                // she clicks quit again and then beside the dialog, on its dark overlay: it closes, she stays
                quit.GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                Assert.True(dialog.IsDialogDisplaying);
                dialog.UIRoot.transform.Find("blackCanvas").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                UnityHost.Run(30);
                Assert.False(dialog.IsDialogDisplaying);
                Assert.Equal(VRMeetingStateEnum.OnlineRoomState, app.State);
                quit.GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                Assert.True(dialog.IsDialogDisplaying);
                Assert.Equal("Leave meeting", dialog.title.text);
                // she ticks "don't show again" on the dialog
                dialog.GetComponentsInChildren<UnityEngine.UI.Toggle>().Single().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));

                int before = TelemetryCollector.Collector.Received().Count;
                string room = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId;
                dialog.confirmBtn.GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                Assert.True(UnityHost.RunUntil(() => app.Reached(VRMeetingStateEnum.UnloadRoomResourceState), 2000), "stuck in " + app.State);
                Assert.Contains("NVDetailedRoomScreenState -> RoomDisconnectionState", app.StateChanges);
                // The BI service gets the leave with its room (a2) and its cause (a3).
                var leave = TelemetryCollector.Collector.Received().Skip(before).Single(r => r.Kind == "bi" && r.Fields["ev"] == "Leave room").Fields;
                Assert.Equal(room, leave["a2"]);
                Assert.Equal("Leave button", leave["a3"]);
                // with the time she sat (a7) and stood (a6), in ms
                Assert.InRange(int.Parse(leave["a7"]), 500, 2000);
                Assert.InRange(int.Parse(leave["a6"]), 500, 2000);
                Assert.False(VRMeetingMultiplayerManager.instance.IsInRoom());
                // her voice leaves with the room
                Assert.False(Photon.Voice.PUN.PhotonVoiceNetwork.Instance.Client.InRoom);
                Assert.False(dialog.IsDialogDisplaying);
                Assert.False(PDSSettingsUtils.GetAlwaysAskWhenLeaveMeeting());
            }
            PhotonServerStandIn.Reset();
        }

        /// <summary>Job 4: Bob, the host, locks the viewer to her seat: the room canvas sits her avatar down and shows
        /// the host's lock-to-seat toast; his mute shows the microphone lock toast and his unmute its unlock (job 1).</summary>
        [Fact]
        public void HostLocksTheViewerToHerSeat()
        {
            PhotonServerStandIn.Reset();
            using (var app = new AppRun(new[] { "--ViewerMode" }))
            {
                EnterTheRoomAsViewer(app);
                OnlineRoomStateCanvasController canvas = null;
                Assert.True(UnityHost.RunUntil(() => (canvas = Object.FindObjectOfType<OnlineRoomStateCanvasController>()) != null
                    && Object.FindObjectOfType<VRMeeting.HostControl.HostControlDevice>() != null, 600), "no room canvas or host control");
                VRMeetingMultiplayerManager bob = Multiplayer.RoomFlowTests.ConnectBob(keepOnLoad: false);
                bob.JoinRoom(Multiplayer.RoomFlowTests.Room);
                VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);
                Assert.True(UnityHost.RunUntil(() => VRMeetingAvatarManager.instance.OtherPlayersAvatars.ContainsKey("bob"), 600), "bob's avatar not made");
                // Bob's host control panel locks Ann to her seat (the stand-in server hands the message over at once, to Ann's
                // program reading the process's one user, Ann).
                bob.SendHostControlLockToSeatSingleUserMessage("ann", true);

                Assert.True(UnityHost.RunUntil(() => VRMeetingAvatarManager.instance.SelfAvatar.avatarController.PoseMode == LanneVo.AvatarPoseMode.Sit, 200), "not seated");
                Assert.True(canvas.GetComponentsInChildren<Transform>(true).First(t => t.name == "HostLockToSeat").gameObject.activeSelf, "no lock toast");
                // muted by herself, she speaks: the self mute toast shows; his mute locks her microphone with its toast, which
                // takes the self mute toast's place and keeps it away while she speaks on
                ToastNotificationView toasts = canvas.GetComponentInChildren<ToastNotificationView>(true);
                canvas.transform.Find("UIRoot/muteButton").GetComponent<UnityEngine.UI.Button>().OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null));
                EventBus.TriggerEvent(new VoiceChatLocalPlayerStartedSpeakingEvent());
                Assert.True(UnityHost.RunUntil(() => toasts.IsNotifyVisible(ToastNotificationController.ToastNotify.selfMute), 40), "no self mute toast");
                bob.SendHostControlMuteSingleUserMessage("ann", true);
                Assert.True(UnityHost.RunUntil(() => canvas.GetComponentsInChildren<Transform>(true).First(t => t.name == "HostMicrophoneLock").gameObject.activeSelf, 100), "no microphone lock toast");
                Assert.Equal("The host locked your microphone", canvas.GetComponentsInChildren<Transform>(true).First(t => t.name == "HostMicrophoneLock").GetComponentInChildren<UnityEngine.UI.Text>(true).text);
                UnityHost.Run(40);
                Assert.False(toasts.IsNotifyVisible(ToastNotificationController.ToastNotify.selfMute), "self mute toast with the lock's");
                EventBus.TriggerEvent(new VoiceChatLocalPlayerStoppedSpeakingEvent());
                // once that toast went, his unmute shows her the microphone's unlock on it
                Assert.True(UnityHost.RunUntil(() => !canvas.GetComponentsInChildren<Transform>(true).First(t => t.name == "HostMicrophoneLock").gameObject.activeSelf, 600), "lock toast stays");
                bob.SendHostControlMuteSingleUserMessage("ann", false);
                Assert.True(UnityHost.RunUntil(() => canvas.GetComponentsInChildren<Transform>(true).First(t => t.name == "HostMicrophoneLock").gameObject.activeSelf, 100), "no microphone unlock toast");
                Assert.Equal("The host unlocked your microphone", canvas.GetComponentsInChildren<Transform>(true).First(t => t.name == "HostMicrophoneLock").GetComponentInChildren<UnityEngine.UI.Text>(true).text);
                // his meeting minutes' recording shows her its toast and the recording warning until he stops it
                GameObject minutesToast = canvas.GetComponentsInChildren<Transform>(true).First(t => t.name == "HostMeetingMinutes").gameObject;
                GameObject recording = (GameObject)typeof(OnlineRoomStateCanvasView).GetField("meetingMinutesWarningObject", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .GetValue(canvas.GetComponentInChildren<OnlineRoomStateCanvasView>());
                Assert.False(recording.activeSelf);
                bob.SendStartRecordingMeetingMinutesMessage();
                Assert.True(UnityHost.RunUntil(() => minutesToast.activeSelf && recording.activeSelf, 100), "no recording toast or warning");
                bob.SendStopRecordingMeetingMinutesMessage();
                Assert.True(UnityHost.RunUntil(() => !recording.activeSelf, 100), "recording warning stays");
                Assert.True(minutesToast.activeSelf, "no recording stopped toast");
            }
            PhotonServerStandIn.Reset();
        }

        /// <summary>Job 4: Bob, the host, locks the viewer to the third seat of the room's shared table: she takes it.</summary>
        [Fact]
        public void HostLocksTheViewerToASeatOfTheSharedTable()
        {
            PhotonServerStandIn.Reset();
            using (var app = new AppRun(new[] { "--ViewerMode" }))
            {
                // Bob's program shared a table in the room before Ann came.
                VRMeeting.Start.MeetingServices.Server.AddRoom("530001", "host-3", "guest-3", "bob");
                var service = new VrMeetingWebServiceHelper();
                FileRoomData room = null;
                service.JoinFileRoomRequest(new Session.EnterContentRoomData { roomId = "530001", password = "guest-3" }, d => room = d, e => { });
                Assert.True(UnityHost.RunUntil(() => room != null, 600));
                string shared = null;
                service.ShareTableRequest(new MeetingTableInputModel { token = room.token, ownerId = "bob", tableShape = Table.TableShape.Universal, tableSize = Table.TableSize.Small, seatCount = 8 }, r => shared = r);
                Assert.True(UnityHost.RunUntil(() => shared != null, 600), "table not shared");
                EnterTheRoomAsViewer(app, room);
                Assert.True(UnityHost.RunUntil(() => Table.TableDevice.IsTableSharing
                    && Object.FindObjectOfType<VRMeeting.HostControl.HostControlDevice>() != null, 600), "no shared table or host control");
                VRMeetingMultiplayerManager bob = Multiplayer.RoomFlowTests.ConnectBob(keepOnLoad: false);
                bob.JoinRoom(Multiplayer.RoomFlowTests.Room + room.token);
                VRMeetingDataManager.instance.UsersData.AddUser("ann", "ann", UserStatus.Available, UserRelationship.Myself);
                Assert.True(UnityHost.RunUntil(() => VRMeetingAvatarManager.instance.OtherPlayersAvatars.ContainsKey("bob"), 600), "bob's avatar not made");
                bob.SendHostControlLockToSpecificSeatSingleUserMessage("ann", 0, 2);
                // She takes the seat once the web service has given it to her.
                Assert.True(UnityHost.RunUntil(() => Table.TableDevice.CurrentTableData.seatsList[2].occupiedUserId == "ann", 600), "seat not taken");
            }
            PhotonServerStandIn.Reset();
        }
    }
}
#endif
