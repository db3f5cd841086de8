/*
 * Drives the controller side of remote desktop control over Agora RTM. Init chains two web
 * requests, one for the app id and one for an RTM token, and then initialises the shared
 * SyncRTMCore. Only the core's success callback sets isInited, and the channel-name and sp-id
 * getters require it. After that, the discover channel lists devices, peer messages ask a chosen
 * device for screen infos and start or stop sharing, and the control channel carries mouse and
 * keyboard events. Replies arrive through OnPeerMessageReceived, which routes them to callbacks
 * stored by the latest Send calls. UnInit leaves any joined channels before it shuts the core
 * down.
 */
using agora_rtm;
using UnityEngine;

namespace VRMeeting.RemoteDesktop
{
    /// <summary>
    /// Module entrance, manage rtm core, discover control, and desktop control
    /// it will send host channel sp id and host screen id to control device,
    /// after that the controller can join desktop control channel to send mouse and keyboard events
    /// </summary>
    public class RemoteDesktopManager : MonoBehaviour
    {
        /// <summary>
        /// Backing field for instance, set in Awake. The last component to awake replaces any
        /// earlier one, and the getter returns null until some instance has awoken.
        /// </summary>
        private static RemoteDesktopManager rdMgr;
        /// <summary>
        /// current instance of RemoteDesktopManager
        /// </summary>
        public static RemoteDesktopManager instance
        {
            get
            {
                // Unity's bool conversion treats a destroyed component as false. Once the
                // manager's GameObject is destroyed, this path logs an error and callers get null
                // rather than the dead object.
                if (!rdMgr)
                {
                    Debug.LogError("There need to be one active RemoteDesktopManager script on a GameObject in your scene.");
                    return null;
                }

                return rdMgr;
            }
        }

        /// <summary>
        /// Assigned in the Inspector. Init and UnInit start and stop this core, and both channel
        /// controllers are handed this same instance when they are initialised.
        /// </summary>
        [SerializeField]
        private SyncRTMCore rtmCore = null;

        /// <summary>
        /// Controller for the per-user discover channel that lists devices; JoinDiscoverChannel
        /// initialises it with the core on every call.
        /// </summary>
        [SerializeField]
        private SyncRTMDiscoverChannelCtrl rtmDiscoverCannelCtrl = null;

        /// <summary>
        /// Controller for the channel that carries mouse and keyboard events; the four input
        /// methods at the end of this class forward to it.
        /// </summary>
        [SerializeField]
        private SyncRTMControlChannelCtrl rtmControlCannelCtrl = null;

        /// <summary>
        /// RemoteDesktop Data
        /// </summary>
        [System.Serializable]
        public class RemoteDesktopData
        {
            /// <summary>
            /// Room id
            /// </summary>
            public string rdId;
            /// <summary>
            /// Screen id
            /// </summary>
            public string screenId = "0";
            /// <summary>
            /// Host user id
            /// </summary>
            public string hostUserId = "";
            /// <summary>
            /// Channel sp id
            /// </summary>
            public string channelSpId = "";
            /// <summary>
            /// Pin code
            /// </summary>
            public string pinCode = "";
        }

        /// <summary>
        /// App id from the first web request, passed to InitCore together with clientId and the
        /// token.
        /// </summary>
        private string appId = "";
        /// <summary>
        /// First 30 characters of the local profile id, set in Init. It prefixes the discover,
        /// control and sharing channel names, so names built before Init have an empty prefix.
        /// </summary>
        private string userId = "";
        /// <summary>
        /// RTM login id built in Init from userId, the platform name and the first five characters
        /// of the device identifier, e.g. "U-WindowsPlayer-client-abcde". It is also the uid sent
        /// in the token request, so the token and the login use the same string.
        /// </summary>
        private string clientId = "";
        /// <summary>
        /// Last sharing channel name built by the instance GetRDCChannelName.
        /// </summary>
        private string rdcChannelId = "";
        /// <summary>
        /// Random sp id created lazily by GetRDCChannelSpId and kept until UnInit empties it.
        /// Within one init session, the sharing channel name, the control channel name and the
        /// StartShare message therefore all carry the same value.
        /// </summary>
        private string rdcChannelSpId = "";

