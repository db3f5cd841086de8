/*
 * Publishes locally captured frames as a video stream over the Agora RTC SDK. Setup resets the
 * frame timestamp and calls Join, which sets the broadcaster role, wires callbacks, picks a sender
 * id above SenderIdMin and requests an access token. The token callback enables AES-256-GCM2
 * encryption, joins and publishes, then starts a watchdog that leaves and rejoins if no join
 * success arrives within eight seconds. Once joined, IsReady reports true. PushFrameData hands raw
 * RGBA frames to the engine on a worker task, and each frame's timestamp advances by the last
 * interval given to IsTimeToPush.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using agora_gaming_rtc;
using VRMeeting;
using VRMeeting.Data;

namespace SyncImage
{
    public class AgoraEncodeSender : IEncodeSender
    {
        /// <summary>
        /// Boundary of the id space: senders draw ids strictly above it and receivers strictly
        /// below. This lets AgoraDecodeReceiver recognise a sender by uid alone.
        /// </summary>
        public static readonly uint SenderIdMin = 0x7FFFFFFF;

        /// <summary>
        /// Channel and token are saved so CheckConnection can rejoin with the same arguments.
        /// </summary>
        private string nowChannel = "";
        private string nowToken = "";
        private int maxWaitCount = 8;
        /// <summary>
        /// Last frame interval in seconds from IsTimeToPush, used to advance frame timestamps. It
        /// starts at 0.033.
        /// </summary>
        private float getTextureTime = 0.033f;

        private AgoraChannel mRtcchannel;
        private bool isReady;
        private uint senderId;
        private Coroutine checkConnectionCoroutine;
        /// <summary>
        /// Timestamp in milliseconds for the next pushed frame, reset to zero by Setup.
        /// </summary>
        private int nowPushTimestamp;

        /// <summary>
        /// The timestamp is reset before joining, so each new session stamps its first frame 0.
        /// </summary>
        public override void Setup(string room, string token)
        {
            nowPushTimestamp = 0;
            base.Setup(room, token);
            Join(room, token);
        }

        /// <summary>
        /// The watchdog is stopped before Leave, so it cannot trigger a rejoin afterward.
        /// </summary>
        public override void Stop()
        {
            base.Stop();
            if (checkConnectionCoroutine != null)
            {
                StopCoroutine(checkConnectionCoroutine);
                checkConnectionCoroutine = null;
            }
            Leave();
        }

        public override bool IsReady()
        {
            return this.isReady;
        }

        public override bool IsNotAckTooLong()
        {
            return false;
        }

        /// <summary>
        /// Records the interval so sendFrameData steps timestamps by it. The push decision itself
        /// comes from the base class.
        /// </summary>
        public override bool IsTimeToPush(float nowGetTextureTime)
        {
            getTextureTime = nowGetTextureTime;
            
            return base.IsTimeToPush(nowGetTextureTime);
        }

        /// <summary>
        /// Frame sending runs on a thread-pool task. PushFrameDataVoid does the same but gives the
        /// caller no Task to await.
        /// </summary>
        public override async Task PushFrameData(byte[] rawFrameData, int width, int height)
        {
            await Task.Run(() => { sendFrameData(rawFrameData, width, height); });
        }

        public override async void PushFrameDataVoid(byte[] rawFrameData, int width, int height)
        {
            await Task.Run(() => { sendFrameData(rawFrameData, width, height); });
        }

        private void Join(string channel, string keyToken)
        {
            this.isReady = false;
            this.nowChannel = channel;
            this.nowToken = keyToken;
            // Masks the channel name for logging by keeping its first three and last four
            // characters. Names shorter than seven characters make Remove throw.
            StringBuilder tempChannelStr = new StringBuilder(channel);
            tempChannelStr = tempChannelStr.Remove(3, tempChannelStr.Length - 7);
            tempChannelStr = tempChannelStr.Insert(3, "******");
            Debug.Log("AgoraEncodeSender calling join (channel = " + tempChannelStr + ")");

            IRtcEngine mRtcEngine = AgoraEngineInstance.Instance.GetEngine();
            // Without an engine no token is requested and no watchdog starts, so nothing retries.
            if (mRtcEngine == null)
            {
                Debug.Log("AgoraEncodeSender mRtcEngine is null");
                return;
            }
            
            mRtcEngine.SetChannelProfile(AgoraEngineInstance.CurrentChannelProfile);
            // Multi-channel mode creates a fresh channel object and sets the broadcaster role and
            // callbacks on it. Single-channel mode sets them on the shared engine, replacing its
            // earlier handlers.
            if (AgoraEngineInstance.UseMultiChannel)
            {
                mRtcchannel = mRtcEngine.CreateChannel(channel);
                mRtcchannel.SetClientRole(CLIENT_ROLE_TYPE.CLIENT_ROLE_BROADCASTER);
                
                mRtcchannel.ChannelOnConnectionStateChanged = this.OnMultiChannelConnectoinStateChanged;
                mRtcchannel.ChannelOnJoinChannelSuccess = this.onMultiChannelJoinChannelSuccess;
                mRtcchannel.ChannelOnUserJoined = this.onMultiChannelUserJoined;
            }
            else
            {
                mRtcEngine.SetClientRole(CLIENT_ROLE_TYPE.CLIENT_ROLE_BROADCASTER);
                
                mRtcEngine.OnConnectionStateChanged = this.OnConnectoinStateChanged;
                mRtcEngine.OnJoinChannelSuccess = this.onJoinChannelSuccess;
                mRtcEngine.OnUserJoined = this.onUserJoined;
            }
            AgoraEngineInstance.Instance.UpdateVideoEncodeParms();

            // Sender ids run from just above SenderIdMin up to the uint maximum 4294967295, which
            // keeps them apart from the receiver range.
            senderId = (uint)UnityEngine.Random.Range(SenderIdMin + 1, 4294967295);

            VrMeetingWebServiceHelperForAgoraToken mWebServiceHelper = new VrMeetingWebServiceHelperForAgoraToken();
            AgoraRequestAccessTokenInputData mData = new AgoraRequestAccessTokenInputData();
            mData.channelName = channel;
            mData.uid = senderId;
            mData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            
            // Joining continues in the token callbacks.
            mWebServiceHelper.GetAccessTokenRequest(mData, this.OnGetAccessTokenRequestComplete, this.OnGetAccessTokenRequestFailed);
        }

        private void OnGetAccessTokenRequestComplete(string inStr)
        {
            // In multi-channel mode a null channel means Leave ran while the token request was
            // pending, so the response is dropped.
            if (AgoraEngineInstance.UseMultiChannel && this.mRtcchannel == null)
            {
                Debug.Log("AgoraEncodeSender OnGetAccessTokenRequestComplete ignored -- channel already left");
                return;
            }
            AccessTokenData data = JsonUtility.FromJson<AccessTokenData>(inStr);
            
            StringBuilder tempAccessTokenStr = new StringBuilder(data.token);
            tempAccessTokenStr = tempAccessTokenStr.Remove(3, tempAccessTokenStr.Length - 7);
            tempAccessTokenStr = tempAccessTokenStr.Insert(3, "******");
            Debug.Log(string.Format("AgoraEncodeSender::OnGetAccessTokenRequestComplete {0}", tempAccessTokenStr));
            
            string key = data.secretKey;
            string salt = data.salt;
            // Only logs and does not return. A null salt then makes GetBytes throw below.
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(salt))
            {
                Debug.LogError("AgoraEncodeSender encryption fail -- key or salt is empty !!!!!");
            }
            IRtcEngine mRtcEngine = AgoraEngineInstance.Instance.GetEngine();
            // The salt string's ASCII bytes are cut to exactly 32. A salt of fewer than 32
            // characters makes Array.Copy throw.
            byte[] saltBytes = System.Text.Encoding.ASCII.GetBytes(salt);
            byte[] salt32Bytes = new byte[32];
            Array.Copy(saltBytes, salt32Bytes, 32);
            EncryptionConfig tempConfig = new EncryptionConfig
            {   
                encryptionMode = ENCRYPTION_MODE.AES_256_GCM2,
                encryptionKey = key,
                encryptionKdfSalt = salt32Bytes,
            };
            // Encryption is enabled on the engine in both modes, and also on the channel object in
            // multi-channel mode.
            int ret = mRtcEngine.EnableEncryption(true, tempConfig);
            if(ret < 0)
            {
                Debug.Log(string.Format("AgoraEncodeSender EnableEncryption fail result:{0}", ret));
            }
            if (AgoraEngineInstance.UseMultiChannel)
            {
                if(mRtcchannel.EnableEncryption(true, tempConfig) < 0)
                {
                    Debug.Log(string.Format("AgoraEncodeSender channel EnableEncryption fail result:{0}", ret));
                }
            }
            this.JoinChannelAndPublish(data.token);
            Debug.Log("[AgoraEncodeSender][OnGetAccessTokenRequestComplete][Leave]");
        }

        private void OnGetAccessTokenRequestFailed(string inErr)
        {
            Debug.LogError("[AgoraEncodeSender][OnGetAccessTokenRequestFailed] Err : " + inErr);
            this.Leave();
        }

        /// <summary>
        /// Joins with options that publish local video only and subscribe to nothing, then enables
        /// and unmutes local video. In multi-channel mode it also calls Publish right after
        /// JoinChannel. Negative results are only logged, and the watchdog then retries.
        /// </summary>
        private void JoinChannelAndPublish(string token)
        {
            IRtcEngine mRtcEngine = AgoraEngineInstance.Instance.GetEngine();
            if (!AgoraEngineInstance.UseMultiChannel)
            {
                int joinRet = mRtcEngine.JoinChannel(token, this.nowChannel, "", this.senderId, new ChannelMediaOptions(false, false, false, true));
                if(joinRet < 0)
                {
                    Debug.Log(string.Format("AgoraEncodeSender JoinChannel fail result:{0}", joinRet));
                }
                mRtcEngine.EnableLocalVideo(true);
                mRtcEngine.MuteLocalVideoStream(false);
            }
            else
            {
                int joinRet = this.mRtcchannel.JoinChannel(token, "", this.senderId, new ChannelMediaOptions(false, false, false, true));
                int publishRet = this.mRtcchannel.Publish();
                if(joinRet < 0)
                {
                    Debug.Log(string.Format("AgoraEncodeSender JoinChannel fail result:{0}", joinRet));
                }
                if(publishRet < 0)
                {
                    Debug.Log(string.Format("AgoraEncodeSender Publish fail result:{0}", publishRet));
                }
                mRtcEngine.EnableLocalVideo(true);
                this.mRtcchannel.MuteLocalVideoStream(false);
            }
            // Restarting the watchdog keeps only one instance counting.
            if (checkConnectionCoroutine != null)
            {
                StopCoroutine(checkConnectionCoroutine);
                checkConnectionCoroutine = null;
            } 
            checkConnectionCoroutine = StartCoroutine(this.CheckConnection());
        }

        /// <summary>
        /// Polls isReady once per real-time second. After the eighth poll without a join success,
        /// it leaves and calls Join again, which requests a new token and later starts a new
        /// watchdog.
        /// </summary>
        System.Collections.IEnumerator CheckConnection()
        {
            Debug.Log("AgoraEncodeSender Start CheckConnection");
            int nowWaitCount = 0;
            while (!isReady)
            {
                Debug.Log(string.Format("AgoraEncodeSender wait CheckConnection isReady:{0} nowWaitCount:{1}", isReady, nowWaitCount));
                yield return new WaitForSecondsRealtime(1.0f);
                if(++nowWaitCount == maxWaitCount)
                {
                    Debug.Log("AgoraEncodeSender CheckConnection reach restart -- leave and join again");
                    this.Leave();
                    this.Join(this.nowChannel, this.nowToken);
                    yield break;
                }
            }
            Debug.Log(string.Format("AgoraEncodeSender wait CheckConnection isReady:{0}, ended check", isReady));
        }

        /// <summary>
        /// Returns early without touching isReady when there is no engine instance or engine, and
        /// in multi-channel mode when there is no channel object. Otherwise it unpublishes and
        /// releases the channel, or leaves through the engine, then clears isReady.
        /// </summary>
        private void Leave()
        {
            if (AgoraEngineInstance.Instance == null)
            {
                return;
            }
            IRtcEngine mRtcEngine = AgoraEngineInstance.Instance.GetEngine();
            if (mRtcEngine == null)
            {
                return;
            }
            Debug.Log("AgoraEncodeSender calling leave");
            
            if (!AgoraEngineInstance.UseMultiChannel)
            {
                mRtcEngine.LeaveChannel();
            }
            else
            {
                if (this.mRtcchannel == null)
                    return;
                this.mRtcchannel.Unpublish();
                this.mRtcchannel.LeaveChannel();
                this.mRtcchannel.ReleaseChannel();
                this.mRtcchannel = null;
            }
            isReady = false;
        }

        #region -- Video Stream Reliable Data Transfer Interface ---

        /// <summary>
        /// Runs on a worker task and drops the frame when no engine is found. It builds a raw RGBA
        /// frame with stride set to width and stamps it. It then advances the timestamp by the
        /// interval in milliseconds, truncated by the int cast, so at 0.033 seconds frames are
        /// stamped roughly 33 ms apart.
        /// </summary>
        private void sendFrameData(byte[] rawFrameData, int width, int height)
        {
            if (IRtcEngine.QueryEngine() != null)
            {
                 var videoFrame = new ExternalVideoFrame();
                videoFrame.type = ExternalVideoFrame.VIDEO_BUFFER_TYPE.VIDEO_BUFFER_RAW_DATA;
                videoFrame.format = ExternalVideoFrame.VIDEO_PIXEL_FORMAT.VIDEO_PIXEL_RGBA;
                videoFrame.buffer = rawFrameData;
                videoFrame.stride = width;
                videoFrame.height = height;
                videoFrame.timestamp = nowPushTimestamp;
                nowPushTimestamp += (int)(getTextureTime * 1000f);
                
                AgoraEngineInstance.Instance.GetEngine().PushVideoFrame(videoFrame);
            }
        }

        #endregion -- Video Stream Reliable Data Transfer Interface ---

        #region -- Agora Event ---

        void OnConnectoinStateChanged(CONNECTION_STATE_TYPE state, CONNECTION_CHANGED_REASON_TYPE reason)
        {
            Debug.Log(string.Format("AgoraEncodeSender OnConnectoinStateChanged state:{0}, reason:{1}", state, reason));
        }

        /// <summary>
        /// isReady is set only here and in the multi-channel handler. Setting it ends the watchdog
        /// loop and makes IsReady report true.
        /// </summary>
        void onJoinChannelSuccess(string channelName, uint uid, int elapsed)
        {
            Debug.Log("AgoraEncodeSender onJoinChannelSuccess: uid = " + uid + ", sdk version:" + getSdkVersion());
            this.isReady = true;
        }

        void onUserJoined(uint uid, int elapsed)
        {
            Debug.Log("AgoraEncodeSender onUserJoined: uid = " + uid + " elapsed = " + elapsed);
        }

        void OnMultiChannelConnectoinStateChanged(string channelId, CONNECTION_STATE_TYPE state, CONNECTION_CHANGED_REASON_TYPE reason)
        {
            Debug.Log(string.Format("AgoraEncodeSender OnMultiChannelConnectoinStateChanged channelId:{0} state:{1}, reason:{2}", channelId, state, reason));
        }

        /// <summary>
        /// Multi-channel join success, with the same effect as onJoinChannelSuccess: the watchdog
        /// stops and IsReady reports true.
        /// </summary>
        void onMultiChannelJoinChannelSuccess(string channelName, uint uid, int elapsed)
        {
            Debug.Log("AgoraEncodeSender onMultiChannelJoinChannelSuccess: uid = " + uid + ", sdk version:" + getSdkVersion());
            this.isReady = true;
        }

        void onMultiChannelUserJoined(string channelName, uint uid, int elapsed)
        {
            Debug.Log(string.Format("AgoraEncodeSender onMultiChannelUserJoined: channelName:{0}, uid = {1}, elapsed = {2}",channelName, uid, elapsed));
        }

        private string getSdkVersion()
        {
            return IRtcEngine.GetSdkVersion();
        }

        void onUserOffline(uint uid, USER_OFFLINE_REASON reason)
        {
            Debug.Log("AgoraEncodeSender onUserOffline: uid = " + uid + " reason = " + reason);
        }
        
        #endregion -- end of Agora Event ---
    }
}
