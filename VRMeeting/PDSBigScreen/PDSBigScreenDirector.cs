/*
 * Coordinates the big screens of a meeting room through the event bus. The device component, on
 * Awake, broadcasts a registration request that each already-enabled screen controller answers by
 * adding its screen index and GameObject to the device's table. It then asks the multiplayer
 * manager for the current presenter state. Each controller ignores cast, uncast, close and
 * presenter events for other indices. It stores the presenter in its model, shows the name in its
 * view, and raises monitor open or close events only when its own opened flag changes.
 * Index-preview requests are counted per requesting object, and the shared animation handler plays
 * the preview on the animator at the controller's index.
 */
using CommonComponent;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VRMeeting.Events;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.PDS.UI.ContentWindow;
using VRMeeting.Events.PDSBigScreen;
using VRMeeting.Multiplayer;

namespace VRMeeting.PDSBigScreen
{
    /// <summary>
    /// Drives one Animator per big screen by setting the PreviewState integer. Transitions and
    /// clips come from each Animator's controller.
    /// </summary>
    public class PDSBigScreenAnimationHandler : MonoBehaviour
    {
        /// <summary>
        /// Indexed by screen index, so element order must match the screenIndex values set on the
        /// controllers. The first element also supplies the clip lengths read in Awake.
        /// </summary>
        [SerializeField]
        private Animator[] previewAnimators; // Reference to the Animator components

        /// <summary>
        /// Clip names are matched by substring, so any clip whose name merely contains these
        /// strings is picked up.
        /// </summary>
        const string PreviewCloseClipName = "NumberDown";
        const string PreviewOpenClipName = "NumberRaise";

        private const string animationParameterName = "PreviewState"; // Name of the int parameter controlling the animation
        private const int PreviewClose = 0; // Value for closing the animation
        private const int PreviewOpen = 1; // Value for opening the animation
        /// <summary>
        /// These stay 0 when no clip name contains the matching string.
        /// </summary>
        private float PreviewCloseAnimationTime = 0f;
        private float PreviewOpenAnimationTime = 0f;
        private IEnumerator showContentCoroutine;
        private bool isInOpenState = false;


        private void Awake()
        {
            // Only the first animator's controller is inspected, and the lengths found there are
            // taken for every screen.
            if (previewAnimators != null && previewAnimators.Length > 0 && previewAnimators[0] != null)
            {
                // Get the length of each type of animation first.
                var anim = previewAnimators[0].runtimeAnimatorController;

                for (var i = 0; i < anim.animationClips.Length; i++)
                {
                    var clip = anim.animationClips[i];
                    // The two checks are independent, so a clip whose name contains both strings
                    // sets both times. When several clips match, the last one in the array wins.
                    if (clip.name.Contains(PreviewCloseClipName))
                    {
                        PreviewCloseAnimationTime = clip.length;
                    }
                    if (clip.name.Contains(PreviewOpenClipName))
                    {
                        PreviewOpenAnimationTime = clip.length;
                    }
                }
            }
            else
            {
                Debug.LogError($"[{GetType().Name}::Awake] Error, detect unexpect case. This array is empty.");
            }
        }

        /// <summary>
        /// Sets PreviewState to 1. A negative index, an index past the array end, or a null entry
        /// only logs an error.
        /// </summary>
        public void OpenIndexPreview(int screenIndex)
        {
            if (previewAnimators != null && screenIndex >= 0 && screenIndex < previewAnimators.Length && previewAnimators[screenIndex] != null)
            {
                previewAnimators[screenIndex].SetInteger(animationParameterName, PreviewOpen);
            }
            else
            {
                Debug.LogError($"[{GetType().Name}::OpenIndexPreview] Error, detect unexpect case. This array is empty.");
            }
        }

        /// <summary>
        /// Sets PreviewState back to 0 under the same bounds and null checks as OpenIndexPreview.
        /// </summary>
        public void CloseIndexPreview(int screenIndex)
        {
            if (previewAnimators != null && screenIndex >= 0 && screenIndex < previewAnimators.Length && previewAnimators[screenIndex] != null)
            {
                previewAnimators[screenIndex].SetInteger(animationParameterName, PreviewClose);
            }
            else
            {
                Debug.LogError($"[{GetType().Name}::CloseIndexPreview] Error, detect unexpect case. This array is empty.");
            }
        }
    }

