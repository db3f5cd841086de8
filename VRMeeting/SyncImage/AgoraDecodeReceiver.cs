/*
 * Receives a remote video stream over the Agora RTC SDK and renders it onto the Renderer of a
 * given GameObject. Setup stores the target and calls Join, which sets the shared engine to the
 * audience role, wires callbacks and requests an access token. The token callback turns on
 * AES-256-GCM2 encryption, joins the channel and starts a watchdog coroutine. A join success sets
 * isReady, reapplies the saved mute state and starts a two-hour countdown. When a user whose id is
 * in the sender range joins, one shared VideoSurface is attached to the renderer object. Leave,
 * Stop, OnDestroy and the watchdog tear down or retry through these same fields.
 */
using System;
using System.Collections;
using agora_gaming_rtc;
using UnityEngine;
using VRMeeting.Data;
using CommonComponent;
using System.Runtime.CompilerServices;
using System.Text;
using VRMeeting;
using VRMeeting.Events.WebView;

namespace SyncImage
{
    public class AgoraDecodeReceiver : IDecodeReceiver
    {
        /// <summary>
        /// Kept together with channelName so that CheckConnection can rejoin with the same
        /// arguments Setup received.
        /// </summary>
        private string nowToken = "";
        private string channelName;
        /// <summary>
        /// Channel object used only in multi-channel mode. It is null in single-channel mode and
        /// after Leave releases it, and OnGetAccessTokenRequestComplete treats null as meaning the
        /// channel was already left.
        /// </summary>
        private AgoraChannel mRtcchannel;
        private const float Offset = 100f;
        private GameObject rendererObj;
        private Renderer rendererObjRenderer;
        private uint receiveId;
        /// <summary>
        /// Set only by the join-success callback and cleared by Join and Leave. It keeps the
        /// watchdog loop running and decides whether Leave does a full leave and raises the leave
        /// event.
        /// </summary>
        private bool isReady;
        private Coroutine checkConnectionCoroutine;
        /// <summary>
        /// Number of one-second polls CheckConnection makes before it leaves and joins again.
        /// </summary>
        private int maxWaitCount  = 8;
        /// <summary>
        /// One surface, created lazily by makeImageSurface and shared by every sender that joins.
        /// It is disabled by Leave and destroyed on teardown.
        /// </summary>
        private VideoSurface videoSurface;
        private bool useEngineEncryption;
        /// <summary>
        /// Last requested mute state. onJoinChannelSuccess reapplies it after every successful
        /// join, so a rejoin keeps the state.
        /// </summary>
        private bool isMute;
        /// <summary>
        /// Two-hour countdown started on join success. Leave stops it.
        /// </summary>
        private Coroutine countDownForPreventIdleCoroutine;

        public void SetUseEngineEncryption(bool useEngineEncryption)
        {
            Debug.Log($"{nameof(AgoraDecodeReceiver)} SetUseEngineEncryption {useEngineEncryption}");
            this.useEngineEncryption = useEngineEncryption;
        }
        
        /// <summary>
        /// GetComponent is called on rendererObj directly, so rendererObj must not be null. Join
        /// then carries on asynchronously through the token request.
        /// </summary>
        public override void Setup(string room, string token, GameObject rendererObj)
        {
            this.rendererObj = rendererObj;
            this.rendererObjRenderer = rendererObj.GetComponent<Renderer>();
            Join(room, token);
        }
        
        /// <summary>
        /// Stopping the watchdog after leaving keeps it from calling Join again once the channel is
        /// gone.
        /// </summary>
        public override void Stop()
        {
            Leave();
            if (checkConnectionCoroutine != null)
            {
                StopCoroutine(checkConnectionCoroutine);
                checkConnectionCoroutine = null;
            }
        }

        public override bool IsNotAckTooLong()
        {
            return false;
        }
        
        /// <summary>
        /// Leaves when a join has finished or when a multi-channel object still exists, so a
        /// channel that is still being set up is also released. The surface is destroyed in either
        /// case.
        /// </summary>
        private void OnDestroy()
        {
            Debug.Log($"{nameof(AgoraDecodeReceiver)} OnDestroy");
            if (isReady || mRtcchannel != null)
            {
                Leave();
            }
            Destroy(videoSurface);
        }

