/*
 * Builds the in-room tools when a meeting room is entered and tears them down on leaving.
 * EnterState sets name cards to automatic and enables default controller hints, then starts a
 * coroutine that waits for the in-meeting prefabs. The coroutine creates each device one per frame
 * and keeps it in a field, turns on teleport and touch colliders, and starts the voice chat pause
 * handler and the multiple-login check. Two seconds after that it sends the stop transition
 * intent. ExitState undoes this through the same fields, and also stops avatar syncing and resets
 * the logo and spawn locations.
 */
using System.Collections;
using CommonComponent;
using SmartLocalization;
using UnityEngine;
using VRMeeting.Clock;
using VRMeeting.Events;
using VRMeeting.Events.AppEvents;
using VRMeeting.GroupTeleport;
//using VRMeeting.ModelViewing;
using VRMeeting.Multiplayer;
using VRMeeting.NameCard;
using VRMeeting.PDSBigScreen;
using VRMeeting.ScreenCapture;
using VRMeeting.Teleport;
using VRMeeting.Tutorial;
using VRMeeting.Users;
//using VRMeeting.Setting;
//using VRMeeting.ToolsDevice;
//using VRMeeting.ToolsDevice.Table;
using VRMeeting.UsersStatistic;
using VRMeeting.Menu;
namespace VRMeeting.States.AppStates {
    public class VRMeetingOnlineRoomState : IState
    {
        /// <summary>
        /// Signature of the callback run once every device exists.
        /// </summary>
        public delegate void CreateDevicesCompleteCb();
        /// <summary>
        /// Each field holds one device GameObject created in CreateDevicesCoroutine and destroyed
        /// in ExitState; fields whose creation is conditional and skipped stay null.
        /// </summary>
        private GameObject teleporterObject;
        private GameObject syncMenuDevice;
        private GameObject pdsBigScreenDevice;
        private GameObject webAndVirtualDesktopDevice;
        private GameObject noteDevice;
        private GameObject annotationDevice;
        private GameObject localSpeechToTextDevice;
        private GameObject localMicDevice;
        private GameObject drawing3DDevice;
        private GameObject laserPenDevice;
        private GameObject screenCaptureNetworkDevice;
        private GameObject roomAppearanceChangeDevice;
        private GameObject tableDevice;
        private GameObject debugInputHandlerObj;
        private GameObject controllerStatusDevice;
        private GameObject hostControlDevice;
        private GameObject emojiDevice;
        private GameObject meetingMinutesDevice;
        private GameObject pdsStackUiDevice;
        private GameObject groupTeleportScreenFadingDevice;
        private GameObject screenCaptureDevice;
        private GameObject clockDevice;
        private GameObject modelViewingDevice;
        private GameObject tutorialSurvivalGuideDevice;
        private GameObject nameCardDevice;
        private GameObject freeUserUsageDevice;
        private GameObject participantInfoDevice;
        private GameObject whiteboardDevice;
        private GameObject altatroPortalDevice;
        private GameObject safeZoneDevice;
        private GameObject userRoleDevice;
        private GameObject userIn360ModeDevice;

        public override void EnterState()
        {
            // These two settings are made before the coroutine starts, so they apply while devices
            // are still being created; ExitState turns the hints back off.
            NameCardController.Visibility = NameCardController.VisibilityMode.Automatic;
            VRMeetingControllerHintManager.instance.EnableDefaultHint = true;
            // The callback runs only after every device is created and the sound step is done.
            StartCoroutine(CreateDevicesCoroutine(() =>
            {
                // Delay 2 seconds to send out the stop transition intent
                DelaySendStopTransitionIntent();
            }));
        }