    /// <summary>
    /// Represents one big screen, selected by screenIndex, and reacts only to bus events carrying
    /// that index or the close-all value -1.
    /// </summary>
    public class PDSBigScreenController : VRMeeting.Menu.MenuController
    {
        /// <summary>
        /// Only the presence of a key matters here. The preview opens when the first requester
        /// arrives and closes when the last one leaves, and the int value is never read.
        /// </summary>
        private Dictionary<GameObject, int> previewRequesterTable = new Dictionary<GameObject, int>();  // key = requester, value = counter

        private PDSBigScreenView bsView;
        private PDSBigScreenModel bsModel;

        [SerializeField]
        PDSBigScreenAnimationHandler bsAnimationHandler;

        [SerializeField]
        private int screenIndex;

        [SerializeField]
        Transform pivotForWhiteboard;

        /// <summary>
        /// Records whether MonitorOpenStartEvent was the last monitor event raised, so repeated
        /// opens or closes raise nothing.
        /// </summary>
        bool isOpened = false;

#region   Unity callbacks

        protected override void SetMenuView(VRMeeting.Menu.MenuView view)
        {
            // If the view is not a PDSBigScreenView, bsView becomes null and the first
            // SetPresenter call throws.
            this.bsView = view as PDSBigScreenView;
        }

        protected override void CreateMenuModel()
        {
            this.bsModel = new PDSBigScreenModel();
        }

        protected override void Awake()
        {
            base.Awake();
        }

        private void OnEnable()
        {       
            // Subscribing here means a device whose Awake runs before this OnEnable gets no
            // registration from this screen.
            EventBus.StartListeningEvent<RequestRegisterBigScreenEvent>(OnRequestRegisterBigScreen);
            EventBus.StartListeningEvent<SetBigScreenPresenterEvent>(OnGetBigScreenPresenterFromServer);
            EventBus.StartListeningEvent<VRMeetingMultiplayerScreenCloseEvent>(OnBeingRequestedToCloseBigScreen);

            EventBus.StartListeningEvent<OpenBigScreenIndexPreviewEvent>(OnOpenBigScreenIndexPreview);
            EventBus.StartListeningEvent<CloseBigScreenIndexPreviewEvent>(OnCloseBigScreenIndexPreview);

            EventBus.StartListeningEvent<VRMeetingMultiplayerCastPDSScreenWithScreenIndexEvent>(OnCastPDSScreen);
            EventBus.StartListeningEvent<VRMeetingMultiplayerUnCastPDSScreenWithScreenIndexEvent>(OnUncastPDSScreen);
        }
      
        private void OnDisable()
        {
            EventBus.StopListeningEvent<RequestRegisterBigScreenEvent>(OnRequestRegisterBigScreen);
            EventBus.StopListeningEvent<SetBigScreenPresenterEvent>(OnGetBigScreenPresenterFromServer);
            EventBus.StopListeningEvent<VRMeetingMultiplayerScreenCloseEvent>(OnBeingRequestedToCloseBigScreen);
            EventBus.StopListeningEvent<OpenBigScreenIndexPreviewEvent>(OnOpenBigScreenIndexPreview);
            EventBus.StopListeningEvent<CloseBigScreenIndexPreviewEvent>(OnCloseBigScreenIndexPreview);

            EventBus.StopListeningEvent<VRMeetingMultiplayerCastPDSScreenWithScreenIndexEvent>(OnCastPDSScreen);
            EventBus.StopListeningEvent<VRMeetingMultiplayerUnCastPDSScreenWithScreenIndexEvent>(OnUncastPDSScreen);
        }

#endregion //Unity callbacks

        /// <summary>
        /// An empty or null presenter id means the screen is blank. SetPresenter(null, false) is
        /// how every path clears it.
        /// </summary>
        public bool IsBigScreenSharing()
        {
            //[Note]
            //eg. when the bigscreen is blank, the presenterID should be null or ""
            return !string.IsNullOrEmpty(this.bsModel.PresenterId);
        }