        private void Join(string channel, string token)
        {
            // Clearing isReady first keeps any running watchdog waiting. It also makes Leave treat
            // the receiver as not joined until a new success callback arrives.
            isReady = false;
            nowToken = token;
            channelName = channel;
            // Masks the channel name for logging by keeping its first three and last four
            // characters, e.g. abcdefghij becomes abc******ghij. A name shorter than seven
            // characters makes Remove throw ArgumentOutOfRangeException.
            StringBuilder sb = new StringBuilder(channel);
            sb = sb.Remove(3, channel.Length - 7);
            sb = sb.Insert(3,"******");
            Debug.Log($"{nameof(AgoraDecodeReceiver)} calling join (channel = " + sb + ")");
            var engine = AgoraEngineInstance.Instance.GetEngine();
            // Without an engine the join stops here: no token request is sent and no watchdog
            // starts, so nothing retries.
            if (engine == null)
            {
                Debug.Log($"{nameof(AgoraDecodeReceiver)} mRtcEngine is null");
                return ;
            }
            
            engine.SetChannelProfile(AgoraEngineInstance.CurrentChannelProfile);
            // The receiver joins as an audience member at the ultra-low audience latency level, so
            // it only watches and never publishes.
            ClientRoleOptions roleOption = new ClientRoleOptions();
            roleOption.audienceLatencyLevel =
                AUDIENCE_LATENCY_LEVEL_TYPE.AUDIENCE_LATENCY_LEVEL_ULTRA_LOW_LATENCY;
            engine.SetClientRole(CLIENT_ROLE_TYPE.CLIENT_ROLE_AUDIENCE,roleOption);

            if (AgoraEngineInstance.UseMultiChannel)
            {
                // Any channel object left from an earlier join is left and released before a new
                // one is created, so at most one multi-channel object is held.
                if (mRtcchannel != null)
                {
                    Debug.LogWarning($"{nameof(AgoraDecodeReceiver)} mRtcchannel is null, leave and release it");
                    mRtcchannel.LeaveChannel();
                    mRtcchannel.ReleaseChannel();
                    mRtcchannel = null;
                }
                mRtcchannel = engine.CreateChannel(channel);
                mRtcchannel.ChannelOnConnectionStateChanged = OnChannelConnectoinStateChanged;
                mRtcchannel.ChannelOnJoinChannelSuccess = onJoinChannelSuccess;
                mRtcchannel.ChannelOnUserJoined = onMultiChannelUserJoined;
            }
            else
            {
                // In single-channel mode the callbacks go on the shared engine. Plain assignment
                // replaces whatever handlers were set there before.
                engine.OnConnectionStateChanged = OnConnectoinStateChanged;
                engine.OnJoinChannelSuccess = onJoinChannelSuccess;
                engine.OnUserJoined = onUserJoined;
            }
            
            // These stats and video-state handlers are set on the engine in both modes, and they
            // only log.
            engine.OnRemoteVideoStats = OnRemoteVideoStats;
            engine.OnRemoteAudioStats = OnRemoteAudioStats;
            engine.OnUserEnableLocalVideo = OnUserEnableLocalVideo;
            engine.OnRemoteVideoStateChanged = OnRemoteVideoStateChanged;
            
            // Receiver ids are drawn from 1 up to just under SenderIdMin, below every id
            // AgoraEncodeSender picks. This lets the join handlers tell senders apart by uid
            // alone.
            receiveId = (uint) UnityEngine.Random.Range(1f, AgoraEncodeSender.SenderIdMin - 1u);
            VrMeetingWebServiceHelperForAgoraToken helper = new VrMeetingWebServiceHelperForAgoraToken();
            AgoraRequestAccessTokenInputData accessTokenInputData = new AgoraRequestAccessTokenInputData()
            {
                channelName = channel,
                uid =  receiveId,
                token =  VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token
            }; 
            // The request carries the channel, the chosen uid and the current file room's session
            // token. The join itself continues in OnGetAccessTokenRequestComplete, or ends in
            // OnGetAccessTokenRequestFailed.
            helper.GetAccessTokenRequest(accessTokenInputData, OnGetAccessTokenRequestComplete, OnGetAccessTokenRequestFailed);
        }
        