        /// <summary>
        /// Stored by Init. It is invoked with false and an error text when either web request or
        /// InitCore fails, and with true from OnRTMCoreInitSuccess.
        /// </summary>
        private System.Action<bool, string> initedCallback;

        /// <summary>
        /// delegate function for Desktop remove event handler
        /// </summary>
        public System.EventHandler OnDesktopRemoved;

        /// <summary>
        /// True only between OnRTMCoreInitSuccess and UnInit. UnInit returns early while it is
        /// false, so UnInit does nothing after a failed Init.
        /// </summary>
        private bool isInited = false;
        /// <summary>
        /// Is RemoteDesktopManager Inited
        /// </summary>
        public bool IsInited
        {
            get
            {
                return this.isInited;
            }
        }

        /// <summary>
        /// Mirrors the join result reported by the discover channel controller.
        /// LeaveDiscoverChannel clears it, and UnInit checks it.
        /// </summary>
        private bool isJoinedDiscoverChannel = false;
        /// <summary>
        /// IsJoined  Discover channel
        /// </summary>
        public bool IsJoinedDiscoverChannel
        {
            get
            {
                return this.isJoinedDiscoverChannel;
            }
        }

        /// <summary>
        /// Mirrors the control channel join result. Only LeaveControlChannel clears it, and only
        /// when that method's device and screen checks pass.
        /// </summary>
        private bool isJoinedControlChannel = false;
        /// <summary>
        /// is joined control channel
        /// </summary>
        public bool IsJoinedControlChannel
        {
            get
            {
                return this.isJoinedControlChannel;
            }
        }

        /// <summary>
        /// Set to true as soon as StartShare is sent, before any reply. It is cleared only when
        /// SendStopShareToDevice actually sends StopShare, and it gates that method.
        /// </summary>
        private bool isStartSharing = false;
        /// <summary>
        /// is start share to device
        /// </summary>
        public bool IsStartSharing
        {
            get
            {
                return this.isStartSharing;
            }
        }

        /// <summary>
        /// current screenId
        /// </summary>
        public string ScreenId
        {
            get
            {
                return this.nowScreenId;
            }
        }

        /// <summary>
        /// Device targeted by the latest SendGetScreenInfos or SendStartShareToDevice.
        /// OnPeerMessageReceived ignores messages from any other peer, and stop and leave calls
        /// take effect only when they name this device.
        /// </summary>
        private string nowControlledDeviceId = "";
        /// <summary>
        /// Screen being shared. It starts at "0", is replaced first by the requested id and then by
        /// the ScreenId in a START status reply, and becomes empty after LeaveControlChannel.
        /// </summary>
        private string nowScreenId = "0";
        /// <summary>
        /// Screen size from the START status reply. It stays 0 until the first such reply arrives
        /// and is not reset on leave.
        /// </summary>
        private int nowScreenWidth = 0;
        private int nowScreenHeight = 0;

        /// <summary>
        /// screen width
        /// </summary>
        public int ScreenWidth
        {
            get
            {
                return this.nowScreenWidth;
            }
        }
        /// <summary>
        /// screen height
        /// </summary>
        public int ScreenHeight
        {
            get
            {
                return this.nowScreenHeight;
            }
        }

        /// <summary>
        /// PIN error callback. Both SendGetScreenInfos and SendStartShareToDevice overwrite it, so
        /// a PinCodeError reply goes to whichever of the two was called last.
        /// </summary>
        private System.Action<RemoteDesktopMessageUtils.PinCodeErrorMessage> pinCodeErrorCallback;
        /// <summary>
        /// Reply callbacks kept from the latest request. A later request of the same kind replaces
        /// them, and nothing here clears them.
        /// </summary>
        private System.Action<RemoteDesktopMessageUtils.ScreenInfoResultMessage> getScreenInfoResultCallback;
        private System.Action<RemoteDesktopMessageUtils.ShareStatusMessage> startShareToDeviceCallback;

