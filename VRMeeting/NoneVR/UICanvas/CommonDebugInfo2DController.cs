/*
 * Runs a hidden debug panel for the non-VR client. Holding the left mouse button in the
 * bottom-left 100x100 pixel corner for over 2 seconds shows the view's roots and fills its
 * audio-processing and rotation-sensitivity texts. While the panel is shown, Update refreshes the
 * FPS reading and the frame-rate and resolution texts instead of watching for the gesture. The
 * button handlers reach shared managers and scene controllers, such as the room canvas controller,
 * NoneLanneVoMoveController and the native audio managers, and write the results back to the view.
 */
using System.IO;
using UnityEngine;
//using VRMeeting.Utils;
using VRMeeting.Events.Bulletin;
using CommonComponent;
using VRMeeting.Events.UI;
using VRMeeting.Events.ViewerMode;
using VRMeeting.NewLobby.Events.UI;
using Draw3D;

namespace VRMeeting.NoneVR.UICanvas
{
    public class CommonDebugInfo2DController : VRMeeting.Menu.MenuController
    {
        private CommonDebugInfo2DView commonDebugInfo2DView;
        /// <summary>
        /// Set only on Android in OnEnable; the audio-mode and speaker buttons use ?. and so do
        /// nothing on other platforms.
        /// </summary>
        private FocusNativeAudioManager focusNativeAudioMgr;
        private bool isEnableDebug = false;
        /// <summary>
        /// Seconds the gesture has been held; CHECK_MOUSE_PERIOD and CHECK_FINGER_PERIOD are the
        /// 2-second thresholds.
        /// </summary>
        private float mousePressTimer = 0.0f;
        private float fingerTouchTimer = 0.0f;
        private float CHECK_MOUSE_PERIOD = 2.0f;
        private float CHECK_FINGER_PERIOD = 2.0f;

        // FPS
        private float updateRatePerSecond = 4.0f;
        /// <summary>
        /// FPS is recomputed 4 times a second from the frames and time gathered since the last
        /// recompute; fpsUpdaingCount counts the recomputes.
        /// </summary>
        private int frameCount = 0;
        private float deltaTime = 0.0f;
        private float fps = 0.0f;
        private ulong fpsUpdaingCount = 0;

        // Temperature
        private int temperature = 0;
        /// <summary>
        /// One-second countdowns that limit the temperature, target-frame-rate, screen and Android
        /// audio texts to about one refresh per second.
        /// </summary>
        private float checkTemperatureTimer = 1.0f;
        private float checkTargetFrameRateTimer = 1.0f;

        // Screen
        private float checkScreenResolutionTimer = 1.0f;

        // Android Audio
        private float checkAndroidAudioInfoTimer = 1.0f;

        // Voice Chat
        private float voiceDetectionThreshold = 0.07f;

        // 2D Audio
        private VRMeetingAudioMixerManager audioMixerManager = null;
        /// <summary>
        /// Test sound, loaded on first use and reused by later tests.
        /// </summary>
        private AudioClip testAudioClip = null;

        /// <summary>
        /// No model is created; all state lives in the fields here and in the shared managers.
        /// </summary>
        protected override void CreateMenuModel()
        {

        }

        protected override void SetMenuView(VRMeeting.Menu.MenuView view)
        {
            // The as cast leaves the field null if the view is of another type.
            commonDebugInfo2DView = view as CommonDebugInfo2DView;
        }

        private void OnEnable()
        {
            // native audio
            if (NativeAudioManager.instance != null && NativeAudioManager.instance.NativePlatform == NativeAudioPlatform.Android)
            {
                focusNativeAudioMgr = (FocusNativeAudioManager)NativeAudioManager.instance.CurrentNativeAudioManager;
            }

            // non_vr menu mode
            if (!VRSystem.instance.IsNonVRMode)
            {
                // Deactivating the object also stops Update, so the debug gesture exists only in
                // non-VR mode.
                gameObject.SetActive(false);
            }
        }

        void Update()
        {
            // While the panel is hidden only the gesture is checked, and while it is shown only
            // the readouts are updated.
            if (!isEnableDebug)
            {
                CheckMouseClick();
            }
            else
            {
                UpdateFps();
                UpdateScreenResolutionInfo();
            }
        }

