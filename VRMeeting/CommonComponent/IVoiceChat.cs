/*
 * Abstract voice chat contract that a concrete plugin subclass implements: activating and
 * connecting a session, choosing the microphone, muting and deafening, sending speech to everyone,
 * to one player or to numbered groups, spatial playback tied to scene objects, audio processing
 * switches, and callback registration. Players are keyed by string ids and groups by byte ids. The
 * protected fields give every subclass one shared place for the callbacks handed to the Start/Stop
 * listening pairs and for two feature flags. A subclass's session code and its listening methods
 * can therefore work on the same state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace CommonComponent
{
    /// <summary>
    /// A voice chat plugin (e.g. PhotonVoiceChat): session, microphone, mute, groups, spatial audio and the
    /// speaking/session callbacks the voice chat manager listens to.
    /// </summary>
    public abstract class IVoiceChat : MonoBehaviour
    {
        /// <summary>
        /// Where captured audio comes from; Unknown is the first member and is therefore the enum's
        /// default value.
        /// </summary>
        public enum MicrophoneType
        {
            Unknown,
            Unity,
            Custom,
            Native,
        }

        /// <summary>
        /// Starts false, the same value that ActivateVoice's isEnableOtherPlayerSpeakingEvent
        /// parameter defaults to.
        /// </summary>
        protected bool isOtherPlayerSpeakingEventEnabled = false;
        /// <summary>
        /// Starts true, unlike the speaking-event flag above; subclasses inherit it as their
        /// initial spatialization setting.
        /// </summary>
        protected bool isOtherPlayerSpatializeEnabled = true;

        /// <summary>
        /// One delegate field per event; C# delegates are multicast, so a subclass can combine
        /// several listeners in one field with += and remove them with -=.
        /// </summary>
        protected System.Action localPlayerJoinedSessionAction;
        protected System.Action<VoiceChatDisconnectedCause> localPlayerDisconnectedAction;
        protected System.Action<string, SessionAudioInfo> otherPlayerJoinedSessionAction;
        protected System.Action<string> otherPlayerLeftSessionAction;
        protected System.Action<string, AudioSource> otherPlayerStartedSpeakingAction;
        protected System.Action<string> otherPlayerStoppedSpeakingAction;
        protected System.Action localPlayerStartedSpeakingAction;
        protected System.Action localPlayerStoppedSpeakingAction;

        /// <summary>
        /// Receives the network solution, a parent GameObject and the local player's id; the two
        /// trailing parameters are optional and can be left out.
        /// </summary>
        public abstract void ActivateVoice(NetworkSolution solution, GameObject parentObj, string localPlayerId, bool isEnableOtherPlayerSpeakingEvent = false, string microphone = "");
        public abstract void DeactivateVoice();
        /// <summary>
        /// One of two SetMicrophone overloads: this one picks a MicrophoneType and whether to force
        /// a restart, while the string-only overload takes just a device name.
        /// </summary>
        public abstract void SetMicrophone(IVoiceChat.MicrophoneType micType, bool forceRestart, string microphoneName = "");
        public abstract IVoiceChat.MicrophoneType GetMicrophoneType();
        public abstract void ConnectVoice();
        public abstract void DisconnectVoice();
        /// <summary>
        /// Mute and deafen act on the local player, while LocallyMuteRemotePlayer takes a player
        /// id; the Is... queries report each of these states back.
        /// </summary>
        public abstract void MuteLocalPlayer(bool isMute);
        public abstract void DeafenLocalPlayer(bool IsDeafened);
        public abstract void LocallyMuteRemotePlayer(string playerId, bool isMute);
        public abstract bool IsLocalPlayerMute();
        public abstract bool IsLocalPlayerDeafening();
        public abstract bool IsRemotePlayerMute(string playerId);
        /// <summary>
        /// Speech targets come in Start/Stop pairs: everyone, one player by id, or a group by byte
        /// id; StopAllSpeaking takes no target at all.
        /// </summary>
        public abstract void StartSpeakingToAll();
        public abstract void StopSpeakingToAll();
        public abstract void StartSpeakingToPlayer(string playerId);
        public abstract void StopSpeakingToPlayer(string playerId);
        /// <summary>
        /// Group ids are bytes, so only 256 distinct values, 0 to 255, can exist.
        /// </summary>
        public abstract void StartSpeakingToGroup(byte groupId);
        public abstract void StopSpeakingToGroup(byte groupId);
        public abstract void StartListeningToGroup(byte groupId);
        public abstract void StopListeningToGroup(byte groupId);
        public abstract void StopAllSpeaking();
        public abstract AudioSource GetOtherPlayerAudioSource(string playerId);
        public abstract SessionAudioInfo GetOtherPlayerSessionAudioInfo(string playerId);
        /// <summary>
        /// Spatial tracking is started and stopped for a pair of player id and target object, and
        /// both calls take the same pair.
        /// </summary>
        public abstract void StartSpatialTrackObject(string playerId, GameObject targetObj);
        public abstract void StopSpatialTrackObject(string playerId, GameObject targetObj);
        public abstract void RegisterPlayerAudioObject(string playerId, GameObject audioObj);
        /// <summary>
        /// Each event has a Start/Stop listening pair that takes the same delegate type as the
        /// matching protected field above.
        /// </summary>
        public abstract void StartListeningToLocalPlayerJoinedSessionEvent(System.Action callback);
        public abstract void StopListeningToLocalPlayerJoinedSessionEvent(System.Action callback);
        public abstract void StartListeningToLocalPlayerDisconnectedEvent(System.Action<VoiceChatDisconnectedCause> callback);
        public abstract void StopListeningToLocalPlayerDisconnectedEvent(System.Action<VoiceChatDisconnectedCause> callback);
        public abstract void StartListeningToOtherPlayerJoinedSessionEvent(System.Action<string, SessionAudioInfo> callback);
        public abstract void StopListeningToOtherPlayerJoinedSessionEvent(System.Action<string, SessionAudioInfo> callback);
        public abstract void StartListeningToOtherPlayerLeftSessionEvent(System.Action<string> callback);
        public abstract void StopListeningToOtherPlayerLeftSessionEvent(System.Action<string> callback);
        public abstract void StartListeningToOtherPlayerStartedSpeakingEvent(System.Action<string, AudioSource> callback);
        public abstract void StopListeningToOtherPlayerStartedSpeakingEvent(System.Action<string, AudioSource> callback);
        public abstract void StartListeningToOtherPlayerStoppedSpeakingEvent(System.Action<string> callback);
        public abstract void StopListeningToOtherPlayerStoppedSpeakingEvent(System.Action<string> callback);
        public abstract void StartListeningToLocalPlayerStartedSpeakingEvent(System.Action callback);
        public abstract void StopListeningToLocalPlayerStartedSpeakingEvent(System.Action callback);
        public abstract void StartListeningToLocalPlayerStoppedSpeakingEvent(System.Action callback);
        public abstract void StopListeningToLocalPlayerStoppedSpeakingEvent(System.Action callback);
        public abstract void SetSpatialize(bool isEnable);
        public abstract bool GetSpatialize();
        public abstract void SetRoomProperties(Dictionary<string, object> properties);
        public abstract Dictionary<string, object> GetRoomProperties();
        /// <summary>
        /// Reports success as a bool and hands the new id back through the out parameter, which C#
        /// requires every implementation to assign on each return path.
        /// </summary>
        public abstract bool CreateVoiceGroup(out byte id);
        public abstract void RemoveVoiceGroup(byte groupId);
        public abstract void OccupyVoiceGroup(byte id);
        public abstract void ReleaseOccupiedVoiceGroups();
        public abstract void BroadcastAudioClip(bool isBroadcast);
        public abstract void StartRecording();
        public abstract void StopRecording();
        public abstract void RestartAudioSource();
        /// <summary>
        /// Audio processing switches come as setter and query pairs for AEC, noise suppression and
        /// AGC; SetPhotonAudioProcessSetting takes all three flags in one call.
        /// </summary>
        public abstract void EnableAEC(bool enable);
        public abstract void EnableNoiseSuppression(bool enable);
        public abstract bool IsAECEnabled();
        public abstract bool IsNoiseSuppressionEnabled();
        public abstract void EnableAGC(bool enable);
        public abstract bool IsAGCEnabled();
        public abstract void SetVoiceDetectionThreshold(float threshold);
        public abstract float GetVoiceDetectionThreshold();
        public abstract void SetMicrophone(string microphone);
        public abstract void SetOthersVoiceChatVolume(string playerId, float volume);
        /// <summary>
        /// Unlike the other per-player setters, this one returns a bool, which reports back whether
        /// the mixer group was set.
        /// </summary>
        public abstract bool SePlayerAudioMixerGroup(string playerId, AudioMixerGroup audioMixerGroup);
        public abstract void SetOtherPlayerSpatializeEffect(string playerId, bool ignoreDistance);
        public abstract bool IsJoinedVoiceChatSession();
        public abstract bool ResetLocalAudio();
        public abstract bool IsWebRtcDspEnabled();
        public abstract void EnableWebRtcDsp(bool enable);
        public abstract void SetPhotonAudioProcessSetting(bool bAEC, bool bAGC, bool bNS);
        public abstract void RestartOtherSpeakers();
        public abstract void KeepOtherPlayerVoiceObject(string playerId);
    }
}
