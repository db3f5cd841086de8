/*
 * Drives one avatar's face talking and talking pose from voice-chat events. Initialize chooses the
 * local pair or the other-player pair of events by isLocal and must run before any event arrives.
 * Deinitialize reads the same isLocal, so it removes exactly the handlers that were added. Both
 * the start and the stop path reapply the body's talking pose for the avatar's pose state at that
 * moment.
 */
using CommonComponent;
using LanneVo;
using VRMeeting.Events.VoiceChat;

namespace VRMeeting
{
    /// <summary>
    /// Follows the voice chat's speaking events of the avatar's owner and starts or stops the avatar's talking: the
    /// face's talking and the body's talking pose (of the pose the avatar is in).
    /// </summary>
    public class VRMeetingAvatarSpeakingController
    {
        /// <summary>
        /// Set in Initialize; every handler dereferences it, so no event may be handled before
        /// Initialize.
        /// </summary>
        private LanneVoController avatarController;
        /// <summary>
        /// Kept so that Deinitialize unsubscribes the same pair of events that Initialize
        /// subscribed.
        /// </summary>
        private bool isLocal;

        public void Initialize(LanneVoController avatarController, bool isLocal)
        {
            this.avatarController = avatarController;
            this.isLocal = isLocal;
            if (isLocal) {
                EventBus.StartListeningEvent<VoiceChatLocalPlayerStartedSpeakingEvent>(OnLocalStartedSpeaking);
                EventBus.StartListeningEvent<VoiceChatLocalPlayerStoppedSpeakingEvent>(OnLocalStoppedSpeaking);
            } else {
                EventBus.StartListeningEvent<VoiceChatOtherPlayerStartedSpeakingEvent>(OnOtherStartedSpeaking);
                EventBus.StartListeningEvent<VoiceChatOtherPlayerStoppedSpeakingEvent>(OnOtherStoppedSpeaking);
            }
        }

        public void Deinitialize()
        {
            if (isLocal) {
                EventBus.StopListeningEvent<VoiceChatLocalPlayerStartedSpeakingEvent>(OnLocalStartedSpeaking);
                EventBus.StopListeningEvent<VoiceChatLocalPlayerStoppedSpeakingEvent>(OnLocalStoppedSpeaking);
            } else {
                EventBus.StopListeningEvent<VoiceChatOtherPlayerStartedSpeakingEvent>(OnOtherStartedSpeaking);
                EventBus.StopListeningEvent<VoiceChatOtherPlayerStoppedSpeakingEvent>(OnOtherStoppedSpeaking);
            }
        }

        private void OnLocalStartedSpeaking(VoiceChatLocalPlayerStartedSpeakingEvent eventArg)
        {
            StartTalking();
        }

        private void OnLocalStoppedSpeaking(VoiceChatLocalPlayerStoppedSpeakingEvent eventArg)
        {
            StopTalking();
        }

        private void OnOtherStartedSpeaking(VoiceChatOtherPlayerStartedSpeakingEvent eventArg)
        {
            // Other-player events reach every remote avatar's controller, so each one acts only on
            // its own owner's id; the local events need no such check.
            if (eventArg.playerId == avatarController.UserId) {
                StartTalking();
            }
        }

        private void OnOtherStoppedSpeaking(VoiceChatOtherPlayerStoppedSpeakingEvent eventArg)
        {
            if (eventArg.playerId == avatarController.UserId) {
                StopTalking();
            }
        }

        private void StartTalking()
        {
            avatarController.StartSpeaking();
            // The pose is read at each start and stop, so an avatar that sat down while talking
            // stops talking with the sitting pose.
            avatarController.SetTalkingPose(CurrentPose(), TalkingPose.TalkingM);
        }

        private void StopTalking()
        {
            avatarController.StopSpeaking();
            avatarController.SetTalkingPose(CurrentPose(), TalkingPose.None);
        }

        // The pose the talking animation is made for: standing or sitting, tracked (default) or idle.
        private PoseType CurrentPose()
        {
            switch (avatarController.AvatarPoseState) {
                case AvatarPoseState.StandIdleState:
                    return PoseType.StandIdle;
                case AvatarPoseState.SitState:
                    return PoseType.SitDefault;
                case AvatarPoseState.SitIdleState:
                    return PoseType.SitIdle;
                default:
                    // Every pose state not listed above, standing tracked included, falls back to
                    // the standing default.
                    return PoseType.StandDefault;
            }
        }
    }
}