        private void CheckMouseClick()
        {
            Vector3 pos = Input.mousePosition;
            // Input.mousePosition counts pixels from the bottom-left corner, so this is the
            // lower-left 100x100 pixel square.
            if (pos.x >= 0.0f && pos.x <= 100.0f &&
                pos.y >= 0.0f && pos.y <= 100.0f)
            {
                if (Input.GetMouseButton(0))
                {
                    // The timer resets only when the pointer leaves the square, so separate
                    // presses inside it add up; e.g. two holds of 1.1 seconds pass the 2-second
                    // mark.
                    mousePressTimer += Time.deltaTime;
                    if (mousePressTimer > this.CHECK_MOUSE_PERIOD)
                    {
                        Debug.Log("[CommonDebugInfo2DController] Enable debug info by mouse");
                        // The AEC, noise suppression, AGC and rotation-sensitivity texts are
                        // filled once here, because they are not refreshed every frame.
                        commonDebugInfo2DView.SetRootsVisible(true);
                        isEnableDebug = true;
                        UpdateAECText();
                        UpdateNoiseSuppressionText();
                        UpdateAGCText();

                        UpdateRotateSensitivityInfo();
                    }
                }
            }
            else
            {
                mousePressTimer = 0.0f;
            }
        }

        private void CheckFingerTouch()
        {
            // The touch gesture needs exactly two touches, both inside the lower-left 400x400
            // pixels, for over 2 seconds; any other touch count or position restarts the timer.
            if (Input.touchCount == 2)
            {
                int touchCount = 0;
                for (int i = 0; i < Input.touchCount; ++i)
                {
                    Touch curTouch = Input.GetTouch(i);
                    Vector2 pos = curTouch.position;
                    if (pos.x >= 0.0f && pos.x <= 400.0f &&
                        pos.y >= 0.0f && pos.y <= 400.0f)
                    {
                        ++touchCount;
                    }
                }
                if (touchCount == 2)
                {
                    fingerTouchTimer += Time.deltaTime;
                    if (fingerTouchTimer > this.CHECK_FINGER_PERIOD)
                    {
                        Debug.Log("[CommonDebugInfo2DController] Enable debug info by finger");
                        commonDebugInfo2DView.SetRootsVisible(true);
                        isEnableDebug = true;
                        UpdateAECText();
                        UpdateNoiseSuppressionText();
                        UpdateAGCText();

                        UpdateRotateSensitivityInfo();
                    }
                }
                else
                {
                    fingerTouchTimer = 0.0f;
                }
            }
            else
            {
                fingerTouchTimer = 0.0f;
            }
        }

        private void UpdateFps()
        {
            frameCount++;
            deltaTime += Time.deltaTime;
            // A window closes after a quarter second, and the time beyond it is kept rather than
            // dropped. E.g. 16 frames in 0.26 s give 61.5 FPS, shown as 62 after adding 0.5 and
            // truncating, and 0.01 s carries into the next window.
            if (deltaTime > 1.0f / updateRatePerSecond)
            {
                fps = frameCount / deltaTime;
                frameCount = 0;
                deltaTime -= 1.0f / updateRatePerSecond;
                fpsUpdaingCount++;
            }
            commonDebugInfo2DView.SetFpsInfo((int)(fps + 0.5f));

            // The target-frame-rate text refreshes about once a second, on the frame the countdown
            // reaches zero.
            if (checkTargetFrameRateTimer <= 0)
            {
                commonDebugInfo2DView.UpdateTargetFrameRateText();
                checkTargetFrameRateTimer = 1.0f;
            }
            else
            {
                checkTargetFrameRateTimer -= Time.deltaTime;
            }
        }

        private void UpdateTemperature()
        {
            // Shows the stored temperature value at most about once a second.
            if (checkTemperatureTimer <= 0)
            {
                commonDebugInfo2DView.UpdateTemperatureText(temperature.ToString());
                checkTemperatureTimer = 1.0f;
            }
            else
            {
                checkTemperatureTimer -= Time.deltaTime;
            }
        }

        private void UpdateScreenResolutionInfo()
        {
            if (checkScreenResolutionTimer <= 0)
            {
                commonDebugInfo2DView.UpdateScreenResolutionText();
                checkScreenResolutionTimer = 1.0f;
            }
            else
            {
                checkScreenResolutionTimer -= Time.deltaTime;
            }
        }

