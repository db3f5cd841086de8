/*
 * Owns the single Agora RTC engine for the scene. On Awake it sends the current room token to a
 * web service, and only when the app id comes back does LoadEngine create and set up the engine,
 * so GetEngine returns null until then. Audio mode, channel profile and video encoder settings
 * live in static fields that callers may set before the engine exists. LoadEngine applies the
 * stored audio mode and encoder values, and later encoder changes reach the engine only through
 * UpdateVideoEncodeParms. Unity lifecycle callbacks pause video along with the app and destroy the
 * engine on teardown.
 */
using System.IO;
using System.Text;
using UnityEngine;
using agora_gaming_rtc;
using VRMeeting;
using VRMeeting.Data;
using CommonComponent.LogManager;

namespace SyncImage
{
    public class AgoraEngineInstance : MonoBehaviour
    {
        public static bool UseMultiChannel = true;
        /// <summary>
        /// Overwritten from settings each time InitCloudProxy runs, so a value set beforehand does
        /// not survive engine load.
        /// </summary>
        public static bool UseProxy = false;

        public enum AudioMode
        {
            Media = 0,
            Communication = 1
        };
        
        private static AgoraEngineInstance instance;

        private IRtcEngine mRtcEngine;

        /// <summary>
        /// Kept static so a mode chosen before the engine exists is applied later by LoadEngine;
        /// defaults to Communication.
        /// </summary>
        private static AudioMode currentAudioMode = AudioMode.Communication;

        /// <summary>
        /// Encoder defaults; the setters below change only these fields, and the engine sees them
        /// when UpdateVideoEncodeParms next runs.
        /// </summary>
        private static int encodeWidth = 1280;
        private static int encodeHeight = 720;
        private static int encodeBitrate = 1500;
        private static int encodeMinBitrate = 500;
        private static FRAME_RATE encodeFramerate = FRAME_RATE.FRAME_RATE_FPS_24;
        private static int encodeMinFramerate = 1;
        /// <summary>
        /// Stored and exposed through CurrentChannelProfile; nothing in this class passes it to the
        /// engine.
        /// </summary>
        private static CHANNEL_PROFILE channelProfile = CHANNEL_PROFILE.CHANNEL_PROFILE_LIVE_BROADCASTING;

        public static AgoraEngineInstance Instance
        {
            get
            {
                // Comparing to false uses Unity's object bool conversion, so a destroyed instance
                // counts as missing and triggers a new scene search.
                if (instance == false)
                {
                    instance = FindObjectOfType(typeof(AgoraEngineInstance)) as AgoraEngineInstance;
                    if (instance == false)
                    {
                        Debug.LogError("There need to be one active AgoraEngineInstance script on a GameObject in your scene.");
                    }
                }
                // May be null when no active instance exists in the scene, so callers must check.
                return instance;
            }
        }

        public static AudioMode CurrentAudioMode
        {
            get
            {
                return AgoraEngineInstance.currentAudioMode;
            }
        }

        public static CHANNEL_PROFILE CurrentChannelProfile
        {
            get
            {
                return AgoraEngineInstance.channelProfile;
            }
        }

        void Awake()
        {
            // Set here so the static setters can reach the engine once it loads, without a scene
            // search.
            instance = this;

            // The engine is not created here: the app id is fetched asynchronously with the room
            // token, and LoadEngine runs from the success callback.
            VrMeetingWebServiceHelperForAgoraToken mWebServiceHelper = new VrMeetingWebServiceHelperForAgoraToken();
            AgoraRequestAppIdInputData mData = new AgoraRequestAppIdInputData();
            mData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            mWebServiceHelper.GetAppIdRequest(mData, this.OnGetAppIdRequestComplete, this.OnGetAppIdRequestRequestFailed);
        }
        
        private void OnGetAppIdRequestComplete(string inStr)
        {
            AppIdData data = JsonUtility.FromJson<AppIdData>(inStr);
            
            StringBuilder tempAppIdStr = new StringBuilder(data.appId);
            // Masks the id for logging by keeping the first three and last four characters; a
            // 32-character id loses 25 characters and becomes 3 + 6 asterisks + 4 = 13 characters.
            tempAppIdStr = tempAppIdStr.Remove(3, data.appId.Length - 7);
            tempAppIdStr = tempAppIdStr.Insert(3, "******");
            Debug.Log(string.Format("AgoraEngineInstance::OnGetAppIdRequestComplete {0}", tempAppIdStr));

            // The unmasked id is passed on; only the log line is masked.
            this.LoadEngine(data.appId);
            Debug.Log("[AgoraEngineInstance][OnGetAppIdRequestComplete][Leave]");
        }
        
        /// <summary>
        /// On failure only an error is logged, so the engine stays null and GetEngine keeps
        /// returning null.
        /// </summary>
        private void OnGetAppIdRequestRequestFailed(string inErr)
        {
            Debug.LogError("[AgoraEngineInstance][OnGetAppIdRequestRequestFailed] Err : " + inErr);
        }

