/*
 * Builds telemetry records and hands them to inherited logging calls: each public Send method
 * opens a record with Log(category), adds string pairs through AddDataString, and ends with
 * SendAndFree. AddDataBasic adds the fields every record shares, and user-behavior and share
 * records add a second shared block. The Set methods store state in fields (first-time-user
 * status, FTUE totals, per-session stay times, location, country, room category) that later
 * records read. Start must run Init before the pause handler sends anything. SendAppStart must run
 * before any app end, pause or resume record is written.
 */
using UnityEngine;
using System;
using VRMeeting.Events.TelemetryEvents;

namespace VRMeeting.BI
{
    /// <summary>
    /// Telemetry data point tracking.
    /// </summary>
    public class VRMeetingBIManager : CommonComponent.BI.BIManager
    {
        /// <summary>
        /// Written into every record by AddDataBasic under bi_data_point_version, so a change here
        /// relabels every record sent afterwards, whatever its category.
        /// </summary>
        const string dataPointVersion = "2.4";

        /// <summary>
        /// Category keys
        /// </summary>
        const string categoryAppLifecycle = "app_lifecycle";
        const string categoryUserBehavior = "user_behavior";
        const string categoryShare = "share";
        const string categoryErrorHandling = "error_handling";
        const string categoryFtue = "ftue";
        const string categoryAvatar = "avatar";
        const string categoryAudiences = "audiences";
        const string categoryMeetingRoomData = "meeting_room_data";
        const string categoryUserPreference = "user_preference";

        /// <summary>
        /// Basic keys
        /// </summary>
        const string keyEv = "ev";
        const string keySessionId = "session_id";
        const string keyHmdType = "hmd_type";
        const string keyBIDataPointVersion = "bi_data_point_version";

        /// <summary>
        /// Advanced keys
        /// </summary>
        const string keyAppVersion = "a0";
        const string keyPublicId = "a1";
        const string keyRoomId = "a2";
        const string keyLeaveMethod = "a3";
        const string keyInputMethod = "a4";
        const string KeyReturningUser = "a5";
        const string KeyStandingPoseDuration = "a6";
        const string KeySittingPoseDuration = "a7";
        const string KeyAppLifecycleRoomType = "a8";
        const string KeyAppLifecycleStayPresentationRoomTime = "a9";
        const string KeyAppLifecycleStayGardenTime = "a10";
        const string KeyAppLifecycleStayPresentationRoomTimeASession = "a11";
        const string KeyAppLifecycleStayGardenTimeASession = "a12";
        const string KeyAppLifecycleStayLobbyTimeASession = "a13";
        const string KeyAppLifecycleRoomCategory = "a14";
        /// <summary>
        /// In share records, a3 holds a file loading time for the "File loading time" event and a
        /// sharing duration for the unshare and make-private events. The ev value in the same
        /// record tells the two apart.
        /// </summary>
        const string KeyShareLoadingTimeOrDuration = "a3";
        const string KeyShareFileType = "a4";
        const string KeyShareTableSize = "a5";
        const string KeyShare3DModelNumber = "a6";
        const string KeyShareRoomType = "a7";
        const string KeyShareRoomCategory = "a8";
        const string KeyShareContentCategory = "a9";
        const string KeyNetworkErrorHandlingCause = "a3";
        const string KeyErrorHandlingRoomType = "a4";
        const string KeyErrorHandlingRoomCategory = "a5";
        /// <summary>
        /// FTUE records use a2 for the page duration, whereas most other categories use a2 for the
        /// room id, and no FTUE sender writes a room id.
        /// </summary>
        const string KeyFtuePageDuration = "a2";
        const string KeyFtueTotalDuration = "a3";
        const string KeyFtueLanguageSelection = "a4";
        const string KeyAvatarType = "a3";
        const string KeySuitType = "a4";
        const string KeySuitColor = "a5";
        const string KeyShirtColor = "a6";
        const string KeyShirtPattern = "a7";
        const string KeyAvatarCustomizedClient = "a8";
        /// <summary>
        /// Audiences records put the city under a2 and the country under a3, so in this category a2
        /// is not the room id.
        /// </summary>
        const string KeyAudiencesUserLocation = "a2";
        const string KeyAudiencesUserCountry = "a3";
        const string KeyAudiencesUserType = "a4";
        const string KeyUserBehaviorHandId = "a3";
        const string KeyUserBehaviorEmojiType = "a4";
        const string KeyUserBehaviorNameCardOnOff = "a5";
        const string KeyUserBehaviorCalibrate = "a6";
        const string KeyUserBehaviorHostControlAction = "a7";
        const string KeyUserBehaviorHostControlActionOption = "a8";
        const string KeyUserBehaviorUpSellAction = "a9";
        const string KeyUserBehaviorRoomType = "a10";
        const string KeyUserBehaviorRoomCategory = "a11";
        const string KeyUserBehaviorUserType = "a12";
        const string KeyUserBehaviorTeleportSpotName = "a13";
        const string KeyUserBehaviorSceneName = "a14";
        const string KeyUserBehaviorMusicPlayerButtonName = "a15";
        const string KeyUserBehaviorMusicPlayerSongName = "a16";
        const string KeyUserBehaviorMusicPlayerVolume = "a17";
        const string KeyUserBehaviorMusicPlayerMuteStatus = "a18";
        const string KeyUserBehaviorTimeInSecond = "a19";
        const string KeyUserBehaviorIsUsingHandTracking = "a20";
        const string KeyUserBehaviorIsRotate = "a21";
        const string KeyMeetingRoomDataUserNumber = "a3";
        const string KeyMeetingRoomDataRoomType = "a4";
        const string KeyMeetingRoomDataRoomCategory = "a5";
        /// <summary>
        /// These four codes sit apart from the per-category numbering because AddDataBasic adds
        /// them to records of every category.
        /// </summary>
        const string KeyPaymentType = "a30";
        const string KeyLocation = "a31";
        const string KeyCountryCode = "a32";
        const string KeyVersionType = "a33";
        const string KeyUserPreferencePreviousPage = "a3";
        const string KeyUserPreferenceCurrentPage = "a4";
        const string KeyUserPreferenceIsSafeZoneEnabled = "a5";
        const string KeyUserPreferenceLaunchSettingsMenuMethod = "a6";
        const string KeyUserPreferenceSafeZoneSize = "a7";
        const string KeyUserPreferenceSafeZoneMute = "a8";
        const string KeyUserPreferenceSafeZoneHideNameplateCard = "a9";
        const string KeyUserPreferenceDialogId = "a10";
        const string KeyUserPreferenceDialogOption = "a11";