        private void UpdateAndroidAudioInfo()
        {
            if (checkAndroidAudioInfoTimer <= 0)
            {
                // Reads the mode, speaker, headset and headset-microphone state from the Android
                // manager, which OnEnable must already have set.
                commonDebugInfo2DView.UpdateAndroidAudioModeText((int)focusNativeAudioMgr.GetMode());
                commonDebugInfo2DView.UpdateAndroidSpeakerModeText(focusNativeAudioMgr.IsSpeakerOn());
                commonDebugInfo2DView.UpdateAndroidHeadsetModeText(focusNativeAudioMgr.IsHeadsetOn());
                commonDebugInfo2DView.UpdateAndroidHeadsetHasMicText(focusNativeAudioMgr.IsHeadsetHasMic());
                checkAndroidAudioInfoTimer = 1.0f;
            }
            else
            {
                checkAndroidAudioInfoTimer -= Time.deltaTime;
            }
        }

        public void OnDebugQualityHighClick()
        {
            ChangeQualityLevel(VisualQuality.High);
        }

        public void OnDebugQualityMidClick()
        {
            ChangeQualityLevel(VisualQuality.Mid);
        }

        public void OnDebugQualityLowClick()
        {
            ChangeQualityLevel(VisualQuality.Low);
        }

        private void ChangeQualityLevel(VisualQuality quality)
        {
            Debug.Log("[CommonDebugInfo2DController::ChangeQualityLevel] quality:" + quality.ToString());
            // Quality is set first and the viewer-mode frame rate second, so the texts that follow
            // show the new settings; then the room canvas controller under the 2D menu manager
            // adjusts its texture for the same level.
            QualityUtils.SetVisualQuality(quality);
            NoneVRPlayerUtils.SetTargetFrameRateForViewerMode();
            commonDebugInfo2DView.UpdateAntiAliasText();
            commonDebugInfo2DView.UpdateTargetFrameRateText();
            var controller = VRMeeting2DMenuManager.instance.GetComponentInChildren<OnlineRoomStateCanvasController>();
            if (controller != null)
            {
                controller.UpdateTextureParamByQuality(quality);
            }
        }

        public void HideDebugInfoButtonClick()
        {
            Debug.Log("[CommonDebugInfo2DController::HideDebugInfoButtonClick] Hide debug info");
            isEnableDebug = false;
            commonDebugInfo2DView.SetRootsVisible(false);
        }

        public void OnResetPersonalInfoButtonClick()
        {
            Debug.Log("[CommonDebugInfo2DController::OnResetPersonalInfoButtonClick]");
            // Deletes this file from persistent data, then clears the current data and the
            // tutorial, legal-agreement and upload-hint flags before saving to the server.
            string targetFile = string.Format("{0}/{1}", Application.persistentDataPath, "ReleaseVersion.t");
            if (File.Exists(targetFile))
            {
                File.Delete(targetFile);
            }
            VRMeetingDataManager.instance.PersonalSavedData.CurrentData.Reset();
            VRMeetingDataManager.instance.PersonalSavedData.TotalData.SurvivalGuideTutorialPassed = false;
            VRMeetingDataManager.instance.PersonalSavedData.TotalData.SurvivalGuideTutorialForPersonalSpacePassed = false;
            VRMeetingDataManager.instance.PersonalSavedData.TotalData.AgreeLegalInformation = false;
            VRMeetingDataManager.instance.PersonalSavedData.TotalData.ClosedUploadFileHint = false;
            // The app quits only after a successful save; on failure it keeps running with the
            // local changes already made.
            VRMeetingDataManager.instance.PersonalSavedData.SaveDataToServer(OnSaveDataComplete);
        }

        private void OnSaveDataComplete(bool successful)
        {
            Debug.Log("[CommonDebugInfo2DController::OnSaveDataComplete] Successful: " + successful);
            if (successful)
            {
                Application.Quit();
            }
        }

