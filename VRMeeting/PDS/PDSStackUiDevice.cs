/*
 * Keeps the local user's floating panels and content windows in a meeting room: it toggles panels,
 * creates private windows on request, and mirrors windows that others published by fetching the
 * room's window list from the web service and reconciling it against what exists locally. Control
 * enters almost entirely through EventBus handlers that OnEnable registers and OnDisable removes.
 * Multiplayer messages then find a window by guid in publishedUis to move, scale, page or delete
 * it. Handlers share the panels and contentWindows lists, publishedUis, unpublishedUiGuids and the
 * flags selfPlayerJoinedRoom and isGettingAndCreatingPublishedWins. Those flags gate delayed
 * coroutines that close published windows whose owners went offline, and fetch callbacks check
 * isDestroy because a response can arrive after the object is gone.
 */
using CommonComponent;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VRMeeting.Data;
using VRMeeting.Events;
using VRMeeting.Events.HostControl;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.PDS;
using VRMeeting.Events.PDS.UI;
using VRMeeting.Events.PDS.UI.ContentWindow;
using VRMeeting.Events.PDS.UI.Panel;
using VRMeeting.Events.UI;
using VRMeeting.Multiplayer;
using VRMeeting.PDS.UI;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.PDS.UI.Panel;
using VRMeeting.PDSBigScreen;
using VRMeeting.Session;
using VRMeeting.Users;

namespace VRMeeting.PDS
{

	// This creates UIs in space. Handles the stack(s?)
	public class PDSStackUiDevice : MonoBehaviour
	{
		/// <summary>
		/// Every open-panel handler checks this for null first; when it is unassigned those
		/// handlers log an error and open nothing.
		/// </summary>
		[SerializeField] private PDSUiObjPanelFactory panelFactory;
		/// <summary>
		/// Used by every window-creation path without a null check, so it must be assigned in the
		/// inspector before any create event or server window list arrives.
		/// </summary>
		[SerializeField] private PDSUiObjContentWinFactory contentWinFactory;
		/// <summary>
		/// Owns stacking and the sync menu reference; panels and stacked windows are added to it
		/// and removed from it, and it is exposed read-only through StackUiHandler.
		/// </summary>
		[SerializeField] private PDSUiObjStackHandler stackUiHandler;

		public PDSUiObjStackHandler StackUiHandler { get { return stackUiHandler; } }

		/// <summary>
		/// Holds at most one entry per panel type in practice, because OpenOrClosePanel closes an
		/// existing panel of type T instead of opening a second one; its Count answers
		/// PDSQueryPanelNumEvent.
		/// </summary>
		private List<PDSPanelBaseController> panels = new List<PDSPanelBaseController>();
        /// <summary>
        /// Every window this device created, private and published alike; the blocker loops, focus
        /// handling and CountWindowType all walk it, and entries are null-checked because a listed
        /// window can be destroyed while still listed.
        /// </summary>
        private List<PDSContentWindowBaseController> contentWindows = new List<PDSContentWindowBaseController>();

		/// <summary>
		/// Maps a window guid to the local window for every window known to be published, a subset
		/// of contentWindows that multiplayer messages address by guid. Entries come from
		/// CreatePublishedContentWindow and OnPDSPublishSelfWindowEvent, and every removal path
		/// raises PDSDestroyPublishedWindowEvent before removing the key.
		/// </summary>
		private Dictionary<string, PDSUiStackObj> publishedUis = new Dictionary<string, PDSUiStackObj>();

		/// <summary>
		/// Guids that were unpublished or deleted while this component lived; CreateContentWindows
		/// skips them so an older server list cannot bring such a window back. Only OnDestroy
		/// clears it.
		/// </summary>
		private List<string> unpublishedUiGuids = new List<string>();

		/// <summary>
		/// Handle of the running no-owner search, kept so that starting a new search or a new fetch
		/// stops the previous one instead of running two at once.
		/// </summary>
		private Coroutine searchNoOwnerPublishedWindowsCoroutine;

		/// <summary>
		/// Maps a published window guid to its owner id for windows whose owner was found offline;
		/// OnOtherPlayerJoinedRoom drops entries whose owner comes back during the wait before
		/// ForceCloseNoOwnerPublishedWindows runs.
		/// </summary>
		private Dictionary<string, string> noOwnerWindowsMap = new Dictionary<string, string>();

		/// <summary>
		/// Handle of the big-screen presenter check, kept so SearchNoOwnerCastedBigScreensAndClear
		/// can stop a pending run before starting a new one.
		/// </summary>
		private Coroutine searchNoOwnerCastedBigScreensAndClearCoroutine;

		/// <summary>
		/// Created once in OnEnable and reused on later enables; it is given this device and
		/// listens and stops listening together with this component.
		/// </summary>
		private PDSRequestContentWindowControlHandler requestControlHandler;

		/// <summary>
		/// Set in OnDestroy; every fetch-complete callback returns early when it is true, since a
		/// web response can arrive after the object is destroyed.
		/// </summary>
		private bool isDestroy = false;

		/// <summary>
		/// The focus value from the previous OnApplicationFocus call; it starts true so the first
		/// focus gain after launch does not start the blocker.
		/// </summary>
		private bool lastFocused = true;

		/// <summary>
		/// Read from IsInRoom in OnEnable, set on PlayerJoinedRoomEvent, cleared on leaving and in
		/// OnDestroy. It gates the no-owner search and the marking of windows as owner-less,
		/// because the online user list is only checked once the local player is in the room.
		/// </summary>
		private bool selfPlayerJoinedRoom = false;

		/// <summary>
		/// True from the start of a window-list request until its callback or failure handler runs;
		/// SearchNoOwnerPublishedWindows waits up to 10 s while it is true so it scans a complete
		/// publishedUis.
		/// </summary>
		private bool isGettingAndCreatingPublishedWins = false;

		/// <summary>
		/// Last lock state sent by host control; only windows created after it turns true get their
		/// buttons processed here, and existing windows are not revisited by this component.
		/// </summary>
		private bool hostControlLockSharing = false;

        /// <summary>
        /// Seconds between listing owner-less windows and closing them, giving owners who rejoin in
        /// that gap time to be dropped from noOwnerWindowsMap.
        /// </summary>
        private const float waitToForceCloseWinTime = 3f;

        /// <summary>
        /// Runs ShowContentWindowsBlocker; the join and rejoin handlers stop it and lift its
        /// blockers before applying their own blocking for the duration of a fetch.
        /// </summary>
        private Coroutine showContentWindowsBlockerCoroutine;

		/// <summary>
		/// Reference point for GetTimeStampInMiliSec; it is UTC so that subtracting it from
		/// DateTime.UtcNow ticks gives milliseconds since the Unix epoch.
		/// </summary>
		private readonly System.DateTime timeOf1970 = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

        /// <summary>
        /// Wires the device up each time it is enabled: prepares the request-control handler,
        /// subscribes every handler, records whether the player is already in a room and starts the
        /// first window-list fetch.
        /// </summary>
        private void OnEnable()
		{
			Debug.Log("[PDSStackUiDevice][OnEnable][Enter]");
			// Created lazily so that disabling and re-enabling the component keeps the same
			// handler object rather than building a new one.
			if (requestControlHandler == null)
			{
                requestControlHandler = new PDSRequestContentWindowControlHandler();
            }
			if (requestControlHandler != null)
			{
                requestControlHandler.SetDevice(this);
            }
            else
            {
                Debug.LogError("[PDSStackUiDevice][OnEnable] requestControlHandler is null");
            }

            // Each StartListeningEvent here has a matching StopListeningEvent in OnDisable with
            // the same method; a new event needs both lines or its handler stays attached after
            // the component is disabled.
            EventBus.StartListeningEvent<PDSOpenFileBrowserPanelEvent>(OnOpenFileBrowserPanelEvent);
			EventBus.StartListeningEvent<PDSOpenWebBrowserPanelEvent>(OnOpenWebBrowserPanelEvent);
			EventBus.StartListeningEvent<PDSOpenVirtualDesktopPanelEvent>(OnOpenVirtualDesktopPanelEvent);
			EventBus.StartListeningEvent<PDSOpenTeamsPanelEvent>(OnOpenTeamsPanelEvent);
			EventBus.StartListeningEvent<PDSOpenSettingsPanelEvent>(OnOpenSettingsPanelEvent);
			EventBus.StartListeningEvent<PDSOpenHostControlPanelEvent>(OnOpenHostControlPanelEvent);
			EventBus.StartListeningEvent<PDSOpenWhiteboardPanelEvent>(OnOpenWhiteboardPanelEvent);

			EventBus.StartListeningEvent<PDSCreatePptFileWindowEvent>(OnPDSCreatePptFileWindowEvent);
			EventBus.StartListeningEvent<PDSCreatePdfFileWindowEvent>(OnPDSCreatePdfFileWindowEvent);
			EventBus.StartListeningEvent<PDSCreatePicFileWindowEvent>(OnPDSCreatePicFileWindowEvent);
			EventBus.StartListeningEvent<PDSCreateMovFileWindowEvent>(OnPDSCreateMovFileWindowEvent);
			EventBus.StartListeningEvent<PDSCreateModelFileWindowEvent>(OnPDSCreateModelFileWindowEvent);
			EventBus.StartListeningEvent<PDSCreateWebPageWindowEvent>(OnPDSCreateWebPageWindowEvent);
			EventBus.StartListeningEvent<PDSCreateWebPageWindowAtFixedPointEvent>(OnPDSCreateWebPageWindowAtFixedPointEvent);
			EventBus.StartListeningEvent<PDSCreateVirtualDesktopWindowEvent>(OnPDSCreateVirtualDesktopWindowEvent);
			EventBus.StartListeningEvent<PDSCreateWhiteboardWindowEvent>(OnPDSCreateWhiteboardWindowEvent);

			EventBus.StartListeningEvent<PDSClosePptWindowEvent>(OnPDSClosePptWindowEvent);
			EventBus.StartListeningEvent<PDSClosePdfWindowEvent>(OnPDSClosePdfWindowEvent);
			EventBus.StartListeningEvent<PDSClosePicWindowEvent>(OnPDSClosePicWindowEvent);
			EventBus.StartListeningEvent<PDSCloseMovWindowEvent>(OnPDSCloseMovWindowEvent);
			EventBus.StartListeningEvent<PDSCloseModelWindowEvent>(OnPDSCloseModelWindowEvent);
			EventBus.StartListeningEvent<PDSCloseWebPageWindowEvent>(OnPDSCloseWebPageWindowEvent);
			EventBus.StartListeningEvent<PDSCloseVirtualDesktopWindowEvent>(OnPDSCloseVirutalDesktopWindowEvent);
			EventBus.StartListeningEvent<PDSCloseWhiteboardWindowEvent>(OnPDSCloseWhiteboardWindowEvent);

			EventBus.StartListeningEvent<MenuLeaveFocusEvent>(OnMenuLeaveFocusEvent);

			EventBus.StartListeningEvent<VRMeetingMultiplayerStartDragContentWindowEvent>(OnVRMeetingMultiplayerStartDragContentWindowEvent);
			EventBus.StartListeningEvent<VRMeetingMultiplayerEndDragContentWindowEvent>(OnVRMeetingMultiplayerEndDragContentWindowEvent);
			EventBus.StartListeningEvent<VRMeetingMultiplayerUpdateContentWindowTransformEvent>(OnVRMeetingMultiplayerUpdateContentWindowTransformEvent);
			EventBus.StartListeningEvent<VRMeetingMultiplayerDelContentWindowEvent>(OnVRMeetingMultiplayerDelContentWindowEvent);
			EventBus.StartListeningEvent<VRMeetingMultiplayerPublishNewContentWindowEvent>(OnVRMeetingMultiplayerPublishNewContentWindowEvent);
			EventBus.StartListeningEvent<VRMeetingMultiplayerScaleContentWindowEvent>(OnVRMeetingMultiplayerScaleContentWindowEvent);
			EventBus.StartListeningEvent<VRMeetingMultiplayerPdfContentWindowChangePageEvent>(OnVRMeetingMultiplayerPdfContentWindowChangePageEvent);
			EventBus.StartListeningEvent<VRMeetingMultiplayerPptContentWindowChangePageEvent>(OnVRMeetingMultiplayerPptContentWindowChangePageEvent);
			EventBus.StartListeningEvent<VRMeetingMultiplayerPptContentWindowChangeVolumeEvent>(OnVRMeetingMultiplayerPptContentWindowChangeVolumeEvent);

			EventBus.StartListeningEvent<PDSQueryPrivatePicWindowNumEvent>(OnPDSQueryPrivatePicWindowNumEvent);
			EventBus.StartListeningEvent<PDSQueryPrivatePdfWindowNumEvent>(OnPDSQueryPrivatePdfWindowNumEvent);
			EventBus.StartListeningEvent<PDSQueryPrivatePptWindowNumEvent>(OnPDSQueryPrivatePptWindowNumEvent);
			EventBus.StartListeningEvent<PDSQueryPrivateMovWindowNumEvent>(OnPDSQueryPrivateMovWindowNumEvent);
			EventBus.StartListeningEvent<PDSQueryPrivateWebPageWindowNumEvent>(OnPDSQueryPrivateWebPageWindowNumEvent);
			EventBus.StartListeningEvent<PDSQueryPrivateVirDesktopWindowNumEvent>(OnPDSQueryPrivateVirDesktopWindowNumEvent);
			EventBus.StartListeningEvent<PDSQueryPublishedPicWindowNumEvent>(OnPDSQueryPublishedPicWindowNumEvent);
			EventBus.StartListeningEvent<PDSQueryPublishedPdfWindowNumEvent>(OnPDSQueryPublishedPdfWindowNumEvent);
			EventBus.StartListeningEvent<PDSQueryPublishedPptWindowNumEvent>(OnPDSQueryPublishedPptWindowNumEvent);
			EventBus.StartListeningEvent<PDSQueryPublishedMovWindowNumEvent>(OnPDSQueryPublishedMovWindowNumEvent);
			EventBus.StartListeningEvent<PDSQueryPublishedWebPageWindowNumEvent>(OnPDSQueryPublishedWebPageWindowNumEvent);
			EventBus.StartListeningEvent<PDSQueryPublishedVirDesktopWindowNumEvent>(OnPDSQueryPublishedVirDesktopWindowNumEvent);
			EventBus.StartListeningEvent<PDSQueryPublishedWhiteboardWindowNumEvent>(OnPDSQueryPublishedWhiteboardWindowNumEvent);
			EventBus.StartListeningEvent<PDSQueryPanelNumEvent>(OnPDSQueryPanelNumEvent);

			EventBus.StartListeningEvent<PDSPublishSelfWindowEvent>(OnPDSPublishSelfWindowEvent);
			EventBus.StartListeningEvent<PDSUnPublishSelfWindowEvent>(OnPDSUnPublishSelfWindowEvent);
			EventBus.StartListeningEvent<PDSSetFocusUiEvent>(OnPDSSetFocusUiEvent);
			EventBus.StartListeningEvent<PDSForcedClearAllPublishContentWindowEvent>(OnPDSForcedClearAllPublishContentWindowEvent);

			EventBus.StartListeningEvent<OtherPlayerJoinedRoomEvent>(OnOtherPlayerJoinedRoom);
			EventBus.StartListeningEvent<OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoom);
			EventBus.StartListeningEvent<PlayerLeftRoomEvent>(OnPlayerLeftRoomEvent);
			EventBus.StartListeningEvent<PlayerJoinedRoomEvent>(OnPlayerJoinedRoomEvent);
			EventBus.StartListeningEvent<PlayerStartReJoiningRoomEvent>(OnPlayerStartReJoiningRoomEvent);

			EventBus.StartListeningEvent<PDSRetrievePublishedWindowEvent>(OnPDSRetrievePublishedWindowEvent);

			EventBus.StartListeningEvent<VRMeetingMultiplayerPDSContentWindowUpdateImageMoveZoomEvent>(OnVRMeetingMultiplayerPDSContentWindowUpdateImageMoveZoomEvent);

			EventBus.StartListeningEvent<HostControlBeRequestedToLockShareEvent>(OnHostControlBeRequestedToLockShareEvent);

			// Registered under the PDSContentWindows priority; OnDisable unregisters it only when
			// the lifecycle manager instance still exists.
			VRMeetingAppLifeCycleManager.instance.RegisterApplicationPauseCallback(VRMeetingAppLifeCyclePriority.PDSContentWindows, OnPDSContentWindowsApplicationPause);
            EventBus.StartListeningEvent<PlayerReJoinedRoomEvent>(OnPlayerReJoinedRoomEvent);
            EventBus.StartListeningEvent<PDSForcedClearBigScreenDataEvent>(OnPDSForcedClearBigScreenDataEvent);
			EventBus.StartListeningEvent<VRMeetingMultiplayerPDSAskToRefreshPublishedContentWindowDataEvent>(OnVRMeetingMultiplayerPDSAskToRefreshPublishedContentWindowDataEvent);
			EventBus.StartListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChangedEvent);
			EventBus.StartListeningEvent<VRMeetingMultiplayerOtherUserSettingsAllowPermissionRequestChangeEvent>(OnVRMeetingMultiplayerOtherUserSettingsAllowPermissionRequestChangeEvent);

			// The request-control handler subscribes after this component's own handlers and
			// unsubscribes at the end of OnDisable.
			requestControlHandler.ListenEvents();