        public override void ExitState()
        {
            // Work started on entry besides the devices is undone here alongside them: teleport,
            // hints, the multiple-login check, touch colliders and the voice chat pause handler.
            DisableTeleport();
            VRMeetingSceneManager.instance.LogoManager.Reset();
            VRMeetingAvatarSpawnLocationManager.instance.Reset();
            VRMeetingControllerHintManager.instance.EnableDefaultHint = false;
            VRMeetingNetworkCheckingManager.instance.StopCheckMultipleLogin();
            StopSyncAvatars();
            DestroySyncMenuDevice();
            DestroyGroupTeleportScreenFadingDevice();
            DestroyScreenCaptureDevice();
            DestroyPdsBigScreenDevice();
            DestroyWebAndVirtualDesktopDevice();
            DestroyNoteDevice();
            DestroyAnnotationDevice();
            DestroyControllerStatusDevice();
            // The speech-to-text device is created only outside non-VR mode, and the destroy uses
            // the same test.
            if (!VRSystem.instance.IsNonVRMode)
            {
                DestroyLocalSpeechToTextDevice();
            }
            DestroyLocalMicDevice();
            DestroyDrawing3DDevice();
            DestroyLaserPenDevice();
            DestroyScreenCaptureNetworkDevice();
            DestroyTableDevice();
            DestroyClockDevice();
            DestroyModelViewingDevice();
            DestroyEmojiDevice();
            Destroy(meetingMinutesDevice);
            Destroy(hostControlDevice);
            // Touch colliders on both controllers are disabled and the right laser pointer is
            // turned off; the colliders were enabled during creation.
            DisbleTouchCollider();
            DisableLaserPointer();
            DestroyPdsStackUiDevice();
            VRMeetingVoiceChatManager.instance.EnableApplicationPauseHandler(false);
            DisableStatVisualizer();
            DestroyTutorialSurvivalGuideDevice();
            DestroyNameCardDevice();
            DestroyFreeUserUsageDevice();
            DestroyParticipantInfoDevice();
            DestroyWhiteboardDevice();
            DestroyAltatroDevice();
            DestroySafeZoneDevice();
            // Uses the same EnableRoomUserRole test as creation, whereas the free user usage
            // device is guarded by a null check because it exists only for free users.
            if (VRMeetingMultiplayerManager.instance.EnableRoomUserRole)
            {
                DestroyUserRoleDevice();
            }
            DestroyUserInVideo360ModeDevice();
        }

        public override void UpdateState()
        {
        }

