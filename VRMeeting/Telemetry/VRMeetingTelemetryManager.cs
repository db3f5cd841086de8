/*
 * Turns app activity reported on the event bus into analytics: each handler sends a base-class
 * event, forwards data to VRMeetingBIManager, or records a start time so a later handler can
 * report a duration. OnEnable seeds the loading-time table, clears the sharing dictionaries and
 * subscribes every handler plus the quit and pause callbacks; OnDisable removes the same set. All
 * timing uses Time.realtimeSinceStartup, and a start time of 0 means no interval is running.
 * Entering MainMeeting runs HandleJoinRoom; moving to StartAnnotation runs HandleLeaveRoom, which
 * sends and resets pose, subregion, music, teleport-spot and sharing totals, and pause and quit
 * flush the same totals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VRMeeting.Telemetry
{
	/// <summary>
	/// To get data from events and send them to Google Analytics.
	/// </summary>
	public partial class VRMeetingTelemetryManager : CommonComponent.TelemetryManager
	{
		/// <summary>
		/// Singleton instance.
		/// </summary>
		public static VRMeetingTelemetryManager instance
		{
			// Lazy lookup: the first read searches the scene and caches the result in
			// telemetryMgr, and later reads return the cached component without searching. If
			// nothing is found, the cache stays null, so every later read searches again and logs
			// the warning again.
			get
			{
				// Unity's overloaded equality makes a destroyed component compare equal to null,
				// so a cached component that was destroyed also triggers a fresh search.
				if (telemetryMgr == null)
				{
					// FindObjectOfType returns the first active object of the given type, and the
					// as cast gives null when nothing matched.
					telemetryMgr = FindObjectOfType(typeof(VRMeetingTelemetryManager)) as VRMeetingTelemetryManager;
					// Unity's implicit bool conversion is false for both null and destroyed
					// objects, so this catches every case where the search found nothing usable.
					if (!telemetryMgr)
					{
						// Only a warning is logged; the getter does not throw, so callers receive
						// null and must handle it.
						Debug.LogWarning("[VRMeetingTelemetryManager] There need to be one active VRMeetingTelemetryManager script on a GameObject in your scene.");
					}
				}

				// May be null when no active component exists in the scene.
				return telemetryMgr;
			}
		}
		/// <summary>
		/// Static VRMeetingTelemetryManager object. Used to create a singleton.
		/// </summary>
		public static VRMeetingTelemetryManager telemetryMgr = null;

		/// <summary>
		/// App name.
		/// </summary>
		private const string appName = "VIVE Sync";

		/// <summary>
		/// Category of entering room.
		/// </summary>
		private const string categoryEnterRoom = "Enter room";

		/// <summary>
		/// Category of teleporting.
		/// </summary>
		private const string categoryTeleport = "Teleport";

		/// <summary>
		/// Category of 3d drawing.
		/// </summary>
		private const string category3DDrawing = "3D drawing";

		/// <summary>
		/// Category of laser pointer.
		/// </summary>
		private const string categoryLaserPointer = "Laser pointer";

		/// <summary>
		/// Category of big screen.
		/// </summary>
		private const string categoryBigScreen = "Big screen";

		/// <summary>
		/// Category of 3D model.
		/// </summary>
		private const string category3DModel = "3D model";

		/// <summary>
		/// Category of table.
		/// </summary>
		private const string categoryTable = "Table";

		/// <summary>
		/// Category of annotation.
		/// </summary>
		private const string categoryAnnotation = "Annotation";

		/// <summary>
		/// Category of personal note.
		/// </summary>
		private const string categoryPersonalNote = "Personal note";

		/// <summary>
		/// Category of screenshot.
		/// </summary>
		private const string categoryScreenshot = "Screenshot";

		/// <summary>
		/// Category of leaving room.
		/// </summary>
		private const string categoryLeaveRoom = "Leave room";

		/// <summary>
		/// Category of error handling.
		/// </summary>
		private const string categoryErrorHandling = "Error handling";

		/// <summary>
		/// Category of avatar.
		/// </summary>
		private const string categoryAvatar = "Avatar";

		/// <summary>
		/// Category of app.
		/// </summary>
		private const string categoryApp = "App";

		/// <summary>
		/// Category of FTUE.
		/// </summary>
		private const string categoryFTUE = "FTUE";

		/// <summary>
		/// Category of user preference.
		/// </summary>
		private const string categoryUserPreference = "User preference";

		/// <summary>
		/// Category of audiences.
		/// </summary>
		private const string categoryAudiences = "Audiences";

		/// <summary>
		/// Category of mirror big screen.
		/// </summary>
		private const string categoryMirrorBigScreen = "Mirror big screen";

		/// <summary>
		/// Category of team note.
		/// </summary>
		private const string categoryTeamNote = "Team note";

		/// <summary>
		/// Category of host control.
		/// </summary>
		private const string categoryHostControl = "Host control";

		/// <summary>
		/// Category of web browser.
		/// </summary>
		private const string categoryWebBrowser = "Web browser";

		/// <summary>
		/// Category of emoji.
		/// </summary>
		private const string categoryEmoji = "Emoji";

		/// <summary>
		/// Category of clean room.
		/// </summary>
		private const string categoryCleanRoom = "Clean room";

		/// <summary>
		/// Category of log.
		/// </summary>
		private const string categoryLog = "Log";

		/// <summary>
		/// Category of voice.
		/// </summary>
		private const string categoryVoice = "Voice";

		/// <summary>
		/// Category of guest control.
		/// </summary>
		private const string categoryGuestControl = "Guest control";

		/// <summary>
		/// Category of quick start guide.
		/// </summary>
		private const string categoryQuickStartGuide = "Quick start guide";

		/// <summary>
		/// Category of name card.
		/// </summary>
		private const string categoryNameCard = "Name card";

		/// <summary>
		/// Action of account enters the meeting room.
		/// </summary>
		private const string actionEnterRoom = "Number of account enter the meeting room";

		/// <summary>
		/// Action of connected to server.
		/// </summary>
		private const string actionConnectedServer = "Connected server";

		/// <summary>
		/// Action when user teleports around.
		/// </summary>
		private const string actionTeleport = "Teleport";

		/// <summary>
		/// Action when user draws around.
		/// </summary>
		private const string actionDraw = "3D drawing";

		/// <summary>
		/// Action when user uses laser pen
		/// </summary>
		private const string actionLaserPointer = "Laser pointer";

		/// <summary>
		/// Action of sharing big screen.
		/// </summary>
		private const string actionShare = "Share";

		/// <summary>
		/// Action of sharing duration.
		/// </summary>
		private const string actionShareDuration = "Duration of sharing";

		/// <summary>
		/// Action of sharing loading time.
		/// </summary>
		private const string actionShareLoadingTime = "Loading time of sharing";

		/// <summary>
		/// Action when user creates sth.
		/// </summary>
		private const string actionCreate = "Create";

		/// <summary>
		/// Action when user connects network and fail.
		/// </summary>
		private const string actionCauseNetworkConnectionFail = "Cause of network connection fail";

		/// <summary>
		/// Action when user can not connected to network.
		/// </summary>
		private const string actionCauseCanNotConnectNetwork = "Cause of can not connect network";

		/// <summary>
		/// Action when user connects voice and fail.
		/// </summary>
		private const string actionCauseVoiceConnectionFail = "Cause of voice connection fail";

		/// <summary>
		/// Action when user can not connected to voice.
		/// </summary>
		private const string actionCauseCanNotConnectVoice = "Cause of can not connect voice";

		/// <summary>
		/// Action of female suit type.
		/// </summary>
		private const string actionFemaleSuitType = "Female suit type";

		/// <summary>
		/// Action of male suit type.
		/// </summary>
		private const string actionMaleSuitType = "Male suit type";

		/// <summary>
		/// Action of suit color.
		/// </summary>
		private const string actionSuitColor = "Suit color";

		/// <summary>
		/// Action of shirt color.
		/// </summary>
		private const string actionShirtColor = "Shirt color";

		/// <summary>
		/// Action of selected avatar.
		/// </summary>
		private const string actionSelectAvatar = "Avatar type";

		/// <summary>
		/// Action of applying room info.
		/// </summary>
		private const string actionApplyRoomInfo = "Apply room info";

		/// <summary>
		/// Action of app start and quit.
		/// </summary>
		private const string actionApp = "App";

		/// <summary>
		/// Action of FTUE duration.
		/// </summary>
		private const string actionFTUEDuration = "Duration of FTUE";

		/// <summary>
		/// Action of sitting or standing duration.
		/// </summary>
		private const string actionSitStandDuration = "Duration of sitting or standing";

		/// <summary>
		/// Action of language selection.
		/// </summary>
		private const string actionLanguageSelection = "Language selection";

		/// <summary>
		/// Action of location.
		/// </summary>
		private const string actionLocation = "Location";

		/// <summary>
		/// Action of enabling mirror.
		/// </summary>
		private const string actionEnableMirror = "Enable mirror";

		/// <summary>
		/// Action of publishing team note.
		/// </summary>
		private const string actionPublishTeamNote = "Publish team note";

		/// <summary>
		/// Action of enabling host control.
		/// </summary>
		private const string actionEnableHostControl = "Host control";

		/// <summary>
		/// Action of enabling web browser.
		/// </summary>
		private const string actionEnableWebBrowser = "Web browser";

		/// <summary>
		/// Action of enabling emoji.
		/// </summary>
		private const string actionEnableEmoji = "Enable emoji";

		/// <summary>
		/// Action of sending emoji.
		/// </summary>
		private const string actionSendEmoji = "Send emoji";

		/// <summary>
		/// Action of opening interacion menu.
		/// </summary>
		private const string actionOpen3DModelInteractionMenu = "Open 3D model Interaction menu";

		/// <summary>
		/// Action of clean room.
		/// </summary>
		private const string actionCleanRoom = "Clean room";

		/// <summary>
		/// Action of send feedback.
		/// </summary>
		private const string actionSendFeedback = "Send feedback";

		/// <summary>
		/// Action of mute voice.
		/// </summary>
		private const string actionMute = "Mute";

		/// <summary>
		/// Action of unmute voice.
		/// </summary>
		private const string actionUnmute = "Unmute";

		/// <summary>
		/// Action of opening participant list.
		/// </summary>
		private const string actionOpenParticipantList = "Open participant list";

		/// <summary>
		/// Action of opening quick start guide.
		/// </summary>
		private const string actionOpenQuickStartGuide = "Open quick start guide";

		/// <summary>
		/// Action of turning on or off name card.
		/// </summary>
		private const string actionTurnOnOffNamecard = "Turn on or off name card";

		/// <summary>
		/// Label of first teleport.
		/// </summary>
		private const string labelFirstTeleport = "First teleport";

		/// <summary>
		/// Label of leaving room cause- Leaving button.
		/// </summary>
		private const string labelLeaveRoomCauseLeaveButton = "Leave button";

		/// <summary>
		/// Label of leaving room cause- Closing app.
		/// </summary>
		private const string labelLeaveRoomCauseCloseApp = "Close app";

		/// <summary>
		/// Label of leaving room cause- Disconnected from network. 
		/// </summary>
		private const string labelLeaveRoomCauseDisconnect = "Disconnect";

		/// <summary>
		/// Label of leaving room cause- Disconnected from voice chat.
		/// </summary>
		private const string labelLeaveRoomCauseVoiceDisconnect = "Voice disconnect";

		/// <summary>
		/// Label of leaving room cause- Kicked out.
		/// </summary>
		private const string labelLeaveRoomCauseBeKicked = "Be kicked";

		/// <summary>
		/// Label of leaving room cause- User account need to be reload.
		/// </summary>
		private const string labelLeaveRoomCauseUserNeedRelogin = "Re-login user account";

		/// <summary>
		/// Label of leaving room cause- Unknown.
		/// </summary>
		private const string labelLeaveRoomCauseUnknown = "Unknown";

		/// <summary>
		/// Label of enabling 3d drawing.
		/// </summary>
		private const string labelEnable3DDrawing = "Number of enabling 3D drawing in the meeting";

		/// <summary>
		/// Label of enabling laser pointer.
		/// </summary>
		private const string labelEnableLaserPointer = "Number of enabling laser pointer in the meeting";

		/// <summary>
		/// Label of enabling teleport.
		/// </summary>
		private const string labelStartTeleport = "Number of teleporting in the meeting";

		/// <summary>
		/// Label of sharing to big screen.
		/// </summary>
		private const string labelShareToBigScreen = "Number of sharing to big screen in the meeting";

		/// <summary>
		/// Label of sharing 3D model.
		/// </summary>
		private const string labelShare3DModel = "Number of sharing 3D model in the meeting";

		/// <summary>
		/// Label of sharing table.
		/// </summary>
		private const string labelShareTable = "Number of sharing table in the meeting";

		/// <summary>
		/// Label of personal note.
		/// </summary>
		private const string labelEnablePersonalNote = "Number of personal notes";

		/// <summary>
		/// Label of screenshot.
		/// </summary>
		private const string labelEnableScreenShot = "Number of screenshots in the meeting";

		/// <summary>
		/// Label of open interaction menu.
		/// </summary>
		private const string labelOpen3DModelInteractionMenu = "Number of opening 3D model interaction menu in the meeting";

		/// <summary>
		/// Label of custom avatar.
		/// </summary>
		private const string labelCustomAvatar = "Custom avatar";

		/// <summary>
		/// Label of QR code.
		/// </summary>
		private const string labelQRCode = "QR code";

		/// <summary>
		/// Label of keyboard.
		/// </summary>
		private const string labelKeyboard = "Keyboard";

		/// <summary>
		/// Label of app start.
		/// </summary>
		private const string labelAppStart = "App start";

		/// <summary>
		/// Label of time passed of FTUE.
		/// </summary>
		private const string labelFTUEFinishDuration = "Duration";

		/// <summary>
		/// Label of sitting duration.
		/// </summary>
		private const string labelSit = "Sitting";

		/// <summary>
		/// Label of standing duration.
		/// </summary>
		private const string labelStand = "Standing";

		/// <summary>
		/// Label of language code.
		/// </summary>
		private const string labelLanguageCode = "Language code";

		/// <summary>
		/// Label of file.
		/// </summary>
		private const string labelFileBigScreen = "File";

		/// <summary>
		/// Label of web.
		/// </summary>
		private const string labelWebBigScreen = "Web";
		/// <summary>
		/// Label of publish team note.
		/// </summary>
		private const string labelPublishTeamNote = "Number of publishing team note in the meeting";

		/// <summary>
		/// Label of opening host control.
		/// </summary>
		private const string labelEnableHostControl = "Number of opening host control in the meeting";

		/// <summary>
		/// Label of enabling web browser.
		/// </summary>
		private const string labelEnableWebBrowser = "Number of enabling web browser in the meeting";

		/// <summary>
		/// Label of web share duration.
		/// </summary>
		private const string labelWebShareDuration = "Duration";

		/// <summary>
		/// Label of cleaning room.
		/// </summary>
		private const string labelCleanRoom = "Number of cleaning room in the meeting";

		/// <summary>
		/// Label of opening participant list.
		/// </summary>
		private const string labelOpenParticipantList = "Number of opening participant list in the meeting";

		/// <summary>
		/// Label of opening quick start guide.
		/// </summary>
		private const string labelOpenQuickStartGuide = "Number of opening quick start guide in the meeting";

		/// <summary>
		/// Label of turning on name card.
		/// </summary>
		private const string labelTurnOnNameCard = "Turn on name card";

		/// <summary>
		/// Label of turning off name card.
		/// </summary>
		private const string labelTurnOffNameCard = "Turn off name card";

		/// <summary>
		/// The time which local user spawns in the room.
		/// </summary>
		private float userSpawnTime;

		/// <summary>
		/// Start time of sharing a table.
		/// </summary>
		private float tableSharingStartTime;

		/// <summary>
		/// Start time of sharing a web.
		/// </summary>
		private float webSharingStartTime;

		/// <summary>
		/// Size of the table shared.
		/// </summary>
		private VRMeeting.Table.TableSize currentSharingTableSize;

		/// <summary>
		/// Female type array of suit.
		/// </summary>
        private string[] femaleSuitType = { "Pants", "Blazer without tie", "Blazer with tie", "Blazer without tie", "Blazer with tie", "Blazer without tie", "Blazer with tie", "Casual", "Casual VIVE T shirt" };

		/// <summary>
		/// Male type array of suit.
		/// </summary>
        private string[] maleSuitType = { "Pants", "Blazer without tie", "Blazer with tie", "Blazer without tie", "Blazer with tie", "Blazer without tie", "Blazer with tie", "Casual", "Casual VIVE T shirt" };

		/// <summary>
		/// Female array of suit color.
		/// </summary>
        private string[] femaleSuitColor = { "NA", "Blue", "Blue", "Grey", "Grey", "Black", "Black", "NA", "NA" };

		/// <summary>
		/// Male array of suit color.
		/// </summary>
        private string[] maleSuitColor = { "NA", "Blue", "Blue", "Black", "Black", "Grey", "Grey", "NA", "NA" };

		/// <summary>
		/// Female array of pants color.
		/// </summary>
        private string[] femalePantsColor = { "Blue", "Black", "Grey", "Blue", "Black", "Grey" };

		/// <summary>
		/// Male array of pants color.
		/// </summary>
        private string[] malePantsColor = { "Blue", "Black", "Grey", "Blue", "Black", "Grey" };

		/// <summary>
		/// Array of avatar name.
		/// </summary>
		private string[] avatarName = { "White male", "Asian male", "Brown male", "African male", "White female", "Asian female", "Brown female", "African female" };

		/// <summary>
		/// This is used to get the cause of leaving room. This will be used at OnApplicationQuitHandler.
		/// </summary>
		private VRMeeting.Events.TelemetryEvents.LeaveRoomCauseEvent.LeaveRoomCause leaveCause;

		/// <summary>
		/// Start time of FTUE.
		/// </summary>
		private float ftueStartTime;

		/// <summary>
		/// Time passed of FTUE.
		/// </summary>
		private float ftueDuration = 0;

		/// <summary>
		/// Avatar chosen when entered meeting room. This will be used to record name of avatar and to determine for some string.
		/// </summary>
		private string currentAvatar;

		/// <summary>
		/// Suit type chosen or default when entered meeting room. This will be used to record name of suit.
		/// </summary>
		private string currentSuitType;

		/// <summary>
		/// Suit color chosen or default when entered meeting room. This will be used to record name of suit color.
		/// </summary>
		private string currentSuitColor;

		/// <summary>
		/// Shirt color chosen or default when entered meeting room. This will be used to record name of shirt color.
		/// </summary>
		private string currentShirtColor;

		/// <summary>
		/// Shirt pattern of avatar.
		/// </summary>
		private string currentShirtPattern;

		/// <summary>
		/// True if the user type event reports a new user.
		/// </summary>
		private bool isFirstTimeUser;

		/// <summary>
		/// Dictionary of start loading time for different file type. This will be used to record loading time.
		/// </summary>
		private Dictionary<VRMeeting.Events.UI.FileType, float> fileStartLoadingTimes = new Dictionary<VRMeeting.Events.UI.FileType, float>();

		/// <summary>
		/// Input room information method.
		/// </summary>
		private VRMeeting.Events.TelemetryEvents.TelemetryInputRoomInfoMethodEvent.InputRoomInfoMethod inputRoomInfoMethod = VRMeeting.Events.TelemetryEvents.TelemetryInputRoomInfoMethodEvent.InputRoomInfoMethod.Unknown;

		/// <summary>
		/// Current room category.
		/// </summary>
		private VRMeeting.Events.TelemetryEvents.RoomCategory currentRoomCategory = VRMeeting.Events.TelemetryEvents.RoomCategory.Unknown;

		/// <summary>
		/// Dictionary of key and page-in-time pair during FTUE.
		/// </summary>
		private Dictionary<string, float> ftuePageInTimes = new Dictionary<string, float>();

		/// <summary>
		/// Flag to determine during first-time launch FTUE.
		/// </summary>
		private bool isFirstRun = true;

		/// <summary>
		/// Dictionary of avatar pose and start time pair.
		/// </summary>
		private Dictionary<LanneVo.AvatarPoseState, float> avatarPoseStartTime = new Dictionary<LanneVo.AvatarPoseState, float>();

		/// <summary>
		/// Dictionary of avatar pose and total time pair.
		/// </summary>
		private Dictionary<LanneVo.AvatarPoseState, float> avatarPoseTotalTime = new Dictionary<LanneVo.AvatarPoseState, float>();

		/// <summary>
		/// Previous avatar pose state.
		/// </summary>
		private LanneVo.AvatarPoseState previousAvatarPoseState = LanneVo.AvatarPoseState.Unknown;

		/// <summary>
		/// Start time of staying in garden region.
		/// </summary>
		private float stayGardenRegionStartTime;

		/// <summary>
		/// Total time of staying in garden region.
		/// </summary>
		private float stayGardenRegionTotalTime;

		/// <summary>
		/// Start time of staying in presentation region.
		/// </summary>
		private float stayPresentationRegionStartTime;

		/// <summary>
		/// Total time of staying in presentation region.
		/// </summary>
		private float stayPresentationRegionTotalTime;

		/// <summary>
		/// Start time of staying in lobby.
		/// </summary>
		private float stayLobbyStartTime;

		/// <summary>
		/// Total time of staying in lobby.
		/// </summary>
		private float stayLobbyTotalTime;

		/// <summary>
		/// Total time of staying in garden region.
		/// </summary>
		private float stayGardenRegionTotalTimeASession;

		/// <summary>
		/// Total time of staying in presentation region.
		/// </summary>
		private float stayPresentationRegionTotalTimeASession;

		/// <summary>
		/// Total time of staying in lobby.
		/// </summary>
		private float stayLobbyTotalTimeASession;

		/// <summary>
		/// The region ID of current region user is staying at.
		/// </summary>
		private string currentRegionId = "";

		/// <summary>
		/// Name of current teleport spot user is staying at.
		/// </summary>
		private string currentTeleportSpotName = "";

		/// <summary>
		/// Start time of stay in teleport spot.
		/// </summary>
		private float stayTeleportSpotStartTime;

		/// <summary>
		/// Dictionary of total time of staying teleport spot.
		/// </summary>
		private Dictionary<string, float> staySpotTimeDictionary = new Dictionary<string, float>();
		
		/// <summary>
		/// Dictionary of total time of playing music.
		/// </summary>
		private Dictionary<string, float> playMusicTimeDictionary = new Dictionary<string, float>();

		/// <summary>
		/// Current music name played.
		/// </summary>
		private string currentMusicName = "";

		/// <summary>
		/// Start time of playing music.
		/// </summary>
		private float playMusicStartTime;

		/// <summary>
		/// Current funnel page user is at. This will be reported in Funnel Page event.
		/// </summary>
		private VRMeetingTelemetryDefinition.Funnel currentFunnelPage;

		/// <summary>
		/// This is used to record the single content's durations for file type content and web type content.
		/// </summary>
		private struct ContentData
        {
			/// <summary>
			/// Constructor of ContentData.
			/// </summary>
			public ContentData(TelemetryContentCategory telemetryContentCategory, VRMeeting.Events.UI.FileType fileType)
            {
				// The struct is used as a dictionary key, and default struct equality compares
				// both fields. Two ContentData values built from the same category and file type
				// therefore hit the same entry, while (File, Pdf) and (File, Picture) are tracked
				// separately.
				this.telemetryContentCategory = telemetryContentCategory;
				// Both fields are set here, so every key built through this constructor is fully
				// defined before it is used for lookups.
				this.fileType = fileType;
            }
			/// <summary>
			/// Telemetry content's categoryes.
			/// </summary>
			public TelemetryContentCategory telemetryContentCategory;
			/// <summary>
			/// Telemetry content's file types.
			/// </summary>
			public VRMeeting.Events.UI.FileType fileType;
		}
		/// <summary>
		/// Dictionary for file or web's start times.
		/// </summary>
		private Dictionary<ContentData, float> makeContentPublicStartTimeDictionary = new Dictionary<ContentData, float>();

		/// <summary>
		/// Dictionary for file or web's make public count.
		/// </summary>
		private Dictionary<ContentData, int> makeContentPublicCountDictionary = new Dictionary<ContentData, int>();

		/// <summary>
		/// Dictionary for file's start times.
		/// </summary>
		private Dictionary<ContentData, float> fileShareToBigScreenStartTimeDictionary = new Dictionary<ContentData, float>();

		/// <summary>
		/// Dictionary for file's make public count.
		/// </summary>
		private Dictionary<ContentData, int> fileShareToBigScreenCountDictionary = new Dictionary<ContentData, int>();
		/// <summary>
		/// Dictionary for file or web's make public duration.
		/// </summary>
		private Dictionary<ContentData, float> makeContentPublicDurationDictionary = new Dictionary<ContentData, float>();
		/// <summary>
		/// Dictionary for file's make public duration.
		/// </summary>
		private Dictionary<ContentData, float> fileShareToBigScreenDurationDictionary = new Dictionary<ContentData, float>();

		/// <summary>
		/// Dictionary for 3D model's share start times.
		/// </summary>
		private Dictionary<ContentData, float> share3DModelStartTimeDictionary = new Dictionary<ContentData, float>();

		/// <summary>
		/// Dictionary for 3D model's share count.
		/// </summary>
		private Dictionary<ContentData, int> share3DModelCountDictionary = new Dictionary<ContentData, int>();

		/// <summary>
		/// Dictionary for 3D model's share duration.
		/// </summary>
		private Dictionary<ContentData, float> share3DModelDurationDictionary = new Dictionary<ContentData, float>();

		/// <summary>
		/// Monobehavior's Awake callback.
		/// </summary>
		private void Awake()
		{
			// Base-class setup, app name and version run in Awake, so they are in place before
			// Start sends the first event; Unity always calls Awake before Start.
			InitTelemetry();
			SetAppName(appName);
			// The version string comes from Version.GetFullVersion and is handed to the base class
			// together with the app name.
			SetAppVersion(Version.GetFullVersion());
		}

		/// <summary>
		/// Monobehavior's Start callback.
		/// </summary>
		private void Start()
		{
			// Start runs once per component lifetime, so the app-start event with value 1 is sent
			// once per scene instance, not once per enable.
			SendCustomEvent(categoryApp, labelAppStart, 1, categoryApp);
			// Location data may not be ready yet, so a coroutine polls each frame and sends it
			// once it is available.
			StartCoroutine(CheckUserLocationReady());
		}

		/// <summary>
		/// Monobehavior's OnEnable callback.
		/// </summary>
		private void OnEnable()
		{
			// OnEnable can run more than once (disable then enable), and Dictionary.Add throws
			// ArgumentException on an existing key, so the table is cleared before it is seeded
			// again.
			fileStartLoadingTimes.Clear();
#pragma warning disable CS0618 // Suppress "obsolete" here.
			// Each tracked file type is seeded with 0, meaning no load is pending. The
			// load-complete handlers read this dictionary with the indexer, which throws
			// KeyNotFoundException for a missing key, so every type they read must be seeded here;
			// Unknown is left out and is filtered before any lookup.
			fileStartLoadingTimes.Add(VRMeeting.Events.UI.FileType.AssetBundle, 0);
			fileStartLoadingTimes.Add(VRMeeting.Events.UI.FileType.Model_Fbx, 0);
			fileStartLoadingTimes.Add(VRMeeting.Events.UI.FileType.Model_Obj, 0);
			fileStartLoadingTimes.Add(VRMeeting.Events.UI.FileType.Model_glTF, 0);
			fileStartLoadingTimes.Add(VRMeeting.Events.UI.FileType.Movie, 0);
			fileStartLoadingTimes.Add(VRMeeting.Events.UI.FileType.Pdf, 0);
			fileStartLoadingTimes.Add(VRMeeting.Events.UI.FileType.Picture, 0);
			// The PowerPoint start time can be set either by OnOpenFileRequest or by OnPlayPptHls,
			// and it is read again in OnRenderFirstFrame.
			fileStartLoadingTimes.Add(VRMeeting.Events.UI.FileType.PowerPoint, 0);
#pragma warning restore CS0618 // Suppress "obsolete" here.

			// Start times and reference counts for big-screen and public-panel sharing are
			// dropped, so counts from an earlier enable cannot keep a timer open.
			makeContentPublicStartTimeDictionary.Clear();
			makeContentPublicCountDictionary.Clear();
			fileShareToBigScreenStartTimeDictionary.Clear();
			fileShareToBigScreenCountDictionary.Clear();

			// Durations that were measured but not yet sent are discarded too, together with all
			// 3D-model sharing state.
			makeContentPublicDurationDictionary.Clear();
			fileShareToBigScreenDurationDictionary.Clear();
			share3DModelStartTimeDictionary.Clear();
			share3DModelCountDictionary.Clear();
			share3DModelDurationDictionary.Clear();

			// 0 marks the table and web timers as not running; their stop handlers report only
			// when the start time is above 0.
			tableSharingStartTime = 0;
			webSharingStartTime = 0;

			// Quit and pause callbacks are registered with the life-cycle manager under the
			// TelemetryManager priority; OnDisable unregisters them with the same priority and
			// handler.
			VRMeetingAppLifeCycleManager.instance.RegisterApplicationQuitCallback(VRMeetingAppLifeCyclePriority.TelemetryManager, OnApplicationQuitHandler);
			VRMeetingAppLifeCycleManager.instance.RegisterApplicationPauseCallback(VRMeetingAppLifeCyclePriority.TelemetryManager, OnApplicationPauseHandler);

			// Each StartListeningEvent here has a matching StopListeningEvent in OnDisable. When a
			// handler is added or removed, both lists must change together.
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.AvatarEvents.FirstTimeCreateSelfAvatarEvent>(OnFirstTimeCreateSelfAvatar);
			// Every teleport is counted; the first one after spawning also reports the time since
			// spawn.
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TeleportEvents.StartTeleportingEvent>(OnStartTeleporting);
			// The leave cause is only stored here and read later by HandleLeaveRoom.
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.LeaveRoomCauseEvent>(OnLeaveRoomCause);
			// State transitions decide room joins and leaves and start the lobby timer.
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.AppEvents.StateToChangeEvent>(TriggerStateChange);
			// File loading time is measured from this request to a matching completion, PDF status
			// or first-frame event, depending on the file type.
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryOpenFileRequestEvent>(OnOpenFileRequest);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.UI.OpenFileCompleteEvent>(OnOpenFileComplete);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.UI.PdfStatusCompleteEvent>(OnPdfStatusComplete);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.UI.RenderFirstFrameEvent>(OnRenderFirstFrame);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.UI.PlayPptHlsEvent>(OnPlayPptHls);
			// Share and unshare of 3D model files drive the reference-counted 3D-model sharing
			// timers.
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.UI.ShareFileEvent>(OnShareFile);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.UI.UnShareFileEvent>(OnUnShareFile);
			// Table sharing is timed from the start event to the stop event.
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryStartSharingTableEvent>(OnTelemetryStartSharingTable);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryStopSharingTableEvent>(OnTelemetryStopSharingTable);
			// Server connection results and failures are reported as causes.
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.Multiplayer.ConnectedToServerEvent>(OnConnectedToServerStatus);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.Multiplayer.ConnectionFailEvent>(OnServerConnectionFailed);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.VoiceChat.VoiceChatLocalPlayerConnectionFailEvent>(OnVoiceChatLocalPlayerConnectionFail);
			// The next group of subscriptions produces one-off counter events with no timing.
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.Gizmo3D.Gizmo3DOpenInteractionMenuEvent>(OnGizmo3DOpenInteractionMenuEvent);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.UI.EnableMirrorBigScreenEvent>(OnEnableMirrorBigScreen);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.Annotation.AnnotationTelemetryPublishEvent>(OnAnnotationTelemetryPublish);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.HostControl.HostControlTelemetryOpenParticipantUiEvent>(OnHostControlTelemetryOpenParticipantUi);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.WebView.WebViewShareEvent>(OnWebViewShare);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.WebView.WebViewUnShareEvent>(OnWebViewUnShare);
			// The input method and room category are stored and attached to the next enter-room
			// report.
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryInputRoomInfoMethodEvent>(OnTelemetryInputRoomInfoMethodEvent);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryRoomCategoryEvent>(OnTelemetryRoomCategoryEvent);
			// FTUE start, finish and page events are timed only for a first-time user during the
			// first run.
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.FTUEStartEvent>(OnFTUEStart);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.FTUEFinishEvent>(OnFTUEFinish);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.UIPageInEvent>(OnUiPageIn);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.UIPageOutEvent>(OnUiPageOut);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.Emoji.SpawnSelfEmojiEvent>(OnReceiveSpawnSelfEmojiEvent);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.LocalMic.TelemetryLocalMicMuteEvent>(OnTelemetryLocalMicMuteEvent);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.LocalMic.TelemetryLocalMicUnmuteEvent>(OnTelemetryLocalMicUnmuteEvent);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.FtueLanguageSelectionEvent>(OnLanguageSelection);
			// Pose changes feed the standing and sitting totals that are sent on leave.
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.AvatarEvents.AvatarPoseStateChangeEvent>(OnAvatarPoseStateChanged);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.UI.ClearRoomRequestEvent>(OnClearRoomRequest);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.Log.TelemetryLogUploadedEvent>(OnTelemetryLogUploadedEvent);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.UI.TelemetryQuickStartGuideMenuSpawnEvent>(OnTelemetryQuickStartGuideMenuSpawnEvent);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.NameCard.TelemetrySetNameCardModeEvent>(OnTelemetrySetNameCardModeEvent);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryCalibrateEvent>(OnTelemetryCalibrateEvent);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryCurrent3DModelNumberEvent>(OnTelemetryCurrent3DModelNumberEvent);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryHostControlEvent>(OnTelemetryHostControlEvent);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryUpSellClickedEvent>(OnTelemetryUpSellClickedEvent);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryAvatarCustomizedEvent>(OnTelemetryAvatarCustomizedEvent);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryRoomUserNumberEvent>(OnTelemetryRoomUserNumberEvent);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryOpenToolFromSyncMenuEvent>(OnTelemetryOpenToolFromSyncMenuEvent); 
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryUserTypeEvent>(OnTelemetryUserTypeEvent);
			// Subregion entries feed the presentation and garden stay totals.
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryEnterSubregionEvent>(OnTelemetryEnterSubregionEvent);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryOpenPanelFromSyncMenuEvent>(OnTelemetryOpenPanelFromSyncMenu);
			// Teleport-spot and music events keep per-name stay and play totals that are flushed
			// on leave and pause.
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryTeleportToSpotEvent>(OnTelemetryTeleportToSpot);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryMusicPlayerControlEvent>(OnTelemetryMusicPlayerControl);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryStartPlayBackgroundMusicEvent>(OnStartPlayBackgroundMusic);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryStopPlayBackgroundMusicEvent>(OnStopPlayBackgroundMusic);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.SyncMenu.PDSSyncMenuIsOpenedEvent>(OnSyncMenuOpened);
			// Content sharing to the big screen or the public panel is timed per category and file
			// type.
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryStartSharingContentEvent>(OnTelemetryStartSharingContent);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryStopSharingContentEvent>(OnTelemetryStopSharingContent);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetrySafeZoneSettingsEvent>(OnTelemetrySafeZoneSettings);
			// Funnel page changes report the previous page and the new page.
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryFunnelPageEvent>(OnTelemetryFunnelPage);
			CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryDialogDecisionEvent>(OnTelemetryDialogDecision);
		}

		/// <summary>
		/// Monobehavior's OnDisable callback.
		/// </summary>
		private void OnDisable()
		{
			// Mirror of OnEnable: removes the same quit and pause callbacks and every event
			// subscription added there.
			VRMeetingAppLifeCycleManager.instance.UnregisterApplicationQuitCallback(VRMeetingAppLifeCyclePriority.TelemetryManager, OnApplicationQuitHandler);
			VRMeetingAppLifeCycleManager.instance.UnregisterApplicationPauseCallback(VRMeetingAppLifeCyclePriority.TelemetryManager, OnApplicationPauseHandler);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.AvatarEvents.FirstTimeCreateSelfAvatarEvent>(OnFirstTimeCreateSelfAvatar);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TeleportEvents.StartTeleportingEvent>(OnStartTeleporting);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.LeaveRoomCauseEvent>(OnLeaveRoomCause);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.AppEvents.StateToChangeEvent>(TriggerStateChange);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryOpenFileRequestEvent>(OnOpenFileRequest);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.UI.OpenFileCompleteEvent>(OnOpenFileComplete);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.UI.PdfStatusCompleteEvent>(OnPdfStatusComplete);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.UI.RenderFirstFrameEvent>(OnRenderFirstFrame);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.UI.PlayPptHlsEvent>(OnPlayPptHls);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.UI.ShareFileEvent>(OnShareFile);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.UI.UnShareFileEvent>(OnUnShareFile);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryStartSharingTableEvent>(OnTelemetryStartSharingTable);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryStopSharingTableEvent>(OnTelemetryStopSharingTable);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.Multiplayer.ConnectedToServerEvent>(OnConnectedToServerStatus);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.Multiplayer.ConnectionFailEvent>(OnServerConnectionFailed);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.VoiceChat.VoiceChatLocalPlayerConnectionFailEvent>(OnVoiceChatLocalPlayerConnectionFail);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.Gizmo3D.Gizmo3DOpenInteractionMenuEvent>(OnGizmo3DOpenInteractionMenuEvent);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.UI.EnableMirrorBigScreenEvent>(OnEnableMirrorBigScreen);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.Annotation.AnnotationTelemetryPublishEvent>(OnAnnotationTelemetryPublish);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.HostControl.HostControlTelemetryOpenParticipantUiEvent>(OnHostControlTelemetryOpenParticipantUi);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.WebView.WebViewShareEvent>(OnWebViewShare);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.WebView.WebViewUnShareEvent>(OnWebViewUnShare);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryInputRoomInfoMethodEvent>(OnTelemetryInputRoomInfoMethodEvent);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryRoomCategoryEvent>(OnTelemetryRoomCategoryEvent);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.FTUEStartEvent>(OnFTUEStart);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.FTUEFinishEvent>(OnFTUEFinish);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.UIPageInEvent>(OnUiPageIn);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.UIPageOutEvent>(OnUiPageOut);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.Emoji.SpawnSelfEmojiEvent>(OnReceiveSpawnSelfEmojiEvent);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.LocalMic.TelemetryLocalMicMuteEvent>(OnTelemetryLocalMicMuteEvent);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.LocalMic.TelemetryLocalMicUnmuteEvent>(OnTelemetryLocalMicUnmuteEvent);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.FtueLanguageSelectionEvent>(OnLanguageSelection);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.AvatarEvents.AvatarPoseStateChangeEvent>(OnAvatarPoseStateChanged);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.UI.ClearRoomRequestEvent>(OnClearRoomRequest);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.Log.TelemetryLogUploadedEvent>(OnTelemetryLogUploadedEvent);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.UI.TelemetryQuickStartGuideMenuSpawnEvent>(OnTelemetryQuickStartGuideMenuSpawnEvent);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.NameCard.TelemetrySetNameCardModeEvent>(OnTelemetrySetNameCardModeEvent);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryCalibrateEvent>(OnTelemetryCalibrateEvent);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryCurrent3DModelNumberEvent>(OnTelemetryCurrent3DModelNumberEvent);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryHostControlEvent>(OnTelemetryHostControlEvent);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryUpSellClickedEvent>(OnTelemetryUpSellClickedEvent);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryAvatarCustomizedEvent>(OnTelemetryAvatarCustomizedEvent);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryRoomUserNumberEvent>(OnTelemetryRoomUserNumberEvent);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryOpenToolFromSyncMenuEvent>(OnTelemetryOpenToolFromSyncMenuEvent);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryUserTypeEvent>(OnTelemetryUserTypeEvent);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryEnterSubregionEvent>(OnTelemetryEnterSubregionEvent);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryOpenPanelFromSyncMenuEvent>(OnTelemetryOpenPanelFromSyncMenu);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryTeleportToSpotEvent>(OnTelemetryTeleportToSpot);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryMusicPlayerControlEvent>(OnTelemetryMusicPlayerControl);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryStartPlayBackgroundMusicEvent>(OnStartPlayBackgroundMusic);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryStopPlayBackgroundMusicEvent>(OnStopPlayBackgroundMusic);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.SyncMenu.PDSSyncMenuIsOpenedEvent>(OnSyncMenuOpened);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryStartSharingContentEvent>(OnTelemetryStartSharingContent);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryStopSharingContentEvent>(OnTelemetryStopSharingContent);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetrySafeZoneSettingsEvent>(OnTelemetrySafeZoneSettings);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryFunnelPageEvent>(OnTelemetryFunnelPage);
			CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.TelemetryEvents.TelemetryDialogDecisionEvent>(OnTelemetryDialogDecision);
		}

		/// <summary>
		/// Callback of handling application quitting.
		/// </summary>
		private void OnApplicationQuitHandler()
		{
			// Called by the life-cycle manager when the application quits.
			Debug.Log("[VRMeetingTelemetryManager][OnApplicationQuitHandler]");
			// Quitting from inside a meeting closes the session as a leave with cause CloseApp, so
			// room totals are still sent before the application exits.
			if(VRMeetingStateManager.instance.GetCurStateId() == VRMeetingStateDefinition.StateID.MainMeeting)
            {
				// leaveCause is set before HandleLeaveRoom because that method reads it to pick
				// the label.
				leaveCause = VRMeeting.Events.TelemetryEvents.LeaveRoomCauseEvent.LeaveRoomCause.CloseApp;
				HandleLeaveRoom();
			}
			// A non-zero lobby start time means the lobby timer is running, so its elapsed time is
			// added to the session total. Example: lobby started at 100 s and quit at 160 s adds
			// 60 s. HandleLeaveRoom restarts the lobby timer, so after quitting from a meeting
			// only the short gap since then is added.
			if(stayLobbyStartTime != 0)
            {
				stayLobbyTotalTimeASession += Time.realtimeSinceStartup - stayLobbyStartTime;
			}
			// Session totals are cast to int, which truncates fractional seconds, e.g. 59.9
			// becomes 59.
			BI.VRMeetingBIManager.instance.SetStayRegionTotalTimeASession((int)stayPresentationRegionTotalTimeASession, (int)stayGardenRegionTotalTimeASession, (int)stayLobbyTotalTimeASession);
			// The BI quit handler runs after the session totals are set, so it sees the final
			// values.
			BI.VRMeetingBIManager.instance.OnApplicationQuitHandler();
		}

		/// <summary>
		/// Callback of handling application pause/resume.
		/// </summary>
		/// <param name="pauseStatus">True if application pause, false if resume.</param>
		private void OnApplicationPauseHandler(bool pauseStatus)
		{
			// Pause and resume are handled differently inside a meeting and outside one, and on
			// pause all per-name and sharing totals are flushed.
			Debug.Log($"[VRMeetingTelemetryManager][OnApplicationPauseHandler] Pause: {pauseStatus}");
			if (VRMeetingStateManager.instance.GetCurStateId() == VRMeetingStateDefinition.StateID.MainMeeting)
			{
				// On pause, the running pose interval is closed into avatarPoseTotalTime. Example:
				// Seated started at 200 s and pause at 260 s adds 60 s to Seated.
				if (pauseStatus && previousAvatarPoseState != LanneVo.AvatarPoseState.Unknown && avatarPoseStartTime.ContainsKey(previousAvatarPoseState))
				{
					// The total entry is created on the first closed interval of a pose and added
					// to after that.
					if (avatarPoseTotalTime.ContainsKey(previousAvatarPoseState))
					{
						avatarPoseTotalTime[previousAvatarPoseState] += Time.realtimeSinceStartup - avatarPoseStartTime[previousAvatarPoseState];
					}
					else
					{
						avatarPoseTotalTime.Add(previousAvatarPoseState, Time.realtimeSinceStartup - avatarPoseStartTime[previousAvatarPoseState]);
					}
					// The start time is zeroed so the same interval is not counted twice.
					avatarPoseStartTime[previousAvatarPoseState] = 0;
				}
				// The start-time dictionary is replaced on both pause and resume. After a resume,
				// no pose is timed until the next pose change records a new start; the accumulated
				// totals are kept.
				if (avatarPoseStartTime.Count != 0)
				{
					Debug.Log($"[VRMeetingTelemetryManager][OnApplicationPauseHandler] Reset avatar pose start time.");
					avatarPoseStartTime = new Dictionary<LanneVo.AvatarPoseState, float>();
				}
				// With Unknown as the previous pose, CalculateAvatarPoseDuration will not try to
				// close an interval whose start time was just discarded.
				previousAvatarPoseState = LanneVo.AvatarPoseState.Unknown;

				// Subregion time on pause: the elapsed time is added to the total, and the start
				// time is left as is because resume overwrites it.
				if (pauseStatus)
				{
					// An empty region id means no subregion has been entered since the last reset,
					// so nothing is timed.
					if (!string.IsNullOrEmpty(currentRegionId))
					{
						// Cast-screen regions count toward the presentation total and
						// spatial-voice regions toward the garden total. A region matching neither
						// is not timed.
						if(VRMeetingUserSubregionManager.instance.IsCastScreenRegion(currentRegionId))
                        {
							// A start time of 0 means the timer is not running; this can happen
							// after a leave reset.
							if(stayPresentationRegionStartTime != 0)
                            {
								stayPresentationRegionTotalTime += Time.realtimeSinceStartup - stayPresentationRegionStartTime;
							}
                        }
						else if(VRMeetingUserSubregionManager.instance.IsSpatialVoiceRegion(currentRegionId))
                        {
							if (stayGardenRegionStartTime != 0)
							{
								stayGardenRegionTotalTime += Time.realtimeSinceStartup - stayGardenRegionStartTime;
							}
						}
					}
				}
				else
                {
					// On resume, both start times are cleared and only the current region's timer
					// restarts at now, so the paused span is excluded. Example: pause at 300 s and
					// resume at 900 s restarts at 900 s, and the 600 s spent paused are not
					// counted.
					stayPresentationRegionStartTime = 0;
					stayGardenRegionStartTime = 0;
					if (VRMeetingUserSubregionManager.instance.IsCastScreenRegion(currentRegionId))
					{
						stayPresentationRegionStartTime = Time.realtimeSinceStartup;
					}
					else if (VRMeetingUserSubregionManager.instance.IsSpatialVoiceRegion(currentRegionId))
					{
						stayGardenRegionStartTime = Time.realtimeSinceStartup;
					}
				}
			}
			else
            {
				// Outside a meeting, only the lobby timer is paused and resumed.
				if (pauseStatus)
				{
					// The elapsed lobby time is added and the start is zeroed, so a second pause
					// without a resume adds nothing.
					if (stayLobbyStartTime != 0)
					{
						stayLobbyTotalTimeASession += Time.realtimeSinceStartup - stayLobbyStartTime;
						stayLobbyStartTime = 0;
					}
				}
				else
				{
					// Resume always restarts the lobby timer, even if it was not running before
					// the pause.
					stayLobbyStartTime = Time.realtimeSinceStartup;
				}
			}
			
			// On pause, in any state, music, teleport-spot and sharing sessions are treated as
			// ended. Each Stop closes running timers into durations, each Send reports and clears
			// them, and after resume all tracking starts fresh.
			if (pauseStatus)
			{
				if (!string.IsNullOrEmpty(currentMusicName))
				{
					// The currently playing track is closed first, so its last interval is
					// included in the totals that are sent next.
					StopPlayMusicTime(currentMusicName);
				}
				SendPlayMusicTime();

				StopStayTeleportSpotTime();
				SendStayTeleportSpotTime();

				// Stop must run before Send for each sharing kind, because Stop turns
				// still-running timers into the durations that Send reports.
				StopAllShareToBigScreenTime();
				SendAllUnshareToBigScreen();
				StopAllMakeContentPublicTime();
				SendAllMakeContentPrivate();
				StopAllShare3DModelTime();
				SendAllUnshare3DModel();
			}
			// VRMeetingBIManager is notified last, after this class has flushed its own totals.
			BI.VRMeetingBIManager.instance.OnApplicationPauseHandler(pauseStatus);
		}

		/// <summary>
		/// Check and send user location info.
		/// </summary>
		private IEnumerator CheckUserLocationReady()
		{
			// The loop polls once per frame until IP data is initialised, then sends the location
			// once and ends.
			while (true)
			{
				// Each link in the chain is checked for null, because the data manager or its IP
				// data may not exist yet early in startup.
				if (VRMeetingDataManager.instance != null && VRMeetingDataManager.instance.IPData != null && VRMeetingDataManager.instance.IPData.IsInited)
				{
					// Country code and city name are stored on VRMeetingBIManager before it is
					// asked to send the location.
					BI.VRMeetingBIManager.instance.SetCountryCode(VRMeetingDataManager.instance.IPData.CountryCode);
					BI.VRMeetingBIManager.instance.SetLocation(VRMeetingDataManager.instance.IPData.CityName);

					// The base-class location event receives only the city name; the BI event
					// receives both country and city.
					SendUserLocation(VRMeetingDataManager.instance.IPData.CityName);
					BI.VRMeetingBIManager.instance.SendUserLocation(VRMeetingDataManager.instance.IPData.CountryCode, VRMeetingDataManager.instance.IPData.CityName);
					// yield break ends the coroutine, so the location is reported once per Start.
					yield break;
				}
				// Waits one frame before checking again.
				yield return null;
			}
		}

		/// <summary>
		/// Get user's platform.
		/// </summary>
		/// <returns> User's platform.</returns>
		private string GetPlatform()
        {
			// Builds the platform string from the headset device name plus a suffix for controller
			// tracking. Example: device name D with Track6Dof gives "D_6Dof"; other tracking
			// methods get no suffix. If the data manager, users data or local user is missing, the
			// result is an empty string.
			if (VRMeetingDataManager.instance != null && VRMeetingDataManager.instance.UsersData != null && VRMeetingDataManager.instance.UsersData.Me != null)
			{
				string platform = "";
				// The empty initial value is always replaced by the device enum name.
				platform = VRMeetingDataManager.instance.UsersData.Me.HeadSetDevice.ToString();
				// Only 3DoF and 6DoF add a suffix.
				if(VRMeetingDataManager.instance.UsersData.Me.ControllerTrackingMethod == VRMeeting.Users.UserDeviceTrackingMethod.Track3Dof)
                {
					platform += "_3Dof";
                }
                else if (VRMeetingDataManager.instance.UsersData.Me.ControllerTrackingMethod == VRMeeting.Users.UserDeviceTrackingMethod.Track6Dof)
                {
					platform += "_6Dof";
				}
				return platform;
			}
            else
            {
				// An empty string tells callers that no platform is known.
				return "";
			}
		}

		/// <summary>
		/// Get user's platform without dof.
		/// </summary>
		/// <returns> User's platform without dof.</returns>
		private string GetPlatformWithOutDof()
		{
			// Same lookup as GetPlatform but without the tracking suffix; it is used for mute,
			// unmute and log-upload events.
			if (VRMeetingDataManager.instance != null && VRMeetingDataManager.instance.UsersData != null && VRMeetingDataManager.instance.UsersData.Me != null)
			{
				return VRMeetingDataManager.instance.UsersData.Me.HeadSetDevice.ToString();
			}
			else
			{
				return "";
			}
		}

		/// <summary>
		/// Callback of event FirstTimeCreateSelfAvatarEvent.
		/// </summary>
		/// <param name="theEvent">Spawning time.</param>
		private void OnFirstTimeCreateSelfAvatar(VRMeeting.Events.AvatarEvents.FirstTimeCreateSelfAvatarEvent theEvent)
		{
			// The spawn time is kept until the first teleport, which reports how long the user
			// took to teleport.
			userSpawnTime = Time.realtimeSinceStartup;
		}

		/// <summary>
		/// Callback of event StartTeleportingEvent.
		/// </summary>
		/// <param name="theEvent">Teleport building block.</param>
		private void OnStartTeleporting(VRMeeting.Events.TeleportEvents.StartTeleportingEvent theEvent)
		{
			// userSpawnTime is above 0 only between spawning and the first teleport; it is zeroed
			// afterwards, so later teleports skip the timing. Example: spawn at 50 s and first
			// teleport at 62.5 s sends 12.5 s, which SendFirstTeleport turns into 12500 ms.
			if(userSpawnTime > 0)
			{
				SendFirstTeleport(Time.realtimeSinceStartup - userSpawnTime);
				userSpawnTime = 0;
			}
			// The teleport counter is sent on every teleport, including the first.
			SendStartTeleport();
			// BI records whether this teleport was a rotation.
			BI.VRMeetingBIManager.instance.SendTeleport(theEvent.isRotation);
		}

		/// <summary>
		/// Callback of event PlayerJoinedRoomEvent.
		/// </summary>
		/// <param name="theEvent">Room information.</param>
		private void OnPlayerJoinRoom(VRMeeting.Events.Multiplayer.PlayerJoinedRoomEvent theEvent)
		{
			SendEnterRoom(GetPlatform());
			BI.VRMeetingBIManager.instance.SendEnterRoom(inputRoomInfoMethod, currentRoomCategory);

			leaveCause = VRMeeting.Events.TelemetryEvents.LeaveRoomCauseEvent.LeaveRoomCause.Unknown;
			
			SendAvatarData();
			SendClothesData();
			BI.VRMeetingBIManager.instance.SendAvatarData(currentAvatar, currentSuitType, currentSuitColor, currentShirtColor, currentShirtPattern);
		}

		/// <summary>
		/// Callback of event LeaveRoomCauseEvent.
		/// </summary>
		/// <param name="theEvent">Cause of leaving room.</param>
		private void OnLeaveRoomCause(VRMeeting.Events.TelemetryEvents.LeaveRoomCauseEvent theEvent)
		{
			// Only stored here; HandleLeaveRoom maps it to a label, and HandleJoinRoom resets it
			// to Unknown.
			leaveCause = theEvent.cause;
		}

		/// <summary>
		/// Callback of StateToChangeEvent.
		/// </summary>
		/// <param name="theEvent"> Current state and state that will transit to.</param>
		private void TriggerStateChange(VRMeeting.Events.AppEvents.StateToChangeEvent theEvent)
		{
			// Only the target state matters. StartAnnotation counts as leaving the room,
			// MainMeeting as joining, and Lobby starts lobby timing; other states are ignored.
			if (theEvent.stateToTransit == VRMeetingStateDefinition.StateID.StartAnnotation)
			{
				// Moving to StartAnnotation ends the room session, so all room totals are sent and
				// reset here.
				HandleLeaveRoom();
			}
			else if (theEvent.stateToTransit == VRMeetingStateDefinition.StateID.MainMeeting)
			{
				HandleJoinRoom();
			}
			else if (theEvent.stateToTransit == VRMeetingStateDefinition.StateID.Lobby)
			{
				// Each entry into the Lobby state sends a BI app-start and starts the lobby stay
				// timer.
				BI.VRMeetingBIManager.instance.SendAppStart();
				stayLobbyStartTime = Time.realtimeSinceStartup;
			}
		}

		/// <summary>
		/// To send telemetry event when user joins the room.
		/// </summary>
		private void HandleJoinRoom()
		{
			// The server location is read from the currently selected login server and reported as
			// a string.
			string serverLocation = CommonComponent.ManagerComponent<WebRequestManager>.Instance.GetCurrentSelectedLoginServerLocation().ToString();
			Debug.Log($"[VRMeetingTelemetryManager][HandleJoinRoom] Current server: {serverLocation}");
			// Setting the funnel page here makes the next funnel event report the room scene as
			// the previous page.
			currentFunnelPage = VRMeetingTelemetryDefinition.Funnel.VR_Page_Scene_Room;
			SendConnectedServer(serverLocation);

			// Enter-room is sent with the full platform including the tracking suffix; BI receives
			// the stored input method and room category.
			SendEnterRoom(GetPlatform());
			BI.VRMeetingBIManager.instance.SendEnterRoom(inputRoomInfoMethod, currentRoomCategory);

			// The cause is reset on join, so a cause recorded during an earlier session cannot
			// label this session's leave.
			leaveCause = VRMeeting.Events.TelemetryEvents.LeaveRoomCauseEvent.LeaveRoomCause.Unknown;
			// The lobby interval ends when the room is joined; its time is added to the session
			// total and the timer stops.
			stayLobbyTotalTimeASession += Time.realtimeSinceStartup - stayLobbyStartTime;
			stayLobbyStartTime = 0;

			// SendAvatarData fills currentAvatar, which the BI call below reads, so it must run
			// first.
			SendAvatarData();
			SendClothesData();
			// The suit, color and pattern fields are passed as they currently stand.
			BI.VRMeetingBIManager.instance.SendAvatarData(currentAvatar, currentSuitType, currentSuitColor, currentShirtColor, currentShirtPattern);
		}

		/// <summary>
		/// To send telemetry event when user leaves the room.
		/// </summary>
		private void HandleLeaveRoom()
		{
            Debug.Log($"[VRMeetingTelemetryManager][HandleLeaveRoom] Leave cause: {leaveCause}");
			// The funnel page moves to the lobby, so the next funnel event reports the lobby as
			// the previous page.
			currentFunnelPage = VRMeetingTelemetryDefinition.Funnel.VR_Page_Scene_Lobby;
			string causeName = string.Empty;

			// Maps the stored cause to its label; any value not listed, including Unknown, becomes
			// the "Unknown" label.
			switch (leaveCause)
			{
				case VRMeeting.Events.TelemetryEvents.LeaveRoomCauseEvent.LeaveRoomCause.BeKicked:
					causeName = labelLeaveRoomCauseBeKicked;
					break;
				case VRMeeting.Events.TelemetryEvents.LeaveRoomCauseEvent.LeaveRoomCause.CloseApp:
					causeName = labelLeaveRoomCauseCloseApp;
					break;
				case VRMeeting.Events.TelemetryEvents.LeaveRoomCauseEvent.LeaveRoomCause.Disconnect:
					causeName = labelLeaveRoomCauseDisconnect;
					break;
				case VRMeeting.Events.TelemetryEvents.LeaveRoomCauseEvent.LeaveRoomCause.VoiceDisconnect:
					causeName = labelLeaveRoomCauseVoiceDisconnect;
					break;
				case VRMeeting.Events.TelemetryEvents.LeaveRoomCauseEvent.LeaveRoomCause.LeaveButton:
					causeName = labelLeaveRoomCauseLeaveButton;
					break;
				case VRMeeting.Events.TelemetryEvents.LeaveRoomCauseEvent.LeaveRoomCause.NeedReLogin:
					causeName = labelLeaveRoomCauseUserNeedRelogin;
					break;
				default:
					causeName = labelLeaveRoomCauseUnknown;
					break;
			}

			float standingTotalTime = 0, sittingTotalTime = 0;
			// CalculateAvatarPoseDuration also resets all pose state, so it is called once per
			// leave, and a second call would return zeros.
			CalculateAvatarPoseDuration(out standingTotalTime, out sittingTotalTime);

			float totalStayPresentationRoomTime = 0, totalStaygardenTime = 0;
			// CalculateStaySubregionDuration likewise returns this session's totals and resets the
			// region state.
			CalculateStaySubregionDuration(out totalStayPresentationRoomTime, out totalStaygardenTime);

            // Room totals are added to the per-application-session totals that the quit handler
            // sends.
            stayGardenRegionTotalTimeASession += totalStaygardenTime;
            stayPresentationRegionTotalTimeASession += totalStayPresentationRoomTime;
            // Leaving the room starts the lobby stay timer again.
            stayLobbyStartTime = Time.realtimeSinceStartup;
				// The leave cause is always sent with the platform as the event's first argument
				// and the cause label as its second.
				SendLeaveRoomCause(GetPlatform(), causeName);
				// Platforms whose name starts with "Pure" or equals "NotDefined" skip the
				// base-class pose timings; both branches send the same BI leave event. Pose times
				// go to BI in milliseconds, e.g. 12.3456 s becomes 12345, and subregion times in
				// whole seconds.
				if(!GetPlatform().StartsWith("Pure") && GetPlatform() != "NotDefined")
                {
					SendAvatarPoseDuration(standingTotalTime, sittingTotalTime);
					BI.VRMeetingBIManager.instance.SendLeaveRoom(causeName, (int)(standingTotalTime * 1000), (int)(sittingTotalTime * 1000), VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.customScene, (int)totalStayPresentationRoomTime, (int)totalStaygardenTime);
				}
                else
                {
					BI.VRMeetingBIManager.instance.SendLeaveRoom(causeName, (int)(standingTotalTime * 1000), (int)(sittingTotalTime * 1000), VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.customScene, (int)totalStayPresentationRoomTime, (int)totalStaygardenTime);
				}
			// The room category is reset locally and in BI, so the next join reports Unknown
			// unless a new category event arrives first.
			currentRoomCategory = VRMeeting.Events.TelemetryEvents.RoomCategory.Unknown;
			BI.VRMeetingBIManager.instance.SetRoomCategory(currentRoomCategory);
			// The current track is closed before the music totals are sent and cleared.
			if (!string.IsNullOrEmpty(currentMusicName))
			{
				StopPlayMusicTime(currentMusicName);
			}
			SendPlayMusicTime();

			// The teleport-spot stay is closed, then all spot totals are sent and cleared.
			StopStayTeleportSpotTime();
			SendStayTeleportSpotTime();

			// For each sharing kind, Stop turns running timers into durations and Send reports
			// them, so content still shared at leave is counted.
			StopAllShareToBigScreenTime();
			SendAllUnshareToBigScreen();
			StopAllMakeContentPublicTime();
			SendAllMakeContentPrivate();
			StopAllShare3DModelTime();
			SendAllUnshare3DModel();
		}

		/// <summary>
		/// Calculate avatar pose duration.
		/// </summary>
		/// <param name="standingTotalTime">Total time of standing</param>
		/// <param name="sittingTotalTime">Total time of sitting.</param>
		private void CalculateAvatarPoseDuration(out float standingTotalTime, out float sittingTotalTime)
		{
			// Produces standing and sitting totals for the session and then clears all pose state.
			Debug.Log("[VRMeetingTelemetryManager][CalculateAvatarPoseDuration]");
			standingTotalTime = 0;
			sittingTotalTime = 0;

			// Closes the interval of the current pose. This relies on a start time having been
			// recorded for that pose, since the indexer throws for a missing key.
			if (previousAvatarPoseState != LanneVo.AvatarPoseState.Unknown)
			{
				if (avatarPoseTotalTime.ContainsKey(previousAvatarPoseState))
				{
					avatarPoseTotalTime[previousAvatarPoseState] += Time.realtimeSinceStartup - avatarPoseStartTime[previousAvatarPoseState];
				}
				else
				{
					avatarPoseTotalTime.Add(previousAvatarPoseState, Time.realtimeSinceStartup - avatarPoseStartTime[previousAvatarPoseState]);
				}
				avatarPoseStartTime[previousAvatarPoseState] = 0;
			}

			// Upright, TPose and Walk count as standing, while Seated and FootCrossed count as
			// sitting; any other pose is left out. Example: Upright 30 s, Walk 10 s and Seated 50
			// s give 40 s standing and 50 s sitting.
			foreach(var poseTime in avatarPoseTotalTime)
			{
				if(poseTime.Key == LanneVo.AvatarPoseState.Upright || poseTime.Key == LanneVo.AvatarPoseState.TPose || poseTime.Key == LanneVo.AvatarPoseState.Walk)
				{
					standingTotalTime += poseTime.Value;
				}
				else if(poseTime.Key == LanneVo.AvatarPoseState.Seated || poseTime.Key == LanneVo.AvatarPoseState.FootCrossed)
				{
					sittingTotalTime += poseTime.Value;
				}
			}

			// State is reset with new dictionaries, so the next session starts from zero with no
			// current pose.
			previousAvatarPoseState = LanneVo.AvatarPoseState.Unknown;
			avatarPoseTotalTime = new Dictionary<LanneVo.AvatarPoseState, float>();
			avatarPoseStartTime = new Dictionary<LanneVo.AvatarPoseState, float>();
		}

		/// <summary>
		/// Calculate how long the user had stayed in each subregion.
		/// </summary>
		/// <param name="presentationRoomTotalTime">Total time of staying in presentation room.</param>
		/// <param name="gardenTotalTime">Total time of staying in garden.</param>
		private void CalculateStaySubregionDuration(out float presentationRoomTotalTime, out float gardenTotalTime)
		{
            // Outputs start at 0 and the accumulated totals are copied in after the current
            // interval is closed.
            presentationRoomTotalTime = 0;
            gardenTotalTime = 0;
			// The interval of the region the user is still in is added to the matching total
			// before the totals are read.
			if (!string.IsNullOrEmpty(currentRegionId))
			{
				if (VRMeetingUserSubregionManager.instance.IsCastScreenRegion(currentRegionId))
				{
					stayPresentationRegionTotalTime += Time.realtimeSinceStartup - stayPresentationRegionStartTime;
				}
				else if (VRMeetingUserSubregionManager.instance.IsSpatialVoiceRegion(currentRegionId))
				{
					stayGardenRegionTotalTime += Time.realtimeSinceStartup - stayGardenRegionStartTime;
				}
			}
			// The outputs take the totals, and only after that are all region fields reset.
			presentationRoomTotalTime = stayPresentationRegionTotalTime;
			gardenTotalTime = stayGardenRegionTotalTime;

			// With the id cleared, the next enter-subregion event always counts as a region change
			// and starts a timer.
			currentRegionId = "";
			stayPresentationRegionStartTime = 0;
			stayGardenRegionStartTime = 0;
			stayPresentationRegionTotalTime = 0;
			stayGardenRegionTotalTime = 0;
			Debug.Log($"[VRMeetingTelemetryManager][CalculateStaySubregionDuration] Total stay presentation room: {presentationRoomTotalTime}");
			Debug.Log($"[VRMeetingTelemetryManager][CalculateStaySubregionDuration] Total stay garden: {gardenTotalTime}");
		}

		/// <summary>
		/// Callback of OpenFileRequest.
		/// </summary>
		/// <param name="theEvent">File information</param>
		private void OnOpenFileRequest(VRMeeting.Events.TelemetryEvents.TelemetryOpenFileRequestEvent theEvent)
		{
			// Starts the loading timer for a file and always notifies BI.
			Debug.Log($"[VRMeetingTelemetryManager][OnOpenFileRequest] File type: {theEvent.fileType}");
			// Unknown has no entry in the loading table, so it is not timed.
			if (theEvent.fileType != VRMeeting.Events.UI.FileType.Unknown)
			{
				// The indexer overwrites the value, so a second request before completion restarts
				// the timer.
				fileStartLoadingTimes[theEvent.fileType] = Time.realtimeSinceStartup;
			}
			// BI receives every request, including Unknown types.
			BI.VRMeetingBIManager.instance.SendOpenFile(theEvent.fileType);
		}

		/// <summary>
		/// Callback of OpenFileComplete.
		/// </summary>
		/// <param name="theEvent">File information.</param>
		private void OnOpenFileComplete(VRMeeting.Events.UI.OpenFileCompleteEvent theEvent)
		{
			// Finishes loading timing for 3D models and pictures; other types finish on their own
			// events.
			Debug.Log($"[VRMeetingTelemetryManager][OnOpenFileComplete] File type: {theEvent.fileType}");
			// The && short-circuits, so Unknown is never used as a key. A start time of 0 means no
			// request is pending, and a completion without a request is ignored.
			if (theEvent.fileType != VRMeeting.Events.UI.FileType.Unknown && fileStartLoadingTimes[theEvent.fileType] > 0)
			{
				// Model types report to the 3D-model category, and Picture reports to the
				// big-screen category.
				switch (theEvent.fileType)
				{
					case VRMeeting.Events.UI.FileType.AssetBundle:
					case VRMeeting.Events.UI.FileType.Model_Obj:
					case VRMeeting.Events.UI.FileType.Model_Fbx:
					case VRMeeting.Events.UI.FileType.Model_glTF:
						// Example: requested at 10.0 s and completed at 12.25 s sends 2.25 s to
						// the base class and 2250 ms to BI. Time is read separately for each call,
						// so the two values can differ by a fraction.
						Send3DModelLoadingTime(Time.realtimeSinceStartup - fileStartLoadingTimes[theEvent.fileType], theEvent.fileType);
						BI.VRMeetingBIManager.instance.SendFileLoadingTime((int)((Time.realtimeSinceStartup - fileStartLoadingTimes[theEvent.fileType]) * 1000), theEvent.fileType);
						// Zeroing makes a repeated completion event for the same type send
						// nothing.
						fileStartLoadingTimes[theEvent.fileType] = 0;
						break;
					case VRMeeting.Events.UI.FileType.Picture:
						// Pictures are reported as big-screen loading time.
						SendBigScreenLoadingTime(Time.realtimeSinceStartup - fileStartLoadingTimes[VRMeeting.Events.UI.FileType.Picture], VRMeeting.Events.UI.FileType.Picture);
						BI.VRMeetingBIManager.instance.SendFileLoadingTime((int)((Time.realtimeSinceStartup - fileStartLoadingTimes[VRMeeting.Events.UI.FileType.Picture]) * 1000), VRMeeting.Events.UI.FileType.Picture);
						fileStartLoadingTimes[VRMeeting.Events.UI.FileType.Picture] = 0;
						break;
					// These types are finished by OnPdfStatusComplete or OnRenderFirstFrame
					// instead, so their timers stay pending here.
					case VRMeeting.Events.UI.FileType.Movie:
					case VRMeeting.Events.UI.FileType.PowerPoint:
					case VRMeeting.Events.UI.FileType.Pdf:
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Callback of PdfStatusComplete.
		/// </summary>
		/// <param name="theEvent">File information.</param>
		private void OnPdfStatusComplete(VRMeeting.Events.UI.PdfStatusCompleteEvent theEvent)
		{
			// Finishes PDF loading timing when the PDF status completes.
			Debug.Log($"[VRMeetingTelemetryManager][OnPdfStatusComplete]");
			// Only a pending PDF load, one with a start time above 0, is reported; afterwards the
			// entry is zeroed.
			if (fileStartLoadingTimes[VRMeeting.Events.UI.FileType.Pdf] > 0)
			{
				SendBigScreenLoadingTime(Time.realtimeSinceStartup - fileStartLoadingTimes[VRMeeting.Events.UI.FileType.Pdf], VRMeeting.Events.UI.FileType.Pdf);
				BI.VRMeetingBIManager.instance.SendFileLoadingTime((int)((Time.realtimeSinceStartup - fileStartLoadingTimes[VRMeeting.Events.UI.FileType.Pdf]) * 1000), VRMeeting.Events.UI.FileType.Pdf);
				fileStartLoadingTimes[VRMeeting.Events.UI.FileType.Pdf] = 0;
			}
		}

		/// <summary>
		/// Callback of RenderFirstFrame.
		/// </summary>
		/// <param name="theEvent">File information.</param>
		private void OnRenderFirstFrame(VRMeeting.Events.UI.RenderFirstFrameEvent theEvent)
		{
			// Finishes loading timing for movies and PowerPoint when their first frame renders.
			Debug.Log($"[VRMeetingTelemetryManager][OnRenderFirstFrame] File type: {theEvent.fileType}");
			// The same pending check as for completion: Unknown is filtered before the lookup, and
			// 0 means no pending load.
			if (theEvent.fileType != VRMeeting.Events.UI.FileType.Unknown && fileStartLoadingTimes[theEvent.fileType] > 0)
			{
				// Only Movie and PowerPoint are handled; other types that render a first frame
				// leave their timers untouched.
				switch (theEvent.fileType)
				{
					case VRMeeting.Events.UI.FileType.Movie:
					case VRMeeting.Events.UI.FileType.PowerPoint:
						SendBigScreenLoadingTime(Time.realtimeSinceStartup - fileStartLoadingTimes[theEvent.fileType], theEvent.fileType);
						BI.VRMeetingBIManager.instance.SendFileLoadingTime((int)((Time.realtimeSinceStartup - fileStartLoadingTimes[theEvent.fileType]) * 1000), theEvent.fileType);
						fileStartLoadingTimes[theEvent.fileType] = 0;
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Callback of PlayPptHls.
		/// </summary>
		private void OnPlayPptHls(VRMeeting.Events.UI.PlayPptHlsEvent inEvent)
		{
			Debug.Log($"[VRMeetingTelemetryManager][OnPlayPptHls]");
			// Every PlayPptHls event restarts the PowerPoint timer, so the reported time runs from
			// here to the first rendered frame.
			fileStartLoadingTimes[VRMeeting.Events.UI.FileType.PowerPoint] = Time.realtimeSinceStartup;
		}

		/// <summary>
		/// Callback of ShareFile.
		/// </summary>
		/// <param name="theEvent">File information.</param>
		private void OnShareFile(VRMeeting.Events.UI.ShareFileEvent theEvent)
		{
			// Starts the 3D-model sharing timer for model file types.
			Debug.Log($"[VRMeetingTelemetryManager][OnShareFile] File type: {theEvent.fileType}");
			if (theEvent.fileType != VRMeeting.Events.UI.FileType.Unknown)
			{
                // Only AssetBundle, Fbx, Obj and glTF start a 3D-model timer; other file types are
                // only logged.
                if (theEvent.fileType == VRMeeting.Events.UI.FileType.AssetBundle ||
					theEvent.fileType == VRMeeting.Events.UI.FileType.Model_Fbx ||
					theEvent.fileType == VRMeeting.Events.UI.FileType.Model_Obj ||
					theEvent.fileType == VRMeeting.Events.UI.FileType.Model_glTF)
				{
					// Model files are timed under the File content category, matching the key
					// SendUnshare3DModel uses.
					StartShare3DModelTime(TelemetryContentCategory.File, theEvent.fileType);
					BI.VRMeetingBIManager.instance.SendShare3DModel(TelemetryContentCategory.File, theEvent.fileType);
				}
            }
		}

		/// <summary>
		/// Callback of UnShareFile.
		/// </summary>
		/// <param name="theEvent">File information.</param>
		private void OnUnShareFile(VRMeeting.Events.UI.UnShareFileEvent theEvent)
		{
			// Ends 3D-model sharing for model file types.
			Debug.Log($"[VRMeetingTelemetryManager][OnUnShareFile]");
			if (theEvent.fileType != VRMeeting.Events.UI.FileType.Unknown)
			{
				switch (theEvent.fileType)
                {
					case VRMeeting.Events.UI.FileType.AssetBundle:
					case VRMeeting.Events.UI.FileType.Model_Fbx:
					case VRMeeting.Events.UI.FileType.Model_Obj:
					case VRMeeting.Events.UI.FileType.Model_glTF:
						// Stop computes a duration only when the reference count reaches 0, and
						// SendUnshare3DModel reports it only if it is above 0. Unsharing one of
						// two shared copies therefore sends nothing yet.
						StopShare3DModelTime(TelemetryContentCategory.File, theEvent.fileType);
						SendUnshare3DModel(theEvent.fileType);
						break;
					default:
						break;
                }
			}
		}

		/// <summary>
		/// Callback of TelemetryStartSharingTable.
		/// </summary>
		/// <param name="theEvent">Table information.</param>
		private void OnTelemetryStartSharingTable(VRMeeting.Events.TelemetryEvents.TelemetryStartSharingTableEvent theEvent)
		{
			// Records the table size and start time, then reports the share.
			Debug.Log($"[VRMeetingTelemetryManager][OnTelemetryStartSharingTable] Table size: {theEvent.tableSize}, table shape: {theEvent.tableShape}");
			// Exceptions are logged and not rethrown, so a failure here does not reach the event
			// dispatch.
			try
			{
				// The size is remembered because the stop event carries no size.
				currentSharingTableSize = theEvent.tableSize;
				tableSharingStartTime = Time.realtimeSinceStartup;
				// The table size enum name is the label of the base-class share event.
				SendShareTable(theEvent.tableSize.ToString());
				BI.VRMeetingBIManager.instance.SendShareTable(theEvent.tableSize);
			}
			catch (Exception ex)
			{
				Debug.LogError($"[VRMeetingTelemetryManager][OnTelemetryStartSharingTable] ex: {ex.Message}");
			}
		}

		/// <summary>
		/// Callback of TelemetryStopSharingTable.
		/// </summary>
		/// <param name="theEvent">Table information.</param>
		private void OnTelemetryStopSharingTable(VRMeeting.Events.TelemetryEvents.TelemetryStopSharingTableEvent theEvent)
		{
			Debug.Log($"[VRMeetingTelemetryManager][OnTelemetryStopSharingTable]");
			// Reports only if a start was recorded and the size is defined, then resets both, so a
			// repeated stop does nothing. Example: start at 100 s and stop at 145.5 s sends 45500
			// ms.
			if (tableSharingStartTime > 0 && currentSharingTableSize != VRMeeting.Table.TableSize.NotDefined)
			{
				BI.VRMeetingBIManager.instance.SendUnshareTable((int)((Time.realtimeSinceStartup - tableSharingStartTime) * 1000), currentSharingTableSize);
				currentSharingTableSize = VRMeeting.Table.TableSize.NotDefined;
				tableSharingStartTime = 0;
			}
		}

		/// <summary>
		/// Callback of connected to the Photon server.
		/// </summary>
		/// <param name="eventArg">True if connected to the server.</param>
		private void OnConnectedToServerStatus(VRMeeting.Events.Multiplayer.ConnectedToServerEvent eventArg)
		{
			// Reports only failed connection attempts.
			Debug.Log($"[VRMeetingTelemetryManager][OnConnectedToServerStatus] Result: {eventArg.result}");
			// A Success result sends nothing.
			if(eventArg.result != CommonComponent.NetworkConnectionErrorCode.Success)
            {
				// The error code enum name is sent as the cause to both the base class and BI.
				SendNetworkCanNotConnectCause(eventArg.result.ToString());
				BI.VRMeetingBIManager.instance.SendCanNotConnectToServerCause(eventArg.result.ToString());
			}
		}

		/// <summary>
		/// Callback of ConnectionFail event.
		/// </summary>
		/// <param name="eventArg">Reason of disconnect.</param>
		private void OnServerConnectionFailed(VRMeeting.Events.Multiplayer.ConnectionFailEvent eventArg)
		{
			Debug.Log($"[VRMeetingTelemetryManager][OnServerConnectionFail] Cause: {eventArg.cause}");
			// Every connection failure is reported with its cause name, with no filtering.
			SendNetworkConnectionFailCause(eventArg.cause.ToString());
			BI.VRMeetingBIManager.instance.SendNetworkDisconnectCause(eventArg.cause.ToString());
		}

		/// <summary>
		/// Callback of connection of voice chat fail.
		/// </summary>
		/// <param name="eventArg">Reason of disconnect.</param>
		private void OnVoiceChatLocalPlayerConnectionFail(VRMeeting.Events.VoiceChat.VoiceChatLocalPlayerConnectionFailEvent eventArg)
		{
			Debug.Log($"[VRMeetingTelemetryManager][OnVoiceChatLocalPlayerConnectionFail] Cause: {eventArg.disconnectedCause}");
			// Voice failures are reported the same way, under the error-handling category.
			SendVoiceConnectionFailCause(eventArg.disconnectedCause.ToString());
			BI.VRMeetingBIManager.instance.SendVoiceDisconnectCause(eventArg.disconnectedCause.ToString());
        }

		/// <summary>
		/// Callback of Gizmo3DOpenInteractionMenu.
		/// </summary>
		/// <param name="inEvent">Shared sourece, 3D model object.</param>
		private void OnGizmo3DOpenInteractionMenuEvent(VRMeeting.Events.Gizmo3D.Gizmo3DOpenInteractionMenuEvent inEvent)
		{
			Debug.Log($"[VRMeetingTelemetryManager][OnGizmo3DOpenInteractionMenuEvent]");
			// Counts each opening of the 3D model interaction menu.
			Send3DModelOpenInteractionMenu();
			BI.VRMeetingBIManager.instance.Send3DModelOpenInteractionMenu();
		}

		/// <summary>
		/// Callback of EnableMirrorBigScreen.
		/// </summary>
		private void OnEnableMirrorBigScreen(VRMeeting.Events.UI.EnableMirrorBigScreenEvent inEvent)
		{
			Debug.Log($"[VRMeetingTelemetryManager][OnEnableMirrorBigScreen]");
			// The base-class event and BI both use the "File" label constant for mirroring.
			SendEnableMirrorBigScreen();
			BI.VRMeetingBIManager.instance.SendMirrorBigScreen(labelFileBigScreen);
		}

		/// <summary>
		/// Callback of AnnotationTelemetryPublish.
		/// </summary>
		private void OnAnnotationTelemetryPublish(VRMeeting.Events.Annotation.AnnotationTelemetryPublishEvent inEvent)
		{
			Debug.Log($"[VRMeetingTelemetryManager][OnAnnotationTelemetryPublish]");
			// Counts each team-note publish.
			SendPublishTeamNoteCount();
			BI.VRMeetingBIManager.instance.SendPublishTeamNoteCount();
		}

		/// <summary>
		/// Callback of HostControlTelemetryOpenParticipantUi.
		/// </summary>
		private void OnHostControlTelemetryOpenParticipantUi(VRMeeting.Events.HostControl.HostControlTelemetryOpenParticipantUiEvent inEvent)
		{
			Debug.Log($"[VRMeetingTelemetryManager][OnHostControlTelemetryOpenParticipantUi]");
			// Counts each opening of the participant list.
			SendOpenParticipantList();
			BI.VRMeetingBIManager.instance.SendOpenParticipantList();
		}

		/// <summary>
		/// Callback of FTUEStart.
		/// </summary>
		private void OnFTUEStart(VRMeeting.Events.TelemetryEvents.FTUEStartEvent inData)
        {
			// FTUE timing needs both flags. isFirstTimeUser comes from the user-type event, so a
			// start that arrives before that event is not timed.
			if (isFirstRun && isFirstTimeUser)
			{
				Debug.Log($"[VRMeetingTelemetryManager][OnFTUEStart]");
				ftueStartTime = Time.realtimeSinceStartup;
			}
		}

		/// <summary>
		/// Callback of FTUEFinish.
		/// </summary>
		private void OnFTUEFinish(VRMeeting.Events.TelemetryEvents.FTUEFinishEvent inData)
        {
			if (isFirstRun && isFirstTimeUser)
			{
				Debug.Log($"[VRMeetingTelemetryManager][OnFTUEFinish]");
				// A start time above 0 means a matching start was recorded; finishing without one
				// sends nothing.
				if (ftueStartTime > 0)
				{
					// Example: start at 30 s and finish at 150 s gives 120 s, sent as 120000 ms to
					// BI and passed in seconds to SendFTUESessionLength.
					ftueDuration = (Time.realtimeSinceStartup - ftueStartTime);
						SendFTUESessionLength(ftueDuration);
						BI.VRMeetingBIManager.instance.SendFTUESessionLength((int)(ftueDuration * 1000));
					// Zeroing makes a repeated finish event send nothing.
					ftueStartTime = 0;
				}
			}
		}

		/// <summary>
		/// Callback of UIPageIn.
		/// </summary>
		private void OnUiPageIn(VRMeeting.Events.TelemetryEvents.UIPageInEvent inData)
		{
			// Page timing is active only for a first-time user during the first run.
			if (isFirstTimeUser && isFirstRun)
			{
				Debug.Log($"[VRMeetingTelemetryManager][OnUiPageIn]");
				// Re-entering a page overwrites its in-time, so the next page-out measures from
				// the latest entry.
				if (ftuePageInTimes.ContainsKey(inData.pageName))
				{
					ftuePageInTimes[inData.pageName] = Time.realtimeSinceStartup;
				}
				else
				{
					ftuePageInTimes.Add(inData.pageName, Time.realtimeSinceStartup);
				}
				// The base-class page event gets an "_In" suffix, while BI receives the plain
				// name.
				SendFTUEPageIn(inData.pageName);
				BI.VRMeetingBIManager.instance.SendFtuePageIn(inData.pageName);
			}
		}

		/// <summary>
		/// Callback of UIPageOut.
		/// </summary>
		private void OnUiPageOut(VRMeeting.Events.TelemetryEvents.UIPageOutEvent inData)
		{
			if (isFirstTimeUser && isFirstRun)
			{
				Debug.Log($"[VRMeetingTelemetryManager][OnUiPageOut]");
				// The page-out is sent to the base class even if no page-in was recorded.
				SendFTUEPageOut(inData.pageName);
				// BI gets a duration only when an in-time exists. The entry is kept, so a second
				// page-out without a new page-in measures from the same in-time.
				if (ftuePageInTimes.ContainsKey(inData.pageName))
				{
					float pageInDuration = Time.realtimeSinceStartup - ftuePageInTimes[inData.pageName];
					BI.VRMeetingBIManager.instance.SendFtuePageOut(inData.pageName, (int)(pageInDuration * 1000));
				}
			}

			// This check is outside the first-time condition, so leaving this page ends first-run
			// tracking for every user, and nothing here sets the flag back to true.
			if(inData.pageName == "FTUE_ServerConnection")
            {
				isFirstRun = false;
            }
		}

		/// <summary>
		/// Callback of FtueLanguageSelection.
		/// </summary>
		/// <param name="theEvent">Language.</param>
		private void OnLanguageSelection(VRMeeting.Events.TelemetryEvents.FtueLanguageSelectionEvent theEvent)
		{
			Debug.Log($"[VRMeetingTelemetryManager][OnLanguageSelection] Language: {theEvent.languageCode}");
			// The base-class event is skipped for an empty code, but BI receives the code as
			// given.
			SendFTUELanguageSelection(theEvent.languageCode);
			BI.VRMeetingBIManager.instance.SetFtueSelectedLanguage(theEvent.languageCode);
		}

		/// <summary>
		/// Callback of ClearRoomRequest.
		/// </summary>
		/// <param name="theEvent">Host ID.</param>
		private void OnClearRoomRequest(VRMeeting.Events.UI.ClearRoomRequestEvent theEvent)
		{
			Debug.Log($"[VRMeetingTelemetryManager][OnClearRoomRequest]");
			// Counts each clear-room request.
			SendCleanRoom();
			BI.VRMeetingBIManager.instance.SendCleanRoom();
		}

		/// <summary>
		/// Callback of TelemetryLogUploadedEvent.
		/// </summary>
		private void OnTelemetryLogUploadedEvent(VRMeeting.Events.Log.TelemetryLogUploadedEvent theEvent)
		{
			Debug.Log($"[VRMeetingTelemetryManager][OnTelemetryLogUploadedEvent]");
			// The log upload is reported with the platform without the tracking suffix.
			SendLogUploaded(GetPlatformWithOutDof());
			BI.VRMeetingBIManager.instance.SendLogUploaded();
		}

		/// <summary>
		/// Callback of TelemetryQuickStartGuideMenuSpawnEvent.
		/// </summary>
		private void OnTelemetryQuickStartGuideMenuSpawnEvent(VRMeeting.Events.UI.TelemetryQuickStartGuideMenuSpawnEvent theEvent)
		{
			Debug.Log($"[VRMeetingTelemetryManager][OnTelemetryQuickStartGuideMenuSpawnEvent]");
			// Counts each spawn of the quick start guide menu.
			SendSpawnQuickStartGuide();
			BI.VRMeetingBIManager.instance.SendSpawnQuickStartGuide();
		}

		/// <summary>
		/// Callback of TelemetrySetNameCardModeEvent.
		/// </summary>
		private void OnTelemetrySetNameCardModeEvent(VRMeeting.Events.NameCard.TelemetrySetNameCardModeEvent theEvent)
		{
			Debug.Log($"[VRMeetingTelemetryManager][OnTelemetrySetNameCardModeEvent]");
			// AllTheTime is reported as on and Automatic as off; any other mode sends no
			// base-class event, but BI still receives the mode.
			if (theEvent.mode == VRMeeting.Menu.NameCardController.VisibilityMode.AllTheTime)
			{
				SendTurnNameCard(true);
			}
			else if (theEvent.mode == VRMeeting.Menu.NameCardController.VisibilityMode.Automatic)
			{
				SendTurnNameCard(false);
			}
			BI.VRMeetingBIManager.instance.SendTurnNameCard(theEvent.mode);
		}

		/// <summary>
		/// Callback of WWWButtonPressedEvent.
		/// </summary>
		private void OnWWWButtonPressed(VRMeeting.Events.UI.WWWButtonPressedEvent theEvent)
        {
        }

		/// <summary>
		/// Callback of WebViewShare.
		/// </summary>
		private void OnWebViewShare(VRMeeting.Events.WebView.WebViewShareEvent theEvent)
        {
			// A second share before an unshare overwrites the start time, so only the latest share
			// is timed.
			Debug.Log($"[VRMeetingTelemetryManager][OnWebViewShare]");
			webSharingStartTime = Time.realtimeSinceStartup;
		}

		/// <summary>
		/// Callback of WebViewUnShare.
		/// </summary>
		private void OnWebViewUnShare(VRMeeting.Events.WebView.WebViewUnShareEvent theEvent)
        {
            // A start time above 0 means a share is running. Example: share at 40 s and unshare at
            // 100 s sends 60 s, or 60000 ms to BI; the start is then zeroed, so a repeated unshare
            // sends nothing.
            if (webSharingStartTime > 0)
            {
				float duration = Time.realtimeSinceStartup - webSharingStartTime;
				Debug.Log($"[VRMeetingTelemetryManager][OnWebViewUnShare] Web sharing duration: {duration}");
				SendWebSharingDuration(duration);
				BI.VRMeetingBIManager.instance.SendWebSharingDuration((int)(duration * 1000));
				webSharingStartTime = 0;
			}
        }

		/// <summary>
		/// Callback of when receives SpawnSelfEmojiEvent.
		/// </summary>
		private void OnReceiveSpawnSelfEmojiEvent(VRMeeting.Events.Emoji.SpawnSelfEmojiEvent theEvent)
		{
			// Only spawn events count as sending an emoji; events with spawn false are ignored.
			if (theEvent.spawn)
			{
				Debug.Log($"[EmojiDevice][OnReceiveSpawnSelfEmojiEvent] Hand: {theEvent.handId}, spawn: {theEvent.spawn}, emoji: {theEvent.emojiType}");
					// The emoji type enum name is sent to both the base class and BI.
					SendSendEmoji(theEvent.emojiType.ToString());
					BI.VRMeetingBIManager.instance.SendSendEmoji(theEvent.emojiType.ToString());
			}
		}

		/// <summary>
		/// Callback of muting voice.
		/// </summary>
		private void OnTelemetryLocalMicMuteEvent(VRMeeting.Events.LocalMic.TelemetryLocalMicMuteEvent theEvent)
		{
			Debug.Log($"[VRMeetingTelemetryManager][OnTelemetryLocalMicMuteEvent]");
			// Mute is reported with the platform without the tracking suffix.
			SendMute(GetPlatformWithOutDof());
			BI.VRMeetingBIManager.instance.SendMute();
		}

		/// <summary>
		/// Callback of unmuting voice.
		/// </summary>
		private void OnTelemetryLocalMicUnmuteEvent(VRMeeting.Events.LocalMic.TelemetryLocalMicUnmuteEvent theEvent)
		{
			Debug.Log($"[VRMeetingTelemetryManager][OnTelemetryLocalMicUnmuteEvent]");
			// Unmute is reported the same way as mute.
			SendUnmute(GetPlatformWithOutDof());
			BI.VRMeetingBIManager.instance.SendUnmute();
		}

		/// <summary>
		/// Callback of OnTelemetryCalibrateEvent.
		/// </summary>
		private void OnTelemetryCalibrateEvent(VRMeeting.Events.TelemetryEvents.TelemetryCalibrateEvent theEvent)
		{
			Debug.Log($"[VRMeetingTelemetryManager][OnTelemetryCalibrateEvent]");
			// The calibration action is forwarded to BI only, with no base-class event.
			BI.VRMeetingBIManager.instance.SendCalibrationAction(theEvent.calibrationAction);
		}

		/// <summary>
		/// Callback of OnTelemetryCurrent3DModelNumberEvent.
		/// </summary>
		private void OnTelemetryCurrent3DModelNumberEvent(VRMeeting.Events.TelemetryEvents.TelemetryCurrent3DModelNumberEvent theEvent)
		{
			Debug.Log($"[VRMeetingTelemetryManager][OnTelemetryCurrent3DModelNumberEvent]");
			// Local and other users' model counts are forwarded to BI unchanged.
			BI.VRMeetingBIManager.instance.Send3DModelNumber(theEvent.localUserModelNumber, theEvent.OtherUserModelNumber);
		}

		/// <summary>
		/// Callback of OnTelemetryHostControlEvent.
		/// </summary>
		private void OnTelemetryHostControlEvent(VRMeeting.Events.TelemetryEvents.TelemetryHostControlEvent theEvent)
		{
			Debug.Log($"[VRMeetingTelemetryManager][OnTelemetryHostControlEvent]");
			// The host control action and its option are forwarded to BI.
			BI.VRMeetingBIManager.instance.SendHostControl(theEvent.hostControlAction, theEvent.hostControlActionOption);
		}
		/// <summary>
		/// Callback of OnTelemetryUpSellClickedEvent.
		/// </summary>
		private void OnTelemetryUpSellClickedEvent(VRMeeting.Events.TelemetryEvents.TelemetryUpSellClickedEvent theEvent)
		{
			Debug.Log($"[VRMeetingTelemetryManager][OnTelemetryUpSellClickedEvent]");
			// The up-sell action is forwarded to BI.
			BI.VRMeetingBIManager.instance.SendUpSellClicked(theEvent.upSellAction);
		}
		/// <summary>
		/// Callback of OnTelemetryAvatarCustomizedEvent.
		/// </summary>
		private void OnTelemetryAvatarCustomizedEvent(VRMeeting.Events.TelemetryEvents.TelemetryAvatarCustomizedEvent theEvent)
		{
			Debug.Log($"[VRMeetingTelemetryManager][OnTelemetryAvatarCustomizedEvent]");
			// Only the fact of customization is reported, with no details.
			BI.VRMeetingBIManager.instance.SendAvatarCustomized();
		}
		/// <summary>
		/// Callback of OnTelemetryRoomUserNumberEvent.
		/// </summary>
		private void OnTelemetryRoomUserNumberEvent(VRMeeting.Events.TelemetryEvents.TelemetryRoomUserNumberEvent theEvent)
		{
			Debug.Log($"[VRMeetingTelemetryManager][OnTelemetryRoomUserNumberEvent]");
			// The current user count is forwarded as received.
			BI.VRMeetingBIManager.instance.SendRoomUserNumber(theEvent.currentUserNumber);
		}
		/// <summary>
		/// Callback of OnTelemetryOpenToolFromSyncMenu.
		/// </summary>
		private void OnTelemetryOpenToolFromSyncMenuEvent(VRMeeting.Events.TelemetryEvents.TelemetryOpenToolFromSyncMenuEvent theEvent)
		{
			Debug.Log($"[VRMeetingTelemetryManager][OnTelemetryOpenToolFromSyncMenuEvent]");
			// The tool name is forwarded to BI as a string.
			BI.VRMeetingBIManager.instance.SendOpenToolFromSyncMenu(theEvent.toolName);
		}

		/// <summary>
		/// Callback of OnTelemetryUserTypeEvent.
		/// </summary>
		private void OnTelemetryUserTypeEvent(VRMeeting.Events.TelemetryEvents.TelemetryUserTypeEvent theEvent)
		{
			Debug.Log($"[VRMeetingTelemetryManager][OnTelemetryUserTypeEvent]");
			// BI stores the flag and also sends a user-type event.
			BI.VRMeetingBIManager.instance.SetFirstTimeUser(theEvent.isNewUser);
			BI.VRMeetingBIManager.instance.SendUserType(theEvent.isNewUser);
			// This flag gates all FTUE timing handlers, so the user-type event has to arrive
			// before FTUE start and page events for them to be recorded.
			isFirstTimeUser = theEvent.isNewUser;
		}

		/// <summary>
		/// Callback of OnTelemetryEnterSubregionEvent.
		/// </summary>
		private void OnTelemetryEnterSubregionEvent(VRMeeting.Events.TelemetryEvents.TelemetryEnterSubregionEvent theEvent)
		{
			Debug.Log($"[VRMeetingTelemetryManager][OnTelemetryEnterSubregionEvent]");
			// Without the subregion manager the region cannot be classified, so the event is
			// dropped and currentRegionId keeps its old value.
			if (VRMeetingUserSubregionManager.instance == null)
			{
				Debug.LogError("[VRMeetingTelemetryManager][OnTelemetryEnterSubregionEvent] VRMeetingUserSubregionManager not found.");
				return;
			}
			// Repeating the current region id is ignored, so its running timer is not restarted.
			if (currentRegionId != theEvent.regionId)
			{
				// Closes the previous region's interval into its total and zeroes its start time.
				if (!string.IsNullOrEmpty(currentRegionId))
				{
					if (VRMeetingUserSubregionManager.instance.IsCastScreenRegion(currentRegionId))
					{
						if (stayPresentationRegionStartTime != 0)
						{
							stayPresentationRegionTotalTime += Time.realtimeSinceStartup - stayPresentationRegionStartTime;
							stayPresentationRegionStartTime = 0;
						}
					}
					else if (VRMeetingUserSubregionManager.instance.IsSpatialVoiceRegion(currentRegionId))
					{
						if (stayGardenRegionStartTime != 0)
						{
							stayGardenRegionTotalTime += Time.realtimeSinceStartup - stayGardenRegionStartTime;
							stayGardenRegionStartTime = 0;
						}
					}
				}
				// Starts the timer for the new region. A region that is neither cast screen nor
				// spatial voice is remembered as current but not timed.
				if (VRMeetingUserSubregionManager.instance.IsCastScreenRegion(theEvent.regionId))
				{
					stayPresentationRegionStartTime = Time.realtimeSinceStartup;
				}
				else if (VRMeetingUserSubregionManager.instance.IsSpatialVoiceRegion(theEvent.regionId))
				{
					stayGardenRegionStartTime = Time.realtimeSinceStartup;
				}
				// The id is stored even for untimed regions, so leaving such a region later closes
				// nothing.
				currentRegionId = theEvent.regionId;
            }
        }

		/// <summary>
		/// Callback of OnTelemetryInputRoomInfoMethodEvent.
		/// </summary>
		private void OnTelemetryInputRoomInfoMethodEvent(VRMeeting.Events.TelemetryEvents.TelemetryInputRoomInfoMethodEvent theEvent)
		{
			Debug.Log($"[VRMeetingTelemetryManager][OnTelemetryInputRoomInfoMethodEvent]");
			// Stored for the next enter-room report; it is not reset after being sent.
			inputRoomInfoMethod = theEvent.method;
		}

		/// <summary>
		/// Callback of OnTelemetryRoomCategoryEvent.
		/// </summary>
		private void OnTelemetryRoomCategoryEvent(VRMeeting.Events.TelemetryEvents.TelemetryRoomCategoryEvent theEvent)
		{
			Debug.Log($"[VRMeetingTelemetryManager][OnTelemetryRoomCategoryEvent]");
			// Stored locally for the next enter-room report and also set on BI.
			currentRoomCategory = theEvent.roomCategory;
			BI.VRMeetingBIManager.instance.SetRoomCategory(theEvent.roomCategory);
		}

		/// <summary>
		/// Callback of OnTelemetryOpenPanelFromSyncMenu.
		/// </summary>
		private void OnTelemetryOpenPanelFromSyncMenu(VRMeeting.Events.TelemetryEvents.TelemetryOpenPanelFromSyncMenuEvent theEvent)
		{
			// Maps the panel type to a BI event; RoomInfo is reported as enabling host control.
			switch (theEvent.panelType)
			{
				case VRMeeting.Events.TelemetryEvents.TelemetryOpenPanelFromSyncMenuEvent.PanelType.File:
					BI.VRMeetingBIManager.instance.SendOpenFilePanel();
					break;
				case VRMeeting.Events.TelemetryEvents.TelemetryOpenPanelFromSyncMenuEvent.PanelType.Web:
					BI.VRMeetingBIManager.instance.SendEnableWebBrowser();
					break;
				case VRMeeting.Events.TelemetryEvents.TelemetryOpenPanelFromSyncMenuEvent.PanelType.VirtualDesktop:
					BI.VRMeetingBIManager.instance.SendOpenVirtualDesktop();
					break;
				case VRMeeting.Events.TelemetryEvents.TelemetryOpenPanelFromSyncMenuEvent.PanelType.Whiteboard:
					BI.VRMeetingBIManager.instance.SendOpenWhiteboard();
					break;
				case VRMeeting.Events.TelemetryEvents.TelemetryOpenPanelFromSyncMenuEvent.PanelType.RoomInfo:
					BI.VRMeetingBIManager.instance.SendEnableHostControl();
					break;
				default:
					// Panel types not listed are not reported, and an error is logged for them.
					Debug.LogError($"[VRMeetingTelemetryManager][OnTelemetryOpenPanelFromSyncMenu] Currently not collect data of opening {theEvent.panelType}");
					break;
			}
		}

		/// <summary>
		/// Callback of OnTelemetryTeleportToSpot.
		/// </summary>
		private void OnTelemetryTeleportToSpot(VRMeeting.Events.TelemetryEvents.TelemetryTeleportToSpotEvent theEvent)
		{
			// The teleport is reported first, then stay timing starts for the new spot.
			BI.VRMeetingBIManager.instance.SendTeleportToSpot(theEvent.spotName, theEvent.sceneName);
			StartStayTeleportSpotTime(theEvent.spotName);
        }

		/// <summary>
		/// Callback of OnTelemetryMusicPlayerControl.
		/// </summary>
		private void OnTelemetryMusicPlayerControl(VRMeeting.Events.TelemetryEvents.TelemetryMusicPlayerControlEvent theEvent)
		{
			// Mute status and control panel type are converted to their string names before
			// forwarding.
			BI.VRMeetingBIManager.instance.SendMusicPlayerControl(theEvent.teleportSpotName, theEvent.sceneName, theEvent.buttonName, theEvent.songName, theEvent.volume, theEvent.muteStatus.ToString(), theEvent.controlPanelType.ToString());
		}

		/// <summary>
		/// Callback of OnStartPlayBackgroundMusic.
		/// </summary>
		private void OnStartPlayBackgroundMusic(VRMeeting.Events.TelemetryEvents.TelemetryStartPlayBackgroundMusicEvent theEvent)
        {
			Debug.Log($"[VRMeetingTelemetryManager][OnStartPlayBackgroundMusic] {theEvent.musicName}");
			// Starting a track that is already current does nothing; see StartPlayMusicTime.
			StartPlayMusicTime(theEvent.musicName);
		}

		/// <summary>
		/// Callback of OnStopPlayBackgroundMusic.
		/// </summary>
		private void OnStopPlayBackgroundMusic(VRMeeting.Events.TelemetryEvents.TelemetryStopPlayBackgroundMusicEvent theEvent)
		{
			Debug.Log($"[VRMeetingTelemetryManager][OnStopPlayBackgroundMusic] {theEvent.musicName}");
			// Stops whichever track is current and keeps its total for the next flush.
			StopPlayMusicTime(theEvent.musicName);
		}

		/// <summary>
		/// Callback of OnSyncMenuOpened.
		/// </summary>
		private void OnSyncMenuOpened(VRMeeting.Events.SyncMenu.PDSSyncMenuIsOpenedEvent theEvent)
		{
			Debug.Log($"[VRMeetingTelemetryManager][OnSyncMenuOpened]");
			// Each opening of the sync menu is forwarded to BI.
			BI.VRMeetingBIManager.instance.SendEnableSyncMenu();
		}

		/// <summary>
		/// Start time of sharing big screen.
		/// </summary>
		private void StartShareToBigScreenTime(TelemetryContentCategory telemetryContentCategory, VRMeeting.Events.UI.FileType fileType)
        {
			// Reference-counted timing per category and file type: the timer starts when the count
			// goes from 0 to 1, and further shares only raise the count. Example: two PDF shares
			// at 10 s and 15 s leave count 2 and start 10 s.
			ContentData contentData = new ContentData(telemetryContentCategory, fileType);
			if (!fileShareToBigScreenCountDictionary.ContainsKey(contentData))
			{
				// Count and start time are added together, so every key in the count dictionary
				// also exists in the start dictionary, which StopAllShareToBigScreenTime relies
				// on.
				fileShareToBigScreenCountDictionary.Add(contentData, 1);
				fileShareToBigScreenStartTimeDictionary.Add(contentData, Time.realtimeSinceStartup);
			}
			else
			{
				// A count of 0 means the earlier sharing ended, so the start time is reset to now.
				if (fileShareToBigScreenCountDictionary[contentData] == 0)
				{
					fileShareToBigScreenStartTimeDictionary[contentData] = Time.realtimeSinceStartup;
				}
				fileShareToBigScreenCountDictionary[contentData]++;
			}
		}

		/// <summary>
		/// Stop time of sharing big screen.
		/// </summary>
		private void StopShareToBigScreenTime(TelemetryContentCategory telemetryContentCategory, VRMeeting.Events.UI.FileType fileType)
        {
			// Lowers the count, never below 0, and computes the duration when it reaches 0.
			// Example: start at 10 s, count 2→1 at 20 s records nothing, and 1→0 at 30 s records
			// 20 s.
			Debug.Log($"[VRMeetingTelemetryManager][StopShareToBigScreenTime] {telemetryContentCategory} {fileType}");
            ContentData contentData = new ContentData(telemetryContentCategory, fileType);
            if (fileShareToBigScreenCountDictionary.ContainsKey(contentData))
            {
                if(fileShareToBigScreenCountDictionary[contentData] > 0)
                {
                    fileShareToBigScreenCountDictionary[contentData]--;
                }
                // The start-time check stops the same 0 count from producing a second duration on
                // a repeated stop.
                if(fileShareToBigScreenCountDictionary[contentData] == 0 && fileShareToBigScreenStartTimeDictionary.ContainsKey(contentData) && fileShareToBigScreenStartTimeDictionary[contentData] > 0)
                {
					float duration = Time.realtimeSinceStartup - fileShareToBigScreenStartTimeDictionary[contentData];
					if (!fileShareToBigScreenDurationDictionary.ContainsKey(contentData))
					{
						fileShareToBigScreenDurationDictionary.Add(contentData, duration);
					}
					else
					{
						// A duration that was not yet sent is overwritten, not added to.
						fileShareToBigScreenDurationDictionary[contentData] = duration;
					}
					// Zeroing the start time means the next share restarts the timer.
					fileShareToBigScreenStartTimeDictionary[contentData] = 0;
				}
            }
            Debug.Log($"[VRMeetingTelemetryManager][StopShareToBigScreenTime] Out");
		}

		/// <summary>
		/// Send unshare event to unshare.
		/// </summary>
		private void SendUnshareToBigScreen(TelemetryContentCategory telemetryContentCategory, VRMeeting.Events.UI.FileType fileType)
        {
			// Sends the stored duration in milliseconds and zeroes it. Nothing is sent while the
			// count is still above 0, because no duration has been stored yet.
			ContentData contentData = new ContentData(telemetryContentCategory, fileType);
			if (fileShareToBigScreenDurationDictionary.ContainsKey(contentData) && fileShareToBigScreenDurationDictionary[contentData] > 0)
			{
				Debug.Log($"[VRMeetingTelemetryManager][SendShareToBigScreenDuration] {fileType} {telemetryContentCategory} {(int)(fileShareToBigScreenDurationDictionary[contentData] * 1000)}");
                BI.VRMeetingBIManager.instance.SendUnshareToBigScreen(fileType.ToString(), telemetryContentCategory.ToString(), (int)(fileShareToBigScreenDurationDictionary[contentData] * 1000));
				fileShareToBigScreenDurationDictionary[contentData] = 0;
			}

		}

		/// <summary>
		/// Stop all running big screen sharing timers and keep their durations.
		/// </summary>
		private void StopAllShareToBigScreenTime()
        {
			// Closes every timer whose count is still above 0, then clears counts and start times.
			// A later Stop for those keys finds no key and does nothing.
			foreach(var fileShareToBigScreenCount in fileShareToBigScreenCountDictionary)
            {
				// The start-time indexer is safe here because StartShareToBigScreenTime always
				// adds both keys together.
				if(fileShareToBigScreenCount.Value > 0 && fileShareToBigScreenStartTimeDictionary[fileShareToBigScreenCount.Key] > 0)
                {
						float duration = Time.realtimeSinceStartup - fileShareToBigScreenStartTimeDictionary[fileShareToBigScreenCount.Key];
						if (!fileShareToBigScreenDurationDictionary.ContainsKey(fileShareToBigScreenCount.Key))
						{
							fileShareToBigScreenDurationDictionary.Add(fileShareToBigScreenCount.Key, duration);
						}
						else
						{
							fileShareToBigScreenDurationDictionary[fileShareToBigScreenCount.Key] = duration;
						}
				}
			}
			// Clearing makes the next share of any key start a new count at 1.
			fileShareToBigScreenCountDictionary.Clear();
			fileShareToBigScreenStartTimeDictionary.Clear();
		}

		/// <summary>
		/// Send unshare event to unshare.
		/// </summary>
		private void SendAllUnshareToBigScreen()
        {
			// Sends every positive duration and then clears the dictionary, so each duration is
			// reported once.
			foreach(var fileShareToBigScreenDuration in fileShareToBigScreenDurationDictionary)
            {
				if (fileShareToBigScreenDuration.Value > 0)
				{
						Debug.Log($"[VRMeetingTelemetryManager][SendAllUnshareToBigScreen] {fileShareToBigScreenDuration.Key.fileType} {fileShareToBigScreenDuration.Key.telemetryContentCategory} {(int)(fileShareToBigScreenDuration.Value * 1000)}");
						BI.VRMeetingBIManager.instance.SendUnshareToBigScreen(fileShareToBigScreenDuration.Key.fileType.ToString(), fileShareToBigScreenDuration.Key.telemetryContentCategory.ToString(), (int)(fileShareToBigScreenDuration.Value * 1000));
				}
			}
			fileShareToBigScreenDurationDictionary.Clear();
		}

		/// <summary>
		/// Start time of sharing big screen.
		/// </summary>
		private void StartMakeContentPublicTime(TelemetryContentCategory telemetryContentCategory, VRMeeting.Events.UI.FileType fileType)
		{
			// Same reference-counted scheme as the big-screen timers, with its own dictionaries
			// for content made public on the panel.
			ContentData contentData = new ContentData(telemetryContentCategory, fileType);
			if (!makeContentPublicCountDictionary.ContainsKey(contentData))
			{
				makeContentPublicCountDictionary.Add(contentData, 1);
				makeContentPublicStartTimeDictionary.Add(contentData, Time.realtimeSinceStartup);
			}
			else
			{
				if (makeContentPublicCountDictionary[contentData] == 0)
				{
					makeContentPublicStartTimeDictionary[contentData] = Time.realtimeSinceStartup;
				}
				makeContentPublicCountDictionary[contentData]++;
			}
		}

		/// <summary>
		/// Stop time of sharing big screen.
		/// </summary>
		private void StopMakeContentPublicTime(TelemetryContentCategory telemetryContentCategory, VRMeeting.Events.UI.FileType fileType)
		{
			// Lowers the make-public count and records a duration when it reaches 0; same rules as
			// StopShareToBigScreenTime.
			Debug.Log($"[VRMeetingTelemetryManager][StopMakeContentPublicTime] {telemetryContentCategory} {fileType}");
			ContentData contentData = new ContentData(telemetryContentCategory, fileType);
			if (makeContentPublicCountDictionary.ContainsKey(contentData))
			{
				if (makeContentPublicCountDictionary[contentData] > 0)
				{
					makeContentPublicCountDictionary[contentData]--;
				}
				// Requiring the start time to be above 0 keeps a repeated stop from recording a
				// second duration.
				if (makeContentPublicCountDictionary[contentData] == 0 && makeContentPublicStartTimeDictionary.ContainsKey(contentData) && makeContentPublicStartTimeDictionary[contentData] > 0)
				{
					float duration = Time.realtimeSinceStartup - makeContentPublicStartTimeDictionary[contentData];
					if (!makeContentPublicDurationDictionary.ContainsKey(contentData))
					{
						makeContentPublicDurationDictionary.Add(contentData, duration);
					}
					else
					{
						makeContentPublicDurationDictionary[contentData] = duration;
					}
					makeContentPublicStartTimeDictionary[contentData] = 0;
				}
			}
			Debug.Log($"[VRMeetingTelemetryManager][StopMakeContentPublicTime] Out");
		}

		/// <summary>
		/// Send unshare event to unshare.
		/// </summary>
		private void SendMakeContentPrivate(TelemetryContentCategory telemetryContentCategory, VRMeeting.Events.UI.FileType fileType)
		{
			// Reports the stored make-public duration in milliseconds and zeroes it; 0 means there
			// is nothing to send.
			ContentData contentData = new ContentData(telemetryContentCategory, fileType);
			if (makeContentPublicDurationDictionary.ContainsKey(contentData) && makeContentPublicDurationDictionary[contentData] > 0)
			{
				Debug.Log($"[VRMeetingTelemetryManager][SendMakeContentPublicDuration] {fileType} {telemetryContentCategory} {(int)(makeContentPublicDurationDictionary[contentData] * 1000)}");
				BI.VRMeetingBIManager.instance.SendMakeContentPrivate(fileType.ToString(), telemetryContentCategory.ToString(), (int)(makeContentPublicDurationDictionary[contentData] * 1000));
				makeContentPublicDurationDictionary[contentData] = 0;
			}

		}

		/// <summary>
		/// Stop all running make-public timers and keep their durations.
		/// </summary>
		private void StopAllMakeContentPublicTime()
		{
			// Closes every running make-public timer and then drops all counts and start times.
			foreach (var makeContentPublicCount in makeContentPublicCountDictionary)
			{
				if (makeContentPublicCount.Value > 0 && makeContentPublicStartTimeDictionary[makeContentPublicCount.Key] > 0)
				{
					float duration = Time.realtimeSinceStartup - makeContentPublicStartTimeDictionary[makeContentPublicCount.Key];
					if (!makeContentPublicDurationDictionary.ContainsKey(makeContentPublicCount.Key))
					{
						makeContentPublicDurationDictionary.Add(makeContentPublicCount.Key, duration);
					}
					else
					{
						makeContentPublicDurationDictionary[makeContentPublicCount.Key] = duration;
					}
				}
			}
			makeContentPublicCountDictionary.Clear();
			makeContentPublicStartTimeDictionary.Clear();
		}

		/// <summary>
		/// Send unshare event to unshare.
		/// </summary>
		private void SendAllMakeContentPrivate()
		{
			// Sends all positive make-public durations and then clears them.
			foreach (var makeContent in makeContentPublicDurationDictionary)
			{
				if (makeContent.Value > 0)
				{
						Debug.Log($"[VRMeetingTelemetryManager][SendAllMakeContentPrivate] {makeContent.Key.fileType} {makeContent.Key.telemetryContentCategory} {(int)(makeContent.Value * 1000)}");
					BI.VRMeetingBIManager.instance.SendMakeContentPrivate(makeContent.Key.fileType.ToString(), makeContent.Key.telemetryContentCategory.ToString(), (int)(makeContent.Value * 1000));
				}
			}
			makeContentPublicDurationDictionary.Clear();
		}

		/// <summary>
		/// Start time of sharing a 3D model.
		/// </summary>
		private void StartShare3DModelTime(TelemetryContentCategory telemetryContentCategory, VRMeeting.Events.UI.FileType fileType)
		{
			// Reference-counted 3D-model sharing; the timer starts only when the count goes from 0
			// to 1.
			ContentData contentData = new ContentData(telemetryContentCategory, fileType);
			if (!share3DModelCountDictionary.ContainsKey(contentData))
			{
				share3DModelCountDictionary.Add(contentData, 1);
				share3DModelStartTimeDictionary.Add(contentData, Time.realtimeSinceStartup);
			}
			else
			{
				if (share3DModelCountDictionary[contentData] == 0)
				{
					share3DModelStartTimeDictionary[contentData] = Time.realtimeSinceStartup;
				}
				share3DModelCountDictionary[contentData]++;
			}
		}

		/// <summary>
		/// Stop time of sharing a 3D model.
		/// </summary>
		private void StopShare3DModelTime(TelemetryContentCategory telemetryContentCategory, VRMeeting.Events.UI.FileType fileType)
		{
			ContentData contentData = new ContentData(telemetryContentCategory, fileType);
			// Both dictionaries must have the key. An unshare without a matching share is only
			// logged.
			if (share3DModelCountDictionary.ContainsKey(contentData) && share3DModelStartTimeDictionary.ContainsKey(contentData))
			{
				if (share3DModelCountDictionary[contentData] > 0)
				{
					share3DModelCountDictionary[contentData]--;
				}
				// When the count reaches 0, the duration since the first share is stored and the
				// start is zeroed.
				if (share3DModelCountDictionary[contentData] == 0 && share3DModelStartTimeDictionary[contentData] > 0)
				{
					float duration = Time.realtimeSinceStartup - share3DModelStartTimeDictionary[contentData];
					if (!share3DModelDurationDictionary.ContainsKey(contentData))
					{
						share3DModelDurationDictionary.Add(contentData, duration);
					}
					else
					{
						share3DModelDurationDictionary[contentData] = duration;
					}
					share3DModelStartTimeDictionary[contentData] = 0;
				}
			}
			else
            {
				Debug.Log($"[VRMeetingTelemetryManager][StopShare3DModelTime] Key not found for {telemetryContentCategory} {fileType}");
            }
		}

		/// <summary>
		/// Send unshare event of a 3D model.
		/// </summary>
		private void SendUnshare3DModel(VRMeeting.Events.UI.FileType fileType)
        {
			// The key always uses the File category, the only one OnShareFile starts 3D-model
			// timers with.
			ContentData contentData = new ContentData(TelemetryContentCategory.File, fileType);
			if (share3DModelDurationDictionary.ContainsKey(contentData))
			{
				// A duration of 0 means the count has not reached 0 yet or the value was already
				// sent.
				if (share3DModelDurationDictionary[contentData] > 0)
				{
					Debug.Log($"[VRMeetingTelemetryManager][SendUnshare3DModel] {fileType} {share3DModelDurationDictionary[contentData]}");
					BI.VRMeetingBIManager.instance.SendUnshare3DModel((int)(share3DModelDurationDictionary[contentData] * 1000), TelemetryContentCategory.File, fileType);
					share3DModelDurationDictionary[contentData] = 0;
				}
			}
            else
            {
				Debug.Log($"[VRMeetingTelemetryManager][SendUnshare3DModel] Key not found for {TelemetryContentCategory.File} {fileType}");
            }
        }

		/// <summary>
		/// Stop all running 3D model sharing timers and keep their durations.
		/// </summary>
		private void StopAllShare3DModelTime()
		{
			// Closes every still-running 3D-model timer, then clears counts and start times.
			foreach (var share3DModelCount in share3DModelCountDictionary)
			{
				if (share3DModelCount.Value > 0 && share3DModelStartTimeDictionary[share3DModelCount.Key] > 0)
				{
					float duration = Time.realtimeSinceStartup - share3DModelStartTimeDictionary[share3DModelCount.Key];
					if (!share3DModelDurationDictionary.ContainsKey(share3DModelCount.Key))
					{
						share3DModelDurationDictionary.Add(share3DModelCount.Key, duration);
					}
					else
					{
						share3DModelDurationDictionary[share3DModelCount.Key] = duration;
					}
				}
			}
			share3DModelCountDictionary.Clear();
			share3DModelStartTimeDictionary.Clear();
		}

		/// <summary>
		/// Send unshare event to unshare.
		/// </summary>
		private void SendAllUnshare3DModel()
		{
			foreach (var share3DModelDuration in share3DModelDurationDictionary)
			{
				// Only File-category entries with a model file type are sent; any other entry is
				// dropped when the dictionary is cleared.
				if (share3DModelDuration.Key.telemetryContentCategory == TelemetryContentCategory.File && (share3DModelDuration.Key.fileType == VRMeeting.Events.UI.FileType.AssetBundle || share3DModelDuration.Key.fileType == VRMeeting.Events.UI.FileType.Model_Fbx || share3DModelDuration.Key.fileType == VRMeeting.Events.UI.FileType.Model_Obj || share3DModelDuration.Key.fileType == VRMeeting.Events.UI.FileType.Model_glTF))
				{
					if (share3DModelDuration.Value > 0)
					{
						Debug.Log($"[VRMeetingTelemetryManager][SendAllUnshare3DModel] {share3DModelDuration.Key.fileType} {(int)(share3DModelDuration.Value * 1000)}");
						BI.VRMeetingBIManager.instance.SendUnshare3DModel((int)(share3DModelDuration.Value * 1000), TelemetryContentCategory.File, share3DModelDuration.Key.fileType);
					}
				}
			}
			share3DModelDurationDictionary.Clear();
		}

		/// <summary>
		/// Callback of TelemetryStartSharingContent.
		/// </summary>
		private void OnTelemetryStartSharingContent(VRMeeting.Events.TelemetryEvents.TelemetryStartSharingContentEvent theEvent)
		{
			// The sharing target chooses the timer family; targets other than BigScreen and
			// PublicPanel are ignored.
			if (theEvent.sharingTarget == VRMeeting.Events.TelemetryEvents.TelemetrySharingTarget.BigScreen)
			{
				StartShareToBigScreenTime(theEvent.contentCategory, theEvent.fileType);
				BI.VRMeetingBIManager.instance.SendShareToBigScreen(theEvent.fileType.ToString(), theEvent.contentCategory.ToString());
			}
			else if (theEvent.sharingTarget == VRMeeting.Events.TelemetryEvents.TelemetrySharingTarget.PublicPanel)
			{
				StartMakeContentPublicTime(theEvent.contentCategory, theEvent.fileType);
				BI.VRMeetingBIManager.instance.SendMakeContentPublic(theEvent.fileType.ToString(), theEvent.contentCategory.ToString());
			}
		}

		/// <summary>
		/// Callback of TelemetryStopSharingContent.
		/// </summary>
		private void OnTelemetryStopSharingContent(VRMeeting.Events.TelemetryEvents.TelemetryStopSharingContentEvent theEvent)
		{
			// Stop runs before Send, because Send reports only the duration that Stop stored when
			// the count reached 0.
			if (theEvent.sharingTarget == VRMeeting.Events.TelemetryEvents.TelemetrySharingTarget.BigScreen)
			{
				StopShareToBigScreenTime(theEvent.contentCategory, theEvent.fileType);
				SendUnshareToBigScreen(theEvent.contentCategory, theEvent.fileType);
			}
			else if (theEvent.sharingTarget == VRMeeting.Events.TelemetryEvents.TelemetrySharingTarget.PublicPanel)
			{
				StopMakeContentPublicTime(theEvent.contentCategory, theEvent.fileType);
				SendMakeContentPrivate(theEvent.contentCategory, theEvent.fileType);
			}
		}

		/// <summary>
		/// For VR community metric. Callback when there's a change to safe zone settings. 
		/// </summary>
		private void OnTelemetrySafeZoneSettings(VRMeeting.Events.TelemetryEvents.TelemetrySafeZoneSettingsEvent theEvent)
		{
			Debug.Log("[VRMeetingTelemetryManager][OnTelemetrySafeZoneSettings]");
            // The safe-zone settings are forwarded to BI as received.
            BI.VRMeetingBIManager.instance.SendSafeZoneSettings(theEvent.isSafeZoneEnabled, theEvent.launchSettingsMenuMethod, theEvent.saveZoneSize, theEvent.isMute, theEvent.hideNameplateCard);
		}

		/// <summary>
		/// For VR community metric. Callback of change funnel page.
		/// </summary>
		private void OnTelemetryFunnelPage(VRMeeting.Events.TelemetryEvents.TelemetryFunnelPageEvent theEvent)
		{
			Debug.Log("[VRMeetingTelemetryManager][OnTelemetryFunnelPage]");
			// Sends the previous and new page names and then updates the stored page. Enum.GetName
			// returns null for a value that is not defined in the enum.
			BI.VRMeetingBIManager.instance.SendFunnelPage(Enum.GetName(typeof(VRMeetingTelemetryDefinition.Funnel), currentFunnelPage), Enum.GetName(typeof(VRMeetingTelemetryDefinition.Funnel), theEvent.currentPage));
			currentFunnelPage = theEvent.currentPage;
		}

		/// <summary>
		/// For VR community metric. Callback of when system receives dialog decision.
		/// </summary>
		private void OnTelemetryDialogDecision(VRMeeting.Events.TelemetryEvents.TelemetryDialogDecisionEvent theEvent)
		{
			Debug.Log("[VRMeetingTelemetryManager][OnTelemetryFunnelPage]");
			// The dialog id and the chosen option are forwarded to BI.
			BI.VRMeetingBIManager.instance.SendDialogDecision(theEvent.dialogId, theEvent.isSelectOptionTrue);
		}

		/// <summary>
		/// Start time of playing music.
		/// </summary>
		/// <param name="musicName">Music name.</param>
		private void StartPlayMusicTime(string musicName)
        {
			// Switching tracks closes the previous interval, makes sure the new track has an
			// entry, and starts timing it. Example: A starts at 100 s and B at 160 s, so A gains
			// 60 s and B starts at 160 s. Starting the current track again is ignored, so its
			// start time is kept.
			if(musicName != currentMusicName)
            {
				if(!string.IsNullOrEmpty(currentMusicName) && playMusicTimeDictionary.ContainsKey(currentMusicName))
                {
					// A start time of 0 means the previous track was stopped, so no interval is
					// added.
					if(playMusicStartTime != 0)
                    {
						playMusicTimeDictionary[currentMusicName] += Time.realtimeSinceStartup - playMusicStartTime;
						Debug.Log($"[VRMeetingTelemetryManager][StartPlayMusicTime] Total time of {currentMusicName}: {playMusicTimeDictionary[currentMusicName]}");
					}
                }
				// A new track gets a 0 total, so later += works on an existing key.
				if (!playMusicTimeDictionary.ContainsKey(musicName))
				{
					playMusicTimeDictionary.Add(musicName, 0);
				}
				currentMusicName = musicName;
				playMusicStartTime = Time.realtimeSinceStartup;
            }
        }

		/// <summary>
		/// Stop time of playing music.
		/// </summary>
		/// <param name="musicName">Music name.</param>
		private void StopPlayMusicTime(string musicName)
        {
            // Closes the running interval of currentMusicName into its total, then clears the
            // current track, so a later start of the same name begins a new interval. Totals are
            // kept until SendPlayMusicTime.
            if (!string.IsNullOrEmpty(currentMusicName) && playMusicTimeDictionary.ContainsKey(currentMusicName))
            {
                  playMusicTimeDictionary[currentMusicName] += Time.realtimeSinceStartup - playMusicStartTime;
                  Debug.Log($"[VRMeetingTelemetryManager][StopPlayMusicTime] Total time of {currentMusicName}: {playMusicTimeDictionary[currentMusicName]}");
           }
			currentMusicName = "";
			playMusicStartTime = 0;
		}

		/// <summary>
		/// Send total time of each played music and reset.
		/// </summary>
		private void SendPlayMusicTime()
        {
			// Each track's total is sent in whole seconds, truncated (75.8 s becomes 75), together
			// with the current room's custom scene, and then all music state is cleared.
			foreach (var playMusicTime in playMusicTimeDictionary)
			{
				BI.VRMeetingBIManager.instance.SendPlayMusicTime(playMusicTime.Key, VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.customScene, (int)playMusicTime.Value);
			}
				playMusicTimeDictionary.Clear();
				currentMusicName = "";
				playMusicStartTime = 0;
		}

		/// <summary>
		/// Start time of staying in teleport spot.
		/// </summary>
		/// <param name="spotName"> Teleport spot name.</param>
		private void StartStayTeleportSpotTime(string spotName)
        {
            // Same scheme as music timing: moving to a different spot closes the previous spot's
            // interval and starts the new one, and teleporting to the current spot again keeps its
            // timer.
            if (spotName != currentTeleportSpotName)
            {
                if (!string.IsNullOrEmpty(currentTeleportSpotName) && staySpotTimeDictionary.ContainsKey(currentTeleportSpotName))
                {
					// A start time of 0 means spot timing was stopped, so no interval is added.
					if(stayTeleportSpotStartTime != 0)
                    {
						staySpotTimeDictionary[currentTeleportSpotName] += Time.realtimeSinceStartup - stayTeleportSpotStartTime;
						Debug.Log($"[VRMeetingTelemetryManager][StartStayTeleportSpotTime] Total time of {currentTeleportSpotName}: {staySpotTimeDictionary[currentTeleportSpotName]}");
                    }
                }
				if (!staySpotTimeDictionary.ContainsKey(spotName))
                {
					staySpotTimeDictionary.Add(spotName, 0);
				}
				currentTeleportSpotName = spotName;
				stayTeleportSpotStartTime = Time.realtimeSinceStartup;
            }
        }

		/// <summary>
		/// Stop time of staying in teleport spot.
		/// </summary>
		private void StopStayTeleportSpotTime()
        {
            // Closes the current spot's interval into its total and clears the current spot;
            // totals are kept until SendStayTeleportSpotTime.
            if (!string.IsNullOrEmpty(currentTeleportSpotName) && staySpotTimeDictionary.ContainsKey(currentTeleportSpotName))
            {
                 staySpotTimeDictionary[currentTeleportSpotName] += Time.realtimeSinceStartup - stayTeleportSpotStartTime;
                 Debug.Log($"[VRMeetingTelemetryManager][StopStayTeleportSpotTime] Total time of {currentTeleportSpotName}: {staySpotTimeDictionary[currentTeleportSpotName]}");
          }
			currentTeleportSpotName = "";
			stayTeleportSpotStartTime = 0;
		}

		/// <summary>
		/// Send total time of staying in each teleport spot and reset.
		/// </summary>
		private void SendStayTeleportSpotTime()
        {
			// Each spot total is sent in whole seconds with the room's custom scene, and then all
			// spot state is cleared.
			foreach (var stayTeleportSpotTime in staySpotTimeDictionary)
			{
				BI.VRMeetingBIManager.instance.SendStayTeleportSpotTime(stayTeleportSpotTime.Key, VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.customScene, (int)stayTeleportSpotTime.Value);
			}

			staySpotTimeDictionary.Clear();
			currentTeleportSpotName = "";
			stayTeleportSpotStartTime = 0;
		}

		/// <summary>
		/// Send an event when local user joins the room.
		/// </summary>
		private void SendEnterRoom(string platform)
		{
			Debug.Log($"[VRMeetingTelemetryManager][SendEnterRoom] Platform: {platform}");
			// Sent with a value of 0; the platform string is the event's label.
			SendCustomEvent(actionEnterRoom, platform, 0, categoryEnterRoom);
		}

		/// <summary>
		/// Send an event when local user connected to server.
		/// </summary>
		/// <param name="server">Server</param>
		private void SendConnectedServer(string server)
		{
			Debug.Log($"[VRMeetingTelemetryManager][SendConnectedServer] Server: {server}");
			// Reported under the enter-room category with a value of 0.
			SendCustomEvent(actionConnectedServer, server, 0, categoryEnterRoom);
		}

		/// <summary>
		/// Send an event when user does the first teleport after spawning.
		/// </summary>
		/// <param name="timePass">Time passed after user spawned.</param>
		private void SendFirstTeleport(float timePass)
		{
			Debug.Log($"[VRMeetingTelemetryManager][SendFirstTeleport] First teleport time(second): {timePass}");
			// Seconds become milliseconds through a long cast, which truncates, e.g. 12.3456 s
			// becomes 12345.
			SendTiming(categoryTeleport, (long)(timePass * 1000), actionTeleport, labelFirstTeleport);
		}

		private void SendBigScreenSharingDuration(float duration, VRMeeting.Events.UI.FileType fileType)
		{
			Debug.Log($"[VRMeetingTelemetryManager][SendBigScreenSharingDuration] Duration(second): {duration}, file type: {fileType}");
			SendTiming(categoryBigScreen, (long)(duration * 1000), actionShareDuration, fileType.ToString());
		}

		private void SendBigScreenLoadingTime(float loadingTime, VRMeeting.Events.UI.FileType fileType)
		{
			// Loading time goes to the big-screen category, labelled with the file type name.
			Debug.Log($"[VRMeetingTelemetryManager][SendBigScreenLoadingTime] Loading time(second): {loadingTime}");
			SendTiming(categoryBigScreen, (long)(loadingTime * 1000), actionShareLoadingTime, fileType.ToString());
		}

		private void Send3DModelLoadingTime(float loadingTime, VRMeeting.Events.UI.FileType fileType)
		{
			// Loading time goes to the 3D-model category, labelled with the file type name.
			Debug.Log($"[VRMeetingTelemetryManager][Send3DModelLoadingTime] Loading time(second): {loadingTime}");
			SendTiming(category3DModel, (long)(loadingTime * 1000), actionShareLoadingTime, fileType.ToString());
		}

		private void SendTableSharingDuration(string tableSize, float duration)
		{
			Debug.Log($"[VRMeetingTelemetryManager][SendTableSharingDuration] Duration(second): {duration}, table size: {tableSize}");
			SendTiming(categoryTable, (long)(duration * 1000), actionShareDuration, tableSize);
		}

		/// <summary>
		/// Send an event when local user leaves the room.
		/// </summary>
		/// <param name="platform">User's platform.</param>
		/// <param name="leaveCause">Cause of leaving room.</param>
		private void SendLeaveRoomCause(string platform, string leaveCause)
		{
			Debug.Log($"[VRMeetingTelemetryManager][SendLeaveRoomCause] Platform: {platform}, cause: {leaveCause}");
			// The platform string is passed where other events pass an action constant, so leave
			// events are grouped by platform with the cause as the label.
			SendCustomEvent(platform, leaveCause, 0, categoryLeaveRoom);
		}

		/// <summary>
		/// Send an event when network connection fails.
		/// </summary>
		/// <param name="cause">Cause of failure.</param>
		private void SendNetworkConnectionFailCause(string cause)
		{
			Debug.Log($"[VRMeetingTelemetryManager][SendNetworkConnectionFailCause] Cause: {cause}");
			// Network failures use the error-handling category, with the cause as the label and a
			// value of 0.
			SendCustomEvent(actionCauseNetworkConnectionFail, cause, 0, categoryErrorHandling);
		}

		/// <summary>
		/// Send an event when user can not connect to network.
		/// </summary>
		/// <param name="cause">Cause of failure.</param>
		private void SendNetworkCanNotConnectCause(string cause)
		{
			Debug.Log($"[VRMeetingTelemetryManager][SendNetworkCanNotConnectCause] Cause: {cause}");
			// Same shape as the failure event, with a different action string.
			SendCustomEvent(actionCauseCanNotConnectNetwork, cause, 0, categoryErrorHandling);
		}

		/// <summary>
		/// Send an event when voice connection fails.
		/// </summary>
		/// <param name="cause">Cause of failure.</param>
		private void SendVoiceConnectionFailCause(string cause)
		{
			Debug.Log($"[VRMeetingTelemetryManager][SendVoiceConnectionFailCause] Cause: {cause}");
			// Voice failures use the same category and shape as network failures.
			SendCustomEvent(actionCauseVoiceConnectionFail, cause, 0, categoryErrorHandling);
		}

		/// <summary>
		/// Send an event when user can not connect to voice.
		/// </summary>
		/// <param name="cause">Cause of failure.</param>
		private void SendVoiceCanNotConnectCause(string cause)
		{
			Debug.Log($"[VRMeetingTelemetryManager][SendVoiceCanNotConnectCause] Cause: {cause}");
			SendCustomEvent(actionCauseCanNotConnectVoice, cause, 0, categoryErrorHandling);
		}

		/// <summary>
		/// Send an event when user enables 3D drawing.
		/// </summary>
		private void SendEnable3DDrawingCause()
		{
			Debug.Log("[VRMeetingTelemetryManager][SendEnable3DDrawingCause]");
			SendCustomEvent(category3DDrawing, labelEnable3DDrawing, 1, category3DDrawing);
		}

		/// <summary>
		/// Send an event when user enables laser pointer.
		/// </summary>
		private void SendEnableLaserPenCause()
		{
			Debug.Log("[VRMeetingTelemetryManager][SendEnableLaserPenCause]");
			SendCustomEvent(categoryLaserPointer, labelEnableLaserPointer, 1, categoryLaserPointer);
		}

		/// <summary>
		/// Send an event when user start teleporting.
		/// </summary>
		private void SendStartTeleport()
		{
			Debug.Log("[VRMeetingTelemetryManager][SendStartTeleport]");
			// Sent once per teleport with a value of 1.
			SendCustomEvent(categoryTeleport, labelStartTeleport, 1, categoryTeleport);
		}

		/// <summary>
		/// Send an event when user shares some monitor to the big screen.
		/// </summary>
		private void SendShareToBigScreen()
		{
			Debug.Log("[VRMeetingTelemetryManager][SendShareToBigScreen]");
			SendCustomEvent(actionShare, labelShareToBigScreen, 1, categoryBigScreen);
		}

		/// <summary>
		/// Send an event when user shares 3D model.
		/// </summary>
		private void SendShare3DModel()
		{
			Debug.Log("[VRMeetingTelemetryManager][SendShare3DModel]");
			SendCustomEvent(actionShare, labelShare3DModel, 1, category3DModel);
		}

		/// <summary>
		/// Send an event when user shares table.
		/// </summary>
		/// <param name="tableSize">Size of the shared table.</param>
		private void SendShareTable(string tableSize)
		{
			Debug.Log($"[VRMeetingTelemetryManager][SendShareTable] Table size: {tableSize}");
			// The table size name is the label and the value is 1.
			SendCustomEvent(actionShare, tableSize, 1, categoryTable);
		}

		/// <summary>
		/// Send an event when user creates personal note.
		/// </summary>
		private void SendCreatePersonalNote()
		{
			Debug.Log("[VRMeetingTelemetryManager][SendCreatePersonalNote]");
			SendCustomEvent(actionCreate, labelEnablePersonalNote, 1, categoryPersonalNote);
		}

		/// <summary>
		/// Send an event when user take screenshot.
		/// </summary>
		private void SendEnableScreenShot()
		{
			Debug.Log("[VRMeetingTelemetryManager][SendEnableScreenShot]");
			SendCustomEvent(actionCreate, labelEnableScreenShot, 1, categoryScreenshot);
		}

		/// <summary>
		/// Send an event when user opens 3D model interaction menu.
		/// </summary>
		private void Send3DModelOpenInteractionMenu()
		{
			Debug.Log("[VRMeetingTelemetryManager][Send3DModelOpenInteractionMenu]");
			// Counted with a value of 1 under the 3D-model category.
			SendCustomEvent(actionOpen3DModelInteractionMenu, labelOpen3DModelInteractionMenu, 1, category3DModel);
		}

		/// <summary>
		/// Send an event when user enables mirror big screen.
		/// </summary>
		private void SendEnableMirrorBigScreen()
		{
			Debug.Log("[VRMeetingTelemetryManager][SendEnableMirrorBigScreen]");
			// The label is the "File" constant, the same one BI receives.
			SendCustomEvent(actionEnableMirror, labelFileBigScreen, 1, categoryMirrorBigScreen);
		}

		/// <summary>
		/// Send an event when user tries to publish team note.
		/// </summary>
		private void SendPublishTeamNoteCount()
		{
			Debug.Log($"[VRMeetingTelemetryManager][SendPublishTeamNote]");
			// Counted with a value of 1 under the team-note category.
			SendCustomEvent(actionPublishTeamNote, labelPublishTeamNote, 1, categoryTeamNote);
		}

		/// <summary>
		/// Send an event when user opens host control.
		/// </summary>
		private void SendEnableHostControl()
		{
			Debug.Log($"[VRMeetingTelemetryManager][SendEnableHostControl]");
			SendCustomEvent(actionEnableHostControl, labelEnableHostControl, 1, categoryHostControl);
		}

		/// <summary>
		/// Send an event when user open participant list.
		/// </summary>
		private void SendOpenParticipantList()
		{
			Debug.Log($"[VRMeetingTelemetryManager][SendOpenParticipantList]");
			// Counted under the guest-control category.
			SendCustomEvent(actionOpenParticipantList, labelOpenParticipantList, 1, categoryGuestControl);
		}

		/// <summary>
		/// Send an event when user enables web browser.
		/// </summary>
		private void SendEnableWebBrowser()
		{
			Debug.Log("[VRMeetingTelemetryManager][SendEnableWebBrowser]");
			SendCustomEvent(actionEnableWebBrowser, labelEnableWebBrowser, 1, categoryWebBrowser);
		}

		private void SendWebSharingDuration(float duration)
		{
			Debug.Log("[VRMeetingTelemetryManager][SendWebSharingDuration]");
			// Duration in milliseconds, truncated, under the web-browser category with the fixed
			// "Duration" label.
			SendTiming(categoryWebBrowser, (long)(duration * 1000), actionShareDuration, labelWebShareDuration);
		}

		/// <summary>
		/// Send an event when user enables hand emoji.
		/// </summary>
		/// <param name="handId">Left or right hand.</param>
		private void SendEnableEmoji(CommonComponent.Hand handId)
		{
			Debug.Log($"[VRMeetingTelemetryManager][SendEnableEmoji] {handId}");
			SendCustomEvent(actionEnableEmoji, handId.ToString(), 1, categoryEmoji);
		}

		/// <summary>
		/// Send an event when user sends a hand emoji.
		/// </summary>
		/// <param name="emoji">Emoji type</param>
		private void SendSendEmoji(string emoji)
		{
			Debug.Log($"[VRMeetingTelemetryManager][SendSendEmoji] Emoji name: {emoji}");
			// The emoji name is the label and the value is 1.
			SendCustomEvent(actionSendEmoji, emoji, 1, categoryEmoji);
		}

		/// <summary>
		/// Send an event when user mutes voice.
		/// </summary>
		/// <param name="platform">User's platform</param>
		private void SendMute(string platform)
		{
			Debug.Log($"[VRMeetingTelemetryManager][SendMute]");
			// The platform without the tracking suffix is the label.
			SendCustomEvent(actionMute, platform, 1, categoryVoice);
		}

		/// <summary>
		/// Send an event when user unmutes voice.
		/// </summary>
		/// <param name="platform">User's platform</param>
		private void SendUnmute(string platform)
		{
			Debug.Log($"[VRMeetingTelemetryManager][SendUnmute]");
			// Same shape as SendMute.
			SendCustomEvent(actionUnmute, platform, 1, categoryVoice);
		}

		/// <summary>
		/// Send an event when user enters the room to record what avatar user was using.
		/// </summary>
		private void SendAvatarData()
		{
			// An index of -1 means a custom avatar; an index inside the avatarName range picks
			// that entry (index 2 gives the third name); anything else gets the "Unknown" label.
			// currentAvatar is kept for the BI avatar call that follows.
			if (VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarIndex == -1)
			{
				Debug.Log("[VRMeetingTelemetryManager][SendAvatarData] Custom avatar");
				currentAvatar = labelCustomAvatar;
			}
			else if (VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarIndex < avatarName.Length && VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarIndex >= 0)
			{
				Debug.Log($"[VRMeetingTelemetryManager][SendAvatarData] Avatar: {avatarName[VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarIndex]}");
				currentAvatar = avatarName[VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarIndex];
			}
			else
			{
				currentAvatar = labelLeaveRoomCauseUnknown;
			}
			// The avatar event is sent in every case, including custom and unknown avatars.
			SendCustomEvent(actionSelectAvatar, currentAvatar, 1, categoryAvatar);
		}

		/// <summary>
		/// Send an event when user enters the room to record what clothes user was using.
		/// </summary>
		private void SendClothesData()
		{
		}

		/// <summary>
		/// Gets the suit of clothes user chosen.
		/// </summary>
		/// <param name="upperBodyStyle"> File name of clothes user was using.</param>
		/// <returns>Suit type user wanted to wear.</returns>
		private string GetSuitType(string upperBodyStyle)
		{
			int id;
			if (int.TryParse(upperBodyStyle.Substring(upperBodyStyle.Length - 1, 1), out id))
			{
				if (id < 0 || id > 8)
				{
					return labelLeaveRoomCauseUnknown;
				}
			}
			else
			{
				return labelLeaveRoomCauseUnknown;
			}

			switch (VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.CurrentUsedAvatarData.gender)
			{
				case 0:// Female
					return femaleSuitType[id];
				case 1:// Male
					return maleSuitType[id];
				default:// Unknown
					return labelLeaveRoomCauseUnknown;
			}
		}

		/// <summary>
		/// Gets the suit color of clothes user chosen.
		/// </summary>
		/// <param name="upperBodyStyle"> File name of clothes user was using.</param>
		/// <returns> Suit color user wanted to wear.</returns>
		private string GetSuitColor(string upperBodyStyle)
		{
			int id;
			if (int.TryParse(upperBodyStyle.Substring(upperBodyStyle.Length - 1, 1), out id))
			{
				if (id < 0 || id > 8)
				{
					return labelLeaveRoomCauseUnknown;
				}
			}
			else
			{
				return labelLeaveRoomCauseUnknown;
			}

			switch (VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.CurrentUsedAvatarData.gender)
			{
				case 0:// Female
					return femaleSuitColor[id];
				case 1:// Male
					return maleSuitColor[id];
				default:// Unknown
					return labelLeaveRoomCauseUnknown;
			}
		}

		/// <summary>
		/// Gets the pants color of clothes user chosen.
		/// </summary>
		/// <param name="lowerBodyStyle"> File name of clothes user was using.</param>
		/// <returns> Pants color user wanted to wear.</returns>
		private string GetPantsColor(string lowerBodyStyle)
		{
			int id;
			if (int.TryParse(lowerBodyStyle.Substring(lowerBodyStyle.Length - 1, 1), out id))
			{
				if (id < 0 || id > 5)
				{
					return labelLeaveRoomCauseUnknown;
				}
			}
			else
			{
				return labelLeaveRoomCauseUnknown;
			}

			switch (VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.CurrentUsedAvatarData.gender)
			{
				case 0:// Female
					return femalePantsColor[id];
				case 1:// Male
					return malePantsColor[id];
				default:// Unknown
					return labelLeaveRoomCauseUnknown;
			}
		}

		/// <summary>
		/// This is used to return the GA definition of shirt color.
		/// </summary>
		/// <returns> Shirt color under GA definition.</returns>
		private string GetShirtColorGA()
		{
			if (VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.CurrentUsedAvatarData.upperBodyPatternStyle == "upperbody_pattern_id_12")
			{
				return "Geometric Shapes (Grey)\u200B";
			}
			else if (VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.CurrentUsedAvatarData.upperBodyPatternStyle == "upperbody_pattern_id_13")
			{
				return "Small Polka Dots (Navy)";
			}
			else
			{
				return VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.CurrentUsedAvatarData.upperBodyColor;
			}
		}

		/// <summary>
		/// Send an event when FTUE is finished to record how long has someone survive in FTUE.
		/// </summary>
		/// <param name="timePass">Seconds that passed in FTUE.</param>
		private void SendFTUESessionLength(float timePass)
		{
			Debug.Log($"[VRMeetingTelemetryManager][SendFTUESessionLength] Time of passing FTUE(second): {timePass}");
			SendTiming(categoryFTUE, (long)(timePass * 1000), actionFTUEDuration, labelFTUEFinishDuration);
		}

		/// <summary>
		/// Send an event when page in FTUE has been displayed.
		/// </summary>
		/// <param name="pageName"> Page name in FTUE.</param>
		private void SendFTUEPageIn(string pageName)
		{
			if (!string.IsNullOrEmpty(pageName))
			{
				// The suffix separates entry from exit events for the same page, e.g.
				// "FTUE_ServerConnection" becomes "FTUE_ServerConnection_In". A null or empty name
				// sends nothing.
				pageName += "_In";
				Debug.Log($"[VRMeetingTelemetryManager][SendFTUEPageIn] Page name: {pageName}");
				SendPage(pageName);
			}
		}

		/// <summary>
		/// Send an event when page in FTUE has been destroyed.
		/// </summary>
		/// <param name="pageName"> Page name in FTUE.</param>
		private void SendFTUEPageOut(string pageName)
		{
			if (!string.IsNullOrEmpty(pageName))
			{
				// Same rule as SendFTUEPageIn, with the "_Out" suffix.
				pageName += "_Out";

				Debug.Log($"[VRMeetingTelemetryManager][SendFTUEPageOut] Page name: {pageName}");
				SendPage(pageName);
			}
		}

		/// <summary>
		/// Send an event when user selects language in FTUE.
		/// </summary>
		/// <param name="langCode">Selected language code.</param>
		private void SendFTUELanguageSelection(string langCode)
		{
			// A null or empty code sends nothing.
			if (!string.IsNullOrEmpty(langCode))
			{
				Debug.Log($"[VRMeetingTelemetryManager][SendFTUELanguageSelection] Language: {langCode}");
				SendCustomEvent(actionLanguageSelection, langCode, 1, categoryUserPreference);
			}
		}

		/// <summary>
		/// Send an event when user leaves the room.
		/// </summary>
		/// <param name="standingDuration">Total time of standing poses.</param>
		/// <param name="sittingDuration">Total time of sitting poses.</param>
		private void SendAvatarPoseDuration(float standingDuration, float sittingDuration)
		{
			Debug.Log($"[VRMeetingTelemetryManager][SendAvatarPoseDuration] Total standing duration: {standingDuration}, total sitting duration: {sittingDuration}");
			// Two timings share one action and differ by label; each is converted to milliseconds
			// with truncation.
			SendTiming(categoryAvatar, (long)(standingDuration * 1000), actionSitStandDuration, labelStand);
			SendTiming(categoryAvatar, (long)(sittingDuration * 1000), actionSitStandDuration, labelSit);
		}

		/// <summary>
		/// Send an event with the user's location.
		/// </summary>
		/// <param name="cityName">User's location. Determined by the IP address.</param>
		private void SendUserLocation(string cityName)
		{
			Debug.Log($"[VRMeetingTelemetryManager][SendUserLocation] User location: {cityName}");
			// The city name is the label, under the audiences category.
			SendCustomEvent(actionLocation, cityName, 1, categoryAudiences);
		}

		/// <summary>
		/// Send an event when user cleans room.
		/// </summary>
		private void SendCleanRoom()
		{
			Debug.Log($"[VRMeetingTelemetryManager][SendCleanRoom]");
			// Counted with a value of 1.
			SendCustomEvent(actionCleanRoom, labelCleanRoom, 1, categoryCleanRoom);
		}

		/// <summary>
		/// Send an event when user uploads log.
		/// </summary>
		private void SendLogUploaded(string platform)
		{
			Debug.Log($"[VRMeetingTelemetryManager][SendLogUploaded]");
			// The upload is reported as a feedback action, with the platform without the tracking
			// suffix as its label.
			SendCustomEvent(actionSendFeedback, platform, 1, categoryLog);
		}

		/// <summary>
		/// Send an event when user open quick start guide.
		/// </summary>
		private void SendSpawnQuickStartGuide()
		{
			Debug.Log($"[VRMeetingTelemetryManager][SendSpawnQuickStartGuide]");
			// Counted with a value of 1.
			SendCustomEvent(actionOpenQuickStartGuide, labelOpenQuickStartGuide, 1, categoryQuickStartGuide);
		}

		/// <summary>
		/// Send an event when user turns on or off name card.
		/// </summary>
		/// <param name="on">True if user turns on name card.</param>
		private void SendTurnNameCard(bool on)
		{
			Debug.Log($"[VRMeetingTelemetryManager][SendTurnNameCard] On: {on}");
			// On and off share one action and differ only in their label.
			if (on)
			{
				SendCustomEvent(actionTurnOnOffNamecard, labelTurnOnNameCard, 1, categoryNameCard);
			}
			else
			{
				SendCustomEvent(actionTurnOnOffNamecard, labelTurnOffNameCard, 1, categoryNameCard);
			}
		}
	}
}