        #region EvValue
        /// <summary>
        /// Event names written under keyEv. Several are shared by more than one method, such as the
        /// 3D drawing, laser pointer and emoji names that both the direct enable methods and
        /// SendOpenToolFromSyncMenu write.
        /// </summary>
        const string evValueAppStart = "App start";
        const string evValueAppEnd = "App end";
        const string evValueAppPause = "App pause";
        const string evValueAppResume = "App resume";
        const string evValueEnterRoom = "Enter room";
        const string evValueLeaveRoom = "Leave room";
        const string evValueTeleport = "Teleport";
        const string evValueEnable3DDrawing = "Enable 3D drawing";
        const string evValueEnableLaserPointer = "Enable laser pointer";
        const string evValueCreateAnnotation = "Create annotation";
        const string evValueCreatePersonalNote = "Create personal note";
        const string evValueTakeScreenshot = "Take screenshot";
        const string evValueShareToBigScreen = "Share to big screen";
        const string evValueUnshareToBigScreen = "Unshare to big screen";
        const string evValueShare3DModel = "Share 3D model";
        const string evValueUnshare3DModel = "Unshare 3D model";
        const string evValueShareTable = "Share table";
        const string evValueUnshareTable = "Unshare table";
        const string evValueFileLoadingTime = "File loading time";
        const string evValueOpenFile = "Open file";
        const string evValueSharingDuration = "Sharing duration";
        const string evValueNetworkDisconnect = "Network disconnect";
        const string evValueVoiceDisconnect = "Voice disconnect";
        const string evValueCanNotConnectToServer = "Can not connect to server";
        const string evValueAvatarType = "Avatar type";
        const string evValueUserLocation = "Location";
        const string evValueUserType = "User";
        const string evValuePublishTeamNote = "Publish team note";
        const string evValueEnableWebBrowser = "Enable web browser";
        const string evValueEnableHostControl = "Enable host control";
        const string evValueEnableMirrorBigScreen = "Enable mirror big screen";
        const string evValueShareWebToBigScreen = "Share web to big screen";
        const string evValueUnshareWebToBigScreen = "Unshare web to big screen";
        const string evValueEnableEmoji = "Enable Emoji";
        const string evValueSendEmoji = "Send Emoji";
        const string evValueOpen3DModelInteractionMenu = "Open 3D model interaction menu";
        const string evValueCleanRoom = "Clean room";
        const string evValueSendFeedback = "Send feedback";
        const string evValueMute = "Mute";
        const string evValueUnmute = "Unmute";
        const string evValueOpenParticipantList = "Open participant list";
        const string evValueOpenQuickStartGuide = "Open quick start guide";
        const string evValueTurnOnOffNameCard = "Turn name card";
        const string evValueCalibrate = "Calibrate";
        const string evValueEnableCamera = "Enable camera";
        const string evValueEnableNote = "Enable note";
        const string evValue3DModelNum = "3D model number";
        const string evValueHostControl = "Host control";
        const string evValueClickUpSell = "Upsell";
        const string evValueAvatarCustomized = "Avatar customized";
        const string evValueRoomUserNumber = "Room user number";
        const string evValueEnableFilePanel = "Enable file panel";
        const string evValueEnableVirtualDesktop = "Enable virtual desktop";
        const string evValueEnableWhiteboard = "Enable whiteboard";
        const string evValueTeleportToSpot = "Teleport to spot";
        const string evValueMusicPlayerControl = "Music player control";
        const string evValuePlayMusicTime = "Play music time";
        const string evValueStaySpotTime = "Stay spot time";
        const string evValueEnableSyncMenu = "Enable sync menu";
        const string evValueMakeContentPublic = "Make content public";
        const string evValueMakeContentPrivate = "Make content private";
        const string evValueSafeZoneSettings = "Safe zone settings";
        const string evValueDialogDecision = "Dialog decision";
        const string evValuePage = "Page";

        // ev key
        const string keyValueQRCode = "QRCode";
        const string keyValueKeyboard = "Keyboard";
        const string keyValueDirectLink = "DirectLink";
        const string keyValueAgenda = "Agenda";
        const string keyValueUnknown = "Unknown";
        const string keyValueGeneral = "General";
        const string keyValuePersonalSpace = "PersonalSpace";
        const string keyValueReturningUser = "Returning user";
        const string keyValueNewUser = "New user";
        const string keyValueNameCardOn = "On";
        const string keyValueNameCardOff = "Off";
        const string keyValueNameCardAlwaysShow = "AlwaysShow";
        const string keyValueNameCardAutomatic = "Automatic";
        const string keyValueNameCardAlwaysHide = "AlwaysHide";
        const string keyValueNotAvailable = "N/A";
        const string keyValueAvatarCustomizedClientVR = "VR client";
        const string keyValueRegionTypeGarden = "Garden";
        const string keyValueRegionTypePresentationRoom = "Presentation room";
        const string keyValueRegionTypeLobby = "Lobby";
        const string keyValueTrue = "True";
        const string keyValueFalse = "False";
        const string keyValueVersionTypeRelease = "Release";
        const string keyValueVersionTypeTest = "Test";
        const string keyValueLaunchSettingsMenuManually = "Manually";
        const string keyValueLaunchSettingsMenuNewFeatureDialog = "New feature dialog";
        const string keyValueSafeZoneSizePersonal = "Personal";
        const string keyValueSafeZoneSizeSocial = "Social";
        #endregion

        /// <summary>
        /// A new GUID string is made once when this component is constructed and is sent with every
        /// record from this instance. Pause and resume keep the same id, and a new component
        /// instance starts a new id.
        /// </summary>
        private string sessionId = Guid.NewGuid().ToString();

        /// <summary>
        /// Set by SendFTUESessionLength and SetFtueSelectedLanguage, then read and reset only when
        /// the server-connection FTUE page-out record is sent. A zero duration or an empty language
        /// means nothing is pending, so the field is left out of that record.
        /// </summary>
        private int ftueDuration = 0;
        private string ftueSelectedLanguage;

        /// <summary>
        /// isFirstTimeUser is locked by the first SetFirstTimeUser call, and
        /// isFirstTimeUserDetected records that the call happened. Until then, user-behavior
        /// records report "Returning user" because the field starts false. isAppStartSent gates the
        /// app end, pause and resume records, and isUserTypeSent keeps SendUserType to one record
        /// per instance.
        /// </summary>
        private bool isFirstTimeUser = false;
        private bool isFirstTimeUserDetected = false;
        private bool isAppStartSent = false;
        private bool isUserTypeSent = false;

        /// <summary>
        /// Filled only by SetStayRegionTotalTimeASession and read only by SendAppEnd. If the setter
        /// never runs, app end reports "0" for all three.
        /// </summary>
        private int stayGardenRegionTotalTimeASession = 0;
        private int stayPresentationRegionTotalTimeASession = 0;
        private int stayLobbyTotalTimeASession = 0;

        /// <summary>
        /// Sent with every record through AddDataBasic. They stay "Unknown" until SetLocation or
        /// SetCountryCode is called, and SendUserLocation does not change them.
        /// </summary>
        private string currentCountryCode = "Unknown";
        private string currentLocation = "Unknown";

        /// <summary>
        /// Written into most room-related records as its enum name. It stays Unknown until
        /// SetRoomCategory is called. SendEnterRoom writes its own parameter instead of this field.
        /// </summary>
        private RoomCategory currentRoomCategory = RoomCategory.Unknown;

        /// <summary>
        /// Holds the result of Init from Start. Only OnApplicationPauseHandler checks it; the Send
        /// methods do not.
        /// </summary>
        private bool isInit = false;

        /// <summary>
        /// First argument to Init in Start, passed together with Application.persistentDataPath.
        /// </summary>
        private const string appId = "YOUR_BI_APP_ID";

        /// <summary>
        /// Cache used by the instance property. It is public and static, so code outside this class
        /// can also assign it.
        /// </summary>
        public static VRMeetingBIManager biMgr;

        /// <summary>
        /// Returns active VRMeetingBIManager instance.
        /// </summary>
        public static VRMeetingBIManager instance
        {
            get
            {
                // Unity's overloaded == treats a destroyed component as null. A cached instance
                // that has been destroyed therefore triggers a fresh scene search instead of being
                // returned.
                if (biMgr == null)
                {
                    // FindObjectOfType returns only an active object. If several exist, whichever
                    // it finds becomes the cached instance.
                    biMgr = FindObjectOfType(typeof(VRMeetingBIManager)) as VRMeetingBIManager;

                    // When nothing is found, biMgr stays null, so every later access searches
                    // again and logs this warning again. Callers then receive null.
                    if (!biMgr)
                    {
                        Debug.LogWarning("[VRMeetingBIManager] There need to be one active VRMeetingBIManager script on a GameObject in your scene.");
                    }
                }

                return biMgr;
            }
        }

        /// <summary>
        /// Start runs Init once, before the first frame. A pause that arrives before Start finds
        /// isInit false and sends nothing.
        /// </summary>
        private void Start()
        {
            isInit = Init(appId, Application.persistentDataPath);
        }

        private void OnApplicationQuit()
        {
            // Note: Different mobile OS calls different functions. See -> https://docs.unity3d.com/ScriptReference/MonoBehaviour.OnApplicationQuit.html
        }

        private void OnApplicationPause(bool pause)
        {
            // Note: Different mobile OS calls different functions. See -> https://docs.unity3d.com/ScriptReference/MonoBehaviour.OnApplicationPause.html
        }

        /// <summary>
        /// Sends app end directly without checking isInit. SendAppEnd still refuses unless app
        /// start was sent earlier.
        /// </summary>
        public void OnApplicationQuitHandler()
        {
            SendAppEnd();
        }

        /// <summary>
        /// Handles pause and resume only after Init has succeeded. Example: pauseStatus true writes
        /// an "App pause" record and then calls FlushAll; false writes only "App resume". Both
        /// records are also skipped unless SendAppStart has run.
        /// </summary>
        public void OnApplicationPauseHandler(bool pauseStatus)
        {
            if (isInit)
            {
                if (pauseStatus)
                {
                    SendAppPause();
                    // FlushAll runs only on the pause path and only after the pause record has
                    // gone through SendAndFree. Resume never flushes.
                    FlushAll();
                }
                else
                {
                    SendAppResume();
                }
            }
        }