        /// <summary>
        /// Parses the token response, builds the encryption config from its secret key and salt,
        /// joins with the returned token, then restarts the watchdog.
        /// </summary>
        private void OnGetAccessTokenRequestComplete(string inStr)
        {
            var accessTokenData  = JsonUtility.FromJson<AccessTokenData>(inStr);
            // Masks the access token for logging the same way as the channel name, keeping the
            // first three and last four characters.
            StringBuilder str = new StringBuilder(accessTokenData.token);
            str = str.Remove(3, str.Length - 7);
            str = str.Insert(3,"******");
            var key = accessTokenData.secretKey;
            var salt = accessTokenData.salt;
            Debug.Log($"{nameof(AgoraDecodeReceiver)}::{nameof(OnGetAccessTokenRequestComplete)} {str}");

            // This check only logs and does not return. A null salt then makes GetBytes throw
            // below.
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(salt))
            {
                Debug.LogError($"{nameof(AgoraDecodeReceiver)} encryption fail -- key or salt is empty !!!!!");
            }

            var engine = AgoraEngineInstance.Instance.GetEngine();
            
            // The KDF salt is the ASCII bytes of the salt string, cut to exactly 32 bytes.
            // Array.Copy throws when the string has fewer than 32 characters.
            var kdfSaltBytesArray = System.Text.Encoding.ASCII.GetBytes(salt);
            byte[] bytesArray32 = new byte[32];
            Array.Copy(kdfSaltBytesArray, bytesArray32, 32);
            var config = new EncryptionConfig();
            config.encryptionMode = ENCRYPTION_MODE.AES_256_GCM2;
            config.encryptionKey = key;
            config.encryptionKdfSalt = bytesArray32;
            
            Debug.Log($"{nameof(AgoraDecodeReceiver)} EnableEncryption useEngineEncryption: {useEngineEncryption}");
            // Single-channel mode enables encryption and joins through the shared engine.
            // Multi-channel mode does both on mRtcchannel instead.
            if (!AgoraEngineInstance.UseMultiChannel)
            {
                var ret = engine.EnableEncryption(true, config);
                if (ret < 0)
                {
                    Debug.Log($"{nameof(AgoraDecodeReceiver)} EnableEncryption Engine fail result:{ret}");
                }
                Debug.Log($"{nameof(AgoraDecodeReceiver)} JoinChannel Engine channelName:" + channelName);

                // Joins with the fetched token and receiveId. The options subscribe to remote
                // audio and video and publish nothing. A negative result is only logged, and the
                // watchdog then retries.
                var ret2 = engine.JoinChannel(accessTokenData.token, channelName, "", receiveId,
                    new ChannelMediaOptions(true, true, false, false));
                if (ret2 < 0)
                {
                    Debug.Log($"{nameof(AgoraDecodeReceiver)} JoinChannel  fail result: {ret2}");
                }
            }
            else
            {
                // mRtcchannel is null here when Leave ran while the token request was pending.
                // Returning skips both the join and the watchdog.
                if (mRtcchannel == null)
                {
                    Debug.LogWarning($"{nameof(AgoraDecodeReceiver)} mRtcchannel is null return, it's maybe the channel already leave");
                    return;
                }
                var ret = mRtcchannel.EnableEncryption(true, config);
                if (ret < 0)
                {
                    Debug.Log($"{nameof(AgoraDecodeReceiver)} mRtcchannel EnableEncryption Engine fail result:{ret}");
                }
                Debug.Log($"{nameof(AgoraDecodeReceiver)} mRtcchannel JoinChannel Engine channelName:" + channelName);

                var ret2 = mRtcchannel.JoinChannel(accessTokenData.token, "", receiveId,
                    new ChannelMediaOptions(true, true, false, false));
                if (ret2 < 0)
                {
                    Debug.Log($"{nameof(AgoraDecodeReceiver)} mRtcchannel JoinChannel fail result: {ret2}");
                } 
            }
            