        private void OnCastPDSScreen(VRMeetingMultiplayerCastPDSScreenWithScreenIndexEvent theEvent)
        {
            // Cast events for other screens are dropped here, before any state change.
            if (theEvent.screenIndex != this.screenIndex)
            {
                return;
            }

            Debug.Log($"[{GetType().Name}::OnCastPDSScreen] Screen index: {this.screenIndex}, userId: {theEvent.senderPlayerId}, isOccupiedByRoomCreator : {theEvent.isOccupiedByRoomCreator}");

            // A cast opens the screen directly, without the online check that the server presenter
            // path runs.
            this.SetPresenter(theEvent.senderPlayerId, theEvent.isOccupiedByRoomCreator);
            this.OpenScreen();
        }

        private void OnUncastPDSScreen(VRMeetingMultiplayerUnCastPDSScreenWithScreenIndexEvent theEvent)
        {
            if (theEvent.screenIndex != this.screenIndex)
            {
                return;
            }

            Debug.Log($"[{GetType().Name}::OnUncastPDSScreen] Screen index: {this.screenIndex}, userId: {theEvent.senderPlayerId}");

            // Clears the presenter before closing so that IsBigScreenSharing is already false when
            // the close event goes out.
            this.SetPresenter(null, false);
            this.CloseScreen();
        }

        private void OnOpenBigScreenIndexPreview(OpenBigScreenIndexPreviewEvent theEvent)
        {
            Debug.Log($"[{GetType().Name}::OnOpenBigScreenIndexPreview][BEGIN] Open index preview. Screen index: {this.screenIndex}, object name: {theEvent.emitObject.name}");

            // The count is checked before the add, so only the first requester starts the
            // animation. For example, A opens at count 0 and the preview plays with A added. B
            // opens at count 1, so nothing plays and B is added. A opens again and nothing
            // changes.
            if (this.previewRequesterTable.Count == 0)
            {
                Debug.Log($"[{GetType().Name}::OnOpenBigScreenIndexPreview] The object count was 0 so call OpenIndexPreview.");
                this.OpenIndexPreview();
            }

            // A repeated request from the same object neither counts twice nor needs two closes.
            if (!this.previewRequesterTable.ContainsKey(theEvent.emitObject))
            {
                this.previewRequesterTable.Add(theEvent.emitObject, 0);

                Debug.Log($"[{GetType().Name}::OnOpenBigScreenIndexPreview] All objects requesting index preview: Number is {this.previewRequesterTable.Count}");

                foreach (KeyValuePair<GameObject, int> entry in this.previewRequesterTable)
                {
                    Debug.Log($"[{GetType().Name}::OnOpenBigScreenIndexPreview]    Screen index: {this.screenIndex}, request index preview object: {entry.Key.name}");
                }
            }

            Debug.Log($"[{GetType().Name}::OnOpenBigScreenIndexPreview][END]");
        }

        private void OnCloseBigScreenIndexPreview(CloseBigScreenIndexPreviewEvent theEvent)
        {
            Debug.Log($"[{GetType().Name}::OnCloseBigScreenIndexPreview][BEGIN] Close index preview. Screen index: {this.screenIndex}, object name: {theEvent.emitObject.name}");

            // An object that never requested is ignored, and the count check below still runs.
            if (this.previewRequesterTable.ContainsKey(theEvent.emitObject))
            {
                this.previewRequesterTable.Remove(theEvent.emitObject);
            }

            Debug.Log($"[{GetType().Name}::OnCloseBigScreenIndexPreview] Remaining objects requesting index preview: Number is {this.previewRequesterTable.Count}");

            foreach (KeyValuePair<GameObject, int> entry in this.previewRequesterTable)
            {
                Debug.Log($"[{GetType().Name}::OnCloseBigScreenIndexPreview]    Screen index: {this.screenIndex}, object name: {entry.Key.name}");
            }

            // Runs after every close request, so a close arriving when the table is already empty
            // calls CloseIndexPreview again. For example, with only A registered, A's close drops
            // the count from 1 to 0 and the preview closes.
            if (this.previewRequesterTable.Count == 0)
            {
                Debug.Log($"[{GetType().Name}::OnCloseBigScreenIndexPreview] The object count is 0 so call CloseIndexPreview.");
                this.CloseIndexPreview();
            }

            Debug.Log($"[{GetType().Name}::OnCloseBigScreenIndexPreview][END]");
        }

