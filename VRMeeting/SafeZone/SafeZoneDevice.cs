/*
 * Keeps the local user's safe zone, a flag and a radius held in static fields, in step with
 * settings, seat and 360-video events, and sends it to the room. It also shows a scaled marker for
 * each other online user from the states they send. Awake creates markers, asks each online user
 * for their state and sends its own; the bus handlers update the statics, copy them into
 * Me.SafeZoneInfo and send again. Update moves each marker to that user's pose and shows it only
 * while their zone is on. Sitting down and watching a 360 video both switch the zone off, and
 * leaving both restores the state saved before.
 */
using CommonComponent;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VRMeeting.Events;
using VRMeeting.Events.Movie;
using VRMeeting.Events.SafeZone;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Menu;
using VRMeeting.Multiplayer;
using VRMeeting.Table;
using VRMeeting.Telemetry;
using VRMeeting.Tutorial;
using VRMeeting.Users;

namespace VRMeeting.SafeZone
{
    public class SafeZoneDevice : MonoBehaviour
    {
        /// <summary>
        /// When set, the settings, join, leave and remote-state handlers return early, and enabling
        /// leaves SelfEnableSafeZone false. Awake also folds it into the initial flag. The request
        /// handler and the seat and video handlers do not check it.
        /// </summary>
        public static bool ForceDisableSafeZoneFeature = false;

        /// <summary>
        /// Starts at 0 until Awake sets 1 for the Social size and 0.7 otherwise;
        /// SetSafeZoneDistanceEvent overrides it later. It scales the local visualization and is
        /// sent to others, while other users' markers use their own radii.
        /// </summary>
        public static float SelfSafeZoneRadius = 0f;

        public static bool SelfEnableSafeZone = false;

        /// <summary>
        /// The mute and name card flags are only stored by their handlers; nothing in this class
        /// reads them.
        /// </summary>
        public static bool SelfSafeZoneMute = false;

        public static bool SelfSafeZoneHideNameCard = false;

        /// <summary>
        /// The Y scale of every other-user marker, applied each Update; SetSafeZoneHeightEvent
        /// replaces it at runtime.
        /// </summary>
        [SerializeField]
        private float safeZoneHeight = 0.2f;

        [SerializeField]
        private GameObject safeZoneVisualizationPrefab;

        [SerializeField]
        private GameObject safeZoneObjectVrModePrefab;

        [SerializeField]
        private GameObject safeZoneObjectViewerModePrefab;

        /// <summary>
        /// Read at each instantiation: the VR prefab unless VRSystem reports non-VR mode.
        /// </summary>
        private GameObject SafeZoneObjectPrefab => (!VRSystem.instance.IsNonVRMode) ? safeZoneObjectVrModePrefab : safeZoneObjectViewerModePrefab;

        private GameObject safeZoneVisualizationObject;

        /// <summary>
        /// One marker per user id, created in Awake or on a join and destroyed on a leave; Update
        /// walks every entry each frame.
        /// </summary>
        private Dictionary<string, GameObject> safeZoneObjectDictionary;

        /// <summary>
        /// Markers with no known pose are parked at this far-off point instead of being
        /// deactivated.
        /// </summary>
        private readonly Vector3 defaultPosition = new Vector3(-10000f, -10000f, -10000f);

        /// <summary>
        /// The zone state from before the first of entering a seat or a 360 video; the exit
        /// handlers restore from it.
        /// </summary>
        private bool originalSelfEnableSafeZone;

        /// <summary>
        /// This flag and isEnteringSeat tell each enter handler whether the other one already saved
        /// originalSelfEnableSafeZone. They also tell each exit handler whether the other one is
        /// still holding the zone off.
        /// </summary>
        private bool isWatching360Video;

        private bool isEnteringSeat;

        private void Awake()
        {
            safeZoneObjectDictionary = new Dictionary<string, GameObject>();
            // For each online user, a parked marker is made if missing and a request is sent;
            // instances answer requests in OnReceiveOtherUserRequestSafeZoneEvent by sending their
            // own state.
            foreach (User onlineUser in VRMeetingDataManager.instance.UsersData.AllOnlineUsers)
            {
                string userId = onlineUser.Profile.Id;
                if (!safeZoneObjectDictionary.ContainsKey(userId))
                {
                    GameObject value = Object.Instantiate(SafeZoneObjectPrefab, defaultPosition, Quaternion.identity);
                    safeZoneObjectDictionary.Add(userId, value);
                }
                UnityEngine.Debug.LogError("[SafeZoneDevice::Awake] SendRequestSafeZoneMessage to " + userId);
                VRMeetingMultiplayerManager.instance.SendRequestSafeZoneMessage(userId);
            }
            // The saved setting turns the zone on only in VR mode and only when the feature is not
            // forced off.
            SelfEnableSafeZone = (PDSSettingsUtils.GetSafeZone() && !ForceDisableSafeZoneFeature && !VRSystem.instance.IsNonVRMode);
            // Social gives a radius of 1; Personal and any other value give 0.7.
            switch (PDSSettingsUtils.GetSafeZoneSizeType())
            {
                case SavedData.SafeZoneSizeType.Social:
                    SelfSafeZoneRadius = 1f;
                    break;
                case SavedData.SafeZoneSizeType.Personal:
                default:
                    SelfSafeZoneRadius = 0.7f;
                    break;
            }
            // The initial state goes out once here, after both the flag and the radius are known.
            VRMeetingMultiplayerManager.instance.SendSafeZoneMessage(SelfEnableSafeZone, SelfSafeZoneRadius);
            if (!VRSystem.instance.IsNonVRMode)
            {
                // The first-use dialog is only offered in VR mode.
                StartCoroutine(DelayShowFtuDialog());
            }
        }