        public IRtcEngine GetEngine()
        {
            return this.mRtcEngine;
        }

        void LoadEngine(string appId)
        {
            Debug.Log("AgoraEngineInstance::initializeEngine ");

            // Guard so a second app id response does not replace a live engine.
            if (mRtcEngine != null)
            {
                Debug.Log("AgoraEngineInstance -- Engine exists. Please unload it first!");
                return;
            }

            mRtcEngine = IRtcEngine.GetEngine(appId);

            // Applies the mode stored before the engine existed, which SetAudioMode could not push
            // earlier because mRtcEngine was null.
            SetAudioMode(CurrentAudioMode);
            mRtcEngine.SetParameters("{\"che.audio.keep.audiosession\":true}");
            mRtcEngine.SetMultiChannelWant(true);
            
            // The microphone is turned off and the local audio stream muted, so no local audio is
            // captured or sent.
            mRtcEngine.EnableLocalAudio(false);
            mRtcEngine.MuteLocalAudioStream(true);
            
            Debug.Log(string.Format("AgoraEngineInstance::LoadEngine encode frameRate:{0}, minFramerate:{1}, width:{2}, height:{3}, bitrate:{4}, minBitrate:{5}", 
                encodeFramerate, encodeMinFramerate, encodeWidth, encodeHeight, encodeBitrate, encodeMinBitrate));
            // Must come after the engine is created, since UpdateVideoEncodeParms uses mRtcEngine
            // without a null check.
            UpdateVideoEncodeParms();

            mRtcEngine.EnableVideo();
            mRtcEngine.EnableVideoObserver();
            // Video frames are supplied by the app through an external source rather than captured
            // from a device camera.
            mRtcEngine.SetExternalVideoSource(true, false);
            
            mRtcEngine.SetLogFilter(LOG_FILTER.DEBUG);
            // The SDK log file is placed in the app's log folder only when a LogManager exists.
            if (LogManager.instance != null)
            {
                var logPath = Path.Combine(LogManager.instance.LogFolderPath(), "agorasdk.log");
                mRtcEngine.SetLogFile(logPath);
                LogManager.instance.OnFileArchived(logPath);
            }

            InitCloudProxy();
        }

        void InitCloudProxy()
        {
            // Resets to no proxy first so that a disabled setting clears any earlier proxy, then
            // switches to the UDP proxy only when the setting is on.
            mRtcEngine.SetCloudProxy(CLOUD_PROXY_TYPE.NONE_PROXY);
            UseProxy = PDSSettingsUtils.GetAgoraProxy();
            Debug.Log(string.Format("AgoraEngineInstance::InitCloudProxy UseProxy:{0}", UseProxy));
            if (UseProxy)
            {
                mRtcEngine.SetCloudProxy(CLOUD_PROXY_TYPE.UDP_PROXY);
            }
        }

        /// <summary>
        /// Builds a fresh encoder configuration from the static fields on each call, so this is the
        /// step that makes setter changes take effect; it expects the engine to be loaded.
        /// </summary>
        public void UpdateVideoEncodeParms()
        {
            Debug.Log(string.Format("AgoraEngineInstance::UpdateVideoEncodeParms encode frameRate:{0}, minFramerate:{1}, width:{2}, height:{3}, bitrate:{4}, minBitrate:{5}",
                encodeFramerate, encodeMinFramerate, encodeWidth, encodeHeight, encodeBitrate, encodeMinBitrate));
            VideoEncoderConfiguration config = new VideoEncoderConfiguration();
            config.frameRate = encodeFramerate;
            config.minFrameRate = encodeMinFramerate;
            config.dimensions = new VideoDimensions() { width = encodeWidth, height = encodeHeight };
            config.bitrate = encodeBitrate;
            config.minBitrate = encodeMinBitrate;
            config.orientationMode = ORIENTATION_MODE.ORIENTATION_MODE_ADAPTIVE;
            // When bandwidth drops, the encoder keeps the frame rate and gives up resolution
            // instead.
            config.degradationPreference = DEGRADATION_PREFERENCE.MAINTAIN_FRAMERATE;
            config.mirrorMode = VIDEO_MIRROR_MODE_TYPE.VIDEO_MIRROR_MODE_AUTO;
            mRtcEngine.SetVideoEncoderConfiguration(config);
        }

        #region -- Agora Settings ---

        /// <summary>
        /// Static so it can be called before the engine exists. The mode is always stored first and
        /// is pushed to the engine only when both the instance and its engine are present. Media
        /// maps to the meeting scenario and Communication to the chatroom entertainment scenario.
        /// </summary>
        public static void SetAudioMode(AudioMode mode)
        {
            Debug.Log(string.Format("AgoraEngineInstance::SetAudioMode {0}", mode));
            currentAudioMode = mode;
            if (instance == null || instance.mRtcEngine == null)
            {
                Debug.LogWarning(string.Format("AgoraEngineInstance::SetAudioMode {0} -- instance not create", mode));
                return;
            }
            if (mode == AudioMode.Media)
            {
                instance.mRtcEngine.SetAudioProfile(AUDIO_PROFILE_TYPE.AUDIO_PROFILE_DEFAULT, AUDIO_SCENARIO_TYPE.AUDIO_SCENARIO_MEETING);
            }
            else
            {
                instance.mRtcEngine.SetAudioProfile(AUDIO_PROFILE_TYPE.AUDIO_PROFILE_DEFAULT, AUDIO_SCENARIO_TYPE.AUDIO_SCENARIO_CHATROOM_ENTERTAINMENT);
            }
        }