        private void OnRequestRegisterBigScreen(RequestRegisterBigScreenEvent theEvent)
        {
            Debug.Log($"[{GetType().Name}::OnRequestRegisterBigScreen] Register screen to BigScreenDevice. Screen index: {this.screenIndex}");

            // The device rejects an index that is already registered, so two controllers sharing a
            // screenIndex leave only the first one in its table.
            theEvent.requesterBigScreenDevice.RegisterBigScreen(this.screenIndex, this.gameObject);
        }

        private void OnBeingRequestedToCloseBigScreen(VRMeetingMultiplayerScreenCloseEvent theEvent)
        {
            // An index of -1 in the event closes every screen, and any other value closes only the
            // matching one.
            if (theEvent.screenIndex == -1 || this.screenIndex == theEvent.screenIndex)
            {
                Debug.Log($"[{GetType().Name}::OnBeingRequestedToCloseBigScreen] Applied screen index: {this.screenIndex}, screen index in event: {theEvent.screenIndex}");
                this.SetPresenter(null, false);
                this.CloseScreen();
            }
        }

        private void OnGetBigScreenPresenterFromServer(SetBigScreenPresenterEvent theEvent)
        {
            if (this.screenIndex != theEvent.data.screenIndex)
            {
                return;
            }

            Debug.Log($"[{GetType().Name}::OnGetBigScreenPresenterFromServer] Presenter name: {theEvent.data.presenterName}, Screen index: {this.screenIndex}, isOccupiedByRoomCreator : {theEvent.data.isOccupiedByRoomCreator}");

            // The presenter is stored first so that CleanIfPresenterOffLine checks the new id.
            this.SetPresenter(theEvent.data.presenterId, theEvent.data.isOccupiedByRoomCreator);

            // True opens the screen and false closes it. An empty id, or an offline presenter that
            // has just been cleared, ends in a close.
            if (this.CleanIfPresenterOffLine())
            {
                this.OpenScreen();
            }
            else
            {
                this.CloseScreen();
            }
        }

        private void OpenIndexPreview()
        {
            Debug.Log($"[{GetType().Name}::OpenIndexPreview] Screen index: {this.screenIndex}");

            // The handler's animator array is indexed by this controller's screenIndex.
            this.bsAnimationHandler.OpenIndexPreview(this.screenIndex);
        }

        private void CloseIndexPreview()
        {
            Debug.Log($"[{GetType().Name}::CloseIndexPreview] Screen index: {this.screenIndex}");

            this.bsAnimationHandler.CloseIndexPreview(this.screenIndex);
        }

        private void OpenScreen()
        {
            Debug.Log($"[{GetType().Name}::OpenScreen] Screen index: {this.screenIndex}");

            // Guarded by isOpened, so repeated casts or presenter updates raise
            // MonitorOpenStartEvent only once until a close.
            if (this.isOpened)
            {
                Debug.Log($"[{GetType().Name}::OpenScreen] Screen is already opened, ignore. Screen index: {this.screenIndex}");
                return;
            }

            this.isOpened = true;

            EventBus.TriggerEvent(new MonitorOpenStartEvent(this.gameObject));
        }

        private void CloseScreen()
        {
            Debug.Log($"[{GetType().Name}::CloseScreen] Screen index: {this.screenIndex}");

            // Mirrors OpenScreen: MonitorCloseStartEvent goes out only on a change from open to
            // closed.
            if (!this.isOpened)
            {
                Debug.Log($"[{GetType().Name}::CloseScreen] Screen is already closed, ignore. Screen index: {this.screenIndex}");
                return;
            }

            this.isOpened = false;

            EventBus.TriggerEvent(new MonitorCloseStartEvent(this.gameObject));
        }