            // Any earlier watchdog is stopped first, so only one instance counts toward a retry.
            if (checkConnectionCoroutine != null)
            {
                StopCoroutine(checkConnectionCoroutine);
                checkConnectionCoroutine = null;
            }
            checkConnectionCoroutine = StartCoroutine(CheckConnection());
            Debug.Log($"[{nameof(AgoraDecodeReceiver)}][OnGetAccessTokenRequestComplete][Leave]");
        }
        
        /// <summary>
        /// Logs the bytes as array-initializer text, e.g. bytes 1 and 2 log as new byte[] { 1, 2,
        /// }.
        /// </summary>
        public void PrintByteArray(byte[] bytes)
        {
            var sb = new StringBuilder("[AgoraDecodeReceiver] new byte[] { ");
            foreach (var b in bytes)
            {
                sb.Append(b + ", ");
            }
            sb.Append("}");
            Debug.Log($"{sb}");
        }
                

        /// <summary>
        /// Watchdog that polls isReady once per real-time second, so Time.timeScale does not slow
        /// it. If there is still no join success, it leaves and calls Join again with the saved
        /// channel and token. Join fetches a new token and starts a fresh watchdog, so retries
        /// repeat until a join succeeds.
        /// </summary>
        IEnumerator CheckConnection()
        {
            Debug.Log($"{nameof(AgoraDecodeReceiver)} Start CheckConnection");
            int nowWaitCount = 0;
            while (!isReady)
            {
                Debug.Log($"{nameof(AgoraDecodeReceiver)} wait CheckConnection isReady:{isReady} nowWaitCount:{nowWaitCount}");
                yield return new WaitForSecondsRealtime(1f);
                // nowWaitCount reaches maxWaitCount after the eighth one-second wait, about eight
                // seconds after the watchdog started.
                if (++nowWaitCount == maxWaitCount)
                {
                    Debug.Log($"{nameof(AgoraDecodeReceiver)} CheckConnection reach restart -- leave and join again");
                    Leave();
                    Join(channelName, nowToken);
                    yield break;
                }
            }

            Debug.Log($"{nameof(AgoraDecodeReceiver)} wait CheckConnection isReady:{isReady}, ended check");

        }

        /// <summary>
        /// A failed token request only leaves. No watchdog was started on this path, so nothing
        /// retries.
        /// </summary>
        private void OnGetAccessTokenRequestFailed(string inErr)
        {
            Debug.LogError($"[{nameof(AgoraDecodeReceiver)}][OnGetAccessTokenRequestFailed] Err : {inErr}");
            Leave();
        }
        
        /// <summary>
        /// Always stops the idle countdown and disables the surface. If no join has succeeded, it
        /// only releases a multi-channel object and returns without raising an event. Otherwise it
        /// leaves through the channel object or the engine, depending on mode, clears isReady and
        /// raises AgoraChannelLeaveEvent with the channel name.
        /// </summary>
        private void Leave()
        {
            Debug.Log($"{nameof(AgoraDecodeReceiver)} calling leave");
            if (countDownForPreventIdleCoroutine != null)
            {
                StopCoroutine(countDownForPreventIdleCoroutine);
                countDownForPreventIdleCoroutine = null;
            }

            if (videoSurface)
            {
                videoSurface.SetEnable(false);
            }

            if (!isReady)
            {
                if (mRtcchannel != null)
                {
                    mRtcchannel.LeaveChannel();
                    mRtcchannel.ReleaseChannel();
                    mRtcchannel = null;
                }
                Debug.Log($"{nameof(AgoraDecodeReceiver)}-leave, but isReady is false, return");
                return;
            }
            Debug.Log($"{nameof(AgoraDecodeReceiver)} leave channel and send leave event");
            if (AgoraEngineInstance.UseMultiChannel)
            {
                if (mRtcchannel != null)
                {
                    mRtcchannel.LeaveChannel();
                    mRtcchannel.ReleaseChannel();
                    mRtcchannel = null;
                }
            }
            else
            {
                var engine = AgoraEngineInstance.Instance.GetEngine();
                if (engine != null)
                {
                    engine.LeaveChannel();
                }
            }
            isReady = false;
            EventBus.TriggerEvent(new AgoraChannelLeaveEvent(channelName));
        }
        