        public static void SetChannelProfile(CHANNEL_PROFILE profile)
        {
            Debug.Log(string.Format("[AgoraEngineInstance::SetChannelProfile] {0}", profile));
            channelProfile = profile;
        }

        /// <summary>
        /// Like the other setters here, this only records the value; call UpdateVideoEncodeParms
        /// afterwards to apply it.
        /// </summary>
        public static void SetVideoEncodeResolution(int width, int height)
        {
            Debug.Log(string.Format("[AgoraEngineInstance::SetVideoEncodeResolution] {0}, {1}", width, height));
            encodeWidth = width;
            encodeHeight = height;
        }

        public static int GetVideoEncodeResolutionWidth()
        {
            Debug.Log(string.Format("[AgoraEngineInstance::GetVideoEncodeResolutionWidth] {0}", encodeWidth));
            return encodeWidth;
        }

        public static int GetVideoEncodeResolutionHeight()
        {
            Debug.Log(string.Format("[AgoraEngineInstance::GetVideoEncodeResolutionHeight] {0}", encodeHeight));
            return encodeHeight;
        }

        public static void SetEncodeBitrate(int bitrate)
        {
            Debug.Log(string.Format("[AgoraEngineInstance::SetEncodeBitrate] {0}", bitrate));
            encodeBitrate = bitrate;
        }

        public static int GetEncodeBitrate()
        {
            Debug.Log(string.Format("[AgoraEngineInstance::GetEncodeBitrate] {0}", encodeBitrate));
            return encodeBitrate;
        }

        public static void SetEncodeMinBitrate(int minBitrate)
        {
            Debug.Log(string.Format("[AgoraEngineInstance::SetEncodeMinBitrate] {0}", minBitrate));
            encodeMinBitrate = minBitrate;
        }

        public static int GetEncodeMinBitrate()
        {
            Debug.Log(string.Format("[AgoraEngineInstance::GetEncodeMinBitrate] {0}", encodeMinBitrate));
            return encodeMinBitrate;
        }
        public static void SetEncodeFramerate(FRAME_RATE framerate)
        {
            Debug.Log(string.Format("[AgoraEngineInstance::SetEncodeFramerate] {0}", framerate));
            encodeFramerate = framerate;
        }

        public static FRAME_RATE GetEncodeFramerate()
        {
            Debug.Log(string.Format("[AgoraEngineInstance::GetEncodeFramerate] {0}", encodeFramerate));
            return encodeFramerate;
        }
        
        public static void SetEncodeMinFramerate(int minFramerate)
        {
            Debug.Log(string.Format("[AgoraEngineInstance::SetEncodeMinFramerate] {0}", minFramerate));
            encodeMinFramerate = minFramerate;
        }

        public static int GetEncodeMinFramerate()
        {
            Debug.Log(string.Format("[AgoraEngineInstance::GetEncodeMinFramerate] {0}", encodeMinFramerate));
            return encodeMinFramerate;
        }

        /// <summary>
        /// Reports the stored values, which can differ from what the engine uses if
        /// UpdateVideoEncodeParms has not run since the last setter call.
        /// </summary>
        public static string GetEncodeParmsString()
        {
            return string.Format("resolution:{0}x{1}, bitrate:{2}, minBirate:{3}, framerate:{4}, minFramerate:{5}", 
                encodeWidth, encodeHeight, encodeBitrate, encodeMinBitrate, encodeFramerate, encodeMinFramerate);
        }

        #endregion -- end of Agora Settings ---

        /// <summary>
        /// Destroys the SDK engine and clears the static reference, so Instance searches the scene
        /// again.
        /// </summary>
        void OnDestroy()
        {
            Debug.Log("[AgoraEngineInstance::OnDestroy] Destroy IRtcEngine");
            IRtcEngine.Destroy();
            instance = null;
        }

        /// <summary>
        /// Repeats the OnDestroy teardown when the application quits.
        /// </summary>
        void OnApplicationQuit()
        {
            Debug.Log("[AgoraEngineInstance::OnApplicationQuit] Destroy IRtcEngine");
            IRtcEngine.Destroy();
            instance = null;
        }

        void OnApplicationPause(bool paused)
        {
            // Ignores pauses that happen before the app id arrives and the engine loads.
            if (mRtcEngine == null)
            {
                return;
            }

            // Video is disabled while the app is paused and enabled again on resume.
            if (!paused)
            {
                mRtcEngine.EnableVideo();
            }
            else
            {
                mRtcEngine.DisableVideo();
            }
        }
    }
}
