/*
 * Supplies a LanneVoController's LipSyncAudioSource with the sound of the avatar's owner.
 * Initialize chooses one of two paths. A local avatar gets a muted, looping AudioSource that plays
 * the program's shared microphone recording, set up through ReRun. A remote avatar waits for a
 * VoiceChatOtherPlayerStartedSpeakingEvent carrying its user's id and takes that event's
 * AudioSource. Deinitialize undoes whichever path Initialize took, so isLocal must not change
 * between the two calls.
 */
using CommonComponent;
using CommonComponent.MicrophoneRecording;
using LanneVo;
using UnityEngine;
using VRMeeting.Events.VoiceChat;

namespace VRMeeting
{
    /// <summary>
    /// Feeds the avatar's lip sync with its owner's voice: the local microphone for the local avatar, the voice chat's
    /// audio source of the speaking player for the others.
    /// </summary>
    public class VRMeetingAvatarVoiceChatController
    {
        private LanneVoController avatarController;
        private bool isLocal;
        private AudioSource micAudioSource;

        public void Initialize(LanneVoController avatarController, bool isLocal)
        {
            this.avatarController = avatarController;
            this.isLocal = isLocal;
            // isLocal is stored before ReRun runs, because ReRun returns at once unless it is set.
            if (isLocal) {
                ReRun();
            } else {
                EventBus.StartListeningEvent<VoiceChatOtherPlayerStartedSpeakingEvent>(OnOtherStartedSpeaking);
            }
        }

        public void Deinitialize()
        {
            // The local path only stops this avatar's playback; the shared recording keeps running
            // for its other users.
            if (isLocal) {
                if (micAudioSource != null) {
                    micAudioSource.Stop();
                }
            } else {
                EventBus.StopListeningEvent<VoiceChatOtherPlayerStartedSpeakingEvent>(OnOtherStartedSpeaking);
            }
        }

        // Take the microphone clip again (after another user of the microphone gave it back).
        public void ReRun()
        {
            // Remote avatars, and a controller whose Initialize has not run yet, are left
            // untouched.
            if (!isLocal || avatarController == null) {
                return;
            }
            // The AudioSource is created once and reused afterwards, so repeated ReRun calls add
            // no further components.
            if (micAudioSource == null) {
                micAudioSource = avatarController.gameObject.AddComponent<AudioSource>();
                // Muted so the microphone is not played back aloud.
                micAudioSource.mute = true;
                micAudioSource.loop = true;
            }
            // Stopping before the clip is swapped restarts playback on the recording's current
            // clip.
            micAudioSource.Stop();
            // The microphone is one device: share the program's recording instead of starting another over it.
            if (!MicrophoneRecordingManager.IsRecording()) {
                MicrophoneRecordingManager.StartRecording();
            }
            // The clip is read only once recording is certain to be running.
            micAudioSource.clip = MicrophoneRecordingManager.GetRecordedClip();
            micAudioSource.Play();
            avatarController.LipSyncAudioSource = micAudioSource;
        }

        private void OnOtherStartedSpeaking(VoiceChatOtherPlayerStartedSpeakingEvent eventArg)
        {
            // Every remote avatar's controller receives the same event, so each keeps only the one
            // for its own user. An event without an audio source leaves the previous lip sync
            // source in place.
            if (eventArg.playerId == avatarController.UserId && eventArg.audioSource != null) {
                avatarController.LipSyncAudioSource = eventArg.audioSource;
            }
        }
    }
}