        /// <summary>
        /// monobehaviour Awake
        /// </summary>
        public void Awake()
        {
            // Registers this component as the static instance the getter returns, without checking
            // for an existing one.
            rdMgr = this;
        }

        /// <summary>
        /// monobehaviour OnDestroy
        /// </summary>
        public void OnDestroy()
        {
            // Tears down channels and the RTM core when the component is destroyed; UnInit does
            // nothing if initialisation never succeeded.
            this.UnInit();
        }

        /// <summary>
        /// Get channel name
        /// </summary>
        /// <returns>channel name</returns>
        public string GetRDCChannelName()
        {
            // Names are built only after initialisation because the sp id getter refuses to create
            // an id before then. An empty string signals the not-ready case.
            if (!this.isInited)
            {
                Debug.Log("RemoteDesktopManager::GetRDCChannelName not init !!");
                return "";
            }
            // Example: userId "U" and sp id "12345" give "U-12345-sharing-channel". The cached sp
            // id keeps the name the same on later calls until UnInit.
            this.rdcChannelId = GetRDCChannelName(this.userId, GetRDCChannelSpId());
            return this.rdcChannelId;
        }

        /// <summary>
        /// Get channel name with server provider id
        /// </summary>
        /// <param name="nowUId">uid</param>
        /// <param name="nowSpId">server provider id</param>
        /// <returns>channel name</returns>
        public static string GetRDCChannelName(string nowUId, string nowSpId)
        {
            // Plain string join with no validation. Null or empty parts become empty segments,
            // e.g. ("", "") gives "--sharing-channel".
            return nowUId + "-" + nowSpId + "-sharing-channel";
        }

        /// <summary>
        /// Get channel server provider id
        /// </summary>
        /// <returns>get channel sp id</returns>
        public string GetRDCChannelSpId()
        {
            if (!this.isInited)
            {
                Debug.Log("RemoteDesktopManager::GetRDCChannelSpId not init !!");
                return "";
            }
            // The id is generated once and then cached; UnInit empties it so the next session gets
            // a new one.
            if (string.IsNullOrEmpty(this.rdcChannelSpId))
            {
                // Unity's integer Random.Range excludes the upper bound, so the id is a decimal
                // string from 0 to int.MaxValue - 1. No collision check is made.
                this.rdcChannelSpId = Random.Range(0, int.MaxValue).ToString();
            }
            return this.rdcChannelSpId;
        }

        /// <summary>
        /// Init RemoteDesktopManager
        /// </summary>
        /// <param name="initedCallback">delegate function after init done</param>
        public void Init(System.Action<bool, string> initedCallback)
        {
            Debug.Log("RemoteDesktopManager::Init");
            // Reset first so that IsInited reads false while the web requests run, including on
            // re-initialisation.
            this.isInited = false;
            this.initedCallback = initedCallback;

            // Substring throws ArgumentOutOfRangeException if the profile id has fewer than 30
            // characters; in the same way, the device identifier below needs at least five.
            this.userId = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId.Substring(0, 30);
            this.clientId = this.userId + "-" + Application.platform.ToString() + "-client-" + SystemInfo.deviceUniqueIdentifier.Substring(0, 5);

            VrMeetingWebServiceHelperForAgoraToken vrMeetingWebServiceHelperForAgoraToken = new VrMeetingWebServiceHelperForAgoraToken();

            VRMeeting.Data.AgoraRequestAppIdInputData inputData = new VRMeeting.Data.AgoraRequestAppIdInputData();
            inputData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            // Starts the chain. The result goes to OnGetAppIdRequestComplete or
            // OnGetAppIdRequestRequestFailed, and the stored initedCallback reports the final
            // outcome.
            vrMeetingWebServiceHelperForAgoraToken.GetAppIdRequest(inputData, OnGetAppIdRequestComplete, OnGetAppIdRequestRequestFailed);
        }

