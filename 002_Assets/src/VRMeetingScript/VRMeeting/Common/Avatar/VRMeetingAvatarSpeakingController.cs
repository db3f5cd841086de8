using CommonComponent;
using LanneVo;
using VRMeeting.Events.VoiceChat;

namespace VRMeeting
{
    /// <summary>
    /// Follows the voice chat's speaking events of the avatar's owner and starts or stops the avatar's talking.
    /// </summary>
    public class VRMeetingAvatarSpeakingController
    {
        private LanneVoController avatarController;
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
            avatarController.StartSpeaking();
        }

        private void OnLocalStoppedSpeaking(VoiceChatLocalPlayerStoppedSpeakingEvent eventArg)
        {
            avatarController.StopSpeaking();
        }

        private void OnOtherStartedSpeaking(VoiceChatOtherPlayerStartedSpeakingEvent eventArg)
        {
            if (eventArg.playerId == avatarController.UserId) {
                avatarController.StartSpeaking();
            }
        }

        private void OnOtherStoppedSpeaking(VoiceChatOtherPlayerStoppedSpeakingEvent eventArg)
        {
            if (eventArg.playerId == avatarController.UserId) {
                avatarController.StopSpeaking();
            }
        }
    }
}
