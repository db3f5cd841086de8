/*
 * Tracks every 3D model shared in the room as a SharedModel in sharedModels, each moving through a
 * state machine. A file opened locally is saved to the server by a ModelBroadcaster and then
 * announced. A play event from the network makes a SharedModel wait for download; a
 * ModelDownloader fetches it or clones it from a live model of the same source, and a ModelLoader
 * turns it into an object wrapped in a ModelControl. Update polls the list each frame, starting at
 * most two downloads and one load, and shows one confirmation dialog at a time. Ids that are
 * refused or fail go into ignoredFiles, so later play events for them are dropped.
 */
using System;
using System.IO;
using System.IO.Compression;
using UnityEngine.Networking;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;
using System.Runtime;
using TriLib;
//using Assimp.Configs;
using VRMeeting.Gizmo3D;
using VRMeeting.Multiplayer;
using VRMeeting.Data;
using VRMeeting.Events;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.Draw3D;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Events.HostControl;
using VRMeeting.Events.LaserPen;
using VRMeeting.Events.Emoji;
using VRMeeting.Events.Annotation;
using VRMeeting.Events.ModelPlacing;
using VRMeeting.Events.ModelInteraction;
using VRMeeting.Events.PDS;
using VRMeeting.Events.SyncMenu;
using VRMeeting.Events.ScreenCapture;
using VRMeeting.Events.ContextMenu;
using VRMeeting.Gizmo3D.Setting;
using CommonComponent;
using NetworkTargets = CommonComponent.NetworkTargets;
using Hand = CommonComponent.Hand;
using EventBus = CommonComponent.EventBus;
using FileType = VRMeeting.Events.UI.FileType;
using GraphicsFormat = UnityEngine.Experimental.Rendering.GraphicsFormat;
using AssetBundleTool;
using Newtonsoft.Json;
using VRMeeting.ModelInteraction;
using VRMeeting.Users;
using VRMeeting.Menu.ContextMenu;
using VRMeeting.Session;
//using VRMeeting.Tutorials;

namespace VRMeeting.Menu
{
    public class ModelViewingDevice : MonoBehaviour
    {
        /// <summary>
        /// Static, so it can be read without an instance. Awake resets it to false and
        /// OnHostControlBeRequestedToLockShareEvent sets it.
        /// </summary>
        public static bool IsHostLockedShare { get { return isHostLockedShare; } }
        /// <summary>
        /// These three return fixed values that do not depend on sharedModels. The list itself is
        /// exposed through IsAnyModelExist, ModelOwners and MyOwnedModelNumber.
        /// </summary>
        public string ModelControlOwner { get { return string.Empty; } }
        public bool IsCurrentModelExist { get { return false; } }
        public GameObject CurrentModel { get { return null; } }

        public bool IsSyncMenuEnabled { get { return isSyncMenuEnabled; } }
        public bool IsLeftScreenCapturerEnabled { get { return isLeftScreenCapturerEnabled; } }
        public bool IsRightScreenCapturerEnabled { get { return isRightScreenCapturerEnabled; } }
        public bool IsLeftDrawingPenEnabled { get { return isLeftDrawingPenEnabled; } }
        public bool IsRightDrawingPenEnabled { get { return isRightDrawingPenEnabled; } }
        public bool IsAnyDrawingPenEnabled { get { return isLeftDrawingPenEnabled || isRightDrawingPenEnabled; } }
        public bool IsLeftLaserPenEnabled { get { return isLeftLaserPenEnabled; } }
        public bool IsRightLaserPenEnabled { get { return isRightLaserPenEnabled; } }
        public bool IsLaserPenEnabled { get { return isLeftLaserPenEnabled || isRightLaserPenEnabled; } }
        public bool IsLeftEmojiEnabled { get { return isLeftEmojiEnabled; } }
        public bool IsRightEmojiEnabled { get { return isRightEmojiEnabled; } }
        public bool IsAnyEmojiEnabled { get { return isLeftEmojiEnabled || isRightEmojiEnabled; } }
        public bool IsLeftStickyNoteEnabled { get { return isLeftStickyNoteEnabled; } }
        public bool IsRightStickyNoteEnabled { get { return isRightStickyNoteEnabled; } }
        public bool IsAnyStickyNoteEnabled { get { return isLeftStickyNoteEnabled || isRightStickyNoteEnabled; } }
        public bool IsLeftHandDraggingUI { get { return isLeftHandDraggingUI; } }
        public bool IsRightHandDraggingUI { get { return isRightHandDraggingUI; } }
        /// <summary>
        /// True while any tool's option menu is open, as counted by the create, open, destroy and
        /// close handlers below.
        /// </summary>
        public bool HaveAnyToolOptionMenus
        {
            get
            {
                return numEmojiOptionMenus > 0 ||
                       numStickyNoteOptionMenus > 0 ||
                       numLaserPenOptionMenus > 0 ||
                       numDrawingPenOptionMenus > 0 ||
                       numScreenCaptureOptionMenus > 0;
            }
        }
        public bool IsLeftModelPlacingMenuEnabled { get { return isLeftModelPlacingMenuEnabled; } }
        public bool IsRightModelPlacingMenuEnabled { get { return isRightModelPlacingMenuEnabled; } }
        /// <summary>
        /// Counts only models in the Using state, so models still saving, downloading or loading do
        /// not make this true.
        /// </summary>
        public bool IsAnyModelExist { get { return isAnyModelExist(); } }
        /// <summary>
        /// The distinct owners of models in use, or null rather than an empty array when there are
        /// none.
        /// </summary>
        public string[] ModelOwners { get { return GetModelOwners(); } }
        /// <summary>
        /// Counts every model owned by the local user except those in None, CancelDownload,
        /// AbortLoad or Closed, so models still saving, downloading or loading are included.
        /// </summary>
        public int MyOwnedModelNumber { get { return GetMyOwnedModelNumber (); } }
        #region private  member

        /// <summary>
        /// The tool flags below mirror bus events raised by the tools. Each left and right pair
        /// records which hand holds the tool, and the Any properties combine the two.
        /// </summary>
        private bool isSyncMenuEnabled = false;

        // ScreenCapturerEnabled
        private bool isLeftScreenCapturerEnabled = false;
        private bool isRightScreenCapturerEnabled = false;
        // Draw3DEnable
        private bool isLeftDrawingPenEnabled = false;
        private bool isRightDrawingPenEnabled = false;
        // LaserPenEnabled
        private bool isLeftLaserPenEnabled = false;
        private bool isRightLaserPenEnabled = false;
        // EmojiEnabled
        private bool isLeftEmojiEnabled = false;
        private bool isRightEmojiEnabled = false;
        // StickyNoteEnabled
        private bool isLeftStickyNoteEnabled = false;
        private bool isRightStickyNoteEnabled = false;
        // DraggingUI
        private bool isLeftHandDraggingUI = false;
        private bool isRightHandDraggingUI = false;

        // OptionMenu
        private int numEmojiOptionMenus = 0;
        private int numStickyNoteOptionMenus = 0;
        private int numLaserPenOptionMenus = 0;
        private int numDrawingPenOptionMenus = 0;
        private int numScreenCaptureOptionMenus = 0;

        // ModelPlacingMenu
        private bool isLeftModelPlacingMenuEnabled = false;
        private bool isRightModelPlacingMenuEnabled = false;

        /// <summary>
        /// Ids of models whose download or load the user refused or that failed to load.
        /// IsCanceledDownlaod checks this list so a repeated play event for the same id does not
        /// start again. Entries are only ever added.
        /// </summary>
        private List<long> ignoredFiles = new List<long>();

        /// <summary>
        /// Found on the same object in Awake. It supplies the ModelControl prefab and receives the
        /// owner's transform in OnLoadSuccess.
        /// </summary>
        private ModelControlHelper modelControlHelper;

        /// <summary>
        /// Every model this client knows about, in any state. The Update steps scan it in order, so
        /// earlier entries are served first when several wait for the same step.
        /// </summary>
        private List<SharedModel> sharedModels = new List<SharedModel>();

        /// <summary>
        /// Created on the first OnEnable and kept across disable and enable, so its state survives;
        /// OnDisable only stops its listening.
        /// </summary>
        private Request3DModelControlHandler requestControlHandler;

        /// <summary>
        /// Caps concurrent downloads in UpdateWaitForDownload. Models beyond the cap stay in
        /// WaitForDownload until a slot frees on a later frame.
        /// </summary>
        private const int MaxDownloadFilesAtSameTime = 2;

        /// <summary>
        /// Added as a component in Awake and handed to ModelLoader for asset bundle loads.
        /// </summary>
        private AssetBundleHelper abHelper;

        #endregion

        #region singleton

        /// <summary>
        /// Set in Awake, so the last device to wake wins. SharedModel and ModelDownloader call back
        /// into the device through it.
        /// </summary>
        public static ModelViewingDevice instance = null;

        #endregion

        #region MonoBehavior methods

        private void Awake()
        {
            Debug.Log("[ModelViewingDevice][Awake] " + gameObject.GetInstanceID() + ": " + StackTraceUtility.ExtractStackTrace());

            instance = this;
            // The host lock is static, so each new device starts unlocked.
            isHostLockedShare = false;
            modelControlHelper = gameObject.GetComponent<ModelControlHelper>();
            abHelper = gameObject.AddComponent<AssetBundleHelper>();

            // Removed again in OnDestroy, so the static event does not keep calling a destroyed
            // device.
            Application.lowMemory += OnLowMemory;

            lzip.setEncoding(65001);
        }

        private void OnDestroy()
        {
            Debug.Log("[ModelViewingDevice][OnDestroy] " + gameObject.GetInstanceID() + ": " + StackTraceUtility.ExtractStackTrace());
            Application.lowMemory -= OnLowMemory;
        }

        private void OnEnable()
        {
            Debug.Log("[ModelViewingDevice][OnEnable] " + gameObject.GetInstanceID() + ": " + StackTraceUtility.ExtractStackTrace());


            // The handler is reused across enables; SetDevice refreshes its reference back to this
            // device each time.
            if (requestControlHandler == null)
            {
                requestControlHandler = new Request3DModelControlHandler();
            }
            if (requestControlHandler != null)
            {
                requestControlHandler.SetDevice(this);
            }
            else
            {
                Debug.LogError("[ModelViewingDevice][OnEnable] requestControlHandler is null");
            }

            EventBus.StartListeningEvent<PlayerReJoinedRoomEvent>(OnPlayerReJoinedRoomEvent);
            EventBus.StartListeningEvent<VRMeetingMultiplayerAskToRefresh3DModelDataEvent>(OnVRMeetingMultiplayerAskToRefresh3DModelDataEvent);
            EventBus.StartListeningEvent<OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoom);
            EventBus.StartListeningEvent<VRMeeting.Events.UI.Open3DModelFileEvent>(On3DModelFileClicked);
            EventBus.StartListeningEvent<VRMeetingMultiplayerPlay3DModelEvent>(OnPlay3DModel);
            EventBus.StartListeningEvent<VRMeetingMultiplayerClose3DModelEvent>(OnBeingRequestedToCloseModel);
            EventBus.StartListeningEvent<StopAllMySharingEvent>(OnStopAllMySharing);
            EventBus.StartListeningEvent<HostControlBeRequestedToLockShareEvent>(OnHostControlBeRequestedToLockShareEvent);
            EventBus.StartListeningEvent<VRMeetingMultiplayerUpdateClosed3DModelEvent>(OnUpdateClosed3DModel);

            // sync menu
            EventBus.StartListeningEvent<PDSSyncMenuIsOpenedEvent>(OnSyncMenuIsOpenedEvent);
            EventBus.StartListeningEvent<PDSSyncMenuIsClosedEvent>(OnSyncMenuIsClosedEvent);

            // drawing pen
            EventBus.StartListeningEvent<VRMeeting.Events.Draw3D.PDSDraw3DDeviceEnableEvent>(OnDraw3DDeviceEnabledOrDisabled);
            EventBus.StartListeningEvent<VRMeeting.Events.Draw3D.PDSDraw3DOptionMenuEnableEvent>(OnDraw3DOptionMenuEnabledOrDisabled);

            // laser pen
            EventBus.StartListeningEvent<CreateSelfLaserPenEvent>(OnCreateSelfLaserPenEvent);
            EventBus.StartListeningEvent<DestroySelfLaserPenEvent>(OnDestroySelfLaserPenEvent);
            EventBus.StartListeningEvent<CreateLaserPenOptionMenuEvent>(OnCreateLaserPenOptionMenuEvent);
            EventBus.StartListeningEvent<DestroyLaserPenOptionMenuEvent>(OnDestroyLaserPenOptionMenuEvent);
            // emoji
            EventBus.StartListeningEvent<EnableSelfEmojiEvent>(OnEmojiEnabled);
            EventBus.StartListeningEvent<CreateEmojiOptionMenuEvent>(OnCreateEmojiOptionMenuEvent);
            EventBus.StartListeningEvent<DestroyEmojiOptionMenuEvent>(OnDestroyEmojiOptionMenuEvent);
            // info
            EventBus.StartListeningEvent<PDSCreateAnnotationToolEvent>(OnCreateAnnotationToolEvent);
            EventBus.StartListeningEvent<PDSOpenAnnotationOptionMenuEvent>(OnOpenAnnotationOptionMenuEvent);
            EventBus.StartListeningEvent<PDSCloseAnnotationOptionMenuEvent>(OnCloseAnnotationOptionMenuEvent);
            // screen capture
            EventBus.StartListeningEvent<CreateScreenCaptureToolEvent>(OnCreateScreenCaptureTool);
            EventBus.StartListeningEvent<DestroyScreenCaptureToolEvent>(OnDestroyScreenCaptureTool);
            EventBus.StartListeningEvent<CreateScreenCaptureOptionMenuEvent>(OnCreateScreenCaptureOptionMenuEvent);
            EventBus.StartListeningEvent<DestroyScreenCaptureOptionMenuEvent>(OnDestroyScreenCaptureOptionMenuEvent);
            // model placing
            EventBus.StartListeningEvent<ModelPlacingMenuEnabledEvent>(OnModelPlacingMenuEnabled);
            EventBus.StartListeningEvent<ModelPlacingMenuDisabledEvent>(OnModelPlacingMenuDisabled);
            // dragging UI
            EventBus.StartListeningEvent<VRMeeting.Events.UI.UiStartDragEvent>(OnUiStartDrag);
            EventBus.StartListeningEvent<VRMeeting.Events.UI.UiStopDragEvent>(OnUiStopDrag);
            
            // Change settings
            EventBus.StartListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChangedEvent);
            EventBus.StartListeningEvent<VRMeetingMultiplayerOtherUserSettingsAllowPermissionRequestChangeEvent>(OnVRMeetingMultiplayerOtherUserSettingsAllowPermissionRequestChangeEvent);
            // Update Close share states
            EventBus.StartListeningEvent<VRMeetingMultiplayerUpdateMeetingRoomPermanentStatusEvent>(OnVRMeetingMultiplayerUpdateMeetingRoomPermanentStatusEvent);

            // The request-control handler listens only while the device is enabled; OnDisable
            // stops it.
            requestControlHandler.ListenEvents();

            if (null != VRMeetingAppLifeCycleManager.instance)
            {
                // Registered so that quitting the app unshares the local user's models. OnDisable
                // unregisters with the same priority and delegate.
                VRMeetingAppLifeCycleManager.instance.RegisterApplicationQuitCallback(VRMeetingAppLifeCyclePriority.GenieModelMenuController, UnShareAllModelsImmediately);
            }