        /// <summary>
        /// Adds the fields shared by every record, in this order: session id, data point version,
        /// headset type, app version, public id and payment type when the data manager exists, then
        /// location, country code and version type. Every Send method calls it right after setting
        /// keyEv.
        /// </summary>
        private void AddDataBasic(IntPtr log)
        {
            AddDataString(log, keySessionId, sessionId);
            AddDataString(log, keyBIDataPointVersion, dataPointVersion);

            // GetHMDType returns string.Empty when the user data chain is null, so this key is
            // always added, even before the user is known.
            AddDataString(log, keyHmdType, GetHMDType());

            // app version
            AddDataString(log, keyAppVersion, Version.GetFullVersion());

            // public id
            if (VRMeetingDataManager.instance != null)
            {
                // This is guarded only by the instance check. UsersData, Me and Profile are
                // dereferenced directly, so they must exist once the data manager does, or the
                // exception ends the Send method before SendAndFree.
                AddDataString(log, keyPublicId, VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId);

                //  paid type
                AddDataString(log, KeyPaymentType, VRMeetingDataManager.instance.UsersData.Me.UserPaidType.ToString());
            }

            // location, countryCode, version type
            AddDataString(log, KeyLocation, currentLocation);
            AddDataString(log, KeyCountryCode, currentCountryCode);
            // The version type written here is always the Release value.
            AddDataString(log, KeyVersionType, keyValueVersionTypeRelease);
        }

        /// <summary>
        /// Second shared block for user-behavior records. It writes the user type (a12) from the
        /// locked first-time-user flag and whether either hand is currently tracked (a20). It must
        /// run after AddDataBasic and before the event-specific keys, matching the pattern of every
        /// caller.
        /// </summary>
        private void AddDataBasicUserBehavior(IntPtr log)
        {
            // user type
            AddDataString(log, KeyUserBehaviorUserType, isFirstTimeUser ? keyValueNewUser : keyValueReturningUser);

            // use Hand tracking
            AddDataString(log, KeyUserBehaviorIsUsingHandTracking, IsUsingHandTracking() ? keyValueTrue : keyValueFalse);
        }

        /// <summary>
        /// Shared room block for the share records that use it: room id (a2), room type (a7) and
        /// room category (a8). It dereferences CurrentMeetingRoomData without a null check, so its
        /// callers must only run while in a meeting room.
        /// </summary>
        private void AddDataBasicShare(IntPtr log)
        {
            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyShareRoomType, GetRoomType());
            AddDataString(log, KeyShareRoomCategory, currentRoomCategory.ToString());
        }

        /// <summary>
        /// Writes the app_lifecycle "App start" record and then sets isAppStartSent. From that
        /// point on, app end, pause and resume records are allowed. Calling it twice writes two
        /// start records.
        /// </summary>
        public void SendAppStart()
        {
            Debug.Log("[VRMeetingBIManager][SendAppStart]");

            IntPtr log = Log(categoryAppLifecycle);

            AddDataString(log, keyEv, evValueAppStart);
            AddDataBasic(log);

            SendAndFree(log);

            // The flag is set only after the record has been sent. If building the record throws,
            // the flag stays false and later end, pause and resume calls send nothing.
            isAppStartSent = true; ;
        }

        /// <summary>
        /// Writes "App end" with the three per-session stay totals last stored by
        /// SetStayRegionTotalTimeASession. Without a prior app start it only logs to the console.
        /// </summary>
        public void SendAppEnd()
        {
            if (isAppStartSent)
            {
                IntPtr log = Log(categoryAppLifecycle);

                AddDataString(log, keyEv, evValueAppEnd);
                AddDataBasic(log);

                // The totals are written as plain integer text. Example:
                // SetStayRegionTotalTimeASession(300, 120, 45) makes a11 "300", a12 "120" and a13
                // "45".
                AddDataString(log, KeyAppLifecycleStayPresentationRoomTimeASession, stayPresentationRegionTotalTimeASession.ToString());

                AddDataString(log, KeyAppLifecycleStayGardenTimeASession, stayGardenRegionTotalTimeASession.ToString());

                AddDataString(log, KeyAppLifecycleStayLobbyTimeASession, stayLobbyTotalTimeASession.ToString());

                SendAndFree(log);
            }
            else
            {
                Debug.Log("[VRMeetingBIManager][SendAppEnd] Do not send app end because app start not sent.");
            }
        }

        /// <summary>
        /// The method parameter currentRoomCategory shadows the field of the same name, so a8-a14
        /// room category here comes from the argument and the stored field is neither read nor
        /// updated.
        /// </summary>
        public void SendEnterRoom(TelemetryInputRoomInfoMethodEvent.InputRoomInfoMethod method, RoomCategory currentRoomCategory)
        {
            Debug.Log("[VRMeetingBIManager][SendEnterRoom]");

            IntPtr log = Log(categoryAppLifecycle);

            AddDataString(log, keyEv, evValueEnterRoom);
            AddDataBasic(log);

            // 進入會議的方式
            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            // Maps the entry method to a fixed label under a4. Any enum value without its own
            // case, including Unknown, is reported as "Unknown", so a4 is always present.
            switch (method)
            {
                case TelemetryInputRoomInfoMethodEvent.InputRoomInfoMethod.Keyboard:
                    AddDataString(log, keyInputMethod, keyValueKeyboard);
                    break;
                case TelemetryInputRoomInfoMethodEvent.InputRoomInfoMethod.Agenda:
                    AddDataString(log, keyInputMethod, keyValueAgenda);
                    break;
                case TelemetryInputRoomInfoMethodEvent.InputRoomInfoMethod.DirectLink:
                    AddDataString(log, keyInputMethod, keyValueDirectLink);
                    break;
                case TelemetryInputRoomInfoMethodEvent.InputRoomInfoMethod.QRCode:
                    AddDataString(log, keyInputMethod, keyValueQRCode);
                    break;
                case TelemetryInputRoomInfoMethodEvent.InputRoomInfoMethod.Unknown:
                default:
                    AddDataString(log, keyInputMethod, keyValueUnknown);
                    break;
            }

            // room type
            AddDataString(log, KeyAppLifecycleRoomType, GetRoomType());
            AddDataString(log, KeyAppLifecycleRoomCategory, currentRoomCategory.ToString());

            // a5 is written only after SetFirstTimeUser has run. Otherwise the record goes out
            // without a user type and a warning is logged, which lets enter-room records from
            // before detection be told apart.
            if (isFirstTimeUserDetected)
            {
                AddDataString(log, KeyReturningUser, isFirstTimeUser ? keyValueNewUser : keyValueReturningUser);
                Debug.Log("[VRMeetingBIManager][SendEnterRoom] Send enter room with user type. " + (isFirstTimeUser ? keyValueNewUser : keyValueReturningUser));
            }
            else
            {
                Debug.LogWarning("[VRMeetingBIManager][SendEnterRoom] Send enter room without user type.");
            }

            SendAndFree(log);
        }

        /// <summary>
        /// Builds "Leave room" from the caller's values instead of stored state. The room type
        /// comes from the meetingRoomType argument rather than from GetRoomType, and the room id
        /// must still be readable from the data manager.
        /// </summary>
        public void SendLeaveRoom(string leaveMethod, int standingDuration, int sittingDuration, string meetingRoomType, int stayPresentationRoomTime, int stayGardenTime)
        {
            Debug.Log("[VRMeetingBIManager][SendLeaveRoom] Standing duration: " + standingDuration + ", sitting duration: " + sittingDuration + ", meetingRoomType: " + meetingRoomType + ", stay presentation: " + stayPresentationRoomTime + ", stay garden: " + stayGardenTime);

            IntPtr log = Log(categoryAppLifecycle);

            AddDataString(log, keyEv, evValueLeaveRoom);
            AddDataBasic(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);

            AddDataString(log, keyLeaveMethod, leaveMethod);

            // -1 marks a pose duration that was not measured, and that key is then left out.
            // Example: standing 120 and sitting -1 give a6 "120" and no a7. Any other negative
            // value is sent as is.
            if (standingDuration != -1)
            {
                AddDataString(log, KeyStandingPoseDuration, standingDuration.ToString());
            }

            if (sittingDuration != -1)
            {
                AddDataString(log, KeySittingPoseDuration, sittingDuration.ToString());
            }

            // meetingRoomType, stayPresentationRoomTime, stayGardenTime
            AddDataString(log, KeyAppLifecycleRoomType, meetingRoomType);
            AddDataString(log, KeyAppLifecycleStayPresentationRoomTime, stayPresentationRoomTime.ToString());
            AddDataString(log, KeyAppLifecycleStayGardenTime, stayGardenTime.ToString());

            SendAndFree(log);
        }