        private void OnEnable()
        {
            // Every subscription here has a matching removal in OnDisable. A listener missing from
            // there would keep firing after the component is disabled.
            EventBus.StartListeningEvent<EnableSafeZoneEvent>(OnEnableSafeZone);
            EventBus.StartListeningEvent<DisableSafeZoneEvent>(OnDisableSafeZone);
            EventBus.StartListeningEvent<EnableSafeZoneVisualizationEvent>(OnEnableSafeZoneVisualization);
            EventBus.StartListeningEvent<DisableSafeZoneVisualizationEvent>(OnDisableSafeZoneVisualization);
            EventBus.StartListeningEvent<SetSafeZoneDistanceEvent>(OnSetSafeZoneDistance);
            EventBus.StartListeningEvent<SetSafeZoneHeightEvent>(OnSetSafeZoneHeight);
            EventBus.StartListeningEvent<SetSafeZoneMuteEvent>(OnSetSafeZoneMute);
            EventBus.StartListeningEvent<SetSafeZoneNameCardEvent>(OnSetSafeZoneNameCard);
            EventBus.StartListeningEvent<Events.Multiplayer.OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoom);
            EventBus.StartListeningEvent<Events.Multiplayer.OtherPlayerJoinedRoomEvent>(OnOtherPlayerJoinedRoom);
            EventBus.StartListeningEvent<Events.Multiplayer.PlayerJoinedRoomEvent>(OnPlayerJoinedRoom);
            EventBus.StartListeningEvent<Events.Multiplayer.VRMeetingMultiplayerSafeZoneEvent>(OnReceiveOtherUserSafeZoneEvent);
            EventBus.StartListeningEvent<Events.Multiplayer.VRMeetingMultiplayerRequestSafeZoneEvent>(OnReceiveOtherUserRequestSafeZoneEvent);
            EventBus.StartListeningEvent<Events.TableEvents.LockToSeatEvent>(OnLockToSeat);
            EventBus.StartListeningEvent<Events.TableEvents.RequestTeleportEnterSeatEvent>(OnRequestTeleportEnterSeat);
            EventBus.StartListeningEvent<Events.TableEvents.RequestTeleportExitSeatEvent>(OnRequestTeleportExitSeat);
            EventBus.StartListeningEvent<Enter360VideoEvent>(OnEnter360Video);
            EventBus.StartListeningEvent<Exit360VideoEvent>(OnExit360Video);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<EnableSafeZoneEvent>(OnEnableSafeZone);
            EventBus.StopListeningEvent<DisableSafeZoneEvent>(OnDisableSafeZone);
            EventBus.StopListeningEvent<EnableSafeZoneVisualizationEvent>(OnEnableSafeZoneVisualization);
            EventBus.StopListeningEvent<DisableSafeZoneVisualizationEvent>(OnDisableSafeZoneVisualization);
            EventBus.StopListeningEvent<SetSafeZoneDistanceEvent>(OnSetSafeZoneDistance);
            EventBus.StopListeningEvent<SetSafeZoneHeightEvent>(OnSetSafeZoneHeight);
            EventBus.StopListeningEvent<SetSafeZoneMuteEvent>(OnSetSafeZoneMute);
            EventBus.StopListeningEvent<SetSafeZoneNameCardEvent>(OnSetSafeZoneNameCard);
            EventBus.StopListeningEvent<Events.Multiplayer.OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoom);
            EventBus.StopListeningEvent<Events.Multiplayer.OtherPlayerJoinedRoomEvent>(OnOtherPlayerJoinedRoom);
            EventBus.StopListeningEvent<Events.Multiplayer.PlayerJoinedRoomEvent>(OnPlayerJoinedRoom);
            EventBus.StopListeningEvent<Events.Multiplayer.VRMeetingMultiplayerSafeZoneEvent>(OnReceiveOtherUserSafeZoneEvent);
            EventBus.StopListeningEvent<Events.Multiplayer.VRMeetingMultiplayerRequestSafeZoneEvent>(OnReceiveOtherUserRequestSafeZoneEvent);
            EventBus.StopListeningEvent<Events.TableEvents.LockToSeatEvent>(OnLockToSeat);
            EventBus.StopListeningEvent<Events.TableEvents.RequestTeleportEnterSeatEvent>(OnRequestTeleportEnterSeat);
            EventBus.StopListeningEvent<Events.TableEvents.RequestTeleportExitSeatEvent>(OnRequestTeleportExitSeat);
            EventBus.StopListeningEvent<Enter360VideoEvent>(OnEnter360Video);
            EventBus.StopListeningEvent<Exit360VideoEvent>(OnExit360Video);
        }

        private void Update()
        {
            // The local visualization follows the head only horizontally. With the head at (1,
            // 1.6, 2) and the rig root at y 0, it sits at (1, 0, 2), on the rig's floor height.
            if (safeZoneVisualizationObject != null)
            {
                Vector3 position = VRSystem.instance.CameraRigRoot.transform.position;
                Vector3 position2 = VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
                safeZoneVisualizationObject.transform.position = new Vector3(position2.x, position.y, position2.z);
            }
            foreach (KeyValuePair<string, GameObject> safeZoneObject in safeZoneObjectDictionary)
            {
                string key = safeZoneObject.Key;
                GameObject value = safeZoneObject.Value;
                // The marker goes to the user's pose when there is one, otherwise back to
                // defaultPosition.
                Vector3? otherPlayerPosition = GetOtherPlayerPosition(key);
                if (otherPlayerPosition.HasValue)
                {
                    value.transform.position = otherPlayerPosition.Value;
                }
                else
                {
                    value.transform.position = defaultPosition;
                }
                User onlineUser = VRMeetingDataManager.instance.UsersData.GetOnlineUser(key);
                bool flag = false;
                float num = 0f;
                // A missing user or missing SafeZoneInfo counts as disabled with radius 0, so the
                // marker shrinks to zero width and is hidden.
                if (onlineUser == null)
                {
                    flag = false;
                    num = 0f;
                }
                else if (onlineUser.SafeZoneInfo == null)
                {
                    flag = false;
                    num = 0f;
                }
                else
                {
                    flag = onlineUser.SafeZoneInfo.IsSafeZoneEnabled;
                    num = onlineUser.SafeZoneInfo.SafeZoneRadius;
                }
                // The radius becomes the X and Z scale and safeZoneHeight the Y scale: radius 0.7
                // and height 0.2 give (0.7, 0.2, 0.7).
                value.transform.localScale = new Vector3(num, safeZoneHeight, num);
                // SetActive is called only when the wanted state differs from the current one.
                if (flag)
                {
                    if (!value.activeSelf)
                    {
                        value.SetActive(true);
                    }
                }
                else if (value.activeSelf)
                {
                    value.SetActive(false);
                }
            }
        }

        private IEnumerator DelayShowFtuDialog()
        {
            // Waits one second, then goes on only if the saved safe zone progress flag is unset.
            yield return new WaitForSeconds(1f);
            if (!VRMeetingDataManager.instance.PersonalSavedData.CurrentData.progress.progressInMeetingSafeZone)
            {
                UnityEngine.Debug.Log("[SafeZoneDevice::DelayShowFtuDialog] progressInMeetingSafeZone is false. Wait and show ftu dialog.");
                // In a personal office it checks each frame and keeps waiting until the survival
                // guide is passed or skipped and no settings menu is open.
                if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isPersonalOffice)
                {
                    UnityEngine.Debug.Log("[SafeZoneDevice::DelayShowFtuDialog] Personal office room.");
                    bool survivalGuidePassed = PersonalOfficeSurvivalGuideDevice.IsSurvivalGuidePassedOrSkipped();
                    bool isSettingsMenuExist = PDSSettingsMenuHelper.IsSettingsMenuExist();
                    UnityEngine.Debug.Log("[SafeZoneDevice::DelayShowFtuDialog] Wait for survival guide.");
                    while (!survivalGuidePassed || isSettingsMenuExist)
                    {
                        survivalGuidePassed = PersonalOfficeSurvivalGuideDevice.IsSurvivalGuidePassedOrSkipped();
                        isSettingsMenuExist = PDSSettingsMenuHelper.IsSettingsMenuExist();
                        yield return null;
                    }
                }
                else
                {
                    UnityEngine.Debug.Log("[SafeZoneDevice::DelayShowFtuDialog] Normal room.");
                    // In other rooms the pass flag read depends on whether the room is personal.
                    // The wait also ends once TutorialDevice.WannaSkipSurvivalGuide is set, while
                    // an open settings menu keeps it waiting in any case.
                    bool survivalGuidePassed = false;
                    if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isPersonal)
                    {
                        survivalGuidePassed = VRMeetingDataManager.instance.PersonalSavedData.TotalData.SurvivalGuideTutorialForPersonalSpacePassed;
                    }
                    else
                    {
                        survivalGuidePassed = VRMeetingDataManager.instance.PersonalSavedData.TotalData.SurvivalGuideTutorialPassed;
                    }
                    bool isSettingsMenuExist = PDSSettingsMenuHelper.IsSettingsMenuExist();
                    UnityEngine.Debug.Log("[SafeZoneDevice::DelayShowFtuDialog] Wait for survival guide.");
                    while ((!survivalGuidePassed && !TutorialDevice.WannaSkipSurvivalGuide) || isSettingsMenuExist)
                    {
                        if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isPersonal)
                        {
                            survivalGuidePassed = VRMeetingDataManager.instance.PersonalSavedData.TotalData.SurvivalGuideTutorialForPersonalSpacePassed;
                        }
                        else
                        {
                            survivalGuidePassed = VRMeetingDataManager.instance.PersonalSavedData.TotalData.SurvivalGuideTutorialPassed;
                        }
                        isSettingsMenuExist = PDSSettingsMenuHelper.IsSettingsMenuExist();
                        yield return null;
                    }
                }
                UnityEngine.Debug.Log("[SafeZoneDevice::DelayShowFtuDialog] Show dialog.");
                // Progress is saved only on confirm, so after a cancel the dialog is offered again
                // the next time Awake runs.
                ShowFtuDialog(OnFtuDialogConfirmClicked, OnFtuDialogCancelClicked);
            }
            else
            {
                UnityEngine.Debug.Log("[SafeZoneDevice::DelayShowFtuDialog] progressInMeetingSafeZone is true. No need to show ftu dialog.");
            }
        }

        private void ShowFtuDialog(System.Action confirmButtonCallback, System.Action cancelButtonCallback)
        {
            string titleLocalizationKey = "STRING_MessageMenu_Title_NewFeature";
            string contentLocalizationKey = "STRING_MessageMenu_Message_NewFeature";
            string confirmButtonLocalizationKey = "STRING_MessageMenu_Btn_TryItNow";
            string cancelButtonLocalizationKey = "STRING_MessageMenu_Btn_NotNow";
            bool doTextReplacement = true;
            VRMeeting.Dialog.VRMeetingDialogManager.DialogPriority priority = VRMeeting.Dialog.VRMeetingDialogManager.DialogPriority.Info;
            // Opens a confirm/cancel dialog named "SafeZoneFtuDialog" from localization keys, then
            // records the funnel page telemetry event.
            VRMeeting.Dialog.VRMeetingDialogManager.instance.OpenDialog("SafeZoneFtuDialog", priority, VRMeeting.Dialog.VRMeetingDialogManager.DialogType.ConfirmCancel, titleLocalizationKey, contentLocalizationKey, confirmButtonLocalizationKey, cancelButtonLocalizationKey, confirmButtonCallback, cancelButtonCallback, doTextReplacement);
            EventBus.TriggerEvent(new TelemetryFunnelPageEvent(VRMeetingTelemetryDefinition.Funnel.VR_Page_Dialog_New_Feature_Available));
        }

        private void OnFtuDialogConfirmClicked()
        {
            UnityEngine.Debug.Log("[SafeZoneDevice::OnFtuDialogConfirmClicked] Open settings menu.");
            // Progress is marked and saved before the settings section opens, so the first-use
            // dialog is not offered again.
            VRMeetingDataManager.instance.PersonalSavedData.CurrentData.progress.progressInMeetingSafeZone = true;
            VRMeetingDataManager.instance.PersonalSavedData.SaveDataToServer();
            EventBus.TriggerEvent(new TelemetryDialogDecisionEvent("Dialog_New_Feature_SafeZone", true));
            PDSSettingsMenuHelper.OpenSettingsMenuSection(PDSSettingsMenuHelper.SettingsSection.SafeZone, LaunchSettingsMenuMethod.NewFeatureDialog);
        }

        private void OnFtuDialogCancelClicked()
        {
            UnityEngine.Debug.Log("[SafeZoneDevice::OnFtuDialogCancelClicked]");
            EventBus.TriggerEvent(new TelemetryDialogDecisionEvent("Dialog_New_Feature_SafeZone", false));
            EventBus.TriggerEvent(new TelemetryFunnelPageEvent(VRMeetingTelemetryDefinition.Funnel.VR_Page_Dialog_Close));
        }

        private void ShowDisableSafeZoneDialog()
        {
            string titleLocalizationKey = "STRING_MessageMenu_Title_Disable_Safezone";
            string contentLocalizationKey = "STRING_MessageMenu_Message_Disable_Safezone";
            string confirmButtonLocalizationKey = "STRING_MessageMenu_Btn_Disable";
            string cancelButtonLocalizationKey = "STRING_MessageMenu_Btn_MaybeNot";
            bool doTextReplacement = true;
            VRMeeting.Dialog.VRMeetingDialogManager.DialogPriority priority = VRMeeting.Dialog.VRMeetingDialogManager.DialogPriority.Info;
            VRMeeting.Dialog.VRMeetingDialogManager.instance.OpenDialog("DisableSafeZoneDialog", priority, VRMeeting.Dialog.VRMeetingDialogManager.DialogType.ConfirmCancel, titleLocalizationKey, contentLocalizationKey, confirmButtonLocalizationKey, cancelButtonLocalizationKey, OnDisableSafeZoneDialogConfirmClicked, OnDisableSafeZoneDialogCancelClicked, doTextReplacement);
        }

        private void OnDisableSafeZoneDialogConfirmClicked()
        {
            // Confirm keeps the zone off and changes nothing else.
            UnityEngine.Debug.Log("[SafeZoneDevice::OnDisableSafeZoneDialogConfirmClicked] Keep it as disable.");
        }

        private void OnDisableSafeZoneDialogCancelClicked()
        {
            UnityEngine.Debug.Log("[SafeZoneDevice::OnDisableSafeZoneDialogCancelClicked] Enable it back.");
            // Cancel turns the saved setting back on, saves it, and raises EnableSafeZoneEvent,
            // which OnEnableSafeZone handles like any other enable.
            VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.safeZone = true;
            VRMeetingDataManager.instance.PersonalSavedData.SaveDataToServer();
            EventBus.TriggerEvent(new EnableSafeZoneEvent());
        }

        private void ShowEnableSafeZoneDialog()
        {
            string titleLocalizationKey = "STRING_MessageMenu_Title_Enable_Safezone";
            string contentLocalizationKey = "STRING_MessageMenu_Message_Enable_Safezone";
            string confirmButtonLocalizationKey = "STRING_MessageMenu_Btn_GotIt";
            bool doTextReplacement = true;
            VRMeeting.Dialog.VRMeetingDialogManager.DialogPriority priority = VRMeeting.Dialog.VRMeetingDialogManager.DialogPriority.Info;
            // A confirm-only dialog with a check box: the cancel key and cancel callback are null.
            VRMeeting.Dialog.VRMeetingDialogManager.instance.OpenDialog("EnableSafeZoneDialog", priority, VRMeeting.Dialog.VRMeetingDialogManager.DialogType.ConfirmWithCheckBox, titleLocalizationKey, contentLocalizationKey, confirmButtonLocalizationKey, (string)null, OnEnableSafeZoneDialogConfirmClicked, null, doTextReplacement);
        }

        private void OnEnableSafeZoneDialogConfirmClicked()
        {
            UnityEngine.Debug.Log("[SafeZoneDevice::OnEnableSafeZoneDialogConfirmClicked] Confirm!");
            //VRMeeting.Dialog.VRMeetingDialogManager.instance.CloseDialog("EnableSafeZoneDialog");
        }

        private void OnEnableSafeZoneVisualization(EnableSafeZoneVisualizationEvent theEvent)
        {
            UnityEngine.Debug.Log("[SafeZoneDevice::OnEnableSafeZoneVisualization]");
            // Each enable event instantiates a new visualization scaled by the current local
            // radius in X and Z, with a Y scale of 1.
            safeZoneVisualizationObject = Object.Instantiate(safeZoneVisualizationPrefab);
            safeZoneVisualizationObject.transform.localScale = new Vector3(SelfSafeZoneRadius, 1f, SelfSafeZoneRadius);
        }

        private void OnDisableSafeZoneVisualization(DisableSafeZoneVisualizationEvent theEvent)
        {
            UnityEngine.Debug.Log("[SafeZoneDevice::OnDisableSafeZoneVisualization]");
            if (safeZoneVisualizationObject != null)
            {
                // After Destroy, the field refers to a destroyed object, which the engine's
                // equality treats as null, so Update and the distance handler skip it.
                UnityEngine.Object.Destroy(safeZoneVisualizationObject);
            }
        }

        private void OnEnableSafeZone(EnableSafeZoneEvent theEvent)
        {
            UnityEngine.Debug.LogError("[SafeZoneDevice::OnEnableSafeZone]");
            // When forced off or in non-VR mode, the flag stays false and nothing is sent.
            // Otherwise the flag is set, Me.SafeZoneInfo is created if missing, and both values
            // are copied into it and broadcast.
            if (ForceDisableSafeZoneFeature)
            {
                UnityEngine.Debug.Log("[SafeZoneDevice::OnEnableSafeZone] ForceDisableSafeZoneFeature, so do nothing.");
                SelfEnableSafeZone = false;
                return;
            }
            if (VRSystem.instance.IsNonVRMode)
            {
                UnityEngine.Debug.Log("[SafeZoneDevice::OnEnableSafeZone] IsNonVRMode, so do nothing.");
                SelfEnableSafeZone = false;
                return;
            }
            SelfEnableSafeZone = true;
            if (VRMeetingDataManager.instance.UsersData.Me.SafeZoneInfo == null)
            {
                VRMeetingDataManager.instance.UsersData.Me.SafeZoneInfo = new UserSafeZoneInfo();
            }
            VRMeetingDataManager.instance.UsersData.Me.SafeZoneInfo.IsSafeZoneEnabled = SelfEnableSafeZone;
            VRMeetingDataManager.instance.UsersData.Me.SafeZoneInfo.SafeZoneRadius = SelfSafeZoneRadius;
            VRMeetingMultiplayerManager.instance.SendSafeZoneMessage(SelfEnableSafeZone, SelfSafeZoneRadius);
        }

        private void OnDisableSafeZone(DisableSafeZoneEvent theEvent)
        {
            UnityEngine.Debug.LogError("[SafeZoneDevice::OnDisableSafeZone]");
            // When forced off, it returns without touching the flag or sending. Otherwise it
            // mirrors the enable path with the flag false, keeping the radius unchanged.
            if (ForceDisableSafeZoneFeature)
            {
                UnityEngine.Debug.Log("[SafeZoneDevice::OnEnableSafeZone] ForceDisableSafeZoneFeature, so do nothing.");
                return;
            }
            SelfEnableSafeZone = false;
            if (VRMeetingDataManager.instance.UsersData.Me.SafeZoneInfo == null)
            {
                VRMeetingDataManager.instance.UsersData.Me.SafeZoneInfo = new UserSafeZoneInfo();
            }
            VRMeetingDataManager.instance.UsersData.Me.SafeZoneInfo.IsSafeZoneEnabled = SelfEnableSafeZone;
            VRMeetingDataManager.instance.UsersData.Me.SafeZoneInfo.SafeZoneRadius = SelfSafeZoneRadius;
            VRMeetingMultiplayerManager.instance.SendSafeZoneMessage(SelfEnableSafeZone, SelfSafeZoneRadius);
        }

        private void OnSetSafeZoneDistance(SetSafeZoneDistanceEvent theEvent)
        {
            UnityEngine.Debug.LogError("[SafeZoneDevice::OnSetSafeZoneDistance] Distance: " + theEvent.distance);
            if (ForceDisableSafeZoneFeature)
            {
                UnityEngine.Debug.Log("[SafeZoneDevice::OnSetSafeZoneDistance] ForceDisableSafeZoneFeature, so do nothing.");
                return;
            }
            // The new radius reaches the visualization, Me.SafeZoneInfo and the broadcast at once;
            // the enabled flag is sent unchanged.
            SelfSafeZoneRadius = theEvent.distance;
            if (safeZoneVisualizationObject != null)
            {
                safeZoneVisualizationObject.transform.localScale = new Vector3(SelfSafeZoneRadius, 1f, SelfSafeZoneRadius);
            }
            if (VRMeetingDataManager.instance.UsersData.Me.SafeZoneInfo == null)
            {
                VRMeetingDataManager.instance.UsersData.Me.SafeZoneInfo = new UserSafeZoneInfo();
            }
            VRMeetingDataManager.instance.UsersData.Me.SafeZoneInfo.IsSafeZoneEnabled = SelfEnableSafeZone;
            VRMeetingDataManager.instance.UsersData.Me.SafeZoneInfo.SafeZoneRadius = SelfSafeZoneRadius;
            VRMeetingMultiplayerManager.instance.SendSafeZoneMessage(SelfEnableSafeZone, SelfSafeZoneRadius);
        }

        private void OnSetSafeZoneHeight(SetSafeZoneHeightEvent theEvent)
        {
            UnityEngine.Debug.Log("[SafeZoneDevice::OnSetSafeZoneHeight] Height: " + theEvent.height);
            if (ForceDisableSafeZoneFeature)
            {
                UnityEngine.Debug.Log("[SafeZoneDevice::OnSetSafeZoneHeight] ForceDisableSafeZoneFeature, so do nothing.");
                return;
            }
            // Only other users' markers change, from the next Update; nothing is sent.
            safeZoneHeight = theEvent.height;
        }

        private void OnSetSafeZoneMute(SetSafeZoneMuteEvent theEvent)
        {
            UnityEngine.Debug.LogError("[SafeZoneDevice::OnSetSafeZoneMute] Mute: " + theEvent.mute);
            if (ForceDisableSafeZoneFeature)
            {
                UnityEngine.Debug.Log("[SafeZoneDevice::OnSetSafeZoneMute] ForceDisableSafeZoneFeature, so do nothing.");
                return;
            }
            // Only stored here.
            SelfSafeZoneMute = theEvent.mute;
        }

        private void OnSetSafeZoneNameCard(SetSafeZoneNameCardEvent theEvent)
        {
            UnityEngine.Debug.Log("[SafeZoneDevice::OnSetSafeZoneNameCard] Name card hide: " + theEvent.hide);
            if (ForceDisableSafeZoneFeature)
            {
                UnityEngine.Debug.Log("[SafeZoneDevice::OnSetSafeZoneNameCard] ForceDisableSafeZoneFeature, so do nothing.");
                return;
            }
            SelfSafeZoneHideNameCard = theEvent.hide;
        }

        private void OnOtherPlayerJoinedRoom(Events.Multiplayer.OtherPlayerJoinedRoomEvent theEvent)
        {
            if (ForceDisableSafeZoneFeature)
            {
                UnityEngine.Debug.Log("[SafeZoneDevice::OnOtherPlayerJoinedRoom] ForceDisableSafeZoneFeature, so do nothing.");
                return;
            }
            // A marker is added for the newcomer if missing, and the local state is sent now and
            // again ten seconds later by DelaySendSafeZoneMessage.
            if (!safeZoneObjectDictionary.ContainsKey(theEvent.userId))
            {
                GameObject value = Object.Instantiate(SafeZoneObjectPrefab, defaultPosition, Quaternion.identity);
                safeZoneObjectDictionary.Add(theEvent.userId, value);
            }
            VRMeetingMultiplayerManager.instance.SendSafeZoneMessage(SelfEnableSafeZone, SelfSafeZoneRadius);
            StartCoroutine(DelaySendSafeZoneMessage());
        }

        private void OnOtherPlayerLeftRoom(Events.Multiplayer.OtherPlayerLeftRoomEvent theEvent)
        {
            if (ForceDisableSafeZoneFeature)
            {
                UnityEngine.Debug.Log("[SafeZoneDevice::OnOtherPlayerLeftRoom] ForceDisableSafeZoneFeature, so do nothing.");
                return;
            }
            // The marker is destroyed and its key removed, so Update stops placing it.
            if (safeZoneObjectDictionary.ContainsKey(theEvent.user.Profile.Id))
            {
                GameObject gameObject = safeZoneObjectDictionary[theEvent.user.Profile.Id];
                if (gameObject != null)
                {
                    Object.Destroy(gameObject);
                }
                safeZoneObjectDictionary.Remove(theEvent.user.Profile.Id);
            }
        }

        private void OnPlayerJoinedRoom(Events.Multiplayer.PlayerJoinedRoomEvent theEvent)
        {
            UnityEngine.Debug.Log("[SafeZoneDevice::OnPlayerJoinedRoom]");
            if (ForceDisableSafeZoneFeature)
            {
                UnityEngine.Debug.Log("[SafeZoneDevice::OnPlayerJoinedRoom] ForceDisableSafeZoneFeature, so do nothing.");
                return;
            }
            // This event can carry several ids; each one gets a marker if missing, and the local
            // state is then sent once.
            string[] usersId = theEvent.usersId;
            foreach (string text in usersId)
            {
                if (!safeZoneObjectDictionary.ContainsKey(text))
                {
                    GameObject value = Object.Instantiate(SafeZoneObjectPrefab, defaultPosition, Quaternion.identity);
                    safeZoneObjectDictionary.Add(text, value);
                }
            }
            VRMeetingMultiplayerManager.instance.SendSafeZoneMessage(SelfEnableSafeZone, SelfSafeZoneRadius);
        }

        private IEnumerator DelaySendSafeZoneMessage()
        {
            // The statics are read when the wait ends, so the resend carries the values current at
            // that moment, not those from when it was started.
            yield return new WaitForSeconds(10f);
            VRMeetingMultiplayerManager.instance.SendSafeZoneMessage(SelfEnableSafeZone, SelfSafeZoneRadius);
        }

        private void OnReceiveOtherUserRequestSafeZoneEvent(Events.Multiplayer.VRMeetingMultiplayerRequestSafeZoneEvent theEvent)
        {
            UnityEngine.Debug.Log("[SafeZoneDevice::OnReceiveOtherUserRequestSafeZoneEvent] Sender user id: " + theEvent.senderPlayerId);
            // Every request is answered with the local flag and radius.
            VRMeetingMultiplayerManager.instance.SendSafeZoneMessage(SelfEnableSafeZone, SelfSafeZoneRadius);
        }

        private void OnReceiveOtherUserSafeZoneEvent(Events.Multiplayer.VRMeetingMultiplayerSafeZoneEvent theEvent)
        {
            UnityEngine.Debug.Log("[SafeZoneDevice::OnReceiveOtherUserSafeZoneEvent] User id: " + theEvent.senderPlayerId + ", enabledSafeZone: " + theEvent.enabledSafeZone + ", radius: " + theEvent.safeZoneRadius);
            if (ForceDisableSafeZoneFeature)
            {
                UnityEngine.Debug.Log("[SafeZoneDevice::OnReceiveOtherUserSafeZoneEvent] ForceDisableSafeZoneFeature, so do nothing.");
                return;
            }
            // The sender's state is stored on their user record, which Update reads to scale and
            // show their marker; senders not found online are logged and dropped.
            User onlineUser = VRMeetingDataManager.instance.UsersData.GetOnlineUser(theEvent.senderPlayerId);
            if (onlineUser != null)
            {
                if (onlineUser.SafeZoneInfo == null)
                {
                    onlineUser.SafeZoneInfo = new UserSafeZoneInfo();
                }
                onlineUser.SafeZoneInfo.IsSafeZoneEnabled = theEvent.enabledSafeZone;
                onlineUser.SafeZoneInfo.SafeZoneRadius = theEvent.safeZoneRadius;
            }
            else
            {
                UnityEngine.Debug.LogError("[SafeZoneDevice::OnReceiveOtherUserSafeZoneEvent] Can not find online user with id: " + theEvent.senderPlayerId);
            }
        }

        private void OnLockToSeat(Events.TableEvents.LockToSeatEvent theEvent)
        {
            UnityEngine.Debug.Log("[SafeZoneDevice::OnLockToSeat]");
            // Marks being at a seat, and saves the prior state only if a 360 video has not already
            // saved it.
            isEnteringSeat = true;
            if (!isWatching360Video)
            {
                originalSelfEnableSafeZone = SelfEnableSafeZone;
            }
            // An enabled zone is switched off in the saved settings, saved to the server, and
            // disabled through DisableSafeZoneEvent, after which the disable dialog is shown.
            if (SelfEnableSafeZone)
            {
                UnityEngine.Debug.Log("[SafeZoneDevice::OnLockToSeat] Safe zone is enabled, disable it.");
                VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.safeZone = false;
                VRMeetingDataManager.instance.PersonalSavedData.SaveDataToServer();
                EventBus.TriggerEvent(new DisableSafeZoneEvent());
                ShowDisableSafeZoneDialog();
            }
            else
            {
                UnityEngine.Debug.Log("[SafeZoneDevice::OnLockToSeat] Safe zone is disabled, do nothing.");
            }
        }

        private void OnRequestTeleportEnterSeat(Events.TableEvents.RequestTeleportEnterSeatEvent theEvent)
        {
            UnityEngine.Debug.Log("[SafeZoneDevice::OnRequestTeleportEnterSeat]");
            // A seat flagged CanNotBeTeleportedIn is ignored before any flag changes, so the zone
            // stays as it is.
            if (TableDevice.CurrentTable != null)
            {
                var seat = TableDevice.CurrentTable.Seats[theEvent.seatIndex];
                if (seat != null && seat.CanNotBeTeleportedIn)
                {
                    UnityEngine.Debug.Log("[SafeZoneDevice::OnRequestTeleportEnterSeat] The seat cannot be teleported in. Ignore.");
                    return;
                }
            }
            // From here it follows the same steps as OnLockToSeat.
            isEnteringSeat = true;
            if (!isWatching360Video)
            {
                originalSelfEnableSafeZone = SelfEnableSafeZone;
            }
            if (SelfEnableSafeZone)
            {
                UnityEngine.Debug.Log("[SafeZoneDevice::OnRequestTeleportEnterSeat] Safe zone is enabled, disable it.");
                VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.safeZone = false;
                VRMeetingDataManager.instance.PersonalSavedData.SaveDataToServer();
                EventBus.TriggerEvent(new DisableSafeZoneEvent());
                ShowDisableSafeZoneDialog();
            }
            else
            {
                UnityEngine.Debug.Log("[SafeZoneDevice::OnRequestTeleportEnterSeat] Safe zone is disabled, do nothing.");
            }
        }

        private void OnRequestTeleportExitSeat(Events.TableEvents.RequestTeleportExitSeatEvent theEvent)
        {
            UnityEngine.Debug.Log("[SafeZoneDevice::OnRequestTeleportExitSeat]");
            isEnteringSeat = false;
            // The zone is restored only if it was on before and is off now, and no 360 video is
            // holding it off. Trace: zone on, enter seat (saved true, zone off), start video
            // (saved value kept), exit seat (video still playing, nothing), exit video (not at
            // seat, so the zone turns back on).
            if (originalSelfEnableSafeZone && !SelfEnableSafeZone)
            {
                UnityEngine.Debug.Log("[SafeZoneDevice::OnRequestTeleportExitSeat] Original safe zone is enabled.");
                if (!isWatching360Video)
                {
                    UnityEngine.Debug.Log("[SafeZoneDevice::OnRequestTeleportExitSeat] Now is not watching 360 video, enable it.");
                    VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.safeZone = true;
                    VRMeetingDataManager.instance.PersonalSavedData.SaveDataToServer();
                    EventBus.TriggerEvent(new EnableSafeZoneEvent());
                    ShowEnableSafeZoneDialog();
                }
                else
                {
                    UnityEngine.Debug.Log("[SafeZoneDevice::OnRequestTeleportExitSeat] Now is watching 360 video, do nothing.");
                }
            }
            else
            {
                UnityEngine.Debug.Log("[SafeZoneDevice::OnRequestTeleportExitSeat] Original safe zone is disabled, do nothing.");
            }
        }

        private void OnEnter360Video(Enter360VideoEvent theEvent)
        {
            UnityEngine.Debug.Log("[SafeZoneDevice::OnEnter360Video]");
            isWatching360Video = true;
            // Mirrors the seat handlers without dialogs: the prior state is saved only if a seat
            // has not already saved it.
            if (!isEnteringSeat)
            {
                originalSelfEnableSafeZone = SelfEnableSafeZone;
            }
            if (SelfEnableSafeZone)
            {
                UnityEngine.Debug.Log("[SafeZoneDevice::OnEnter360Video] Safe zone is enabled, disable it.");
                VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.safeZone = false;
                VRMeetingDataManager.instance.PersonalSavedData.SaveDataToServer();
                EventBus.TriggerEvent(new DisableSafeZoneEvent());
            }
            else
            {
                UnityEngine.Debug.Log("[SafeZoneDevice::OnEnter360Video] Safe zone is disabled, do nothing.");
            }
        }

        private void OnExit360Video(Exit360VideoEvent theEvent)
        {
            UnityEngine.Debug.Log("[SafeZoneDevice::OnExit360Video]");
            isWatching360Video = false;
            // Restores only when the zone was on before, is off now, and the user is not at a
            // seat.
            if (originalSelfEnableSafeZone && !SelfEnableSafeZone)
            {
                UnityEngine.Debug.Log("[SafeZoneDevice::OnExit360Video] Original safe zone is enabled.");
                if (!isEnteringSeat)
                {
                    UnityEngine.Debug.Log("[SafeZoneDevice::OnExit360Video] Now is not at seat, enable it.");
                    VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.safeZone = true;
                    VRMeetingDataManager.instance.PersonalSavedData.SaveDataToServer();
                    EventBus.TriggerEvent(new EnableSafeZoneEvent());
                }
                else
                {
                    UnityEngine.Debug.Log("[SafeZoneDevice::OnExit360Video] Now is at seat, do nothing.");
                }
            }
            else
            {
                UnityEngine.Debug.Log("[SafeZoneDevice::OnExit360Video] Original safe zone is disabled, do nothing.");
            }
        }

        private Vector3? GetOtherPlayerPosition(string userId)
        {
            // The marker position takes X and Z from the neck and Y from the head; the result is
            // null if either pose is missing.
            VRMeetingMultiplayerAvatarManager.instance.GetOtherPlayerPose(userId, out TransformData headData, out TransformData neckData, out TransformData spineData, out TransformData leftHandData);
            if (neckData != null && headData != null)
            {
                return new Vector3(neckData.position.x, headData.position.y, neckData.position.z);
            }
            return null;
        }
    }
}
