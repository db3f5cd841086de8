/*
 * Links a networked avatar's Photon voice playback to speaking notifications and optional
 * recording of decoded voice. Awake caches the PhotonView and Speaker, and when the spatializer
 * setting selects ViveCustomized it adds a Vive3DSP source and routes the AudioSource to that
 * mixer group. Start resolves the owner's player id. For the local player it mutes playback and
 * registers the object with VoiceChatManager; for a remote player it starts a polling coroutine
 * that raises OnStartedSpeaking or OnStoppedSpeaking with that id. Update handles only remote
 * players and starts or stops a WAV recording according to a diagnostic flag.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Photon.Pun;
using Photon.Voice.Unity;
using System;

namespace CommonComponent
{
    public class PhotonVoiceHelper : MonoBehaviour
    {
        [SerializeField]
        private AudioSpatializerSetting spatializerSetting;
        [SerializeField]
        private UnityEngine.Audio.AudioMixerGroup ResonanceAudioMixerGroup;
        [SerializeField]
        private UnityEngine.Audio.AudioMixerGroup VIVE3DSPAudioMixerGroup;
        [SerializeField]
        private UnityEngine.Audio.AudioMixerGroup defaultAudioMixerGroup;

        /// <summary>
        /// Cached in Awake; if it is missing, Start skips all setup and Update returns at once.
        /// </summary>
        PhotonView photonView = null;
        Photon.Voice.Unity.Speaker photonSpeaker;
        /// <summary>
        /// Last observed IsPlaying value, so events fire only when the state changes and not on
        /// every poll.
        /// </summary>
        bool isSpeaking = false;
        /// <summary>
        /// Kept so OnDestroy can stop the same enumerator; it stays null for the local player.
        /// </summary>
        IEnumerator detectSpeakingCoroutine = null;

        /// <summary>
        /// Stays empty until Start resolves the owner's id; it is passed to the speaking events and
        /// used in recording file names.
        /// </summary>
        string playerId = "";

        public AudioClip clipToStream;

        public event Action<string> OnStartedSpeaking;
        public event Action<string> OnStoppedSpeaking;
        public event Action OnLocalPlayerStartedSpeaking;
        public event Action OnLocalPlayerStoppedSpeaking;

        private void Awake()
        {
            photonView = GetComponent<PhotonView>();
            photonSpeaker = GetComponent<Speaker>();

            if (spatializerSetting != null && spatializerSetting.CurrentSpatializer == AudioSpatializer.ViveCustomized)
            {
                this.gameObject.AddComponent<HTC.UnityPlugin.Vive3DSP.Vive3DSPAudioSource>();
                this.gameObject.GetComponent<AudioSource>().outputAudioMixerGroup = VIVE3DSPAudioMixerGroup;
            }
        }

        void Start()
        {
            if (VoiceChatManager.instance != null && photonView != null)
            {
                var playerInfo = PhotonNetworkUtility.GetPlayerInfoFromPhotonPlayer(photonView.Owner);
                playerId = playerInfo.playerId;

                // Register local voice chat speaker
                if (photonView.IsMine)
                {
                    // Disable the local AudioSource and Photon Speaker
                    GetComponent<AudioSource>().enabled = false;
                    // Local playback is switched off so this client does not play its own voice
                    // back.
                    photonSpeaker.enabled = false;

                    if (VoiceChatManager.instance != null)
                        VoiceChatManager.instance.RegisterPlayerAudioObject(playerInfo.playerId, this.gameObject);
                }
                else
                {
                    // Start coroutine to detect speaking
                    detectSpeakingCoroutine = DetectSpeakingCoroutine();
                    StartCoroutine(detectSpeakingCoroutine);

                    Debug.Log("[PhotonVoiceHelper][Start] Start to detect speaking of player: " + playerId);
                }
            }
        }

        void OnDestroy()
        {
            if (detectSpeakingCoroutine != null)
            {
                StopCoroutine(detectSpeakingCoroutine);
                Debug.Log("[PhotonVoiceHelper][OnDestroy] Stop to detect speaking of player: " + playerId);
            }
        }

        void Update()
        {
            if (photonSpeaker == null || photonView == null)
                return;

            // Only remote players are recorded, which matches the split made in Start.
            if (photonView.IsMine)
                return;

            // This runs every frame, so changing the diagnostic flag at runtime starts or stops
            // recording once playback has begun.
            if (photonSpeaker.PlaybackStarted == true)
            {
                // Start recording the speaker decoded voice
                if (VoiceChat.VoiceChatDiagnosticSetting.Recordall)
                {
                    if (photonSpeaker.IsRecordingSpeaker() == false)
                    {
                        // The UTC file time makes each new recording path distinct, e.g.
                        // persistentDataPath/Recordings/Voice_Decoded_<playerId>_<fileTime>.wav.
                        string decodedVoiceFilePath = Path.Combine(Application.persistentDataPath, "Recordings", "Voice_Decoded_"
                            + playerId + "_" + DateTime.UtcNow.ToFileTime().ToString() + ".wav");
                        photonSpeaker.StartRecordingSpeaker(decodedVoiceFilePath);
                    }
                }
                else
                {
                    if (photonSpeaker.IsRecordingSpeaker() == true)
                        photonSpeaker.StopRecordingSpeaker();
                }
            }
        }

        IEnumerator DetectSpeakingCoroutine()
        {
            while (true)
            {
                if (photonSpeaker != null)
                {
                    // The speaker is polled every 0.1 s, so a burst shorter than one interval may
                    // raise no event.
                    if (photonSpeaker.IsPlaying != isSpeaking)
                    {
                        isSpeaking = photonSpeaker.IsPlaying;

                        if (isSpeaking)
                        {
                            if (OnStartedSpeaking != null)
                                OnStartedSpeaking(playerId);
                        }
                        else
                        {
                            if (OnStoppedSpeaking != null)
                                OnStoppedSpeaking(playerId);
                        }

                        Debug.Log("[PhotonVoiceHelper][DetectSpeakingCoroutine] Player " + playerId + " is Speaking: " + isSpeaking);
                    }
                }

                // The loop never ends by itself; it stops through OnDestroy or when the object is
                // destroyed.
                yield return new WaitForSeconds(0.1f);
            }
        }

        public void BroadcastAudioClip(bool isBroadcast)
        {
        }
    }
}