        /// <summary>
        /// UnInit RemoteDesktopManager
        /// </summary>
        public void UnInit()
        {
            Debug.Log("RemoteDesktopManager::UnInit " + this.IsInited.ToString());

            if (!this.IsInited)
            {
                return;
            }

            // Channels are left before the core is shut down, because both channel controllers
            // created their channels from rtmCore.
            if (this.IsJoinedDiscoverChannel)
            {
                this.LeaveDiscoverChannel();
            }

            if (this.isJoinedControlChannel)
            {
                // Passes the current ids, so the match checks inside LeaveControlChannel always
                // pass here.
                this.LeaveControlChannel(this.nowControlledDeviceId, this.nowScreenId);
            }

            // Undoes the subscription made in OnGetAccessTokenRequestComplete, so a later
            // successful init does not leave two handlers attached.
            this.rtmCore.OnPeerMessageReceived -= OnPeerMessageReceived;
            this.rtmCore.UnInit();

            // Clearing the sp id gives the next session fresh sharing and control channel names.
            this.rdcChannelSpId = string.Empty;
            this.isInited = false;
        }

        private void OnGetAppIdRequestComplete(string inStr)
        {
            // The response is parsed with JsonUtility; if appId is missing from it, the field
            // stays null and is passed on to InitCore as is.
            VRMeeting.Data.AppIdData resData = JsonUtility.FromJson<VRMeeting.Data.AppIdData>(inStr);
            Debug.Log("RemoteDesktopManager::OnGetAppIdRequestComplete " + SyncRTMUtils.GetHideString(resData.appId));
            this.appId = resData.appId;
            // The app id is stored before the token request because
            // OnGetAccessTokenRequestComplete reads it when calling InitCore.
            this.GetRTMAccessToken();
            Debug.Log($"[RemoteDesktopManager][OnGetAppIdRequestComplete][Leave]");
        }

        private void OnGetAppIdRequestRequestFailed(string inErr)
        {
            Debug.LogError($"[RemoteDesktopManager][OnGetAppIdRequestRequestFailed] Err : {inErr}");
            // Ends the chain on failure, and isInited stays false.
            this.initedCallback?.Invoke(false, inErr);
        }

        /// <summary>
        /// Get rtm server access token
        /// </summary>
        protected virtual void GetRTMAccessToken()
        {
            Debug.Log("RemoteDesktopManager::GetRTMAccessToken");
            VrMeetingWebServiceHelperForAgoraToken vrMeetingWebServiceHelperForAgoraToken = new VrMeetingWebServiceHelperForAgoraToken();

            VRMeeting.Data.AgoraRTMRequestAccessTokenInputData inputData = new VRMeeting.Data.AgoraRTMRequestAccessTokenInputData();
            // The token is requested for clientId, the same id later used for the RTM login. Both
            // web requests send the current room's session token.
            inputData.uid = this.clientId;
            inputData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            vrMeetingWebServiceHelperForAgoraToken.GetRTMAccessTokenRequest(inputData, OnGetAccessTokenRequestComplete, OnGetAccessTokenRequestFailed);
        }

        private void OnGetAccessTokenRequestComplete(string inStr)
        {
            Debug.Log("RemoteDesktopManager::OnGetAccessTokenRequestComplete");
            VRMeeting.Data.AccessTokenData resData = JsonUtility.FromJson<VRMeeting.Data.AccessTokenData>(inStr);
            Debug.Log("RemoteDesktopManager::OnGetAccessTokenRequestComplete " + SyncRTMUtils.GetHideString(resData.token) + " " + SyncRTMUtils.GetHideString(this.userId));
            // The token, clientId and appId go to InitCore together; success and failure come back
            // through OnRTMCoreInitSuccess and OnRTMCoreInitFail.
            this.rtmCore.InitCore(this.clientId, this.appId, resData.token, OnRTMCoreInitSuccess, OnRTMCoreInitFail);
            // Subscribed here and removed in UnInit. Each successful token reply adds one
            // subscription.
            this.rtmCore.OnPeerMessageReceived += OnPeerMessageReceived;
        }