        private void SetPresenter(string presenterId, bool inIsOccupiedByRoomCreator)
        {
            // The model is updated before the name is read, so the view shows whatever
            // PresenterName the model reports for the new id and flag.
            this.bsModel.PresenterId = presenterId;
            this.bsModel.IsOccupiedByRoomCreator= inIsOccupiedByRoomCreator;
            this.bsView.SetPresenterName(this.bsModel.PresenterName);
        }

        /// <summary>
        /// Returns whether the screen should stay shown, checking in order. No presenter gives
        /// false. The local user as presenter gives true. Permanent public windows with the room
        /// creator occupying the screen give true even when the presenter is offline. A presenter
        /// missing from the online users is cleared, a forced clear event goes out for this index,
        /// and the result is false. Otherwise the result is true.
        /// </summary>
        public bool CleanIfPresenterOffLine()
        {
            Debug.Log($"[{GetType().Name}::CleanIfPresenterOffLine] Screen index: {this.screenIndex}");

            if (string.IsNullOrEmpty(this.bsModel.PresenterId))
            {
                // Not being presentation.
                return false;
            }

            if (this.bsModel.IsPresenterMe())
            {
                return true;
            }
            
            if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.permanentPublicWindows && this.IsOccupiedByRoomCreator())
            {
                Debug.Log($"[{GetType().Name}::CleanIfPresenterOffLine] Permanent is on, and this big screen is occupied by room creator");
                return true;
            }
            if (VRMeetingDataManager.instance.UsersData.GetOnlineUser(this.bsModel.PresenterId) == null)
            {
                Debug.Log($"[{GetType().Name}::CleanIfPresenterOffLine] Presenter Id: {this.bsModel.PresenterId} is no longer online. Clean the presenter. Screen index: {this.screenIndex}");

                this.SetPresenter(null, false);

                // Other listeners learn from this event that this screen's data was wiped locally,
                // since the event carries only the screen index.
                EventBus.TriggerEvent(new PDSForcedClearBigScreenDataEvent(this.screenIndex));

                return false;
            }

            Debug.Log($"[{GetType().Name}::CleanIfPresenterOffLine] Presenter is online");

            return true;
        }

        /// <summary>
        /// Unlike CleanIfPresenterOffLine, this has no permanent-window exception and raises no
        /// forced clear event. It returns true only when it has just cleared an offline presenter
        /// who is someone else, and it does not close the screen.
        /// </summary>
        public bool IsPresenterNotMeAndOffline()
        {
            if (this.bsModel == null)
            {
                Debug.LogError($"[{GetType().Name}::IsPresenterNotMeAndOffline] No presenter data");
                return false;
            }

            if (string.IsNullOrEmpty(this.bsModel.PresenterId))
            {
                Debug.LogError($"[{GetType().Name}::IsPresenterNotMeAndOffline] No presenter data");
                return false;
            }

            if (this.bsModel.IsPresenterMe())
            {
                Debug.Log($"[{GetType().Name}::IsPresenterNotMeAndOffline] Presenter is self");
                return false;
            }

            if (VRMeetingDataManager.instance.UsersData.GetOnlineUser(this.bsModel.PresenterId) == null)
            {
                Debug.Log($"[{GetType().Name}::IsPresenterNotMeAndOffline] Presenter Id: {this.bsModel.PresenterId} is no longer online. Clean the presenter. Screen index: {this.screenIndex}");

                this.SetPresenter(null, false);
                return true;
            }
            
            return false;
        }

        public Transform GetPivotForWhiteboard()
        {
            return this.pivotForWhiteboard;
        }