        /// <summary>
        /// Creates the devices one frame apart by yielding null after each, which spreads the
        /// instantiation cost over many frames. The order below is the creation order, and it ends
        /// with the voice, login and sound steps.
        /// </summary>
        private IEnumerator CreateDevicesCoroutine(CreateDevicesCompleteCb inCb = null)
        {
            Debug.Log("[VRMeetingOnlineRoomState]: Wait for in meeting prefab loaded.");
            // Polls once per frame until the in-meeting prefabs are loaded, since most devices are
            // instantiated from them; until then no device is created.
            while (!VRMeetingPrefabManager.instance.IsInMeetingPrefabLoaded)
            {
                yield return null;
            }
            Debug.Log("[VRMeetingOnlineRoomState]: Start create devices.");
            tableDevice = CreateTableDevice();
            yield return null;
            clockDevice = CreateClockDevice();
            yield return null;
            modelViewingDevice = CreateModelViewingDevice();
            yield return null;
            screenCaptureDevice = CreateScreenCaptureDevice();
            yield return null;
            groupTeleportScreenFadingDevice = CreateGroupTeleportScreenFadingDevice();
            yield return null;
            pdsBigScreenDevice = CreatePdsBigScreenDevice();
            yield return null;
            webAndVirtualDesktopDevice = CreateWebAndVirtualDestopDevice();
            yield return null;
            noteDevice = CreateNoteDevice();
            yield return null;
            annotationDevice = CreateAnnotationDevice();
            yield return null;
            localMicDevice = CreateLocalMicDevice();
            yield return null;
            syncMenuDevice = CreateSyncMenuDevice();
            yield return null;
            // Devices behind a condition yield only when created, so a skipped device costs no
            // frame.
            if (!VRSystem.instance.IsNonVRMode)
            {
                localSpeechToTextDevice = CreateLocalSpeechToTextDevice();
                yield return null;
            }
            whiteboardDevice = CreateWhiteboardDevice();
            yield return null;
            drawing3DDevice = CreateDrawing3DDevice();
            yield return null;
            laserPenDevice = CreateLaserPenDevice();
            yield return null;
            screenCaptureNetworkDevice = CreateScreenCaptureNetworkDevice();
            yield return null;
            controllerStatusDevice = CreateControllerStatusDevice();
            yield return null;
            emojiDevice = CreateEmojiDevice();
            yield return null;
            pdsStackUiDevice = CreatePdsStackUiDevice();
            yield return null;
            // Teleport is enabled after the stack UI device and before the tutorial device, by
            // adding a new Teleporter object that DisableTeleport destroys.
            EnableTeleport();
            yield return null;
            tutorialSurvivalGuideDevice = CreateTutorialSurvivalGuideDevice();
            yield return null;
            EnableTouchCollider();
            yield return null;
            meetingMinutesDevice = CreateMeetingMinutesDevice();
            yield return null;
            hostControlDevice = CreateHostControlDevice();
            yield return null;
            nameCardDevice = CreateNameCardDevice();
            yield return null;
            // Only a Free paid type gets the usage device. In VR mode the personal resource state
            // has already turned None into XR_Suite, so such users do not get it.
            if (VRMeetingDataManager.instance.UsersData.Me.UserPaidType == ESyncPaidType.Free)
            {
                Debug.Log("[VRMeetingOnlineRoomState][CreateDevicesCoroutine] free user, try to create free user usage device");
                freeUserUsageDevice = CreateFreeUserUsageDevice();
                yield return null;
            }
            participantInfoDevice = CreateParticipantInfoDevice();
            yield return null;
            altatroPortalDevice = CreateAltatroPortalDevice();
            yield return null;
            safeZoneDevice = CreateSafeZoneDevice();
            yield return null;
            if (VRMeetingMultiplayerManager.instance.EnableRoomUserRole)
            {
                userRoleDevice = CreateUserRoleDevice();
                yield return null;
            }
            userIn360ModeDevice = CreateUserInVideo360ModeDevice();
            yield return null;
            // The voice chat pause handler is switched on near the end and switched off in
            // ExitState.
            VRMeetingVoiceChatManager.instance.EnableApplicationPauseHandler(true);
            yield return null;
            // The multiple-login check starts only after all devices exist; ExitState stops it.
            VRMeetingNetworkCheckingManager.instance.StartCheckMultipleLogin();
            yield return null;
            // Unless IsEnvironmentSoundSettingsMute reports mute, environment sound is unmuted
            // here, which lifts a temporary mute such as the fast-pass one set while loading
            // personal data.
            if (!VRMeetingAudioMixerManager.instance.IsEnvironmentSoundSettingsMute())
            {
                VRMeetingAudioMixerManager.instance.SetEnvironmentSoundMute(false);
            }
            // A null callback ends the coroutine here; with a callback, one more frame passes
            // before it runs.
            if (inCb != null)
            {
                yield return null;
                inCb();
            }
        }

        /// <summary>
        /// Join events are stopped first, then other players' avatars stop syncing and are
        /// destroyed, then the local avatar is destroyed.
        /// </summary>
        private void StopSyncAvatars()
        {
            VRMeetingAvatarSpawnLocationManager.instance.StopListeningPlayerJoinedRoomEvents();
            VRMeetingAvatarManager.instance.StopSyncAndDestroyOtherPlayersAvatars();
            VRMeetingAvatarManager.instance.DestroySelfAvatar();
        }

        private void DisableLaserPointer()
        {
            VRSystem.instance.RightControllerManager.DisableLaserPointer();
        }

        private void EnableTouchCollider()
        {
            VRSystem.instance.LeftControllerManager.EnableTouchCollider();
            VRSystem.instance.RightControllerManager.EnableTouchCollider();
        }

