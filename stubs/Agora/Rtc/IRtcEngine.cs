// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): the engine (a media device: no audio is sent; the
// frames it is pushed go out on the process's published multi-channel channels, see AgoraChannel). One engine a
// process, as the SDK; it keeps the settings it is given so callers can read them back.
namespace agora_gaming_rtc
{
    public class IRtcEngine
    {
        static IRtcEngine engine;
        public string AppId { get; private set; }
        public bool VideoEnabled { get; private set; }
        public bool VideoObserverEnabled { get; private set; }
        public bool LocalAudioEnabled { get; private set; } = true;
        public bool LocalAudioMuted { get; private set; }
        public bool RemoteAudioMuted { get; private set; }
        public bool MultiChannelWanted { get; private set; }
        public bool ExternalVideoSource { get; private set; }
        public CLOUD_PROXY_TYPE CloudProxy { get; private set; }
        public LOG_FILTER LogFilter { get; private set; }
        public string LogFile { get; private set; }
        public VideoEncoderConfiguration EncoderConfiguration { get; private set; }
        public AUDIO_PROFILE_TYPE AudioProfile { get; private set; }
        public AUDIO_SCENARIO_TYPE AudioScenario { get; private set; }
        public string Parameters { get; private set; }
        public CHANNEL_PROFILE ChannelProfile { get; private set; }
        public CLIENT_ROLE_TYPE Role { get; private set; } = CLIENT_ROLE_TYPE.CLIENT_ROLE_AUDIENCE;
        public bool Encrypted { get; private set; }
        public string JoinedChannel { get; private set; }
        public bool LocalVideoEnabled { get; private set; }
        public bool LocalVideoMuted { get; private set; }
        public int PushedFrames { get; private set; }
        public System.Action<CONNECTION_STATE_TYPE, CONNECTION_CHANGED_REASON_TYPE> OnConnectionStateChanged;
        public System.Action<string, uint, int> OnJoinChannelSuccess;
        public System.Action<uint, int> OnUserJoined;
        public System.Action<RemoteVideoStats> OnRemoteVideoStats;
        public System.Action<RemoteAudioStats> OnRemoteAudioStats;
        public System.Action<uint, bool> OnUserEnableLocalVideo;
        public System.Action<uint, REMOTE_VIDEO_STATE, REMOTE_VIDEO_STATE_REASON, int> OnRemoteVideoStateChanged;

        IRtcEngine(string appId)
        {
            AppId = appId;
        }

        public static IRtcEngine GetEngine(string appId)
        {
            if (engine == null) engine = new IRtcEngine(appId);
            return engine;
        }

        public static IRtcEngine QueryEngine()
        {
            return engine;
        }

        public static void Destroy()
        {
            engine = null;
            AgoraChannel.ForgetAll();
        }

        /// <summary>
        /// This returns a fixed text, unlike the SDK, which gives its version number.
        /// </summary>
        public static string GetSdkVersion()
        {
            return "stand-in";
        }

        public int SetChannelProfile(CHANNEL_PROFILE profile) { ChannelProfile = profile; return 0; }
        public AgoraChannel CreateChannel(string channelId) { return new AgoraChannel(channelId); }
        public int SetClientRole(CLIENT_ROLE_TYPE role) { Role = role; return 0; }
        /// <summary>
        /// The options, such as the audience latency level, are ignored here and only the role is
        /// kept, unlike the SDK, which applies them.
        /// </summary>
        public int SetClientRole(CLIENT_ROLE_TYPE role, ClientRoleOptions options) { Role = role; return 0; }
        public int EnableEncryption(bool enabled, EncryptionConfig config)
        {
            if (enabled && string.IsNullOrEmpty(config.encryptionKey)) return -2;
            Encrypted = enabled;
            return 0;
        }
        // no media server: a join with a token succeeds at once and reports itself; no remote user ever joins
        public int JoinChannel(string token, string channelId, string info, uint uid, ChannelMediaOptions options)
        {
            if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(channelId)) return -2;
            JoinedChannel = channelId;
            OnConnectionStateChanged?.Invoke(CONNECTION_STATE_TYPE.CONNECTION_STATE_CONNECTED, CONNECTION_CHANGED_REASON_TYPE.CONNECTION_CHANGED_JOIN_SUCCESS);
            OnJoinChannelSuccess?.Invoke(channelId, uid, 0);
            return 0;
        }
        public int LeaveChannel()
        {
            if (JoinedChannel == null) return 0;
            JoinedChannel = null;
            OnConnectionStateChanged?.Invoke(CONNECTION_STATE_TYPE.CONNECTION_STATE_DISCONNECTED, CONNECTION_CHANGED_REASON_TYPE.CONNECTION_CHANGED_LEAVE_CHANNEL);
            return 0;
        }
        public int EnableLocalVideo(bool enabled) { LocalVideoEnabled = enabled; return 0; }
        public int MuteLocalVideoStream(bool mute) { LocalVideoMuted = mute; return 0; }
        public int PushVideoFrame(ExternalVideoFrame frame)
        {
            if (!ExternalVideoSource || frame == null || frame.buffer == null) return -2;
            PushedFrames++;
            AgoraChannel.Broadcast(frame);
            return 0;
        }
        public int SetParameters(string parameters) { Parameters = parameters; return 0; }
        public int SetMultiChannelWant(bool multiChannelWant) { MultiChannelWanted = multiChannelWant; return 0; }
        public int EnableLocalAudio(bool enabled) { LocalAudioEnabled = enabled; return 0; }
        public int MuteLocalAudioStream(bool mute) { LocalAudioMuted = mute; return 0; }
        public int MuteAllRemoteAudioStreams(bool mute) { RemoteAudioMuted = mute; return 0; }
        public int EnableVideo() { VideoEnabled = true; return 0; }
        public int DisableVideo() { VideoEnabled = false; return 0; }
        public int EnableVideoObserver() { VideoObserverEnabled = true; return 0; }
        public int SetExternalVideoSource(bool enable, bool useTexture) { ExternalVideoSource = enable; return 0; }
        public int SetLogFilter(LOG_FILTER filter) { LogFilter = filter; return 0; }
        public int SetLogFile(string filePath) { LogFile = filePath; return 0; }
        public int SetCloudProxy(CLOUD_PROXY_TYPE proxyType) { CloudProxy = proxyType; return 0; }
        public int SetVideoEncoderConfiguration(VideoEncoderConfiguration configuration) { EncoderConfiguration = configuration; return 0; }
        public int SetAudioProfile(AUDIO_PROFILE_TYPE profile, AUDIO_SCENARIO_TYPE scenario) { AudioProfile = profile; AudioScenario = scenario; return 0; }
    }
}
