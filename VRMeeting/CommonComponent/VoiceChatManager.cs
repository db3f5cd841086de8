/*
 * Coordinates the room's voice chat through an IVoiceChat component on the same object. Public
 * calls to join, leave, mute or tune audio pass straight to the plugin, and the plugin's events
 * come back into handlers that track session state. Three flags shape that state: isInVoiceSession
 * says the app wants voice, hasJoinedVoiceSession says a join actually succeeded, and isRejoining
 * marks a retry loop in progress. Local speaking is detected by a VadUtil added to this object,
 * and every outcome reaches the app through empty protected virtual hooks that a subclass
 * overrides.
 */
using System.Collections;
using CommonComponent.MicrophoneRecording;
using CommonComponent.Vad;
using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// Voice chat of the room: drives the voice chat plugin (IVoiceChat), rejoins the voice session after a drop,
    /// and detects whether the local player speaks.
    /// </summary>
    public class VoiceChatManager : MonoBehaviour
    {
        private static VoiceChatManager voiceChatManager;

        /// <summary>
        /// Found by a scene search on first use and then cached; Awake does not assign it.
        /// </summary>
        public static VoiceChatManager instance
        {
            get
            {
                if (voiceChatManager == null)
                {
                    voiceChatManager = FindObjectOfType<VoiceChatManager>();
                }
                return voiceChatManager;
            }
        }

        /// <summary>
        /// With 3 tries spaced 3 s apart, giving up takes about 9 s after a drop.
        /// </summary>
        private const int maxRejoinRetryCount = 3;
        private const float rejoinWaitingTime = 3f;

        protected IVoiceChat voiceChat = null;
        private bool isApplicationPauseHandlerEnabled = false;
        private bool isInVoiceSession = false;
        private bool hasJoinedVoiceSession = false;
        private bool isRejoining = false;
        private IEnumerator rejoinCoroutine = null;

        private VadUtil localPlayerVad = null;
        private bool isDetectingLocalPlayerSpeak = false;

        protected virtual void Awake()
        {
            // the voice chat plugin sits beside the manager
            voiceChat = GetComponent<IVoiceChat>();

            // Other-player events go straight to the virtual hooks; only the local join and
            // disconnect events pass through the session logic here.
            voiceChat.StartListeningToLocalPlayerJoinedSessionEvent(OnLocalPlayerJoinedSession);
            voiceChat.StartListeningToLocalPlayerDisconnectedEvent(OnLocalPlayerDisconnected);
            voiceChat.StartListeningToOtherPlayerJoinedSessionEvent(OnOtherPlayerJoinedSession);
            voiceChat.StartListeningToOtherPlayerLeftSessionEvent(OnOtherPlayerLeftSession);
            voiceChat.StartListeningToOtherPlayerStartedSpeakingEvent(OnOtherPlayerStartedSpeaking);
            voiceChat.StartListeningToOtherPlayerStoppedSpeakingEvent(OnOtherPlayerStoppedSpeaking);
        }

        protected virtual void OnDestroy()
        {
            // Unsubscribes the same delegates so the plugin keeps no callbacks into a destroyed
            // manager.
            if (voiceChat != null)
            {
                voiceChat.StopListeningToLocalPlayerJoinedSessionEvent(OnLocalPlayerJoinedSession);
                voiceChat.StopListeningToLocalPlayerDisconnectedEvent(OnLocalPlayerDisconnected);
                voiceChat.StopListeningToOtherPlayerJoinedSessionEvent(OnOtherPlayerJoinedSession);
                voiceChat.StopListeningToOtherPlayerLeftSessionEvent(OnOtherPlayerLeftSession);
                voiceChat.StopListeningToOtherPlayerStartedSpeakingEvent(OnOtherPlayerStartedSpeaking);
                voiceChat.StopListeningToOtherPlayerStoppedSpeakingEvent(OnOtherPlayerStoppedSpeaking);
            }
        }

        private void OnApplicationPause(bool isPaused)
        {
            // Pausing matters only when the app has enabled this handler and a session is wanted;
            // recording stops on pause and restarts on resume.
            if (!isApplicationPauseHandlerEnabled || !isInVoiceSession)
            {
                return;
            }

            if (isPaused)
            {
                voiceChat.StopRecording();
            }
            else
            {
                voiceChat.StartRecording();
            }
        }

        #region session
        /// <summary>
        /// Join the voice session of the room the local player is in.
        /// </summary>
        public void JoinVoiceSession(string localPlayerId)
        {
            // A second join while a session is wanted is ignored.
            if (isInVoiceSession)
            {
                return;
            }
            isInVoiceSession = true;
            // Cleared so that a disconnect arriving before the plugin's joined event counts as a
            // connection failure, not as a drop to rejoin.
            hasJoinedVoiceSession = false;
            voiceChat.ActivateVoice(NetworkSolution.Photon, gameObject, localPlayerId, true);
        }

        /// <summary>
        /// Leave the voice session.
        /// </summary>
        public void LeaveVoiceSession()
        {
            if (!isInVoiceSession)
            {
                return;
            }
            // Cleared before deactivating, so OnLocalPlayerDisconnected ignores any disconnect the
            // plugin raises while leaving. Rejoining is stopped first so no retry reconnects
            // afterwards.
            isInVoiceSession = false;
            StopRejoining();
            voiceChat.DeactivateVoice();
        }

        public void EnableApplicationPauseHandler(bool isEnable)
        {
            isApplicationPauseHandlerEnabled = isEnable;
        }

        public void RegisterPlayerAudioObject(string playerId, GameObject audioObj)
        {
            voiceChat.RegisterPlayerAudioObject(playerId, audioObj);
        }

        public void KeepOtherPlayerVoiceObject(string playerId)
        {
            voiceChat.KeepOtherPlayerVoiceObject(playerId);
        }

        private void OnLocalPlayerJoinedSession()
        {
            // A join during rejoining ends the retry loop and is reported as a rejoin; any other
            // join is reported as a first join.
            hasJoinedVoiceSession = true;
            if (isRejoining)
            {
                StopRejoining();
                OnLocalPlayerRejoinedSession();
            }
            else
            {
                OnLocalPlayerJoinedSessionNotify();
            }
        }

        private void OnLocalPlayerDisconnected(VoiceChatDisconnectedCause cause)
        {
            // Drops are ignored when no session is wanted or a retry loop is already running, so
            // failures between retries never start a second loop.
            if (!isInVoiceSession || isRejoining)
            {
                return;
            }

            // Never joined: report a connection failure and do not retry.
            if (!hasJoinedVoiceSession)
            {
                OnLocalPlayerConnectionFail(cause);
                return;
            }

            // A disconnect by client logic is passed on without retrying.
            if (cause == VoiceChatDisconnectedCause.DisconnectByClientLogic)
            {
                OnLocalPlayerDisconnectedNotify(cause);
                return;
            }
            // The enumerator is kept so StopRejoining can stop this exact coroutine.
            rejoinCoroutine = RejoinVoiceSessionCoroutine(cause);
            StartCoroutine(rejoinCoroutine);
        }

        // The drop is told (its error dialog leads out of the room) only once rejoining has given up.
        private IEnumerator RejoinVoiceSessionCoroutine(VoiceChatDisconnectedCause cause)
        {
            isRejoining = true;
            // Example: after a ServerTimeout drop at t = 0, the loop reconnects at 0, 3 and 6 s
            // and checks at 3, 6 and 9 s. If all three checks fail, the rejoin-failed hook runs,
            // then the disconnect is reported with the original ServerTimeout cause.
            for (int retryCount = 1; retryCount <= maxRejoinRetryCount; retryCount++)
            {
                OnLocalPlayerStartRejoiningSession(retryCount, maxRejoinRetryCount);
                voiceChat.ConnectVoice();
                yield return new WaitForSeconds(rejoinWaitingTime);
                if (voiceChat.IsJoinedVoiceChatSession())
                {
                    // On success the coroutine leaves isRejoining and rejoinCoroutine as they are;
                    // only StopRejoining clears them.
                    yield break;
                }
            }

            isRejoining = false;
            rejoinCoroutine = null;
            OnLocalPlayerRejoinSessionFailed();
            OnLocalPlayerDisconnectedNotify(cause);
        }

        private void StopRejoining()
        {
            // Works with no loop running; it then only clears isRejoining.
            if (rejoinCoroutine != null)
            {
                StopCoroutine(rejoinCoroutine);
                rejoinCoroutine = null;
            }
            isRejoining = false;
        }
        #endregion

        #region microphone and audio processing
        public bool IsLocalPlayerMute()
        {
            return voiceChat.IsLocalPlayerMute();
        }

        public void MuteLocalPlayer(bool isMute)
        {
            // The state is read before and after, so the hook fires only on a real change; muting
            // a player who is already muted sends no notification.
            bool wasMute = voiceChat.IsLocalPlayerMute();
            voiceChat.MuteLocalPlayer(isMute);
            if (wasMute != voiceChat.IsLocalPlayerMute())
            {
                OnLocalPlayerMuteStateChanged(voiceChat.IsLocalPlayerMute());
            }
        }

        public bool IsRemotePlayerMute(string playerId)
        {
            return voiceChat.IsRemotePlayerMute(playerId);
        }

        public void SetVoiceDetectionThreshold(float threshold)
        {
            voiceChat.SetVoiceDetectionThreshold(threshold);
        }

        public void RestartAudioSource()
        {
            voiceChat.RestartAudioSource();
        }

        public void EnableAEC(bool isEnable)
        {
            voiceChat.EnableAEC(isEnable);
        }

        public bool IsAECEnabled()
        {
            return voiceChat.IsAECEnabled();
        }

        public void EnableAGC(bool isEnable)
        {
            voiceChat.EnableAGC(isEnable);
        }

        public bool IsAGCEnabled()
        {
            return voiceChat.IsAGCEnabled();
        }

        public void EnableNoiseSuppression(bool isEnable)
        {
            voiceChat.EnableNoiseSuppression(isEnable);
        }

        public bool IsNoiseSuppressionEnabled()
        {
            return voiceChat.IsNoiseSuppressionEnabled();
        }

        public void EnableWebRtcDsp(bool isEnable)
        {
            voiceChat.EnableWebRtcDsp(isEnable);
        }

        public bool IsWebRtcDspEnabled()
        {
            return voiceChat.IsWebRtcDspEnabled();
        }

        public void StartSpatialTrackObject(string playerId, GameObject targetObj)
        {
            voiceChat.StartSpatialTrackObject(playerId, targetObj);
        }

        public void StopSpatialTrackObject(string playerId, GameObject targetObj)
        {
            voiceChat.StopSpatialTrackObject(playerId, targetObj);
        }
        #endregion

        #region local player speaking
        /// <summary>
        /// Start to detect the local player's speaking on the microphone (voice activity detection).
        /// </summary>
        public void StartDetectLocalPlayerSpeak()
        {
            // The guard prevents OnLocalPlayerSpeakDetected from being subscribed twice, which
            // would report every change two times.
            if (isDetectingLocalPlayerSpeak)
            {
                Debug.Log("[VoiceChatManager][StartDetectLocalPlayerSpeak] already detecting, skip...");
                return;
            }

            // VadUtil reads the recorded microphone clip through MicResource, so recording must
            // run first; it is left running after detection stops.
            if (!MicrophoneRecordingManager.IsRecording())
            {
                MicrophoneRecordingManager.StartRecording();
            }

            // One VadUtil is added and then reused across starts.
            if (localPlayerVad == null)
            {
                localPlayerVad = gameObject.AddComponent<VadUtil>();
            }
            // Subscribed before StartVAD so the first detection is not missed.
            localPlayerVad.StartListeningToDetectedEvent(OnLocalPlayerSpeakDetected);
            localPlayerVad.StartVAD();
            isDetectingLocalPlayerSpeak = true;
        }

        /// <summary>
        /// Stop to detect the local player's speaking.
        /// </summary>
        public void StopDetectLocalPlayerSpeak()
        {
            if (!isDetectingLocalPlayerSpeak)
            {
                return;
            }

            isDetectingLocalPlayerSpeak = false;
            // The listener is removed before StopVAD, so the false that StopVAD would send is
            // never received. wasSpeaking is read first and the stop hook is called directly, so
            // the app hears exactly one stop.
            localPlayerVad.StopListeningToDetectedEvent(OnLocalPlayerSpeakDetected);
            bool wasSpeaking = localPlayerVad.IsSpeaking();
            localPlayerVad.StopVAD();
            if (wasSpeaking)
            {
                OnLocalPlayerStoppedSpeaking();
            }
        }

        private void OnLocalPlayerSpeakDetected(bool isSpeaking)
        {
            if (isSpeaking)
            {
                OnLocalPlayerStartedSpeaking();
            }
            else
            {
                OnLocalPlayerStoppedSpeaking();
            }
        }
        #endregion

        #region notifications for the app
        /// <summary>
        /// Empty hooks: the base class does nothing, and a subclass overrides the ones it needs to
        /// reach the app.
        /// </summary>
        protected virtual void OnLocalPlayerJoinedSessionNotify() { }
        protected virtual void OnLocalPlayerDisconnectedNotify(VoiceChatDisconnectedCause cause) { }
        protected virtual void OnLocalPlayerConnectionFail(VoiceChatDisconnectedCause cause) { }
        protected virtual void OnLocalPlayerStartRejoiningSession(int retryCount, int maxRetryCount) { }
        protected virtual void OnLocalPlayerRejoinedSession() { }
        protected virtual void OnLocalPlayerRejoinSessionFailed() { }
        protected virtual void OnLocalPlayerMuteStateChanged(bool isMute) { }
        /// <summary>
        /// These other-player hooks are registered straight with the plugin in Awake.
        /// </summary>
        protected virtual void OnOtherPlayerJoinedSession(string playerId, SessionAudioInfo sessionAudioInfo) { }
        protected virtual void OnOtherPlayerLeftSession(string playerId) { }
        protected virtual void OnOtherPlayerStartedSpeaking(string playerId, AudioSource audioSource) { }
        protected virtual void OnOtherPlayerStoppedSpeaking(string playerId) { }
        protected virtual void OnLocalPlayerStartedSpeaking() { }
        protected virtual void OnLocalPlayerStoppedSpeaking() { }
        #endregion
    }
}
