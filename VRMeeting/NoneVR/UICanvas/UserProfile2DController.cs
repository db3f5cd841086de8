/*
 * Drives one entry of the user list. SetUser records the user's id and fills the name, avatar and
 * initial mute state. After that, mute and speaking events from the bus update the entry only when
 * their player id matches. Subscriptions are made in Awake and removed in OnDestroy, so they stay
 * active even while the entry is disabled.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.VoiceChat;
using VRMeeting.Menu;
using VRMeeting.Multiplayer;
using VRMeeting.Users;

namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// One participant's item in the 2D viewer's user list (its view is UserProfile2DView): his name, avatar icon,
    /// mute icon, speaking image and presenter icon (kept while the list is hidden).
    /// </summary>
    public class UserProfile2DController : MenuController
    {
        [SerializeField]
        private Texture2D defaultAvatarIcon;

        private UserProfile2DView profileView;
        /// <summary>
        /// Filters the bus events; null until SetUser runs, so before that no player's events
        /// match.
        /// </summary>
        private string userId;

        public void SetUser(User user)
        {
            // The id is stored first so that events arriving after this call are matched to this
            // user.
            userId = user.Profile.Id;
            profileView.SetName(user.Profile.Name);
            profileView.SetupAvatarTexture(user, defaultAvatarIcon);
            // His mute from the start (his room player information's mute flag), as his name card shows it.
            profileView.SetMuteIconVisible(VRMeetingMultiplayerManager.instance.IsPlayerMute(userId));
        }

        public void SetPresenter(bool isPresenter)
        {
            profileView.SetPresenterIconVisible(isPresenter);
        }

        protected override void Awake()
        {
            base.Awake();
            EventBus.StartListeningEvent<VRMeetingMultiplayerOtherPlayerMuteStateChangedEvent>(OnMuteStateChanged);
            EventBus.StartListeningEvent<VoiceChatOtherPlayerStartedSpeakingEvent>(OnStartedSpeaking);
            EventBus.StartListeningEvent<VoiceChatOtherPlayerStoppedSpeakingEvent>(OnStoppedSpeaking);
        }

        private void OnDestroy()
        {
            EventBus.StopListeningEvent<VRMeetingMultiplayerOtherPlayerMuteStateChangedEvent>(OnMuteStateChanged);
            EventBus.StopListeningEvent<VoiceChatOtherPlayerStartedSpeakingEvent>(OnStartedSpeaking);
            EventBus.StopListeningEvent<VoiceChatOtherPlayerStoppedSpeakingEvent>(OnStoppedSpeaking);
        }

        private void OnMuteStateChanged(VRMeetingMultiplayerOtherPlayerMuteStateChangedEvent theEvent)
        {
            // Every entry receives every player's event and keeps only its own; mute events match
            // on senderPlayerId, speaking events on playerId.
            if (theEvent.senderPlayerId == userId)
            {
                profileView.SetMuteIconVisible(theEvent.isMute);
            }
        }

        private void OnStartedSpeaking(VoiceChatOtherPlayerStartedSpeakingEvent theEvent)
        {
            if (theEvent.playerId == userId)
            {
                // Speaking follows the started and stopped events only; nothing here resets it
                // when SetUser changes the user.
                profileView.SetSpeaking(true);
            }
        }

        private void OnStoppedSpeaking(VoiceChatOtherPlayerStoppedSpeakingEvent theEvent)
        {
            if (theEvent.playerId == userId)
            {
                profileView.SetSpeaking(false);
            }
        }

        protected override void SetMenuView(MenuView view)
        {
            profileView = view as UserProfile2DView;
        }

        protected override void CreateMenuModel()
        {
        }
    }
}
