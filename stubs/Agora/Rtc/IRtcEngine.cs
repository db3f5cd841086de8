// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): the engine (a media device: no audio or video is
// sent). One engine a process, as the SDK; it keeps the settings it is given so callers can read them back.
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
        public bool MultiChannelWanted { get; private set; }
        public bool ExternalVideoSource { get; private set; }
        public CLOUD_PROXY_TYPE CloudProxy { get; private set; }
        public LOG_FILTER LogFilter { get; private set; }
        public string LogFile { get; private set; }
        public VideoEncoderConfiguration EncoderConfiguration { get; private set; }
        public AUDIO_PROFILE_TYPE AudioProfile { get; private set; }
        public AUDIO_SCENARIO_TYPE AudioScenario { get; private set; }
        public string Parameters { get; private set; }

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
        }

        public int SetParameters(string parameters) { Parameters = parameters; return 0; }
        public int SetMultiChannelWant(bool multiChannelWant) { MultiChannelWanted = multiChannelWant; return 0; }
        public int EnableLocalAudio(bool enabled) { LocalAudioEnabled = enabled; return 0; }
        public int MuteLocalAudioStream(bool mute) { LocalAudioMuted = mute; return 0; }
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
