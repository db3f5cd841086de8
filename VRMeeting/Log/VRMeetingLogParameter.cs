/*
 * Supplies the log manager with the values that name, locate and upload logs. Device and user
 * details are missing at startup, so Init polls InitDeviceAndUserInfo every 0.1 s until the
 * headset, a controller and the signed-in user's name are all known. It then marks itself ready
 * and raises the change callback. The room identity is recomputed on each state change.
 * CreateParameters and both GetWindowsCommandLineArgs overloads turn these values into a server
 * destination path and a quoted command line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using VRMeeting.Events.AppEvents;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Multiplayer;

namespace VRMeeting.Log
{
    public class VRMeetingLogParameter : CommonComponent.LogManager.ILogParameter
    {
        private string userIdentity;
        private string roomIdentity;

        private string sessionStartTime;
        private string sessionStartDate;
        private string headDevice;

        private bool isReady;

        /// <summary>
        /// Room identities for when not in a room: "Lobby" once a user name exists, "Sign in"
        /// before that.
        /// </summary>
        private const string roomIdentityLobby = "Lobby";
        private const string roomIdentityBeforeViveport = "Sign in";
        /// <summary>
        /// These defaults hold until InitDeviceAndUserInfo succeeds. The session time and date are
        /// taken once here, and they name the server folder for every upload in this run.
        /// </summary>
        void Awake()
        {
            appName = "Sync";
            platform = "Unknown";

            userIdentity = "Anonymous";
            roomIdentity = roomIdentityBeforeViveport;

            // Hyphens instead of colons keep the time usable in a folder name on Windows.
            sessionStartTime = DateTime.Now.ToString("HH-mm-ss");
            sessionStartDate = DateTime.Now.ToString("yyyy-MM-dd");
        }

        void OnEnable()
        {
            CommonComponent.EventBus.StartListeningEvent<PlayerJoinedRoomEvent>(OnPlayerJoinedRoom);
            CommonComponent.EventBus.StartListeningEvent<PlayerLeftRoomEvent>(OnPlayerLeftRoom);
            CommonComponent.EventBus.StartListeningEvent<StateToChangeEvent>(OnStateToChange);
        }

        void OnDisable()
        {
            CommonComponent.EventBus.StopListeningEvent<PlayerJoinedRoomEvent>(OnPlayerJoinedRoom);
            CommonComponent.EventBus.StopListeningEvent<PlayerLeftRoomEvent>(OnPlayerLeftRoom);
            CommonComponent.EventBus.StopListeningEvent<StateToChangeEvent>(OnStateToChange);

            // Stops the polling that Init started.
            CancelInvoke("InitDeviceAndUserInfo");
        }

        public override void Init()
        {
            // A first attempt runs at once. Polling starts only if that attempt cannot finish; it
            // retries every 0.1 s with no delay and cancels itself on success.
            InitDeviceAndUserInfo();
            if (!IsReady())
            {
                InvokeRepeating("InitDeviceAndUserInfo", 0f, 0.1f);
            }
        }

        private void InitDeviceAndUserInfo()
        {
            // Once ready, later calls from polling or from CreateParameters change nothing.
            if (IsReady())
            {
                return;
            }
            #region Platform Device
            if (CommonComponent.VRSystem.instance != null)
            {
                // headDevice is cached after the first valid reading, so retries that are waiting
                // for a controller do not read the headset again. An empty value or "NotDefined"
                // means no headset is known yet, and the attempt ends.
                if (string.IsNullOrEmpty(headDevice))
                {
                    string tempHeadDevice = CommonComponent.VRSystem.instance.CurrentHeadSetDevice.ToString();
                    if (string.IsNullOrEmpty(tempHeadDevice) || tempHeadDevice.Equals("NotDefined"))
                    {
                        return;
                    }
                    else
                    {
                        platform = headDevice = tempHeadDevice;
                    }
                }

                // Headset names that already contain "Dof" get no suffix. Otherwise the right
                // controller's tracking type is used first, then the left's, giving for example
                // "<headset>_6Dof". Because the suffix itself contains "Dof", a retry after a
                // failed user lookup never appends it twice.
                if (!platform.Contains("Dof"))
                {
                    string tempControlDevice;

                    if (CommonComponent.VRSystem.instance.RightControllerManager != null && CommonComponent.VRSystem.instance.RightControllerManager.IsReady())
                    {
                        tempControlDevice = "_" + (CommonComponent.VRSystem.instance.RightControllerManager.TrackingType() == CommonComponent.ControllerTrackingType.Tracking6Dof ? "6Dof" : "3Dof");
                    }
                    else if (CommonComponent.VRSystem.instance.LeftControllerManager != null && CommonComponent.VRSystem.instance.LeftControllerManager.IsReady())
                    {
                        tempControlDevice = "_" + (CommonComponent.VRSystem.instance.LeftControllerManager.TrackingType() == CommonComponent.ControllerTrackingType.Tracking6Dof ? "6Dof" : "3Dof");
                    }
                    else
                    {
                        // Wait for left / right controller ready
                        return;
                    }

                    platform += tempControlDevice;
                }
            }
            else
            {
                // Wait for vr system ready
                return;
            }
            #endregion

            #region User Identity
            // Any link in this chain may be missing before sign-in. An exception or an empty name
            // ends this attempt, and polling continues.
            string userName = "";
            try
            {
                userName = VRMeetingDataManager.instance.UsersData.Me.Profile.Name;
            }
            catch (Exception e)
            {
                Debug.LogWarning($"[VRMeetingLogParameter][InitDeviceAndUserInfo] Failed to get user user identity. {e.Message}");
                return;
            }
            if (string.IsNullOrEmpty(userName))
            {
                return;
            }
            // Only the name's MD5 hex digest is kept, so logs and server paths carry a
            // 32-character code instead of the name.
            userIdentity = GetHashString(userName);
            #endregion

            // The ready flag is set and polling stopped before the callback runs, so listeners see
            // the final values.
            isReady = true;

            CancelInvoke("InitDeviceAndUserInfo");

            Debug.Log($"[VRMeetingLogParameter][InitDeviceAndUserInfo] Success. platform: {platform}, user identity: {userIdentity}");

            if (OnLogParameterChangedCallback != null)
            {
                OnLogParameterChangedCallback();
            }
        }

        public override bool IsReady()
        {
            return isReady;
        }

        public override bool CreateParameters(List<string> logList)
        {
            // One more attempt before the paths are built. If it still fails, the defaults
            // "Anonymous" and "Unknown" are used.
            if (!IsReady())
            {
                InitDeviceAndUserInfo();
            }

            // The destination is "<user identity>_<session start time>/Common", for example
            // "Anonymous_14-05-09/Common" before sign-in. Path.Combine uses the platform's
            // separator.
            destLogPathOnServer = Path.Combine(GetUserIdentity() + "_" + sessionStartTime, "Common");
            // The list is copied into the array that GetWindowsCommandLineArgs(int) reads, so
            // CreateParameters must run before it.
            localLogPaths = logList.ToArray();

            Debug.Log($"[VRMeetingLogParameter][CreateParameters] appName: {appName}, platform: {platform}, dest path: {destLogPathOnServer}");
            for (var i = 0; i < localLogPaths.Length; i++)
            {
                Debug.Log(localLogPaths[i]);
            }

            return true;
        }

        /// <summary>
        /// Builds, separated by spaces: appName, the room identity in quotes, the platform without
        /// quotes, the destination path in quotes, then each local file in quotes. A positive
        /// ticketNumber is appended to the room identity, so 42 in the lobby gives "Lobby_42".
        /// </summary>
        public override string GetWindowsCommandLineArgs(int ticketNumber)
        {
            string localLogPathsConcat = "";
            foreach (string localLogPath in localLogPaths)
            {
                localLogPathsConcat += " \"" + SanitizeArgument(localLogPath) + "\"";
            }

            var tempRoomId = roomIdentity;
            if (ticketNumber > 0)
            {
                tempRoomId += "_" + ticketNumber.ToString();
            }

            // my_app_name "Room Id" Platform_Model_Control_Device "user_id_session_time/Category" "Full Path of File1" "Full Path of File2"
            // "Full Path of File#"
            return appName
                + " \"" + SanitizeArgument(tempRoomId) + "\""
                + " " + SanitizeArgument(platform)
                + " \"" + SanitizeArgument(destLogPathOnServer) + "\""
                + localLogPathsConcat;
        }

        /// <summary>
        /// Uses the same layout for one file, with every value taken from the caller instead of
        /// this object's state. The category takes the place of "Common" in the path. The local
        /// destLogPathOnServer hides the field and leaves it unchanged.
        /// </summary>
        public override string GetWindowsCommandLineArgs(string platform, string roomId, string userId, string sessionTime, string logFileName, string category, int ticketNumber)
        {
            var tempRoomId = roomId;
            if (ticketNumber > 0)
            {
                tempRoomId += "_" + ticketNumber.ToString();
            }

            var logFile = " \"" + SanitizeArgument(logFileName) + "\""; ;

            // my_app_name "Room Id" Platform_Model_Control_Device "user_id_session_time/Category" "Full Path of File"

            string destLogPathOnServer = Path.Combine(userId + "_" + sessionTime, category);
            return appName +
                " \"" + SanitizeArgument(tempRoomId) + "\""
                + " " + SanitizeArgument(platform)
                + " \"" + SanitizeArgument(destLogPathOnServer) + "\""
                + logFile;
        }

        /// <summary>
        /// Removes double quotes, since each value is wrapped in quotes and an inner quote would
        /// end it early. Null and empty values pass through unchanged.
        /// </summary>
        private static string SanitizeArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            return value.Replace("\"", "");
        }

        public override string GetSessionStartTime()
        {
            return sessionStartTime;
        }

        public override string GetSessionStartDate()
        {
            return sessionStartDate;
        }

        public override string GetUserIdentity()
        {
            return userIdentity;
        }

        public override string GetRoomIdentity()
        {

            return roomIdentity;
        }

        public override string GetPlatform()
        {
            return platform;
        }

        /// <summary>
        /// Logs are kept in a "Logs" folder under the persistent data path.
        /// </summary>
        public override string GetLogFolderPath()
        {
            return Path.Combine(Application.persistentDataPath, "Logs");
        }

        public override string GetCrashLogFolderPrefix()
        {
            return "Crash";
        }

        public override string GetLogNamePrefix()
        {
            return "sync_unity_log_";
        }

        public override string GetCustomLogNamePrefix()
        {
            return "agorasdk_";
        }

        public override string GetLogName()
        {
            return "sync_unity_log.txt";
        }

        /// <summary>
        /// The app-quit and manual names include the current time, so calls at different seconds
        /// give different names. The killed-process and default names are fixed.
        /// </summary>
        public override string GetLogNameForAppQuit()
        {
            return "sync_unity_log_" + DateTime.Now.ToString("HH-mm-ss") + "_appquit.txt";
        }

        public override string GetLogNameForManual()
        {
            return "sync_unity_log_" + DateTime.Now.ToString("HH-mm-ss") + ".txt";
        }

        public override string GetLogNameForKilled()
        {
            return "sync_unity_log_killed.txt";
        }

        /// <summary>
        /// Chooses the room identity in a fixed order: "Sign in" without a user name, the room id
        /// while in a room, otherwise "Lobby". The change callback is raised only when the value
        /// actually differs from before.
        /// </summary>
        private void UpdateRoomIdentity()
        {
            try
            {
                string oldRoomId = roomIdentity;
                // you need to sign in before get room id
                if (VRMeetingDataManager.instance == null ||
                    VRMeetingDataManager.instance.UsersData == null ||
                    VRMeetingDataManager.instance.UsersData.Me == null ||
                    VRMeetingDataManager.instance.UsersData.Me.Profile == null ||
                    string.IsNullOrEmpty(VRMeetingDataManager.instance.UsersData.Me.Profile.Name))
                {
                    // Without a signed-in user name, the identity is "Sign in" whatever the room
                    // state.
                    roomIdentity = roomIdentityBeforeViveport;
                    if (oldRoomId != roomIdentity)
                    {
                        if (OnLogParameterChangedCallback != null)
                        {
                            OnLogParameterChangedCallback();
                        }
                    }
                    return;
                }

                // update real room id afer join room
                if (VRMeetingMultiplayerManager.instance != null && VRMeetingMultiplayerManager.instance.IsInRoom() &&
                    VRMeetingDataManager.instance != null &&
                    VRMeetingDataManager.instance.SessionData != null &&
                    VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData != null &&
                    !string.IsNullOrEmpty(VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId))
                {
                    // The real room id is used only when the multiplayer manager reports being in
                    // a room and the session data holds a non-empty room id.
                    roomIdentity = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId;
                    if (oldRoomId != roomIdentity)
                    {
                        if (OnLogParameterChangedCallback != null)
                        {
                            OnLogParameterChangedCallback();
                        }
                    }
                    return;
                }

                // if you don't join any room, room id should be lobby
                roomIdentity = roomIdentityLobby;
                // Signed in but not in a room gives "Lobby".
                if (oldRoomId != roomIdentity)
                {
                    if (OnLogParameterChangedCallback != null)
                    {
                        OnLogParameterChangedCallback();
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception is logged, including one thrown by the callback, and roomIdentity
                // keeps whatever it was last assigned.
                Debug.LogWarning($"[VRMeetingLogManager][UpdateRoomIdentity] Failed to get room id. {e.Message}");
            }
        }

        // Room lifecycle
        private void OnPlayerJoinedRoom(PlayerJoinedRoomEvent eventArg)
        {
        }

        private void OnPlayerLeftRoom(PlayerLeftRoomEvent eventArg)
        {
        }

        /// <summary>
        /// Each hash byte becomes two lowercase hex digits, so MD5's 16 bytes give 32 characters.
        /// </summary>
        private string GetHashString(string input)
        {
            using (var md5 = MD5.Create())
            {
                var inputBytes = Encoding.UTF8.GetBytes(input);
                var hashBytes = md5.ComputeHash(inputBytes);
                var sb = new StringBuilder();
                for (var i = 0; i < hashBytes.Length; i++)
                {
                    sb.Append(hashBytes[i].ToString("x2"));
                }
                return sb.ToString();
            }
        }

        // Room lifecycle
        private void OnStateToChange(StateToChangeEvent theEvent)
        {
            UpdateRoomIdentity();
        }

        private List<string> waitingForUploadFiles = new List<string>();

    }
}