        /// <summary>
        /// Pause and resume records are written only once app start has gone out. This keeps every
        /// lifecycle sequence in the data opening with a start record.
        /// </summary>
        public void SendAppPause()
        {
            if (isAppStartSent)
            {
                Debug.Log("[VRMeetingBIManager][SendAppPause]");

                IntPtr log = Log(categoryAppLifecycle);

                AddDataString(log, keyEv, evValueAppPause);
                AddDataBasic(log);

                SendAndFree(log);
            }
        }

        public void SendAppResume()
        {
            if (isAppStartSent)
            {
                Debug.Log("[VRMeetingBIManager][SendAppResume]");

                IntPtr log = Log(categoryAppLifecycle);

                AddDataString(log, keyEv, evValueAppResume);
                AddDataBasic(log);

                SendAndFree(log);
            }
        }

        /// <summary>
        /// isRotate becomes a21 "True" or "False". This is one of the user-behavior senders that
        /// tolerate a missing room: the local named roomType holds the room id, or the lobby label
        /// when the room data chain is null.
        /// </summary>
        public void SendTeleport(bool isRotate)
        {
            Debug.Log("[VRMeetingBIManager][SendTeleport] Is rotation: " + isRotate);

            string roomType = keyValueRegionTypeLobby;
            // Each link is checked before RoomId is read, so teleporting outside a meeting room
            // still produces a record, with a2 set to "Lobby".
            if (VRMeetingDataManager.instance != null && VRMeetingDataManager.instance.SessionData != null && VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData != null)
            {
                roomType = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId;
            }

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueTeleport);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            AddDataString(log, keyRoomId, roomType);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());
            AddDataString(log, KeyUserBehaviorIsRotate, isRotate ? keyValueTrue : keyValueFalse);

            SendAndFree(log);
        }

        /// <summary>
        /// Common user-behavior pattern: ev, AddDataBasic, AddDataBasicUserBehavior, then room id
        /// (a2), room type (a10) and room category (a11). The room id is read without a fallback,
        /// so the caller must be in a meeting room.
        /// </summary>
        public void SendEnable3DDrawing()
        {
            Debug.Log("[VRMeetingBIManager][SendEnable3DDrawing]");

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueEnable3DDrawing);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        public void SendEnableLaserPointer()
        {
            Debug.Log("[VRMeetingBIManager][SendEnableLaserPointer]");

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueEnableLaserPointer);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        public void SendCreateAnnotation()
        {
            Debug.Log("[VRMeetingBIManager][SendCreateAnnotation]");

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueCreateAnnotation);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        public void SendCreatePersonalNote()
        {
            Debug.Log("[VRMeetingBIManager][SendCreatePersonalNote]");

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueCreatePersonalNote);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        public void SendTakeScreenshot()
        {
            Debug.Log("[VRMeetingBIManager][SendTakeScreenshot]");

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueTakeScreenshot);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        /// <summary>
        /// Share records skip AddDataBasicUserBehavior, so they carry no a12 user type or a20
        /// hand-tracking value. The file type and content category are written as enum names.
        /// </summary>
        public void SendShare3DModel(VRMeeting.Telemetry.TelemetryContentCategory telemetryContentCategory, VRMeeting.Events.UI.FileType fileType)
        {
            Debug.Log("[VRMeetingBIManager][SendShare3DModel] File type: " + fileType);

            IntPtr log = Log(categoryShare);

            AddDataString(log, keyEv, evValueShare3DModel);
            AddDataBasic(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyShareFileType, fileType.ToString());
            AddDataString(log, KeyShareContentCategory, telemetryContentCategory.ToString());
            AddDataString(log, KeyShareRoomType, GetRoomType());
            AddDataString(log, KeyShareRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        public void SendUnshare3DModel(int duration, VRMeeting.Telemetry.TelemetryContentCategory telemetryContentCategory, VRMeeting.Events.UI.FileType fileType)
        {
            Debug.Log("[VRMeetingBIManager][SendUnshare3DModel] Duration: " + duration + ", file type: " + fileType);

            IntPtr log = Log(categoryShare);

            AddDataString(log, keyEv, evValueUnshare3DModel);
            AddDataBasic(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            // Duration goes under the shared a3 code. In an unshare record it is read as a sharing
            // duration, while in "File loading time" records the same code carries the loading
            // time.
            AddDataString(log, KeyShareLoadingTimeOrDuration, duration.ToString());
            AddDataString(log, KeyShareFileType, fileType.ToString());
            AddDataString(log, KeyShareContentCategory, telemetryContentCategory.ToString());
            AddDataString(log, KeyShareRoomType, GetRoomType());
            AddDataString(log, KeyShareRoomCategory, currentRoomCategory.ToString());


            SendAndFree(log);
        }

        /// <summary>
        /// The table size enum name goes under a5. The matching SendUnshareTable adds the duration
        /// under a3 with the same size.
        /// </summary>
        public void SendShareTable(VRMeeting.Table.TableSize tableSize)
        {
            Debug.Log("[VRMeetingBIManager][SendShareTable] Talbe size: " + tableSize.ToString());

            IntPtr log = Log(categoryShare);

            AddDataString(log, keyEv, evValueShareTable);
            AddDataBasic(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyShareTableSize, tableSize.ToString());
            AddDataString(log, KeyShareRoomType, GetRoomType());
            AddDataString(log, KeyShareRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        public void SendUnshareTable(int duration, VRMeeting.Table.TableSize tableSize)
        {
            Debug.Log("[VRMeetingBIManager][SendUnshareTable] Duration: " + duration + ", Talbe size: " + tableSize.ToString());

            IntPtr log = Log(categoryShare);

            AddDataString(log, keyEv, evValueUnshareTable);
            AddDataBasic(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyShareLoadingTimeOrDuration, duration.ToString());
            AddDataString(log, KeyShareTableSize, tableSize.ToString());
            AddDataString(log, KeyShareRoomType, GetRoomType());
            AddDataString(log, KeyShareRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        /// <summary>
        /// Requires an active meeting room, because the room id is read directly.
        /// </summary>
        public void SendOpenFile(VRMeeting.Events.UI.FileType fileType)
        {
            Debug.Log("[VRMeetingBIManager][SendOpenFile] File type: " + fileType.ToString());

            IntPtr log = Log(categoryShare);

            AddDataString(log, keyEv, evValueOpenFile);
            AddDataBasic(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyShareFileType, fileType.ToString());
            AddDataString(log, KeyShareRoomType, GetRoomType());
            AddDataString(log, KeyShareRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        public void SendFileLoadingTime(int loadingTime, VRMeeting.Events.UI.FileType fileType)
        {
            Debug.Log("[VRMeetingBIManager][SendFileLoadingTime] Loading time: " + loadingTime + ", file type: " + fileType);

            IntPtr log = Log(categoryShare);

            AddDataString(log, keyEv, evValueFileLoadingTime);
            AddDataBasic(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyShareLoadingTimeOrDuration, loadingTime.ToString());
            AddDataString(log, KeyShareFileType, fileType.ToString());
            AddDataString(log, KeyShareRoomType, GetRoomType());
            AddDataString(log, KeyShareRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        /// <summary>
        /// Error records use a3 for the cause text and a4/a5 for room type and category. Network
        /// and voice disconnects share this key layout and differ only in ev.
        /// </summary>
        public void SendNetworkDisconnectCause(string cause)
        {
            Debug.Log("[VRMeetingBIManager][SendNetworkDisconnectCause] Cause: " + cause);

            IntPtr log = Log(categoryErrorHandling);

            AddDataString(log, keyEv, evValueNetworkDisconnect);
            AddDataBasic(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyNetworkErrorHandlingCause, cause);
            AddDataString(log, KeyErrorHandlingRoomType, GetRoomType());
            AddDataString(log, KeyErrorHandlingRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        public void SendVoiceDisconnectCause(string cause)
        {
            Debug.Log("[VRMeetingBIManager][SendVoiceDisconnectCause] Cause: " + cause);

            IntPtr log = Log(categoryErrorHandling);

            AddDataString(log, keyEv, evValueVoiceDisconnect);
            AddDataBasic(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyNetworkErrorHandlingCause, cause);
            AddDataString(log, KeyErrorHandlingRoomType, GetRoomType());
            AddDataString(log, KeyErrorHandlingRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        /// <summary>
        /// Can run before any room is joined, so the room id falls back to the lobby label when the
        /// room data chain is null.
        /// </summary>
        public void SendCanNotConnectToServerCause(string cause)
        {
            Debug.Log("[VRMeetingBIManager][SendCanNotConnectToServerCause] Cause: " + cause);

            IntPtr log = Log(categoryErrorHandling);

            AddDataString(log, keyEv, evValueCanNotConnectToServer);
            AddDataBasic(log);

            string roomType = keyValueRegionTypeLobby;
            if (VRMeetingDataManager.instance != null && VRMeetingDataManager.instance.SessionData != null && VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData != null)
            {
                roomType = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId;
            }

            AddDataString(log, keyRoomId, roomType);
            AddDataString(log, KeyNetworkErrorHandlingCause, cause);
            // The room type is written as "Unknown" here whatever GetRoomType would return. The
            // room category is still taken from the stored field.
            AddDataString(log, KeyErrorHandlingRoomType, keyValueUnknown);
            AddDataString(log, KeyErrorHandlingRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        /// <summary>
        /// Appends "_In" unless the name already ends with it, so "Welcome" and "Welcome_In" both
        /// send "Welcome_In". pageIn must not be null, because EndsWith is called on it. The page
        /// name itself is the ev value.
        /// </summary>
        public void SendFtuePageIn(string pageIn)
        {
            Debug.Log("[VRMeetingBIManager][SendFtuePageIn] Page: " + pageIn);

            if (!pageIn.EndsWith("_In"))
            {
                pageIn = pageIn + "_In";
            }

            IntPtr log = Log(categoryFtue);

            AddDataString(log, keyEv, pageIn);
            AddDataBasic(log);

            SendAndFree(log);
        }

        /// <summary>
        /// Appends "_Out" the same way, and a2 carries the page duration. The page duration is
        /// always sent; the FTUE totals are attached only to the server connection page-out.
        /// </summary>
        public void SendFtuePageOut(string pageOut, int pageDurationMs)
        {
            Debug.Log("[VRMeetingBIManager][SendFtuePageOut] Page: " + pageOut + ", page duration: " + pageDurationMs);

            if (!pageOut.EndsWith("_Out"))
            {
                pageOut = pageOut + "_Out";
            }

            IntPtr log = Log(categoryFtue);

            AddDataString(log, keyEv, pageOut);
            AddDataBasic(log);

            AddDataString(log, KeyFtuePageDuration, pageDurationMs.ToString());

            // The comparison runs after the suffix is added, so passing either
            // "FTUE_ServerConnection" or "FTUE_ServerConnection_Out" reaches this branch.
            if (pageOut == "FTUE_ServerConnection_Out")
            {
                // 總頁數播放時間
                if (ftueDuration > 0)
                {
                    AddDataString(log, KeyFtueTotalDuration, ftueDuration.ToString());

                    ftueDuration = 0;
                }

                // FTU 中使用者對象語言
                if (!string.IsNullOrEmpty(ftueSelectedLanguage))
                {
                    AddDataString(log, KeyFtueLanguageSelection, ftueSelectedLanguage);

                    // Resetting to "" makes the IsNullOrEmpty check skip a4 on any later
                    // server-connection page-out until a new language is set.
                    ftueSelectedLanguage = "";
                }
            }

            SendAndFree(log);
        }

        /// <summary>
        /// Only stores the total, and nothing is sent here. The value waits until the
        /// server-connection page-out record picks it up. A later call before that overwrites it.
        /// </summary>
        public void SendFTUESessionLength(int totalDurationMs)
        {
            Debug.Log("[VRMeetingBIManager][SendFTUESessionLength] FTUE duration: " + totalDurationMs);

            ftueDuration = totalDurationMs;
        }

        /// <summary>
        /// Stores the language code for the next server-connection page-out. A null or empty code
        /// leaves a4 out of that record.
        /// </summary>
        public void SetFtueSelectedLanguage(string langCode)
        {
            Debug.Log("[VRMeetingBIManager][SetFtueSelectedLanguage] Language code: " + langCode);

            ftueSelectedLanguage = langCode;
        }

        public void SendAvatarData(string avatarType, string suitType, string suitColor, string shirtColor, string shirtPattern)
        {
        }

        /// <summary>
        /// Audiences record carrying the city in a2 and the country in a3. It does not touch
        /// currentLocation or currentCountryCode, which AddDataBasic sends, so use SetLocation and
        /// SetCountryCode to change those.
        /// </summary>
        public void SendUserLocation(string countryCode, string cityName)
        {
            Debug.Log("[VRMeetingBIManager][SendUserLocation] Country: " + countryCode + ", Location: " + cityName);

            IntPtr log = Log(categoryAudiences);

            AddDataString(log, keyEv, evValueUserLocation);
            AddDataBasic(log);

            AddDataString(log, KeyAudiencesUserLocation, cityName);
            AddDataString(log, KeyAudiencesUserCountry, countryCode);

            SendAndFree(log);
        }

        /// <summary>
        /// Returns the headset device enum name of the local user, or string.Empty when the data
        /// manager, users data or local user is not available yet.
        /// </summary>
        private string GetHMDType()
        {
            if (VRMeetingDataManager.instance != null && VRMeetingDataManager.instance.UsersData != null && VRMeetingDataManager.instance.UsersData.Me != null)
            {
                return VRMeetingDataManager.instance.UsersData.Me.HeadSetDevice.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Only the first call takes effect. Example: SetFirstTimeUser(true) followed by
        /// SetFirstTimeUser(false) still reports "New user" in every later record.
        /// </summary>
        public void SetFirstTimeUser(bool isFTU)
        {
            Debug.Log("[VRMeetingBIManager][SetFirstTimeUser]");
            if (!isFirstTimeUserDetected)
            {
                isFirstTimeUser = isFTU;
                isFirstTimeUserDetected = true;
            }
        }

        /// <summary>
        /// Sends one audiences "User" record per instance; later calls do nothing. The parameter
        /// shadows the field, so this value is written only to a4 and does not change what other
        /// records report.
        /// </summary>
        public void SendUserType(bool isFirstTimeUser)
        {
            if (!isUserTypeSent)
            {
                Debug.Log("[VRMeetingBIManager][SendUserType] First time user: " + isFirstTimeUser);

                IntPtr log = Log(categoryAudiences);

                AddDataString(log, keyEv, evValueUserType);
                AddDataBasic(log);

                AddDataString(log, KeyAudiencesUserType, isFirstTimeUser ? keyValueNewUser : keyValueReturningUser);

                SendAndFree(log);

                isUserTypeSent = true;
            }
        }

        /// <summary>
        /// The bigScreenName argument appears only in the record's pattern as unused data; the
        /// record itself uses the standard user-behavior layout and needs an active meeting room.
        /// </summary>
        public void SendMirrorBigScreen(string bigScreenName)
        {
            Debug.Log("[VRMeetingBIManager][SendMirrorBigScreen]");

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueEnableMirrorBigScreen);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        public void SendPublishTeamNoteCount()
        {
            Debug.Log("[VRMeetingBIManager][SendPublishTeamNoteCount]");

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValuePublishTeamNote);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        public void SendEnableHostControl()
        {
            Debug.Log("[VRMeetingBIManager][SendEnableHostControl]");

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueEnableHostControl);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }
        public void SendEnableWebBrowser()
        {
            Debug.Log("[VRMeetingBIManager][SendEnableWebBrowser]");

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueEnableWebBrowser);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        public void SendOpenFilePanel()
        {
            Debug.Log("[VRMeetingBIManager][SendOpenFilePanel]");

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueEnableFilePanel);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());
            SendAndFree(log);
        }

        public void SendOpenVirtualDesktop()
        {
            Debug.Log("[VRMeetingBIManager][SendOpenVirtualDesktop]");
            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueEnableVirtualDesktop);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());
            SendAndFree(log);
        }

        public void SendOpenWhiteboard()
        {
            Debug.Log("[VRMeetingBIManager][SendOpenWhiteboard]");
            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueEnableWhiteboard);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        /// <summary>
        /// Records a web sharing duration under the "Unshare web to big screen" event name, with
        /// the duration in a3 and the standard share room fields.
        /// </summary>
        public void SendWebSharingDuration(int duration)
        {
            Debug.Log("[VRMeetingBIManager][SendWebSharingDuration] Duration: " + duration);

            IntPtr log = Log(categoryShare);

            AddDataString(log, keyEv, evValueUnshareWebToBigScreen);
            AddDataBasic(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyShareLoadingTimeOrDuration, duration.ToString());
            AddDataString(log, KeyShareRoomType, GetRoomType());
            AddDataString(log, KeyShareRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        /// <summary>
        /// handId is written as given under a3; no check is made on its content.
        /// </summary>
        public void SendEnableEmoji(string handId)
        {
            Debug.Log("[VRMeetingBIManager][SendEnableEmoji] " + handId);

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueEnableEmoji);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyUserBehaviorHandId, handId);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        /// <summary>
        /// The emoji string goes under a4 as given, next to the standard room fields.
        /// </summary>
        public void SendSendEmoji(string emoji)
        {
            Debug.Log("[VRMeetingBIManager][SendSendEmoji] " + emoji);

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueSendEmoji);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyUserBehaviorEmojiType, emoji);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        public void Send3DModelOpenInteractionMenu()
        {
            Debug.Log("[VRMeetingBIManager][Send3DModelOpenInteractionMenu]");

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueOpen3DModelInteractionMenu);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        public void SendCleanRoom()
        {
            Debug.Log("[VRMeetingBIManager][SendCleanRoom]");

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueCleanRoom);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        /// <summary>
        /// Sends the "Send feedback" event. It works inside or outside a room: the room id falls
        /// back to the lobby label when the room data chain is null.
        /// </summary>
        public void SendLogUploaded()
        {
            Debug.Log("[VRMeetingBIManager][SendLogUploaded]");

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueSendFeedback);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            string roomType = keyValueRegionTypeLobby;
            if (VRMeetingDataManager.instance != null && VRMeetingDataManager.instance.SessionData != null && VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData != null)
            {
                roomType = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId;
            }

            AddDataString(log, keyRoomId, roomType);
            // When the fallback was used, the room type is reported as "Unknown" rather than
            // whatever GetRoomType would return. The test compares text, so any room id equal to
            // the lobby label takes this branch too.
            if (roomType == keyValueRegionTypeLobby)
            {
                AddDataString(log, KeyUserBehaviorRoomType, keyValueUnknown);
            }
            else
            {
                AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            }

            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        /// <summary>
        /// Mute and unmute share this layout and tolerate a missing room, so a2 becomes "Lobby"
        /// when muting outside a meeting room.
        /// </summary>
        public void SendMute()
        {
            Debug.Log("[VRMeetingBIManager][SendMute]");

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueMute);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            string roomType = keyValueRegionTypeLobby;
            if (VRMeetingDataManager.instance != null && VRMeetingDataManager.instance.SessionData != null && VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData != null)
            {
                roomType = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId;
            }

            AddDataString(log, keyRoomId, roomType);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        public void SendUnmute()
        {
            Debug.Log("[VRMeetingBIManager][SendUnmute]");

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueUnmute);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            string roomType = keyValueRegionTypeLobby;
            if (VRMeetingDataManager.instance != null && VRMeetingDataManager.instance.SessionData != null && VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData != null)
            {
                roomType = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId;
            }

            AddDataString(log, keyRoomId, roomType);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        public void SendOpenParticipantList()
        {
            Debug.Log("[VRMeetingBIManager][SendOpenParticipantList]");

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueOpenParticipantList);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        public void SendSpawnQuickStartGuide()
        {
            Debug.Log("[VRMeetingBIManager][SendSpawnQuickStartGuide]");

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueOpenQuickStartGuide);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        /// <summary>
        /// Records the name card visibility mode under a5 with fixed labels.
        /// </summary>
        public void SendTurnNameCard(VRMeeting.Menu.NameCardController.VisibilityMode visibilityMode)
        {
            Debug.Log("[VRMeetingBIManager][SendTurnNameCard] " + visibilityMode);

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueTurnOnOffNameCard);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            string roomType = keyValueRegionTypeLobby;
            if (VRMeetingDataManager.instance != null && VRMeetingDataManager.instance.SessionData != null && VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData != null)
            {
                roomType = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId;
            }

            AddDataString(log, keyRoomId, roomType);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());

            // Only the three listed modes write a5. Any other enum value sends the record without
            // a5 and without an error.
            switch (visibilityMode)
            {
                case VRMeeting.Menu.NameCardController.VisibilityMode.AlwaysShow:
                    AddDataString(log, KeyUserBehaviorNameCardOnOff, keyValueNameCardAlwaysShow);
                    break;
                case VRMeeting.Menu.NameCardController.VisibilityMode.Automatic:
                    AddDataString(log, KeyUserBehaviorNameCardOnOff, keyValueNameCardAutomatic);
                    break;
                case VRMeeting.Menu.NameCardController.VisibilityMode.AlwaysHide:
                    AddDataString(log, KeyUserBehaviorNameCardOnOff, keyValueNameCardAlwaysHide);
                    break;
            }

            SendAndFree(log);
        }

        /// <summary>
        /// The action text goes under a6 as given. Like the other lobby-tolerant senders, it falls
        /// back to the lobby label for the room id.
        /// </summary>
        public void SendCalibrationAction(string action)
        {
            Debug.Log("[VRMeetingBIManager][SendCalibrationAction] Action: " + action);

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueCalibrate);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            string roomType = keyValueRegionTypeLobby;
            if (VRMeetingDataManager.instance != null && VRMeetingDataManager.instance.SessionData != null && VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData != null)
            {
                roomType = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId;
            }

            AddDataString(log, keyRoomId, roomType);
            AddDataString(log, KeyUserBehaviorCalibrate, action);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        /// <summary>
        /// Sends the combined count, not the two parts. Example: 2 local and 3 remote models give
        /// a6 "5".
        /// </summary>
        public void Send3DModelNumber(int localUserModelNumber, int OtherUserModelNumber)
        {
            Debug.Log("[VRMeetingBIManager][Send3DModelNumber] local user model number: " + localUserModelNumber + ", other user model number: " + OtherUserModelNumber);

            IntPtr log = Log(categoryShare);

            AddDataString(log, keyEv, evValue3DModelNum);
            AddDataBasic(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyShare3DModelNumber, (localUserModelNumber + OtherUserModelNumber).ToString());
            AddDataString(log, KeyShareRoomType, GetRoomType());
            AddDataString(log, KeyShareRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        public void SendHostControl(string hostControlAction, string hostControlActionOption)
        {
            // A null or empty option is replaced before logging and sending, so a8 is always
            // present and reads "N/A" when no option applies.
            if (string.IsNullOrEmpty(hostControlActionOption))
            {
                hostControlActionOption = keyValueNotAvailable;
            }

            Debug.Log("[VRMeetingBIManager][SendHostControl] Action: " + hostControlAction + ", option: " + hostControlActionOption);

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueHostControl);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyUserBehaviorHostControlAction, hostControlAction);
            AddDataString(log, KeyUserBehaviorHostControlActionOption, hostControlActionOption);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        /// <summary>
        /// The upsell action text goes under a9, and the room id falls back to the lobby label
        /// outside a meeting room.
        /// </summary>
        public void SendUpSellClicked(string action)
        {
            Debug.Log("[VRMeetingBIManager][SendUpSellClicked]");

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueClickUpSell);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            string roomType = keyValueRegionTypeLobby;
            if (VRMeetingDataManager.instance != null && VRMeetingDataManager.instance.SessionData != null && VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData != null)
            {
                roomType = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId;
            }

            AddDataString(log, keyRoomId, roomType);
            AddDataString(log, KeyUserBehaviorUpSellAction, action);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        /// <summary>
        /// Avatar record that always labels the client as the VR client under a8. It has no room
        /// fields, so it can be sent anywhere.
        /// </summary>
        public void SendAvatarCustomized()
        {
            Debug.Log("[VRMeetingBIManager][SendAvatarCustomized]");
            IntPtr log = Log(categoryAvatar);

            AddDataString(log, keyEv, evValueAvatarCustomized);
            AddDataBasic(log);

            AddDataString(log, KeyAvatarCustomizedClient, keyValueAvatarCustomizedClientVR);

            SendAndFree(log);
        }

        /// <summary>
        /// Meeting-room-data record with the user count under a3 and room type and category under
        /// a4/a5. It falls back to the lobby label when no room data exists.
        /// </summary>
        public void SendRoomUserNumber(int userNumber)
        {
            Debug.Log("[VRMeetingBIManager][SendRoomUserNumber] User number: " + userNumber);

            IntPtr log = Log(categoryMeetingRoomData);

            AddDataString(log, keyEv, evValueRoomUserNumber);
            AddDataBasic(log);

            string roomType = keyValueRegionTypeLobby;
            if (VRMeetingDataManager.instance != null && VRMeetingDataManager.instance.SessionData != null && VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData != null)
            {
                roomType = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId;
            }

            AddDataString(log, keyRoomId, roomType);
            AddDataString(log, KeyMeetingRoomDataUserNumber, userNumber.ToString());
            AddDataString(log, KeyMeetingRoomDataRoomType, GetRoomType());
            AddDataString(log, KeyMeetingRoomDataRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        /// <summary>
        /// Maps the tool to the same ev strings the direct enable methods use, so this record
        /// differs from those only by the event path that called it.
        /// </summary>
        public void SendOpenToolFromSyncMenu(TelemetryOpenToolFromSyncMenuEvent.ToolName toolName)
        {
            Debug.Log("[VRMeetingBIManager][SendOpenToolFromSyncMenu] " + toolName.ToString());
            string eventValue = "";

            switch (toolName)
            {
                case TelemetryOpenToolFromSyncMenuEvent.ToolName.Camera:
                    eventValue = evValueEnableCamera;
                    break;
                case TelemetryOpenToolFromSyncMenuEvent.ToolName.DrawingPen:
                    eventValue = evValueEnable3DDrawing;
                    break;
                case TelemetryOpenToolFromSyncMenuEvent.ToolName.Emoji:
                    eventValue = evValueEnableEmoji;
                    break;
                case TelemetryOpenToolFromSyncMenuEvent.ToolName.LaserPen:
                    eventValue = evValueEnableLaserPointer;
                    break;
                case TelemetryOpenToolFromSyncMenuEvent.ToolName.Note:
                    eventValue = evValueEnableNote;
                    break;
                // An unmapped tool returns before Log is called, so no record is opened and
                // nothing needs releasing.
                default:
                    Debug.LogError("[VRMeetingBIManager][SendOpenToolFromSyncMenu] Unknown tool.");
                    return;
            }

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, eventValue);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        public void SendTeleportToSpot(string teleportSpotName, string sceneName)
        {
            Debug.Log("[VRMeetingBIManager][SendTeleportToSpot] " + teleportSpotName + " " + sceneName);

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueTeleportToSpot);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());
            AddDataString(log, KeyUserBehaviorTeleportSpotName, teleportSpotName);
            AddDataString(log, KeyUserBehaviorSceneName, sceneName);

            SendAndFree(log);
        }

        /// <summary>
        /// Music control values are all passed and stored as strings. Volume and mute status are
        /// not converted, so they appear in the data exactly as the caller formats them.
        /// </summary>
        public void SendMusicPlayerControl(string teleportSpotName, string sceneName, string buttonName, string songName, string volume, string muteStatus, string controlPanelName)
        {
            Debug.Log(string.Format("[VRMeetingBIManager][SendMusicPlayerControl] {0} {1} {2} {3} {4} {5} {6}", teleportSpotName, sceneName, buttonName, songName, volume, muteStatus, controlPanelName));

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueMusicPlayerControl);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());
            AddDataString(log, KeyUserBehaviorTeleportSpotName, teleportSpotName);
            AddDataString(log, KeyUserBehaviorSceneName, sceneName);
            AddDataString(log, KeyUserBehaviorMusicPlayerButtonName, buttonName);
            AddDataString(log, KeyUserBehaviorMusicPlayerSongName, songName);
            AddDataString(log, KeyUserBehaviorMusicPlayerVolume, volume);
            AddDataString(log, KeyUserBehaviorMusicPlayerMuteStatus, muteStatus);

            SendAndFree(log);
        }

        /// <summary>
        /// Writes a12 user type itself instead of calling AddDataBasicUserBehavior, so this record
        /// carries no a20 hand-tracking value. The time goes under a19 as integer text.
        /// </summary>
        public void SendStayTeleportSpotTime(string teleportSpotName, string sceneName, int time)
        {
            Debug.Log(string.Format("[VRMeetingBIManager][SendStayTeleportSpotTime] {0} {1} {2}", teleportSpotName, sceneName, time));

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueStaySpotTime);
            AddDataBasic(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());
            AddDataString(log, KeyUserBehaviorUserType, isFirstTimeUser ? keyValueNewUser : keyValueReturningUser);
            AddDataString(log, KeyUserBehaviorTeleportSpotName, teleportSpotName);
            AddDataString(log, KeyUserBehaviorSceneName, sceneName);
            AddDataString(log, KeyUserBehaviorTimeInSecond, time.ToString());

            SendAndFree(log);
        }

        /// <summary>
        /// Same layout as the spot-time record, with the music name stored under the song-name key
        /// a16 and the time under a19.
        /// </summary>
        public void SendPlayMusicTime(string musicName, string sceneName, int time)
        {
            Debug.Log(string.Format("[VRMeetingBIManager][SendPlayMusicTime] {0} {1} {2}", musicName, sceneName, time));

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValuePlayMusicTime);
            AddDataBasic(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());
            AddDataString(log, KeyUserBehaviorUserType, isFirstTimeUser ? keyValueNewUser : keyValueReturningUser);
            AddDataString(log, KeyUserBehaviorMusicPlayerSongName, musicName);
            AddDataString(log, KeyUserBehaviorSceneName, sceneName);
            AddDataString(log, KeyUserBehaviorTimeInSecond, time.ToString());

            SendAndFree(log);
        }

        public void SendEnableSyncMenu()
        {
            Debug.Log("[VRMeetingBIManager][SendEnableSyncMenu]");

            IntPtr log = Log(categoryUserBehavior);

            AddDataString(log, keyEv, evValueEnableSyncMenu);
            AddDataBasic(log);
            AddDataBasicUserBehavior(log);

            AddDataString(log, keyRoomId, VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId);
            AddDataString(log, KeyUserBehaviorRoomType, GetRoomType());
            AddDataString(log, KeyUserBehaviorRoomCategory, currentRoomCategory.ToString());

            SendAndFree(log);
        }

        /// <summary>
        /// Uses AddDataBasicShare for room id, type and category. File type and content category
        /// come in as strings and are written unchanged.
        /// </summary>
        public void SendShareToBigScreen(string fileType, string contentCategory)
        {
            Debug.Log("[VRMeetingBIManager][SendShareToBigScreen] " + contentCategory);

            IntPtr log = Log(categoryShare);

            AddDataString(log, keyEv, evValueShareToBigScreen);
            AddDataBasic(log);

            AddDataBasicShare(log);

            AddDataString(log, KeyShareFileType, fileType);
            AddDataString(log, KeyShareContentCategory, contentCategory);

            SendAndFree(log);
        }

        /// <summary>
        /// durationMS goes under the shared a3 code, which unshare records read as a sharing
        /// duration.
        /// </summary>
        public void SendUnshareToBigScreen(string fileType, string contentCategory, int durationMS)
        {
            Debug.Log("[VRMeetingBIManager][SendUnShareToBigScreen] " + contentCategory);

            IntPtr log = Log(categoryShare);

            AddDataString(log, keyEv, evValueUnshareToBigScreen);
            AddDataBasic(log);

            AddDataBasicShare(log);

            AddDataString(log, KeyShareLoadingTimeOrDuration, durationMS.ToString());
            AddDataString(log, KeyShareFileType, fileType);
            AddDataString(log, KeyShareContentCategory, contentCategory);
            SendAndFree(log);
        }

        public void SendMakeContentPublic(string fileType, string contentCategory)
        {
            Debug.Log("[VRMeetingBIManager][SendMakeContentPublic] " + contentCategory);

            IntPtr log = Log(categoryShare);

            AddDataString(log, keyEv, evValueMakeContentPublic);
            AddDataBasic(log);

            AddDataBasicShare(log);

            AddDataString(log, KeyShareFileType, fileType);
            AddDataString(log, KeyShareContentCategory, contentCategory);

            SendAndFree(log);
        }

        /// <summary>
        /// Mirrors the unshare record: the duration in a3, then the file type and content category
        /// as given.
        /// </summary>
        public void SendMakeContentPrivate(string fileType, string contentCategory, int duration)
        {
            Debug.Log("[VRMeetingBIManager][SendMakeContentPrivate] " + contentCategory);

            IntPtr log = Log(categoryShare);

            AddDataString(log, keyEv, evValueMakeContentPrivate);
            AddDataBasic(log);

            AddDataBasicShare(log);

            AddDataString(log, KeyShareLoadingTimeOrDuration, duration.ToString());
            AddDataString(log, KeyShareFileType, fileType);
            AddDataString(log, KeyShareContentCategory, contentCategory);

            SendAndFree(log);
        }

        /// <summary>
        /// User-preference record of the safe zone settings. The room id falls back to the lobby
        /// label outside a meeting room, and each boolean is written as "True"/"False" text.
        /// </summary>
        public void SendSafeZoneSettings(bool isEnableSafeZone, VRMeeting.Menu.LaunchSettingsMenuMethod launchSettingsMenuMethod, VRMeeting.SavedData.SafeZoneSizeType safeZoneSize, bool isMute, bool hideNameplateCard)
        {
            Debug.Log(string.Format("[VRMeetingBIManager][SendSafeZoneSettings] {0} {1} {2} {3} {4}", isEnableSafeZone, launchSettingsMenuMethod, safeZoneSize, isMute, hideNameplateCard));

            IntPtr log = Log(categoryUserPreference);

            AddDataString(log, keyEv, evValueSafeZoneSettings);
            AddDataBasic(log);

            string roomType = keyValueRegionTypeLobby;
            if (VRMeetingDataManager.instance != null && VRMeetingDataManager.instance.SessionData != null && VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData != null)
            {
                roomType = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId;
            }

            AddDataString(log, keyRoomId, roomType);

            AddDataString(log, KeyUserPreferenceIsSafeZoneEnabled, isEnableSafeZone ? keyValueTrue : keyValueFalse);

            // Known launch methods get fixed labels, and any other value is sent as its enum name,
            // so a6 is always present.
            switch (launchSettingsMenuMethod)
            {
                case VRMeeting.Menu.LaunchSettingsMenuMethod.Manually:
                    AddDataString(log, KeyUserPreferenceLaunchSettingsMenuMethod, keyValueLaunchSettingsMenuManually);
                    break;
                case VRMeeting.Menu.LaunchSettingsMenuMethod.NewFeatureDialog:
                    AddDataString(log, KeyUserPreferenceLaunchSettingsMenuMethod, keyValueLaunchSettingsMenuNewFeatureDialog);
                    break;
                default:
                    AddDataString(log, KeyUserPreferenceLaunchSettingsMenuMethod, launchSettingsMenuMethod.ToString());
                    break;
            }

            // Same rule for the zone size: Personal and Social get fixed labels, and any other
            // value falls back to its enum name under a7.
            switch (safeZoneSize)
            {
                case VRMeeting.SavedData.SafeZoneSizeType.Personal:
                    AddDataString(log, KeyUserPreferenceSafeZoneSize, keyValueSafeZoneSizePersonal);
                    break;
                case VRMeeting.SavedData.SafeZoneSizeType.Social:
                    AddDataString(log, KeyUserPreferenceSafeZoneSize, keyValueSafeZoneSizeSocial);
                    break;
                default:
                    AddDataString(log, KeyUserPreferenceSafeZoneSize, safeZoneSize.ToString());
                    break;
            }

            AddDataString(log, KeyUserPreferenceSafeZoneMute, isMute ? keyValueTrue : keyValueFalse);

            AddDataString(log, KeyUserPreferenceSafeZoneHideNameplateCard, hideNameplateCard ? keyValueTrue : keyValueFalse);

            SendAndFree(log);
        }

        /// <summary>
        /// Records a page transition as two names under a3 (previous) and a4 (current). No check is
        /// made that they differ or are non-empty.
        /// </summary>
        public void SendFunnelPage(string previousPageName, string currentPageName)
        {
            Debug.Log("[VRMeetingBIManager][SendFunnelPage] " + previousPageName + " " + currentPageName);

            IntPtr log = Log(categoryUserPreference);

            AddDataString(log, keyEv, evValuePage);
            AddDataBasic(log);

            string roomType = keyValueRegionTypeLobby;
            if (VRMeetingDataManager.instance != null && VRMeetingDataManager.instance.SessionData != null && VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData != null)
            {
                roomType = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId;
            }

            AddDataString(log, keyRoomId, roomType);

            AddDataString(log, KeyUserPreferencePreviousPage, previousPageName);
            AddDataString(log, KeyUserPreferenceCurrentPage, currentPageName);

            SendAndFree(log);
        }

        /// <summary>
        /// The chosen option is reduced to "True"/"False" under a11 alongside the dialog id in a10.
        /// </summary>
        public void SendDialogDecision(string dialogId, bool isSelectOptionTrue)
        {
            Debug.Log(string.Format("[VRMeetingBIManager][SendDialogDecision] {0} {1}",dialogId, isSelectOptionTrue));

            IntPtr log = Log(categoryUserPreference);

            AddDataString(log, keyEv, evValueDialogDecision);
            AddDataBasic(log);

            string roomType = keyValueRegionTypeLobby;
            if (VRMeetingDataManager.instance != null && VRMeetingDataManager.instance.SessionData != null && VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData != null)
            {
                roomType = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId;
            }

            AddDataString(log, keyRoomId, roomType);

            AddDataString(log, KeyUserPreferenceDialogId, dialogId);
            AddDataString(log, KeyUserPreferenceDialogOption, isSelectOptionTrue ? keyValueTrue : keyValueFalse);

            SendAndFree(log);
        }

        /// <summary>
        /// Overwrites all three totals at once. SendAppEnd reads them, so the last call before
        /// quitting decides what app end reports.
        /// </summary>
        public void SetStayRegionTotalTimeASession(int stayPresentationTime, int stayGardenTime, int stayLobbyTime)
        {
            stayPresentationRegionTotalTimeASession = stayPresentationTime;
            stayGardenRegionTotalTimeASession = stayGardenTime;
            stayLobbyTotalTimeASession = stayLobbyTime;
        }

        /// <summary>
        /// Affects every record built after the call, because AddDataBasic reads this field each
        /// time.
        /// </summary>
        public void SetCountryCode(string countryCode)
        {
            currentCountryCode = countryCode;
        }

        public void SetLocation(string location)
        {
            currentLocation = location;
        }

        /// <summary>
        /// Updates the category that later room-related records read. SendEnterRoom takes its own
        /// argument instead.
        /// </summary>
        public void SetRoomCategory(RoomCategory roomCategory)
        {
            currentRoomCategory = roomCategory;
        }

        private string GetRoomType()
        {
            // The room type comes from the custom scene of the current file room data. When any
            // link is null or the scene text is empty, it falls back to "Unknown".
            if (VRMeetingDataManager.instance != null && VRMeetingDataManager.instance.SessionData != null && VRMeetingDataManager.instance.SessionData.CurrentFileRoomData != null && !string.IsNullOrEmpty(VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.customScene))
            {
                return VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.customScene;
            }
            else
            {
                return keyValueUnknown;
            }
        }

        /// <summary>
        /// True when either hand is detected, checking the right hand first.
        /// HandTrackingSystem.instance is dereferenced directly, so it must exist whenever a
        /// user-behavior record is built.
        /// </summary>
        private bool IsUsingHandTracking()
        {
            if (CommonComponent.HandTracking.HandTrackingSystem.instance.RightHandManager != null && CommonComponent.HandTracking.HandTrackingSystem.instance.RightHandManager.IsHandDetected)
            {
                return true;
            }

            if (CommonComponent.HandTracking.HandTrackingSystem.instance.LeftHandManager != null && CommonComponent.HandTracking.HandTrackingSystem.instance.LeftHandManager.IsHandDetected)
            {
                return true;
            }

            return false;
        }
    }
}