            // ask PDS send Message_TYPE_VRMEETING_3DMODEL_STATE when local user rejoined the room.
            VRMeetingMultiplayerManager.instance.GetCurrent3DModelState("[OnPlayerJoinedRoom]");

        }

        private void OnDisable()
        {
            Debug.Log("[ModelViewingDevice][OnDisable] " + gameObject.GetInstanceID() + ": " + StackTraceUtility.ExtractStackTrace());
            if (null != VRMeetingAppLifeCycleManager.instance)
            {
                // Leaving the room is handled like quitting: the quit callback is removed and the
                // unshare runs directly below.
                VRMeetingAppLifeCycleManager.instance.UnregisterApplicationQuitCallback(VRMeetingAppLifeCyclePriority.GenieModelMenuController, UnShareAllModelsImmediately);
            }
            // leave room == user quit the app
            UnShareAllModelsImmediately();
            // Runs after the unshare above, which needs the models still in the list to find the
            // ones this user owns; closing empties the list.
            CloseAllSharedModels();

            requestControlHandler.UnListenEvents();

            EventBus.StopListeningEvent<OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoom);
            EventBus.StopListeningEvent<PlayerReJoinedRoomEvent>(OnPlayerReJoinedRoomEvent);
            EventBus.StopListeningEvent<VRMeetingMultiplayerAskToRefresh3DModelDataEvent>(OnVRMeetingMultiplayerAskToRefresh3DModelDataEvent);
            EventBus.StopListeningEvent<VRMeeting.Events.UI.Open3DModelFileEvent>(On3DModelFileClicked);
            EventBus.StopListeningEvent<VRMeetingMultiplayerPlay3DModelEvent>(OnPlay3DModel);
            EventBus.StopListeningEvent<VRMeetingMultiplayerClose3DModelEvent>(OnBeingRequestedToCloseModel);
            EventBus.StopListeningEvent<StopAllMySharingEvent>(OnStopAllMySharing);
            EventBus.StopListeningEvent<HostControlBeRequestedToLockShareEvent>(OnHostControlBeRequestedToLockShareEvent);
            EventBus.StopListeningEvent<VRMeetingMultiplayerUpdateClosed3DModelEvent> (OnUpdateClosed3DModel);

            // drawing pen
            EventBus.StopListeningEvent<VRMeeting.Events.Draw3D.PDSDraw3DDeviceEnableEvent>(OnDraw3DDeviceEnabledOrDisabled);
            EventBus.StopListeningEvent<VRMeeting.Events.Draw3D.PDSDraw3DOptionMenuEnableEvent>(OnDraw3DOptionMenuEnabledOrDisabled);

            // laser pen
            EventBus.StopListeningEvent<CreateSelfLaserPenEvent>(OnCreateSelfLaserPenEvent);
            EventBus.StopListeningEvent<DestroySelfLaserPenEvent>(OnDestroySelfLaserPenEvent);
            EventBus.StopListeningEvent<CreateLaserPenOptionMenuEvent>(OnCreateLaserPenOptionMenuEvent);
            EventBus.StopListeningEvent<DestroyLaserPenOptionMenuEvent>(OnDestroyLaserPenOptionMenuEvent);
            // emoji
            EventBus.StopListeningEvent<EnableSelfEmojiEvent>(OnEmojiEnabled);
            EventBus.StopListeningEvent<CreateEmojiOptionMenuEvent>(OnCreateEmojiOptionMenuEvent);
            EventBus.StopListeningEvent<DestroyEmojiOptionMenuEvent>(OnDestroyEmojiOptionMenuEvent);
            // info
            EventBus.StopListeningEvent<PDSCreateAnnotationToolEvent>(OnCreateAnnotationToolEvent);
            EventBus.StopListeningEvent<PDSOpenAnnotationOptionMenuEvent>(OnOpenAnnotationOptionMenuEvent);
            EventBus.StopListeningEvent<PDSCloseAnnotationOptionMenuEvent>(OnCloseAnnotationOptionMenuEvent);
            // screen capture
            EventBus.StopListeningEvent<CreateScreenCaptureToolEvent>(OnCreateScreenCaptureTool);
            EventBus.StopListeningEvent<DestroyScreenCaptureToolEvent>(OnDestroyScreenCaptureTool);
            EventBus.StopListeningEvent<CreateScreenCaptureOptionMenuEvent>(OnCreateScreenCaptureOptionMenuEvent);
            EventBus.StopListeningEvent<DestroyScreenCaptureOptionMenuEvent>(OnDestroyScreenCaptureOptionMenuEvent);
            // model placing
            EventBus.StopListeningEvent<ModelPlacingMenuEnabledEvent>(OnModelPlacingMenuEnabled);
            EventBus.StopListeningEvent<ModelPlacingMenuDisabledEvent>(OnModelPlacingMenuDisabled);
            // dragging UI
            EventBus.StopListeningEvent<VRMeeting.Events.UI.UiStartDragEvent>(OnUiStartDrag);
            EventBus.StopListeningEvent<VRMeeting.Events.UI.UiStopDragEvent>(OnUiStopDrag);

            // Change settings
            EventBus.StopListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChangedEvent);
            EventBus.StopListeningEvent<VRMeetingMultiplayerOtherUserSettingsAllowPermissionRequestChangeEvent>(OnVRMeetingMultiplayerOtherUserSettingsAllowPermissionRequestChangeEvent);
            // Update Close share states
            EventBus.StopListeningEvent<VRMeetingMultiplayerUpdateMeetingRoomPermanentStatusEvent>(OnVRMeetingMultiplayerUpdateMeetingRoomPermanentStatusEvent);
        }

        #endregion

        /// <summary>
        /// When someone leaves, their id is removed from the co-owners of every model this user
        /// owns; models owned by others are left to their owners.
        /// </summary>
        private void OnOtherPlayerLeftRoom(OtherPlayerLeftRoomEvent inEvent)
        {
            Debug.Log("[ModelViewingDevice][OnOtherPlayerLeftRoom][Enter]");
            if (inEvent != null && inEvent.user != null && inEvent.user.Profile != null)
            {
                Debug.LogError("[ModelViewingDevice][OnOtherPlayerLeftRoom] id :" + inEvent.user.Profile.Id);
                foreach (var model in sharedModels)
                {
                    RemoveCoOwner(model, inEvent.user.Profile.Id);
                }
            }
            Debug.Log("[ModelViewingDevice][OnOtherPlayerLeftRoom][Leave]");
        }

        private void RemoveCoOwner(SharedModel sharedModel, string coOwnerId)
        {
            Debug.Log("[ModelViewingDevice][RemoveCoOwner][Enter]");
            // Only models that list the leaver as a co-owner and whose ModelControl reports the
            // local user as owner are changed.
            if (sharedModel.metadata.modelCoOwnerData.HasCoOwnerId(coOwnerId))
            {
                // Model stays null until the model is in use, so models still downloading or
                // loading are skipped.
                ModelControl tempModelControl = sharedModel.Model != null ? sharedModel.Model.GetComponent<ModelControl>() : null;
                // if is my model control.
                if (tempModelControl != null && tempModelControl.IsMyOwnModel())
                {
                    tempModelControl.RemoveCoOwner(coOwnerId, null, null);
                }
            }
            Debug.Log("[ModelViewingDevice][RemoveCoOwner][Leave]");
        }

        /// <summary>
        /// Requests the room's current 3D model state again after this user rejoins, the same
        /// request OnEnable and a download retry make.
        /// </summary>
        private void OnPlayerReJoinedRoomEvent(PlayerReJoinedRoomEvent theEvent)
        {
            VRMeetingMultiplayerManager.instance.GetCurrent3DModelState("[OnPlayerReJoinedRoom]");
        }

        private void OnVRMeetingMultiplayerAskToRefresh3DModelDataEvent(VRMeetingMultiplayerAskToRefresh3DModelDataEvent theEvent)
        {
            VRMeetingMultiplayerManager.instance.GetCurrent3DModelState("[OnVRMeetingMultiplayerAskToRefresh3DModelDataEvent]");
        }

        #region private methods
        #region Callbacks for PDS events
        private void OnSyncMenuIsOpenedEvent(PDSSyncMenuIsOpenedEvent theEvent)
        {
            isSyncMenuEnabled = true;
        }

        private void OnSyncMenuIsClosedEvent(PDSSyncMenuIsClosedEvent theEvent)
        {
            isSyncMenuEnabled = false;
        }
        #endregion
        #region Callbacks for Drawing pens
        /// <summary>
        /// Only LEFT and RIGHT are recorded; any other hand value leaves both flags as they are.
        /// </summary>
        private void OnDraw3DDeviceEnabledOrDisabled(PDSDraw3DDeviceEnableEvent theEvent)
        {
            if (theEvent.hand == Hand.LEFT)
            {
                isLeftDrawingPenEnabled = theEvent.isEnable;
            }
            else if (theEvent.hand == Hand.RIGHT)
            {
                isRightDrawingPenEnabled = theEvent.isEnable;
            }
        }
        #endregion
        #region Callbacks for Laser pens
        private void OnCreateSelfLaserPenEvent(CreateSelfLaserPenEvent theEvent)
        {
            if (theEvent.targetHand == Hand.LEFT)
            {
                isLeftLaserPenEnabled = true;
            }
            else if (theEvent.targetHand == Hand.RIGHT)
            {
                isRightLaserPenEnabled = true;
            }
        }
        /// <summary>
        /// Destroying the laser pen clears both hands, whichever hand held it.
        /// </summary>
        private void OnDestroySelfLaserPenEvent(DestroySelfLaserPenEvent theEvent)
        {
            isLeftLaserPenEnabled = false;
            isRightLaserPenEnabled = false;
        }
        #endregion
        #region Callbacks for Emoji
        private void OnEmojiEnabled(EnableSelfEmojiEvent theEvent)
        {
            if (theEvent.handId == Hand.LEFT)
            {
                isLeftEmojiEnabled = theEvent.enable;
            }
            else if (theEvent.handId == Hand.RIGHT)
            {
                isRightEmojiEnabled = theEvent.enable;
            }
        }
        #endregion
        #region Callbacks for Sticky note
        private void OnCreateAnnotationToolEvent(PDSCreateAnnotationToolEvent theEvent)
        {
            if (theEvent.hand == Hand.LEFT)
            {
                isLeftStickyNoteEnabled = theEvent.open;
            }
            else if (theEvent.hand == Hand.RIGHT)
            {
                isRightStickyNoteEnabled = theEvent.open;
            }
        }
        #endregion

        #region Callbacks for Screen capture

        private void OnCreateScreenCaptureTool(CreateScreenCaptureToolEvent theEvent)
        {
            if (theEvent.targetHand == Hand.LEFT)
            {
                isLeftScreenCapturerEnabled = true;
            }
            else if (theEvent.targetHand == Hand.RIGHT)
            {
                isRightScreenCapturerEnabled = true;
            }
        }
        /// <summary>
        /// Destroying the screen capture tool clears both hands, whichever hand held it.
        /// </summary>
        private void OnDestroyScreenCaptureTool(DestroyScreenCaptureToolEvent theEvent)
        {
            isLeftScreenCapturerEnabled = false;
            isRightScreenCapturerEnabled = false;
        }

        #endregion

        #region Callback for PDS 3d model sync
        /// <summary>
        /// clearAll closes every tracked model regardless of the sender. Otherwise only the model
        /// with the event's id closes, and an id of 0 matches nothing (see CloseSharedModel).
        /// </summary>
        private void OnBeingRequestedToCloseModel(VRMeetingMultiplayerClose3DModelEvent theEvent)
        {
            Debug.Log("OnBeingRequestedToCloseModel from :" + theEvent.senderPlayerId + " isclearAll=" + theEvent.clearAll);
            if (theEvent.clearAll)
            {
                CloseAllSharedModels();
            }
            else
            {
                // for multiple models
                CloseSharedModel(theEvent.senderPlayerId, theEvent.id);
            }
        }

        // parameters in VRMessageProtocol is easy to use; including it in event object is to alleviate coupling
        private void OnPlay3DModel(VRMeetingMultiplayerPlay3DModelEvent playEvent)
        {
            Debug.Log("[ModelViewingDevice][OnPlay3DModel] " + gameObject.GetInstanceID() + ": " + StackTraceUtility.ExtractStackTrace());
            Debug.Log("[ModelViewingDevice][OnPlay3DModel] isHostLockedShare : " + isHostLockedShare);
            Debug.Log("[ModelViewingDevice][OnPlay3DModel] owner : " + playEvent.senderPlayerId + ", self : " + GetLocalPlayerID());

            // [Host Setting] case 1 : The host have forbade others to share
            if (isHostLockedShare && string.Equals(playEvent.senderPlayerId, GetLocalPlayerID()))
            {
                Debug.Log("[ModelViewingDevice][OnPlay3DModel] Host requested to lock share, and self user is playing 3D model, so no need to open 3D model");
                // Under a host lock the local user's own play event is cancelled: the model with
                // this id, if tracked, is closed and nothing is downloaded.
                CancelDownloadModel(playEvent.id);
                return;
            }

            // A play event without a file id cannot be downloaded, so the model with this id, if
            // tracked, is closed.
            if (string.IsNullOrEmpty(playEvent.fileId))
            {
                Debug.Log("[ModelViewingDevice][OnPlay3DModel] model event null");
                CancelDownloadModel(playEvent.id);
                return;
            }

            // Ids refused or failed earlier are dropped silently, so a client that refused a model
            // keeps refusing it.
            if (IsCanceledDownlaod(playEvent.id))
            {
                Debug.Log("[ModelViewingDevice][OnPlay3DModel] model canceled download before, id=" + playEvent.id);
                return;
            }

            // For "Refresh co-owner data..."
            // If the player is a participant, the event id is "0".
            // Using the event id is not able to search the model.
            requestControlHandler.UpdateCoOwnerFromPlayEvent(playEvent.id, playEvent.coOwnerIds, playEvent.isPublishedByRoomCreator);

            // The co-owner data was refreshed just above, so a play event for a model that is
            // already loaded or in use still updates its co-owners but goes no further. Only
            // unknown ids and models in Saved or WaitForRetryDownload continue to the download.
            if (!isModelWaitForDownload(playEvent.id))
            {
                Debug.Log("[ModelViewingDevice][OnPlay3DModel] model is not waiting for download.");
                return;
            }

            Debug.Log("senderPlayerId: " + playEvent.senderPlayerId + "\nMe: " + GetLocalPlayerID());

            string localPlayerName = string.Empty;

            // Picks the requester name for the loading board. A remote sender must be online for
            // their name to be used.
            if (!string.Equals(playEvent.senderPlayerId, GetLocalPlayerID()))
            {
                User user = VRMeetingDataManager.instance.UsersData.GetOnlineUser(playEvent.senderPlayerId);
                if (null != user)
                {
                    localPlayerName = user.Profile.Name;
                }
                else
                {
                    // With permanent public windows a model whose owner is offline is still
                    // downloaded, with an empty requester name. Otherwise it is cancelled.
                    if (!VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.permanentPublicWindows)
                    {
                        Debug.LogError("[ModelViewingDevice][OnPlay3DModel] Can't find 3D model online owner");
                        CancelDownloadModel(playEvent.id);
                        // startup model offline: model owner left temporarily when start another starup model "after roomcreator left" , then receive recovered message.
                        if (0 != playEvent.id)
                        {
                            // ForceRemove3DModel is sent only for a non-zero id; 0 stands for no
                            // id here, as in FindSharedModel.
                            VRMeetingMultiplayerManager.instance.ForceRemove3DModel(playEvent.id);
                        }

                        return;
                    }
                }
            }
            else
            {
                localPlayerName = GetLocalPlayerName();
            }

            // Reuses the SharedModel with this id or creates one, then puts it in WaitForDownload
            // for Update to pick up.
            WaitForDownloadModel(playEvent, localPlayerName);
        }

        /// <summary>
        /// Handles a file picked locally. Every check (host lock, empty name, extension) runs
        /// before one decision, and a refused pick destroys the loading board the picker supplied.
        /// An accepted file becomes a new SharedModel and is saved to the server at once.
        /// </summary>
        private void On3DModelFileClicked(VRMeeting.Events.UI.Open3DModelFileEvent theEvent)
        {
            Debug.Log("[ModelViewingDevice][On3DModelFileClicked] isHostLockedShare : " + isHostLockedShare);
            bool canShareModel = true;

            // [Host Setting] case 1 : The host have forbade others to share
            if (isHostLockedShare)
            {
                Debug.LogError("[ModelViewingDevice][On3DModelFileClicked] The host requested to lock share");
                canShareModel = false;
            }

            string fn = theEvent.filename;
            if (theEvent.filename == string.Empty)
            {
                Debug.LogError("[ModelViewingDevice][On3DModelFileClicked] File name is empty.");
                canShareModel = false;
            }

            // The extension check ignores case and accepts .ab, .zip, .obj, .fbx, .glb and .gltf.
            if (!CheckIsValidModelFile(fn))
            {
                Debug.LogError("[ModelViewingDevice][On3DModelFileClicked] " + theEvent.filename + " is not a 3DModel extention");
                canShareModel = false;
            }

            // if invalid
            if (!canShareModel)
            {
                // close the loadingPanel
                if (null != theEvent.loadingBoardMenu)
                {
                    // No SharedModel was made for a refused file, so destroying the board that
                    // came with the click is its only cleanup.
                    Destroy(theEvent.loadingBoardMenu);
                    theEvent.loadingBoardMenu = null;
                }
                return;
            }

            // The local player becomes the owner. StartBroadcast saves only when the event carried
            // blob data, since only then does the SharedModel get a broadcaster.
            SharedModel sharedModel = PrepareSharedModel(GetLocalPlayerID(), theEvent);
            StartBroadcast(sharedModel);
        }

        // [Host Setting]
        private void OnHostControlBeRequestedToLockShareEvent(HostControlBeRequestedToLockShareEvent inEvent)
        {
            Debug.Log("[ModelViewingDevice][OnHostControlBeRequestedToLockShareEvent] lock : " + inEvent.isLock);
            // Stored even when unlocking, but only a lock acts on it: this user's models are
            // unshared with an immediate close, and the UI is told to close the models playing.
            isHostLockedShare = inEvent.isLock;

            // share screen locked case
            if (isHostLockedShare)
            {
                UnShareAllModels(true);

                // Close all of playing models
                CommonComponent.EventBus.TriggerEvent(new VRMeeting.Events.UI.CloseModelCommandEvent(true));
            }
        }
        #endregion

        #region kick player to close share
        /// <summary>
        /// Unshares only the models this user owns; immediately is passed on to the close message.
        /// </summary>
        private void OnStopAllMySharing(StopAllMySharingEvent theEvent)
        {
            UnShareAllModels(theEvent.immediately);
        }
        #endregion

        /// <summary>
        /// Linear scan of the server's list; a model counts as still existing only if its id
        /// appears there.
        /// </summary>
        private bool IsModelStillExist ( VRMeetingMultiplayerUpdateClosed3DModelEvent theEvent , long modelId )
        {
            bool foundModelInUpdate = false;

            foreach ( var id in theEvent.urdList )
            {
                if ( modelId == id.id )
                {
                    foundModelInUpdate = true;
                    break;
                }
            }

            return foundModelInUpdate;
        }

        /// <summary>
        /// Brings the list in line with the server's: any tracked model whose id is missing from
        /// the update is closed and removed. A model not yet given a server id has ID 0 and is kept
        /// only if 0 appears in the list.
        /// </summary>
        private void OnUpdateClosed3DModel ( VRMeetingMultiplayerUpdateClosed3DModelEvent theEvent )
        {
            Debug.Log ( "[ModelViewingDevice][OnUpdateClosed3DModel][Enter]" );

            // Models are collected first and removed afterwards, because removing from
            // sharedModels inside its foreach would throw.
            var modelShouldClose = new List<SharedModel>();
            
            // Gather closed model from updated data
            foreach ( var model in sharedModels )
            {
                bool isStillExist = IsModelStillExist ( theEvent , model.ID );

                if ( isStillExist == false )
                {
                    modelShouldClose.Add ( model );
                }
            }

            // It will iterate over reversed order.
            for ( int i = modelShouldClose.Count - 1 ; i >= 0 ; i-- )
            {
                Debug.Log ( "[ModelViewingDevice][OnUpdateClosed3DModel] close model: " + modelShouldClose[i].ID );
                modelShouldClose[i].Close ();
                sharedModels.Remove ( modelShouldClose[i] );
            }

            Debug.Log ( "[ModelViewingDevice][OnUpdateClosed3DModel][Leave]" );
        }

        /// <summary>
        /// Runs the pipeline each frame in this order: start downloads and clones, show a queued
        /// download error, ask to confirm a large download, start one load, ask to confirm a load,
        /// then keep the dialog in front of the user. Each dialog step waits while the dialog is
        /// open and handles at most one model per frame.
        /// </summary>
        private void Update()
        {
            UpdateWaitForDownload();
            UpdateWaitForNotifyDownloadError();
            UpdateWaitForUserConfirmDownload();
            UpdateWaitForLoad();
            UpdateWaitForUserConfirmLoad();
            UpdateUserConfirmDialogBoxTransform();
        }

        #region Callbacks for menu options
        /// <summary>
        /// Option menu counters go up on create or open and down on destroy or close. This event
        /// carries both directions, and isEnable picks which one.
        /// </summary>
        private void OnDraw3DOptionMenuEnabledOrDisabled(PDSDraw3DOptionMenuEnableEvent theEvent)
        {
            if (theEvent.isEnable)
            {
                numDrawingPenOptionMenus++;
            }
            else
            {
                numDrawingPenOptionMenus--;
                // Clamped at zero so an unmatched close cannot leave a negative count that would
                // keep HaveAnyToolOptionMenus false after the next open.
                if (numDrawingPenOptionMenus < 0)
                {
                    numDrawingPenOptionMenus = 0;
                }
            }
        }

        private void OnCreateLaserPenOptionMenuEvent(CreateLaserPenOptionMenuEvent theEvent)
        {
            numLaserPenOptionMenus++;
        }
        private void OnDestroyLaserPenOptionMenuEvent(DestroyLaserPenOptionMenuEvent theEvent)
        {
            numLaserPenOptionMenus--;
            if (numLaserPenOptionMenus < 0)
            {
                numLaserPenOptionMenus = 0;
            }
        }
        private void OnCreateEmojiOptionMenuEvent(CreateEmojiOptionMenuEvent theEvent)
        {
            numEmojiOptionMenus++;
        }
        private void OnDestroyEmojiOptionMenuEvent(DestroyEmojiOptionMenuEvent theEvent)
        {
            numEmojiOptionMenus--;
            if (numEmojiOptionMenus < 0)
            {
                numEmojiOptionMenus = 0;
            }
        }
        private void OnOpenAnnotationOptionMenuEvent(PDSOpenAnnotationOptionMenuEvent theEvent)
        {
            numStickyNoteOptionMenus++;
        }
        private void OnCloseAnnotationOptionMenuEvent(PDSCloseAnnotationOptionMenuEvent theEvent)
        {
            numStickyNoteOptionMenus--;
            if (numStickyNoteOptionMenus < 0)
            {
                numStickyNoteOptionMenus = 0;
            }
        }

        private void OnCreateScreenCaptureOptionMenuEvent(CreateScreenCaptureOptionMenuEvent theEvent)
        {
            numScreenCaptureOptionMenus++;
        }
        private void OnDestroyScreenCaptureOptionMenuEvent(DestroyScreenCaptureOptionMenuEvent theEvent)
        {
            numScreenCaptureOptionMenus--;
            if (numScreenCaptureOptionMenus < 0)
            {
                numScreenCaptureOptionMenus = 0;
            }
        }
        #endregion
        #region Callback for model placing menu
        private void OnModelPlacingMenuEnabled(ModelPlacingMenuEnabledEvent theEvent)
        {
            if (theEvent.handId == Hand.LEFT)
            {
                isLeftModelPlacingMenuEnabled = true;
            }
            else if (theEvent.handId == Hand.RIGHT)
            {
                isRightModelPlacingMenuEnabled = true;
            }
        }

        private void OnModelPlacingMenuDisabled(ModelPlacingMenuDisabledEvent theEvent)
        {
            if (theEvent.handId == Hand.LEFT)
            {
                isLeftModelPlacingMenuEnabled = false;
            }
            else if (theEvent.handId == Hand.RIGHT)
            {
                isRightModelPlacingMenuEnabled = false;
            }
        }
        #endregion

        #region Callback for dragging UI
        private void OnUiStartDrag(VRMeeting.Events.UI.UiStartDragEvent theEvent)
        {
            if (theEvent.Hand == Hand.LEFT) { isLeftHandDraggingUI = true; }
            else if (theEvent.Hand == Hand.RIGHT) { isRightHandDraggingUI = true; }
        }

        private void OnUiStopDrag(VRMeeting.Events.UI.UiStopDragEvent theEvent)
        {
            if (theEvent.Hand == Hand.LEFT) { isLeftHandDraggingUI = false; }
            else if (theEvent.Hand == Hand.RIGHT) { isRightHandDraggingUI = false; }
        }
        #endregion

        #region Callback for Change of Permissions for other users

        // [Model Interaction -> Remove CoOwner ]
        // Cancelation of co-owner part 2:  remove all co-owner by yourself
        // * Parts 1 at [TransformRequester->StopTransform]
        // * DestroyedController is possible too when group trans with PiP-Rotation.cs
        void OnPDSSettingsChangedEvent ( PDSSettingsChangedEvent inEvent )
        {
            Debug.Log ( "[ModelViewingDevice][OnPDSSettingsChangedEvent][Enter]" );
            if ( SettingsItemId.AllowPermissionRequest == inEvent.settingItemId )
            {
                // The setting's value arrives boxed; for this setting it must be a bool, or the
                // cast throws.
                bool AllowPermissionRequest = (bool)inEvent.newSettingValue;
                Debug.Log ( "[PDSStackUiDevice][OnPDSSettingsChangedEvent] tempAllowPermissionRequest : " + AllowPermissionRequest );

                // Reset and remove all requests when setting Locked
                if ( AllowPermissionRequest == false )
                {
                    // Turning requests off first rejects the pending requests and then removes the
                    // existing co-owners, on the models this user owns.
                    RejectRequestingPermissionOfSelfWindows ();
                    RemoveCoOwnersOfSelfWindows ();
                }
            }
            Debug.Log ( "[ModelViewingDevice][OnPDSSettingsChangedEvent][Leave]" );
        }

        // Handle the btn states when the setting was changed
        void OnVRMeetingMultiplayerOtherUserSettingsAllowPermissionRequestChangeEvent ( VRMeetingMultiplayerOtherUserSettingsAllowPermissionRequestChangeEvent inEvent )
        {
            Debug.Log ( "[ModelViewingDevice][OnVRMeetingMultiplayerOtherUserSettingsAllowPermissionRequestChangeEvent][Enter]" );
            // Refreshes request buttons only on models owned by the user whose setting changed.
            HandleRequestControlBtns ( inEvent.senderPlayerId , inEvent.allowPermissionRequest );
            Debug.Log ( "[ModelViewingDevice][OnVRMeetingMultiplayerOtherUserSettingsAllowPermissionRequestChangeEvent][Leave]" );
        }

        private void RejectRequestingPermissionOfSelfWindows ()
        {
            Debug.Log ( "[ModelViewingDevice][RejectRequestingPermissionOfSelfWindows][Enter]" );

            // A model counts as this user's when its owner id equals the profile id. Models
            // without a ModelControl, which are not yet in use, are skipped.
            foreach ( var tempModel in sharedModels )
            {
                if( tempModel.ModelControlRef != null
                 && tempModel.metadata.modelControlOwner == VRMeetingDataManager.instance.UsersData.Me.Profile.Id )
                {
                    tempModel.ModelControlRef.ForceRejectRequestPermissionControl ();
                }
            }

            Debug.Log ( "[ModelViewingDevice][RejectRequestingPermissionOfSelfWindows][Leave]" );
        }

        private void OnVRMeetingMultiplayerUpdateMeetingRoomPermanentStatusEvent ( VRMeetingMultiplayerUpdateMeetingRoomPermanentStatusEvent inEvent )
        {
            Debug.Log ( "[Request3DModelControlHandler][OnVRMeetingMultiplayerUpdateMeetingRoomPermanentStatusEvent][Enter]" );

            // Every model with a ModelControl gets a status-changed event for its id, so listeners
            // for that model refresh against the room's new permanent status.
            foreach ( var sharedModel in sharedModels )
            {
                if ( sharedModel.ModelControlRef != null ) // limit to show sticky note
                {
                    CommonComponent.EventBus.TriggerEvent ( new ModelRequestControlStatusChangedEvent ( sharedModel.ID ) );
                }
            }

            Debug.Log ( "[Request3DModelControlHandler][OnVRMeetingMultiplayerUpdateMeetingRoomPermanentStatusEvent][Leave]" );
        }

        /// <summary>
        /// Remove co-owner if the flag of allow to request is chaged.
        /// </summary>
        private void RemoveCoOwnersOfSelfWindows ()
        {
            Debug.Log ( "[ModelViewingDevice][RemoveCoOwnersOfSelfWindows][Enter]" );

            foreach ( var sharedModel in sharedModels )
            {
                if ( sharedModel.ModelControlRef != null
                  && sharedModel.metadata.modelControlOwner == VRMeetingDataManager.instance.UsersData.Me.Profile.Id )
                {
                    sharedModel.ModelControlRef.ForceRemoveCoOwners ();
                }
            }

            Debug.Log ( "[ModelViewingDevice][RemoveCoOwnersOfSelfWindows][Leave]" );
        }

        void HandleRequestControlBtns ( string inUserId , bool inAllowPermissionControl )
        {
            Debug.Log ( "[ModelViewingDevice][HandleRequestControlBtns][Enter] " +
                        "inUserId : " + inUserId +
                        ", inAllowPermissionControl : " + inAllowPermissionControl );

            foreach ( var sharedModel in sharedModels )
            {
                // Empty owner ids are excluded, so an empty sender id cannot match a model that
                // has no owner.
                if ( sharedModel.ModelControlRef != null // limit to show sticky note
                && !string.IsNullOrEmpty ( sharedModel.metadata.modelControlOwner )
                && sharedModel.metadata.modelControlOwner == inUserId )
                {
                    CommonComponent.EventBus.TriggerEvent ( new ModelRequestControlStatusChangedEvent ( sharedModel.ID ) );
                }
            }

            Debug.Log ( "[ModelViewingDevice][HandleRequestControlBtns][Leave]" );

        }

        #endregion
        #endregion

        #region private methods
        /// <summary>
        /// Saving happens only for models created with blob data. For any other model
        /// StartBroadcast does nothing and the model keeps its initial state.
        /// </summary>
        internal void StartBroadcast(SharedModel sharedModel)
        {
            sharedModel.StartBroadcast(OnSaveSuccess, OnSaveError);
        }

        /// <summary>
        /// The broadcaster is no longer needed. The model stays in Saved, which
        /// isModelWaitForDownload accepts, so its own play event can start the download.
        /// </summary>
        private void OnSaveSuccess(SharedModel sharedModel)
        {
            sharedModel.RemoveBroadcaster();
        }

        /// <summary>
        /// A failed save removes the model from the list and destroys its loading board; its id is
        /// not added to ignoredFiles.
        /// </summary>
        private void OnSaveError(String inData, SharedModel sharedModel)
        {
            sharedModel.Close3DLoadingUI();
            sharedModel.RemoveBroadcaster();

            sharedModels.Remove(sharedModel);
        }

        // blacklist for download requests, to prevent different clients get different downloaded objs
        private bool IsCanceledDownlaod(long modelID)
        {
            // Linear scan, the same result as ignoredFiles.Contains(modelID).
            foreach (long item in ignoredFiles)
            {
                if (item == modelID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Counts the running downloads, then starts waiting models in list order until
        /// MaxDownloadFilesAtSameTime are running. Example: with one model Downloading and three in
        /// WaitForDownload, one starts this frame and two wait for later frames.
        /// </summary>
        private void UpdateWaitForDownload()
        {
            int downloadingCount = 0;
            foreach (SharedModel item in sharedModels)
            {
                if (SharedModel.State.Downloading == item.CurrentState)
                {
                    downloadingCount++;
                }
            }

            if (downloadingCount < MaxDownloadFilesAtSameTime)
            {
                foreach (SharedModel item in sharedModels)
                {
                    if (SharedModel.State.WaitForDownload == item.CurrentState)
                    {
                        // StartDownload may end at once in WaitForClone or DownloadError; the
                        // local count still goes up, so fewer models may start in this frame.
                        item.StartDownload(OnDownloadSuccess, OnDownloadError);
                        downloadingCount++;

                        if (downloadingCount >= MaxDownloadFilesAtSameTime)
                        {
                            Debug.Log("[ModelViewingDevice][UpdateWaitForDownload] max download files.");
                            break;
                        }
                    }
                }
            }

            // Every model waiting to clone then tries to copy its source. A source not yet in use
            // keeps it waiting, and a dead source sends it back to WaitForDownload.
            foreach (SharedModel item in sharedModels)
            {
                if (SharedModel.State.WaitForClone == item.CurrentState)
                {
                    item.TryToClone();
                }
            }
        }

        /// <summary>
        /// Errors are queued only while the dialog is open (see OnDownloadError), so the dialog
        /// exists here. The first queued error is replayed once the dialog is hidden.
        /// </summary>
        private void UpdateWaitForNotifyDownloadError()
        {
            if (null != userConfirmDialogBox && !userConfirmDialogBox.activeSelf)
            {
                foreach (SharedModel item in sharedModels)
                {
                    if (item.CurrentState == SharedModel.State.WaitForNotifyDownloadError)
                    {
                        // Replayed with askRetryDownload true, so the retry dialog appears.
                        OnDownloadError(item.errorMessageKey, true, item);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// One model per frame; OnConfirmToDownload puts it back in the queue if the dialog is
        /// still busy.
        /// </summary>
        private void UpdateWaitForUserConfirmDownload()
        {
            foreach (SharedModel item in sharedModels)
            {
                if (item.CurrentState == SharedModel.State.WaitForUserConfirmDownload)
                {
                    OnConfirmToDownload(item);
                    break;
                }
            }
        }


        //About params: this method mainly refers to on_play_3Dmodel_RTB() in VRC
        private void WaitForDownloadModel(VRMeetingMultiplayerPlay3DModelEvent playEvent, string requestBy)
        {
            Debug.Log("[ModelViewingDevice][WaitForDownloadModel][Enter] requestBy " + requestBy);

            // An id already tracked, such as a saved local model or a retry, reuses its
            // SharedModel and keeps its metadata and loading board.
            SharedModel sharedModel = FindSharedModel(playEvent.id);

            if (sharedModel == null)
            {
                // A new remote model has no folder, loading board or blob data yet. Owner and file
                // id come from the event, and StartDownload fills in the rest of the metadata.
                sharedModel = new SharedModel(playEvent.senderPlayerId, playEvent.fileId, string.Empty, null, null, Vector3.up);
                sharedModel.ID = playEvent.id;
                sharedModels.Add(sharedModel);
            }

            sharedModel.WaitForDownload(playEvent, requestBy);
            Debug.Log("[ModelViewingDevice][WaitForDownloadModel][Leave]");
        }

        /// <summary>
        /// Closes a tracked model but leaves it in sharedModels, in the Closed state.
        /// </summary>
        private void CancelDownloadModel(long id)
        {
            SharedModel sharedModel = FindSharedModel(id);
            if (sharedModel != null)
            {
                sharedModel.Close();
            }
        }

        /// <summary>
        /// Normalizes the landing path to forward slashes, takes the file name from it and moves
        /// the model to WaitForLoad with that path.
        /// </summary>
        private void OnDownloadSuccess(byte[] inData, string inLandingPath, SharedModel sharedModel)
        {
            Debug.Log("[ModelViewingDevice][OnDownloadSuccess][Enter]  file: " + sharedModel.metadata.fileName);

            ModelMetadata metadata = sharedModel.metadata;
            string filePath = PathProcess(inLandingPath);
            Debug.Log("OnDownloadSuccess filepath: " + filePath);

            // The landed name can carry the platform suffix added by GetProperFileID; the object
            // name starts out equal to it.
            metadata.fileName = Path.GetFileName(filePath);
            metadata.objectName = metadata.fileName;
            // The downloader is released before loading, so a later Close finds no download to
            // cancel.
            sharedModel.RemoveDownloader();

            // remove platform and file type suffix for ab
            if (!metadata.isOriginalModel)
            {
                // For asset bundles the platform suffix is removed and the object name drops .ab.
                // Example: chair_windows.ab gives the file name chair.ab and the object name
                // chair.
                RemoveAssetbundlePlatformSuffix(ref metadata.fileName);

                metadata.objectName = metadata.fileName.Replace(".ab", "");
                Debug.Log("OnDownloadSuccess objName: " + metadata.objectName);
            }
            sharedModel.WaitForLoad(filePath);
        }

        /// <summary>
        /// While the dialog is busy the error is queued in WaitForNotifyDownloadError and replayed
        /// later. Otherwise, with askRetryDownload, the dialog offers a retry, which requests the
        /// room state again and waits in WaitForRetryDownload, or a cancel, which adds the id to
        /// ignoredFiles, drops the model and unshares it if it is ours. Without askRetryDownload
        /// the error goes straight to the UI and only the owner unshares.
        /// </summary>
        private void OnDownloadError(string msg, bool askRetryDownload, SharedModel sharedModel)
        {
            sharedModel.RemoveDownloader();

            if ((null != userConfirmDialogBox && userConfirmDialogBox.activeSelf))
            {
                sharedModel.WaitForNotifyDownloadError(msg);
                return;
            }

            Debug.Log("[ModelViewingDevice][OnDownloadError] file: " + sharedModel.metadata.fileName);
            // The model is parked in a state no Update step handles, so it is not picked up again
            // while the dialog is open.
            sharedModel.CurrentState = SharedModel.State.WaitForUserConfirmRetryDownload;
            if (askRetryDownload)
            {
                // The UI gets an empty error here because the dialog carries the message.
                EventBus.TriggerEvent(new VRMeeting.Events.UI.FileRequestErrorEvent(""));

                // The message key depends only on whether the error text contains timeout; any
                // other failure shows the generic download failure.
                string subMsg = msg.Contains("timeout") ? "STRING_TimeOut" : "STRING_DownloadFailed";
                ShowConfirmDialogBox(string.Empty, subMsg, sharedModel.metadata.fileName + "\n",
                    () =>
                    {
                        // isModelWaitForDownload accepts the retry state, so a play event that
                        // arrives after the state request below can start the download again.
                        sharedModel.CurrentState = SharedModel.State.WaitForRetryDownload;
                        // Update3DModelState
                        VRMeetingMultiplayerManager.instance.GetCurrent3DModelState("[OnDownloadFileError-Retry]");
                        userConfirmDialogBox.GetComponent<CommonConfirmMessageMenuController>().Close(null);
                    },
                    () =>
                    {
                        // Cancelling adds the id to ignoredFiles, so later play events for it are
                        // dropped on this client.
                        ignoredFiles.Add(sharedModel.ID);
                        sharedModels.Remove(sharedModel);
                        userConfirmDialogBox.GetComponent<CommonConfirmMessageMenuController>().Close(null);

                        if (sharedModel.IsMine())
                        {
                            sharedModel.UnShare(true);
                        }
                    }
                );
            }
            else
            {
                EventBus.TriggerEvent(new VRMeeting.Events.UI.FileRequestErrorEvent(msg));

                if (sharedModel.IsMine())
                {
                    sharedModel.UnShare(true);
                }
            }
        }

        /// <summary>
        /// Asks before downloading a file that the mobile size check flagged. Confirming sets
        /// ConfirmedToDownload, so the next StartDownload skips the warning; cancelling closes the
        /// loading board, adds the id to ignoredFiles and drops the model.
        /// </summary>
        private void OnConfirmToDownload(SharedModel sharedModel)
        {
            if ((null != userConfirmDialogBox && userConfirmDialogBox.activeSelf))
            {
                // While the dialog is busy the model goes back to the confirm state for a later
                // frame.
                sharedModel.WaitForUserConfirmDownload();
                return;
            }

            Debug.Log("[ModelViewingDevice][OnConfirmToDownload] file: " + sharedModel.metadata.fileName);
            // The same parking state as in OnDownloadError keeps the model from being prompted
            // twice while this dialog is open.
            sharedModel.CurrentState = SharedModel.State.WaitForUserConfirmRetryDownload;

            ShowConfirmDialogBox(string.Empty, "STRING_3DModelFileSizeWarning", sharedModel.metadata.fileName + "\n",
                () =>
                {
                    // Back to WaitForDownload, so UpdateWaitForDownload runs a fresh StartDownload
                    // that now passes the size warning.
                    sharedModel.ConfirmedToDownload = true;
                    sharedModel.CurrentState = SharedModel.State.WaitForDownload;
                    userConfirmDialogBox.GetComponent<CommonConfirmMessageMenuController>().Close(null);
                },
                () =>
                {
                    sharedModel.Close3DLoadingUI();
                    // Add file id into black list.
                    ignoredFiles.Add(sharedModel.ID);
                    sharedModels.Remove(sharedModel);
                    userConfirmDialogBox.GetComponent<CommonConfirmMessageMenuController>().Close(null);

                    if (sharedModel.IsMine())
                    {
                        sharedModel.UnShare(true);
                    }
                }
            );
        }

        /// <summary>
        /// Loads run one at a time: a waiting model starts only when no model is in Loading, and
        /// the first waiting model in list order goes first.
        /// </summary>
        private void UpdateWaitForLoad()
        {
            SharedModel sharedModel = GetSharedModelByState(SharedModel.State.WaitForLoad);
            if (sharedModel != null)
            {
                SharedModel loadingModel = GetSharedModelByState(SharedModel.State.Loading);
                if (loadingModel == null)
                {
                    StartLoadObject(sharedModel);
                }
            }
        }

        private void UpdateWaitForUserConfirmLoad()
        {
            foreach (SharedModel item in sharedModels)
            {
                if (item.CurrentState == SharedModel.State.WaitForUserConfirmLoad)
                {
                    OnConfirmToLoad(item);
                    break;
                }
            }
        }

        /// <summary>
        /// Original models (any name not ending in .ab) go through the mesh file loader; asset
        /// bundles go through abHelper.
        /// </summary>
        private void StartLoadObject(SharedModel sharedModel)
        {
            if (sharedModel.metadata.isOriginalModel)
            {
                sharedModel.StartLoadOriginalObject(OnLoadSuccess, OnLoadError);
            }
            else
            {
                sharedModel.StartLoadObject(abHelper, OnLoadSuccess, OnLoadError);
            }
        }

        /// <summary>
        /// Finishes a load or a clone. The raw model is placed from the metadata, wrapped and
        /// scaled by PrepareModelControl, and the wrapper is put into use. The loader is released
        /// last.
        /// </summary>
        internal void OnLoadSuccess(GameObject rawModel, SharedModel sharedModel)
        {
            sharedModel.CurrentState = SharedModel.State.Loaded;
            // Ownership compares the metadata owner with the local id; for a model received from
            // the network that owner was set from the play event's sender.
            bool isOwner = string.Equals(sharedModel.metadata.modelControlOwner, GetLocalPlayerID());

            // The outline controller is added before wrapping, so CloneModel later finds it on the
            // raw model.
            rawModel.AddComponent<ModelOutlineController>();
            // Setup position and rotation
            rawModel.transform.SetPositionAndRotation(sharedModel.metadata.modelInitPosition, sharedModel.metadata.modelInitRotation);
            // From here rawModel is the ModelControl wrapper, not the loaded object, and
            // everything below works on the wrapper.
            rawModel = PrepareModelControl(rawModel, sharedModel.metadata, sharedModel.ID);

            // Force update the transform on network after remote models be confirmed load success.
            if (sharedModel.ID != 0)
            {
                // Only the owner pushes the transform, and only for a model with a server id; an
                // id of 0 has no server entry to update.
                if (isOwner)
                {
                    if (null != VRMeetingMultiplayerManager.instance)
                    {
                        // The source of position is different with ModelControl
                        VRMeetingMultiplayerManager.instance.Update3DModelTransform(sharedModel.ID, rawModel.transform.position, rawModel.transform.rotation, rawModel.transform.localScale, sharedModel.metadata.modelCoOwnerData.coOwnerIds);
                    }
                    // The helper gets the same transform as the network update above.
                    modelControlHelper.UpdateObjectTransform(sharedModel.metadata.modelControlOwner, rawModel.transform, sharedModel.ID);
                }
            }

            EventBus.TriggerEvent(new VRMeeting.Events.AppFlow.PlayCompletionSoundEvent());

            sharedModel.StartUseModel(rawModel, isOwner);
            EventBus.TriggerEvent(new VRMeeting.Events.UI.OpenFileCompleteEvent(sharedModel.metadata.fileType));

            sharedModel.RemoveLoader();
        }

        /// <summary>
        /// A load failure is final: the loading board closes, the error is shown, the model is
        /// dropped and its id added to ignoredFiles, and it is unshared if it is ours.
        /// </summary>
        private void OnLoadError(string stringKey, SharedModel sharedModel)
        {
            sharedModel.Close3DLoadingUI();
            EventBus.TriggerEvent(new VRMeeting.Events.UI.FileRequestErrorEvent(stringKey));

            sharedModel.RemoveLoader();
            sharedModels.Remove(sharedModel);
            ignoredFiles.Add(sharedModel.ID);

            if (sharedModel.IsMine())
            {
                sharedModel.UnShare(true);
            }
        }

        /// <summary>
        /// Confirming sets ConfirmedToLoad, which skips the mobile size checks on the next attempt.
        /// Cancelling closes the model, deletes its temp file, adds its id to ignoredFiles and
        /// drops it.
        /// </summary>
        private void OnConfirmToLoad(SharedModel sharedModel)
        {
            if ((null != userConfirmDialogBox && userConfirmDialogBox.activeSelf))
            {
                sharedModel.WaitForUserConfirmLoad(string.Empty);
                return;
            }

            Debug.Log("[ModelViewingDevice][OnConfirmToLoad] file: " + sharedModel.metadata.fileName);

            // errorMessageKey holds the warning key set by WaitForUserConfirmLoad.
            ShowConfirmDialogBox(string.Empty, sharedModel.errorMessageKey, sharedModel.metadata.fileName + "\n",
                () =>
                {
                    sharedModel.ConfirmedToLoad = true;
                    userConfirmDialogBox.GetComponent<CommonConfirmMessageMenuController>().Close(null);

                    // An asset bundle resumes from the stored load result without reading the file
                    // again; other files go back to WaitForLoad and are loaded again from the kept
                    // temp file.
                    if (FileType.AssetBundle == sharedModel.metadata.fileType)
                    {
                        sharedModel.OnLoadAssetbundleComplete();
                    }
                    else
                    {
                        sharedModel.CurrentState = SharedModel.State.WaitForLoad;
                    }
                },
                () =>
                {
                    sharedModel.CurrentState = SharedModel.State.Closed;
                    sharedModel.DeleteTempFile();
                    sharedModel.Close3DLoadingUI();
                    // Add file id into black list.
                    ignoredFiles.Add(sharedModel.ID);
                    sharedModels.Remove(sharedModel);
                    userConfirmDialogBox.GetComponent<CommonConfirmMessageMenuController>().Close(null);

                    if (sharedModel.IsMine())
                    {
                        sharedModel.UnShare(true);
                    }
                }
            );
        }

        #region UnShare sharedModels
        /// <summary>
        /// Unsharing is skipped when the room keeps public windows permanently and the signed-in
        /// account is the room's creator, so leaving does not remove the models in that case.
        /// </summary>
        private void UnShareAllModelsImmediately()
        {
            if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.permanentPublicWindows && CommonComponent.SocialManager.instance.IsSignInAccount(VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.creator))
            {
                Debug.Log("[ModelViewingDevice][UnShareAllModelsImmediately] Do not unshare because the owner was room creator.");
            }
            else
            {
                Debug.Log("[ModelViewingDevice][UnShareAllModelsImmediately]");
                UnShareAllModels(true);
            }
        }

        /// <summary>
        /// Walks the list backwards and unshares only the models owned locally. UnShare sends a
        /// close message and leaves the model in the list, and isUnshared makes each model send it
        /// only once.
        /// </summary>
        private void UnShareAllModels(bool immediately)
        {
            Debug.Log("[ModelViewingDevice][UnShareAllModels] number of models: " + sharedModels.Count);

            string localPlayerId = GetLocalPlayerID();
            for (int i = sharedModels.Count - 1; i >= 0; i--)
            {
                SharedModel sharedModel = sharedModels[i];
                if (string.Equals(sharedModel.metadata.modelControlOwner, localPlayerId))
                {
                    sharedModel.UnShare(immediately);
                }
            }
        }

        // Debug UI Model Menu will call this method
        internal void UnShareModel(GameObject model, bool immediately = false)
        {
            // The model is found by its wrapper object and must be owned locally; any other model
            // is only logged.
            string localPlayerId = GetLocalPlayerID();
            SharedModel sharedModel = null;
            foreach (SharedModel item in sharedModels)
            {
                if (item.Model == model && string.Equals(localPlayerId, item.metadata.modelControlOwner))
                {
                    sharedModel = item;
                    break;
                }
            }

            if (sharedModel != null)
            {
                Debug.Log("[ModelViewingDevice][UnSharedMyModel] " + (model.name));
                sharedModel.UnShare(immediately);
            }
            else
            {
                Debug.LogError("[ModelViewingDevice][UnSharedMyModel] can not find my model " + (model.name));
            }
        }


        // similar to on_close_object in VRC
        private void CloseSharedModel(string senderPlayerId, long id)
        {
            Debug.Log("[ModelViewingDevice][CloseSharedModel] senderPlayerId=" + senderPlayerId + " object id=" + id);
            SharedModel closingObj = null;
            // Id 0 is never looked up, so a close for a model without a server id does nothing;
            // the sender id is only logged.
            if (id != 0)
            {
                closingObj = FindSharedModel(id);
            }

            if (closingObj != null)
            {
                Debug.Log("[StopDownloading][sharedModel.Close]");
                closingObj.Close();
                sharedModels.Remove(closingObj);
            }
        }

        private void CloseAllSharedModels()
        {
            // The loop runs backwards so that RemoveAt does not shift entries still to be visited.
            for (int i = sharedModels.Count - 1; i >= 0; i--)
            {
                sharedModels[i].Close();
                sharedModels.RemoveAt(i);
            }
        }
        #endregion



        /// <summary>
        /// Creates the SharedModel for a local pick, with the loading board from the event set up
        /// at the picked position and showing the local user's name.
        /// </summary>
        private SharedModel PrepareSharedModel(string owner, VRMeeting.Events.UI.Open3DModelFileEvent theEvent)
        {
            string fn = theEvent.filename;
            // Only names ending in .ab are stripped; for example, lamp_android.ab becomes lamp.ab.
            if (fn.EndsWith(".ab"))
            {
                RemoveAssetbundlePlatformSuffix(ref fn);
            }
            Debug.Log("[SharedModel][PrepareSharedModel] file name " + fn);

            SharedModel sharedModel = new SharedModel(owner, fn, theEvent.underFolder,
                theEvent.loadingBoardMenu, theEvent.blobData, theEvent.modelPosition);
            sharedModels.Add(sharedModel);
            sharedModel.Open3DLoadingUI(GetLocalPlayerName(), theEvent.modelPosition);

            return sharedModel;
        }

        private SharedModel FindSharedModel(long id)
        {
            Debug.Log("[SharedModel][FindSharedModel] id " + id);
            SharedModel targetSharedModel = null;

            foreach (SharedModel item in sharedModels)
            {
                // Id 0 never matches, so a model without a server id cannot be found by id; the
                // first match in list order wins.
                if (id != 0 && id == item.ID)
                {
                    targetSharedModel = item;
                    break;
                }
            }

            return targetSharedModel;
        }

        /// <summary>
        /// An unknown id counts as waiting, which makes OnPlay3DModel create a new model for it.
        /// </summary>
        private bool isModelWaitForDownload(long id)
        {
            SharedModel sharedModel = FindSharedModel(id);

            // new 3D model.
            if (null == sharedModel)
                return true;

            // Saved is a local model whose own play event came back; WaitForRetryDownload is a
            // failed download the user chose to retry.
            bool isWaitForDownload = SharedModel.State.Saved == sharedModel.CurrentState || SharedModel.State.WaitForRetryDownload == sharedModel.CurrentState;
            
            return isWaitForDownload;
        }

        /// <summary>
        /// Returns the first model in list order with the state, or null.
        /// </summary>
        private SharedModel GetSharedModelByState(SharedModel.State targetState)
        {
            foreach (SharedModel sharedModel in sharedModels)
            {
                if (targetState == sharedModel.CurrentState)
                {
                    return sharedModel;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds another model that is not in an error, cancelled or closing state and has the same
        /// source (see IsSameFileSource), so one download can feed several models.
        /// </summary>
        private SharedModel FindAlivedSameSourceModel(SharedModel myself)
        {
            foreach (SharedModel sharedModel in sharedModels)
            {
                if (sharedModel != myself &&
                    sharedModel.IsAlivedState &&
                    sharedModel.metadata.IsSameFileSource(myself.metadata))
                {
                    return sharedModel;
                }
            }
            return null;
        }

        private bool isAnyModelExist()
        {
            bool isExist = false;
            foreach (SharedModel sharedModel in sharedModels)
            {
                if (SharedModel.State.Using == sharedModel.CurrentState)
                {
                    return true;
                }
            }
            return isExist;
        }

        private string[] GetModelOwners()
        {
            List<string> ownerList = new List<string>();
            foreach (SharedModel sharedModel in sharedModels)
            {
                if (SharedModel.State.Using == sharedModel.CurrentState && !ownerList.Contains(sharedModel.metadata.modelControlOwner))
                {
                    ownerList.Add(sharedModel.metadata.modelControlOwner);
                }
            }

            // Gives null rather than an empty array when no model is in use.
            if (ownerList.Count <= 0)
            {
                return null;
            }
            else
            {
                return ownerList.ToArray();
            }
        }

        private int GetUsingModelNumber()
        {
            int usingObjectNumber = 0;

            foreach ( SharedModel sharedModel in sharedModels )
            {
                if ( SharedModel.State.Using == sharedModel.CurrentState )
                {
                    usingObjectNumber++;
                }
            }

            return usingObjectNumber;
        }

        /// <summary>
        /// This count and GetUsingModelNumber feed the telemetry event in StartUseModel.
        /// </summary>
        private int GetUsingModelNumberByOwner ( string owner )
        {
            int usingObjectNumber = 0;
            foreach ( SharedModel sharedModel in sharedModels )
            {
                if ( SharedModel.State.Using == sharedModel.CurrentState
                  && string.Equals ( sharedModel.metadata.modelControlOwner , owner ) )
                {
                    usingObjectNumber++;
                }
            }
            return usingObjectNumber;
        }

        private int GetMyOwnedModelNumber ()
        {
            int usingObjectNumber = 0;

            var myId = GetLocalPlayerID ();

            foreach ( SharedModel sharedModel in sharedModels )
            {
                switch ( sharedModel.CurrentState )
                {
                    case SharedModel.State.None:
                    case SharedModel.State.CancelDownload:
                    case SharedModel.State.AbortLoad:
                    case SharedModel.State.Closed:
                        continue;
                }

                // Model is null until the model is in use, so the id names it in the log.
                var modelName = (sharedModel.Model == null ? sharedModel.ID.ToString () : sharedModel.Model.name);
                Debug.Log ( "GetMyOwnedModelNumber Name/ID:" + modelName + " CurrentState:" + sharedModel.CurrentState );

                if ( sharedModel.IsMine () )
                {
                    usingObjectNumber++;
                }
            }

            return usingObjectNumber;
        }
        #endregion

        #region debug tools
        /// <summary>
        /// Only used for debuging scene
        /// </summary>
        /// <param name="id"></param>
        public static void SetDebugLocalPlayerID(string id)
        {
            localPlayerID = id;
        }

        /// <summary>
        /// Only used for debuging scene
        /// </summary>
        /// <param name="name"></param>
        public static void SetDebugLocalPlayerName(string name)
        {
            localPlayerName = name;
        }
        #endregion

        #region Help Functions

        private static string localPlayerID = string.Empty;
        private static string localPlayerName = string.Empty;

        private static bool isHostLockedShare = false;

        private static string GetLocalPlayerID()
        {
            return VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
        }

        private static string GetLocalPlayerName()
        {
            return VRMeetingDataManager.instance.UsersData.Me.Profile.Name;
        }

        private static Transform GetHMDTransform()
        {
            return CommonComponent.VRSystem.instance.HmdManager.CameraHeadObj.transform;
        }

        // checked it later by retreiving data from server
        private static bool IsOwnerValid(string modelControlOwner)
        {
            // owner is local, then it's fine
            if (string.Equals(modelControlOwner, GetLocalPlayerID()))
            {
                return true;
            }

            // owner is remote
            User user = VRMeetingDataManager.instance.UsersData.GetOnlineUser(modelControlOwner);
            // An owner is valid when it is the local user or an online user; an offline owner logs
            // a warning and gives false.
            if (user != null)
            {
                return true;
            }

            Debug.LogWarning("modelControlOwner: " + modelControlOwner + "is no longer online.");

            return false;
        }

        /// <summary>
        /// Turns backslashes into forward slashes: temp\a.ab becomes temp/a.ab.
        /// </summary>
        private static string PathProcess(string p_path)
        {
            return p_path.Replace('\\', '/');
        }

        /// <summary>
        /// Resolves both paths to full paths and requires the path to start with the folder plus a
        /// separator. Example: folder /data/temp and file ../x.ab resolve to /data/x.ab, which
        /// fails, and a sibling folder temp2 is not taken for temp.
        /// </summary>
        private static bool IsPathInsideFolder(string path, string folder)
        {
            string fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            // Ordinal comparison, so letter case must match exactly.
            return fullPath.StartsWith(fullFolder, StringComparison.Ordinal);
        }

        /// <summary>
        /// Always returns the Windows bundle suffix, on every platform.
        /// </summary>
        public static string GetProperFileExtendName()
        {
            return "_windows.ab";
        }

        /// <summary>
        /// Replaces every .ab in the id: chair.ab becomes chair_windows.ab, which
        /// RemoveAssetbundlePlatformSuffix turns back into chair.ab.
        /// </summary>
        private static string GetProperFileID(string fileID)
        {
            string fileExtendName = GetProperFileExtendName();

            return fileID.Replace(".ab", fileExtendName);
        }
        #region File Name Helper
        /// <summary>
        /// Removes each platform tag wherever it occurs in the name, not only before the extension;
        /// for example, box_ios.ab becomes box.ab.
        /// </summary>
        public static void RemoveAssetbundlePlatformSuffix(ref string filename)
        {
            filename = filename.Replace("_windows", "");
            filename = filename.Replace("_android", "");
            filename = filename.Replace("_ios", "");
            filename = filename.Replace("_macos", "");
        }
        #endregion

        private static void UnloadUnusedAssets()
        {
            ResourceUtils.UnloadUnusedAssets("ModelViewingDevice UnloadUnusedAssets");
        }

        /// <summary>
        /// Requests a full collection that also compacts the large object heap once. With Optimized
        /// mode and blocking false, the runtime may defer the collection or skip it.
        /// </summary>
        private static void GCwithLOH()
        {
            GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce ;
            GC.Collect(GC.MaxGeneration, GCCollectionMode.Optimized, false);
        }

        /// <summary>
        /// Registered on Application.lowMemory in Awake; it frees unused assets.
        /// </summary>
        private void OnLowMemory()
        {
            Debug.Log("[ModelViewingDevice][OnLowMemory]");
            ResourceUtils.UnloadUnusedAssets("ModelViewingDevice OnLowMemory");
        }

        /// <summary>
        /// A convex MeshCollider built from all child meshes is added only when the object has no
        /// collider at all; an object with any collider is left as it is.
        /// </summary>
        private static void SetupCollider(GameObject obj)
        {
            // search reference from the object
            Collider[] col = obj.GetComponentsInChildren<Collider>();

            // if a mesh has none, combine the all meshes and create a mesh collider
            if (col == null || col.Length == 0)
            {
                Mesh combinedMesh;
                if (!CreateCombinedMesh(obj, out combinedMesh))
                {
                    Debug.Log("[ModelViewingDevice::SetupCollider] fail to setup collider");
                    return;
                }
                MeshCollider meshCol = obj.AddComponent<MeshCollider>();
                meshCol.sharedMesh = combinedMesh;
                meshCol.convex = true; // in order to interact with other colliders

                col = new Collider[]
                {
                    meshCol
                };
            }
        }

        /// <summary>
        /// Fails, with a null mesh, when the object has no MeshFilter.
        /// </summary>
        private static bool CreateCombinedMesh(GameObject obj, out Mesh combinedMesh)
        {
            MeshFilter[] meshFilters = obj.GetComponentsInChildren<MeshFilter>();

            if (meshFilters == null || meshFilters.Length == 0)
            {
                Debug.Log("[ModelViewingDevice::CreateCombinedMesh] fail to combine meshes");
                combinedMesh = null;
                return false;
            }

            // combine all meshes
            CombineInstance[] combineMeshInstances = new CombineInstance[meshFilters.Length];
            for (int i = 0; i < combineMeshInstances.Length; i++)
            {
                combineMeshInstances[i].mesh = meshFilters[i].sharedMesh;
                // Each child mesh is brought into the root's local space (root world-to-local
                // times child local-to-world), so the combined mesh lines up with the root.
                combineMeshInstances[i].transform = obj.transform.worldToLocalMatrix * meshFilters[i].transform.localToWorldMatrix;
            }

            combinedMesh = new Mesh();
            combinedMesh.CombineMeshes(combineMeshInstances);
            return true;
        }

        // generate an id by object name and time
        public static string GenerateObjectId(string objName)
        {
            DateTime time = DateTime.Now;
            // Only the millisecond part of the current time (0 to 999) is appended: for a time
            // whose millisecond part is 42, box gives box42.
            return objName + time.Millisecond.ToString();
        }

        /// <summary>
        /// Estimates the memory a load needs as file size times multiplier (1.5 for bundles, 4 for
        /// mesh files) and forces a collection if the memory manager says that amount would nearly
        /// exhaust memory. Example: a 100 MB mesh file is checked as 400 MB. A missing file skips
        /// the check.
        /// </summary>
        private static void CheckOutOfMemoryBeforeLoadModel(string filePath, float multiplier)
        {
            FileInfo nfo = new FileInfo(filePath);

            if (nfo.Exists)
            {
                // The scaled size is cast to int, which bounds the estimate to int's range.
                int fileSizeInBytes = (int)(nfo.Length * multiplier);

                // check is out of memory
                if (MemoryStatusManager.Instance.IsAlmostOutOfMemory(fileSizeInBytes))
                {
                    GCwithLOH();
                }
            }
            nfo = null;
        }

        /// <summary>
        /// Sets the model's scale, then wraps it in a new instance of the ModelControl prefab at
        /// the model's position and records that pose as the reset state.
        /// </summary>
        private GameObject PrepareModelControl(GameObject model, ModelMetadata metadata, long id)
        {
            Vector3 pos = model.transform.position;

            // scale up model size if too small or scale down model size if too big
            
            // keep origin scale of original model, it is user's edited data.
            if ( metadata.modelInitScale == Vector3.one )
            {
                // An init scale of exactly one means no user scale was stored, so the size is
                // normalized; any other scale is applied as saved.
                Bounds origBounds = model.transform.EncapsulateBounds();
                float origBoundRadius = origBounds.extents.magnitude;
                float scaleFactor = 1f;
                // The half-diagonal of the bounds is compared with half of each configured limit;
                // outside them the model is scaled to radius 1. Example: extents (3, 4, 0) give
                // radius 5, and if that exceeds the large limit's half the scale becomes 0.2,
                // leaving radius 1.
                if (origBoundRadius > Gizmo3DParamsSettings.Instance.modelControlSettings.scaleNormalizeIfLargeThen / 2f ||
                    origBoundRadius < Gizmo3DParamsSettings.Instance.modelControlSettings.scaleNormalizeIfLessThen / 2f)
                {
                    // A zero radius, such as an empty model, keeps scale 1 instead of dividing by
                    // zero.
                    scaleFactor = origBoundRadius == 0 ? 1f : 1f / origBoundRadius;
                }
                model.transform.localScale = metadata.modelInitScale * scaleFactor;
                Debug.LogError("boundRadius: " + origBoundRadius + " scaleFactor: " + scaleFactor + " modelInitScale:(" + metadata.modelInitScale.x + "," + metadata.modelInitScale.y + "," + metadata.modelInitScale.z + ")");
            }
            else
            {
                model.transform.localScale = metadata.modelInitScale;
                Debug.LogError( "modelInitScale:(" + metadata.modelInitScale.x + "," + metadata.modelInitScale.y + "," + metadata.modelInitScale.z + ")");
            }

            // SharedModel.RawModel later reads the loaded object back as child 0 of this wrapper.
            GameObject modelControl = Instantiate<GameObject>(modelControlHelper.modelControlPrefab);
            modelControl.name = model.name;
            ModelControl ctrl = modelControl.GetComponent<ModelControl>();

            // setup AFTER instantiate.
            ctrl.modelName = metadata.objectName;
            ctrl.modelControlOwner = metadata.modelControlOwner;
            ctrl.modelCoOwnerData = metadata.modelCoOwnerData;
            ctrl.isPublishedByRoomCreator = metadata.isPublishedByRoomCreator;
            ctrl.fileType = metadata.fileType;
            ctrl.AttachModel(model);
            ctrl.ObjectId = id;

            // The wrapper takes the model's original position after AttachModel, and
            // RecordResetInfo then saves that pose.
            modelControl.transform.position = pos;
            ctrl.RecordResetInfo();

            return modelControl;
        }

        /// <summary>
        /// Android and iOS players; the mobile limits in LimitationForMobile apply only there.
        /// </summary>
        private static bool IsMobilePlatform()
        {
            return RuntimePlatform.Android == Application.platform || RuntimePlatform.IPhonePlayer == Application.platform;
        }

        /// <summary>
        /// One dialog shared by every confirmation, created once and reused. Its activeSelf is what
        /// the Update steps check before queuing more prompts.
        /// </summary>
        GameObject userConfirmDialogBox = null;
        private void ShowConfirmDialogBox(string title, string msgKey, string msgPrefix, Action confirmedCallback, Action canceledCallback)
        {
            var prefab = VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.confirmOrCancelMessageMenuPrefab;

            if (null == userConfirmDialogBox)
            {
                // Created on first use at a fixed spot, 1.6 up and 2 ahead of the world origin and
                // turned half round; it is moved in front of the player right after.
                userConfirmDialogBox = Instantiate(prefab, new Vector3(0f, 1.6f, 2f), Quaternion.Euler(0, 180, 0));
            }
            userConfirmDialogBox.SetActive(true);

            var messageMenuController = userConfirmDialogBox.GetComponent<CommonConfirmMessageMenuController>();
            messageMenuController.SetTitle(title);
            messageMenuController.SetMessage(msgKey, msgPrefix);
            // The callbacks are replaced on every call, so only the latest prompt's actions are
            // bound.
            messageMenuController.SetConfirmedCallback(confirmedCallback);
            messageMenuController.SetCanceledCallback(canceledCallback);

            // disable camera rig tracker temporarily
            userConfirmDialogBox.GetComponent<CameraRigTracker>().enabled = false;

            // move the menu in front of the camera
            VRMeeting.UI.VRMeetingFrontMenuManager.instance.MoveInFrontOfPlayerWithDelay(userConfirmDialogBox.transform, 2);
            messageMenuController.Open(null);
        }

        /// <summary>
        /// Placed again every frame while shown, so the dialog follows the player's head.
        /// </summary>
        private void UpdateUserConfirmDialogBoxTransform()
        {
            if (null != userConfirmDialogBox)
            {
                if (userConfirmDialogBox.activeSelf)
                {
                    if (null != VRMeeting.UI.VRMeetingFrontMenuManager.instance)
                    {
                        VRMeeting.UI.VRMeetingFrontMenuManager.instance.MoveInFrontOfPlayerWithDelay(userConfirmDialogBox.transform, 2);
                    }
                }
            }
        }

        /// <summary>
        /// Collects the main, normal and metallic-gloss textures of every renderer's shared
        /// materials, without duplicates; other texture slots are not counted.
        /// </summary>
        internal static void GetAllTexturesOfObject(GameObject obj, List<Texture> textureList)
        {
            Renderer[] rdrs = obj.GetComponentsInChildren<Renderer>();
            foreach (Renderer r in rdrs)
            {
                if (null != r)
                {
                    Texture tex = null;
                    foreach (Material mtl in r.sharedMaterials)
                    {
                        if (null == mtl)
                        {
                            Debug.LogWarning("No shared material in renderer, skip it! renderer:" + r.name + " type:" + r.GetType().Name);
                            continue;
                        }
                        // Each of the three slots is read only if the material's shader has it;
                        // null materials were skipped above.
                        if (mtl.HasProperty("_MainTex"))
                        {
                            tex = mtl.GetTexture("_MainTex");
                            if (null != tex && !textureList.Contains(tex))
                            {
                                textureList.Add(tex);
                            }
                        }
                        if (mtl.HasProperty("_BumpMap"))
                        {
                            tex = mtl.GetTexture("_BumpMap");
                            if (null != tex && !textureList.Contains(tex))
                            {
                                textureList.Add(tex);
                            }
                        }
                        if (mtl.HasProperty("_MetallicGlossMap"))
                        {
                            tex = mtl.GetTexture("_MetallicGlossMap");
                            if (null != tex && !textureList.Contains(tex))
                            {
                                textureList.Add(tex);
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Logs the index, name, size, format and mip count of each texture.
        /// </summary>
        internal static void DumpTextures(List<Texture> textureList)
        {
            int i = 0;
            foreach (Texture tmp in textureList)
            {
                Debug.Log("(" + i + ")" + tmp.name + " w=" + tmp.width + " h=" + tmp.height + " format=" + tmp.graphicsFormat + " mipmaps=" + tmp.mipmapCount);
                i++;
            }

        }

        /// <summary>
        /// Sums all mip levels, halving width and height at each step. Example: a 1024x1024 RGBA8
        /// texture with 11 mips is 4 MB + 1 MB + … ≈ 5.33 MB; as BC7 the 0.25 ratio gives about
        /// 1.33 MB. Formats missing from GetBytesPerPixel count as zero.
        /// </summary>
        internal static int GetTextureSizeInBytes(Texture texture)
        {
            int sizeInBytes = 0;
            int w = texture.width;
            int h = texture.height;
            float ratio = 1.0f;

            int bytesPerPixel = GetBytesPerPixel(texture.graphicsFormat, out ratio);

            for (int i = 0; i < texture.mipmapCount; i++)
            {
                sizeInBytes += (int)(w * h * bytesPerPixel * ratio);
                // Integer halving reaches zero first on the short side of a non-square texture;
                // the remaining levels then add nothing.
                w >>= 1;
                h >>= 1;
            }

            return sizeInBytes;
        }

        // https://docs.unity3d.com/ScriptReference/Experimental.Rendering.GraphicsFormat.html
        internal static int GetBytesPerPixel(UnityEngine.Experimental.Rendering.GraphicsFormat fmt, out float compRatio)
        {
            // Uncompressed formats return their bytes per pixel with ratio 1. Compressed formats
            // return the uncompressed size of their channels with ratio 0.25, so BC4 counts 0.25
            // byte and BC7 1 byte per pixel. Unlisted formats give 0.
            int bytesPerPixel = 0;
            compRatio = 1;
            switch (fmt)
            {
                // 8 bits per channel
                case GraphicsFormat.R8_SRGB:
                case GraphicsFormat.R8_UNorm:
                case GraphicsFormat.R8_SNorm:
                case GraphicsFormat.R8_UInt:
                case GraphicsFormat.R8_SInt:
                    bytesPerPixel = 1;
                    break;
                case GraphicsFormat.R8G8_SRGB:
                case GraphicsFormat.R8G8_UNorm:
                case GraphicsFormat.R8G8_SNorm:
                case GraphicsFormat.R8G8_UInt:
                case GraphicsFormat.R8G8_SInt:
                    bytesPerPixel = 2;
                    break;
                case GraphicsFormat.R8G8B8_SRGB:
                case GraphicsFormat.R8G8B8_UNorm:
                case GraphicsFormat.R8G8B8_SNorm:
                case GraphicsFormat.R8G8B8_UInt:
                case GraphicsFormat.R8G8B8_SInt:
                    bytesPerPixel = 3;
                    break;
                case GraphicsFormat.R8G8B8A8_SRGB:
                case GraphicsFormat.R8G8B8A8_UNorm:
                case GraphicsFormat.R8G8B8A8_SNorm:
                case GraphicsFormat.R8G8B8A8_UInt:
                case GraphicsFormat.R8G8B8A8_SInt:
                    bytesPerPixel = 4;
                    break;

                // 16 bits per channel
                case GraphicsFormat.R16_UNorm:
                case GraphicsFormat.R16_SNorm:
                case GraphicsFormat.R16_UInt:
                case GraphicsFormat.R16_SInt:
                case GraphicsFormat.R16_SFloat:
                    bytesPerPixel = 2;
                    break;
                case GraphicsFormat.R16G16_UNorm:
                case GraphicsFormat.R16G16_SNorm:
                case GraphicsFormat.R16G16_UInt:
                case GraphicsFormat.R16G16_SInt:
                case GraphicsFormat.R16G16_SFloat:
                    bytesPerPixel = 4;
                    break;
                case GraphicsFormat.R16G16B16_UNorm:
                case GraphicsFormat.R16G16B16_SNorm:
                case GraphicsFormat.R16G16B16_UInt:
                case GraphicsFormat.R16G16B16_SInt:
                case GraphicsFormat.R16G16B16_SFloat:
                    bytesPerPixel = 6;
                    break;
                case GraphicsFormat.R16G16B16A16_UNorm:
                case GraphicsFormat.R16G16B16A16_SNorm:
                case GraphicsFormat.R16G16B16A16_UInt:
                case GraphicsFormat.R16G16B16A16_SInt:
                case GraphicsFormat.R16G16B16A16_SFloat:
                    bytesPerPixel = 8;
                    break;

                // 32 bits per channel
                case GraphicsFormat.R32_UInt:
                case GraphicsFormat.R32_SInt:
                case GraphicsFormat.R32_SFloat:
                    bytesPerPixel = 4;
                    break;
                case GraphicsFormat.R32G32_UInt:
                case GraphicsFormat.R32G32_SInt:
                case GraphicsFormat.R32G32_SFloat:
                    bytesPerPixel = 8;
                    break;
                case GraphicsFormat.R32G32B32_UInt:
                case GraphicsFormat.R32G32B32_SInt:
                case GraphicsFormat.R32G32B32_SFloat:
                    bytesPerPixel = 12;
                    break;
                case GraphicsFormat.R32G32B32A32_UInt:
                case GraphicsFormat.R32G32B32A32_SInt:
                case GraphicsFormat.R32G32B32A32_SFloat:
                    bytesPerPixel = 16;
                    break;

                // BGR order, 8 bits per channel
                case GraphicsFormat.B8G8R8_SRGB:
                case GraphicsFormat.B8G8R8_UNorm:
                case GraphicsFormat.B8G8R8_SNorm:
                case GraphicsFormat.B8G8R8_UInt:
                case GraphicsFormat.B8G8R8_SInt:
                    bytesPerPixel = 3;
                    break;
                case GraphicsFormat.B8G8R8A8_SRGB:
                case GraphicsFormat.B8G8R8A8_UNorm:
                case GraphicsFormat.B8G8R8A8_SNorm:
                case GraphicsFormat.B8G8R8A8_UInt:
                case GraphicsFormat.B8G8R8A8_SInt:
                    bytesPerPixel = 4;
                    break;

                // 16 bits packed
                case GraphicsFormat.R4G4B4A4_UNormPack16:
                case GraphicsFormat.B4G4R4A4_UNormPack16:
                case GraphicsFormat.R5G6B5_UNormPack16:
                case GraphicsFormat.B5G6R5_UNormPack16:
                case GraphicsFormat.R5G5B5A1_UNormPack16:
                case GraphicsFormat.B5G5R5A1_UNormPack16:
                case GraphicsFormat.A1R5G5B5_UNormPack16:
                    bytesPerPixel = 2;
                    break;

                // 32 bits packed
                case GraphicsFormat.E5B9G9R9_UFloatPack32:
                case GraphicsFormat.B10G11R11_UFloatPack32:
                case GraphicsFormat.A2B10G10R10_UNormPack32:
                case GraphicsFormat.A2B10G10R10_UIntPack32:
                case GraphicsFormat.A2B10G10R10_SIntPack32:
                case GraphicsFormat.A2R10G10B10_UNormPack32:
                case GraphicsFormat.A2R10G10B10_UIntPack32:
                case GraphicsFormat.A2R10G10B10_SIntPack32:
                case GraphicsFormat.A2R10G10B10_XRSRGBPack32:
                case GraphicsFormat.A2R10G10B10_XRUNormPack32:
                case GraphicsFormat.R10G10B10_XRSRGBPack32:
                case GraphicsFormat.R10G10B10_XRUNormPack32:
                    bytesPerPixel = 4;
                    break;

                // HDR, 64 bits packed
                case GraphicsFormat.A10R10G10B10_XRSRGBPack32:
                case GraphicsFormat.A10R10G10B10_XRUNormPack32:
                    bytesPerPixel = 8;
                    break;

                // Compression format, ratio
                case GraphicsFormat.R_BC4_UNorm:
                case GraphicsFormat.R_BC4_SNorm:
                case GraphicsFormat.R_EAC_UNorm:
                case GraphicsFormat.R_EAC_SNorm:
                    bytesPerPixel = 1;
                    // Compressed formats are counted as a quarter of their uncompressed size.
                    compRatio = 0.25f;
                    break;
                case GraphicsFormat.RG_BC5_UNorm:
                case GraphicsFormat.RG_BC5_SNorm:
                case GraphicsFormat.RG_EAC_UNorm:
                case GraphicsFormat.RG_EAC_SNorm:
                    bytesPerPixel = 2;
                    compRatio = 0.25f;
                    break;
                case GraphicsFormat.RGB_BC6H_UFloat:
                case GraphicsFormat.RGB_BC6H_SFloat:
                case GraphicsFormat.RGB_PVRTC_2Bpp_SRGB:
                case GraphicsFormat.RGB_PVRTC_2Bpp_UNorm:
                case GraphicsFormat.RGB_PVRTC_4Bpp_SRGB:
                case GraphicsFormat.RGB_PVRTC_4Bpp_UNorm:
                case GraphicsFormat.RGB_ETC_UNorm:
                case GraphicsFormat.RGB_ETC2_SRGB:
                case GraphicsFormat.RGB_ETC2_UNorm:
                case GraphicsFormat.RGB_A1_ETC2_SRGB:
                case GraphicsFormat.RGB_A1_ETC2_UNorm:
                    bytesPerPixel = 3;
                    compRatio = 0.25f;
                    break;
                case GraphicsFormat.RGBA_DXT1_SRGB:
                case GraphicsFormat.RGBA_DXT1_UNorm:
                case GraphicsFormat.RGBA_DXT3_SRGB:
                case GraphicsFormat.RGBA_DXT3_UNorm:
                case GraphicsFormat.RGBA_DXT5_SRGB:
                case GraphicsFormat.RGBA_DXT5_UNorm:
                case GraphicsFormat.RGBA_BC7_SRGB:
                case GraphicsFormat.RGBA_BC7_UNorm:
                case GraphicsFormat.RGBA_PVRTC_2Bpp_SRGB:
                case GraphicsFormat.RGBA_PVRTC_2Bpp_UNorm:
                case GraphicsFormat.RGBA_PVRTC_4Bpp_SRGB:
                case GraphicsFormat.RGBA_PVRTC_4Bpp_UNorm:
                case GraphicsFormat.RGBA_ETC2_SRGB:
                case GraphicsFormat.RGBA_ETC2_UNorm:
                case GraphicsFormat.RGBA_ASTC4X4_SRGB:
                case GraphicsFormat.RGBA_ASTC4X4_UNorm:
                case GraphicsFormat.RGBA_ASTC5X5_SRGB:
                case GraphicsFormat.RGBA_ASTC5X5_UNorm:
                case GraphicsFormat.RGBA_ASTC6X6_SRGB:
                case GraphicsFormat.RGBA_ASTC6X6_UNorm:
                case GraphicsFormat.RGBA_ASTC8X8_SRGB:
                case GraphicsFormat.RGBA_ASTC8X8_UNorm:
                case GraphicsFormat.RGBA_ASTC10X10_SRGB:
                case GraphicsFormat.RGBA_ASTC10X10_UNorm:
                case GraphicsFormat.RGBA_ASTC12X12_SRGB:
                case GraphicsFormat.RGBA_ASTC12X12_UNorm:
                    bytesPerPixel = 4;
                    compRatio = 0.25f;
                    break;
            }

            return bytesPerPixel;
        }

        internal bool CheckIsValidModelFile(string fileName)
        {
            string[] modelFileExtendName = new string[]
            {
                ".ab",
                ".zip",
                ".obj",
                ".fbx",
                ".glb",
                ".gltf"
            };

            for (int i = 0; i < modelFileExtendName.Length; i++)
            {
                // The whole name is lower-cased, so CHAIR.FBX passes.
                if (fileName.ToLower().EndsWith(modelFileExtendName[i]))
                    return true;
            }

            return false;
        }
        #endregion // Help Functions

        #region internal inner classes and delegates

        /// <summary>
        /// Thrown through the loader's texture limit check on mobile; HandleLoadModelExceptions
        /// reads sizeInBytes to choose between asking the user and failing.
        /// </summary>
        public class TextureSizeExceedException : System.Exception
        {
            public UInt32 sizeInBytes;
            public TextureSizeExceedException(UInt32 sizeInBytes)
            {
                this.sizeInBytes = sizeInBytes;
            }
        }

        /// <summary>
        /// Thrown through the loader's face limit check on mobile; HandleLoadModelExceptions reads
        /// numFaces to choose between asking the user and failing.
        /// </summary>
        public class TooManyPolygonsException : System.Exception
        {
            public UInt32 numFaces;
            public TooManyPolygonsException(UInt32 numFaces)
            {
                this.numFaces = numFaces;
            }
        }

        /// <summary>
        /// Warning and error levels on mobile: files 64 and 300 MB, textures 128 and 256 MB, faces
        /// 100000 and 200000. Sizes are compared in whole megabytes after integer division.
        /// </summary>
        public class LimitationForMobile
        {
            public enum Limitation
            {
                Pass,
                Warning,
                Error
            }

            private const int WarningFileSizeInMB = 64;
            private const int ErrorFileSizeInMB = 300;
            private const int WarningTextureSizeInMB = 128;
            private const int ErrorTextureSizeInMB = 256;
            private const UInt32 WarningFaceCount = 100000;
            private const UInt32 ErrorFaceCount = 200000;

            public static Limitation CheckFileSize(long sizeInByte)
            {
                Limitation result = Limitation.Pass;

                // Integer megabytes: exactly 300 MB is an Error, while 299.9 MB becomes 299 and is
                // only a Warning.
                long sizeInMB = sizeInByte / 1048576;
                if (sizeInMB >= ErrorFileSizeInMB)
                {
                    result = Limitation.Error;
                }
                else if (sizeInMB >= WarningFileSizeInMB)
                {
                    result = Limitation.Warning;
                }

                return result;
            }

            public static Limitation CheckTextureSizeInMB(long sizeInByte)
            {
                Limitation result = Limitation.Pass;

                long sizeInMB = sizeInByte / 1048576;
                if (sizeInMB >= ErrorTextureSizeInMB)
                {
                    result = Limitation.Error;
                }
                else if (sizeInMB >= WarningTextureSizeInMB)
                {
                    result = Limitation.Warning;
                }

                return result;
            }

            public static Limitation CheckFaceCount(UInt32 numFace)
            {
                Limitation result = Limitation.Pass;

                // Face counts are compared directly: 100000 faces is a Warning and 199999 is still
                // a Warning.
                if (numFace >= ErrorFaceCount)
                {
                    result = Limitation.Error;;
                }
                else if (numFace >= WarningFaceCount)
                {
                    result = Limitation.Warning;
                }

                return result;
            }

            public static Limitation CheckTextureSize(UInt32 sizeInByte)
            {
                Limitation result = Limitation.Pass;

                long sizeInMB = sizeInByte / 1048576;
                if (sizeInMB >= ErrorTextureSizeInMB)
                {
                    result = Limitation.Error;
                }
                else if (sizeInMB >= WarningTextureSizeInMB)
                {
                    result = Limitation.Warning;;
                }

                return result;
            }

            public static void VerifyFaceLimit(UInt32 numFace)
            {
                // Throws from the warning level up, so the loader stops at 100000 faces; the
                // handler then uses CheckFaceCount to tell a warning from an error.
                if (numFace >= WarningFaceCount || numFace >= ErrorFaceCount)
                {
                    Debug.Log("[ModelViewingDevice][VerifyFaceLimit] face limit, face=" + numFace);
                    throw new TooManyPolygonsException(numFace);
                }
            }

            public static void VerifyTextureLimit(UInt32 textureAccumulatedSize)
            {
                // Throws once the accumulated size reaches the warning level of 128 MB;
                // CheckTextureSize later tells a warning from an error.
                if (textureAccumulatedSize / 1048576 >= WarningTextureSizeInMB)
                {
                    Debug.Log("[ModelViewingDevice][VerifyFaceLimit] texture size limit, accumulated size=" + textureAccumulatedSize);
                    throw new TextureSizeExceedException(textureAccumulatedSize);
                }
            }
        }

        /// <summary>
        /// One shared model and its pipeline: metadata, state, loading board, and at most one
        /// broadcaster, downloader and loader, each released by the device when its step ends.
        /// </summary>
        internal class SharedModel
        {
            internal enum State
            {
                None,

                // Save model step: Waiting for save model 3D approach and dynamic state.
                WaitForSave,
                // Save model step: Uploading 3D approach and dynamic state.
                Saving,
                // Save model step: Finish saving 3D approach and dynamic state.
                Saved,
                // Save model step: Failed saving 3D approach and dynamic state.
                SaveError,

                // Download asset bundle step: Waiting for receive 3D model sync event.
                WaitForDownload,
                // Download asset bundle step: Waiting for user confirmation to download asset bundle
                WaitForUserConfirmDownload,
                // Download asset bundle step: Downloading.
                Downloading,
                // Download asset bundle step: Downloaded.
                Downloaded,
                // Download asset bundle step: Downloaded error.
                DownloadError,
                // Download asset bundle step: Waiting for notity user about download failed.
                WaitForNotifyDownloadError,
                // Download asset bundle step: Waiting for user confirmation to retry download asset bundle
                WaitForUserConfirmRetryDownload,
                // Download asset bundle step: Waiting for client re-download asset bundle
                WaitForRetryDownload,
                // Download asset bundle step: Cancel download asset bundle
                CancelDownload,

                // Loading asset bundle/model step: Waiting for loading asset bundle/model from downloaded file.
                WaitForLoad,
                // Loading asset bundle/model step: Loading asset bundle/model from downloaded file.
                Loading,
                // Loading asset bundle/model step: Loaded asset bundle/model from downloaded file.
                Loaded,
                // Loading asset bundle/model step: Loaded asset bundle/model from downloaded file failed.
                LoadError,
                // Loading asset bundle/model step: Waiting for user confirmation to load asset bundle/model
                WaitForUserConfirmLoad,
                // Loading asset bundle/model step: Cancel load asset bundle/model
                AbortLoad,

                // Clone from other SharedModels: Waiting for clone from sameSource
                WaitForClone,

                // Using 3D model.
                Using,
                // closing 3D model by owner.
                Closing,
                // closed 3D model by owner.
                Closed
            }

            /// <summary>
            /// Compares the metadata owner with the profile id. StartDownload overwrites the owner
            /// with the play event's sender.
            /// </summary>
            internal bool IsMine()
            {
                return string.Equals(metadata.modelControlOwner, GetLocalPlayerID());
            }

            private long id;
            /// <summary>
            /// 0 until a server id is assigned, by the play event or by the save response.
            /// FindSharedModel and CloseSharedModel treat 0 as no id.
            /// </summary>
            public long ID
            {
                set
                {
                    id = value;
                    Debug.Log("[SharedModel] Assign id " + id + " to model " + metadata.fileName);
                }
                get
                {
                    return id;
                }
            }

            private State currentState;
            public State CurrentState
            {
                set
                {
                    if (currentState != value)
                    {
                        Debug.Log("SharedModel " + metadata.fileName + " set state to " + value + ", previous state " + currentState);
                    }
                    currentState = value;
                }
                get { return currentState; }
            }

            /// <summary>
            /// A model is alive unless it is in an error, pending-confirmation, retry, cancelled or
            /// closing state; WaitForUserConfirmLoad still counts as alive.
            /// FindAlivedSameSourceModel and TryToClone rely on this.
            /// </summary>
            public bool IsAlivedState
            {
                get
                {
                    bool isAlived = true;

                    switch (currentState)
                    {
                        case State.SaveError:
                        case State.DownloadError:
                        case State.WaitForUserConfirmDownload:
                        case State.WaitForNotifyDownloadError:
                        case State.WaitForUserConfirmRetryDownload:
                        case State.WaitForRetryDownload:
                        case State.CancelDownload:
                        case State.LoadError:
                        case State.AbortLoad:
                        case State.Closing:
                        case State.Closed:
                            isAlived = false;
                            break;
                    }

                    return isAlived;
                }
            }

            public ModelMetadata metadata;

            /// <summary>
            /// Set by the dialogs; once true, the mobile size warnings are skipped on the next
            /// attempt.
            /// </summary>
            public bool ConfirmedToDownload = false;
            public bool ConfirmedToLoad = false;

            private GameObject modelLoadingBoardMenuObj;
            private ModelLoadingBoardMenuController modelLoadingBoardMenuController;

            /// <summary>
            /// Guards UnShare, so the close message is sent only once per model.
            /// </summary>
            private bool isUnshared = false;

            #region Server update
            private ModelBroadcaster modelBroadcaster;
            #endregion

            #region Downloader
            private ModelDownloader modelDownloader;
            #endregion

            #region AssetBundle Loader
            private ModelLoader modelLoader;
            #endregion

            // Use Model
            private GameObject model;
            public GameObject Model
            {
                get { return model; }
            }

            // Original object of Model
            public GameObject RawModel
            {
                // Child 0 of the ModelControl wrapper, so it needs the model to be in use; while
                // Model is null this throws.
                get { return Model.transform.GetChild(0).gameObject; }
            }
            /// <summary>
            /// Any name not ending in .ab, in any case, is an original model file. Only a local
            /// pick with blob data gets a broadcaster and WaitForSave; other models start in None.
            /// </summary>
            internal SharedModel(string owner, string filename, string underFolder, GameObject loadingMenu, VRMeeting.Events.UI.FileOpUiEvents.FileBlobInfoData blobData, Vector3 position)
            {
                metadata = new ModelMetadata();

                metadata.modelControlOwner = owner;
                metadata.fileName = filename;
                metadata.modelInitPosition = position;
                metadata.underFolder = underFolder;

                // back compability:
                metadata.isOriginalModel = !filename.ToLower().EndsWith(".ab");

                modelLoadingBoardMenuObj = loadingMenu;

                // Blob data comes only with a local pick, so only a local pick gets a broadcaster.
                if (null != blobData)
                {
                    modelBroadcaster = new ModelBroadcaster(this, blobData);
                    CurrentState = State.WaitForSave;
                }
            }

            /// <summary>
            /// Creates the board from the prefab when the event supplied none. The board faces the
            /// headset and shows the requester's name.
            /// </summary>
            internal void Open3DLoadingUI(string requestBy, Vector3 position)
            {
                if (null == modelLoadingBoardMenuObj)
                {
                    modelLoadingBoardMenuObj = Instantiate<GameObject>(VRMeetingPrefabManager.instance.MenuPrefabsCategory.modelLoadingMenuPrefab);
                    // initial value
                    modelLoadingBoardMenuObj.SetActive(false);
                }

                if (null == modelLoadingBoardMenuController)
                {
                    modelLoadingBoardMenuController = modelLoadingBoardMenuObj.GetComponent<ModelLoadingBoardMenuController>();
                }
                modelLoadingBoardMenuController.SetFacingTarget(GetHMDTransform());
                // The board stands MenuHeight below the model's position; for example, a model at
                // height 1.2 gets the board at 0.9.
                modelLoadingBoardMenuController.SetFloorPosition(new Vector3(position.x, position.y - ModelLoadingBoardMenuView.MenuHeight, position.z));
                modelLoadingBoardMenuController.SetRequestByName(requestBy);

                if (!modelLoadingBoardMenuObj.activeSelf)
                {
                    modelLoadingBoardMenuObj.SetActive(true);
                }
            }

            /// <summary>
            /// Every end of the pipeline (use, close, load error) calls this to remove the board.
            /// </summary>
            internal void Close3DLoadingUI()
            {
                if (null != modelLoadingBoardMenuObj)
                {
                    GameObject.Destroy(modelLoadingBoardMenuObj);
                    modelLoadingBoardMenuObj = null;
                }
            }

            internal void ChangeProgress(float inProg)
            {
                if (null != modelLoadingBoardMenuController)
                    modelLoadingBoardMenuController.ChangeProgress(inProg);
            }

            internal void StartBroadcast(SaveSuccessDelegate onSaveSuccess, SaveErrorDelegate onSaveError)
            {
                Debug.Log("[SharedModel][StartBroadcast] file name " + metadata.fileName);
                if (null != modelBroadcaster)
                {
                    modelBroadcaster.StartSaveModelState(onSaveSuccess, onSaveError);
                }
            }

            /// <summary>
            /// A new downloader replaces any earlier one, so a retry starts from the new play
            /// event's data.
            /// </summary>
            internal void WaitForDownload(VRMeetingMultiplayerPlay3DModelEvent playEvent, string requestBy)
            {
                CurrentState = State.WaitForDownload;

                modelDownloader = new ModelDownloader(this, playEvent, requestBy);
                Open3DLoadingUI(requestBy, playEvent.position);
            }

            internal void WaitForUserConfirmDownload()
            {
                CurrentState = State.WaitForUserConfirmDownload;
            }

            /// <summary>
            /// An empty key keeps the previous message, which OnConfirmToLoad relies on when it
            /// puts a model back in the queue.
            /// </summary>
            internal void WaitForUserConfirmLoad(string errorMessageKey)
            {
                if (!String.IsNullOrEmpty(errorMessageKey))
                {
                    this.errorMessageKey = errorMessageKey;
                }

                CurrentState = State.WaitForUserConfirmLoad;
            }

            internal void StartDownload(DownloadSuccessDelegate onDownloadSuccess, DownloadErrorDelegate onDownloadError)
            {
                modelDownloader.StartDownload(onDownloadSuccess, onDownloadError);
            }

            public string errorMessageKey = string.Empty;
            internal void WaitForNotifyDownloadError(string errorMessageKey)
            {
                this.errorMessageKey = errorMessageKey;
                CurrentState = State.WaitForNotifyDownloadError;
            }

            /// <summary>
            /// The path is the downloaded file; the loader deletes it after a mesh load, on failure
            /// or on abort.
            /// </summary>
            internal void WaitForLoad(string workingPath)
            {
                CurrentState = State.WaitForLoad;
                modelLoader = new ModelLoader(workingPath, this);
            }

            internal void StartLoadObject(AssetBundleHelper abHelper, LoadSuccessDelegate onLoadSuccess, LoadErrorDelegate onLoadError)
            {
                CurrentState = State.Loading;
                modelLoader.LoadObject(abHelper, onLoadSuccess, onLoadError);
            }

            internal void StartLoadOriginalObject(LoadSuccessDelegate onLoadSuccess, LoadErrorDelegate onLoadError)
            {
                CurrentState = State.Loading;
                modelLoader.LoadOriginalObject(onLoadSuccess, onLoadError);
            }

            /// <summary>
            /// Registers the wrapper with the transform sync under the id string, passing whether
            /// this client owns it and whether there are no co-owners. For the owner it also sends
            /// share telemetry with the local and other model counts, which include this model
            /// because its state is already Using.
            /// </summary>
            internal void StartUseModel(GameObject model, bool isOwner)
            {
                this.model = model;
                CurrentState = State.Using;

                VRMeetingMultiplayerTransformSyncManager.instance.RegisterObject(ID.ToString(),
                    model, 
                    metadata.fileName, 
                    metadata.underFolder, 
                    metadata.fileName, 
                    metadata.isOriginalModel, 
                    isOwner, 
                    metadata.modelCoOwnerData.IsCoOwnerEmpty());
                Close3DLoadingUI();
                if (IsMine())
                {
                    int localObjectNumber = ModelViewingDevice.instance.GetUsingModelNumberByOwner(GetLocalPlayerID());
                    int otherObjectNumber = ModelViewingDevice.instance.GetUsingModelNumber() - localObjectNumber;
                    Debug.Log("[SharedModel][StartUseModel] Send telemetry, file type=" + metadata.fileType);
                    CommonComponent.EventBus.TriggerEvent(new VRMeeting.Events.UI.ShareFileEvent(metadata.fileType));
                    Debug.Log(string.Format("[SharedModel][StartUseModel] Send telemetry, localUserModelNumber={0}, otherUserModelNumber={1}", localObjectNumber, otherObjectNumber));
                    CommonComponent.EventBus.TriggerEvent(new TelemetryCurrent3DModelNumberEvent(localObjectNumber, otherObjectNumber));
                }
            }

            /// <summary>
            /// Cancels whatever step is running, destroys the model if it is in use and ends in
            /// Closed. It does not remove itself from sharedModels; callers do that.
            /// </summary>
            internal void Close()
            {
                Debug.Log("[SharedModel][Close]");
                CurrentState = State.Closing;
                Close3DLoadingUI();

                if (null != modelDownloader)
                {
                    modelDownloader.Cancel();
                }

                if (null != modelLoader)
                {
                    modelLoader.Abort();
                }

                if (null != Model)
                {
                    Destroy();
                }

                CurrentState = State.Closed;
            }

            /// <summary>
            /// The model is unregistered from sync, and an open context menu for it is toggled,
            /// before it is destroyed, so both still see a live object.
            /// </summary>
            private void Destroy()
            {
                if (VRMeetingMultiplayerTransformSyncManager.instance)
                {
                    VRMeetingMultiplayerTransformSyncManager.instance.UnregisterObject(ID.ToString());
                }

                if ( null != VRMeetingModelContextMenuManager.Instance)
                {
                    if ( VRMeetingModelContextMenuManager.Instance.IsContextMenuOpened(model) )
                    {
                        EventBus.TriggerEvent(new VRMeeting.Events.ContextMenu.ToggleModelContextMenuEvent(model));
                    }
                }
                
                GameObject.Destroy(model);
                model = null;
            }

            /// <summary>
            /// Only sends the close for this id to all network targets; the model itself is not
            /// closed here.
            /// </summary>
            internal void UnShare(bool immediately)
            {
                if (isUnshared)
                {
                    return;
                }

                if (IsMine())
                {
                    Debug.Log("[SharedModel][UnShare] Send telemetry, file type=" + metadata.fileType);
                    EventBus.TriggerEvent(new VRMeeting.Events.UI.UnShareFileEvent(metadata.fileType));
                }

                isUnshared = true;
                if (null != VRMeetingMultiplayerManager.instance)
                {
                    // for multiple models in OnUpdate() of this class
                    Debug.Log("[SharedModel][UnShare] for multiple models, id=" + id);
                    VRMeetingMultiplayerManager.instance.SendClose3DModelMessage(id, NetworkTargets.ALL, immediately);
                }
            }

            internal void RemoveBroadcaster()
            {
                modelBroadcaster = null;
            }

            internal void RemoveDownloader()
            {
                modelDownloader = null;
            }

            internal void RemoveLoader()
            {
                modelLoader = null;
            }

            /// <summary>
            /// Copies the source's raw model instead of downloading it. A source in transparent
            /// mode is switched to normal for the copy and back afterwards, so the copy starts
            /// normal and the source keeps its look. The copy's scale is reset to one, so
            /// PrepareModelControl normalizes it or applies this model's own init scale.
            /// </summary>
            internal void CloneModel(SharedModel source)
            {
                metadata.fileType = source.metadata.fileType;
                metadata.objectName = source.metadata.objectName;
                // Backup the raw model from source. (You can not Instantiate the instance of "Transparent Mode" model.)
                GameObject sourceRawModel = source.RawModel;

                bool isSourceInTransparentMode = false;
                ModelOutlineController[] sourceModelOutlineControllers = sourceRawModel.GetComponentsInChildren<ModelOutlineController>();

                if ( sourceModelOutlineControllers.Length > 0 )
                {
                    // The mode of the first outline controller stands for the whole model.
                    isSourceInTransparentMode = sourceModelOutlineControllers[0].IsTransparentMode;

                    if ( isSourceInTransparentMode )
                    {
                        // Always clone model with "Normal Mode"
                        foreach ( var modelOutlineController in sourceModelOutlineControllers )
                        {
                            modelOutlineController.SetNormalMode ();
                        }
                    }
                }
                
                GameObject clonedModel = Instantiate<GameObject>(sourceRawModel);
                // Instantiate appends (Clone) to the name; it is removed so the clone keeps the
                // source's name.
                clonedModel.name = clonedModel.name.Replace("(Clone)", "");
                clonedModel.transform.localScale = Vector3.one;
                ModelViewingDevice.instance.OnLoadSuccess(clonedModel, this);

                if ( isSourceInTransparentMode )
                {
                    // Set the "Transparent Mode" again Don't let source changed after clone.
                    foreach ( var modelOutlineController in sourceRawModel.GetComponentsInChildren<ModelOutlineController>() )
                    {
                        modelOutlineController.SetTransparentMode ();
                    }
                }
            }

            internal void WaitForClone()
            {
                CurrentState = State.WaitForClone;
            }

            /// <summary>
            /// Clones once the source is in use. It goes back to WaitForDownload when the source is
            /// dead or is itself waiting to clone, so two models never wait on each other; while
            /// the source is still downloading or loading, it keeps waiting.
            /// </summary>
            internal void TryToClone()
            {
                if (modelDownloader.sameSource != null)
                {
                    if (State.Using == modelDownloader.sameSource.CurrentState)
                    {
                        Debug.Log("[SharedModel][TryToClone] call CloneModel()");
                        CloneModel(modelDownloader.sameSource);
                        RemoveDownloader();
                    }
                    else if (!modelDownloader.sameSource.IsAlivedState || modelDownloader.sameSource.currentState == State.WaitForClone)
                    {
                        Debug.Log("[SharedModel][TryToClone] sameSource is not alive, back to WaitForDownload.");
                        modelDownloader.sameSource = null;
                        CurrentState = State.WaitForDownload;
                    }
                }
                else
                {
                    Debug.Log("[SharedModel][TryToClone] sameSource is null, back to WaitForDownload.");
                    CurrentState = State.WaitForDownload;
                }
            }

            internal void DeleteTempFile()
            {
                if (null != modelLoader)
                {
                    modelLoader.DeleteTempFile();
                }
            }

            /// <summary>
            /// Resumes the asset bundle load from the result stored before the user was asked.
            /// </summary>
            internal void OnLoadAssetbundleComplete()
            {
                modelLoader.OnLoadObjectComplete();
            }

            // The Co-owner data id needed when UnRequestControl.
            public void UpdateRequesterDataToServer(CallbackDefs.StringDelegate inCb, CallbackDefs.StringDelegate inErrCb)
            {
                // Uploads this model's co-owner list, with a model state built from its metadata,
                // under the room token. On success others are asked to refresh their model data,
                // then the callback runs.
                Debug.Log("[Request3DModelControlHandler][UpdateRequesterDataToServer][Enter]");
                VrMeetingWebServiceHelper tempWebHelper = new VrMeetingWebServiceHelper();
                UpdateContentRoomDataCoOwnerIds tempUrdCoOwnerIds = new UpdateContentRoomDataCoOwnerIds();

                tempUrdCoOwnerIds.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
                tempUrdCoOwnerIds.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                tempUrdCoOwnerIds.id = id;
                tempUrdCoOwnerIds.coOwnerIds = metadata.modelCoOwnerData.coOwnerIds;

                // The state is built with the local user as owner and without blob data.
                VRMeeting3DModelState modelState = new VRMeeting3DModelState(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                                                             metadata.fileName,
                                                                             metadata.underFolder,
                                                                             metadata.objectName,
                                                                             metadata.isOriginalModel,
                                                                             null,
                                                                             metadata.modelInitPosition);
                tempUrdCoOwnerIds.data = modelState.ToJsonString();

                tempWebHelper.UpdateContentRoomMultipleModelDataRequest(tempUrdCoOwnerIds,
                (inStr) =>
                {
                    Debug.Log("[Request3DModelControlHandler][UpdateRequesterDataToServer] UpdateContentWindowDataRequest complete");
                    VRMeetingMultiplayerManager.instance.SendAskToRefresh3DModelDataMessage();

                    if (inCb != null)
                    {
                        inCb(inStr);
                    }
                },
                (inErr) =>
                {
                    Debug.LogError("[Request3DModelControlHandler][UpdateRequesterDataToServer] inErr : " + inErr);

                    if (inErrCb != null)
                    {
                        inErrCb(inErr);
                    }
                });
                Debug.Log("[Request3DModelControlHandler][UpdateRequesterDataToServer][Leave]");
            }

            private VRMeeting.Gizmo3D.ModelControl modelControlRef;

            /// <summary>
            /// Use this instead of calling Model.GetComponent <ModelControl>() because the Model may destroyed
            /// </summary>
            public VRMeeting.Gizmo3D.ModelControl ModelControlRef
            {
                get
                {
                    // Cached after the first lookup that finds a model; while the model is not in
                    // use this gives null and nothing is cached.
                    if (null != modelControlRef)
                    {
                        return modelControlRef;
                    }

                    if (null == Model)
                    {
                        return null;
                    }

                    modelControlRef = Model.GetComponent<VRMeeting.Gizmo3D.ModelControl>();
                    return modelControlRef;
                }
            }
        }

        #region loading steps
        // #1 download step
        internal class ModelDownloader
        {
            internal SharedModel sharedModel;
            private VRMeetingMultiplayerPlay3DModelEvent playEvent;
            private string requestBy = string.Empty;
            /// <summary>
            /// Set by StartDownload when another live model has the same source; TryToClone then
            /// copies that model instead of downloading.
            /// </summary>
            internal SharedModel sameSource;
            private DownloadSuccessDelegate OnDownloadSuccess;
            private DownloadErrorDelegate OnDownloadError;
            /// <summary>
            /// Kept so that Cancel can stop the running request.
            /// </summary>
            private Coroutine currentDownloadingCoroutine;

            internal ModelDownloader(SharedModel sharedModel, VRMeetingMultiplayerPlay3DModelEvent playEvent, string requestBy)
            {
                this.sharedModel = sharedModel;
                this.playEvent = playEvent;
                this.requestBy = requestBy;
            }

            /// <summary>
            /// Copies the play event into the metadata, builds a landing path under
            /// persistentDataPath/temp, picks a URL, then either waits to clone a model of the same
            /// source or downloads. Without a URL the file comes from the sync web server with the
            /// room token; with a URL the content length is read first, so mobile can warn or
            /// refuse, and the timeout scales with size.
            /// </summary>
            internal void StartDownload(DownloadSuccessDelegate onDownloadSuccess, DownloadErrorDelegate onDownloadError)
            {
                Debug.Log("[ModelDownloader][StartDownload] file name " + playEvent.fileId);
                this.OnDownloadSuccess = onDownloadSuccess;
                this.OnDownloadError = onDownloadError;
                sharedModel.CurrentState = SharedModel.State.Downloading;

                // The play event overwrites the metadata, including the owner, so a local model
                // whose own play event comes back keeps the sender as owner.
                sharedModel.metadata.fileName = playEvent.fileId;
                sharedModel.metadata.underFolder = playEvent.underFolder;
                sharedModel.metadata.objectName = playEvent.objectName;
                sharedModel.metadata.modelControlOwner = playEvent.senderPlayerId;
                sharedModel.metadata.isOriginalModel = playEvent.isOriginalModel;
                sharedModel.metadata.modelInitPosition = playEvent.position;
                sharedModel.metadata.modelInitRotation = playEvent.rotation;
                sharedModel.metadata.modelInitScale = playEvent.scale;
                sharedModel.metadata.modelCoOwnerData.coOwnerIds = playEvent.coOwnerIds;
                sharedModel.metadata.isPublishedByRoomCreator = playEvent.isPublishedByRoomCreator;

                VRMeeting.Events.UI.FileOpUiEvents.DownloadFileBtnClickEvent pdata = new VRMeeting.Events.UI.FileOpUiEvents.DownloadFileBtnClickEvent();

                // Add the "platform" for the suffix of assetbundle
                var fileID = playEvent.isOriginalModel ? playEvent.fileId : GetProperFileID(playEvent.fileId);
                
                string landingFolder = Path.Combine(Application.persistentDataPath, "temp");
                // Example: file id chair.ab lands as persistentDataPath/temp/chair_windows.ab,
                // with slashes normalized.
                string landingName = PathProcess(Path.Combine(landingFolder, fileID));
                // An id containing ../, or a rooted path that Path.Combine takes as is, resolves
                // outside temp; such an id fails as a download error without a retry prompt.
                if (!IsPathInsideFolder(landingName, landingFolder))
                {
                    Debug.LogError("[ModelDownloader][StartDownload] landing path is outside the temp folder, file: " + fileID);
                    sharedModel.CurrentState = SharedModel.State.DownloadError;
                    sharedModel.Close3DLoadingUI();
                    OnDownloadError("STRING_DownloadFailed", false, sharedModel);
                    return;
                }
                // Create landing path if needed.
                Directory.CreateDirectory(Path.GetDirectoryName(landingName));

                pdata.landingPath = landingName;
                pdata.filename = fileID;
                pdata.underFolder = playEvent.underFolder;

                Debug.Log("landingName: " + landingName);

                // The as-cast gives null when the registered manager is of another type; the fast
                // area key is then left empty.
                VRMeetingWebRequestManager tempWebRequestManager = CommonComponent.ManagerComponent<WebRequestManager>.Instance as VRMeetingWebRequestManager;
                
                // For 3D model asset fast path request
                string fastRegionKey = string.Empty;
                string tempFastUrl = string.Empty;

                // 1. First: Check if the CDN url from event, use it if have.
                if (!string.IsNullOrEmpty(playEvent.cdnUrl))
                {
                    Debug.Log("[ModelViewingDevice][OnPlay3DModel] Got CDN URL, use it");
                    tempFastUrl = playEvent.cdnUrl;
                }
                else
                {
                    // 2. Check the url by fast area key.
                    if (null != tempWebRequestManager)
                    {
                        fastRegionKey = tempWebRequestManager.GetFastAreaKey();
                    }

                    // Area keys and URLs are parallel arrays: the URL at the index of the first
                    // key equal to the fast key, ignoring case, is used. Mismatched lengths or no
                    // fast key leave the URL empty, so the sync web server is used.
                    if ((!string.IsNullOrEmpty(fastRegionKey)) 
                        && playEvent.areaKeys != null 
                        && playEvent.urls != null 
                        && playEvent.areaKeys.Length == playEvent.urls.Length)
                    {
                        int idx = -1;
                        for (int k = 0; k < playEvent.areaKeys.Length; ++k)
                        {
                            if (playEvent.areaKeys[k].ToLower() == fastRegionKey.ToLower())
                            {
                                idx = k;
                                break;
                            }
                        }
                        if (idx >= 0)
                        {
                            tempFastUrl = playEvent.urls[idx];
                            Debug.Log("[ModelViewingDevice][OnPlay3DModel] The fast key is : " + fastRegionKey + " ,url : " + tempFastUrl);
                        }
                    }
                    else
                    {
                        Debug.LogError("[ModelViewingDevice][OnPlay3DModel] No data for area keys and URLs");
                    }
                }

                sharedModel.metadata.downloadFileID = fileID;
                sharedModel.metadata.downloadURL = tempFastUrl;

                // The same-source check runs after downloadURL and downloadFileID are set, since
                // IsSameFileSource compares exactly those.
                sameSource = ModelViewingDevice.instance.FindAlivedSameSourceModel(sharedModel);
                if (sameSource != null)
                {
                    Debug.Log("[ModelDownloader][StartDownload] find same model source, my id=" + sharedModel.ID + " sameSource id=" + sameSource.ID);
                    sharedModel.WaitForClone();
                    return;
                }

                // 2. Request to download an asset bundle file with token and file path(VrMeetingWebServiceHelper)
                VrMeetingWebServiceHelper tempWebHelper = new VrMeetingWebServiceHelper();
                if (string.IsNullOrEmpty(tempFastUrl))
                {
                    Debug.Log("[ModelViewingDevice][OnPlay3DModel] No blob URL, try to download from sync web server");

                    FileAndTokenData tempFileAndToken = new FileAndTokenData();
                    tempFileAndToken.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                    tempFileAndToken.filepath = fileID;
                    tempFileAndToken.underFolder = playEvent.underFolder;
                    Debug.Log("lpath: " + pdata.landingPath + " ,fname: " + pdata.filename);
                    Debug.Log("filepath: " + tempFileAndToken.filepath + ", under folder :" + tempFileAndToken.underFolder);
                    currentDownloadingCoroutine = tempWebHelper.DownloadFileWithTokenRequestEx(tempFileAndToken, pdata,
                                               new CallbackDefs.StringDelegate(OnDownloadFileComplete),
                                               new WebRequestDownloadComplete(OnWrDownloadComplete),
                                               new CallbackDefs.StringDelegate(OnDownloadFileError),
                                               180, true, new System.Action<float>(this.DownloadProgressCb));
                }
                else
                {
                    // The content length is read before every URL download; on mobile a warning
                    // needs ConfirmedToDownload, and an error fails without a retry prompt.
                    tempWebRequestManager.GetContentLength(
                        tempFastUrl,
                        (length) =>
                        {
                            bool nextStep = true;
                            if (IsMobilePlatform())
                            {
                                LimitationForMobile.Limitation result = LimitationForMobile.CheckFileSize(length);
                                if (LimitationForMobile.Limitation.Warning == result)
                                {
                                    nextStep = sharedModel.ConfirmedToDownload;
                                    if (!nextStep)
                                    {
                                        Debug.Log("[ModelViewingDevice][OnPlay3DModel] model file size warning, file: " + pdata.filename);
                                        // The model waits for the dialog; a confirm there sends it
                                        // back to WaitForDownload for a fresh StartDownload.
                                        sharedModel.WaitForUserConfirmDownload();
                                    }
                                }
                                else if (LimitationForMobile.Limitation.Error == result)
                                {
                                    Debug.Log("[ModelViewingDevice][OnPlay3DModel] model file size error, file: " + pdata.filename);
                                    nextStep = false;
                                    sharedModel.Close3DLoadingUI();
                                    sharedModel.CurrentState = SharedModel.State.DownloadError;
                                    // askRetryDownload is false, so the memory-limit message goes
                                    // straight to the UI without a retry dialog.
                                    OnDownloadError("STRING_MemoryLimit", false, sharedModel);
                                }
                            }

                            if (nextStep)
                            {
                                // The timeout is length / 50 / 1024, at least 60: a 10 MB file
                                // gives 204, and a 1 MB file gives 60.
                                currentDownloadingCoroutine = tempWebHelper.DownloadFromUrl(tempFastUrl, pdata,
                                    new CallbackDefs.StringDelegate(OnDownloadFileComplete),
                                    new WebRequestDownloadComplete(OnWrDownloadComplete),
                                    new CallbackDefs.StringDelegate(OnDownloadFileError),
                                    Mathf.Max(60, (int)(length / 50f / 1024)),
                                    true, new System.Action<float>(this.DownloadProgressCb));
                            }
                        });
                }
            }

            /// <summary>
            /// Stops a running request and closes the board. The model is left in CancelDownload,
            /// which Close later changes to Closed.
            /// </summary>
            public void Cancel()
            {
                Debug.Log("[ModelDownloader][Cancel] filename=" + sharedModel.metadata.fileName);
                sharedModel.CurrentState = SharedModel.State.CancelDownload;
                if (null != currentDownloadingCoroutine)
                {
                    VrMeetingWebServiceHelper tempWebHelper = new VrMeetingWebServiceHelper();
                    tempWebHelper.CancelDownloadImmediately(currentDownloadingCoroutine);
                    currentDownloadingCoroutine = null;
                }
                sharedModel.Close3DLoadingUI();
            }

            /// <summary>
            /// Only logs; the landed file is handled in OnWrDownloadComplete.
            /// </summary>
            private void OnDownloadFileComplete(string msg)
            {
                Debug.Log("[ModelDownloader][OnDownloadFileComplete] msg=" + msg);
            }

            private void DownloadProgressCb(float inProg)
            {
                sharedModel.ChangeProgress(inProg);
            }

            // triggered if the download completed
            private void OnWrDownloadComplete(byte[] inData, string inLandingPath)
            {
                sharedModel.CurrentState = SharedModel.State.Downloaded;
                // Cleared so that a later Cancel does not try to stop a finished request.
                currentDownloadingCoroutine = null;
                OnDownloadSuccess(inData, inLandingPath, sharedModel);
            }

            // triggered if the download failed
            private void OnDownloadFileError(string msg)
            {
                Debug.LogError("[ModelDownloader][OnDownloadFileError] msg: " + msg);
                sharedModel.CurrentState = SharedModel.State.DownloadError;
                // A network failure always offers a retry.
                sharedModel.Close3DLoadingUI();
                OnDownloadError(msg, true, sharedModel);
            }
        }

        // #2 load asset bundle
        internal class ModelLoader
        {
            private LoadSuccessDelegate OnLoadSuccess;
            private LoadErrorDelegate OnLoadError;
            internal SharedModel sharedModel;
            internal GameObject currentModel;
            /// <summary>
            /// The loader thread for mesh files, kept so that Abort can end it.
            /// </summary>
            private System.Threading.Thread thread;
            /// <summary>
            /// The asset bundle result saved when the user must confirm; OnLoadObjectComplete()
            /// replays it.
            /// </summary>
            private AssetBundleTool.ABLoadCompleteStatus aBLoadCompleteStatus;

            private string workingPath = string.Empty;

            internal ModelLoader(string workingPath, SharedModel sharedModel)
            {
                this.workingPath = workingPath;
                this.sharedModel = sharedModel;
            }

            /// <summary>
            /// Marks AbortLoad, stops the load thread, drops the saved bundle object and deletes
            /// the temp file.
            /// </summary>
            public void Abort()
            {
                sharedModel.CurrentState = SharedModel.State.AbortLoad;

                if (null != thread)
                {
                    thread.Abort();
                    thread = null;
                }

                aBLoadCompleteStatus.assetGameObjectObject = null;
                DeleteTempFile();
            }

            /// <summary>
            /// The memory check counts 1.5 times the bundle file size; the bundle loader then calls
            /// OnLoadObjectComplete with its status.
            /// </summary>
            internal void LoadObject(AssetBundleHelper abHelper, LoadSuccessDelegate onLoadSuccess, LoadErrorDelegate onLoadError)
            {
                this.OnLoadSuccess = onLoadSuccess;
                this.OnLoadError = onLoadError;
                sharedModel.CurrentState = SharedModel.State.Loading;

                CheckOutOfMemoryBeforeLoadModel(workingPath, 1.5f);
                abHelper.LoadBundle(workingPath, sharedModel.metadata.underFolder, sharedModel.metadata.objectName, OnLoadObjectComplete);
            }

            internal void OnLoadObjectComplete()
            {
                OnLoadObjectComplete(aBLoadCompleteStatus);
            }

            /// <summary>
            /// Checks a loaded bundle before instantiating it: the estimated texture memory against
            /// 85% of graphics memory, then, on mobile and before confirmation, the face count and
            /// texture size. A warning stores the status and waits for the user; an error fails the
            /// load.
            /// </summary>
            internal void OnLoadObjectComplete(AssetBundleTool.ABLoadCompleteStatus loadCompleteStatus)
            {
                sharedModel.metadata.fileType = FileType.AssetBundle;
                if (loadCompleteStatus.isSuccess && loadCompleteStatus.assetGameObjectObject != null)
                {
                    RemoveAssetbundlePlatformSuffix(ref sharedModel.metadata.fileName);

                    List<Texture> textureList = new List<Texture>();
                    GetAllTexturesOfObject(loadCompleteStatus.assetGameObjectObject, textureList);

                    int totalSizeInBytes = 0;
                    foreach (Texture tmp in textureList)
                    {
                        int sizeInBytes = GetTextureSizeInBytes(tmp);
                        totalSizeInBytes += sizeInBytes;
                    }

                    int sizeInMegaBytes = totalSizeInBytes / 1048576;
                    Debug.Log(sharedModel.metadata.fileName + " total texture size=" + sizeInMegaBytes + "MB");

                    // Example: with 4096 MB of graphics memory the limit is 3481.6 MB; 3000 MB
                    // already in use plus 600 MB of textures is 3600 MB, so the load fails.
                    float graphicsMemoryRetioAllow = SystemInfo.graphicsMemorySize * 0.85f;
                    float graphicsMemoryExpected = ((long)Texture.currentTextureMemory + totalSizeInBytes) / 1048576.0f;
                    if (graphicsMemoryExpected >= graphicsMemoryRetioAllow)
                    {
                        Debug.LogError("[ModelLoader][OnLoadObjectComplete] out of graphics memory error, file: " + sharedModel.metadata.fileName);
                        sharedModel.CurrentState = SharedModel.State.LoadError;
                        OnLoadError("STRING_3DModelOutOfMemory", sharedModel);
                        return;
                    }

                    if (IsMobilePlatform())
                    {
                        // Confirming either warning sets ConfirmedToLoad, which skips both checks
                        // when the stored status is replayed.
                        if (!sharedModel.ConfirmedToLoad)
                        {
                            LimitationForMobile.Limitation result = LimitationForMobile.CheckFaceCount(loadCompleteStatus.faceCount);
                            if (LimitationForMobile.Limitation.Error == result)
                            {
                                Debug.LogError("[ModelLoader][OnLoadObjectComplete] too many polygon error.");
                                sharedModel.CurrentState = SharedModel.State.LoadError;
                                OnLoadError("STRING_TooManyPolygons", sharedModel);
                                return;
                            }
                            else if (LimitationForMobile.Limitation.Warning == result)
                            {
                                Debug.LogError("[ModelLoader][OnLoadObjectComplete] too many polygon warning.");
                                this.aBLoadCompleteStatus = loadCompleteStatus;
                                sharedModel.WaitForUserConfirmLoad("STRING_3DModelFaceCountWarning");
                                return;
                            }

                            result = LimitationForMobile.CheckTextureSizeInMB(totalSizeInBytes);
                            if (LimitationForMobile.Limitation.Error == result)
                            {
                                Debug.LogError("[ModelLoader][OnLoadObjectComplete] too many texture error, file: " + sharedModel.metadata.fileName);
                                DumpTextures(textureList);
                                sharedModel.CurrentState = SharedModel.State.LoadError;
                                OnLoadError("STRING_MemoryLimit", sharedModel);
                                return;
                            }
                            else if (LimitationForMobile.Limitation.Warning == result)
                            {
                                Debug.LogError("[ModelLoader][OnLoadObjectComplete] too many texture warning, file: " + sharedModel.metadata.fileName);
                                DumpTextures(textureList);
                                this.aBLoadCompleteStatus = loadCompleteStatus;
                                sharedModel.WaitForUserConfirmLoad("STRING_3DModelTextureSizeWarning");
                                return;
                            }
                        }
                    }

                    // Instantiated without a parent and renamed to the bundle's main object name.
                    currentModel = GameObject.Instantiate(loadCompleteStatus.assetGameObjectObject, null);
                    currentModel.name = loadCompleteStatus.assetBundleMainObjectName;
                    OnLoadSuccess(currentModel, sharedModel);
                }
                else
                {
                    Debug.LogError("asset bundle load fail");
                    sharedModel.CurrentState = SharedModel.State.LoadError;
                    OnLoadError("STRING_LoadFailed", sharedModel);
                }
            }

            internal void DeleteTempFile()
            {
                if (!String.IsNullOrEmpty(workingPath) && File.Exists(workingPath))
                {
                    Debug.Log("[ModelLoader][DeleteTempFile] file: " + workingPath);
                    File.Delete(workingPath);
                }
            }

            /// <summary>
            /// Loads an .obj, .fbx, .gltf or .glb file, or a .zip holding one, on a loader thread.
            /// On mobile before confirmation the face and texture limits throw from inside the
            /// loader. Texture resolution is limited to 2048 on mobile and set to 0 elsewhere.
            /// </summary>
            internal void LoadOriginalObject(LoadSuccessDelegate onLoadSuccess, LoadErrorDelegate onLoadError)
            {
                this.OnLoadSuccess = onLoadSuccess;
                this.OnLoadError = onLoadError;

                // Mesh files get a memory estimate of four times their size.
                CheckOutOfMemoryBeforeLoadModel(workingPath, 4);

                string fileExtension;
                using (AssetLoaderAsync assetLoader = new AssetLoaderAsync())
                {
                    // Limit texture resolution if loading models has strict limitation.
                    if (IsMobilePlatform() && !sharedModel.ConfirmedToLoad)
                    {
                        assetLoader.verifyFaceLimitCallback = LimitationForMobile.VerifyFaceLimit;
                        assetLoader.verifyTextureLimitCallback = LimitationForMobile.VerifyTextureLimit;
                    }
                    AssetLoaderOptions assetLoaderOptions = AssetLoaderOptions.CreateInstance();
                    assetLoaderOptions.CombineMeshes = false;
                    assetLoaderOptions.DontLoadCameras = true;
                    assetLoaderOptions.DontLoadLights = true;
                    assetLoaderOptions.AddAssetUnloader = true;
                    assetLoaderOptions.DisableAlphaMaterials = true;
                    assetLoaderOptions.ApplyDisplacementTexture = false;
                    assetLoaderOptions.ApplyEmissionTexture = true;
                    assetLoaderOptions.ApplyMetallicTexture = false;
                    assetLoaderOptions.ApplySpecularTexture = false;
                    assetLoaderOptions.ApplyOcclusionTexture = false;
                    assetLoaderOptions.textureResolutionLimit = IsMobilePlatform() ? 2048 : 0; 

                    fileExtension = FileUtils.GetFileExtension(workingPath).ToLowerInvariant();
                    // For a zip the real model extension is known only after unpacking, so the
                    // callback reads it from the loader.
                    if (fileExtension == ".zip")
                    {
                        thread = assetLoader.LoadFromFileWithTextures(workingPath, assetLoaderOptions, null, (loadedGameObject) =>
                        {
                            fileExtension = assetLoader.fileExtension.ToLowerInvariant();
                            OnAssetLoaded(assetLoader, fileExtension, loadedGameObject);
                        }, null, null, (ex) =>
                            {
                                HandleLoadModelExceptions(ex);
                            }
                        );
                        return;
                    }

                    thread = assetLoader.LoadFromFile(workingPath, assetLoaderOptions, null, (loadedGameObject) =>
                    {
                        OnAssetLoaded(assetLoader, fileExtension, loadedGameObject);
                    }, null, null, (ex) =>
                        {
                            HandleLoadModelExceptions(ex);
                        }
                    );
                }
            }

            /// <summary>
            /// Sets the file type from the extension, then ends the load: an object without mesh
            /// data, or no object at all, fails as no model, and any other object is put into use.
            /// </summary>
            private void OnAssetLoaded(AssetLoaderAsync assetLoader, string fileExtension, GameObject loadedGameObject)
            {
                if (".obj" == fileExtension)
                {
                    sharedModel.metadata.fileType = FileType.Model_Obj;
                }
                else if (".fbx" == fileExtension)
                {
                    sharedModel.metadata.fileType = FileType.Model_Fbx;
                }
                else if (".gltf" == fileExtension)
                {
                    sharedModel.metadata.fileType = FileType.Model_glTF;
                }
                else if (".glb" == fileExtension)
                {
                    sharedModel.metadata.fileType = FileType.Model_glTF;
                }

                // For the loader's error object both branches below are skipped, so nothing is
                // reported here and only Dispose runs.
                bool hasErrorObject = (loadedGameObject == AssetLoaderBase.errorObject);
                if (hasErrorObject)
                {
                    loadedGameObject = null;
                }

                if (loadedGameObject != null)
                {
                    DeleteTempFile();
                    if (assetLoader.MeshData == null || assetLoader.MeshData.Length == 0)
                    {
                        Debug.Log("[ModelViewingDevice][LoadOriginalObject][NoMeshData]");
                        Destroy(loadedGameObject);
                        loadedGameObject = null;
                        assetLoader.Dispose();

                        sharedModel.CurrentState = SharedModel.State.LoadError;
                        OnLoadError("STRING_NoModel", sharedModel);
                        return;
                    }
                    else
                    {
                        currentModel = loadedGameObject;
                        OnLoadSuccess(currentModel, sharedModel);
                    }
                }
                else if (!hasErrorObject)
                {
                    DeleteTempFile();
                    Debug.LogError("[LoadOriginalObject] no model");
                    sharedModel.CurrentState = SharedModel.State.LoadError;
                    OnLoadError("STRING_NoModel", sharedModel);
                }

                assetLoader.Dispose();
            }

            /// <summary>
            /// Maps loader exceptions to message keys. For oversized textures or faces,
            /// CheckTextureSize or CheckFaceCount decides: a warning asks the user and returns
            /// early, an error fails the load. Every failure deletes the temp file before it is
            /// reported.
            /// </summary>
            private void HandleLoadModelExceptions(System.Exception e)
            {
                sharedModel.CurrentState = SharedModel.State.LoadError;
                string errorStr = string.Empty;

                if (e is StackOverflowException)
                {
                    Debug.LogError("[HandleLoadModelExceptions] memory limit " + e);
                    errorStr = "STRING_MemoryLimit";
                }
                if (e is OutOfMemoryException)
                {
                    Debug.LogError("[HandleLoadModelExceptions] out of memory" + e);
                    errorStr = "STRING_3DModelOutOfMemory";
                }
                else if (e is TextureSizeExceedException)
                {
                    Debug.LogError("[HandleLoadModelExceptions] large texture " + e);
                    LimitationForMobile.Limitation result = LimitationForMobile.CheckTextureSize((e as TextureSizeExceedException).sizeInBytes);
                    if (LimitationForMobile.Limitation.Warning == result)
                    {
                        // The temp file is kept, so the load can run again after the user
                        // confirms.
                        sharedModel.WaitForUserConfirmLoad("STRING_3DModelTextureSizeWarning");
                        return;
                    }
                    else if (LimitationForMobile.Limitation.Error == result)
                    {
                        errorStr = "STRING_LargeTexture";
                    }
                }
                else if (e is IndexOutOfRangeException)
                {
                    Debug.LogError("[HandleLoadModelExceptions] large texture " + e);
                    errorStr = "STRING_LargeTexture";
                }
                else if (e is MissingFieldException)
                {
                    Debug.LogError("[HandleLoadModelExceptions] uncompress zip failed " + e);
                    errorStr = "STRING_UnZipFailed";
                }
                else if (e is TooManyPolygonsException)
                {
                    Debug.LogError("[HandleLoadModelExceptions] too many polygons " + e);
                    LimitationForMobile.Limitation result = LimitationForMobile.CheckFaceCount((e as TooManyPolygonsException).numFaces);
                    if (LimitationForMobile.Limitation.Warning == result)
                    {
                        sharedModel.WaitForUserConfirmLoad("STRING_3DModelFaceCountWarning");
                        return;
                    }
                    else if (LimitationForMobile.Limitation.Error == result)
                    {
                        errorStr = "STRING_TooManyPolygons";
                    }
                }
                else if (e is TriLib.LoadFailedException)
                {
                    Debug.LogError("[HandleLoadModelExceptions] load model failed " + e);
                    TriLib.LoadFailedException lfe = e as TriLib.LoadFailedException;
                    switch (lfe.reason)
                    {
                        case TriLib.LoadFailedException.Reason.GltfBufferCompression:
                            errorStr = "STRING_gltfNotSupportedCompression";
                            break;
                        case TriLib.LoadFailedException.Reason.TiffParsing:
                            errorStr = "STRING_NotSupportedTiffTextureFile";
                            break;
                        default:
                            errorStr = "STRING_NoModel";
                            break;
                    }
                }
                else
                {
                    Debug.LogError("[HandleLoadModelExceptions] object null or zip broken " + e);
                    errorStr = "STRING_NoModel";
                }

                DeleteTempFile();
                OnLoadError(errorStr, sharedModel);
            }
        }
        #endregion

        /// <summary>
        /// Saves a locally picked model's state (owner, file, folder, object name, blob data,
        /// position) to the room on the server, then reads back the id the server assigned and
        /// tells the others to play the model.
        /// </summary>
        internal class ModelBroadcaster
        {
            internal SharedModel sharedModel;
            private VRMeeting.Events.UI.FileOpUiEvents.FileBlobInfoData blobData;
            private SaveSuccessDelegate onSaveSuccess;
            private SaveErrorDelegate onSaveError;


            internal ModelBroadcaster(SharedModel sharedModel, VRMeeting.Events.UI.FileOpUiEvents.FileBlobInfoData blobData)
            {
                this.sharedModel = sharedModel;
                this.blobData = blobData;
            }

            internal void StartSaveModelState(SaveSuccessDelegate onSaveSuccess, SaveErrorDelegate onSaveError)
            {
                sharedModel.CurrentState = SharedModel.State.Saving;
                this.onSaveSuccess = onSaveSuccess;
                this.onSaveError = onSaveError;

                if (null != VRMeetingMultiplayerManager.instance)
                {
                    Debug.Log("[SharedModel][StartSaveModelState] Save file name: " + sharedModel.metadata.fileName +
                              ", folder : " + sharedModel.metadata.underFolder + ", modelIdInBundle: " +
                              sharedModel.metadata.objectName);
                    VRMeeting3DModelState modelState = new VRMeeting3DModelState(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                                                                  sharedModel.metadata.fileName,
                                                                  sharedModel.metadata.underFolder,
                                                                  sharedModel.metadata.objectName,
                                                                  sharedModel.metadata.isOriginalModel,
                                                                  blobData,
                                                                  sharedModel.metadata.modelInitPosition);
                    VrMeetingWebServiceHelper tempWebHelper = new VrMeetingWebServiceHelper();
                    UpdateContentRoomData ucrdbData = new UpdateContentRoomData();
                    ucrdbData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
                    ucrdbData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                    ucrdbData.data = modelState.ToJsonString();

                    Debug.Log("[ModelBroadcaster][StartSaveModelState] call AddContentRoomMultipleModelDataRequest()");
                    // Success and failure both come back through this class, which sets the state
                    // before calling the device.
                    tempWebHelper.AddContentRoomMultipleModelDataRequest(ucrdbData, OnSaveSuccessForMultipleModel, OnSaveError);
                }
            }


            /// <summary>
            /// The first entry of data.models in the response is taken as this model: its id
            /// becomes the model's ID and its data is sent on as the play message.
            /// </summary>
            private void OnSaveSuccessForMultipleModel(string inData)
            {
                Debug.Log("[ModelBroadcaster][OnSaveSuccessForMultipleModel] inData=" + inData);
                sharedModel.CurrentState = SharedModel.State.Saved;

                VRMeeting.Events.RoomDataEvents.RequestRoomDataEvent rrde = JsonUtility.FromJson<VRMeeting.Events.RoomDataEvents.RequestRoomDataEvent>(inData);
                JSONObject jsonO = new JSONObject(rrde.data);
                object obj = jsonO.GetField("models").list[0];

                string modelJO = obj.ToString();
                UpdateOrRemoveContentRoomModelInput model2Change = JsonUtility.FromJson<UpdateOrRemoveContentRoomModelInput>(modelJO);
                sharedModel.ID = model2Change.id;

                VRMeeting3DModelState updatedModelState = new VRMeeting3DModelState();
                updatedModelState.FromJson(model2Change.data);

                // send message to others
                SendPlay3DModelMessage(updatedModelState);

                if (onSaveSuccess != null)
                {
                    onSaveSuccess(sharedModel);
                }
            }

            /// <summary>
            /// Copies the blob locations and URLs into two parallel arrays, the shape StartDownload
            /// later matches area keys against.
            /// </summary>
            private void SendPlay3DModelMessage(VRMeeting3DModelState modelState)
            {
                string[] blobLocations = null;
                string[] blobURLs = null;

                if (modelState.AssetBundleBlobInfo != null && modelState.AssetBundleBlobInfo.blobServiceURL != null)
                {
                    blobLocations = new string[modelState.AssetBundleBlobInfo.blobServiceURL.Length];
                    blobURLs = new string[modelState.AssetBundleBlobInfo.blobServiceURL.Length];

                    for (int i = 0; i < modelState.AssetBundleBlobInfo.blobServiceURL.Length; ++i)
                    {
                        blobLocations[i] = modelState.AssetBundleBlobInfo.blobServiceURL[i].location;
                        blobURLs[i] = modelState.AssetBundleBlobInfo.blobServiceURL[i].url;
                    }
                }

                if (null != VRMeetingMultiplayerManager.instance)
                {
                    // The file id is passed both as the file and as the object name.
                    VRMeetingMultiplayerManager.instance.SendPlay3DModelMessage(modelState.AssetBundleFileId,
                                                                 modelState.AssetBundleFileFolder,
                                                                 modelState.AssetBundleFileId,
                                                                 modelState.IsOriginalModel,
                                                                 blobLocations,
                                                                 blobURLs);
                }
            }

            private void OnSaveError(string inData)
            {
                Debug.LogError("[ModelBroadcaster][OnSaveError] save model error " + sharedModel.metadata.fileName);
                sharedModel.CurrentState = SharedModel.State.SaveError;

                if (onSaveError != null)
                {
                    onSaveError(inData, sharedModel);
                }
            }
        }

        // Model attribute
        internal class ModelMetadata
        {
            internal string modelControlOwner = string.Empty;
            internal ModelCoOwnerData modelCoOwnerData = new ModelCoOwnerData();
            internal bool isPublishedByRoomCreator = false;

            internal string fileName = string.Empty;
            internal string underFolder = string.Empty;
            internal string objectName = string.Empty;
            internal bool isOriginalModel = false;
            /// <summary>
            /// The default position is one unit up, used when nothing else sets it.
            /// </summary>
            internal Vector3 modelInitPosition = Vector3.up;
            internal Quaternion modelInitRotation = Quaternion.identity;
            /// <summary>
            /// A scale of one means no stored user scale; PrepareModelControl normalizes the size
            /// in that case.
            /// </summary>
            internal Vector3 modelInitScale = Vector3.one;
            internal FileType fileType = FileType.Unknown;

            // DownloadFileBtnClickEvent needs these, might consider combining together
            internal string downloadFileID = string.Empty;
            internal string downloadURL = string.Empty;

            /// <summary>
            /// Two models share a source when both have the same non-empty download URL, or the
            /// same non-empty file id from the same owner. Example: two plays of chair_windows.ab
            /// from one owner without URLs match, while from different owners they do not.
            /// </summary>
            internal bool IsSameFileSource(ModelMetadata other)
            {
                if (!String.IsNullOrEmpty(downloadURL) && other.downloadURL == downloadURL)
                {
                    return true;
                }
                if (!String.IsNullOrEmpty(downloadFileID) && other.downloadFileID == downloadFileID && other.modelControlOwner == modelControlOwner)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Handles control requests between a model's owner and others. The owner accepts one
        /// co-owner at a time, other clients record who is requesting, and every change raises
        /// ModelRequestControlStatusChangedEvent for that model id.
        /// </summary>
        internal class Request3DModelControlHandler
        {
            private ModelViewingDevice deviceRef;
            public void SetDevice(ModelViewingDevice inDevice)
            {
                deviceRef = inDevice;
            }

            public void ListenEvents()
            {
                Debug.Log("[Request3DModelControlHandler][ListenEvents][Enter]");
                EventBus.StartListeningEvent<VRMeetingMultiplayerRequestControl3DModelEvent>(OnVRMeetingMultiplayerRequestControl3DModelEvent);
                EventBus.StartListeningEvent<VRMeetingMultiplayerAcceptRequestControl3dModelEvent>(OnVRMeetingMultiplayerAcceptRequestControl3dModelEvent);
                EventBus.StartListeningEvent<VRMeetingMultiplayerRejectRequestControl3DModelEvent>(OnVRMeetingMultiplayerRejecRequestControl3dModelEvent);
                EventBus.StartListeningEvent<VRMeetingMultiplayerUnRequestControl3DModelEvent>(OnVRMeetingMultiplayerUnRequestControl3DModelEvent);
                EventBus.StartListeningEvent<VRMeetingMultiplayerCancelRequestControl3DModelEvent>(OnVRMeetingMultiplayerCancelRequestControl3DModelEvent);
                EventBus.StartListeningEvent<VRMeetingMultiplayerUnderRequestingControl3DModelEvent>(OnVRMeetingMultiplayerUnderRequestingControl3DModelEvent);

                Debug.Log("[Request3DModelControlHandler][ListenEvents][Leave]");
            }

            public void UnListenEvents()
            {
                Debug.Log("[Request3DModelControlHandler][UnListenEvents][Enter]");

                EventBus.StopListeningEvent<VRMeetingMultiplayerRequestControl3DModelEvent>(OnVRMeetingMultiplayerRequestControl3DModelEvent);
                EventBus.StopListeningEvent<VRMeetingMultiplayerAcceptRequestControl3dModelEvent>(OnVRMeetingMultiplayerAcceptRequestControl3dModelEvent);
                EventBus.StopListeningEvent<VRMeetingMultiplayerRejectRequestControl3DModelEvent>(OnVRMeetingMultiplayerRejecRequestControl3dModelEvent);
                EventBus.StopListeningEvent<VRMeetingMultiplayerUnRequestControl3DModelEvent>(OnVRMeetingMultiplayerUnRequestControl3DModelEvent);
                EventBus.StopListeningEvent<VRMeetingMultiplayerCancelRequestControl3DModelEvent>(OnVRMeetingMultiplayerCancelRequestControl3DModelEvent);
                EventBus.StopListeningEvent<VRMeetingMultiplayerUnderRequestingControl3DModelEvent>(OnVRMeetingMultiplayerUnderRequestingControl3DModelEvent);

                Debug.Log("[Request3DModelControlHandler][UnListenEvents][Leave]");
            }

            /// <summary>
            /// Overwrites the co-owner list and the creator flag from the play event, clears any
            /// pending request and waiting UI, tells the transform sync whether co-owners remain,
            /// and closes an open context menu for the model. An unknown id, including 0, changes
            /// nothing.
            /// </summary>
            public void UpdateCoOwnerFromPlayEvent(long modelId, string coOwnerIds, bool isPublishedByRoomCreator)
            {
                Debug.Log("[Request3DModelControlHandler][UpdateCoOwnerFromPlayEvent][Enter] modelId: " + modelId);

                SharedModel tempSharedModel = deviceRef.FindSharedModel(modelId);

                if (tempSharedModel != null)
                {
                    Debug.Log("[Request3DModelControlHandler][UpdateCoOwnerFromPlayEvent] coOwnerIds: " + coOwnerIds +
                              " isPublishedByRoomCreator: " + isPublishedByRoomCreator);

                    // update cashed flags
                    tempSharedModel.metadata.isPublishedByRoomCreator = isPublishedByRoomCreator;
                    tempSharedModel.metadata.modelCoOwnerData.coOwnerIds = coOwnerIds;

                    // reset UI
                    ShowWaitingRequestControlUi(false, tempSharedModel);

                    // send data to ModelControl
                    tempSharedModel.metadata.modelCoOwnerData.requestingUser = string.Empty;
                    CommonComponent.EventBus.TriggerEvent ( new ModelRequestControlStatusChangedEvent ( tempSharedModel.ID ) );

                    // Trigger by RemoveCoOwnerData
                    // Clear remote transform requester data
                    if ( null != VRMeetingMultiplayerTransformSyncManager.instance )
                    {
                        VRMeetingMultiplayerTransformSyncManager.instance.UpdateCoOwner ( modelId.ToString () , tempSharedModel.metadata.modelCoOwnerData.IsCoOwnerEmpty () );
                    }
                    
                    // Trigger by SetModelCoOwnerAndResetTransf
                    // Close Model context menu due to can't request,
                    // if the last co-owner leave, CoOwnerData will be set empty.
                    if ( null != VRMeetingModelContextMenuManager.Instance
                      && null != tempSharedModel.Model
                      && VRMeetingModelContextMenuManager.Instance.IsContextMenuOpened ( tempSharedModel.Model ) )
                    {
                        EventBus.TriggerEvent ( new ToggleModelContextMenuEvent ( tempSharedModel.Model ) );
                    }
                }

                Debug.Log("[Request3DModelControlHandler][UpdateCoOwnerFromPlayEvent][Leave] modelId: " + modelId);
            }


            /// <summary>
            /// As owner with no co-owner and an online requester: reject with NotAllow when the
            /// setting forbids requests, answer under-requesting when a prompt is already shown,
            /// otherwise show the prompt. As owner with a co-owner, other requesters are rejected
            /// with hasOtherCoOwner. A client that does not own the model records the requester. An
            /// unknown model is rejected with an empty owner.
            /// </summary>
            private void OnVRMeetingMultiplayerRequestControl3DModelEvent(VRMeetingMultiplayerRequestControl3DModelEvent inEvent)
            {
                Debug.Log("[Request3DModelControlHandler][OnVRMeetingMultiplayerRequestControl3DModelEvent][Enter]");

                if (inEvent != null)
                {
                    SharedModel tempSharedModel = deviceRef.FindSharedModel(inEvent.modelId);

                    if (tempSharedModel != null)
                    {
                        if (tempSharedModel.metadata.modelControlOwner == VRMeetingDataManager.instance.UsersData.Me.Profile.Id)
                        {
                            // if no co owner, I will edit this 3D model only.
                            if (tempSharedModel.metadata.modelCoOwnerData.IsCoOwnerEmpty())
                            {
                                Debug.Log("[Request3DModelControlHandler][OnVRMeetingMultiplayerRequestControl3DModelEvent] I am the owner, and no co-owner now, show UI to select accept or reject");

                                // Find the requester
                                User requester = VRMeetingDataManager.instance.UsersData.GetOnlineUser(inEvent.requesterId);
                                if (requester != null)
                                {
                                    // Check setting
                                    bool tempAllowPermissionRequest = PDSSettingsUtils.GetAllowPermissionRequest();
                                    // The setting is read at request time, so a change applies to
                                    // the next request.
                                    if (!tempAllowPermissionRequest)
                                    {
                                        VRMeetingMultiplayerManager.instance.Send3DModelRejectRequestControlMessage(inEvent.modelId,
                                                                                tempSharedModel.metadata.modelControlOwner,
                                                                                inEvent.requesterId,
                                                                                "NotAllow");
                                        Debug.Log("[Request3DModelControlHandler][OnVRMeetingMultiplayerRequestControl3DModelEvent][Leave] tempAllowPermissionRequest : " + tempAllowPermissionRequest);
                                        return;
                                    }

                                    if (null == tempSharedModel.ModelControlRef)
                                    {
                                        Debug.LogError("[Request3DModelControlHandler][OnVRMeetingMultiplayerRequestControl3DModelEvent] ModelControl not found! " +
                                                       "modelID: " + tempSharedModel.ID);
                                    }
                                    else if (tempSharedModel.ModelControlRef.IsRequestControlUiShowing())
                                    {
                                        Debug.LogError("[Request3DModelControlHandler][OnVRMeetingMultiplayerRequestControl3DModelEvent] Already showing the request control UI, igore the following request");
                                        // Only one prompt at a time: the later requester is told
                                        // the model is already being requested.
                                        VRMeetingMultiplayerManager.instance.SendUnderRequestingControl3DModelMessage(tempSharedModel.ID, inEvent.requesterId);
                                    }
                                    else
                                    {
                                        // show the request control ui by tempSharedModel.ID and requester (details as above)
                                        tempSharedModel.ModelControlRef.ShowSomeoneRequestControlUi(true, requester.Profile.Id);
                                    }
                                }
                                else
                                {
                                    Debug.LogError("[Request3DModelControlHandler][OnVRMeetingMultiplayerRequestControl3DModelEvent] Unable to find the user data of the requester, id : " + inEvent.requesterId);
                                }
                            }
                            else
                            {
                                Debug.Log("[Request3DModelControlHandler][OnVRMeetingMultiplayerRequestControl3DModelEvent] Current co-owner : " + tempSharedModel.metadata.modelCoOwnerData.coOwnerIds);
                                if( tempSharedModel.metadata.modelCoOwnerData.HasCoOwnerId( inEvent.requesterId ) )
                                {
                                    Debug.LogWarning ( "[Request3DModelControlHandler][OnVRMeetingMultiplayerRequestControl3DModelEvent] Requester is already a co-owner, but got his/her request again!" );
                                }
                                else
                                {
                                    Debug.Log ( "[Request3DModelControlHandler][OnVRMeetingMultiplayerRequestControl3DModelEvent] There is another co-owner already, reject the request" );
                                    VRMeetingMultiplayerManager.instance.Send3DModelRejectRequestControlMessage(inEvent.modelId,
                                                                            tempSharedModel.metadata.modelControlOwner,
                                                                            inEvent.requesterId,
                                                                            "hasOtherCoOwner");
                                }
                            }
                        }
                        else
                        {
                            Debug.Log("[Request3DModelControlHandler][OnVRMeetingMultiplayerRequestControl3DModelEvent] Not model owner, disable the \"request btn\"");
                            // Recording the requester lets other clients update their request
                            // buttons for this model.
                            tempSharedModel.metadata.modelCoOwnerData.requestingUser = inEvent.requesterId;
                            CommonComponent.EventBus.TriggerEvent ( new ModelRequestControlStatusChangedEvent ( tempSharedModel.ID ) );
                        }
                    }
                    else if(tempSharedModel == null)
                    {
                        Debug.LogError("[Request3DModelControlHandler][OnVRMeetingMultiplayerRequestControl3DModelEvent] SharedModel not found, model id : " + inEvent.modelId);
                        // The reject carries an empty owner because the model is not known on this
                        // client.
                        VRMeetingMultiplayerManager.instance.Send3DModelRejectRequestControlMessage(inEvent.modelId,
                                                                            "",
                                                                            inEvent.requesterId,
                                                                            "hasOtherCoOwner");
                    }
                }

                Debug.Log("[Request3DModelControlHandler][OnVRMeetingMultiplayerRequestControl3DModelEvent][Leave]");
            }

            /// <summary>
            /// Only the owner acts. Removing a known co-owner updates the transform sync at once,
            /// then uploads the co-owner list; the status event is raised only after the upload
            /// succeeds.
            /// </summary>
            private void OnVRMeetingMultiplayerUnRequestControl3DModelEvent(VRMeetingMultiplayerUnRequestControl3DModelEvent inEvent)
            {
                Debug.Log("[Request3DModelControlHandler][OnVRMeetingMultiplayerUnRequestControl3DModelEvent][Enter]");


                if (inEvent != null)
                {
                    SharedModel tempSharedModel = deviceRef.FindSharedModel(inEvent.modelId);

                    if (tempSharedModel != null)
                    {
                        if (tempSharedModel.metadata.modelControlOwner == VRMeetingDataManager.instance.UsersData.Me.Profile.Id)
                        {
                            Debug.Log("[Request3DModelControlHandler][OnVRMeetingMultiplayerUnRequestControl3DModelEvent] I am owner, co-owner gives up the control");

                            if (!string.IsNullOrEmpty(inEvent.requesterId))
                            {
                                if(tempSharedModel.metadata.modelCoOwnerData.HasCoOwnerId(inEvent.requesterId))
                                {
                                    Debug.Log("[Request3DModelControlHandler][OnVRMeetingMultiplayerUnRequestControl3DModelEvent] 3D Model id : " + inEvent.modelId +
                                        ", remove co-owner : " + inEvent.requesterId);
                                    // The local list changes before the upload, so on an upload
                                    // failure the local list and the server differ.
                                    tempSharedModel.metadata.modelCoOwnerData.RemoveCoOwnerId(inEvent.requesterId);

                                    // Do not control transform.
                                    VRMeetingMultiplayerTransformSyncManager.instance.UpdateCoOwner (
                                        tempSharedModel.ID.ToString () , tempSharedModel.metadata.modelCoOwnerData.IsCoOwnerEmpty () );

                                    // update data to server
                                    tempSharedModel.UpdateRequesterDataToServer(
                                        (inStr) =>
                                    {
                                        Debug.Log("[Request3DModelControlHandler][OnVRMeetingMultiplayerUnRequestControl3DModelEvent] UpdateRequesterDataToServer complete");
                                        CommonComponent.EventBus.TriggerEvent ( new ModelRequestControlStatusChangedEvent ( tempSharedModel.ID ) );
                                        VRMeetingMultiplayerManager.instance.SendAskToRefresh3DModelDataMessage();
                                    },
                                        (inErr) =>
                                    {
                                        Debug.LogError("[Request3DModelControlHandler][OnVRMeetingMultiplayerUnRequestControl3DModelEvent] Remove co-owner failed, err : " + inErr);
                                    });
                                }
                                else
                                {
                                    Debug.LogError("[Request3DModelControlHandler][OnVRMeetingMultiplayerUnRequestControl3DModelEvent] modelCoOwnerData has no CoOwnerId: " + inEvent.requesterId);
                                }
                            }
                            else
                            {
                                Debug.LogError("[Request3DModelControlHandler][OnVRMeetingMultiplayerUnRequestControl3DModelEvent] Requester id is null or empty");
                            }
                        }
                        else
                        {
                            Debug.LogError("[Request3DModelControlHandler][OnVRMeetingMultiplayerRequestControl3DModelEvent] model id : " + inEvent.modelId + " is not Mine.");
                        }
                    }
                    else if (tempSharedModel == null)
                    {
                        Debug.LogError("[Request3DModelControlHandler][OnVRMeetingMultiplayerRequestControl3DModelEvent] SharedModel not found, model id : " + inEvent.modelId);
                    }
                }

                Debug.Log("[Request3DModelControlHandler][OnVRMeetingMultiplayerUnRequestControlContentWindowEvent][Leave]");
            }

            /// <summary>
            /// Clears the waiting UI and the pending requester, then adds the requester as a
            /// co-owner locally; nothing is uploaded here.
            /// </summary>
            private void OnVRMeetingMultiplayerAcceptRequestControl3dModelEvent(VRMeetingMultiplayerAcceptRequestControl3dModelEvent inEvent)
            {
                Debug.Log("[Request3DModelControlHandler][OnVRMeetingMultiplayerAcceptRequestControl3dModelEvent]");
                SharedModel tempSharedModel = deviceRef.FindSharedModel(inEvent.modelId);

                if (tempSharedModel == null)
                {
                    Debug.LogError("[Request3DModelControlHandler][OnVRMeetingMultiplayerAcceptRequestControl3dModelEvent] SharedModel not found, model id : " + inEvent.modelId);
                    return;
                }

                Debug.Log("[Request3DModelControlHandler][OnVRMeetingMultiplayerAcceptRequestControl3dModelEvent] Set CoOwner: " + inEvent.requesterId);

                ShowWaitingRequestControlUi(false, tempSharedModel);
                tempSharedModel.metadata.modelCoOwnerData.requestingUser = string.Empty;

                // 1. Add requester data into local data
                tempSharedModel.metadata.modelCoOwnerData.AddCoOwnerId(inEvent.requesterId);
                CommonComponent.EventBus.TriggerEvent ( new ModelRequestControlStatusChangedEvent ( tempSharedModel.ID ) );
            }

            /// <summary>
            /// The owner hides the prompt for that requester; every client clears the pending
            /// requester.
            /// </summary>
            private void OnVRMeetingMultiplayerCancelRequestControl3DModelEvent(VRMeetingMultiplayerCancelRequestControl3DModelEvent inEvent)
            {
                Debug.Log("[Request3DModelControlHandler][OnVRMeetingMultiplayerCancelRequestControl3DModelEvent][Enter]");
                SharedModel tempSharedModel = deviceRef.FindSharedModel(inEvent.modelId);

                if (tempSharedModel == null)
                {
                    Debug.LogError("[Request3DModelControlHandler][OnVRMeetingMultiplayerAcceptRequestControl3dModelEvent][Leave] SharedModel not found, model id : " + inEvent.modelId);
                    return;
                }

                if (VRMeetingDataManager.instance.UsersData.Me.Profile.Id == tempSharedModel.metadata.modelControlOwner)
                {
                    Debug.Log("[Request3DModelControlHandler][OnVRMeetingMultiplayerAcceptRequestControl3dModelEvent] I am the owner, requester cancel the request");

                    if (null == tempSharedModel.ModelControlRef)
                    {
                        Debug.LogError("[Request3DModelControlHandler][OnVRMeetingMultiplayerAcceptRequestControl3dModelEvent] ModelControl not found! " +
                                       "modelID: " + tempSharedModel.ID);
                    }
                    else
                    {
                        tempSharedModel.ModelControlRef.ShowSomeoneRequestControlUi(false, inEvent.requesterId);
                    }
                }
                else
                {
                    Debug.Log("[Request3DModelControlHandler][OnVRMeetingMultiplayerCancelRequestControl3DModelEvent] Not model owner, requester cancel the request");
                }

                // Cleared on every client, owner or not, so request buttons become available
                // again.
                tempSharedModel.metadata.modelCoOwnerData.requestingUser = string.Empty;
                CommonComponent.EventBus.TriggerEvent ( new ModelRequestControlStatusChangedEvent ( tempSharedModel.ID ) );

                Debug.Log("[Request3DModelControlHandler][OnVRMeetingMultiplayerCancelRequestControl3DModelEvent][Leave]");
            }

            private void OnVRMeetingMultiplayerRejecRequestControl3dModelEvent(VRMeetingMultiplayerRejectRequestControl3DModelEvent inEvent)
            {
                Debug.Log("[Request3DModelControlHandler][OnVRMeetingMultiplayerRejecRequestControl3dModelEvent][Enter] reason: " + inEvent.reason);
                SharedModel tempSharedModel = deviceRef.FindSharedModel(inEvent.modelId);

                if (tempSharedModel == null)
                {
                    Debug.LogError("[Request3DModelControlHandler][OnVRMeetingMultiplayerRejecRequestControl3dModelEvent][Leave] SharedModel not found, model id : " + inEvent.modelId);
                    return;
                }
                ShowWaitingRequestControlUi(false, tempSharedModel);
                tempSharedModel.metadata.modelCoOwnerData.requestingUser = string.Empty;
                CommonComponent.EventBus.TriggerEvent ( new ModelRequestControlStatusChangedEvent ( tempSharedModel.ID ) );

                Debug.Log("[Request3DModelControlHandler][OnVRMeetingMultiplayerRejecRequestControl3dModelEvent][Leave]");
            }

            private void ShowWaitingRequestControlUi(bool inShow, SharedModel sharedModel)
            {
                if (sharedModel == null || null == sharedModel.ModelControlRef)
                {
                    Debug.Log("[Request3DModelControlHandler][ShowWaitingRequestControlUi] sharedModel or ModelControlRef is null");
                    return;
                }
                sharedModel.ModelControlRef.ShowWaitingRequestControlUi(false);
            }

            /// <summary>
            /// Sent back when the owner already shows a prompt; the requester's waiting state is
            /// cleared.
            /// </summary>
            private void OnVRMeetingMultiplayerUnderRequestingControl3DModelEvent(VRMeetingMultiplayerUnderRequestingControl3DModelEvent inEvent)
            {
                Debug.Log("[Request3DModelControlHandler][OnVRMeetingMultiplayerUnderRequestingControl3DModelEvent][Enter] modelId : " + inEvent.modelId);
                SharedModel tempSharedModel = deviceRef.FindSharedModel(inEvent.modelId);

                if (null != tempSharedModel)
                {
                    ShowWaitingRequestControlUi(false, tempSharedModel);
                    tempSharedModel.metadata.modelCoOwnerData.requestingUser = string.Empty;
                    CommonComponent.EventBus.TriggerEvent ( new ModelRequestControlStatusChangedEvent ( tempSharedModel.ID ) );
                }

                Debug.Log("[Request3DModelControlHandler][OnVRMeetingMultiplayerUnderRequestingControl3DModelEvent][Leave]");
            }
        }

        #endregion

        /// <summary>
        /// Callback shapes for the save, download and load steps. The device passes them down, and
        /// each helper calls back with its SharedModel so the device can update its list.
        /// </summary>
        internal delegate void SaveSuccessDelegate(SharedModel sharedModel);
        internal delegate void SaveErrorDelegate(string msg, SharedModel sharedModel);

        internal delegate void DownloadSuccessDelegate(byte[] inData, string inLandingPath, SharedModel sharedModel);
        /// <summary>
        /// askRetryDownload chooses between the retry dialog and an immediate error in
        /// OnDownloadError.
        /// </summary>
        internal delegate void DownloadErrorDelegate(string msg, bool askRetryDownload, SharedModel sharedModel);

        internal delegate void LoadSuccessDelegate(GameObject rawModel, SharedModel sharedModel);
        internal delegate void LoadErrorDelegate(string stringKey, SharedModel sharedModel);
    }
}