        /// <summary>
        /// Stores the state so onJoinChannelSuccess can reapply it. It is applied now to the
        /// channel object, or to the engine in single-channel mode. In multi-channel mode with no
        /// channel yet, the state is only stored.
        /// </summary>
        public void MuteRemoteAudioStream(bool nowIsMute)
        {
            Debug.Log($"{nameof(AgoraDecodeReceiver)} MuteRemoteAudioStream nowIsMute: {nowIsMute}");
            isMute = nowIsMute;
            if (mRtcchannel != null)
            {
                mRtcchannel.MuteAllRemoteAudioStreams(isMute);
            }
            else if (!AgoraEngineInstance.UseMultiChannel)
            {
                var engine = AgoraEngineInstance.Instance.GetEngine();
                if (engine != null)
                {
                    engine.MuteAllRemoteAudioStreams(isMute);
                }
            }
        }
        
        private void OnConnectoinStateChanged(CONNECTION_STATE_TYPE state,
            CONNECTION_CHANGED_REASON_TYPE reason)
        {
            Debug.Log($"{nameof(AgoraDecodeReceiver)} OnConnectoinStateChanged, state:{state}, reason:{reason}");
        }
        
        private void OnChannelConnectoinStateChanged(String channelName, CONNECTION_STATE_TYPE state,
            CONNECTION_CHANGED_REASON_TYPE reason)
        {
            Debug.Log($"{nameof(AgoraDecodeReceiver)} OnChannelConnectoinStateChanged, {channelName}, state:{state}, reason:{reason}");
        }

        /// <summary>
        /// Join-success handler shared by both modes. It marks the receiver ready, which ends the
        /// watchdog loop, then reapplies the saved mute state and restarts the two-hour countdown.
        /// </summary>
        private void onJoinChannelSuccess(string channelName, uint uid, int elapsed)
        {
            Debug.Log($"{nameof(AgoraDecodeReceiver)} onJoinChannelSuccess: uid = " + uid + ", sdk version:" + getSdkVersion());
            isReady = true;
            if (mRtcchannel != null)
            {
                mRtcchannel.MuteAllRemoteAudioStreams(isMute);
            }
            else if (!AgoraEngineInstance.UseMultiChannel)
            {
                var engine = AgoraEngineInstance.Instance.GetEngine();
                if (engine != null)
                {
                    engine.MuteAllRemoteAudioStreams(isMute);
                }
            }
            if (countDownForPreventIdleCoroutine != null)
            {
                StopCoroutine(countDownForPreventIdleCoroutine);
                countDownForPreventIdleCoroutine = null;
            }

            countDownForPreventIdleCoroutine = StartCoroutine(CountDownForPreventIdle());
        }
        
        /// <summary>
        /// Counts down 7200 seconds in 60-second steps of scaled game time. The count falls from
        /// 7200 to 0 after 120 waits, so the next pass leaves and destroys the surface about two
        /// hours after joining.
        /// </summary>
        private IEnumerator CountDownForPreventIdle()
        {
            int maxShareSec = 7200; // 2hr Max
            while (true)
            {
                if (maxShareSec <= 0)
                {
                    Debug.Log($"[{nameof(AgoraDecodeReceiver)}:{nameof(CountDownForPreventIdle)}] reach maxShareSec, stop receiving");
                    Leave();
                    Destroy(videoSurface);
                    yield break;
                }

                maxShareSec -= 60;
                yield return new WaitForSeconds(60f);
            }
        }

        private void onUserJoined(uint uid, int elapsed)
        {
            Debug.Log($"{nameof(AgoraDecodeReceiver)} onUserJoined: uid = " + uid + " elapsed = " + elapsed);
            // Only uids above SenderIdMin, the range AgoraEncodeSender draws from, get a surface.
            // Other receivers joining are ignored.
            if (uid <= AgoraEncodeSender.SenderIdMin)
            {
                return;
            }

            Debug.Log($"{nameof(AgoraDecodeReceiver)} onUserJoined -- is sender id create video Surface");
            // The one shared surface is pointed at the newest sender that joined.
            VideoSurface videoSurface =  makeImageSurface(uid.ToString());
            if (videoSurface != null)
            {
                videoSurface.SetForUser(uid);
                Debug.Log("uid:"+uid);
                videoSurface.SetVideoSurfaceType(AgoraVideoSurfaceType.Renderer);
                videoSurface.SetEnable(true);
            }
        }
        
