/*
 * Keeps one guest-control menu row in step with the voice state of a single remote user. SetupData
 * stores the user, writes the name and reads the current mute state once from the voice chat
 * manager. After that, event-bus handlers toggle the speak and mute icons, but only when the
 * event's player id matches the stored user's profile id. The handlers are subscribed only while
 * the component is enabled. Events that arrive before SetupData are ignored because userData is
 * still null.
 */
using UnityEngine;
using UnityEngine.Events;

namespace VRMeeting.Menu.GuestControl
{
    public class GuestControlSingleUserMenuController : MonoBehaviour
    {
        [SerializeField]
        private GuestControlSingleUserMenuView menuView;

        /// <summary>
        /// Stays null until SetupData runs; each handler checks it before comparing ids.
        /// </summary>
        private Users.User userData;

        private void OnEnable()
        {
            CommonComponent.EventBus.StartListeningEvent<Events.VoiceChat.VoiceChatOtherPlayerStartedSpeakingEvent>(OnOtherPlayerStartedSpeaking);
            CommonComponent.EventBus.StartListeningEvent<Events.VoiceChat.VoiceChatOtherPlayerStoppedSpeakingEvent>(OnOtherPlayerStoppedSpeaking);
            CommonComponent.EventBus.StartListeningEvent<Events.Multiplayer.VRMeetingMultiplayerOtherPlayerMuteStateChangedEvent>(OnOtherPlayerMuteStatusChanged);
        }

        /// <summary>
        /// Unsubscribes exactly the three handlers added in OnEnable, so a disabled or destroyed
        /// row stops reacting to voice and mute events.
        /// </summary>
        private void OnDisable()
        {
            CommonComponent.EventBus.StopListeningEvent<Events.VoiceChat.VoiceChatOtherPlayerStartedSpeakingEvent>(OnOtherPlayerStartedSpeaking);
            CommonComponent.EventBus.StopListeningEvent<Events.VoiceChat.VoiceChatOtherPlayerStoppedSpeakingEvent>(OnOtherPlayerStoppedSpeaking);
            CommonComponent.EventBus.StopListeningEvent<Events.Multiplayer.VRMeetingMultiplayerOtherPlayerMuteStateChangedEvent>(OnOtherPlayerMuteStatusChanged);
        }

        /// <summary>
        /// Passes the collider straight to the view, whose Update uses it to gate the button
        /// colliders.
        /// </summary>
        public void SetValidArea(Collider inCollider)
        {
            menuView.SetValidArea(inCollider);
        }

        /// <summary>
        /// inUser and its Profile must be non-null, or the name assignment throws. The speak icon
        /// is not reset here and changes only through later speaking events.
        /// </summary>
        public void SetupData(Users.User inUser)
        {
            Debug.Log("[GuestControlSingleUserMenuController][SetupData][Enter]");
            userData = inUser;
            menuView.SetUserName(userData.Profile.Name);

            // Reads the mute state once, at setup; later changes arrive through
            // OnOtherPlayerMuteStatusChanged.
            bool isMute = VRMeetingVoiceChatManager.instance.IsRemotePlayerMute(userData.Profile.Id);
            Debug.Log("[GuestControlSingleUserMenuController][SetupData] user : " + userData.Profile.Id + ", isMute : " + isMute);
            menuView.ShowUserMuteIcon(isMute);

            Debug.Log("[GuestControlSingleUserMenuController][SetupData][Leave]");
        }

        private void OnOtherPlayerStartedSpeaking(Events.VoiceChat.VoiceChatOtherPlayerStartedSpeakingEvent inEvent)
        {
            Debug.Log("[GuestControlSingleUserMenuController][OnOtherPlayerStartedSpeaking] user : " + inEvent.playerId);
            if (null != userData && inEvent.playerId == userData.Profile.Id)
            {
                menuView.ShowUserSpeakIcon(true);
            }
        }

        private void OnOtherPlayerStoppedSpeaking(Events.VoiceChat.VoiceChatOtherPlayerStoppedSpeakingEvent inEvent)
        {
            Debug.Log("[GuestControlSingleUserMenuController][OnOtherPlayerStoppedSpeaking] user : " + inEvent.playerId);
            if (null != userData && inEvent.playerId == userData.Profile.Id)
            {
                menuView.ShowUserSpeakIcon(false);
            }
        }

        /// <summary>
        /// Matches on senderPlayerId, whereas the two speaking handlers match on playerId.
        /// </summary>
        private void OnOtherPlayerMuteStatusChanged(Events.Multiplayer.VRMeetingMultiplayerOtherPlayerMuteStateChangedEvent inEvent)
        {
            if (null != userData && inEvent.senderPlayerId == userData.Profile.Id)
            {
                Debug.Log("[GuestControlSingleUserMenuController][OnOtherPlayerMuteStatusChanged] user : " + userData.Profile.Id + ", mute : " + inEvent.isMute);
                menuView.ShowUserMuteIcon(inEvent.isMute);
            }
        }
    }
}