        public void FindCamerasButtonClick()
        {
            // FindObjectsOfType returns only active objects, so the text shows active cameras as
            // total and enabled, e.g. 4-3.
            Camera[] cameras = FindObjectsOfType<Camera>();
            if (cameras != null)
            {
                Debug.Log("[CommonDebugInfo2DController::FindCamerasButtonClick] Count: " + cameras.Length);
                int enableNumberCamera = 0;
                for (int i = 0; i < cameras.Length; i++)
                {
                    if (cameras[i] != null)
                    {
                        GameObject cameraGo = cameras[i].gameObject;
                        if (cameras[i].enabled)
                        {
                            enableNumberCamera++;
                        }
                        Debug.LogFormat("i:{0}, name:{1}, enabled:{2}, activeHierarchy:{3}", i, cameraGo.name, cameras[i].enabled, cameraGo.activeInHierarchy);
                    }
                }
                commonDebugInfo2DView.UpdateCameraCountText(cameras.Length.ToString() + "-" + enableNumberCamera.ToString());
            }
        }

        public void ToggleCameraRigCameraButtonClick()
        {
            Debug.Log("[CommonDebugInfo2DController::ToggleCameraRigCameraButtonClick]");

            if (VRSystem.instance == null || VRSystem.instance.HmdManager == null || VRSystem.instance.HmdManager.CameraHeadObj == null)
            {
                return;
            }

            // GetComponentInChildren also checks the head object itself, and only the first camera
            // found is toggled.
            Camera cameraRigCamera = VRSystem.instance.HmdManager.CameraHeadObj.GetComponentInChildren<Camera>();
            if (cameraRigCamera != null)
            {
                cameraRigCamera.enabled = !cameraRigCamera.enabled;
            }
        }

        public void ToggleViewerModeUguiCameraButtonClick()
        {
            Debug.Log("[CommonDebugInfo2DController::TempCameraDisableButtonClick]");
            var viewerModePrepare2DController = FindObjectOfType<OnlineRoomStateCanvasController>();
            // Returns quietly when there is no room canvas controller or it has no view camera.
            if (viewerModePrepare2DController == null || viewerModePrepare2DController.ViewCamera == null)
            {
                return;
            }

            viewerModePrepare2DController.ViewCamera.enabled = !viewerModePrepare2DController.ViewCamera.enabled;
        }

        public void OnAudioNormalButtonClick()
        {
            focusNativeAudioMgr?.SetMode(FocusNativeAudioManager.AudioMode.ModeNormal);
        }

        public void OnAudioCommunicationButtonClick()
        {
            focusNativeAudioMgr?.SetMode(FocusNativeAudioManager.AudioMode.ModeInCommunication);
        }

        public void OnSpeakerOnButtonClick()
        {
            focusNativeAudioMgr?.SetSpeakerOn(true);
        }

        public void OnSpeakerOffButtonClick()
        {
            focusNativeAudioMgr?.SetSpeakerOn(false);
        }

        public void ToggleAECButtonClick()
        {
            Debug.Log("[CommonDebugInfo2DController::ToggleAECButtonClick]");
            // The AEC and noise-suppression toggles and texts do nothing unless a room canvas
            // controller is in the scene; the AGC ones have no such check.
            var viewerModePrepare2DController = FindObjectOfType<OnlineRoomStateCanvasController>();
            if (viewerModePrepare2DController == null)
            {
                return;
            }

            if (VRMeetingVoiceChatManager.instance.IsAECEnabled())
            {
                VRMeetingVoiceChatManager.instance.EnableAEC(false);
            }
            else
            {
                VRMeetingVoiceChatManager.instance.EnableAEC(true);
            }

            // The text is read back from the voice chat manager after the change, so it shows the
            // state that manager reports.
            UpdateAECText();
        }

        private void UpdateAECText()
        {
            var viewerModePrepare2DController = FindObjectOfType<OnlineRoomStateCanvasController>();
            if (viewerModePrepare2DController == null)
            {
                return;
            }

            if (VRMeetingVoiceChatManager.instance.IsAECEnabled())
            {
                commonDebugInfo2DView.UpdateAECText("on");
            }
            else
            {
                commonDebugInfo2DView.UpdateAECText("off");
            }
        }

        public void ToggleNoiseSuppressionButtonClick()
        {
            Debug.Log("[CommonDebugInfo2DController::ToggleNoiseSuppressionButtonClick]");
            var viewerModePrepare2DController = FindObjectOfType<OnlineRoomStateCanvasController>();
            if (viewerModePrepare2DController == null)
            {
                return;
            }

            if (VRMeetingVoiceChatManager.instance.IsNoiseSuppressionEnabled())
            {
                VRMeetingVoiceChatManager.instance.EnableNoiseSuppression(false);
            }
            else
            {
                VRMeetingVoiceChatManager.instance.EnableNoiseSuppression(true);
            }

            UpdateNoiseSuppressionText();
        }