        /// <summary>
        /// Multi-channel counterpart of onUserJoined. It uses the same sender filter, but binds the
        /// surface to the user within channelId.
        /// </summary>
        private void onMultiChannelUserJoined(string channelId, uint uid, int elapsed)
        {
            Debug.Log($"{nameof(AgoraDecodeReceiver)} onMultiChannelUserJoined onUserJoined: channelId: {channelId}, uid = {uid}, elapsed = {elapsed}");
            if (uid <= AgoraEncodeSender.SenderIdMin)
            {
                return;
            }

            Debug.Log($"{nameof(AgoraDecodeReceiver)} onMultiChannelUserJoined -- is sender id create video Surface");
            VideoSurface videoSurface =  makeImageSurface(uid.ToString());
            if (videoSurface != null)
            {
                videoSurface.SetForMultiChannelUser(channelId, uid);
                Debug.Log("uid:"+uid);
                videoSurface.SetVideoSurfaceType(AgoraVideoSurfaceType.Renderer);
                videoSurface.SetEnable(true);
            }
        }

        private void OnRemoteVideoStats(RemoteVideoStats remoteVideoStats)
        {
            Debug.Log($"{nameof(AgoraDecodeReceiver)} {nameof(OnRemoteVideoStats)} -- delay: {remoteVideoStats.delay}, " +
                      $"publishDuration:{remoteVideoStats.publishDuration}, receivedBitrate:{remoteVideoStats.receivedBitrate}, " +
                      $"frozenRate:{remoteVideoStats.frozenRate}, rendererOutputFrameRate:{remoteVideoStats.rendererOutputFrameRate}");
        }

        private void OnRemoteAudioStats(RemoteAudioStats remoteAudioStats)
        {
            Debug.Log($"{nameof(AgoraDecodeReceiver)} {nameof(OnRemoteAudioStats)} -- {remoteAudioStats}");
        }

        private void OnUserEnableLocalVideo(uint uid,  bool enabled)
        {
            Debug.Log($"{nameof(AgoraDecodeReceiver)} {nameof(OnUserEnableLocalVideo)} -- uid:{uid}, enabled:{enabled}");
        }
        
        private void OnRemoteVideoStateChanged(uint uid,
            REMOTE_VIDEO_STATE state,
            REMOTE_VIDEO_STATE_REASON reason,
            int elapsed)
        {
            Debug.Log($"{nameof(AgoraDecodeReceiver)} {nameof(OnRemoteVideoStateChanged)} -- uid:{uid}, state:{state}, reason:{reason}");
        }
        
        private string getSdkVersion()
        {
            return IRtcEngine.GetSdkVersion();
        }

        /// <summary>
        /// Adds the VideoSurface to rendererObj once and reuses it afterward, re-enabling it on
        /// reuse. It returns null when rendererObj is missing or AddComponent throws, so callers
        /// then skip configuring it.
        /// </summary>
        public VideoSurface makeImageSurface(string goName)
        {
            if (videoSurface == null)
            {
                try
                {
                    if (rendererObj == null)
                    {
                        Debug.LogError($"{nameof(AgoraDecodeReceiver)} rendererObj is null");
                        return null;
                    }
                    videoSurface = rendererObj.AddComponent<VideoSurface>();
                }
                catch (Exception e)
                {
                    Debug.LogError($"{nameof(AgoraDecodeReceiver)} error " + e);
                    return null;
                }
            }
            else
            {
                videoSurface.SetEnable(true);
            }


            return videoSurface;
        }
        


        /// <summary>
        /// Destroying the surface and clearing the field makes the next makeImageSurface call add a
        /// fresh component.
        /// </summary>
        private void onUserOffline(uint uid, USER_OFFLINE_REASON reason)
        {
            Debug.Log(nameof(AgoraDecodeReceiver) + " onUserOffline: uid = " + uid +  " reason = " + reason);
            Destroy(videoSurface);
            videoSurface = null;
        }
    }
}