        public bool IsOccupiedByRoomCreator()
        {
            // A null model reads as not occupied by the room creator.
            if (this.bsModel == null)
            {
                return false;
            }
            
            return bsModel.IsOccupiedByRoomCreator;
        }
    }

    /// <summary>
    /// Keeps the table of registered big screens and re-requests the presenter state of all screens
    /// on start and whenever a player joins or rejoins.
    /// </summary>
    public class PDSBigScreenDevice : MonoBehaviour
    {
        /// <summary>
        /// Created lazily by the first RegisterBigScreen call, so every getter treats null as no
        /// screens registered.
        /// </summary>
        Dictionary<int, GameObject> bigScreenObjectDict;

        private void Awake()
        {
            // Controllers answer this event synchronously by calling RegisterBigScreen, so the
            // table is filled before the device announces itself and before presenter state is
            // requested.
            EventBus.TriggerEvent(new RequestRegisterBigScreenEvent(this));
            EventBus.TriggerEvent(new RegisterBigScreenDeviceEvent(this));

            this.GetCurrentPresenterStateForAllScreens();
        }

        private void OnEnable()
        {
            EventBus.StartListeningEvent<PlayerJoinedRoomEvent>(this.OnPlayerJoinedRoom);
            EventBus.StartListeningEvent<PlayerReJoinedRoomEvent>(this.OnPlayerRejoinedRoom);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<PlayerJoinedRoomEvent>(this.OnPlayerJoinedRoom);
            EventBus.StopListeningEvent<PlayerReJoinedRoomEvent>(this.OnPlayerRejoinedRoom);
        }

        private void GetCurrentPresenterStateForAllScreens()
        {
            Debug.Log($"[{GetType().Name}::GetCurrentPresenterStateForAllScreens]");

            // Every path in this class sends the same request with argument 0.
            VRMeetingMultiplayerManager.instance.GetCurrentPresenterStateScreens(0);
        }

        private void OnPlayerJoinedRoom(PlayerJoinedRoomEvent theEvent)
        {
            Debug.Log($"[{GetType().Name}::OnPlayerJoinedRoom]");

            // A join re-queries presenter state so that the screens follow the room's current
            // presenters.
            VRMeetingMultiplayerManager.instance.GetCurrentPresenterStateScreens(0);
        }

        private void OnPlayerRejoinedRoom(PlayerReJoinedRoomEvent theEvent)
        {
            Debug.Log($"[{GetType().Name}::OnPlayerRejoinedRoom]");

            VRMeetingMultiplayerManager.instance.GetCurrentPresenterStateScreens(0);
        }

        public void RegisterBigScreen(int bigScreenIndex, GameObject bigScreenObject)
        {
            if (this.bigScreenObjectDict == null)
            {
                this.bigScreenObjectDict = new Dictionary<int, GameObject>();
            }

            // A duplicate index keeps the first GameObject and logs an error instead of throwing
            // from Add.
            if (this.bigScreenObjectDict.ContainsKey(bigScreenIndex))
            {
                Debug.LogError($"[{GetType().Name}::RegisterBigScreen] The big screen with index {bigScreenIndex} already registered. Please check the index.");
                return;
            }

            this.bigScreenObjectDict.Add(bigScreenIndex, bigScreenObject);
        }

        /// <summary>
        /// Returns how many screens are registered, which equals the highest index plus one only
        /// when the indices run from 0 with no gaps.
        /// </summary>
        public int GetBigScreenNumber()
        {
            if (this.bigScreenObjectDict == null)
            {
                return 0;
            }
            return this.bigScreenObjectDict.Count;
        }

        public GameObject GetBigScreenObject(int screenIndex)
        {
            if (this.bigScreenObjectDict == null)
            {
                return null;
            }

            GameObject bigScreenObject = null;
            // TryGetValue leaves the local null when the index is absent, so an unknown index
            // returns null.
            this.bigScreenObjectDict.TryGetValue(screenIndex, out bigScreenObject); 

            return bigScreenObject;
        }

        public Transform GetBigScreenTransform(int screenIndex)
        {
            if (this.bigScreenObjectDict == null)
            {
                return null;
            }

            GameObject bigScreenObject = null;
            this.bigScreenObjectDict.TryGetValue(screenIndex, out bigScreenObject);

            // Null is returned both for an unknown index and for a registered entry whose
            // GameObject is null or destroyed.
            if (bigScreenObject != null)
            {
                return bigScreenObject.transform;
            }

            return null;
        }
    }
}