        private void UpdateNoiseSuppressionText()
        {
            Debug.Log("[CommonDebugInfo2DController::UpdateNoiseSuppressionText]");
            var viewerModePrepare2DController = FindObjectOfType<OnlineRoomStateCanvasController>();
            if (viewerModePrepare2DController == null)
            {
                return;
            }

            if (VRMeetingVoiceChatManager.instance.IsNoiseSuppressionEnabled())
            {
                commonDebugInfo2DView.UpdateNoiseSuppressionText("on");
            }
            else
            {
                commonDebugInfo2DView.UpdateNoiseSuppressionText("off");
            }
        }

        public void ToggleAGCButtonClick()
        {
            Debug.Log("[CommonDebugInfo2DController::ToggleAGCButtonClick]");
            if (VRMeetingVoiceChatManager.instance.IsAGCEnabled())
            {
                VRMeetingVoiceChatManager.instance.EnableAGC(false);
            }
            else
            {
                VRMeetingVoiceChatManager.instance.EnableAGC(true);
            }

            UpdateAGCText();
        }

        private void UpdateAGCText()
        {
            if (VRMeetingVoiceChatManager.instance.IsAGCEnabled())
            {
                commonDebugInfo2DView.UpdateAGCText("on");
            }
            else
            {
                commonDebugInfo2DView.UpdateAGCText("off");
            }
        }

        public void SetHookVolumeKey(bool value)
        {
        }

        private VRMeetingAudioMixerManager GetAudioMixerManager()
        {
            if (audioMixerManager == null)
            {
                // Looked up once with FindObjectOfType and cached; a null result is tried again on
                // the next call.
                audioMixerManager = FindObjectOfType(typeof(VRMeetingAudioMixerManager)) as VRMeetingAudioMixerManager;
            }
            return audioMixerManager;
        }

        private void TestAudio(string mixerGroupName)
        {
            var audioMixerManager = GetAudioMixerManager();
            if (audioMixerManager == null)
            {
                Debug.LogError("[CommonDebugInfo2DController::TestAudio] Can't find audio mixer manager");
                return;
            }
            if (testAudioClip == null)
            {
                testAudioClip = (AudioClip)Resources.Load("Audios/SFX/InMeeting/Event_TeleportFast_Sound", typeof(AudioClip));
            }
            // Each test creates a throwaway object at the head position holding one AudioSource,
            // destroyed one second after the clip's length so that playback can finish.
            GameObject go = new GameObject();
            go.transform.position = VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
            AudioSource source = go.AddComponent<AudioSource>();
            // An empty group name leaves the source on its default output, which
            // OnAudioTestButtonClick relies on.
            if (!string.IsNullOrEmpty(mixerGroupName))
            {
                source.outputAudioMixerGroup = audioMixerManager.GetMixerGroup(mixerGroupName);
            }
            source.clip = testAudioClip;
            source.Play();
            Destroy(go, testAudioClip.length + 1);
        }

        public void OnSound2DButtonClick()
        {
            string mixerGroupName = "Sound2D";
            TestAudio(mixerGroupName);
            // After playing, the button shows the volume the mixer manager reports for the same
            // group.
            commonDebugInfo2DView.UpdateSound2DButtonText(VRMeetingAudioMixerManager.instance.GetVolume(mixerGroupName));
        }

        public void OnAudio3DButtonClick()
        {
            string mixerGroupName = "Audio3D";
            TestAudio(mixerGroupName);
            commonDebugInfo2DView.UpdateAudio3DButtonText(VRMeetingAudioMixerManager.instance.GetVolume(mixerGroupName));
        }

        public void OnAudioTestButtonClick()
        {
            TestAudio("");
        }

        public void OnSfxButtonClick()
        {
            Debug.Log("[CommonDebugInfo2DController::OnSfxButtonClick]");
            EventBus.TriggerEvent(new DebugAudioSfxEvent());
        }

        public void OnHtcIosUpdateSpeakerButtonClick()
        {
            Debug.Log("[CommonDebugInfo2DController::OnHtcIosUpdateSpeakerButtonClick]");
            // The as cast gives null for any other kind of native manager, which is logged as an
            // error instead of being called.
            IOSNativeAudioManager nativeAudioManager = NativeAudioManager.instance.CurrentNativeAudioManager as IOSNativeAudioManager;
            if(nativeAudioManager != null)
            {
                nativeAudioManager.UpdateNativeAudioParameter();
            }
            else
            {
                Debug.LogError("[CommonDebugInfo2DController::OnHtcIosUpdateSpeakerButtonClick] Can't find native audio mgr.");
            }
        }