        private void DisbleTouchCollider()
        {
            VRSystem.instance.LeftControllerManager.DisableTouchCollider();
            VRSystem.instance.RightControllerManager.DisableTouchCollider();
        }

        /// <summary>
        /// Each call makes a new Teleporter object and overwrites the field, so each call pairs
        /// with one DisableTeleport.
        /// </summary>
        private void EnableTeleport()
        {
            teleporterObject = new GameObject("Teleporter");
            teleporterObject.AddComponent<Teleporter>();
        }

        private void DisableTeleport()
        {
            Destroy(teleporterObject);
        }

        /// <summary>
        /// Some devices are plain GameObjects with one component added; others are instances of
        /// prefabs from the prefab manager's device category.
        /// </summary>
        private GameObject CreateScreenCaptureDevice()
        {
            var screenCaptureDeviceObj = new GameObject("ScreenCaptureDevice");
            screenCaptureDeviceObj.AddComponent<ScreenCaptureDevice>();
            return screenCaptureDeviceObj;
        }

        private GameObject CreateGroupTeleportScreenFadingDevice()
        {
            var screenFadingDeviceObj = new GameObject("GroupTeleportScreenFadingDevice");
            screenFadingDeviceObj.AddComponent<GroupTeleportScreenFadingDevice>();
            return screenFadingDeviceObj;
        }

        private GameObject CreateSyncMenuDevice()
        {
            // Prefab devices are instantiated without a given position or rotation, so they keep
            // those of the prefab.
            return Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.syncMenuDevicePrefab);
        }

        private GameObject CreatePdsBigScreenDevice()
        {
            var pdsDeviceObj = new GameObject("PDSBigScreenDevice");
            pdsDeviceObj.AddComponent<PDSBigScreenDevice>();
            return pdsDeviceObj;
        }

