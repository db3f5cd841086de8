using CommonComponent;
using UnityEngine;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Menu;
using VRMeeting.Users;

namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// One participant's item in the 2D viewer's user list (its view is UserProfile2DView): his name, avatar icon and
    /// mute icon (kept while the list is hidden).
    /// </summary>
    public class UserProfile2DController : MenuController
    {
        [SerializeField]
        private Texture2D defaultAvatarIcon;

        private UserProfile2DView profileView;
        private string userId;

        public void SetUser(User user)
        {
            userId = user.Profile.Id;
            profileView.SetName(user.Profile.Name);
            profileView.SetupAvatarTexture(user, defaultAvatarIcon);
        }

        protected override void Awake()
        {
            base.Awake();
            EventBus.StartListeningEvent<VRMeetingMultiplayerOtherPlayerMuteStateChangedEvent>(OnMuteStateChanged);
        }

        private void OnDestroy()
        {
            EventBus.StopListeningEvent<VRMeetingMultiplayerOtherPlayerMuteStateChangedEvent>(OnMuteStateChanged);
        }

        private void OnMuteStateChanged(VRMeetingMultiplayerOtherPlayerMuteStateChangedEvent theEvent)
        {
            if (theEvent.senderPlayerId == userId)
            {
                profileView.SetMuteIconVisible(theEvent.isMute);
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