			// Snapshot of room membership, so a device enabled after the join event has already
			// fired still counts the local player as joined.
			selfPlayerJoinedRoom = VRMeetingMultiplayerManager.instance.IsInRoom();
			// The first fetch uses the clearing callback: it may claim room-creator windows,
			// checks owners against the online list and, when joined, schedules a no-owner search
			// 0.5 s later.
			GetContentWindowsData(OnGetContentWindowDataRequestCompleteAndClearNoOwnerWindow);

			Debug.Log("[PDSStackUiDevice][OnEnable][Leave]");
		}

        /// <summary>
        /// Reverses OnEnable: removes every EventBus subscription, the pause callback and the
        /// request-control handler's listeners.
        /// </summary>
        private void OnDisable()
        {
            EventBus.StopListeningEvent<PDSOpenFileBrowserPanelEvent>(OnOpenFileBrowserPanelEvent);
            EventBus.StopListeningEvent<PDSOpenWebBrowserPanelEvent>(OnOpenWebBrowserPanelEvent);
            EventBus.StopListeningEvent<PDSOpenVirtualDesktopPanelEvent>(OnOpenVirtualDesktopPanelEvent);
            EventBus.StopListeningEvent<PDSOpenTeamsPanelEvent>(OnOpenTeamsPanelEvent);
            EventBus.StopListeningEvent<PDSOpenSettingsPanelEvent>(OnOpenSettingsPanelEvent);
            EventBus.StopListeningEvent<PDSOpenHostControlPanelEvent>(OnOpenHostControlPanelEvent);
            EventBus.StopListeningEvent<PDSOpenWhiteboardPanelEvent>(OnOpenWhiteboardPanelEvent);

            EventBus.StopListeningEvent<PDSCreatePptFileWindowEvent>(OnPDSCreatePptFileWindowEvent);
            EventBus.StopListeningEvent<PDSCreatePdfFileWindowEvent>(OnPDSCreatePdfFileWindowEvent);
            EventBus.StopListeningEvent<PDSCreatePicFileWindowEvent>(OnPDSCreatePicFileWindowEvent);
            EventBus.StopListeningEvent<PDSCreateMovFileWindowEvent>(OnPDSCreateMovFileWindowEvent);
            EventBus.StopListeningEvent<PDSCreateModelFileWindowEvent>(OnPDSCreateModelFileWindowEvent);
            EventBus.StopListeningEvent<PDSCreateWebPageWindowEvent>(OnPDSCreateWebPageWindowEvent);
			EventBus.StopListeningEvent<PDSCreateWebPageWindowAtFixedPointEvent>(OnPDSCreateWebPageWindowAtFixedPointEvent);
			EventBus.StopListeningEvent<PDSCreateVirtualDesktopWindowEvent>(OnPDSCreateVirtualDesktopWindowEvent);
            EventBus.StopListeningEvent<PDSCreateWhiteboardWindowEvent>(OnPDSCreateWhiteboardWindowEvent);

            EventBus.StopListeningEvent<PDSClosePptWindowEvent>(OnPDSClosePptWindowEvent);
            EventBus.StopListeningEvent<PDSClosePdfWindowEvent>(OnPDSClosePdfWindowEvent);
            EventBus.StopListeningEvent<PDSClosePicWindowEvent>(OnPDSClosePicWindowEvent);
            EventBus.StopListeningEvent<PDSCloseMovWindowEvent>(OnPDSCloseMovWindowEvent);
            EventBus.StopListeningEvent<PDSCloseModelWindowEvent>(OnPDSCloseModelWindowEvent);
            EventBus.StopListeningEvent<PDSCloseWebPageWindowEvent>(OnPDSCloseWebPageWindowEvent);
            EventBus.StopListeningEvent<PDSCloseVirtualDesktopWindowEvent>(OnPDSCloseVirutalDesktopWindowEvent);
            EventBus.StopListeningEvent<PDSCloseWhiteboardWindowEvent>(OnPDSCloseWhiteboardWindowEvent);

            EventBus.StopListeningEvent<MenuLeaveFocusEvent>(OnMenuLeaveFocusEvent);

            EventBus.StopListeningEvent<VRMeetingMultiplayerStartDragContentWindowEvent>(OnVRMeetingMultiplayerStartDragContentWindowEvent);
            EventBus.StopListeningEvent<VRMeetingMultiplayerEndDragContentWindowEvent>(OnVRMeetingMultiplayerEndDragContentWindowEvent);
            EventBus.StopListeningEvent<VRMeetingMultiplayerUpdateContentWindowTransformEvent>(OnVRMeetingMultiplayerUpdateContentWindowTransformEvent);
            EventBus.StopListeningEvent<VRMeetingMultiplayerDelContentWindowEvent>(OnVRMeetingMultiplayerDelContentWindowEvent);
            EventBus.StopListeningEvent<VRMeetingMultiplayerPublishNewContentWindowEvent>(OnVRMeetingMultiplayerPublishNewContentWindowEvent);
            EventBus.StopListeningEvent<VRMeetingMultiplayerScaleContentWindowEvent>(OnVRMeetingMultiplayerScaleContentWindowEvent);
            EventBus.StopListeningEvent<VRMeetingMultiplayerPdfContentWindowChangePageEvent>(OnVRMeetingMultiplayerPdfContentWindowChangePageEvent);
            EventBus.StopListeningEvent<VRMeetingMultiplayerPptContentWindowChangePageEvent>(OnVRMeetingMultiplayerPptContentWindowChangePageEvent);
            EventBus.StopListeningEvent<VRMeetingMultiplayerPptContentWindowChangeVolumeEvent>(OnVRMeetingMultiplayerPptContentWindowChangeVolumeEvent);

            EventBus.StopListeningEvent<PDSQueryPrivatePicWindowNumEvent>(OnPDSQueryPrivatePicWindowNumEvent);
            EventBus.StopListeningEvent<PDSQueryPrivatePdfWindowNumEvent>(OnPDSQueryPrivatePdfWindowNumEvent);
            EventBus.StopListeningEvent<PDSQueryPrivatePptWindowNumEvent>(OnPDSQueryPrivatePptWindowNumEvent);
            EventBus.StopListeningEvent<PDSQueryPrivateMovWindowNumEvent>(OnPDSQueryPrivateMovWindowNumEvent);
            EventBus.StopListeningEvent<PDSQueryPrivateWebPageWindowNumEvent>(OnPDSQueryPrivateWebPageWindowNumEvent);
            EventBus.StopListeningEvent<PDSQueryPrivateVirDesktopWindowNumEvent>(OnPDSQueryPrivateVirDesktopWindowNumEvent);
            EventBus.StopListeningEvent<PDSQueryPublishedPicWindowNumEvent>(OnPDSQueryPublishedPicWindowNumEvent);
            EventBus.StopListeningEvent<PDSQueryPublishedPdfWindowNumEvent>(OnPDSQueryPublishedPdfWindowNumEvent);
            EventBus.StopListeningEvent<PDSQueryPublishedPptWindowNumEvent>(OnPDSQueryPublishedPptWindowNumEvent);
            EventBus.StopListeningEvent<PDSQueryPublishedMovWindowNumEvent>(OnPDSQueryPublishedMovWindowNumEvent);
            EventBus.StopListeningEvent<PDSQueryPublishedWebPageWindowNumEvent>(OnPDSQueryPublishedWebPageWindowNumEvent);
            EventBus.StopListeningEvent<PDSQueryPublishedVirDesktopWindowNumEvent>(OnPDSQueryPublishedVirDesktopWindowNumEvent);
            EventBus.StopListeningEvent<PDSQueryPublishedWhiteboardWindowNumEvent>(OnPDSQueryPublishedWhiteboardWindowNumEvent);
            EventBus.StopListeningEvent<PDSQueryPanelNumEvent>(OnPDSQueryPanelNumEvent);

            EventBus.StopListeningEvent<PDSPublishSelfWindowEvent>(OnPDSPublishSelfWindowEvent);
            EventBus.StopListeningEvent<PDSUnPublishSelfWindowEvent>(OnPDSUnPublishSelfWindowEvent);
            EventBus.StopListeningEvent<PDSSetFocusUiEvent>(OnPDSSetFocusUiEvent);
            EventBus.StopListeningEvent<PDSForcedClearAllPublishContentWindowEvent>(OnPDSForcedClearAllPublishContentWindowEvent);

            EventBus.StopListeningEvent<OtherPlayerJoinedRoomEvent>(OnOtherPlayerJoinedRoom);
            EventBus.StopListeningEvent<OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoom);
            EventBus.StopListeningEvent<PlayerJoinedRoomEvent>(OnPlayerJoinedRoomEvent);
            EventBus.StopListeningEvent<PlayerStartReJoiningRoomEvent>(OnPlayerStartReJoiningRoomEvent);

            EventBus.StopListeningEvent<PDSRetrievePublishedWindowEvent>(OnPDSRetrievePublishedWindowEvent);

            EventBus.StopListeningEvent<VRMeetingMultiplayerPDSContentWindowUpdateImageMoveZoomEvent>(OnVRMeetingMultiplayerPDSContentWindowUpdateImageMoveZoomEvent);

			EventBus.StopListeningEvent<HostControlBeRequestedToLockShareEvent>(OnHostControlBeRequestedToLockShareEvent);

			// The lifecycle manager may be null at teardown, so the unregister call is skipped in
			// that case instead of dereferencing it.
			if (null != VRMeetingAppLifeCycleManager.instance)
			{
                VRMeetingAppLifeCycleManager.instance.UnregisterApplicationPauseCallback(VRMeetingAppLifeCyclePriority.PDSContentWindows, OnPDSContentWindowsApplicationPause);
            }
			EventBus.StopListeningEvent<PlayerReJoinedRoomEvent>(OnPlayerReJoinedRoomEvent);

            EventBus.StopListeningEvent<PlayerLeftRoomEvent>(OnPlayerLeftRoomEvent);
            EventBus.StopListeningEvent<PDSForcedClearBigScreenDataEvent>(OnPDSForcedClearBigScreenDataEvent);
			EventBus.StopListeningEvent<VRMeetingMultiplayerPDSAskToRefreshPublishedContentWindowDataEvent>(OnVRMeetingMultiplayerPDSAskToRefreshPublishedContentWindowDataEvent);
			EventBus.StopListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChangedEvent);
			EventBus.StopListeningEvent<VRMeetingMultiplayerOtherUserSettingsAllowPermissionRequestChangeEvent>(OnVRMeetingMultiplayerOtherUserSettingsAllowPermissionRequestChangeEvent);

			requestControlHandler.UnListenEvents();
		}

        /// <summary>
        /// Tears down in a fixed order: unpublishes own windows while publishedUis and the window
        /// data are still in place, then clears the map, marks the object destroyed and stops all
        /// coroutines.
        /// </summary>
        private void OnDestroy()
        {
			Debug.Log("[PDSStackUiDevice][OnDestroy][Enter]");

			// Must run before publishedUis is cleared and before coroutines stop, because it walks
			// contentWindows and reads each window's published data.
			UnPublishSelfWindows();

            if (null != publishedUis)
			{
                publishedUis.Clear();
            }

            // Set before StopAllCoroutines so web callbacks still in flight see the flag and
            // return without touching destroyed windows.
            isDestroy = true;

            StopAllCoroutines();

			selfPlayerJoinedRoom = false;

			unpublishedUiGuids.Clear();

			Debug.Log("[PDSStackUiDevice][OnDestroy][Leave] selfPlayerJoinedRoom : " + selfPlayerJoinedRoom.ToString());
        }

		/// <summary>
		/// Forwards only the pause half as PDSStackUiDeviceApplicationPauseEvent(true); the
		/// matching false event is raised by OnResumeGetContentWindowDataRequestComplete once
		/// windows have been refreshed after rejoining.
		/// </summary>
		private void OnPDSContentWindowsApplicationPause(bool inPause)
		{
			Debug.Log("[PDSStackUiDevice][OnPDSContentWindowsApplicationPause] inPause : " + inPause.ToString());

			if (inPause)
			{
				EventBus.TriggerEvent(new PDSStackUiDeviceApplicationPauseEvent(inPause));
			}
		}

		/// <summary>
		/// After a rejoin, replaces the timed blocker with one that lasts exactly as long as the
		/// window-list fetch, then reconciles windows without the owner-online checks.
		/// </summary>
		private void OnPlayerReJoinedRoomEvent(PlayerReJoinedRoomEvent inEvent)
		{
            Debug.Log("[PDSStackUiDevice][OnPlayerReJoinedRoomEvent][Enter] User rejoined room, need to get published content windows data again");

			// The 20 s blocker started at rejoin time is stopped and its blockers lifted first, so
			// the blocking below is the only one active and ends when the fetch completes.
			if (null != showContentWindowsBlockerCoroutine)
			{
                StopCoroutine(showContentWindowsBlockerCoroutine);
                Debug.Log("[PDSStackUiDevice] showContentWindowsBlockerCoroutine stop");
				showContentWindowsBlockerCoroutine = null;

				for (int i = 0; i < contentWindows.Count; ++i)
				{
					if (null != contentWindows[i])
					{
						contentWindows[i].SetBlockerActive(false, true);
					}
				}
			}

            // Every window is blocked while the new list is fetched, so the user cannot act on a
            // window the refresh may close or move.
            for (int i = 0; i < contentWindows.Count; ++i)
			{
				if (null != contentWindows[i])
				{
					contentWindows[i].SetBlockerActive(true, true);
				}
			}

			// Anonymous callback: lifts all blockers first, then runs the plain completion, which
			// creates, updates and removes windows but does not claim owners or schedule a
			// no-owner search.
			GetContentWindowsData(delegate (string inStr) {
				for (int i = 0; i < contentWindows.Count; ++i)
				{
					if (null != contentWindows[i])
					{
						contentWindows[i].SetBlockerActive(false, true);
					}
				}

				OnGetContentWindowDataRequestComplete(inStr);
			});

			Debug.Log("[PDSStackUiDevice][OnPlayerReJoinedRoomEvent][Leave]");
		}

        /// <summary>
        /// On joining, marks the player joined only when the local profile is loaded, then blocks
        /// windows and refetches the list through the resume callback, which lifts the blockers and
        /// raises the resume event.
        /// </summary>
        private void OnPlayerJoinedRoomEvent(PlayerJoinedRoomEvent inEvent)
        {
            Debug.Log("[PDSStackUiDevice][OnPlayerJoinedRoomEvent][Enter]");
			// Each link of UsersData.Me.Profile is checked; if any is null selfPlayerJoinedRoom
			// stays as it was but the fetch below still runs.
			if (null != VRMeetingDataManager.instance.UsersData && 
					null != VRMeetingDataManager.instance.UsersData.Me && 
					null != VRMeetingDataManager.instance.UsersData.Me.Profile)
			{
				Debug.Log("[PDSStackUiDevice][OnPlayerJoinedRoomEvent] My id : " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id);
                selfPlayerJoinedRoom = true;
                Debug.Log("[PDSStackUiDevice][OnPlayerJoinedRoomEvent] selfPlayerJoinedRoom : " + selfPlayerJoinedRoom.ToString());
            }

            // Same hand-over as in OnPlayerReJoinedRoomEvent: the timed blocker is stopped and
            // lifted so that only the fetch-length blocking below remains.
            if (null != showContentWindowsBlockerCoroutine)
            {
                StopCoroutine(showContentWindowsBlockerCoroutine);
                Debug.Log("[PDSStackUiDevice] showContentWindowsBlockerCoroutine stop");
				showContentWindowsBlockerCoroutine = null;

                for (int i = 0; i < contentWindows.Count; ++i)
                {
                    if (null != contentWindows[i])
                    {
                        contentWindows[i].SetBlockerActive(false, true);
                    }
                }
            }

            for (int i = 0; i < contentWindows.Count; ++i)
            {
                if (null != contentWindows[i])
                {
                    contentWindows[i].SetBlockerActive(true, true);
                }
            }

			// OnResumeGetContentWindowDataRequestComplete lifts the blockers set above and raises
			// PDSStackUiDeviceApplicationPauseEvent(false) after reconciling.
			GetContentWindowsData(OnResumeGetContentWindowDataRequestComplete);

            Debug.Log("[PDSStackUiDevice][OnPlayerJoinedRoomEvent][Leave]");
        }

        /// <summary>
        /// Only clears the joined flag, which stops new no-owner searches and owner-less marking;
        /// windows already shown are kept.
        /// </summary>
        private void OnPlayerLeftRoomEvent(PlayerLeftRoomEvent inEvent)
		{
            Debug.Log("[PDSStackUiDevice][OnPlayerLeftRoomEvent][Enter]");
			selfPlayerJoinedRoom = false;
            Debug.Log("[PDSStackUiDevice][OnPlayerLeftRoomEvent][Leave] selfPlayerJoinedRoom : " + selfPlayerJoinedRoom.ToString());
        }

        /// <summary>
        /// Blocks window input for up to 20 s while the rejoin is in progress; a later join or
        /// rejoin-complete event replaces this with fetch-length blocking.
        /// </summary>
        private void OnPlayerStartReJoiningRoomEvent(PlayerStartReJoiningRoomEvent inEvent)
        {
            Debug.Log("[PDSStackUiDevice][OnPlayerStartReJoiningRoomEvent][Enter] Player try to re-join the room, block window operation");

			if (null != showContentWindowsBlockerCoroutine)
			{
                StopCoroutine(showContentWindowsBlockerCoroutine);
                Debug.Log("[PDSStackUiDevice] showContentWindowsBlockerCoroutine stop");
				showContentWindowsBlockerCoroutine = null;
			}
			// Any earlier blocker coroutine is stopped first, so at most one
			// ShowContentWindowsBlocker runs and the 20 s count restarts from zero.
			showContentWindowsBlockerCoroutine = StartCoroutine(ShowContentWindowsBlocker());
            Debug.Log("[PDSStackUiDevice] showContentWindowsBlockerCoroutine start");

            Debug.Log("[PDSStackUiDevice][OnPlayerStartReJoiningRoomEvent][Leave]");
        }

        /// <summary>
        /// Unpublishes every window in contentWindows whose published owner is the local user,
        /// except windows that IsAbleToClearIfOwnerOffline protects; other users' windows are left
        /// alone.
        /// </summary>
        private void UnPublishSelfWindows()
        {
            Debug.Log("[PDSStackUiDevice][UnPublishSelfWindows] publishedUis :" + publishedUis.Count.ToString() + ", contentWindows : " + contentWindows.Count.ToString());

			if (null != VRMeetingDataManager.instance && 
				null != VRMeetingDataManager.instance.SessionData && 
				null != VRMeetingDataManager.instance.SessionData.CurrentFileRoomData)
			{
                Debug.Log("[PDSStackUiDevice][UnPublishSelfWindows] permanent : " + VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.permanentPublicWindows);
            }

            for (int i = 0; i < contentWindows.Count; ++i)
            {
                // Windows with no published data are private and are skipped, since there is
                // nothing to unpublish.
                if (null != contentWindows[i] && 
					null != contentWindows[i].MyPublishedContentWindowData)
				{
					// Protected windows stay published after the owner leaves: creator windows in
					// a personal office, and creator pic windows in a room with permanent public
					// windows.
					if (!IsAbleToClearIfOwnerOffline(contentWindows[i].MyPublishedContentWindowData.contentType, contentWindows[i].MyPublishedContentWindowData.isPublishedByRoomCreator))
					{
                        Debug.Log("[PDSStackUiDevice][UnPublishSelfWindows] The window is published by room creator, guid : " + contentWindows[i].MyPublishedContentWindowData.guid);
                        continue;
                    }

                    // An empty ownerId never matches, so a window without an owner is not
                    // unpublished by this device.
                    if (!string.IsNullOrEmpty(contentWindows[i].MyPublishedContentWindowData.ownerId) && 
						contentWindows[i].MyPublishedContentWindowData.ownerId == VRMeetingDataManager.instance.UsersData.Me.Profile.Id)
					{
						Debug.Log("[PDSStackUiDevice][UnPublishSelfWindows] Try to unpublish self window : " + contentWindows[i].MyPublishedContentWindowData.guid);
						contentWindows[i].QuickUnPublishAndUnCastToBigScreen();
                    }
                }
            }
        }

        /// <summary>
        /// Opens the file browser panel, or closes it when one is already open, after making sure a
        /// sync menu reference exists.
        /// </summary>
        private void OnOpenFileBrowserPanelEvent(PDSOpenFileBrowserPanelEvent inEvent)
		{
            Debug.Log("[PDSStackUiDevice][OnOpenFileBrowserPanelEvent] hand : " + inEvent.OpenHand.ToString() + " ref go : " + inEvent.RefGameObject?.ToString());

			if (null == panelFactory)
			{
                Debug.LogError("[PDSStackUiDevice][OnOpenFileBrowserPanelEvent] No panelFactory, please assign it");
                return;
            }

			// The reference object of the first open event is kept as the sync menu ref; later
			// events do not replace it until OnMenuLeaveFocusEvent resets it to null.
			if (null == stackUiHandler.GetSyncMenuRef())
			{
                stackUiHandler.SetSyncMenuRef(inEvent.RefGameObject);
            }

            OpenOrClosePanel<PDSPanelFileBrowserController>();
        }
        /// <summary>
        /// Same check-reference-then-toggle sequence as the file browser handler, for the web
        /// browser panel.
        /// </summary>
        private void OnOpenWebBrowserPanelEvent(PDSOpenWebBrowserPanelEvent inEvent)
        {
            Debug.Log("[PDSStackUiDevice][OnOpenWebBrowserPanelEvent] hand : " + inEvent.OpenHand.ToString() + " ref go : " + inEvent.RefGameObject?.ToString());

            if (null == panelFactory)
            {
                Debug.LogError("[PDSStackUiDevice][OnOpenWebBrowserPanelEvent] No panelFactory, please assign it");
                return;
            }

            if (null == stackUiHandler.GetSyncMenuRef())
            {
                stackUiHandler.SetSyncMenuRef(inEvent.RefGameObject);
            }

            OpenOrClosePanel<PDSPanelWebBrowserController>();
        }
        /// <summary>
        /// Same sequence for the virtual desktop panel.
        /// </summary>
        private void OnOpenVirtualDesktopPanelEvent(PDSOpenVirtualDesktopPanelEvent inEvent)
        {
			Debug.Log("[PDSStackUiDevice][OnOpenVirtualDesktopPanelEvent] hand : " + inEvent.OpenHand.ToString() + " ref go : " + inEvent.RefGameObject?.ToString());

			if (null == panelFactory)
			{
				Debug.LogError("[PDSStackUiDevice][OnOpenVirtualDesktopPanelEvent] No panelFactory, please assign it");
				return;
			}

			if (null == stackUiHandler.GetSyncMenuRef())
			{
				stackUiHandler.SetSyncMenuRef(inEvent.RefGameObject);
			}

			OpenOrClosePanel<PDSPanelVirtualDesktopController>();
        }

        private void OnOpenTeamsPanelEvent(PDSOpenTeamsPanelEvent inEvent)
        {

        }

        private void OnOpenSettingsPanelEvent(PDSOpenSettingsPanelEvent inEvent)
        {

        }

        /// <summary>
        /// Same sequence for the host control panel; like the others it does nothing beyond logging
        /// when panelFactory is unassigned.
        /// </summary>
        private void OnOpenHostControlPanelEvent(PDSOpenHostControlPanelEvent inEvent)
		{
            Debug.Log("[PDSStackUiDevice][OnOpenHostControlPanelEvent] hand : " + inEvent.OpenHand.ToString() + " ref go : " + inEvent.RefGameObject?.ToString());

			if (null == panelFactory)
			{
                Debug.LogError("[PDSStackUiDevice][OnOpenHostControlPanelEvent] No panelFactory, please assign it");
                return;
            }

			if (null == stackUiHandler.GetSyncMenuRef())
			{
                stackUiHandler.SetSyncMenuRef(inEvent.RefGameObject);
            }

            OpenOrClosePanel<PDSPanelHostControlController>();
        }

        /// <summary>
        /// Same sequence for the whiteboard panel.
        /// </summary>
        private void OnOpenWhiteboardPanelEvent(PDSOpenWhiteboardPanelEvent inEvent)
		{
            Debug.Log("[PDSStackUiDevice][OnOpenWhiteboardPanelEvent] hand : " + inEvent.OpenHand.ToString() + " ref go : " + inEvent.RefGameObject?.ToString());

			if (null == panelFactory)
			{
                Debug.LogError("[PDSStackUiDevice][OnOpenWhiteboardPanelEvent] No panelFactory, please assign it");
                return;
            }

			if (null == stackUiHandler.GetSyncMenuRef())
			{
                stackUiHandler.SetSyncMenuRef(inEvent.RefGameObject);
            }

            OpenOrClosePanel<PDSPanelWhiteboardController>();
        }

        /// <summary>
        /// Scans panels in order and returns the first one that has a T component; an empty list,
        /// or no match, returns null because tempFound stays null after the last GetComponent.
        /// </summary>
        private T GetExistedPanel<T>() where T : PDSPanelBaseController
		{
			T tempFound = null;

			for (int i = 0; i < panels.Count; ++i)
			{
				tempFound = panels[i].GetComponent<T>();
				if (null != tempFound)
				{
					return tempFound;
				}
			}

			return tempFound;
		}

        /// <summary>
        /// Keeps each panel listed once: a duplicate is logged and removed, then added again at the
        /// end of the list.
        /// </summary>
        private void AddToPanelList(PDSPanelBaseController inPanel)
		{
			if (panels.Contains(inPanel))
			{
                Debug.LogError("[PDSStackUiDevice][AddToPanelList] panels have the panel already : " + inPanel.name + ", remove it first");
                panels.Remove(inPanel);
            }

            panels.Add(inPanel);
        }

        /// <summary>
        /// Removing a panel that is not in the list is a silent no-op apart from the log line.
        /// </summary>
        private void RemoveFromPanelList(PDSPanelBaseController inPanel)
		{
            Debug.Log("[PDSStackUiDevice][RemoveFromPanelList] Try to remove panel : " + inPanel.name + " from list");

			if (panels.Contains(inPanel))
			{
				panels.Remove(inPanel);
			}
		}

        /// <summary>
        /// Toggles the panel of type T: if GetExistedPanel finds one it is closed, otherwise a new
        /// one is created through panelFactory and opened.
        /// </summary>
        private void OpenOrClosePanel<T>() where T : PDSPanelBaseController
		{
			string tempTypeStr = typeof(T).ToString();
			T tempExistedPanelComponent = GetExistedPanel<T>();
            if (null != tempExistedPanelComponent)
			{
                // Close
                Debug.Log("[PDSStackUiDevice][OpenOrClosePanel] " + tempTypeStr + " already existed, close it");
				// Taken out of the stack and the list before Close, so no stack or list lookup
				// reaches a panel that is closing.
				stackUiHandler.RemoveUiObjFromStack(tempExistedPanelComponent);
                RemoveFromPanelList(tempExistedPanelComponent);
                tempExistedPanelComponent.Close();
                return;
            }

			// Open
			tempExistedPanelComponent = panelFactory.CreatePanel<T>();

			// A failed create returns before the panel is listed or stacked, so no half-built
			// panel stays in either.
			if (null == tempExistedPanelComponent)
			{
                Debug.LogError("[PDSStackUiDevice][OpenOrClosePanel] Unable to create panel of " + tempTypeStr);
                return;
            }

            // Order for a new panel: list, default stack (null reference), Open, status bar,
            // device reference, then focus.
            AddToPanelList(tempExistedPanelComponent);
			stackUiHandler.AddUiToOtherStackOfUi(null, tempExistedPanelComponent);

			Debug.Log("[PDSStackUiDevice][OpenOrClosePanel] Try to open panel of type : " + tempTypeStr);
			tempExistedPanelComponent.Open();
			tempExistedPanelComponent.SetupStatusBar();
			tempExistedPanelComponent.SetupDeviceRef(this);
			tempExistedPanelComponent.IsFocus = true;
		}

		/// <summary>
		/// Adds the window once, moving a duplicate to the end, and raises
		/// PDSContentWindowNumChangedEvent with this GameObject's instance id so listeners know
		/// which device's count changed.
		/// </summary>
		private void AddToContentWindowList(PDSContentWindowBaseController inWin)
		{
			if (contentWindows.Contains(inWin))
			{
				Debug.LogError("[PDSStackUiDevice][AddToContentWindowList] winList have the window already : " + inWin.name + ", remove it first");
				contentWindows.Remove(inWin);
			}

			contentWindows.Add(inWin);

			EventBus.TriggerEvent(new PDSContentWindowNumChangedEvent(gameObject.GetInstanceID()));
		}

		/// <summary>
		/// Raises the count-changed event even when the window was not in the list.
		/// </summary>
		private void RemoveFromContentWindowlList(PDSContentWindowBaseController inWin)
		{
            Debug.Log("[PDSStackUiDevice][RemoveFromContentWindowlList] Try to remove window : " + inWin.name + " from list");

			if (contentWindows.Contains(inWin))
			{
				contentWindows.Remove(inWin);
			}

            EventBus.TriggerEvent(new PDSContentWindowNumChangedEvent(gameObject.GetInstanceID()));
        }

		/// <summary>
		/// Only a window with published data and a non-empty guid can be in publishedUis; the
		/// destroy event is raised before the key is removed, and only when the key was present.
		/// </summary>
		private void RemoveFromPublishedWindowList(PDSContentWindowBaseController inWin)
		{
			if (null != inWin.MyPublishedContentWindowData && !string.IsNullOrEmpty(inWin.MyPublishedContentWindowData.guid))
			{
                Debug.Log("[PDSStackUiDevice][RemoveFromPublishedWindowList] Try to remove window : " + inWin.MyPublishedContentWindowData.guid + " from published UI list");
				if (publishedUis.ContainsKey(inWin.MyPublishedContentWindowData.guid))
				{
                    EventBus.TriggerEvent(new PDSDestroyPublishedWindowEvent(inWin.MyPublishedContentWindowData.guid));
                    publishedUis.Remove(inWin.MyPublishedContentWindowData.guid);
                }
            }
        }

        /// <summary>
        /// Creates a private window of type T and places it from the event: with a reference object
        /// it joins that object's stack, with no reference and a zero TargetPosition it joins the
        /// default stack, otherwise it takes the exact target pose and is not stacked.
        /// </summary>
        private void CreateContentWindowAndPutToStack<T> (PDSCreateContentWindowBaseEvent inEvent) where T : PDSContentWindowBaseController
		{
            Debug.Log("[PDSStackUiDevice][CreateContentWindowAndPutToStack] Try to create window : " + typeof(T).ToString());

			T tempWin = contentWinFactory.CreateContentWindow<T>();

			if (null != tempWin)
			{
                Debug.Log("[PDSStackUiDevice][CreateContentWindowAndPutToStack] Created window, GOID : " + tempWin.gameObject.GetInstanceID().ToString());

				// GetComponent can return null when the reference object has no PDSUiStackObj, in
				// which case null is passed to the stack handler.
				if (null != inEvent.RefGameObject)
				{
					PDSUiStackObj tempSyncUiObj = inEvent.RefGameObject.GetComponent<PDSUiStackObj>();

					stackUiHandler.AddUiToOtherStackOfUi(tempSyncUiObj, tempWin);
				}
				else
				{
					// Vector3.zero stands for no position: a TargetPosition of (0, 0, 0) falls
					// back to stacking, while (0, 1.2, 2) places the window at that point with
					// TargetRotation.
					if (Vector3.zero == inEvent.TargetPosition)
					{
						stackUiHandler.AddUiToOtherStackOfUi(null, tempWin);
					}
					else
					{
						tempWin.transform.position = inEvent.TargetPosition;
						tempWin.transform.rotation = inEvent.TargetRotation;
					}
				}

				// Listed before Open, so anything Open triggers already sees the window in
				// contentWindows and the window-count event has already fired.
				AddToContentWindowList(tempWin);
				tempWin.Open(inEvent.OtherInfo);
				
				tempWin.SetupDeviceRef(this);
				tempWin.IsFocus = true;

				// Locking is applied after Open, so the buttons it processes already exist on the
				// opened window.
				if (hostControlLockSharing)
				{
					Debug.Log("[PDSStackUiDevice][CreateContentWindowAndPutToStack] hostControlLockSharing : " + hostControlLockSharing.ToString() + ", need to make the cast to big screen and publish buttons to lock");
					tempWin.ProcessBtnsByHostControl(hostControlLockSharing);
                }

				// If just create and close menu, automatically publish the window
				if (inEvent.SetPublicByDefault)
				{
                    // Publishing by default calls both the status bar's and its view's publish
                    // handler, the same pair a publish-button click drives.
                    Debug.Log("[PDSStackUiDevice][CreateContentWindowAndPutToStack] Set Public By Default!");
                    tempWin.StatusBar.OnPublishBtnClick();
                    tempWin.StatusBar.StatusBarView.OnPublishBtnClick();
                }
			}
			else
			{
                Debug.LogError("[PDSStackUiDevice][CreateContentWindowAndPutToStack] Create content window failed");
            }
		}

		/// <summary>
		/// Shows a published window described by server data. A guid already in publishedUis
		/// updates that window in place; otherwise a new window of type T is created, listed and
		/// mapped. Either way the controls follow whether the local user is owner, co-owner or
		/// neither, and PDSCreatePublishedWindowEvent is raised.
		/// </summary>
		private void CreatePublishedContentWindow<T>(PublishedContentWindowData inData) where T : PDSContentWindowBaseController
		{
			Debug.Log("[PDSStackUiDevice][CreatePublishedContentWindow][Enter] Try to create window : " + typeof(T).ToString());

			if (!string.IsNullOrEmpty(inData.guid) && publishedUis.ContainsKey(inData.guid))
			{
                publishedUis[inData.guid].IsPublished = true;
                publishedUis[inData.guid].SetupPublishedContentWindowData(inData);
                publishedUis[inData.guid].SetupStatusBar();
				publishedUis[inData.guid].SetLaserPenColliderActive(true);
				publishedUis[inData.guid].StatusBar.StatusBarView.ReEnableTitleText();
				publishedUis[inData.guid].StatusBar.StatusBarView.ReEnableOwnerName();

				// Owner and co-owner get the control bar, dragging and inner content dragging;
				// everyone else gets a read-only window.
				if (inData.ownerId == VRMeetingDataManager.instance.UsersData.Me.Profile.Id || inData.HasCoOwnerId(VRMeetingDataManager.instance.UsersData.Me.Profile.Id))
				{
                    Debug.Log("[PDSStackUiDevice][CreatePublishedContentWindow] Local user is owner or co-owner");
					publishedUis[inData.guid].StatusBar.StatusBarView.SetControlBarShow(true);

					// pic, mov, sizeAsBigScreen = true => Unable to drag
					if (publishedUis[inData.guid].IsSizeAsBigScreen())
					{
						// A window sized as a big screen keeps drag disabled even for its owner,
						// so it stays aligned with the screen.
						publishedUis[inData.guid].SetEnableDrag(false);
					}
					else
					{
                        publishedUis[inData.guid].SetEnableDrag(true);
                    }
					publishedUis[inData.guid].SetAllowInnerContentDragging(true);

					// A co-owner is not shown the sharing-number warning, since that limit
					// concerns the owner's own shares.
					if (inData.HasCoOwnerId(VRMeetingDataManager.instance.UsersData.Me.Profile.Id))
					{
						// Since this instance is owner's co-owner, no need to show unable to share warning
						publishedUis[inData.guid].StatusBar.StatusBarView.CanShowNumberLimitWarn(false);
					}
				}
				else
				{
					// Viewers also never see the number-limit warning, because they cannot share
					// this window.
					Debug.Log("[PDSStackUiDevice][CreatePublishedContentWindow] Local user is not owner and not co-owner");
					publishedUis[inData.guid].StatusBar.StatusBarView.SetControlBarShow(false);
					publishedUis[inData.guid].SetEnableDrag(false);

                    publishedUis[inData.guid].SetAllowInnerContentDragging(false);

					publishedUis[inData.guid].StatusBar.StatusBarView.CanShowNumberLimitWarn(false);
				}
			}
			else
			{
				// New-window branch: inData.guid must be non-null here, because Dictionary.Add
				// rejects a null key.
				T tempWin = contentWinFactory.CreateContentWindow<T>();

                if (null != tempWin)
				{
                    tempWin.IsPublished = true;
                    AddToContentWindowList(tempWin);

                    publishedUis.Add(inData.guid, tempWin);

					tempWin.SetupPublishedContentWindowData(inData);

					// Check if is casted to big screen
					PDSContentWindowBaseController tempBaseWin = tempWin as PDSContentWindowBaseController;
					// Casting state is rebuilt from geometry, since the server data passed in
					// carries no explicit cast flag that this code reads.
					if (null != tempBaseWin)
					{
						// A window counts as cast to screen i when the squared position gap is
						// under 0.1 (about 0.32 m apart) and the squared differences of Euler
						// angles and scale are also under 0.1; 0.3 m gives 0.09 and matches, 0.4 m
						// gives 0.16 and does not. Every matching screen index is flagged.
						int tempBigScreenNum = VRMeetingPDSBigScreenManager.instance.GetBigScreenNumber();
						for (int i = 0; i < tempBigScreenNum; ++i)
						{
							GameObject tempBigScreenGo = VRMeetingPDSBigScreenManager.instance.GetBigScreenObject(i);
							if (Vector3.SqrMagnitude(tempBigScreenGo.transform.position - tempBaseWin.transform.position) < 0.1f) // about 30cm
							{
								if (Vector3.SqrMagnitude(tempBigScreenGo.transform.rotation.eulerAngles - tempBaseWin.transform.rotation.eulerAngles) < 0.1f &&
										Vector3.SqrMagnitude(tempBigScreenGo.transform.localScale - tempBaseWin.transform.localScale) < 0.1f)
								{
                                    Debug.Log("[PDSStackUiDevice][CreatePublishedContentWindow] Window is near big screen, index : " + i.ToString());
									tempBaseWin.SetIsCastingToBigScreen(i, true);
								}
							}
						}
					}

                    // Status bar, owner buttons and cast-menu button are set up after casting
                    // state is known, so they can reflect it.
                    tempWin.SetupStatusBar();

                    tempWin.SetupOwnerButtons();
                    tempWin.StatusBar.StatusBarView.SetOpenCastToBigScrnMenuBtnByBigScrnNum();

					tempWin.SetupDeviceRef(this);

					tempWin.SetLaserPenColliderActive(true);
					tempWin.StatusBar.StatusBarView.ReEnableTitleText();
					tempWin.StatusBar.StatusBarView.ReEnableOwnerName();

					// Same owner, co-owner and viewer rules as the existing-window branch above,
					// applied to the window just created.
					if (inData.ownerId == VRMeetingDataManager.instance.UsersData.Me.Profile.Id || inData.HasCoOwnerId(VRMeetingDataManager.instance.UsersData.Me.Profile.Id))
					{
						Debug.Log("[PDSStackUiDevice][CreatePublishedContentWindow] Local user is owner or co-owner");
						publishedUis[inData.guid].StatusBar.StatusBarView.SetControlBarShow(true);
						if (publishedUis[inData.guid].IsSizeAsBigScreen())
						{
							publishedUis[inData.guid].SetEnableDrag(false);
						}
						else
						{
							publishedUis[inData.guid].SetEnableDrag(true);
						}
						publishedUis[inData.guid].SetAllowInnerContentDragging(true);

						if (inData.HasCoOwnerId(VRMeetingDataManager.instance.UsersData.Me.Profile.Id))
						{
							// Since this instance is owner's co-owner, no need to show unable to share warning
							publishedUis[inData.guid].StatusBar.StatusBarView.CanShowNumberLimitWarn(false);
						}
					}
					else
					{
						Debug.Log("[PDSStackUiDevice][CreatePublishedContentWindow] Local user is not owner and not co-owner");
						publishedUis[inData.guid].StatusBar.StatusBarView.SetControlBarShow(false);
						publishedUis[inData.guid].SetEnableDrag(false);

						publishedUis[inData.guid].SetAllowInnerContentDragging(false);

						publishedUis[inData.guid].StatusBar.StatusBarView.CanShowNumberLimitWarn(false);
					}

					// PDSCreatePublishedWindowFromOtherEvent is raised only for newly created
					// windows, while PDSCreatePublishedWindowEvent below fires for updates as
					// well.
					EventBus.TriggerEvent(new PDSCreatePublishedWindowFromOtherEvent(inData.guid));
                }
			}

			EventBus.TriggerEvent(new PDSCreatePublishedWindowEvent(inData.guid));

			Debug.Log("[PDSStackUiDevice][CreatePublishedContentWindow][Leave]");
        }

        /// <summary>
        /// Each create handler maps one event type to one window controller type and shares the
        /// placement and setup in CreateContentWindowAndPutToStack.
        /// </summary>
        private void OnPDSCreatePptFileWindowEvent(PDSCreatePptFileWindowEvent inEvent)
        {
            Debug.Log("[PDSStackUiDevice][OnPDSCreatePptFileWindowEvent]");

			CreateContentWindowAndPutToStack<PDSContentWindowPptMenuController>(inEvent);
        }
        private void OnPDSCreatePdfFileWindowEvent(PDSCreatePdfFileWindowEvent inEvent)
        {
            Debug.Log("[PDSStackUiDevice][OnPDSCreatePdfFileWindowEvent]");

			CreateContentWindowAndPutToStack<PDSContentWindowPdfMenuController>(inEvent);
		}
        private void OnPDSCreatePicFileWindowEvent(PDSCreatePicFileWindowEvent inEvent)
        {
			Debug.Log("[PDSStackUiDevice][OnPDSCreatePicFileWindowEvent]");

			CreateContentWindowAndPutToStack<PDSContentWindowPicMenuController>(inEvent);
        }
        private void OnPDSCreateMovFileWindowEvent(PDSCreateMovFileWindowEvent inEvent)
        {
			Debug.Log("[PDSStackUiDevice][OnPDSCreateMovFileWindowEvent]");

			CreateContentWindowAndPutToStack<PDSContentWindowMovMenuController>(inEvent);
        }
        private void OnPDSCreateModelFileWindowEvent(PDSCreateModelFileWindowEvent inEvent)
        {
			Debug.Log("[PDSStackUiDevice][OnPDSCreateModelFileWindowEvent]");

			CreateContentWindowAndPutToStack<PDSContentWindowModelMenuController>(inEvent);
        }
        private void OnPDSCreateWebPageWindowEvent(PDSCreateWebPageWindowEvent inEvent)
        {
			Debug.Log("[PDSStackUiDevice][OnPDSCreateWebPageWindowEvent]");

			CreateContentWindowAndPutToStack<PDSContentWindowWebPageMenuController>(inEvent);
		}
        private void OnPDSCreateVirtualDesktopWindowEvent(PDSCreateVirtualDesktopWindowEvent inEvent)
        {
            Debug.Log("[PDSStackUiDevice][OnPDSCreateVirtualDesktopWindowEvent]");

            CreateContentWindowAndPutToStack<PDSContentWindowVirtualDesktopMenuController>(inEvent);
        }
        private void OnPDSCreateWhiteboardWindowEvent(PDSCreateWhiteboardWindowEvent inEvent)
        {
			Debug.Log("[PDSStackUiDevice][OnPDSCreateWhiteboardWindowEvent]");

			CreateContentWindowAndPutToStack<PDSContentWindowWhiteboardController>(inEvent);
		}

        /// <summary>
        /// Closes the window on the target object, which needs both a PDSUiStackObj and a
        /// PDSContentWindowBaseController. Order: stack removal, list removal, published-map
        /// removal with its destroy event, Close, then Destroy of the GameObject.
        /// </summary>
        private void CloseContentWindow(PDSCloseContentWindowBaseEvent inEvent)
		{
			if (null != inEvent.TargetGameObject)
			{
                PDSUiStackObj tempTargetUiObj = inEvent.TargetGameObject.GetComponent<PDSUiStackObj>();
				if (null != tempTargetUiObj)
				{
					PDSContentWindowBaseController tempTargetWin = inEvent.TargetGameObject.GetComponent<PDSContentWindowBaseController>();
					if (null != tempTargetWin)
					{
                        // Removal from all collections happens before Close and Destroy, so no
                        // lookup made during closing finds the dying window.
                        stackUiHandler.RemoveUiObjFromStack(tempTargetUiObj);
                        RemoveFromContentWindowlList(tempTargetWin);
                        RemoveFromPublishedWindowList(tempTargetWin);
                        tempTargetWin.Close();
						Destroy(tempTargetWin.gameObject);
					}
					else
					{
                        Debug.LogError("[PDSStackUiDevice][CloseContentWindow] The target Game Object is not a content window");
                    }
				}
				else
				{
                    Debug.LogError("[PDSStackUiDevice][CloseContentWindow] The target Game Object has no PDSUiStackObj");
                }
            }
			else
			{
                Debug.LogError("[PDSStackUiDevice][CloseContentWindow] Target Game Object is null");
            }
        }

        /// <summary>
        /// The per-type close handlers all delegate to CloseContentWindow; the window type itself
        /// plays no part in how it is closed.
        /// </summary>
        private void OnPDSClosePptWindowEvent(PDSClosePptWindowEvent inEvent)
		{
			Debug.Log("[PDSStackUiDevice][OnPDSClosePptWindowEvent]");
			CloseContentWindow(inEvent);
		}

        private void OnPDSClosePdfWindowEvent(PDSClosePdfWindowEvent inEvent)
		{
			Debug.Log("[PDSStackUiDevice][OnPDSClosePdfWindowEvent]");
			CloseContentWindow(inEvent);
		}

        private void OnPDSClosePicWindowEvent(PDSClosePicWindowEvent inEvent)
		{
			Debug.Log("[PDSStackUiDevice][OnPDSClosePicWindowEvent]");
			CloseContentWindow(inEvent);
		}

        private void OnPDSCloseMovWindowEvent(PDSCloseMovWindowEvent inEvent)
		{
			Debug.Log("[PDSStackUiDevice][OnPDSCloseMovWindowEvent]");
			CloseContentWindow(inEvent);
		}

        private void OnPDSCloseModelWindowEvent(PDSCloseModelWindowEvent inEvent)
		{
			Debug.Log("[PDSStackUiDevice][OnPDSCloseModelWindowEvent]");
			CloseContentWindow(inEvent);
		}

        private void OnPDSCloseWebPageWindowEvent(PDSCloseWebPageWindowEvent inEvent)
		{
			Debug.Log("[PDSStackUiDevice][OnPDSCloseWebPageWindowEvent]");
			CloseContentWindow(inEvent);
		}

        private void OnPDSCloseVirutalDesktopWindowEvent(PDSCloseVirtualDesktopWindowEvent inEvent)
		{
			Debug.Log("[PDSStackUiDevice][OnPDSCloseVirutalDesktopWindowEvent]");
			CloseContentWindow(inEvent);
		}

        private void OnPDSCloseWhiteboardWindowEvent(PDSCloseWhiteboardWindowEvent inEvent)
		{
			Debug.Log("[PDSStackUiDevice][OnPDSCloseWhiteboardWindowEvent]");
			CloseContentWindow(inEvent);
		}

		/// <summary>
		/// Matches the menu name case-insensitively as a substring, so a menu named "Main Sync
		/// Menu" also counts.
		/// </summary>
		private void OnMenuLeaveFocusEvent(MenuLeaveFocusEvent inEvent)
		{
			if (inEvent.menuName.ToLower().Contains("sync menu"))
			{
                Debug.Log("[PDSStackUiDevice][OnMenuLeaveFocusEvent] sync menu closed, try to clear default stack and put the existed UI to a new stack");
				// The current default stack is copied to a new stack and cleared, then the ref is
				// reset so the next open event stores a fresh sync menu reference.
				stackUiHandler.DuplicateSyncMenuDefaultStackAndClear();
				stackUiHandler.SetSyncMenuRef(null);
            }
		}

		/// <summary>
		/// Requests the room's published windows with the room token and hands the raw response to
		/// the given callback; failures go to OnGetContentWindowDataRequestFailed. Nothing is
		/// requested, and the flag is left alone, when session or room data is missing.
		/// </summary>
		private void GetContentWindowsData(CallbackDefs.StringDelegate callbackWhenComplete)
		{
			Debug.Log("[PDSStackUiDevice][GetContentWindowsData]");

			if (null != VRMeetingDataManager.instance.SessionData && VRMeetingDataManager.instance.SessionData.CurrentFileRoomData != null)
			{
				// Flag set before the request so a no-owner search started meanwhile waits for the
				// list instead of scanning a half-built publishedUis.
				isGettingAndCreatingPublishedWins = true;
				// A pending no-owner search is stopped so it cannot close windows based on the
				// list that is about to be replaced; the clearing callback schedules a new one.
				if (null != searchNoOwnerPublishedWindowsCoroutine)
				{
                    Debug.Log("[PDSStackUiDevice][GetContentWindowsData] Start getting content window data, stop seaching no-owner windows");
					StopCoroutine(searchNoOwnerPublishedWindowsCoroutine);
				}

				GetContentWindowsInputData tempInputData = new GetContentWindowsInputData();
				tempInputData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;

				VrMeetingWebServiceHelper tempHelper = new VrMeetingWebServiceHelper();

				tempHelper.GetContentWindowDataRequest(tempInputData,
						callbackWhenComplete,
						OnGetContentWindowDataRequestFailed);
			}
			else
			{
				Debug.LogError("[PDSStackUiDevice][GetContentWindowsData] Session data is null");
            }
		}

		/// <summary>
		/// Full reconcile used at enable, on new publishes and on forced clears: parses the list,
		/// claims room-creator windows when the local account is the creator, creates or updates
		/// windows with owner-online checks and, if joined, schedules a no-owner search.
		/// </summary>
		private void OnGetContentWindowDataRequestCompleteAndClearNoOwnerWindow(string inStr)
		{
			Debug.Log("[PDSStackUiDevice][OnGetContentWindowDataRequestCompleteAndClearNoOwnerWindow]");

			// Each early return clears isGettingAndCreatingPublishedWins, so a waiting search is
			// not held for its full 10 s limit.
			if (isDestroy)
			{
                isGettingAndCreatingPublishedWins = false;
				Debug.LogError("[PDSStackUiDevice][OnGetContentWindowDataRequestCompleteAndClearNoOwnerWindow] This PDSStackUiDevice gameObject is destroyed");
                return;
            }

			// JsonUtility returns null for unusable input, and that case is treated as a failed
			// parse.
			ContentWindowsInRoom tempWinsInRoom = JsonUtility.FromJson<ContentWindowsInRoom>(inStr);
			if (null == tempWinsInRoom)
			{
                isGettingAndCreatingPublishedWins = false;
				Debug.LogError("[PDSStackUiDevice][OnGetContentWindowDataRequestCompleteAndClearNoOwnerWindow] Parse ContentWindowsInRoom failed, raw string : " + inStr);
				return;
            }

            if (null != tempWinsInRoom.contentWindows && tempWinsInRoom.contentWindows.Length > 0)
			{
				for (int i = 0; i < tempWinsInRoom.contentWindows.Length; ++i)
				{
					if (null != tempWinsInRoom.contentWindows[i])
					{
                        Debug.Log("[PDSStackUiDevice][OnGetContentWindowDataRequestCompleteAndClearNoOwnerWindow] window : " + tempWinsInRoom.contentWindows[i].guid);
                    }
                }
            }

			// Only when the room keeps public windows and the signed-in account is the room
			// creator are creator-published windows claimed by this user.
			if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.permanentPublicWindows && 
					SocialManager.instance.IsSignInAccount(VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.creator))
			{
                // Room creator is here, update window owner id field
                Debug.Log("[PDSStackUiDevice][OnGetContentWindowDataRequestCompleteAndClearNoOwnerWindow] Room creator login, need to update current published windows owner");
				// Go through all window, if it's published by room creator
				for (int i = 0; i < tempWinsInRoom.contentWindows.Length; ++i)
				{
					// The owner id is changed in the parsed data before CreateContentWindows, so
					// local windows show the new owner at once while the server update runs
					// without waiting for its result.
					if (tempWinsInRoom.contentWindows[i].isPublishedByRoomCreator)
					{
						tempWinsInRoom.contentWindows[i].ownerId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
                        Debug.Log("[PDSStackUiDevice][OnGetContentWindowDataRequestCompleteAndClearNoOwnerWindow] Update window : " + tempWinsInRoom.contentWindows[i].guid + ", owner id : " + tempWinsInRoom.contentWindows[i].ownerId + " to server");

						UpdateContentWindowOwnerIdInputData tempOwnerInputData = new UpdateContentWindowOwnerIdInputData();
						tempOwnerInputData.guid = tempWinsInRoom.contentWindows[i].guid;
						tempOwnerInputData.ownerId = tempWinsInRoom.contentWindows[i].ownerId;

						VrMeetingWebServiceHelper tempWsHelper = new VrMeetingWebServiceHelper();
						tempWsHelper.UpdateContentWindowOwnerIdRequest(tempOwnerInputData,
								delegate (string inResultStr) {
                                    Debug.Log("[PDSStackUiDevice][OnGetContentWindowDataRequestCompleteAndClearNoOwnerWindow] UpdateContentWindowOwnerIdRequest complete");
                                },
								delegate (string inErr) {
                                    Debug.LogError("[PDSStackUiDevice][OnGetContentWindowDataRequestCompleteAndClearNoOwnerWindow] UpdateContentWindowOwnerIdRequest failed : " + inErr);
                                },
								false
						);
					}
                }
            }

			// Owner-online checking is on here, so windows whose owner is offline are deleted
			// rather than shown.
			CreateContentWindows(tempWinsInRoom, true);

			isGettingAndCreatingPublishedWins = false;

			// The 0.5 s delay starts only after the fetch flag is cleared, so the search begins on
			// a list that is complete.
			if (selfPlayerJoinedRoom)
			{
                Debug.Log("[PDSStackUiDevice][OnGetContentWindowDataRequestCompleteAndClearNoOwnerWindow] Player joined room, should have online user data, can search no owner windows and help to close them");
				StartToSearchNoOwnerPublishedWindows(0.5f);
			}
		}

		/// <summary>
		/// Reconciles without claiming owners or checking whether owners are online, and schedules
		/// no search.
		/// </summary>
		private void OnGetContentWindowDataRequestComplete(string inStr)
		{
            Debug.Log("[PDSStackUiDevice][OnGetContentWindowDataRequestComplete][Enter]");

			if (isDestroy)
			{
                isGettingAndCreatingPublishedWins = false;
                Debug.LogError("[PDSStackUiDevice][OnGetContentWindowDataRequestComplete] This PDSStackUiDevice gameObject is destroyed");
                return;
            }

            ContentWindowsInRoom tempWinsInRoom = JsonUtility.FromJson<ContentWindowsInRoom>(inStr);
			if (null == tempWinsInRoom)
			{
                isGettingAndCreatingPublishedWins = false;
				Debug.LogError("[PDSStackUiDevice][OnGetContentWindowDataRequestComplete] Parse ContentWindowsInRoom failed, raw string : " + inStr);
				return;
            }

            if (null != tempWinsInRoom.contentWindows && tempWinsInRoom.contentWindows.Length > 0)
			{
				for (int i = 0; i < tempWinsInRoom.contentWindows.Length; ++i)
				{
					if (null != tempWinsInRoom.contentWindows[i])
					{
                        Debug.Log("[PDSStackUiDevice][OnGetContentWindowDataRequestComplete] window : " + tempWinsInRoom.contentWindows[i].guid);
                    }
                }
            }

			// Owner-online checking stays off here, so every listed window that is not in
			// unpublishedUiGuids is shown.
			CreateContentWindows(tempWinsInRoom);

			isGettingAndCreatingPublishedWins = false;

			Debug.Log("[PDSStackUiDevice][OnGetContentWindowDataRequestComplete][Leave]");
		}

		// Resume game or re-join room
		private void OnResumeGetContentWindowDataRequestComplete(string inStr)
		{
			Debug.Log("[PDSStackUiDevice][OnResumeGetContentWindowDataRequestComplete][Enter]");

			if (isDestroy)
			{
				isGettingAndCreatingPublishedWins = false;
				Debug.LogError("[PDSStackUiDevice][OnResumeGetContentWindowDataRequestComplete][Leave] This PDSStackUiDevice gameObject is destroyed");
				return;
			}

			// Delegates the reconcile, then lifts every blocker and raises
			// PDSStackUiDeviceApplicationPauseEvent(false) to tell listeners the refresh after a
			// resume or rejoin is done.
			OnGetContentWindowDataRequestComplete(inStr);

			isGettingAndCreatingPublishedWins = false;

			for (int i = 0; i < contentWindows.Count; ++i)
			{
				if (null != contentWindows[i])
				{
					contentWindows[i].SetBlockerActive(false, true);
				}
			}

            EventBus.TriggerEvent(new PDSStackUiDeviceApplicationPauseEvent(false));

            Debug.Log("[PDSStackUiDevice][OnResumeGetContentWindowDataRequestComplete][Leave]");
		}

		/// <summary>
		/// Creates or updates one window per server entry, deletes owner-less ones when
		/// checkOwnerOnline is set, then closes every local published window whose guid is missing
		/// from the list.
		/// </summary>
		private void CreateContentWindows(ContentWindowsInRoom inData, bool checkOwnerOnline = false)
		{
			if (checkOwnerOnline)
			{
				// This loop only logs the online user ids.
				User[] tempUsers = VRMeetingDataManager.instance.UsersData.AllOnlineUsers;
				if (null != tempUsers)
				{
					for (int i = 0; i < tempUsers.Length; ++i)
					{
						if (null != tempUsers[i])
						{
                            Debug.Log("[PDSStackUiDevice][CreateContentWindows] user id : " + tempUsers[i].Profile.Id);
                        }
                    }
				}
			}

			for (int i = 0; i < inData.contentWindows.Length; ++i)
			{
				if (null != inData.contentWindows[i])
				{
					Debug.Log("[PDSStackUiDevice][CreateContentWindows] Try to create window : " + inData.contentWindows[i].guid + ", type : " + inData.contentWindows[i].contentType);
					// Guids deleted or unpublished locally are skipped even if the server still
					// lists them.
					if (unpublishedUiGuids.Contains(inData.contentWindows[i].guid))
					{
						Debug.LogError("[PDSStackUiDevice][CreateContentWindows] The window guid : " + inData.contentWindows[i].guid + " was deleted before, no need to create it again");
						continue;
					}

					// An entry is owner-less only when checking is on, the local player is in the
					// room, the owner is not the local user and GetOnlineUser finds no such owner.
					bool tempIsNoOwnerWindow = false;
					if (checkOwnerOnline)
					{
						if (VRMeetingDataManager.instance.UsersData.Me.Profile.Id == inData.contentWindows[i].ownerId)
						{
							tempIsNoOwnerWindow = false;
						}
						else if (selfPlayerJoinedRoom && null == VRMeetingDataManager.instance.UsersData.GetOnlineUser(inData.contentWindows[i].ownerId))
						{
							tempIsNoOwnerWindow = true;
                            Debug.Log("[PDSStackUiDevice][CreateContentWindows] set tempIsNoOwnerWindow : " + tempIsNoOwnerWindow.ToString());
                        }
                    }

					// Protected room-creator windows are never treated as owner-less, whatever the
					// online check said.
					if (!IsAbleToClearIfOwnerOffline(inData.contentWindows[i].contentType, inData.contentWindows[i].isPublishedByRoomCreator))
					{
						Debug.Log("[PDSStackUiDevice][CreateContentWindows] The window : " + inData.contentWindows[i].guid + " is published by room creator, no need to treat it as no owner window");
						tempIsNoOwnerWindow = false;
					}

					if (false == tempIsNoOwnerWindow)
					{
						// The content type must match one of these lowercase strings exactly; any
						// other value is logged and the entry is skipped without a window.
						switch(inData.contentWindows[i].contentType)
						{
							case "ppt":
								CreatePublishedContentWindow<PDSContentWindowPptMenuController>(inData.contentWindows[i]);
								break;
							case "pdf":
								CreatePublishedContentWindow<PDSContentWindowPdfMenuController>(inData.contentWindows[i]);
								break;
							case "pic":
								CreatePublishedContentWindow<PDSContentWindowPicMenuController>(inData.contentWindows[i]);
								break;
							case "mov":
								CreatePublishedContentWindow<PDSContentWindowMovMenuController>(inData.contentWindows[i]);
								break;
							case "webpage":
                                CreatePublishedContentWindow<PDSContentWindowWebPageMenuController>(inData.contentWindows[i]);
								break;
							case "virtualdesktop":
								CreatePublishedContentWindow<PDSContentWindowVirtualDesktopMenuController>(inData.contentWindows[i]);
								break;
							case "whiteboard":
								CreatePublishedContentWindow<PDSContentWindowWhiteboardController>(inData.contentWindows[i]);
								break;
							default:
								Debug.LogError("[PDSStackUiDevice][OnGetContentWindowDataRequestCompleteAndClearNoOwnerWindow] Unknown content type : " + inData.contentWindows[i].contentType);
								break;
						}
					}
					else
					{
						if (!IsAbleToClearIfOwnerOffline(inData.contentWindows[i].contentType, inData.contentWindows[i].isPublishedByRoomCreator))
						{
							Debug.Log("[PDSStackUiDevice][OnGetContentWindowDataRequestCompleteAndClearNoOwnerWindow] The window owner is offline, but it's published by room creator, no need to help to un-publish it, window : " + inData.contentWindows[i].guid);
						}
						else if (checkOwnerOnline)
						{
							// Help to close window via web service (send ws message first, web service then)
							Debug.LogError("[PDSStackUiDevice][OnGetContentWindowDataRequestCompleteAndClearNoOwnerWindow] The window owner is offline, help to un-publish it, window : " + inData.contentWindows[i].guid + ", owner : " + inData.contentWindows[i].ownerId);
							// The delete message goes to the other clients first, stamped with
							// milliseconds since the Unix epoch, and then the record is deleted on
							// the server.
							VRMeetingMultiplayerManager.instance.SendDeleteContentWindowMessage(inData.contentWindows[i].guid, GetTimeStampInMiliSec());

							VrMeetingWebServiceHelper tempHelper = new VrMeetingWebServiceHelper();
							tempHelper.DeleteContentWindowDataRequest(inData.contentWindows[i],
									delegate (string inStr) {
										Debug.Log("[PDSStackUiDevice][OnGetContentWindowDataRequestCompleteAndClearNoOwnerWindow] DeleteContentWindowDataRequest, inStr : " + inStr);
									},
									delegate (string inErr) {
										Debug.LogError("[PDSStackUiDevice][OnGetContentWindowDataRequestCompleteAndClearNoOwnerWindow] DeleteContentWindowDataRequest, inErr : " + inErr);
									},
									true
							);
						}
					}
				}
			}

			// After creating windows, go through all published windows, if they don't exist in inData, close them
			List<string> tempDeletedGuids = new List<string>();
			// Guids to remove are collected first because publishedUis cannot be changed while a
			// foreach is enumerating it.
			foreach (KeyValuePair<string, PDSUiStackObj> kvp in publishedUis)
			{
				if (!inData.HasContentWindowWithGuid(kvp.Key))
				{
					tempDeletedGuids.Add(kvp.Key);
				}
			}

			for (int i = 0; i < tempDeletedGuids.Count; ++i)
			{
				// The null test uses Unity's overloaded equality, so an entry whose window was
				// destroyed skips the close but is still removed below.
				if (null != publishedUis[tempDeletedGuids[i]])
				{
					Debug.LogError("[PDSStackUiDevice][OnGetContentWindowDataRequestCompleteAndClearNoOwnerWindow] Try to remove window with GUID :" + tempDeletedGuids[i] + " which is in client but not on server DB");
					// A close event is built with the RIGHT hand and the window's GameObject so
					// the normal close path runs; that path also removes the guid from
					// publishedUis, which is why the removal below checks the key again.
					CloseContentWindow(new PDSCloseContentWindowBaseEvent(CommonComponent.Hand.RIGHT, publishedUis[tempDeletedGuids[i]].gameObject, null));
				}
				
				if (publishedUis.ContainsKey(tempDeletedGuids[i]))
				{
					EventBus.TriggerEvent(new PDSDestroyPublishedWindowEvent(tempDeletedGuids[i]));
					publishedUis.Remove(tempDeletedGuids[i]);
				}
			}
		}

		/// <summary>
		/// Clears the fetch flag so a waiting no-owner search can go on; blockers set by the caller
		/// are not changed here.
		/// </summary>
		private void OnGetContentWindowDataRequestFailed(string inErr)
		{
			Debug.LogError("[PDSStackUiDevice][OnGetContentWindowDataRequestFailed] Err : " + inErr);
			isGettingAndCreatingPublishedWins = false;
		}

		/// <summary>
		/// While another user drags, the window is marked as dragged by someone else, local
		/// dragging is turned off and the blocker is shown.
		/// </summary>
		private void OnVRMeetingMultiplayerStartDragContentWindowEvent(VRMeetingMultiplayerStartDragContentWindowEvent inEvent)
		{
			Debug.Log("[PDSStackUiDevice][OnVRMeetingMultiplayerStartDragContentWindowEvent] User : " + inEvent.senderPlayerId + " is starting dragging window, guid : " + inEvent.guid);

			if (publishedUis.ContainsKey(inEvent.guid))
			{
				publishedUis[inEvent.guid].IsDraggingByOther = true;
				publishedUis[inEvent.guid].SetEnableDrag(false);
				publishedUis[inEvent.guid].SetBlockerActive(true, false);
			}
		}

        /// <summary>
        /// Applies the final pose sent by the dragging user, hides the blocker and gives dragging
        /// back only when the local user is owner or co-owner.
        /// </summary>
        private void OnVRMeetingMultiplayerEndDragContentWindowEvent(VRMeetingMultiplayerEndDragContentWindowEvent inEvent)
        {
            Debug.Log("[PDSStackUiDevice][OnVRMeetingMultiplayerEndDragContentWindowEvent] User : " + inEvent.senderPlayerId + " is ending dragging window, guid : " + inEvent.guid);
			Debug.Log("[PDSStackUiDevice][OnVRMeetingMultiplayerEndDragContentWindowEvent] Transform, x : " + inEvent.posX.ToString() + ", y : " + inEvent.posY.ToString() + ", z : " + inEvent.posZ.ToString() +
					", rotX : " + inEvent.rotX.ToString() + ", rotY : " + inEvent.rotY.ToString() + ", rotZ : " + inEvent.rotZ.ToString());
            if (publishedUis.ContainsKey(inEvent.guid))
            {
				PDSUiStackObj tempUiObj = publishedUis[inEvent.guid];
				if (null != tempUiObj)
				{
					tempUiObj.IsDraggingByOther = false;
					tempUiObj.SetBlockerActive(false, false);
					// Rotation arrives as Euler angles in degrees and becomes a quaternion through
					// Quaternion.Euler.
					tempUiObj.UpdateTransform(new Vector3(inEvent.posX, inEvent.posY, inEvent.posZ), Quaternion.Euler(inEvent.rotX, inEvent.rotY, inEvent.rotZ));
					if (null != tempUiObj.MyPublishedContentWindowData)
					{
						if (tempUiObj.MyPublishedContentWindowData.ownerId == VRMeetingDataManager.instance.UsersData.Me.Profile.Id || 
							tempUiObj.MyPublishedContentWindowData.HasCoOwnerId(VRMeetingDataManager.instance.UsersData.Me.Profile.Id))
						{
							tempUiObj.SetEnableDrag(true);
                        }
                    }
				}
            }
        }

        /// <summary>
        /// Each transform update also sets the dragged-by-other state, so the lock takes effect
        /// even if the start-drag message was missed.
        /// </summary>
        private void OnVRMeetingMultiplayerUpdateContentWindowTransformEvent(VRMeetingMultiplayerUpdateContentWindowTransformEvent inEvent)
        {
            Debug.Log("[PDSStackUiDevice][OnVRMeetingMultiplayerUpdateContentWindowTransformEvent] User : " + inEvent.senderPlayerId + " is dragging window, guid : " + inEvent.guid);
            Debug.Log("[PDSStackUiDevice][OnVRMeetingMultiplayerUpdateContentWindowTransformEvent] Transform, x : " + inEvent.posX.ToString() + ", y : " + inEvent.posY.ToString() + ", z : " + inEvent.posZ.ToString() +
                    ", rotX : " + inEvent.rotX.ToString() + ", rotY : " + inEvent.rotY.ToString() + ", rotZ : " + inEvent.rotZ.ToString());
            if (publishedUis.ContainsKey(inEvent.guid))
            {
				publishedUis[inEvent.guid].IsDraggingByOther = true;
				publishedUis[inEvent.guid].SetEnableDrag(false);
				publishedUis[inEvent.guid].UpdateTransform(new Vector3(inEvent.posX, inEvent.posY, inEvent.posZ), Quaternion.Euler(inEvent.rotX, inEvent.rotY, inEvent.rotZ));
            }
        }

		/// <summary>
		/// Removes a window that another user deleted or stopped sharing: the guid is remembered,
		/// the window is closed, destroyed and unmapped. Unknown guids are ignored and are not
		/// remembered.
		/// </summary>
		private void OnVRMeetingMultiplayerDelContentWindowEvent(VRMeetingMultiplayerDelContentWindowEvent inEvent)
		{
			if (null == inEvent)
			{
				Debug.LogError("[PDSStackUiDevice][OnVRMeetingMultiplayerDelContentWindowEvent] inEvent is null");
				return;
			}

			if (string.IsNullOrEmpty(inEvent.guid))
			{
				Debug.LogError("[PDSStackUiDevice][OnVRMeetingMultiplayerDelContentWindowEvent] guid is null or empty");
				return;
			}

			Debug.Log("[PDSStackUiDevice][OnVRMeetingMultiplayerDelContentWindowEvent] User : " + inEvent.senderPlayerId + " try to delete/unshare window, guid : " + inEvent.guid);

			if (publishedUis.ContainsKey(inEvent.guid))
			{
				// Remembered first so a list fetch in flight cannot recreate this window.
				if (!unpublishedUiGuids.Contains(inEvent.guid))
				{
					unpublishedUiGuids.Add(inEvent.guid);
				}

				PDSContentWindowBaseController tempWinCtrler = publishedUis[inEvent.guid].GetComponent<PDSContentWindowBaseController>();
				if (null != tempWinCtrler)
				{
					RemoveFromContentWindowlList(tempWinCtrler);
					tempWinCtrler.Close();
				}

				Destroy(publishedUis[inEvent.guid].gameObject);

				// Checked again before removing so the destroy event fires at most once for this
				// guid.
				if (publishedUis.ContainsKey(inEvent.guid))
				{
					EventBus.TriggerEvent(new PDSDestroyPublishedWindowEvent(inEvent.guid));
					publishedUis.Remove(inEvent.guid);
				}
			}
		}

        /// <summary>
        /// The message itself is only logged; the full list is fetched instead, so the new window
        /// is built from server data.
        /// </summary>
        private void OnVRMeetingMultiplayerPublishNewContentWindowEvent(VRMeetingMultiplayerPublishNewContentWindowEvent inEvent)
        {
            Debug.Log("[PDSStackUiDevice][OnVRMeetingMultiplayerPublishNewContentWindowEvent] User : " + inEvent.senderPlayerId + " publish a new window, guid : " + inEvent.guid);
            GetContentWindowsData(OnGetContentWindowDataRequestCompleteAndClearNoOwnerWindow);
        }

        /// <summary>
        /// Scale messages for unknown guids are ignored.
        /// </summary>
        private void OnVRMeetingMultiplayerScaleContentWindowEvent(VRMeetingMultiplayerScaleContentWindowEvent inEvent)
        {
            Debug.Log("[PDSStackUiDevice][OnVRMeetingMultiplayerScaleContentWindowEvent] User : " + inEvent.senderPlayerId + ", scaleX : " + inEvent.scaleX.ToString() + ", scaleY : " + inEvent.scaleY.ToString() + ", scaleZ : " + inEvent.scaleZ.ToString());
			if (publishedUis.ContainsKey(inEvent.guid))
			{
				publishedUis[inEvent.guid].UpdateScale(new Vector3(inEvent.scaleX, inEvent.scaleY, inEvent.scaleZ));
			}
        }

        /// <summary>
        /// Uses an "as" cast, so a guid that belongs to another window type logs an error instead
        /// of throwing.
        /// </summary>
        private void OnVRMeetingMultiplayerPdfContentWindowChangePageEvent(VRMeetingMultiplayerPdfContentWindowChangePageEvent inEvent)
        {
            Debug.Log("[PDSStackUiDevice][OnVRMeetingMultiplayerPdfContentWindowChangePageEvent] target guid : " + inEvent.guid + ", page : " + inEvent.page.ToString());

			if (publishedUis.ContainsKey(inEvent.guid))
			{
				PDSContentWindowPdfMenuController tempWinCtrler = publishedUis[inEvent.guid] as PDSContentWindowPdfMenuController;

				if (null != tempWinCtrler)
				{
					tempWinCtrler.BeRequestToShowSpecificPage(inEvent.page);
				}
				else
				{
					Debug.LogError("[PDSStackUiDevice][OnVRMeetingMultiplayerPdfContentWindowChangePageEvent] The window is not a PDF window");
                }
            }
			else
			{
                Debug.LogError("[PDSStackUiDevice][OnVRMeetingMultiplayerPdfContentWindowChangePageEvent] unable to find the the window, guid :" + inEvent.guid);
            }
        }

        /// <summary>
        /// Same lookup and cast pattern as the PDF handler, for PPT page changes.
        /// </summary>
        private void OnVRMeetingMultiplayerPptContentWindowChangePageEvent(VRMeetingMultiplayerPptContentWindowChangePageEvent inEvent)
        {
            Debug.Log("[PDSStackUiDevice][OnVRMeetingMultiplayerPptContentWindowChangePageEvent] target guid : " + inEvent.guid + ", page : " + inEvent.page.ToString());

            if (publishedUis.ContainsKey(inEvent.guid))
            {
                PDSContentWindowPptMenuController tempWinCtrler = publishedUis[inEvent.guid] as PDSContentWindowPptMenuController;

                if (null != tempWinCtrler)
                {
                    tempWinCtrler.BeRequestToShowSpecificPage(inEvent.page);
                }
                else
                {
                    Debug.LogError("[PDSStackUiDevice][OnVRMeetingMultiplayerPptContentWindowChangePageEvent] The window is not a PPT window");
                }
            }
            else
            {
                Debug.LogError("[PDSStackUiDevice][OnVRMeetingMultiplayerPptContentWindowChangePageEvent] unable to find the the window, guid :" + inEvent.guid);
            }
        }

        /// <summary>
        /// Volume changes reach only PPT windows; other window types log an error.
        /// </summary>
        private void OnVRMeetingMultiplayerPptContentWindowChangeVolumeEvent(VRMeetingMultiplayerPptContentWindowChangeVolumeEvent inEvent)
        {
            Debug.Log("[PDSStackUiDevice][OnVRMeetingMultiplayerPptContentWindowChangeVolumeEvent] target guid : " + inEvent.guid + ", volume : " + inEvent.volume.ToString());

            if (publishedUis.ContainsKey(inEvent.guid))
            {
				PDSContentWindowPptMenuController tempWinCtrler = publishedUis[inEvent.guid] as PDSContentWindowPptMenuController;

                if (null != tempWinCtrler)
                {
                    tempWinCtrler.BeRequestToChangeVolume(inEvent.volume);
                }
                else
                {
                    Debug.LogError("[PDSStackUiDevice][OnVRMeetingMultiplayerPptContentWindowChangeVolumeEvent] The window is not a PPT window");
                }
            }
            else
            {
                Debug.LogError("[PDSStackUiDevice][OnVRMeetingMultiplayerPptContentWindowChangeVolumeEvent] unable to find the the window, guid :" + inEvent.guid);
            }
        }

        /// <summary>
        /// Each query handler answers at once with a return event carrying the count from
        /// CountWindowType; private counts pass false and published counts pass true.
        /// </summary>
        private void OnPDSQueryPrivatePicWindowNumEvent(PDSQueryPrivatePicWindowNumEvent inEvent)
		{
			EventBus.TriggerEvent(new PDSReturnPrivatePicWindowNumEvent(CountWindowType<PDSContentWindowPicMenuController>(false)));
		}

        private void OnPDSQueryPrivatePdfWindowNumEvent(PDSQueryPrivatePdfWindowNumEvent inEvent)
        {
            EventBus.TriggerEvent(new PDSReturnPrivatePdfWindowNumEvent(CountWindowType<PDSContentWindowPdfMenuController>(false)));
        }

        private void OnPDSQueryPrivatePptWindowNumEvent(PDSQueryPrivatePptWindowNumEvent inEvent)
        {
            EventBus.TriggerEvent(new PDSReturnPrivatePptWindowNumEvent(CountWindowType<PDSContentWindowPptMenuController>(false)));
        }

        private void OnPDSQueryPrivateMovWindowNumEvent(PDSQueryPrivateMovWindowNumEvent inEvent)
        {
            EventBus.TriggerEvent(new PDSReturnPrivateMovWindowNumEvent(CountWindowType<PDSContentWindowMovMenuController>(false)));
        }

        private void OnPDSQueryPrivateWebPageWindowNumEvent(PDSQueryPrivateWebPageWindowNumEvent inEvent)
        {
            EventBus.TriggerEvent(new PDSReturnPrivateWebPageWindowNumEvent(CountWindowType<PDSContentWindowWebPageMenuController>(false)));
        }

        private void OnPDSQueryPrivateVirDesktopWindowNumEvent(PDSQueryPrivateVirDesktopWindowNumEvent inEvent)
        {
            EventBus.TriggerEvent(new PDSReturnPrivateVirDesktopWindowNumEvent(CountWindowType<PDSContentWindowVirtualDesktopMenuController>(false)));
        }

        private void OnPDSQueryPublishedPicWindowNumEvent(PDSQueryPublishedPicWindowNumEvent inEvent)
        {
            EventBus.TriggerEvent(new PDSReturnPublishedPicWindowNumEvent(CountWindowType<PDSContentWindowPicMenuController>(true)));
        }

        private void OnPDSQueryPublishedPdfWindowNumEvent(PDSQueryPublishedPdfWindowNumEvent inEvent)
        {
            EventBus.TriggerEvent(new PDSReturnPublishedPdfWindowNumEvent(CountWindowType<PDSContentWindowPdfMenuController>(true)));
        }

        private void OnPDSQueryPublishedPptWindowNumEvent(PDSQueryPublishedPptWindowNumEvent inEvent)
        {
            EventBus.TriggerEvent(new PDSReturnPublishedPptWindowNumEvent(CountWindowType<PDSContentWindowPptMenuController>(true)));
        }

        private void OnPDSQueryPublishedMovWindowNumEvent(PDSQueryPublishedMovWindowNumEvent inEvent)
        {
            EventBus.TriggerEvent(new PDSReturnPublishedMovWindowNumEvent(CountWindowType<PDSContentWindowMovMenuController>(true)));
        }

        private void OnPDSQueryPublishedWebPageWindowNumEvent(PDSQueryPublishedWebPageWindowNumEvent inEvent)
        {
            EventBus.TriggerEvent(new PDSReturnPublishedWebPageWindowNumEvent(CountWindowType<PDSContentWindowWebPageMenuController>(true)));
        }

        private void OnPDSQueryPublishedVirDesktopWindowNumEvent(PDSQueryPublishedVirDesktopWindowNumEvent inEvent)
        {
            EventBus.TriggerEvent(new PDSReturnPublishedVirDesktopWindowNumEvent(CountWindowType<PDSContentWindowVirtualDesktopMenuController>(true)));
        }

        private void OnPDSQueryPublishedWhiteboardWindowNumEvent(PDSQueryPublishedWhiteboardWindowNumEvent inEvent)
        {
            EventBus.TriggerEvent(new PDSReturnPublishedWhiteboardWindowNumEvent(CountWindowType<PDSContentWindowWhiteboardController>(true)));
        }

        /// <summary>
        /// Panel count is simply the number of listed panels.
        /// </summary>
        private void OnPDSQueryPanelNumEvent(PDSQueryPanelNumEvent inEvent)
        {
            EventBus.TriggerEvent(new PDSReturnPanelNumEvent(panels.Count));
        }

        /// <summary>
        /// Counts windows in contentWindows that are of type T and whose IsPublished equals
        /// inPublished; null entries fail the cast and are skipped. With two pic windows, one
        /// published, and one pdf window, CountWindowType of the pic type with true returns 1.
        /// </summary>
        private int CountWindowType<T>(bool inPublished) where T : PDSUiStackObj
		{
			int tempCount = 0;

			for (int i = 0; i < contentWindows.Count; ++i)
			{
				T tempWin = contentWindows[i] as T;
				if (null != tempWin && inPublished == tempWin.IsPublished)
				{
					++tempCount;
				}
			}

			return tempCount;
		}

        /// <summary>
        /// Maps a window the local user just published by finding the first listed window whose
        /// published data has that guid; an empty guid or one already mapped is ignored.
        /// </summary>
        private void OnPDSPublishSelfWindowEvent(PDSPublishSelfWindowEvent inEvent)
        {
			Debug.Log("[PDSStackUiDevice][OnPDSPublishSelfWindowEvent] guid : " + inEvent.guid);
			if (!string.IsNullOrEmpty(inEvent.guid) && !publishedUis.ContainsKey(inEvent.guid))
			{
				for (int i = 0; i < contentWindows.Count; ++i)
				{
					if (null != contentWindows[i].MyPublishedContentWindowData && inEvent.guid == contentWindows[i].MyPublishedContentWindowData.guid)
					{
						publishedUis.Add(inEvent.guid, contentWindows[i]);
						contentWindows[i].StatusBar.StatusBarView.SetOwnerName(contentWindows[i].MyPublishedContentWindowData.ownerName);
                        Debug.Log("[PDSStackUiDevice][OnPDSPublishSelfWindowEvent] Add window guid : " + inEvent.guid + " to published UI");

						break;
					}
				}
			}
        }

        /// <summary>
        /// Stops tracking a window the local user unpublished: the guid is remembered so refreshes
        /// will not recreate it, and its mapping is removed, while the window itself stays in
        /// contentWindows.
        /// </summary>
        private void OnPDSUnPublishSelfWindowEvent(PDSUnPublishSelfWindowEvent inEvent)
        {
			Debug.Log("[PDSStackUiDevice][OnPDSUnPublishSelfWindowEvent] guid : " + inEvent.guid);
			if (!string.IsNullOrEmpty(inEvent.guid))
			{
				if (!unpublishedUiGuids.Contains(inEvent.guid))
				{
					unpublishedUiGuids.Add(inEvent.guid);
				}

				if (publishedUis.ContainsKey(inEvent.guid))
				{
                    EventBus.TriggerEvent(new PDSDestroyPublishedWindowEvent(inEvent.guid));
					publishedUis.Remove(inEvent.guid);
					Debug.Log("[PDSStackUiDevice][OnPDSUnPublishSelfWindowEvent] Remove window guid : " + inEvent.guid + " from published UI");
				}
			}
        }

		/// <summary>
		/// Clears IsFocus on every panel and window other than the target, compared by GameObject
		/// instance id; the target's own focus is left as it is.
		/// </summary>
		private void OnPDSSetFocusUiEvent(PDSSetFocusUiEvent inEvent)
		{
			if (null == inEvent.targetUiObj)
			{
                Debug.Log("[PDSStackUiDevice][OnPDSSetFocusUiEvent] targetUiObj is null");
                return;
            }

			Debug.Log("[PDSStackUiDevice][OnPDSSetFocusUiEvent][Enter] focus go : " + inEvent.targetUiObj.gameObject.GetInstanceID().ToString());

			for (int i = 0; i < panels.Count; ++i)
			{
				if (null != panels[i] && inEvent.targetUiObj.gameObject.GetInstanceID() != panels[i].gameObject.GetInstanceID())
				{
					panels[i].IsFocus = false;
				}
			}

            for (int i = 0; i < contentWindows.Count; ++i)
            {
                if (null != contentWindows[i] && inEvent.targetUiObj.gameObject.GetInstanceID() != contentWindows[i].gameObject.GetInstanceID())
                {
                    contentWindows[i].IsFocus = false;
                }
            }

            Debug.Log("[PDSStackUiDevice][OnPDSSetFocusUiEvent][Leave]");
        }

		/// <summary>
		/// Runs the same full reconcile as a new publish, so windows the server no longer lists are
		/// closed.
		/// </summary>
		private void OnPDSForcedClearAllPublishContentWindowEvent(PDSForcedClearAllPublishContentWindowEvent inEvent)
		{
			Debug.Log("[PDSStackUiDevice][OnPDSForcedClearAllPublishContentWindowEvent][Enter]");

			GetContentWindowsData(OnGetContentWindowDataRequestCompleteAndClearNoOwnerWindow);

			Debug.Log("[PDSStackUiDevice][OnPDSForcedClearAllPublishContentWindowEvent][Leave]");
		}

		/// <summary>
		/// Applies another user's image pan and zoom to the mapped window, or logs when the guid is
		/// not found locally.
		/// </summary>
		private void OnVRMeetingMultiplayerPDSContentWindowUpdateImageMoveZoomEvent(VRMeetingMultiplayerPDSContentWindowUpdateImageMoveZoomEvent inEvent)
		{
			Debug.Log("[PDSStackUiDevice][OnVRMeetingMultiplayerPDSContentWindowUpdateImageMoveZoomEvent]");

			if (publishedUis.ContainsKey(inEvent.guid))
			{
                publishedUis[inEvent.guid].UpdateContentImageZoomAndMovement(inEvent.x, inEvent.y, inEvent.scaleX, inEvent.scaleY);
			}
			else
			{
                Debug.LogError("[PDSStackUiDevice][OnVRMeetingMultiplayerPDSContentWindowUpdateImageMoveZoomEvent] Other user tried to update window guid : " + inEvent.guid + " but it cannot be found in local");
            }
		}

        /// <summary>
        /// Stores the lock state for future windows only.
        /// </summary>
        private void OnHostControlBeRequestedToLockShareEvent(HostControlBeRequestedToLockShareEvent inEvent)
		{
            Debug.Log("[PDSStackUiDevice][OnHostControlBeRequestedToLockShareEvent] lock : " + inEvent.isLock);
			hostControlLockSharing = inEvent.isLock;
		}

        /// <summary>
        /// A user in noOwnerWindowsMap who rejoins during the wait before force-close is taken off
        /// the list. With entries {g1: u1, g2: u2, g3: u1} and u1 joining, g1 and g3 are removed
        /// and g2 still closes.
        /// </summary>
        private void OnOtherPlayerJoinedRoom(OtherPlayerJoinedRoomEvent inEvent)
        {
			Debug.Log("[PDSStackUiDevice][OnOtherPlayerJoinedRoom] Other user joined room, check if any window in the \"ready to force close\" list was owned by the new joined user, if yes, remove the window");

			// Keys are gathered first because the dictionary cannot be changed during its foreach.
			List<string> tempWinGuidList = new List<string>();
			tempWinGuidList.Clear();

			foreach (KeyValuePair<string, string> kvp in noOwnerWindowsMap)
			{
				if (kvp.Value == inEvent.userId)
				{
					tempWinGuidList.Add(kvp.Key);
				}
			}

			for (int i = 0; i < tempWinGuidList.Count; ++i)
			{
				if (noOwnerWindowsMap.ContainsKey(tempWinGuidList[i]))
				{
                    Debug.Log("[PDSStackUiDevice][OnOtherPlayerJoinedRoom] User re-join room, and the user has published window in no owner window list, need to remove it, win guid : " + tempWinGuidList[i]);
                    noOwnerWindowsMap.Remove(tempWinGuidList[i]);
                }
            }
        }

        /// <summary>
        /// Schedules a no-owner search when someone leaves, but only if the local player is in the
        /// room; each client picks its own delay between 5 and 8 s, so clients in a room run their
        /// checks at different moments.
        /// </summary>
        private void OnOtherPlayerLeftRoom(OtherPlayerLeftRoomEvent inEvent)
		{
            Debug.Log("[PDSStackUiDevice][OnOtherPlayerLeftRoom] Some one left the room, user :" + inEvent.user.Profile.Id + ", help to check the published windows were closed or not");
            Debug.Log("[PDSStackUiDevice][OnOtherPlayerLeftRoom] selfPlayerJoinedRoom : " + selfPlayerJoinedRoom.ToString());
			if (selfPlayerJoinedRoom)
			{
                float tempRandomDelay = Random.Range(5f, 8f);
				StartToSearchNoOwnerPublishedWindows(tempRandomDelay);
			}
        }

        /// <summary>
        /// Sends the publishedUis dictionary object itself, so receivers see the live map rather
        /// than a copy.
        /// </summary>
        private void OnPDSRetrievePublishedWindowEvent(PDSRetrievePublishedWindowEvent inEvent)
		{
			EventBus.TriggerEvent(new PDSReturnPublishedWindowEvent(publishedUis));
		}

		/// <summary>
		/// Restarts the search: a running one is stopped and a new coroutine replaces the stored
		/// handle.
		/// </summary>
		private void StartToSearchNoOwnerPublishedWindows(float inDelay = 10f)
		{
            Debug.Log("[PDSStackUiDevice][StartToSearchNoOwnerPublishedWindows][Enter]");

			if (null != searchNoOwnerPublishedWindowsCoroutine)
			{
				StopCoroutine(searchNoOwnerPublishedWindowsCoroutine);
			}

			searchNoOwnerPublishedWindowsCoroutine = StartCoroutine(SearchNoOwnerPublishedWindows(inDelay));

            Debug.Log("[PDSStackUiDevice][StartToSearchNoOwnerPublishedWindows][Leave]");
		}

		/// <summary>
		/// Waits while a fetch is in progress (up to 10 s), then waits inDelay seconds of unscaled
		/// time, rebuilds noOwnerWindowsMap from publishedUis and, if any owner is offline, waits
		/// waitToForceCloseWinTime more before closing those windows. After a fetch with inDelay
		/// 0.5, the scan runs about 0.5 s later and the close about 3.5 s later.
		/// </summary>
		IEnumerator SearchNoOwnerPublishedWindows(float inDelay)
		{
			Debug.Log("[PDSStackUiDevice][SearchNoOwnerPublishedWindows] isGettingAndCreatingPublishedWins : " + isGettingAndCreatingPublishedWins.ToString());

			float tempTimer = 0f;
			// The 10 s cap stops a fetch that never calls back from blocking the search forever.
			while (isGettingAndCreatingPublishedWins && tempTimer < 10f)
			{
				tempTimer += Time.unscaledDeltaTime;
				yield return null;
			}

			tempTimer = 0f;
			while (tempTimer < inDelay)
			{
				tempTimer += Time.unscaledDeltaTime;
				yield return null;
			}

            Debug.Log("[PDSStackUiDevice][SearchNoOwnerPublishedWindows] Try to pick up no owner windows");

			User[] tempUsers = VRMeetingDataManager.instance.UsersData.AllOnlineUsers;
			if (null != tempUsers)
			{
				for (int i = 0; i < tempUsers.Length; ++i)
				{
					if (null != tempUsers[i])
					{
						Debug.Log("[PDSStackUiDevice][SearchNoOwnerPublishedWindows] user id : " + tempUsers[i].Profile.Id);
					}
				}
			}

            Debug.Log("[PDSStackUiDevice][SearchNoOwnerPublishedWindows] permanent : " + VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.permanentPublicWindows);

			// The map is rebuilt from scratch each run, so owners who came back since the last run
			// are not carried over.
			noOwnerWindowsMap.Clear();
			foreach (KeyValuePair<string, PDSUiStackObj> kvp in publishedUis)
			{
				if (null != kvp.Value)
				{
					if (!IsAbleToClearIfOwnerOffline(kvp.Value.MyPublishedContentWindowData.contentType, kvp.Value.MyPublishedContentWindowData.isPublishedByRoomCreator))
					{
						Debug.Log("[PDSStackUiDevice][SearchNoOwnerPublishedWindows] window : " + kvp.Key + " is published by room creator, do not clear it");
						continue;
					}

					// Windows with an empty owner id count as offline here, since
					// IsPublishedWindowOwnerOnline returns false for them.
					if (!IsPublishedWindowOwnerOnline(kvp.Key))
					{
                        Debug.Log("[PDSStackUiDevice][SearchNoOwnerPublishedWindows] No owner window : " + kvp.Key + ", owner : " + kvp.Value.MyPublishedContentWindowData.ownerId);
                        noOwnerWindowsMap.Add(kvp.Key, kvp.Value.MyPublishedContentWindowData.ownerId);
					}
				}
			}

			if (noOwnerWindowsMap.Count > 0)
			{
                Debug.Log("[PDSStackUiDevice][SearchNoOwnerPublishedWindows] Has No owner window(s), count : " + noOwnerWindowsMap.Count.ToString());

				// During this wait OnOtherPlayerJoinedRoom can drop entries whose owner returned.
				yield return new WaitForSeconds(waitToForceCloseWinTime); // Wait a while...
                ForceCloseNoOwnerPublishedWindows();
			}
		}

		/// <summary>
		/// Closes each listed window still mapped in publishedUis through its status bar close
		/// handler, the same path as a user pressing close, then empties the list.
		/// </summary>
		private void ForceCloseNoOwnerPublishedWindows()
		{
            Debug.Log("[PDSStackUiDevice][ForceCloseNoOwnerPublishedWindows][Enter]");

			foreach (KeyValuePair<string, string> kvp in noOwnerWindowsMap)
			{
				if (publishedUis.ContainsKey(kvp.Key))
				{
                    Debug.Log("[PDSStackUiDevice][ForceCloseNoOwnerPublishedWindows] try to close window GUID : " + kvp.Key);
					publishedUis[kvp.Key].StatusBar.OnCloseBtnClick();
				}
			}

			noOwnerWindowsMap.Clear();

			Debug.Log("[PDSStackUiDevice][ForceCloseNoOwnerPublishedWindows][Leave]");
		}

		/// <summary>
		/// True when the window's owner is the local user or is found by GetOnlineUser; false for
		/// an unknown guid, missing published data or an empty owner id.
		/// </summary>
		private bool IsPublishedWindowOwnerOnline(string inWinGuid)
		{
			if (publishedUis.ContainsKey(inWinGuid))
			{
				PDSUiStackObj tempUiObj = publishedUis[inWinGuid];
				if (null != tempUiObj && null != tempUiObj.MyPublishedContentWindowData && !string.IsNullOrEmpty(tempUiObj.MyPublishedContentWindowData.ownerId))
				{
					if (VRMeetingDataManager.instance.UsersData.Me.Profile.Id == tempUiObj.MyPublishedContentWindowData.ownerId)
					{
                        Debug.Log("[PDSStackUiDevice][IsPublishedWindowOwnerOnline] The window : " + tempUiObj.MyPublishedContentWindowData.guid + " is owned by self");
                        return true;
                    }

					User tempUser = VRMeetingDataManager.instance.UsersData.GetOnlineUser(tempUiObj.MyPublishedContentWindowData.ownerId);
					if (null != tempUser)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Restarts the big-screen check the same way StartToSearchNoOwnerPublishedWindows restarts
		/// the window search.
		/// </summary>
		private void SearchNoOwnerCastedBigScreensAndClear(float inDelay = 10f)
		{
            Debug.Log("[PDSStackUiDevice][SearchNoOwnerCastedBigScreensAndClear][Enter]");

			if (null != searchNoOwnerCastedBigScreensAndClearCoroutine)
			{
				StopCoroutine(searchNoOwnerCastedBigScreensAndClearCoroutine);
			}

			searchNoOwnerCastedBigScreensAndClearCoroutine = StartCoroutine(SearchNoOwnerCastedBigScreensAndClearCoroutine(inDelay));

            Debug.Log("[PDSStackUiDevice][SearchNoOwnerCastedBigScreensAndClear][Leave]");
		}

		/// <summary>
		/// After inDelay seconds of unscaled time, checks each big screen: in a room with permanent
		/// public windows a screen held by the room creator is kept (and reclaimed when this
		/// account is the creator); any other screen whose presenter is someone else and offline
		/// gets a forced-clear event.
		/// </summary>
		IEnumerator SearchNoOwnerCastedBigScreensAndClearCoroutine(float inDelay)
		{
            Debug.Log("[PDSStackUiDevice][SearchNoOwnerCastedBigScreensAndClearCoroutine][Enter]");

			float tempTimer = 0f;
			while (tempTimer < inDelay)
			{
				tempTimer += Time.unscaledDeltaTime;
				yield return null;
			}

			int tempScreenNum = VRMeetingPDSBigScreenManager.instance.GetBigScreenNumber();
            Debug.Log("[PDSStackUiDevice][SearchNoOwnerCastedBigScreensAndClearCoroutine] Try to clear presenter data for no owner big screens, tempScreenNum : " + tempScreenNum.ToString());
			for (int i = 0; i < tempScreenNum; ++i)
			{
				GameObject tempBigScreenGo = VRMeetingPDSBigScreenManager.instance.GetBigScreenObject(i);
				if (null != tempBigScreenGo)
				{
					PDSBigScreenController tempBigScreenController = tempBigScreenGo.GetComponent<PDSBigScreenController>();
					if (null == tempBigScreenController)
					{
                        Debug.LogError("[PDSStackUiDevice][SearchNoOwnerCastedBigScreensAndClearCoroutine] tempBigScreenController is null");
                        continue;
                    }

                    // Screens held by the room creator are never force-cleared in such a room,
                    // whether or not the creator is online.
                    if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.permanentPublicWindows && tempBigScreenController.IsOccupiedByRoomCreator())
					{
                        Debug.Log("[PDSStackUiDevice][SearchNoOwnerCastedBigScreensAndClearCoroutine] Room permanent is on, and this big screen is occupied by room creator, big screen : " + i.ToString());
						if (SocialManager.instance.IsSignInAccount(VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.creator))
						{
                            Debug.Log("[PDSStackUiDevice][SearchNoOwnerCastedBigScreensAndClearCoroutine] Client is room creator, try to update presenter id of this big screen which is occupied by room creator");
							// A copy of i is taken because the error callback runs later, when the
							// loop variable i has already moved on; the success callback uses
							// inData.screenIndex instead.
							int tempScreenIndex = i;
							UpdatePresenterOfScreenIndex(i, VRMeetingDataManager.instance.UsersData.Me.Profile.Id, VRMeetingDataManager.instance.UsersData.Me.Profile.Name,
                                    delegate (PrenseterAndWebViewOwnerData inData) {
                                        Debug.Log("[PDSStackUiDevice][SearchNoOwnerCastedBigScreensAndClearCoroutine] Update presenter data for big screen : " + inData.screenIndex);
                                        EventBus.TriggerEvent(new VRMeetingMultiplayerCastPDSScreenWithScreenIndexEvent(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, inData.screenIndex, inData.isOccupiedByRoomCreator));
                                    },
									delegate (string inErr) {
                                        Debug.LogError("[PDSStackUiDevice][SearchNoOwnerCastedBigScreensAndClearCoroutine] Err : " + inErr);

                                        // Happend when cast message is out of the limit of web service request interval,
                                        // so the PDS web service server may store the wrong value
                                        // (eg. sometimes the same window might be casted to big screen even it never been casted by any user)
                                        Debug.LogError("[PDSStackUiDevice][SearchNoOwnerCastedBigScreensAndClearCoroutine] Server returned error, it forced clear big screen, so send event");
                                        EventBus.TriggerEvent(new VRMeetingMultiplayerUnCastPDSScreenWithScreenIndexEvent(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, tempScreenIndex));
                                    }
                                    );
						}

                        continue;
                    }

					// The forced-clear event is handled by OnPDSForcedClearBigScreenDataEvent in
					// this same component.
					if (tempBigScreenController.IsPresenterNotMeAndOffline() && null != VRMeetingDataManager.instance.SessionData)
					{
                        Debug.Log("[PDSStackUiDevice][SearchNoOwnerCastedBigScreensAndClearCoroutine] Try to clear presenter data for big screen : " + i.ToString());
                        EventBus.TriggerEvent(new PDSForcedClearBigScreenDataEvent(i));
                    }
				}
				else
				{
                    Debug.LogError("[PDSStackUiDevice][SearchNoOwnerCastedBigScreensAndClearCoroutine] Get big screen game object failed, i : " + i.ToString());
                }
            }
		}

		/// <summary>
		/// Asks the server to clear the presenter of the screen; on success and on failure alike an
		/// uncast event is broadcast, so the screen is released locally either way.
		/// </summary>
		private void OnPDSForcedClearBigScreenDataEvent(PDSForcedClearBigScreenDataEvent inEvent)
		{
			int tempIndex = inEvent.screenIndex;
            Debug.Log("[PDSStackUiDevice][OnPDSForcedClearBigScreenDataEvent] index : " + tempIndex.ToString());

            ForceClearPresenterOfScreenIndex(tempIndex,
            delegate (PrenseterAndWebViewOwnerData inData) {
                Debug.Log("[PDSStackUiDevice][OnPDSForcedClearBigScreenDataEvent] Cleared presenter data for big screen : " + inData.screenIndex + ", need to trigger event to make sky bright");
                EventBus.TriggerEvent(new VRMeetingMultiplayerUnCastPDSScreenWithScreenIndexEvent(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, inData.screenIndex));
            },
            delegate (string inErr) {
                Debug.LogError("[PDSStackUiDevice][OnPDSForcedClearBigScreenDataEvent] Err : " + inErr);

                // Happend when cast message is out of the limit of web service request interval,
                // so the PDS web service server may store the wrong value
                // (eg. sometimes the same window might be casted to big screen even it never been casted by any user)
                Debug.LogError("[PDSStackUiDevice][OnPDSForcedClearBigScreenDataEvent] Server returned error, it forced clear big screen, so send event");
                EventBus.TriggerEvent(new VRMeetingMultiplayerUnCastPDSScreenWithScreenIndexEvent(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, tempIndex));
            }
            );
		}

		/// <summary>
		/// Builds the same presenter request as UpdatePresenterOfScreenIndex, differing only in the
		/// presenter id and name it sends; room id, token and screen index come from the current
		/// room data.
		/// </summary>
		private void ForceClearPresenterOfScreenIndex(int inScreenIndex, VrMeetingWebServiceHelper.AccessRoomPrenseterDataRequestCb inCb, CallbackDefs.StringDelegate inErrCb)
		{
            Debug.Log("[PDSStackUiDevice][ForceClearPresenterOfScreenIndex] Try to clear presenter of screen index : " + inScreenIndex.ToString());
			VrMeetingWebServiceHelper tempHelper = new VrMeetingWebServiceHelper();

			UpdateContentRoomPresenterDataScreens tempInputData = new UpdateContentRoomPresenterDataScreens();
            tempInputData.version = Version.GetFullVersion();
            tempInputData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            tempInputData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
			tempInputData.presenterId = "";
			tempInputData.presenterName = "";
            tempInputData.screenIndex = inScreenIndex;

			tempHelper.SetContentRoomPresenterDataScreensRequest(tempInputData,
                    inCb,
                    inErrCb,
					true
			);
		}

		/// <summary>
		/// Sets the given user as presenter of the screen; callbacks are passed straight to the web
		/// helper.
		/// </summary>
		private void UpdatePresenterOfScreenIndex(int inScreenIndex, string inPresenterId, string inPresenterName, VrMeetingWebServiceHelper.AccessRoomPrenseterDataRequestCb inCb, CallbackDefs.StringDelegate inErrCb)
		{
            Debug.Log("[PDSStackUiDevice][UpdatePresenterOfScreenIndex] Try to update presenter of screen index : " + inScreenIndex.ToString());
			VrMeetingWebServiceHelper tempHelper = new VrMeetingWebServiceHelper();

			UpdateContentRoomPresenterDataScreens tempInputData = new UpdateContentRoomPresenterDataScreens();
            tempInputData.version = Version.GetFullVersion();
            tempInputData.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            tempInputData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
			tempInputData.presenterId = inPresenterId;
			tempInputData.presenterName = inPresenterName;
            tempInputData.screenIndex = inScreenIndex;

			tempHelper.SetContentRoomPresenterDataScreensRequest(tempInputData,
                    inCb,
                    inErrCb,
					true
			);
		}

        /// <summary>
        /// Returns the mapped window or null when the guid is unknown; inGuid must not be null,
        /// since Dictionary.ContainsKey rejects a null key.
        /// </summary>
        public PDSUiStackObj GetPublishedUiByGuid(string inGuid)
		{
			if (publishedUis.ContainsKey(inGuid))
			{
				return publishedUis[inGuid];
			}

			return null;
		}

        /// <summary>
        /// Uses the plain callback, so a refresh asked for by another client neither claims owners
        /// nor schedules a no-owner search.
        /// </summary>
        private void OnVRMeetingMultiplayerPDSAskToRefreshPublishedContentWindowDataEvent(VRMeetingMultiplayerPDSAskToRefreshPublishedContentWindowDataEvent inEvent)
		{
			Debug.Log("[PDSStackUiDevice][OnVRMeetingMultiplayerPDSAskToRefreshPublishedContentWindowDataEvent][Enter]");

			GetContentWindowsData(OnGetContentWindowDataRequestComplete);

			Debug.Log("[PDSStackUiDevice][OnVRMeetingMultiplayerPDSAskToRefreshPublishedContentWindowDataEvent][Leave]");
		}

		/// <summary>
		/// On pause both search coroutines are stopped and their handles cleared so no owner check
		/// runs on stale presence data; nothing is restarted here when the app resumes.
		/// </summary>
		private void OnApplicationPause(bool inPause)
		{
            Debug.Log("[PDSStackUiDevice][OnApplicationPause] inPause : " + inPause.ToString());

			if (inPause)
            {
                if (null != searchNoOwnerPublishedWindowsCoroutine)
                {
                    Debug.Log("[PDSStackUiDevice][OnApplicationPause] Stop searchNoOwnerPublishedWindowsCoroutine");
                    StopCoroutine(searchNoOwnerPublishedWindowsCoroutine);
                    searchNoOwnerPublishedWindowsCoroutine = null;
                }

                if (null != searchNoOwnerCastedBigScreensAndClearCoroutine)
                {
                    Debug.Log("[PDSStackUiDevice][OnApplicationPause] Stop searchNoOwnerCastedBigScreensAndClearCoroutine");
					StopCoroutine(searchNoOwnerCastedBigScreensAndClearCoroutine);
                    searchNoOwnerCastedBigScreensAndClearCoroutine = null;
                }
            }
		}

		/// <summary>
		/// Starts the 20 s blocker only on a change from unfocused to focused. Calls of false then
		/// true give nothing on the first (lastFocused was true) and start the blocker on the
		/// second.
		/// </summary>
		private void OnApplicationFocus(bool inFocus)
		{
            Debug.Log("[PDSStackUiDevice][OnApplicationFocus][Enter] inFocus : " + inFocus.ToString() + ", lastFocused : " + lastFocused.ToString());

            // When app pause, Unity triggers OnApplicationFocus(false), OnApplicationPause(false), OnApplicationPause(true), OnApplicationFocus(true) in the correct order 
            // So, lastFocused help to check if this OnApplicationPause is triggered by pausing, if yes, do nothing
			if (!lastFocused)
			{
				// Any running blocker is replaced, so the 20 s count restarts from this focus
				// gain.
				if (inFocus) // App being paused, it will trigger OnApplicationFocus(true) when game leaves pause mode, showContentWindowsBlockerCoroutine cannot be null at this moment
				{
					if (null != showContentWindowsBlockerCoroutine)
					{
						StopCoroutine(showContentWindowsBlockerCoroutine);
                        Debug.Log("[PDSStackUiDevice] showContentWindowsBlockerCoroutine stop");
						showContentWindowsBlockerCoroutine = null;
					}
					showContentWindowsBlockerCoroutine = StartCoroutine(ShowContentWindowsBlocker());
                    Debug.Log("[PDSStackUiDevice] showContentWindowsBlockerCoroutine start");
				}
			}
			
			lastFocused = inFocus;

			Debug.Log("[PDSStackUiDevice][OnApplicationFocus][Leave]");
		}

		/// <summary>
		/// Blocks every listed window, waits 20 s of scaled time (Time.deltaTime, so a slowed time
		/// scale lengthens it), then unblocks every listed window, including ones added meanwhile.
		/// The join and rejoin handlers stop it early and lift the blockers themselves.
		/// </summary>
		IEnumerator ShowContentWindowsBlocker()
		{
			Debug.Log("[PDSStackUiDevice][ShowContentWindowsBlocker][Enter]");

			if (null != contentWindows)
			{
                Debug.Log("[PDSStackUiDevice][ShowContentWindowsBlocker] Show windows blocker");
                for (int i = 0; i < contentWindows.Count; ++i)
				{
					if (null != contentWindows[i])
					{
						contentWindows[i].SetBlockerActive(true, true);
					}
				}

				float lockInputTimer = 0f;
				while (lockInputTimer < 20f)
				{
					lockInputTimer += Time.deltaTime;
					yield return null;
				}

                Debug.Log("[PDSStackUiDevice][ShowContentWindowsBlocker] Hide windows blocker");
                for (int i = 0; i < contentWindows.Count; ++i)
				{
					if (null != contentWindows[i])
					{
						contentWindows[i].SetBlockerActive(false, true);
					}
				}
			}

			Debug.Log("[PDSStackUiDevice][ShowContentWindowsBlocker][Leave]");
		}

		/// <summary>
		/// Decides whether an owner-less window may be closed. In a personal office, only
		/// creator-published windows are kept. In other rooms, only creator-published pic windows
		/// are kept, and only when permanent public windows are on. A creator "PIC" with permanent
		/// windows on gives false because the type is lowercased; a creator webpage gives true.
		/// </summary>
		private bool IsAbleToClearIfOwnerOffline(string inWindowType, bool inPublishByRoomCreator)
		{
            Debug.Log("[PDSStackUiDevice][IsAbleToClearIfOwnerOffline][Enter] inWindowType : " + inWindowType + 
					", permanent : " + VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.permanentPublicWindows + 
					", is personal office : " + VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isPersonalOffice);

			if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isPersonalOffice)
			{
				if (inPublishByRoomCreator)
				{
                    Debug.Log("[PDSStackUiDevice][IsAbleToClearIfOwnerOffline][Leave] It's personal office and window is published by room creator, unable to clear it");
					return false;
				}
			}
			else
			{
                if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.permanentPublicWindows && 
					inWindowType.ToLower() == "pic" &&
					inPublishByRoomCreator)
                {
                    Debug.Log("[PDSStackUiDevice][IsAbleToClearIfOwnerOffline][Leave] Permanent is on, window is pic, and window is published by room creator, unable to clear it");
					return false;
                }
			}

            Debug.Log("[PDSStackUiDevice][IsAbleToClearIfOwnerOffline][Leave] Able to clear it");
			return true;
		}

		/// <summary>
		/// Milliseconds since the Unix epoch from tick arithmetic: one second after the epoch is
		/// 10,000,000 ticks, and dividing by TicksPerMillisecond (10,000) gives 1000.
		/// </summary>
		private long GetTimeStampInMiliSec()
        {
            System.DateTime timeNow = System.DateTime.UtcNow;

			long tempTimeStampInMilli = ((timeNow.Ticks - timeOf1970.Ticks) / System.TimeSpan.TicksPerMillisecond);
			return tempTimeStampInMilli;
        }

		/// <summary>
		/// Acts only on the AllowPermissionRequest setting: stores the new value, pushes the local
		/// player info to the network and, when permission requests are turned off, rejects pending
		/// requests and removes co-owners on the user's own published windows.
		/// </summary>
		private void OnPDSSettingsChangedEvent(PDSSettingsChangedEvent inEvent)
		{
            Debug.Log("[PDSStackUiDevice][OnPDSSettingsChangedEvent][Enter]");

			if (SettingsItemId.AllowPermissionRequest == inEvent.settingItemId)
			{
				// The setting value is unboxed to bool, so a value of any other type throws here.
				bool tempAllowPermissionRequest = (bool)inEvent.newSettingValue;
				Debug.Log("[PDSStackUiDevice][OnPDSSettingsChangedEvent] tempAllowPermissionRequest : " + tempAllowPermissionRequest);
                VRMeetingDataManager.instance.UsersData.SetMyAllowPermissionRequest(tempAllowPermissionRequest);

				// Update to server
				PlayerInfo tempSelfPlayerInfo = VRMeetingMultiplayerManager.instance.GetLocalPlayerInfo();
				// Player info is read after the local data was updated, so other clients receive
				// the new permission value.
				NetworkManager.instance.SetPlayerInfo(tempSelfPlayerInfo);

				// Handle removing/rejecting remote window users if necessary
				if (false == tempAllowPermissionRequest)
				{
                    // Pending requests are rejected before co-owners are removed.
                    RejectRequestingPermissionOfSelfWindows();
					RemoveCoOwnersOfSelfWindows();
				}
            }

            Debug.Log("[PDSStackUiDevice][OnPDSSettingsChangedEvent][Leave]");
		}

        /// <summary>
        /// Updates the request-control buttons on the windows that the sending user owns.
        /// </summary>
        private void OnVRMeetingMultiplayerOtherUserSettingsAllowPermissionRequestChangeEvent(VRMeetingMultiplayerOtherUserSettingsAllowPermissionRequestChangeEvent inEvent)
        {
            Debug.Log("[PDSStackUiDevice][OnVRMeetingMultiplayerOtherUserSettingsAllowPermissionRequestChangeEvent][Enter]");
            HandleRequestControlBtns(inEvent.senderPlayerId, inEvent.allowPermissionRequest);
            Debug.Log("[PDSStackUiDevice][OnVRMeetingMultiplayerOtherUserSettingsAllowPermissionRequestChangeEvent][Leave]");
        }

		/*
		 * Controls are requested remote user when local user press 'request control' button in menu
		 * Local user owner's window will receive the request request, but the user set allow permission request in setting panel false
		 * So clients should reject those requests 
		 */
        private void RejectRequestingPermissionOfSelfWindows()
		{
			Debug.Log("[PDSStackUiDevice][RejectRequestingPermissionOfSelfWindows][Enter]");
            // Only published windows owned by the local user are affected; private windows and
            // windows owned by others are skipped.
            for (int i = 0; i < contentWindows.Count; ++i)
			{
				if (null != contentWindows[i] && contentWindows[i].IsPublished && 
					contentWindows[i].MyPublishedContentWindowData.ownerId == VRMeetingDataManager.instance.UsersData.Me.Profile.Id)
				{
					contentWindows[i].ForceRejectRequestPermissionControl();
				}
			}

            Debug.Log("[PDSStackUiDevice][RejectRequestingPermissionOfSelfWindows][Leave]");
		}

		/*
		 * Ex: user A become a co-owner of user B's window
		 * Then A set that A doesn't allow permission request
		 * Besides 'reject requesting buttons', B still cannot to remove A from the co-owner list, so even in this case,
		 * some remote users disallow permission request
		 * The A is still in co-owner list
		 * Local user still cannot remove them so we need to check if user allow for the permission request after handle reject requesting of owned window
		 * Any first time get into the room, who is not allow to set remote user as co-owner would remove all current co-owner for the local window which
		 * is created after the user get into room
		 */
        private void RemoveCoOwnersOfSelfWindows()
		{
            Debug.Log("[PDSStackUiDevice][RemoveCoOwnersOfSelfWindows][Enter]");
			// Same filter as RejectRequestingPermissionOfSelfWindows: published windows owned by
			// the local user.
			for (int i = 0; i < contentWindows.Count; ++i)
			{
				if (null != contentWindows[i] && contentWindows[i].IsPublished && 
					contentWindows[i].MyPublishedContentWindowData.ownerId == VRMeetingDataManager.instance.UsersData.Me.Profile.Id)
				{
					contentWindows[i].ForceRemoveCoOwner();
				}
			}

            Debug.Log("[PDSStackUiDevice][RemoveCoOwnersOfSelfWindows][Leave]");
		}

        /// <summary>
        /// For each published window owned by inUserId, shows the request-control button when that
        /// user allows requests and deactivates it otherwise; windows with an empty owner id never
        /// match.
        /// </summary>
        private void HandleRequestControlBtns(string inUserId, bool inAllowPermissionControl)
        {
            Debug.Log("[PDSStackUiDevice][HandleRequestControlBtns][Enter] inUserId : " + inUserId + ", inAllowPermissionControl : " + inAllowPermissionControl);
			foreach (KeyValuePair<string, PDSUiStackObj> kvp in publishedUis)
			{
				if (null != kvp.Value && !string.IsNullOrEmpty(kvp.Value.MyPublishedContentWindowData.ownerId) && kvp.Value.MyPublishedContentWindowData.ownerId == inUserId)
				{
					if (inAllowPermissionControl)
					{
						kvp.Value.StatusBar.StatusBarView.SwitchToRequestControlBtn();
					}
					else
					{
						kvp.Value.StatusBar.StatusBarView.DeactiveRequestControlBtn();
					}
				}
			}
            Debug.Log("[PDSStackUiDevice][HandleRequestControlBtns][Leave]");
        }

		/// <summary>
		/// Creates a web page window at a fixed pose, records it with the web panel button when
		/// both exist, and always invokes OnCreated, passing null when creation failed.
		/// </summary>
		private void OnPDSCreateWebPageWindowAtFixedPointEvent(PDSCreateWebPageWindowAtFixedPointEvent inEvent)
		{
			Debug.Log("[PDSStackUiDevice][OnPDSCreateWebPageWindowAtFixedPointEvent]");
			PDSContentWindowWebPageMenuController tempWinCtrler = CreateContentWindowAtFixedPoint<PDSContentWindowWebPageMenuController>(inEvent);
			if (null != tempWinCtrler && null != inEvent.webPanelButtonController)
			{
				inEvent.webPanelButtonController.RecordNewWindow(tempWinCtrler.gameObject);
			}
			inEvent.OnCreated?.Invoke(tempWinCtrler);
		}

		/// <summary>
		/// Differs from CreateContentWindowAndPutToStack in always taking TargetPosition and
		/// TargetRotation, even a zero position, never joining a stack, and returning the window so
		/// the caller can track it; the rest of the setup order is the same.
		/// </summary>
		private T CreateContentWindowAtFixedPoint<T>(PDSCreateContentWindowBaseEvent inEvent) where T : PDSContentWindowBaseController
		{
			Debug.Log("[PDSStackUiDevice][CreateContentWindowAtFixedPoint] Try to create window : " + typeof(T).ToString());

			T tempWin = contentWinFactory.CreateContentWindow<T>();

			if (null != tempWin)
			{
				Debug.Log("[PDSStackUiDevice][CreateContentWindowAtFixedPoint] Created window, GOID : " + tempWin.gameObject.GetInstanceID().ToString());

				tempWin.transform.position = inEvent.TargetPosition;
				tempWin.transform.rotation = inEvent.TargetRotation;
				AddToContentWindowList(tempWin);
				tempWin.Open(inEvent.OtherInfo);

				tempWin.SetupDeviceRef(this);
				tempWin.IsFocus = true;

				if (hostControlLockSharing)
				{
					Debug.Log("[PDSStackUiDevice][CreateContentWindowAndPutToStack] hostControlLockSharing : " + hostControlLockSharing.ToString() + ", need to make the cast to big screen and publish buttons to lock");
					tempWin.ProcessBtnsByHostControl(hostControlLockSharing);
				}

				// If just create and close menu, automatically publish the window
				if (inEvent.SetPublicByDefault)
				{
					Debug.Log("[PDSStackUiDevice][CreateContentWindowAndPutToStack] Set Public By Default!");
					tempWin.StatusBar.OnPublishBtnClick();
					tempWin.StatusBar.StatusBarView.OnPublishBtnClick();
				}
			}
			else
			{
				Debug.LogError("[PDSStackUiDevice][CreateContentWindowAndPutToStack] Create content window failed");
			}

			return tempWin;
		}
	}
}