        private GameObject CreateWebAndVirtualDestopDevice()
        {
            return Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.webAndVirtualDestopDevicePrefab);
        }

        private GameObject CreateNoteDevice()
        {
            return Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.noteDevicePrefab);
        }

        private GameObject CreateAnnotationDevice()
        {
            return Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.annotationDevicePrefab);
        }

        private GameObject CreateLocalSpeechToTextDevice()
        {
            Debug.Log("[VRMeetingOnlineRoomState][CreateLocalSpeechToTextDevice]");
            return Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.localSpeechToTextDevicePrefab);
        }

        private GameObject CreateLocalMicDevice()
        {
            return Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.localMicDevicePrefab);
        }

        private GameObject CreateDrawing3DDevice()
        {
            return Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.draw3DDevicePrefab);
        }

        private GameObject CreateLaserPenDevice()
        {
            return Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.laserPenPrefab);
        }

        private GameObject CreateScreenCaptureNetworkDevice()
        {
            return Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.screenCaptureNetworkDevice);
        }

        private GameObject CreateSafeZoneDevice()
        {
            return Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.safeZoneDevicePrefab);
        }

        private GameObject CreateUserRoleDevice()
        {
            return Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.userRoleDevicePrefab);
        }

        private GameObject CreateTableDevice()
        {
            return Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.tableDevice);
        }

        private GameObject CreateControllerStatusDevice()
        {
            return Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.controllerStatusPrefab);
        }

        private GameObject CreateHostControlDevice()
        {
            return Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.hostControlDevicePrefab);
        }

        private GameObject CreateMeetingMinutesDevice()
        {
            return Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.meetingMinutesDevicePrefab);
        }

        private GameObject CreateEmojiDevice()
        {
            return Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.emojiDevicePrefab);
        }

        private GameObject CreateClockDevice()
        {
            var clockDeviceObj = new GameObject("ClockDevice");
            clockDeviceObj.AddComponent<ClockDevice>();
            return clockDeviceObj;
        }

        private GameObject CreatePdsStackUiDevice()
        {
            return Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.pdsStackUiDevicePrefab);
        }

        /// <summary>
        /// A device is made only when ModelViewingDevice.instance is null; otherwise null is
        /// returned and the field stays null, so ExitState leaves the existing device alone.
        /// </summary>
        private GameObject CreateModelViewingDevice()
        {
            if (null == ModelViewingDevice.instance)
            {
                return Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.modelViewingDevicePrefab);
            }
            return null;
        }

        /// <summary>
        /// Picks the survival guide prefab. Personal space gets its own guide; a personal office
        /// gets the personal office guide only when the signed-in account is the room's creator;
        /// everything else gets the standard guide. For example, a personal office created by
        /// someone else yields the standard guide.
        /// </summary>
        private GameObject CreateTutorialSurvivalGuideDevice()
        {
            GameObject devicePrefab;
            if (TutorialDevice.IsPersonalSpace)
            {
                devicePrefab = VRMeetingPrefabManager.instance.DevicePrefabsCategory.tutorialDeviceSurvivalGuideForPersonalSpacePrefab;
            }
            else if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isPersonalOffice)
            {
                if (SocialManager.instance.IsSignInAccount(VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.creator))
                {
                    devicePrefab = VRMeetingPrefabManager.instance.DevicePrefabsCategory.tutorialDeviceSurvivalGuideForPersonalOfficePrefab;
                }
                else
                {
                    devicePrefab = VRMeetingPrefabManager.instance.DevicePrefabsCategory.tutorialDeviceSurvivalGuidePrefab;
                }
            }
            else
            {
                devicePrefab = VRMeetingPrefabManager.instance.DevicePrefabsCategory.tutorialDeviceSurvivalGuidePrefab;
            }

            return Instantiate(devicePrefab);
        }

        private GameObject CreateNameCardDevice()
        {
            // The name card device is a plain object, and its visibility mode was set to automatic
            // in EnterState.
            var nameCardDeviceObj = new GameObject("NameCardDevice");
            nameCardDeviceObj.AddComponent<NameCardDevice>();

            return nameCardDeviceObj;
        }

        private GameObject CreateFreeUserUsageDevice()
        {
            return Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.freeUserUsageDevicePrefab);
        }

        private GameObject CreateParticipantInfoDevice()
        {
            return Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.participantInfoDevicePrefab);
        }

        private GameObject CreateWhiteboardDevice()
        {
            return Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.whiteboardDevicePrefab);
        }

        private GameObject CreateAltatroPortalDevice()
        {
            return Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.altatroPortalDevicePrefab);
        }

        private GameObject CreateUserInVideo360ModeDevice()
        {
            return Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.userInVideo360ModeDevicePrefab);
        }

        private void DestroyTutorialSurvivalGuideDevice()
        {
            if (tutorialSurvivalGuideDevice != null)
            {
                Destroy(tutorialSurvivalGuideDevice);
            }
        }

        private void DestroySafeZoneDevice()
        {
            Destroy(safeZoneDevice);
        }

        private void DestroyUserRoleDevice()
        {
            Destroy(userRoleDevice);
        }

        private void DestroyClockDevice()
        {
            Destroy(clockDevice);
        }

        private void DestroyScreenCaptureDevice()
        {
            Destroy(screenCaptureDevice);
        }

        private void DestroyGroupTeleportScreenFadingDevice()
        {
            Destroy(groupTeleportScreenFadingDevice);
        }

        private void DestroySyncMenuDevice()
        {
            Destroy(syncMenuDevice);
        }

        private void DestroyPdsBigScreenDevice()
        {
            Destroy(pdsBigScreenDevice);
        }

        private void DestroyWebAndVirtualDesktopDevice()
        {
            Destroy(webAndVirtualDesktopDevice);
        }

        private void DestroyNoteDevice()
        {
            Destroy(noteDevice);
        }

        /// <summary>
        /// The field is cleared after destroying, so a second call does nothing; the stack UI and
        /// model viewing helpers do the same.
        /// </summary>
        private void DestroyAnnotationDevice()
        {
            if (null != annotationDevice)
            {
                Destroy(annotationDevice);
                annotationDevice = null;
            }
        }

        private void DestroyLocalSpeechToTextDevice()
        {
            Destroy(localSpeechToTextDevice);
        }

        private void DestroyLocalMicDevice()
        {
            Destroy(localMicDevice);
        }

        private void DestroyDrawing3DDevice()
        {
            Destroy(drawing3DDevice);
        }

        private void DestroyLaserPenDevice()
        {
            Destroy(laserPenDevice);
        }

        private void DestroyScreenCaptureNetworkDevice()
        {
            Destroy(screenCaptureNetworkDevice);
        }

        private void DestroyTableDevice()
        {
            Destroy(tableDevice);
        }

        private void DestroyControllerStatusDevice()
        {
            if (controllerStatusDevice != null)
            {
                Destroy(controllerStatusDevice);
            }
        }

        private void DestroyEmojiDevice()
        {
            if (emojiDevice != null)
            {
                Destroy(emojiDevice);
            }
        }
        private void DestroyPdsStackUiDevice()
        {
            if (null != pdsStackUiDevice)
            {
                Destroy(pdsStackUiDevice);
                pdsStackUiDevice = null;
            }
        }

        private void DestroyModelViewingDevice()
        {
            if (null != modelViewingDevice)
            {
                Destroy(modelViewingDevice);
                modelViewingDevice = null;
            }
        }

        private void DestroyNameCardDevice()
        {
            if (nameCardDevice != null)
            {
                Destroy(nameCardDevice);
            }
        }

        /// <summary>
        /// Destroy helpers with a null check skip devices that were never created, such as the
        /// usage device for users who are not free.
        /// </summary>
        private void DestroyFreeUserUsageDevice()
        {
            if (null != freeUserUsageDevice)
            {
                Destroy(freeUserUsageDevice);
            }
        }

        private void DestroyParticipantInfoDevice()
        {
            if (participantInfoDevice != null)
            {
                Destroy(participantInfoDevice);
            }
        }

        private void DestroyWhiteboardDevice()
        {
            if (whiteboardDevice != null)
            {
                Destroy(whiteboardDevice);
            }
        }

        private void DestroyAltatroDevice()
        {
            if (null != altatroPortalDevice)
            {
                Destroy(altatroPortalDevice);
            }
        }

        private void DestroyUserInVideo360ModeDevice()
        {
            if (null != userIn360ModeDevice)
            {
                Destroy(userIn360ModeDevice);
            }
        }

        /// <summary>
        /// Both stat visualizers are turned off only when the statistic manager exists.
        /// </summary>
        private void DisableStatVisualizer()
        {
            if (VRMeetingStatisticManager.instance != null)
            {
                VRMeetingStatisticManager.instance.EnableNetworkStatVisualizer = false;
            }
            if (VRMeetingStatisticManager.instance != null)
            {
                VRMeetingStatisticManager.instance.EnableVoiceChatStatVisualizer = false;
            }
        }
        /// <summary>
        /// The two-second wait runs in its own coroutine, so the creation coroutine finishes right
        /// after starting it.
        /// </summary>
        private void DelaySendStopTransitionIntent()
        {
            Debug.Log("[VRMeetingOnlineRoomState][DelaySendStopTransitionIntent][Enter]");
            StartCoroutine(DelaySendStopTransitionIntentCoroutine(2));
            Debug.Log("[VRMeetingOnlineRoomState][DelaySendStopTransitionIntent][Leave]");
        }

        private IEnumerator DelaySendStopTransitionIntentCoroutine(float inDelay)
        {
            yield return new WaitForSeconds(inDelay);
            // The stop transition intent goes out after the wait; the personal resource state
            // sends the same intent at the start of the first-time flow.
            AndroidIntentUtils.SendStopTransitionIntent();
        }

    }
} // namespace VRMeeting.States.AppStates