        private void OnGetAccessTokenRequestFailed(string inErr)
        {
            Debug.LogError($"[RemoteDesktopManager][OnGetAccessTokenRequestFailed] Err : {inErr}");
            this.initedCallback?.Invoke(false, inErr);
        }

        private void OnRTMCoreInitSuccess()
        {
            Debug.Log("[RemoteDesktopManager][OnRTMCoreInitSuccess]");
            // The only place isInited becomes true, which makes channel names available and lets
            // UnInit do its work.
            this.isInited = true;
            this.initedCallback?.Invoke(true, string.Empty);
        }

        private void OnRTMCoreInitFail()
        {
            Debug.Log("[RemoteDesktopManager][OnRTMCoreInitFail]");
            this.initedCallback?.Invoke(false, "OnRTMCoreInitFail");
        }

        /// <summary>
        /// Join discover channel
        /// </summary>
        /// <param name="callback">delegate function after joined</param>
        public void JoinDiscoverChannel(System.Action<bool, string> callback)
        {
            // The name depends only on userId, e.g. "U-discover-channel". Before Init it is just
            // "-discover-channel".
            string nowChannelName = this.userId + "-discover-channel";

            // The base Init ignores the call while a channel already exists, so joining again
            // without LeaveDiscoverChannel reuses the existing channel.
            this.rtmDiscoverCannelCtrl.Init(this.rtmCore, nowChannelName);
            this.rtmDiscoverCannelCtrl.JoinChannel((bool isJoinChannelSuccess, string err) =>
            {
                Debug.Log($"[RemoteDesktopManager][JoinDiscoverChannel] callback {isJoinChannelSuccess}, err:{err}");
                // Stores the reported result, so a failed join leaves the flag false.
                this.isJoinedDiscoverChannel = isJoinChannelSuccess;
                callback?.Invoke(isJoinChannelSuccess, err);
            });
        }

        /// <summary>
        /// Leave discover channel
        /// </summary>
        public void LeaveDiscoverChannel()
        {
            Debug.Log("[RemoteDesktopManager][LeaveDiscoverChannel]");
            // The controller's UnInit leaves the channel and drops its core reference. The flag is
            // cleared right away rather than on the leave event.
            this.rtmDiscoverCannelCtrl.UnInit();
            this.isJoinedDiscoverChannel = false;
        }

        /// <summary>
        /// Get Remote Desktop devices
        /// </summary>
        /// <param name="getDevicesCallback">delegate function after get devices</param>
        public void GetRemoteDesktopDevices(System.Action<bool, string, System.Collections.Generic.List<string>> getDevicesCallback)
        {
            Debug.Log("[RemoteDesktopManager][GetRemoteDesktopDevices]");
            this.rtmDiscoverCannelCtrl.GetRemoteDesktopDevices(getDevicesCallback);
        }

        /// <summary>
        /// Get Remote Desktop device info
        /// </summary>
        /// <param name="deviceId">rtm user id</param>
        /// <param name="callback">delegate function after get info</param>
        public void GetRemoteDesktopDeviceInfo(string deviceId, System.Action<string, RtmAttribute[], int, ATTRIBUTE_OPERATION_ERR> callback)
        {
            Debug.Log("[RemoteDesktopManager][GetRemoteDesktopDeviceInfo]");
            // Reads the target's RTM user attributes through the core rather than through a
            // channel.
            this.rtmCore.GetUserAttributes(deviceId, callback);
        }