        public void OnHtcIosSetNormalModeButtonClick()
        {
            Debug.Log("[CommonDebugInfo2DController::OnHtcIosSetNormalModeButtonClick]");
            IOSNativeAudioManager nativeAudioManager = NativeAudioManager.instance.CurrentNativeAudioManager as IOSNativeAudioManager;
            if (nativeAudioManager != null)
            {
                nativeAudioManager.SetNormalMode();
            }
            else
            {
                Debug.LogError("[CommonDebugInfo2DController::OnHtcIosSetNormalModeButtonClick] Can't find native audio mgr.");
            }
        }

        public void OnHtcIosSetConCallModeButtonClick()
        {
            Debug.Log("[CommonDebugInfo2DController::OnHtcIosSetConCallModeButtonClick]");
            IOSNativeAudioManager nativeAudioManager = NativeAudioManager.instance.CurrentNativeAudioManager as IOSNativeAudioManager;
            if (nativeAudioManager != null)
            {
                nativeAudioManager.SetConCallMode();
            }
            else
            {
                Debug.LogError("[CommonDebugInfo2DController::OnHtcIosSetConCallModeButtonClick] Can't find native audio mgr.");
            }
        }

        public void OnMicListButtonClick()
        {
            string micList = "";
            // Each device name is followed by a newline; with no microphones the text is empty.
            for (int i = 0; i < Microphone.devices.Length; ++i)
            {
                micList += Microphone.devices[i] + "\n";
            }
            Debug.Log("[CommonDebugInfo2DController::OnMicListButtonClick] value:" + micList);
            commonDebugInfo2DView.UpdateMicListText(micList);
        }

        public void OnRestartAudioSourceButtonClick()
        {
            Debug.Log("[CommonDebugInfo2DController::OnRestartAudioSourceButtonClick]");
            VRMeetingVoiceChatManager.instance.RestartAudioSource();
        }

        public void OnChangeVoiceDetectThresholdButtonClick(bool isIncrease)
        {
            Debug.Log("[CommonDebugInfo2DController::OnChangeVoiceDetectThresholdButtonClick] " + voiceDetectionThreshold + ", " + isIncrease);
            // The threshold kept here starts at 0.07 and moves by 0.01 per click with no bounds.
            // It is pushed to the voice chat manager, not read from it, so the first click always
            // gives 0.08 or 0.06.
            voiceDetectionThreshold += (isIncrease ? 0.01f : -0.01f);
            VRMeetingVoiceChatManager.instance.SetVoiceDetectionThreshold(voiceDetectionThreshold);
            commonDebugInfo2DView.UpdateVoiceDetectThresholdText(voiceDetectionThreshold);
        }

        public void OnBluetoothToggleButtonClick()
        {
            // Looked up among the 2D menu manager's children; nothing happens if it is absent.
            var controller = VRMeeting2DMenuManager.instance.GetComponentInChildren<OnlineRoomStateCanvasController>();
            if (controller != null)
            {
                controller.OnBluetoothBtnClicked();
            }
        }

        public void OnServerVersionWarningButtonClick()
        {
            Debug.Log("[CommonDebugInfo2DController::OnServerVersionWarningButtonClick]");
            // The three version buttons raise the same check event and differ only in the display
            // type.
            EventBus.TriggerEvent(new NewLobbyVersionCheckEvent(VersionCheckOverlayDisplayType.ServerVersion, VersionCheckOverlayDisplayMethod.Open, VersionCheckOverlayTarget.All));
        }

        public void OnClientVersionWarningButtonClick()
        {
            Debug.Log("[CommonDebugInfo2DController::OnClientVersionWarningButtonClick]");
            EventBus.TriggerEvent(new NewLobbyVersionCheckEvent(VersionCheckOverlayDisplayType.ClientVersion, VersionCheckOverlayDisplayMethod.Open, VersionCheckOverlayTarget.All));
        }

