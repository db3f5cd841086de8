/*
 * Implements IVoiceChat on Photon Voice through the single PhotonVoiceNetwork instance: its
 * PrimaryRecorder for the local microphone and its Client for the voice room. ActivateVoice tunes
 * the recorder for the headset, starts recording and, after one second, network-instantiates the
 * local "PhotonVoice" object; registering it under the local player id joins the voice room.
 * Remote speakers arrive through SpeakerLinked, are mapped from voice actor number to player id,
 * kept as AudioSources looked up by player id, and unmapped by each speaker's remove callback.
 * Voice groups are claimed in a "VoiceGroups" room property; DeactivateVoice unhooks events and
 * clears session state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using Photon.Voice;
using Photon.Voice.Unity;
using Voice = Photon.Voice;
using VoiceUnity = Photon.Voice.Unity;
using PhotonVoicePUN = Photon.Voice.PUN;

namespace CommonComponent
{
    /// <summary>
    /// VoiceChat plugin using Photon Voice
    /// </summary>
    public class PhotonVoiceChat : IVoiceChat
    {
        /// <summary>
        /// Map containing the Record's AudioSource of other player that enter the session.
        /// External can use this component to change volume or spatialBlend.
        /// Key -> recorder's playerId
        /// </summary>
        private Dictionary<string, AudioSource> otherPlayerAudioSources = new Dictionary<string, AudioSource>();
        /// <summary>
        /// Session audio info of other players.
        /// Key -> playerId, Value -> SessionAudioInfo
        /// </summary>
        private Dictionary<string, SessionAudioInfo> otherPlayerSessionAudioInfo = new Dictionary<string, SessionAudioInfo>();
        /// <summary>
        /// Map of the voice network ids of other players.
        /// Key -> Voice network id, Value -> player id
        /// </summary>
        private Dictionary<int, string> voiceNetworkIdToPlayerId = new Dictionary<int, string>();

        /// <summary>
        /// List of voice groups that local player joined.
        /// </summary>
        private List<byte> listeningGroups = new List<byte>();
        /// <summary>
        /// List of voice groups that occupied by local player.
        /// </summary>
        private List<byte> occupiedGroups = new List<byte>();

        /// <summary>
        /// Local player's gameObject with PhotonVoice script.
        /// </summary>
        private GameObject localPlayerVoiceObject = null;
        /// <summary>
        /// Local player id.
        /// </summary>
        private string localPlayerId;
        /// <summary>
        /// Current speaker object.
        /// </summary>
        private Photon.Voice.Unity.Speaker currentRecordingSpeaker;
        
        /// <summary>
        /// Instantiate PhotonVoice object coroutine.
        /// </summary>
        private IEnumerator instantiateVoiceObjectCoroutine = null;

        // Used for voice detection
        private float voiceDetectionThresholdDefault = 0.01F;
        /// <summary>
        /// Per-headset voice detection thresholds that ActivateVoice applies after the default of
        /// 0.01; a higher value needs a louder signal before the recorder reports voice. The
        /// Android value also serves PureIos and PureMacOS, and OculusQuest keeps the default.
        /// </summary>
        private float voiceDetectionThresholdPurePC = 0.05F;
        private float voiceDetectionThresholdFocus = 0.15F;
        private float voiceDetectionThresholdVive = 0.01F;
        private float voiceDetectionThresholdHorus = 0.01F;
        private float voiceDetectionThresholdAndroid = 0.07F;
        private float voiceDetectionThresholdSunrise = 0.01F;
        private float voiceDetectionThresholdHubble = 0.01F;
        
        /// <summary>
        /// Voice group id goes from 0 to 255. 0 is not used.
        /// </summary>
        private int maxVoiceGroupNumber = 256;

        /// <summary>
        /// Activate Voice using Photon Voice
        /// </summary>
        /// <param name="isEnableOtherPlayerSpeakingEvent">isEnableOtherPlayerSpeakingEvent</param>
        public override void ActivateVoice(NetworkSolution solution, GameObject parentObj, string localPlayerId, bool isEnableOtherPlayerSpeakingEvent = false, string microphone = "")
        {
            // The local player id decides, in RegisterPlayerAudioObject, whether an audio object
            // is ours or a remote player's.
            this.localPlayerId = localPlayerId;
            this.isOtherPlayerSpeakingEventEnabled = isEnableOtherPlayerSpeakingEvent;
            // Spatialization is switched back on at every activation, so remote sources registered
            // in this session start spatialized whatever SetSpatialize chose before.
            this.isOtherPlayerSpatializeEnabled = true;

            Debug.Log("[PhotonVoiceChat][ActivateVoice] Instantiate PhotonVoice.");

            // Paired with the unsubscribes in DeactivateVoice; calling ActivateVoice twice without
            // deactivating adds each handler twice, and every remote speaker is then handled
            // twice.
            PhotonVoicePUN.PhotonVoiceNetwork.Instance.SpeakerLinked += OnSpeakerCreated;
            PhotonVoicePUN.PhotonVoiceNetwork.Instance.Client.StateChanged += OnStateChanged;

            // Voice detection is based on the amplitude of the signal, which is low by default,
            // you could change the detection threshold to be more sensitive as needed.
            PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.VoiceDetectionThreshold = voiceDetectionThresholdDefault;

            // Debug: custom setting
            if (VRSystem.instance != null)
            {
                // When VRSystem has no instance this switch is skipped and the recorder keeps the
                // source type it already has. Most headsets use the custom HtcMicWrapper factory
                // with AGC on; PureMacOS and iOS models outside the two prefixes below use
                // Photon's native microphone; Hubble also changes the global playback delay.
                switch (VRSystem.instance.CurrentHeadSetDevice)
                {
                    case VRHeadSetDevice.PurePc:
                        SetCustomMicrophone(microphone);
                        SetVoiceDetectionThreshold(voiceDetectionThresholdPurePC);
                        break;
                    case VRHeadSetDevice.Focus:
                        SetCustomMicrophone(microphone);
                        SetVoiceDetectionThreshold(voiceDetectionThresholdFocus);
                        EnableAGC(true);
                        break;
                    case VRHeadSetDevice.Hubble:
                        SetCustomMicrophone(microphone);
                        SetVoiceDetectionThreshold(voiceDetectionThresholdHubble);
                        EnableAGC(true);
                        PhotonVoicePUN.PhotonVoiceNetwork.Instance.SetGlobalPlaybackDelaySettings(200, 800, 800); // set to 200ms for hubble in low latency situation
                        break;
                    case VRHeadSetDevice.Sunrise:
                        SetCustomMicrophone(microphone);
                        SetVoiceDetectionThreshold(voiceDetectionThresholdSunrise);
                        EnableAGC(true);
                        break;
                    case VRHeadSetDevice.OculusQuest:
                        SetCustomMicrophone(microphone);
                        EnableAGC(true);
                        break;
                    case VRHeadSetDevice.Vive:
                    case VRHeadSetDevice.VivePro:
                    case VRHeadSetDevice.VivePro2:
                        SetCustomMicrophone(microphone);
                        SetVoiceDetectionThreshold(voiceDetectionThresholdVive);
                        EnableAGC(true);
                        break;
                    case VRHeadSetDevice.Horus:
                        SetCustomMicrophone(microphone);
                        SetVoiceDetectionThreshold(voiceDetectionThresholdHorus);
                        EnableAGC(true);
                        break;
                    case VRHeadSetDevice.PureAndroid:
                        SetCustomMicrophone(microphone);
                        SetVoiceDetectionThreshold(voiceDetectionThresholdAndroid);
                        EnableAGC(true);
                        break;
                    case VRHeadSetDevice.PureIos:
                        // deviceModel strings starting with "iPhone14" or "iPhone15" take the
                        // custom microphone and every other iOS model takes the native one; both
                        // paths then use the Android threshold and AGC.
                        if (SystemInfo.deviceModel.StartsWith("iPhone14") || SystemInfo.deviceModel.StartsWith("iPhone15"))
                        {
                            Debug.Log("[PhotonVoiceChat][ActivateVoice] Detect iPhone14 device, change mic solution.");
                            SetCustomMicrophone(microphone);
                        }
                        else
                        {
                            SetNativeMicrophone(microphone);
                        }

                        SetVoiceDetectionThreshold(voiceDetectionThresholdAndroid);
                        EnableAGC(true);
                        break;
                    case VRHeadSetDevice.PureMacOS:
                        SetNativeMicrophone(microphone);
                        SetVoiceDetectionThreshold(voiceDetectionThresholdAndroid);
                        EnableAGC(true);
                        break;
                }
            }

            // Debug: should restart recording right after joining session or the first try fail
            // if recorder requires restart, SetMicrophone will call the internal restart, and RestartRecording seems to be to no use in that case
            // if not request restart, call explicit call is needed
            if (PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.RequiresRestart)
            {
                Debug.Log("[PhotonVoiceChat][ActivateVoice] RestartRecording");
                PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.RestartRecording(false);
            }
            else
            {
                Debug.Log("[PhotonVoiceChat][ActivateVoice] StartRecording");
                PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.StartRecording();
            }
            // Debug: End

            // Instantiate player's voice object.
            // Note: must wait, or the first player (well, nobody else at the same time) would have no one to listen to his voice
            instantiateVoiceObjectCoroutine = InstantiateVoiceObject(parentObj);
            StartCoroutine(instantiateVoiceObjectCoroutine);
        }

        // Deactivate Voice using Photon Voice
        public override void DeactivateVoice()
        {
            Debug.Log("[PhotonVoiceChat][DeactivateVoice] DeactivateVoice.");

            // Stopping the pending coroutine first keeps a voice object from being instantiated
            // after teardown.
            if (instantiateVoiceObjectCoroutine != null)
            {
                StopCoroutine(instantiateVoiceObjectCoroutine);
                instantiateVoiceObjectCoroutine = null;
            }

            if (PhotonVoicePUN.PhotonVoiceNetwork.Instance != null && PhotonVoicePUN.PhotonVoiceNetwork.Instance.Client != null)
            {
                // The state handler is removed before Disconnect, so the disconnect started here
                // is not passed to localPlayerDisconnectedAction through OnStateChanged.
                PhotonVoicePUN.PhotonVoiceNetwork.Instance.Client.StateChanged -= OnStateChanged;
                PhotonVoicePUN.PhotonVoiceNetwork.Instance.Disconnect();
            }

            if (localPlayerVoiceObject != null)
            {
                // The local helper's speaking events are unhooked before the object is destroyed,
                // mirroring the subscriptions made in RegisterPlayerAudioObject.
                PhotonVoiceHelper localHelper = localPlayerVoiceObject.GetComponent<PhotonVoiceHelper>();
                if (localHelper != null)
                {
                    localHelper.OnLocalPlayerStartedSpeaking -= OnLocalPlayerStartedSpeaking;
                    localHelper.OnLocalPlayerStoppedSpeaking -= OnLocalPlayerStoppedSpeaking;
                }

                // PhotonNetwork.Destroy removes the object on every client in the room, not only
                // locally.
                PhotonNetwork.Destroy(localPlayerVoiceObject);
                localPlayerVoiceObject = null;
            }

            if (PhotonVoicePUN.PhotonVoiceNetwork.Instance != null)
            {
                PhotonVoicePUN.PhotonVoiceNetwork.Instance.SpeakerLinked -= OnSpeakerCreated;
            }

            // Remote audio sources are forgotten but not destroyed here; the maps are filled again
            // from SpeakerLinked after the next activation.
            voiceNetworkIdToPlayerId.Clear();

            otherPlayerAudioSources.Clear();
            otherPlayerSessionAudioInfo.Clear();

            // After teardown the listening list holds group 0, while a fresh instance starts with
            // an empty list; the next StartListeningToGroup therefore sends 0 along with the new
            // group.
            listeningGroups = new List<byte>() { 0 };
        }

        /// <summary>
        /// Set microphone.
        /// </summary>
        /// <param name="micType"></param>
        /// <param name="forceRestart"></param>
        public override void SetMicrophone(IVoiceChat.MicrophoneType micType, bool forceRestart, string microphoneName = "")
        {
            // Switches the recorder's source, then always restarts recording with forceRestart; an
            // invalid type only logs and still restarts with the unchanged source.
            switch(micType)
            {
                case IVoiceChat.MicrophoneType.Unity:
                    SetUnityMicrophone(microphoneName);
                    break;
                case IVoiceChat.MicrophoneType.Custom:
                    SetCustomMicrophone(microphoneName);
                    break;
                case IVoiceChat.MicrophoneType.Native:
                    SetNativeMicrophone(microphoneName);
                    break;
                default:
                    Debug.LogError("[PhotonVoiceChat][SetMicrophone] Invalid microphone type.");
                    break;
            }

            Debug.Log("[PhotonVoiceChat][SetMicrophone] Restart recording. ForceRestart:" + forceRestart + ", RequireRestart:" + PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.RequiresRestart);
            PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.RestartRecording(forceRestart);
        }

        /// <summary>
        /// Get current microphone type.
        /// </summary>
        /// <returns>Microphone type</returns>
        public override IVoiceChat.MicrophoneType GetMicrophoneType()
        {
            // Inverse of the Set*Microphone helpers: Factory means Custom, Microphone with Unity
            // means Unity, Microphone with Photon means Native, and anything else is Unknown.
            if (PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.SourceType == Recorder.InputSourceType.Factory)
            {
                return IVoiceChat.MicrophoneType.Custom;
            }
            else if (PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.SourceType == Recorder.InputSourceType.Microphone && PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.MicrophoneType == Recorder.MicType.Unity)
            {
                return IVoiceChat.MicrophoneType.Unity;
            }
            else if (PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.SourceType == Recorder.InputSourceType.Microphone && PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.MicrophoneType == Recorder.MicType.Photon)
            {
                return IVoiceChat.MicrophoneType.Native;
            }

            return IVoiceChat.MicrophoneType.Unknown;
        }

        /// <summary>
        /// Connect voice service. Call this after activate.
        /// </summary>
        public override void ConnectVoice()
        {
            Debug.Log("[PhotonVoiceChat][ConnectVoice]");
            // Joins the voice room directly; RegisterPlayerAudioObject does the same for the local
            // player once its voice object exists.
            PhotonVoicePUN.PhotonVoiceNetwork.Instance.ConnectAndJoinRoom();
        }

        /// <summary>
        /// Disconnect voice service.
        /// </summary>
        public override void DisconnectVoice()
        {
            Debug.Log("[PhotonVoiceChat][DisconnectVoice]");
            PhotonVoicePUN.PhotonVoiceNetwork.Instance.Disconnect();
        }

        /// <summary>
        /// Coroutine to instantiate voice object.
        /// </summary>
        /// <param name="parentObj"></param>
        private IEnumerator InstantiateVoiceObject(GameObject parentObj)
        {
            // Waits one second, then instantiates only if the multiplayer connection is up; if it
            // is not, no voice object is created and nothing retries.
            yield return new WaitForSeconds(1f);
            if (NetworkManager.instance && NetworkManager.instance.IsConnected())
            {
                NetworkManager.instance.InstantiateNetworkObject("PhotonVoice", out localPlayerVoiceObject);
                if (localPlayerVoiceObject != null)
                {
                    // The object is parented to parentObj, or to this component when none is
                    // given, and its local position, rotation and scale are reset so it sits
                    // exactly at the parent's origin.
                    var newParent = parentObj == null ? transform : parentObj.transform;
                    localPlayerVoiceObject.transform.SetParent(newParent);
                    localPlayerVoiceObject.transform.localPosition = Vector3.zero;
                    localPlayerVoiceObject.transform.localRotation = Quaternion.identity;
                    localPlayerVoiceObject.transform.localScale = new Vector3(1,1,1);
                }
            }
        }

        /// <summary>
        /// Mute local player.
        /// </summary>
        /// <param name="isMute"></param>
        public override void MuteLocalPlayer(bool isMute)
        {
            if (PhotonVoicePUN.PhotonVoiceNetwork.Instance != null && PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder != null)
            {
                Debug.Log("[PhotonVoiceChat][MuteLocalPlayer] " + isMute);
                // Muting only stops transmission through TransmitEnabled; IsLocalPlayerMute reads
                // the same flag back and reports muted when no recorder exists.
                PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.TransmitEnabled = !isMute;
            }
        }

        /// <summary>
        /// Deafen local player.
        /// </summary>
        /// <param name="IsDeafened"></param>
        public override void DeafenLocalPlayer(bool IsDeafened)
        {
            
        }

        /// <summary>
        /// Mute remote player
        /// </summary>
        /// <param name="playerId"></param>
        /// <param name="isMute"></param>
        public override void LocallyMuteRemotePlayer(string playerId, bool isMute)
        {
            
        }

        /// <summary>
        /// Check if local player is mute.
        /// </summary>
        /// <returns>True if local player is mute, False if local player is not mute.</returns>
        public override bool IsLocalPlayerMute()
        {
            if (PhotonVoicePUN.PhotonVoiceNetwork.Instance != null && PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder != null)
            {
                return !PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.TransmitEnabled;
            }

            return true;
        }

        /// <summary>
        /// Check if local player is being deafened to remote player.
        /// </summary>
        /// <returns>True if local player is being deafened, False if local player is not being deafnened.</returns>
        public override bool IsLocalPlayerDeafening()
        {
            return false;
        }

        /// <summary>
        /// Check if remote player is being muted.
        /// </summary>
        /// <param name="playerId"></param>
        /// <returns>True if remote player is being muted, False if remote player is not being muted.</returns>
        public override bool IsRemotePlayerMute(string playerId)
        {
            return false;
        }

        /// <summary>
        /// Start speaking to all players in the session.
        /// There's no need to implement this event as PhotonVoice will work on automatically when starting recording.
        /// </summary>
        public override void StartSpeakingToAll()
        {
            
        }

        /// <summary>
        /// Stop speaking to all players in the session.
        /// </summary>
        public override void StopSpeakingToAll()
        {
            
        }

        /// <summary>
        /// Speak to only one player in the session.
        /// </summary>
        /// <param name="playerId"></param>
        public override void StartSpeakingToPlayer(string playerId)
        {
            
        }

        /// <summary>
        /// Stop speaking to one player in the session.
        /// </summary>
        /// <param name="playerId"></param>
        public override void StopSpeakingToPlayer(string playerId)
        {
            
        }

        /// <summary>
        /// Start speaking to a voice group.
        /// </summary>
        /// <param name="groupId"></param>
        public override void StartSpeakingToGroup(byte groupId)
        {
            Debug.Log("[PhotonVoiceChat][StartSpeakingToGroup] Group: " + groupId);
            // The recorder transmits to one interest group at a time, so each call replaces the
            // previous target group.
            PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.InterestGroup = groupId;
        }

        /// <summary>
        /// Stop speaking to a voice group.
        /// </summary>
        /// <param name="groupId"></param>
        public override void StopSpeakingToGroup(byte groupId)
        {
            Debug.Log("[PhotonVoiceChat][StopSpeakingToGroup] Group: " + groupId);
            // groupId is only logged: the recorder always returns to group 0, whatever group it
            // was sending to.
            PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.InterestGroup = 0;
        }

        /// <summary>
        /// Listen to voice group.
        /// </summary>
        /// <param name="groupId"></param>
        public override void StartListeningToGroup(byte groupId)
        {
            // The list keeps each group once, and the whole list is sent as groups to add, with
            // none to remove. Listening to 0 and 5 and adding 9 sends add [0, 5, 9].
            if (!this.listeningGroups.Contains(groupId))
            {
                this.listeningGroups.Add(groupId);
            }

            string listeningGroupList = "";
            foreach (var id in this.listeningGroups)
            {
                listeningGroupList += id + " ";
            }

            Debug.Log("[PhotonVoiceChat][StartListeningToGroup] Listening groups: " + listeningGroupList);
            PhotonVoicePUN.PhotonVoiceNetwork.Instance.Client.OpChangeGroups(new byte[] { }, this.listeningGroups.ToArray());
        }

        /// <summary>
        /// Stop listen to voice group.
        /// </summary>
        /// <param name="groupId"></param>
        public override void StopListeningToGroup(byte groupId)
        {
            if (this.listeningGroups.Contains(groupId))
            {
                this.listeningGroups.Remove(groupId);
            }

            string listeningGroupList = "";
            foreach (var id in this.listeningGroups)
            {
                listeningGroupList += id + " ";
            }

            Debug.Log("[PhotonVoiceChat][StopListeningToGroup] Listening groups: " + listeningGroupList);
            // Only the stopped group is sent for removal; the other groups stay subscribed on the
            // server.
            PhotonVoicePUN.PhotonVoiceNetwork.Instance.Client.OpChangeGroups(new byte[] { groupId }, null);
        }

        /// <summary>
        /// Stop speaking.
        /// </summary>
        public override void StopAllSpeaking()
        {
        }

        /// <summary>
        /// Get other player's audioSource. External can use this component to change volume or spatalBlend.
        /// </summary>
        /// <param name="playerId"></param>
        /// <returns>The audio source of other player.</returns>
        public override AudioSource GetOtherPlayerAudioSource(string playerId)
        {
            AudioSource audioSource = null;
            // Null for a player with no registered audio source.
            otherPlayerAudioSources.TryGetValue(playerId, out audioSource);
            return audioSource;
        }

        /// <summary>
        /// Get other player's session audio info.
        /// </summary>
        /// <param name="playerId"></param>
        /// <returns>Session audio info of other player.</returns>
        public override SessionAudioInfo GetOtherPlayerSessionAudioInfo(string playerId)
        {
            SessionAudioInfo sessionAudioInfo = null;
            // Null for a player whose audio object had no AudioSource or was never registered.
            otherPlayerSessionAudioInfo.TryGetValue(playerId, out sessionAudioInfo);
            return sessionAudioInfo;
        }

        /// <summary>
        /// Start spatialize a target object toward one of the other player's voice.
        /// </summary>
        /// <param name="playerId">The id of the player whose voice to use for the spatialized audio.</param>
        /// <param name="targetObj">The target object that want to spatialize.</param>
        public override void StartSpatialTrackObject(string playerId, GameObject targetObj)
        {
            // Reparents the remote player's audio object under targetObj at its origin, so the
            // voice is heard from that object; an unknown player id does nothing, and targetObj
            // must not be null.
            AudioSource audioSource = null;
            if (otherPlayerAudioSources.TryGetValue(playerId, out audioSource))
            {
                if (audioSource != null)
                {
                    audioSource.gameObject.transform.SetParent(targetObj.transform);
                    audioSource.gameObject.transform.localPosition = Vector3.zero;
                    audioSource.gameObject.transform.localRotation = Quaternion.identity;
                }
                else
                {
                    Debug.Log("[PhotonVoiceChat][StartSpatialTrackObject] audioSource is null. PhotonVoiceHelper object may not exist.");
                }
            }
        }

        /// <summary>
        /// Stop spatialize a target game object.
        /// </summary>
        /// <param name="playerId"></param>
        /// <param name="targetObj"></param>
        public override void StopSpatialTrackObject(string playerId, GameObject targetObj)
        {
            AudioSource audioSource = null;
            if (otherPlayerAudioSources != null && otherPlayerAudioSources.TryGetValue(playerId, out audioSource))
            {
                if (audioSource != null)
                {
                    if (audioSource.gameObject != null)
                    {
                        // Moves the audio object back under this component; SetParent keeps its
                        // world position, so it stays where the tracked object was.
                        audioSource.gameObject.transform.SetParent(this.transform);
                    }
                }
            }
        }

        /// <summary>
        /// Register a player's PhotonVoice audio object (Speaker prefab).
        /// For the local player, connects to the voice network and listens to its speaking events;
        /// for other players, keeps the AudioSource and its session audio info.
        /// </summary>
        /// <param name="playerId"></param>
        /// <param name="audioObj"></param>
        public override void RegisterPlayerAudioObject(string playerId, GameObject audioObj)
        {
            Debug.Log("[PhotonVoiceChat][RegisterPlayerAudioObject] Register audio object of player: " + playerId);
            var photonView = audioObj.GetComponent<PhotonView>();
            if (photonView != null)
            {
                Debug.Log("[PhotonVoiceChat][RegisterPlayerAudioObject] PhotonView id of audio object: " + photonView.ViewID);
            }

            // An object for the local player id hooks up the local speaking events and joins the
            // voice room; any other id is stored as a remote audio source.
            if (playerId == this.localPlayerId)
            {
                if (NetworkManager.instance != null)
                {
                    Debug.Log("[PhotonVoiceChat][RegisterPlayerAudioObject] PhotonVoice instantiated. Connect to Photon voice network.");
                    PhotonVoicePUN.PhotonVoiceNetwork.Instance.ConnectAndJoinRoom();
                }

                // The helper's local speaking events are forwarded to the local started and
                // stopped speaking callbacks; DeactivateVoice unsubscribes them.
                PhotonVoiceHelper localHelper = audioObj.GetComponent<PhotonVoiceHelper>();
                if (localHelper != null)
                {
                    localHelper.OnLocalPlayerStartedSpeaking += this.OnLocalPlayerStartedSpeaking;
                    localHelper.OnLocalPlayerStoppedSpeaking += this.OnLocalPlayerStoppedSpeaking;
                }
            }
            else
            {
                // Get AudioSource
                AudioSource audioSrc = audioObj.GetComponent<AudioSource>();
                // Remote objects without an AudioSource are not stored, so later lookups by this
                // player id find nothing.
                if (audioSrc != null)
                {
                    // Save AudioSource of other player
                    audioObj.transform.SetParent(this.transform);

                    // A player who registers again replaces the earlier source and session info
                    // instead of failing on a duplicate key.
                    if (otherPlayerAudioSources.ContainsKey(playerId))
                    {
                        otherPlayerAudioSources[playerId] = audioSrc;
                    }
                    else
                    {
                        otherPlayerAudioSources.Add(playerId, audioSrc);
                    }

                    // Save SessionAudioInfo of other player
                    audioSrc.spatialize = this.isOtherPlayerSpatializeEnabled;

                    // spatialize follows the current SetSpatialize flag, but spatialBlend keeps
                    // the prefab's value until SetSpatialize or SetOtherPlayerSpatializeEffect
                    // change it; the SessionAudioInfo is built around the same source.
                    var sessionAudioInfo = new SessionAudioInfo(audioSrc);
                    if (otherPlayerSessionAudioInfo.ContainsKey(playerId))
                    {
                        otherPlayerSessionAudioInfo[playerId] = sessionAudioInfo;
                    }
                    else
                    {
                        otherPlayerSessionAudioInfo.Add(playerId, sessionAudioInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Start listening to local player joined session event.
        /// </summary>
        /// <param name="callback"></param>
        public override void StartListeningToLocalPlayerJoinedSessionEvent(System.Action callback)
        {
            // These start and stop pairs only add or remove delegates on the base class's event
            // fields; the private handlers below invoke them, each after a null check.
            localPlayerJoinedSessionAction += callback;
        }

        /// <summary>
        /// Stop listening to local player joined session event.
        /// </summary>
        /// <param name="callback"></param>
        public override void StopListeningToLocalPlayerJoinedSessionEvent(System.Action callback)
        {
            localPlayerJoinedSessionAction -= callback;
        }

        /// <summary>
        /// Start listening to local player disconnected event.
        /// </summary>
        /// <param name="callback"></param>
        public override void StartListeningToLocalPlayerDisconnectedEvent(System.Action<VoiceChatDisconnectedCause> callback)
        {
            localPlayerDisconnectedAction += callback;
        }

        /// <summary>
        /// Stop listening to local player disconnected event.
        /// </summary>
        /// <param name="callback"></param>
        public override void StopListeningToLocalPlayerDisconnectedEvent(System.Action<VoiceChatDisconnectedCause> callback)
        {
            localPlayerDisconnectedAction -= callback;
        }

        /// <summary>
        /// Start listening to other player joined session event.
        /// </summary>
        /// <param name="callback"></param>
        public override void StartListeningToOtherPlayerJoinedSessionEvent(System.Action<string, SessionAudioInfo> callback)
        {
            otherPlayerJoinedSessionAction += callback;
        }

        /// <summary>
        /// Stop listening to other player joined session event.
        /// </summary>
        /// <param name="callback"></param>
        public override void StopListeningToOtherPlayerJoinedSessionEvent(System.Action<string, SessionAudioInfo> callback)
        {
            otherPlayerJoinedSessionAction -= callback;
        }

        /// <summary>
        /// Start listening to other player left session event.
        /// </summary>
        /// <param name="callback"></param>
        public override void StartListeningToOtherPlayerLeftSessionEvent(System.Action<string> callback)
        {
            otherPlayerLeftSessionAction += callback;
        }

        /// <summary>
        /// Stop listening to other player left session event.
        /// </summary>
        /// <param name="callback"></param>
        public override void StopListeningToOtherPlayerLeftSessionEvent(System.Action<string> callback)
        {
            otherPlayerLeftSessionAction -= callback;
        }

        /// <summary>
        /// Start listening to other player started speaking event.
        /// </summary>
        /// <param name="callback"></param>
        public override void StartListeningToOtherPlayerStartedSpeakingEvent(System.Action<string, AudioSource> callback)
        {
            otherPlayerStartedSpeakingAction += callback;
        }

        /// <summary>
        /// Stop listening to other player started speaking event.
        /// </summary>
        /// <param name="callback"></param>
        public override void StopListeningToOtherPlayerStartedSpeakingEvent(System.Action<string, AudioSource> callback)
        {
            otherPlayerStartedSpeakingAction -= callback;
        }

        /// <summary>
        /// Start listening to other player stopped speaking event.
        /// </summary>
        /// <param name="callback"></param>
        public override void StartListeningToOtherPlayerStoppedSpeakingEvent(System.Action<string> callback)
        {
            otherPlayerStoppedSpeakingAction += callback;
        }

        /// <summary>
        /// Stop listening to other player stopped speaking event.
        /// </summary>
        /// <param name="callback"></param>
        public override void StopListeningToOtherPlayerStoppedSpeakingEvent(System.Action<string> callback)
        {
            otherPlayerStoppedSpeakingAction -= callback;
        }

        /// <summary>
        /// Start listening to local player started speaking event.
        /// </summary>
        /// <param name="callback"></param>
        public override void StartListeningToLocalPlayerStartedSpeakingEvent(System.Action callback)
        {
            localPlayerStartedSpeakingAction += callback;
        }

        /// <summary>
        /// STop listening to local player started speaking event.
        /// </summary>
        /// <param name="callback"></param>
        public override void StopListeningToLocalPlayerStartedSpeakingEvent(System.Action callback)
        {
            localPlayerStartedSpeakingAction -= callback;
        }

        /// <summary>
        /// Start listening to local player stopped speaking event.
        /// </summary>
        /// <param name="callback"></param>
        public override void StartListeningToLocalPlayerStoppedSpeakingEvent(System.Action callback)
        {
            localPlayerStoppedSpeakingAction += callback;
        }

        /// <summary>
        /// Stop listening to local player stopped speaking event.
        /// </summary>
        /// <param name="callback"></param>
        public override void StopListeningToLocalPlayerStoppedSpeakingEvent(System.Action callback)
        {
            localPlayerStoppedSpeakingAction -= callback;
        }

        /// <summary>
        /// Active or deactive spatialize on other players.
        /// </summary>
        /// <param name="isEnable">True/False to enable/disable spatialize.</param>
        public override void SetSpatialize(bool isEnable)
        {
            Debug.Log("[PhotonVoiceChat][SetSpatialize] Set spatialize effect: " + isEnable);

            // The flag is stored for sources registered later and applied now to every known
            // source; spatialBlend 1 makes the voice fully 3D and 0 makes it 2D.
            this.isOtherPlayerSpatializeEnabled = isEnable;
            foreach (var item in this.otherPlayerAudioSources)
            {
                if (item.Value != null)
                {
                    item.Value.spatialize = isEnable;
                    if (item.Value.spatialize)
                    {
                        item.Value.spatialBlend = 1;
                    }
                    else
                    {
                        item.Value.spatialBlend = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Get spatialize status.
        /// </summary>
        /// <returns>True/False if spatialize is enabled/disabled.</returns>
        public override bool GetSpatialize()
        {
            return this.isOtherPlayerSpatializeEnabled;
        }

        /// <summary>
        /// Set room properties.
        /// </summary>
        /// <param name="properties"></param>
        public override void SetRoomProperties(Dictionary<string, object> properties)
        {
            // Writes to the voice client's room, not the PUN room; outside a room the properties
            // are silently dropped. properties must not be null.
            if (PhotonVoicePUN.PhotonVoiceNetwork.Instance.Client != null && PhotonVoicePUN.PhotonVoiceNetwork.Instance.Client.InRoom)
            {
                var hashtable = new ExitGames.Client.Photon.Hashtable();
                foreach (var item in properties)
                {
                    hashtable.Add(item.Key, item.Value);
                }

                PhotonVoicePUN.PhotonVoiceNetwork.Instance.Client.CurrentRoom.SetCustomProperties(hashtable);
            }
        }

        /// <summary>
        /// Get room properties.
        /// </summary>
        public override Dictionary<string, object> GetRoomProperties()
        {
            // Copies the voice room's custom properties into a new dictionary, empty when not in a
            // room; each key must be a string.
            var eloquentProperties = new Dictionary<string, object>();
            if (PhotonVoicePUN.PhotonVoiceNetwork.Instance.Client != null && PhotonVoicePUN.PhotonVoiceNetwork.Instance.Client.InRoom)
            {
                foreach(var item in PhotonVoicePUN.PhotonVoiceNetwork.Instance.Client.CurrentRoom.CustomProperties)
                {
                    eloquentProperties.Add((string)item.Key, item.Value);
                }
            }

            return eloquentProperties;
        }

        /// <summary>
        /// Create a voice group with available voice group id.
        /// </summary>
        /// <returns>True/False if the group is created/not created.</returns>
        public override bool CreateVoiceGroup(out byte id)
        {
            // Claims a free group id in the room property and starts listening to it; false when
            // ids 1 to 255 are all taken.
            id = 0;
            if (AcquireVoiceGroupId(out id))
            {
                StartListeningToGroup(id);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Remove a voice group.
        /// </summary>
        /// <param name="groupId"></param>
        public override void RemoveVoiceGroup(byte groupId)
        {
            // Always stops listening; the room flag is cleared only when the "VoiceGroups"
            // property exists, and the whole array is written back.
            this.StopListeningToGroup(groupId);
            var eloquentProperties = this.GetRoomProperties();
            if (eloquentProperties.ContainsKey("VoiceGroups"))
            {
                // The stored value must be a bool[] long enough to hold groupId.
                var voiceGroups = (bool[])eloquentProperties["VoiceGroups"];
                if (voiceGroups != null)
                {
                    voiceGroups[groupId] = false;
                    Debug.Log("[PhotonVoiceChat][RemoveVoiceGroup] Remove group: " + groupId);
                    this.SetRoomProperties(new Dictionary<string, object>() { { "VoiceGroups", voiceGroups } });
                }
            }
        }

        /// <summary>
        /// Occupy a voice group id. (Marked the given id as occupied to avoid it gets acquired)
        /// </summary>
        /// <param name="id"></param>
        public override void OccupyVoiceGroup(byte id)
        {
            // Local only: nothing is sent to the room, duplicates are allowed, and the ids stay
            // blocked for AcquireVoiceGroupId until ReleaseOccupiedVoiceGroups clears them.
            this.occupiedGroups.Add(id);
        }

        /// <summary>
        /// Release the occupied voice group. Should be called when leaving a room.
        /// </summary>
        public override void ReleaseOccupiedVoiceGroups()
        {
            this.occupiedGroups.Clear();
        }

        /// <summary>
        /// Check if given id is occupied by other player.
        /// </summary>
        /// <param name="newId"></param>
        /// <returns>True if the voice group is occupied. False otherwise.</returns>
        private bool IsGroupOccupied(byte newId)
        {
            // Linear scan of the locally occupied ids; duplicates added by OccupyVoiceGroup make
            // no difference here.
            foreach(byte occupiedId in this.occupiedGroups)
            {
                if (occupiedId == newId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Acquire an avaialble voice group id.
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns>True/False if the group id is able to acquire/not acquirable.</returns>
        private bool AcquireVoiceGroupId(out byte groupId)
        {
            // Returns false, with groupId left at the random guess, when every id from 1 to 255 is
            // flagged or occupied; nothing is written to the room then.
            bool foundOtherGroup = false;

            // Random.Range with integers excludes its upper bound, so the first guess is 1 to 254;
            // id 255 is reached only by the scan below, and 0 is never chosen.
            groupId = (byte)UnityEngine.Random.Range(1, this.maxVoiceGroupNumber - 1);
            bool[] voiceGroups = null;
            var eloquentProperties = this.GetRoomProperties();
            // Without a "VoiceGroups" property a fresh 256-entry array, all false, is used, and
            // index 0 is never marked; a stored array must have at least 256 entries for the scan.
            if (eloquentProperties.ContainsKey("VoiceGroups"))
            {
                voiceGroups = (bool[])eloquentProperties["VoiceGroups"];
            }
            else
            {
                voiceGroups = new bool[this.maxVoiceGroupNumber];
            }

            // If the guess is 7 but voiceGroups[7] is true, the scan from 1 returns the first id
            // that is neither flagged in the room nor occupied locally, say 1.
            if (voiceGroups[groupId] || this.IsGroupOccupied(groupId))
            {
                Debug.Log("[PhotonVoiceChat][AcquireVoiceGroupId] " + groupId + " is using, find another one.");

                for (int i = 1; i < this.maxVoiceGroupNumber; i++)
                {
                    // Find an unused slot.
                    if (!voiceGroups[i] && !this.IsGroupOccupied((byte)i))
                    {
                        // Set flag.
                        foundOtherGroup = true;

                        // Save group id.
                        groupId = (byte)i;

                        // Break, job done.
                        break;
                    }
                }

                if (!foundOtherGroup)
                {
                    Debug.Log("[PhotonVoiceChat][AcquireVoiceGroupId] Failed to acquire group id due to all groups are using.");
                    return false;
                }
            }

            Debug.Log("[PhotonVoiceChat][AcquireVoiceGroupId] Found free group id: " + groupId);
            // The whole array is written back with the new id flagged, so other players see the
            // claim through the room property.
            voiceGroups[groupId] = true;
            this.SetRoomProperties(new Dictionary<string, object>() { { "VoiceGroups", voiceGroups } });

            return true;
        }

        /// <summary>
        /// Get the player id by the voice info of an voice event.
        /// </summary>
        /// <param name="voiceInfo"></param>
        /// <returns>Player id or null.</returns>
        private string GetPlayerIdByVoiceInfo(VoiceInfo voiceInfo)
        {
            // Finds the remote player whose stored audio object has a PhotonView with a ViewID
            // equal to voiceInfo.UserData; UserData must be a boxed int, and null is returned when
            // nothing matches.
            PhotonView photonView = null;
            foreach (var item in this.otherPlayerAudioSources)
            {
                if (item.Value != null)
                {
                    photonView = item.Value.gameObject.GetComponent<PhotonView>();
                    if (photonView != null && photonView.ViewID == (int)voiceInfo.UserData)
                    {
                        Debug.Log("[PhotonVoiceChat][GetPlayerIdByVoiceInfo] Get playerId: " + item.Key);
                        return item.Key;
                    }
                }
            }

            Debug.Log("[PhotonVoiceChat][GetPlayerIdByVoiceInfo] can not find player id by voiceinfo.");
            return null;
        }

        /// <summary>
        /// SpeakerLinked handler for every speaker Photon Voice creates. It skips speakers that are
        /// not voice chat, speakers without a PhotonView and our own; for a remote one it finds the
        /// owner's player id from custom properties, registers the audio object, records the actor
        /// number for removal, raises the joined event and, if enabled, forwards speaking events.
        /// </summary>
        private void OnSpeakerCreated(VoiceUnity.Speaker speaker)
        {
            Debug.Log("[PhotonVoiceChat][OnSpeakerCreated] Voice network id: " + speaker.Actor.ActorNumber);

            // Speakers without a MultiplayerSpeakerIdentifier are treated as voice chat and
            // continue after a warning.
            var speakerIdentifier = speaker.gameObject.GetComponent<MultiplayerSpeakerIdentifier>();
            if (speakerIdentifier != null)
            {
                if (speakerIdentifier.Speaker != MultiplayerSpeakerIdentifier.SpeakerIdentifier.VoiceChat)
                {
                    Debug.Log("[PhotonVoiceChat][OnSpeakerCreated] Not a voice chat speaker.");
                    return;
                }
            }
            else
            {
                Debug.LogWarning("[PhotonVoiceChat][OnSpeakerCreated] Can not get MultiplayerSpeakerIdentifier component.");
            }

            var photonView = speaker.gameObject.GetComponent<PhotonView>();
            if (photonView == null)
            {
                Debug.LogError("[PhotonVoiceChat][OnSpeakerCreated] Can not get PhotonView component.");
                return;
            }

            // Our own speaker is not a remote voice; the local object is handled through
            // RegisterPlayerAudioObject with the local id.
            if (photonView.IsMine)
            {
                Debug.Log("[PhotonVoiceChat][OnSpeakerCreated] Do not handle mine speaker created case.");
                return;
            }
            // The owner must have published a playerId in its custom properties before the speaker
            // appears; otherwise the speaker gets only the remove handler.
            var playerInfo = PhotonNetworkUtility.GetPlayerInfoFromPhotonPlayer(photonView.Owner);
            if (playerInfo != null && !string.IsNullOrEmpty(playerInfo.playerId))
            {
                this.RegisterPlayerAudioObject(playerInfo.playerId, speaker.gameObject);
                // Keyed by the voice actor number because the remove callback only gives the
                // speaker's actor, not the player id.
                if (voiceNetworkIdToPlayerId.ContainsKey(speaker.Actor.ActorNumber))
                {
                    voiceNetworkIdToPlayerId[speaker.Actor.ActorNumber] = playerInfo.playerId;
                }
                else
                {
                    voiceNetworkIdToPlayerId.Add(speaker.Actor.ActorNumber, playerInfo.playerId);
                }

                if (otherPlayerJoinedSessionAction != null)
                {
                    // The lookup expects the session info stored by RegisterPlayerAudioObject,
                    // which happens only when the speaker object has an AudioSource.
                    otherPlayerJoinedSessionAction(playerInfo.playerId, otherPlayerSessionAudioInfo[playerInfo.playerId]);
                }

                // Speaking events are forwarded only when the activation asked for them, and the
                // same flag guards the unsubscribe in the remove handler.
                if (this.isOtherPlayerSpeakingEventEnabled)
                {
                    if (otherPlayerAudioSources.ContainsKey(playerInfo.playerId) && otherPlayerAudioSources[playerInfo.playerId] != null && otherPlayerAudioSources[playerInfo.playerId].gameObject != null)
                    {
                        var photonVoiceHelper = otherPlayerAudioSources[playerInfo.playerId].GetComponent<PhotonVoiceHelper>();
                        if (photonVoiceHelper != null)
                        {
                            // Voice started/stopped speaking callback
                            photonVoiceHelper.OnStartedSpeaking += OnOtherPlayerStartedSpeaking;
                            photonVoiceHelper.OnStoppedSpeaking += OnOtherPlayerStoppedSpeaking;

                            Debug.Log("[PhotonVoiceChat][OnSpeakerCreated] Register start/stop speaking event of player: " + playerInfo.playerId);
                        }
                        else
                        {
                            Debug.LogError("[PhotonVoiceChat][OnSpeakerCreated] Failed to register start/stop speaking event due to other player audio source not found or is null.");
                        }
                    }
                    else
                    {
                        Debug.LogError("[PhotonVoiceChat][OnSpeakerCreated] Failed to register start/stop speaking event due to other player audio source not found or is null.");
                    }
                }
            }
            else
            {
                Debug.LogError("[PhotonVoiceChat][OnSpeakerCreated] Other player speaker created but can not get player info.");
            }

            // The remove handler is attached even when the player id was not found; removal then
            // only checks whether the speaker was the local actor.
            speaker.OnRemoteVoiceRemoveAction += OnRemoteVoiceRemoveActionHandler;
        }

        private void OnRemoteVoiceInfoActionHandler(int channelId, int voiceNetworkId, byte voiceId, VoiceInfo voiceInfo, ref RemoteVoiceOptions options)
        {
            Debug.Log("[PhotonVoiceChat][OnRemoteVoiceInfoActionHandler] Voice channel id: " + channelId + ", network Id: " + voiceNetworkId + ", voice Id: " + voiceId);
            var playerId = this.GetPlayerIdByVoiceInfo(voiceInfo);

            if (!string.IsNullOrEmpty(playerId))
            {
                if (voiceNetworkIdToPlayerId.ContainsKey(voiceNetworkId))
                {
                    voiceNetworkIdToPlayerId[voiceNetworkId] = playerId;
                }
                else
                {
                    voiceNetworkIdToPlayerId.Add(voiceNetworkId, playerId);
                }

                if (otherPlayerJoinedSessionAction != null)
                {
                    otherPlayerJoinedSessionAction(playerId, otherPlayerSessionAudioInfo[playerId]);
                }

                if (this.isOtherPlayerSpeakingEventEnabled)
                {
                    if (otherPlayerAudioSources.ContainsKey(playerId) && otherPlayerAudioSources[playerId] != null && otherPlayerAudioSources[playerId].gameObject != null)
                    {
                        var photonVoiceHelper = otherPlayerAudioSources[playerId].GetComponent<PhotonVoiceHelper>();
                        if (photonVoiceHelper != null)
                        {
                            // Voice started/stopped speaking callback
                            photonVoiceHelper.OnStartedSpeaking += OnOtherPlayerStartedSpeaking;
                            photonVoiceHelper.OnStoppedSpeaking += OnOtherPlayerStoppedSpeaking;
                            Debug.Log("[PhotonVoiceChat][OnRemoteVoiceInfoActionHandler] Register start/stop speaking event.");
                        }
                        else
                        {
                            Debug.LogError("[PhotonVoiceChat][OnRemoteVoiceInfoActionHandler] Failed to register start/stop speaking event due to other player audio source not found or is null.");
                        }
                    }
                    else
                    {
                        Debug.LogError("[PhotonVoiceChat][OnRemoteVoiceInfoActionHandler] Failed to register start/stop speaking event due to other player audio source not found or is null.");
                    }
                }
            }
        }

        private void OnRemoteVoiceRemoveActionHandler(VoiceUnity.Speaker speaker)
        {
            // The local voice actor number is used for the log and for the final check that the
            // removed speaker was not our own.
            var voiceNetworkId = PhotonVoicePUN.PhotonVoiceNetwork.Instance.Client.LocalPlayer.ActorNumber;
            Debug.Log("[PhotonVoiceChat][OnRemoteVoiceRemoveActionHandler] Local voice network id: " + voiceNetworkId.ToString() + ", remote voice network id: " + speaker.Actor.ActorNumber.ToString());

            string playerId = null;
            if (voiceNetworkIdToPlayerId.ContainsKey(speaker.Actor.ActorNumber))
            {
                playerId = voiceNetworkIdToPlayerId[speaker.Actor.ActorNumber];
            }
            
            // The left event fires for any mapped player. With speaking events enabled it also
            // unsubscribes, sends a final stopped-speaking event so listeners do not keep the
            // player marked as speaking, and returns there. Map entries stay until the next
            // registration or DeactivateVoice.
            if (!string.IsNullOrEmpty(playerId))
            {
                if (otherPlayerLeftSessionAction != null)
                {
                    otherPlayerLeftSessionAction(playerId);
                }

                if (this.isOtherPlayerSpeakingEventEnabled)
                {
                    if (otherPlayerAudioSources.ContainsKey(playerId) && otherPlayerAudioSources[playerId] != null && otherPlayerAudioSources[playerId].gameObject != null)
                    {
                        var photonVoiceHelper = otherPlayerAudioSources[playerId].gameObject.GetComponent<PhotonVoiceHelper>();
                        if (photonVoiceHelper != null)
                        {
                            // Unregister voice started/stopped speaking callback
                            photonVoiceHelper.OnStartedSpeaking -= OnOtherPlayerStartedSpeaking;
                            photonVoiceHelper.OnStoppedSpeaking -= OnOtherPlayerStoppedSpeaking;
                            OnOtherPlayerStoppedSpeaking(playerId);
                            Debug.Log("[PhotonVoiceChat][OnRemoteVoiceRemoveActionHandler] Unregister start/stop speaking event.");
                            return;
                        }
                    }
                }
            }

            // A remove callback for our own actor number is reported as a disconnect with cause
            // Exception.
            if (PhotonVoicePUN.PhotonVoiceNetwork.Instance.Client.LocalPlayer.ActorNumber == speaker.Actor.ActorNumber)
            {
                Debug.LogError("[PhotonVoiceChat][OnRemoteVoiceRemoveActionHandler] Unexpected callback for local player.");

                if (localPlayerDisconnectedAction != null)
                {
                    localPlayerDisconnectedAction(VoiceChatDisconnectedCause.Exception);
                }
            }
        }

        private void OnOtherPlayerStartedSpeaking(string playerId)
        {
            // Raised through PhotonVoiceHelper with the speaking player's id; the started event
            // also needs the player's stored audio source, which is passed along, while the
            // stopped event passes the id only.
            if (!string.IsNullOrEmpty(playerId))
            {
                if (otherPlayerStartedSpeakingAction != null && otherPlayerAudioSources.ContainsKey(playerId))
                {
                    otherPlayerStartedSpeakingAction(playerId, otherPlayerAudioSources[playerId]);
                }
            }
        }

        private void OnOtherPlayerStoppedSpeaking(string playerId)
        {
            if (!string.IsNullOrEmpty(playerId))
            {
                if (otherPlayerStoppedSpeakingAction != null)
                {
                    otherPlayerStoppedSpeakingAction(playerId);
                }
            }
        }

        private void OnLocalPlayerStartedSpeaking()
        {
            if (this.localPlayerStartedSpeakingAction != null)
            {
                this.localPlayerStartedSpeakingAction();
            }
        }

        private void OnLocalPlayerStoppedSpeaking()
        {
            if (this.localPlayerStoppedSpeakingAction != null)
            {
                this.localPlayerStoppedSpeakingAction();
            }
        }

        private void OnStateChanged(ClientState fromState, ClientState toState)
        {
            Debug.LogFormat("[PhotonVoiceChat][OnStateChangeAction]Photon Voice Client State Changed to {0}", toState);
            // On Joined, the WebRTC DSP is pointed at the active AudioListener before the joined
            // event fires, but only when a joined listener is registered. On Disconnected, the
            // client's cause is cast by number to VoiceChatDisconnectedCause, so the two enums
            // must keep matching values.
            switch (toState)
            {
                case ClientState.Joined:
                    if (localPlayerJoinedSessionAction != null)
                    {
                        SetAudioListenerToWebRtcAudioDsp();
                        localPlayerJoinedSessionAction();
                    }
                    break;
                case ClientState.Disconnected:
                    if (localPlayerDisconnectedAction != null)
                    {
                        localPlayerDisconnectedAction((VoiceChatDisconnectedCause)PhotonVoicePUN.PhotonVoiceNetwork.Instance.Client.DisconnectedCause);
                    }
                    break;
            }
        }

        /// <summary>
        /// Set unity microphone to using.
        /// </summary>
        /// <param name="microphone">If not specify, use the default one.</param>
        private void SetUnityMicrophone(string microphone)
        {
            Debug.LogWarning("[PhotonVoiceChat][SetUnityMicrophone] Mic name: "+ microphone);
            // An empty microphone name keeps the recorder's current Unity device.
            PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.SourceType = Recorder.InputSourceType.Microphone;
            PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.MicrophoneType = Recorder.MicType.Unity;
            if (!string.IsNullOrEmpty(microphone))
            {
                Debug.Log("[PhotonVoiceChat][SetUnityMicrophone] Using microphone: " + microphone);
                PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.UnityMicrophoneDevice = microphone;
            }
        }

        /// <summary>
        /// Set native microphone to using.
        /// </summary>
        /// <param name="microphone">If not specify, use the default one.</param>
        private void SetNativeMicrophone(string microphone)
        {
            // The name is only logged; no device is set here for Photon's native microphone.
            Debug.Log("[PhotonVoiceChat][SetNativeMicrophone] Mic name: " + microphone);
            PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.SourceType = Recorder.InputSourceType.Microphone;
            PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.MicrophoneType = Recorder.MicType.Photon;
        }

        /// <summary>
        /// Set custom microphone to using.
        /// </summary>
        /// <param name="microphone">If not specify, use the default one.</param>
        private void SetCustomMicrophone(string microphone)
        {
            Debug.Log("[PhotonVoiceChat][SetCustomMicrophone] Mic name: " + microphone);
            // The factory lambda reads UnityMicrophoneDevice when the recorder calls it, not now,
            // so a name set later with SetMicrophone takes effect on the next restart.
            // HtcMicWrapper receives that device name, 16000 and null.
            PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.SourceType = Recorder.InputSourceType.Factory;
            if (!string.IsNullOrEmpty(microphone))
            {
                Debug.Log("[PhotonVoiceChat][SetCustomMicrophone] Using microphone: " + microphone);
                PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.UnityMicrophoneDevice = microphone; // this is unity mic name
            }
            PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.InputFactory = () => new HtcMicWrapper(PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.UnityMicrophoneDevice, 16000, null);
        }

        /// <summary>
        /// Enable or disable AudioClip voice to avoid sended audio clip is only visible with same system
        /// </summary>
        /// <param name="isBroadcast">true is avalible to send to other user, otherwise false.</param>
        public override void BroadcastAudioClip(bool isBroadcast)
        {
            // Requires a PhotonVoiceHelper on the local voice object; before that object is
            // instantiated the call does nothing.
            if (localPlayerVoiceObject != null)
            {
                localPlayerVoiceObject.GetComponent<PhotonVoiceHelper>().BroadcastAudioClip(isBroadcast);
            }
        }

        /// <summary>
        /// 有時候會收不到聲音的情況下來restart
        /// </summary>
        public override void StartRecording()
        {
            // Null-guarded like StopRecording; RestartAudioSource performs a stop followed by a
            // start on the same recorder.
            if (PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder != null)
            {
                PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.StartRecording();
            }
        }

        public override void StopRecording()
        {
            if (PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder != null)
            {
                PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.StopRecording();
            }
        }

        public override void RestartAudioSource()
        {
            // The recorder must exist here, as this method checks for neither the network instance
            // nor the recorder.
            PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.StopRecording();
            PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.StartRecording();
        }
        private bool SetAudioListenerToWebRtcAudioDsp()
        {

            // Uses the first active and enabled AudioListener found. If such a listener exists but
            // the recorder has no WebRtcAudioDsp, the error is logged and the loop goes on, ending
            // with the not-found error and false.
            var audioListenerList = GameObject.FindObjectsOfType<AudioListener>();
            for (int i = 0; i < audioListenerList.Length; i++)
            {
                if (audioListenerList[i].gameObject.activeInHierarchy && audioListenerList[i].enabled)
                {
                    var webRtcDsp = PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.gameObject.GetComponent<WebRtcAudioDsp>();

                    if (webRtcDsp != null)
                    {
                        return webRtcDsp.SetOrSwitchAudioListener(audioListenerList[i]);
                    }
                    else
                    {
                        Debug.LogError("[PhotonVoiceChat][SetAudioListenerToWebRtcAudioDsp] WebRtcAudioDsp not found.");
                    }
                }
            }

            Debug.LogError("[PhotonVoiceChat][SetAudioListenerToWebRtcAudioDsp] AudioListener not found.");
            return false;
        }

        public override void EnableAEC(bool enable)
        {
            Debug.Log("[PhotonVoiceChat][EnableAEC] Set AEC to: " + enable);
            // The WebRTC DSP settings here and below come from the component on the recorder's
            // GameObject; when it is missing the setters only log and the getters return false.
            var webRtcDsp = PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.gameObject.GetComponent<WebRtcAudioDsp>();

            if (webRtcDsp != null)
            {
                if (enable)
                {
                    webRtcDsp.AEC = true;
                }
                else
                {
                    webRtcDsp.AEC = false;
                }
            }
            else
            {
                Debug.LogError("[PhotonVoiceChat][EnableAEC] WebRtcAudioDsp not found.");
            }
        }

        public override void EnableNoiseSuppression(bool enable)
        {
            Debug.Log("[PhotonVoiceChat][EnableNoiseSuppression] Set Noise Suppression to: " + enable);
            var webRtcDsp = PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.gameObject.GetComponent<WebRtcAudioDsp>();

            if (webRtcDsp != null)
            {
                webRtcDsp.NoiseSuppression = enable;
            }
            else
            {
                Debug.LogError("[PhotonVoiceChat][EnableNoiseSuppression] WebRtcAudioDsp not found.");
            }
        }

        public override bool IsAECEnabled()
        {
            var webRtcDsp = PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.gameObject.GetComponent<WebRtcAudioDsp>();
            if (webRtcDsp != null)
            {
                Debug.Log("[PhotonVoiceChat][IsAECEnabled] Current AEC: " + webRtcDsp.AEC);
                return webRtcDsp.AEC;
            }
            else
            {
                Debug.LogError("[PhotonVoiceChat][IsAECEnabled] WebRtcAudioDsp not found.");
            }
            return false;
        }

        public override bool IsNoiseSuppressionEnabled()
        {
            var webRtcDsp = PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.gameObject.GetComponent<WebRtcAudioDsp>();
            if (webRtcDsp != null)
            {
                Debug.Log("[PhotonVoiceChat][IsNoiseSuppressionEnabled] Current NoiseSuppression: " + webRtcDsp.NoiseSuppression);
                return webRtcDsp.NoiseSuppression;
            }
            else
            {
                Debug.LogError("[PhotonVoiceChat][IsNoiseSuppressionEnabled] WebRtcAudioDsp not found.");
            }
            return false;
        }

        public override void EnableAGC(bool enable)
        {
            Debug.Log("[PhotonVoiceChat][EnableAGC] Set AGC to: " + enable);
            var webRtcDsp = PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.gameObject.GetComponent<WebRtcAudioDsp>();

            if (webRtcDsp != null)
            {
                webRtcDsp.AGC = enable;
            }
            else
            {
                Debug.LogError("[PhotonVoiceChat][EnableAGC] WebRtcAudioDsp not found.");
            }
        }

        public override bool IsAGCEnabled()
        {
            var webRtcDsp = PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.gameObject.GetComponent<WebRtcAudioDsp>();
            if (webRtcDsp != null)
            {
                Debug.Log("[PhotonVoiceChat][IsAGCEnabled] Current AGC: " + webRtcDsp.AGC);
                return webRtcDsp.AGC;
            }
            else
            {
                Debug.LogError("[PhotonVoiceChat][IsAGCEnabled] WebRtcAudioDsp not found.");
            }
            return false;
        }

        /// <summary>
        /// A higher threshold ignores quieter input; without a recorder nothing changes and an
        /// error is logged.
        /// </summary>
        public override void SetVoiceDetectionThreshold(float threshold)
        {
            // Debug: Experimental - increase voice detection threshold, slient voice cannot be detected.
            if (PhotonVoicePUN.PhotonVoiceNetwork.Instance != null && PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder != null)
            {
                Debug.Log("[PhotonVoiceChat][SetVoiceDetectionThreshold] Set VoiceDetectionThreshold to " + threshold);
                PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.VoiceDetectionThreshold = threshold;
            }
            else
            {
                Debug.LogError("[PhotonVoiceChat][SetVoiceDetectionThreshold] Can not find Recorder");
            }
        }

        public override float GetVoiceDetectionThreshold()
        {
            // Returns 0 when there is no recorder, which cannot be told apart from a threshold of
            // 0.
            float voiceDetectionThreshold = 0;

            if (PhotonVoicePUN.PhotonVoiceNetwork.Instance != null && PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder != null)
            {
                voiceDetectionThreshold = PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.VoiceDetectionThreshold;
            }
            else
            {
                Debug.LogError("[PhotonVoiceChat][GetVoiceDetectionThreshold] Can not find Recorder");
            }

            return voiceDetectionThreshold;
        }

        public override void SetMicrophone(string microphone)
        {
            // An empty name is ignored; otherwise the device name is replaced and recording
            // restarts without forcing, keeping the current source type.
            if (!string.IsNullOrEmpty(microphone))
            {
                Debug.Log("[PhotonVoiceChat][SetMicrophone] Set microphone device: " + microphone);
                PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.UnityMicrophoneDevice = microphone;
                PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.RestartRecording(false);
            }
        }

        public override void SetOthersVoiceChatVolume(string playerId, float volume)
        {
            // An unknown player only logs; Unity clamps AudioSource.volume to the range 0 to 1.
            if (!otherPlayerAudioSources.ContainsKey(playerId) || otherPlayerAudioSources[playerId] == null)
            {
                Debug.Log("[PhotonVoiceChat][SetOthersVoiceChatVolume] can not find player audioSource by playerId:" + playerId);
                return;
            }
            otherPlayerAudioSources[playerId].volume = volume;
        }

        public override bool SePlayerAudioMixerGroup(string playerId, AudioMixerGroup audioMixerGroup)
        {
            if (!otherPlayerAudioSources.ContainsKey(playerId) || otherPlayerAudioSources[playerId] == null)
            {
                Debug.Log("[PhotonVoiceChat][SePlayerAudioMixerGroup] can not find player audioSource by playerId:" + playerId);
                return false;
            }
            // Routes the remote voice through the given mixer group; false when the player has no
            // audio source.
            otherPlayerAudioSources[playerId].outputAudioMixerGroup = audioMixerGroup;
            return true;
        }

        /// <summary>
        /// Set other player's spatialize audio effect
        /// </summary>
        /// <param name="playerId"></param>
        /// <param name="ignoreDistance"></param>
        public override void SetOtherPlayerSpatializeEffect(string playerId, bool ignoreDistance)
        {
            Debug.Log("[PhotonVoiceChat][SetOtherPlayerSpatializeEffect] Ignore distance:" + ignoreDistance + " for player: " + playerId);
            if (!otherPlayerAudioSources.ContainsKey(playerId) || otherPlayerAudioSources[playerId] == null)
            {
                Debug.LogWarning("[PhotonVoiceChat][SetOtherPlayerSpatializeEffect] Can not find player audioSource by playerId:" + playerId);
                return;
            }

            var photonVoiceHelper = otherPlayerAudioSources[playerId];
            // Overrides the blend for one player only: ignoring distance sets spatialBlend 0 (2D),
            // otherwise 1 (3D); a later SetSpatialize resets every player.
            if (ignoreDistance)
            {
                photonVoiceHelper.spatialBlend = 0;
            }
            else
            {
                photonVoiceHelper.spatialBlend = 1;
            }
            Debug.Log("[PhotonVoiceChat][SetOtherPlayerSpatializeEffect] Successfully. Player: " + playerId);
        }

        public override bool IsJoinedVoiceChatSession()
        {
            // True only in the Joined state; connecting, joining or leaving all count as not
            // joined.
            if (PhotonVoicePUN.PhotonVoiceNetwork.Instance.ClientState != ClientState.Joined)
            {
                return false;
            }

            return true;
        }

        public override bool ResetLocalAudio()
        {
            if (PhotonVoicePUN.PhotonVoiceNetwork.Instance != null && PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder != null)
            {
                // False when no recorder exists; otherwise the recorder's own result.
                return PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.ResetLocalAudio();
            }
            return false;
        }

        /// <summary>
        /// For debug use, check whether webrtc effect is enabled
        /// </summary>
        public override bool IsWebRtcDspEnabled()
        {
            var webRtcDsp = PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.gameObject.GetComponent<WebRtcAudioDsp>();
            if (webRtcDsp != null)
            {
                Debug.Log("[PhotonVoiceChat][IsWebRtcDspEnabled] Current webRtcDsp: " + webRtcDsp.enabled);
                return webRtcDsp.enabled;
            }
            else
            {
                Debug.LogError("[PhotonVoiceChat][IsWebRtcDspEnabled] WebRtcAudioDsp not found.");
            }
            return false;
        }

        /// <summary>
        /// For debug use, enable or disable all webrtc effect
        /// </summary>
        public override void EnableWebRtcDsp(bool enable)
        {
            Debug.Log("[PhotonVoiceChat][EnableWebRtcDsp] Set WebRTC to: " + enable);
            var webRtcDsp = PhotonVoicePUN.PhotonVoiceNetwork.Instance.PrimaryRecorder.gameObject.GetComponent<WebRtcAudioDsp>();

            if (webRtcDsp != null)
            {
                // Both Bypass and the component's enabled flag follow the argument;
                // IsWebRtcDspEnabled reads only the enabled flag.
                webRtcDsp.Bypass = !enable;
                webRtcDsp.enabled = enable;
            }
            else
            {
                Debug.LogError("[PhotonVoiceChat][EnableWebRtcDsp] WebRtcAudioDsp not found.");
            }
        }

        public override void SetPhotonAudioProcessSetting(bool bAEC, bool bAGC, bool bNS)
        {
            Debug.Log("[PhotonVoiceChat][SetPhotonAudioProcessSetting] Unsupport API in this platform");
        }

        public override void RestartOtherSpeakers()
        {
            // Restarts playback on every stored remote Speaker; null entries are skipped and
            // objects without a Speaker log an error.
            foreach (var removeDevicePlayer in this.otherPlayerAudioSources)
            {
                if (removeDevicePlayer.Value != null)
                {
                    var speaker = removeDevicePlayer.Value.GetComponent<Photon.Voice.Unity.Speaker>(); //音檔
                    if (speaker != null)
                    {
                        Debug.Log("[PhotonVoiceChat][RestartOtherSpeakers] Restart user:" + removeDevicePlayer.Key);
                        speaker.RestartPlayback();
                    }
                    else
                    {
                        Debug.LogError("[PhotonVoiceChat][RestartOtherSpeakers] Can't find speaker script." );
                    }
                }
            }
        }

        public override void KeepOtherPlayerVoiceObject(string playerId)
        {
            Debug.Log("[PhotonVoiceChat][KeepOtherPlayerVoiceObject]");
            // Moves the player's audio object back under this component at its origin, so it no
            // longer follows, and is not destroyed with, an object it was tracking.
            AudioSource audioSource = GetOtherPlayerAudioSource(playerId);
            if (audioSource != null)
            {
                Debug.Log("[PhotonVoiceChat][KeepOtherPlayerVoiceObject] Found audio source of "+playerId+".");
                audioSource.gameObject.transform.SetParent(this.transform);
                audioSource.gameObject.transform.localPosition = Vector3.zero;
                audioSource.gameObject.transform.localRotation = Quaternion.identity;
            }
            else
            {
                Debug.Log("[PhotonVoiceChat][KeepOtherPlayerVoiceObject] Not found audio source of " + playerId + ".");
            }
        }
    }
}