        /// <summary>
        /// Send message to get remote screen infos
        /// </summary>
        /// <param name="deviceId">rtm user id</param>
        /// <param name="pinCode">PIN code</param>
        /// <param name="getScreenInfoResultCallback">delegate function after get results</param>
        /// <param name="getScreenInfoPinCodeErrorCallback">PIN code is wrong callback</param>
        public void SendGetScreenInfos(string deviceId, string pinCode, System.Action<RemoteDesktopMessageUtils.ScreenInfoResultMessage> getScreenInfoResultCallback, System.Action<RemoteDesktopMessageUtils.PinCodeErrorMessage> getScreenInfoPinCodeErrorCallback)
        {
            Debug.Log("[RemoteDesktopManager][SendGetScreenInfos] $" + SyncRTMUtils.GetHideString(deviceId));
            // Remembers the device so that its ScreenInfoResult or PinCodeError reply passes the
            // sender check in OnPeerMessageReceived.
            this.nowControlledDeviceId = deviceId;
            this.getScreenInfoResultCallback = getScreenInfoResultCallback;
            // Shared with SendStartShareToDevice, so the PIN callback from the later call is the
            // one used.
            this.pinCodeErrorCallback = getScreenInfoPinCodeErrorCallback;

            // The MsgType string and the field names of the message class form the JSON sent to
            // the device; Time is Unix seconds in UTC.
            RemoteDesktopMessageUtils.GetScreenInfoMessage getScreenInfoMessage =
                new RemoteDesktopMessageUtils.GetScreenInfoMessage("GetScreenInfos", pinCode, System.DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            this.rtmCore.SendPeerMessage(this.nowControlledDeviceId, JsonUtility.ToJson(getScreenInfoMessage));
        }

        /// <summary>
        /// Send message to start remote desktop control
        /// </summary>
        /// <param name="deviceId">controlled device rtm user id</param>
        /// <param name="screenId">controlled screen id</param>
        /// <param name="pinCode">PIN code</param>
        /// <param name="startShareToDeviceCallback">after remote share started</param>
        /// <param name="startShareToDevicePinCodeErrorCallback">PIN code is wrong callback</param>
        public void SendStartShareToDevice(string deviceId, string screenId, string pinCode, System.Action<RemoteDesktopMessageUtils.ShareStatusMessage> startShareToDeviceCallback, System.Action<RemoteDesktopMessageUtils.PinCodeErrorMessage> startShareToDevicePinCodeErrorCallback)
        {
            Debug.Log($"[RemoteDesktopManager][SendStartShareToDevice] isStartSharing:{this.isStartSharing}");
            // Marked as sharing before the device answers, so SendStopShareToDevice can stop the
            // request even if no START status ever arrives.
            this.isStartSharing = true;
            this.nowControlledDeviceId = deviceId;
            this.nowScreenId = screenId;
            this.startShareToDeviceCallback = startShareToDeviceCallback;
            this.pinCodeErrorCallback = startShareToDevicePinCodeErrorCallback;

            // Uses the same cached sp id as JoinControlChannel, so within one session the
            // StartShare message and the control channel name agree.
            RemoteDesktopMessageUtils.StartShareMessage startShareMessage =
                new RemoteDesktopMessageUtils.StartShareMessage("StartShare", this.GetRDCChannelSpId(), screenId, pinCode, System.DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            this.rtmCore.SendPeerMessage(deviceId, JsonUtility.ToJson(startShareMessage));
        }

        /// <summary>
        /// Send message to stop remote desktop sharing
        /// </summary>
        /// <param name="stopDeviceId">controlled device rtm user id</param>
        /// <param name="stopScreenId">controlled screen id</param>
        public void SendStopShareToDevice(string stopDeviceId, string stopScreenId)
        {
            Debug.Log($"[RemoteDesktopManager][SendStopShareToDevice] isStartSharing:{this.isStartSharing}, stopDeviceId:{SyncRTMUtils.GetHideString(stopDeviceId)}, StopScreenId:{SyncRTMUtils.GetHideString(stopScreenId)}");
            // Stop applies only to the share this manager started. Example: while sharing device
            // "A" screen "1", a call with ("A", "2") logs and sends nothing.
            if (!this.isStartSharing)
            {
                Debug.Log($"[RemoteDesktopManager][SendStopShareToDevice] {this.isStartSharing} return");
                return;
            }

            if (this.nowControlledDeviceId != stopDeviceId)
            {
                Debug.Log($"[RemoteDesktopManager][SendStopShareToDevice] nowControlledDeviceId is not equal return");
                return;
            }

            if (this.nowScreenId != stopScreenId)
            {
                Debug.Log($"[RemoteDesktopManager][SendStopShareToDevice] nowScreenId is not equal return");
                return;
            }

            Debug.Log("[RemoteDesktopManager][SendStopShareToDevice]");
            RemoteDesktopMessageUtils.StopShareMessage stopShareMessage =
                new RemoteDesktopMessageUtils.StopShareMessage("StopShare", System.DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            // The flag is cleared only after StopShare is sent; any of the early returns above
            // leaves it set.
            this.rtmCore.SendPeerMessage(this.nowControlledDeviceId, JsonUtility.ToJson(stopShareMessage));
            this.isStartSharing = false;
        }

        private void OnPeerMessageReceived(object sender, SyncRTMCore.PeerMessageEventArgs args)
        {
            Debug.Log($"[RemoteDesktopManager][OnPeerMessageReceived]");

            // Messages from peers other than the current target are dropped. The JSON is parsed
            // twice: first as the base type to read MsgType, then as the concrete type.
            if (args.PeerId == this.nowControlledDeviceId)
            {
                RemoteDesktopMessageUtils.SyncRTMBaseMessage msg = JsonUtility.FromJson<RemoteDesktopMessageUtils.SyncRTMBaseMessage>(args.JsonData);
                if (msg.MsgType == "ShareStatus")
                {
                    RemoteDesktopMessageUtils.ShareStatusMessage shareStatusMessage = JsonUtility.FromJson<RemoteDesktopMessageUtils.ShareStatusMessage>(args.JsonData);
                    // Only a START status is acted on; END or any other value is ignored. The
                    // comparison is exact and case-sensitive.
                    if (shareStatusMessage.Status == "START")
                    {
                        Debug.Log($"[RemoteDesktopManager][OnPeerMessageReceived] ShareStatusMessage: {shareStatusMessage.ToString()}");
                        // The device's reply overrides the requested screen id and supplies the
                        // width and height behind ScreenId, ScreenWidth and ScreenHeight.
                        this.nowScreenId = shareStatusMessage.ScreenId;
                        this.nowScreenWidth = shareStatusMessage.ScreenWidth;
                        this.nowScreenHeight = shareStatusMessage.ScreenHeight;
                        this.startShareToDeviceCallback?.Invoke(shareStatusMessage);
                    }
                }
                else if (msg.MsgType == "ScreenInfoResult")
                {
                    RemoteDesktopMessageUtils.ScreenInfoResultMessage screenInfoResultMessage = JsonUtility.FromJson<RemoteDesktopMessageUtils.ScreenInfoResultMessage>(args.JsonData);
                    Debug.Log($"[RemoteDesktopManager][OnPeerMessageReceived] ScreenInfoResult: {screenInfoResultMessage.ToString()}");
                    // The null-conditional call tolerates a reply that arrives before any request
                    // has stored a callback.
                    this.getScreenInfoResultCallback?.Invoke(screenInfoResultMessage);
                }
                else if (msg.MsgType == "PinCodeError")
                {
                    RemoteDesktopMessageUtils.PinCodeErrorMessage pinCodeErrorMessage = JsonUtility.FromJson<RemoteDesktopMessageUtils.PinCodeErrorMessage>(args.JsonData);
                    Debug.Log($"[RemoteDesktopManager][OnPeerMessageReceived] PinCodeError: {pinCodeErrorMessage.ToString()}");
                    this.pinCodeErrorCallback?.Invoke(pinCodeErrorMessage);
                }
            }
        }

        /// <summary>
        /// Join control channel
        /// </summary>
        /// <param name="callback">result callback</param>
        /// <param name="hostExitCallback">someone left channel callback</param>
        public void JoinControlChannel(System.Action<bool, string> callback, System.Action<string> hostExitCallback)
        {
            // Same prefix and cached sp id as the sharing channel name, e.g.
            // "U-12345-control-channel". Before Init it gives "--control-channel", because
            // GetRDCChannelSpId returns an empty string.
            string nowChannelName = this.userId + "-" + this.GetRDCChannelSpId() + "-control-channel";
            this.rtmControlCannelCtrl.Init(this.rtmCore, nowChannelName);
            this.rtmControlCannelCtrl.JoinChannel((bool isJoinChannelSuccess, string err) =>
            {
                Debug.Log($"[RemoteDesktopManager][JoinControlChannel] callback {isJoinChannelSuccess}, err:{err}");
                this.isJoinedControlChannel = isJoinChannelSuccess;
                callback?.Invoke(isJoinChannelSuccess, err);
            }, 
            (string exitId) =>
            {
                // Fires for every member that leaves the control channel, not only the host;
                // exitId is that member's RTM user id.
                Debug.Log($"[RemoteDesktopManager][JoinControlChannel] streamer left channel callback {SyncRTMUtils.GetHideString(exitId)}");
                hostExitCallback?.Invoke(exitId);
            });
        }

        /// <summary>
        /// Leave control channel
        /// </summary>
        /// <param name="stopDeviceId">controlled device rtm user id</param>
        /// <param name="stopScreenId">controlled screen id</param>
        public void LeaveControlChannel(string stopDeviceId, string stopScreenId)
        {
            Debug.Log($"[RemoteDesktopManager][LeaveControlChannel] stopDeviceId:{SyncRTMUtils.GetHideString(stopDeviceId)}, StopScreenId:{SyncRTMUtils.GetHideString(stopScreenId)}");
            // The channel is left only for the device and screen currently controlled; a mismatch
            // leaves it joined and the flag set.
            if (this.nowControlledDeviceId != stopDeviceId)
            {
                Debug.Log(("[RemoteDesktopManager][LeaveControlChannel] nowControlledDeviceId not equal return"));
                return;
            }

            if (this.nowScreenId != stopScreenId)
            {
                Debug.Log(("[RemoteDesktopManager][LeaveControlChannel] nowScreenId not equal return"));
                return;
            }

            this.rtmControlCannelCtrl.UnInit();
            // Both ids are cleared, so call SendStopShareToDevice before this method. Afterwards
            // its id checks fail and no StopShare is sent.
            this.nowControlledDeviceId = string.Empty;
            this.nowScreenId = string.Empty;

            this.isJoinedControlChannel = false;
        }

        /// <summary>
        /// Set Mouse Pos to remote device
        /// </summary>
        /// <param name="mouseX">percentage of screen width, range in 0 to 1</param>
        /// <param name="mouseY">percentage of screen height, range in 0 to 1</param>
        public void SetMousePos(float mouseX, float mouseY)
        {
            // The input forwarders do no checks of their own; the control channel controller drops
            // each event with an error log until its channel is joined.
            this.rtmControlCannelCtrl.SetMousePos(mouseX, mouseY);
        }

        /// <summary>
        /// Send mouse action to remote device
        /// </summary>
        /// <param name="key">mouse key should be left or right</param>
        /// <param name="action">mouse action should be down or up or click</param>
        /// <param name="mouseX">percentage of screen width, range in 0 to 1</param>
        /// <param name="mouseY">percentage of screen height, range in 0 to 1</param>
        public void MouseAction(string key, string action, float mouseX, float mouseY)
        {
            this.rtmControlCannelCtrl.MouseAction(key, action, mouseX, mouseY);
        }

        /// <summary>
        /// Send Keyboard to remote device
        /// </summary>
        /// <param name="key">keyboard key, ex: backspace, delete</param>
        /// <param name="action">keyboard action should be down or up or click</param>
        public void KeyboardAction(string key, string action)
        {
            this.rtmControlCannelCtrl.Keyboard(key, action);
        }
        /// <summary>
        /// Key in string to remote device
        /// </summary>
        /// <param name="input">string</param>
        public void TypeStringAction(string input)
        {
            this.rtmControlCannelCtrl.TypeString(input);
        }
    }
}