        public void OnIconVersionWarningButtonClick()
        {
            Debug.Log("[CommonDebugInfo2DController::OnIconVersionWarningButtonClick]");
            EventBus.TriggerEvent(new NewLobbyVersionCheckEvent(VersionCheckOverlayDisplayType.IconHint, VersionCheckOverlayDisplayMethod.Open, VersionCheckOverlayTarget.All));
        }

        public void OnBulletinBoardSuccessButtonClick()
        {
            Debug.Log("[CommonDebugInfo2DController::OnBulletinBoardSuccessButtonClick]");
            // Fixed sample content, used to show the bulletin board's success path.
            EventBus.TriggerEvent(new ReceiveBulletinBoardInfoEvent(true, "abc", "Hello world"));
        }

        public void OnReleaseNoteButtonClick()
        {
            Debug.Log("[CommonDebugInfo2DController::OnReleaseNoteButtonClick]");
            // The release-note address is built from the version the version control manager
            // reports and opened through the viewer-mode web event.
            string versionStr = VRMeetingVersionControlManager.instance.ReleaseNoteVersion;
            string urlStr = "https://releases.example/release-notes/app-" + versionStr + "/";
            EventBus.TriggerEvent(new ViewerModeCommonWebActiveEvent(true, urlStr, null));
        }

        public void OnDumpDrawLineDataButtonClick()
        {
            Debug.Log("[CommonDebugInfo2DController::OnDumpDrawLineDataButtonClick]");
            var pdsDraw3D = FindObjectOfType<PDSDraw3DDevice>();
            if (pdsDraw3D != null)
            {
                // Logs every point of every line renderer under the first PDSDraw3DDevice found,
                // with six decimals, tagged with the renderer's instance id to tell lines apart.
                LineRenderer[] lineRds = pdsDraw3D.GetComponentsInChildren<LineRenderer>();
                foreach (var lineRd in lineRds)
                {
                    int posCount = lineRd.positionCount;
                    Vector3[] poss = new Vector3[posCount];
                    lineRd.GetPositions(poss);

                    int lineInstId = lineRd.GetInstanceID();
                    for (int index = 0; index < posCount; ++index)
                    {
                        Debug.Log("LineID:" + lineInstId + ", i:" + index + ", " + poss[index].ToString("F6"));
                    }
                }
            }
        }

        public void OnRotateHorizontalSensitivityButtonClick(bool isIncrease)
        {
            NoneLanneVoMoveController controller = VRMeeting2DMenuManager.instance.GetComponentInChildren<NoneLanneVoMoveController>();
            if (controller != null)
            {
                // Steps of 0.2 with no bounds; the value is written through the property so the
                // change is logged, then read back for the text.
                controller.RotateSensitivityX = (isIncrease ? controller.RotateSensitivityX + 0.2f : controller.RotateSensitivityX - 0.2f);
                commonDebugInfo2DView.UpdateRotateSensitivityXValue(controller.RotateSensitivityX);
            }
        }

        public void OnRotateVerticalSensitivityButtonClick(bool isIncrease)
        {
            NoneLanneVoMoveController controller = VRMeeting2DMenuManager.instance.GetComponentInChildren<NoneLanneVoMoveController>();
            if (controller != null)
            {
                controller.RotateSensitivityY = (isIncrease ? controller.RotateSensitivityY + 0.2f : controller.RotateSensitivityY - 0.2f);
                commonDebugInfo2DView.UpdateRotateSensitivityYValue(controller.RotateSensitivityY);
            }
        }

        private void UpdateRotateSensitivityInfo()
        {
            // Fills both sensitivity texts when the panel opens; if no controller is found, the
            // texts are left as they are.
            NoneLanneVoMoveController controller = VRMeeting2DMenuManager.instance.GetComponentInChildren<NoneLanneVoMoveController>();
            if (controller != null)
            {
                commonDebugInfo2DView.UpdateRotateSensitivityXValue(controller.RotateSensitivityX);
                commonDebugInfo2DView.UpdateRotateSensitivityYValue(controller.RotateSensitivityY);
            }
        }

        public void SetTargetFrame(int value)
        {
            Debug.Log("[CommonDebugInfo2DController::SetTargetFrame] value:" + value);
            // Sets Application.targetFrameRate directly, without going through the quality path in
            // ChangeQualityLevel.
            Application.targetFrameRate = value;

            commonDebugInfo2DView.UpdateTargetFrameRateText();
        }
    }
}
