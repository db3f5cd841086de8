/*
 * Shows an incoming join request as a pop-up in front of the player's head and reports the owner's
 * answer. Each ShowMenu overload fills the view, places the menu and activates it last. Activation
 * subscribes to language changes and raises a focus event, and disabling undoes both. The buttons
 * close the menu and then pass userId to the matching callback.
 */
using UnityEngine;
using CommonComponent;
using VRMeeting.Events;
using VRMeeting.Events.PDS;
using VRMeeting.Events.UI;
using VRMeeting.UI;
using VRMeeting.UserRole;
using VRMeeting.Users;

namespace VRMeeting.Menu.UserRole
{
    public class RequestToJoinMenuController : IRequestToJoinMenuController
    {
        [SerializeField]
        float heightOffset = -1.0f;

        [SerializeField]
        bool alwaysMoveInFrontOfPlayer = true;

        RequestToJoinMenuView menuView;

        const float distance = 0.8f;

        [SerializeField]
        private CameraRigTracker cameraRigTracker;

        /// <summary>
        /// While the flag is set, the front-menu manager is called every frame with the same 0.8
        /// distance that the first placement uses.
        /// </summary>
        void Update()
        {
            if (alwaysMoveInFrontOfPlayer)
            {
                VRMeetingFrontMenuManager.instance.MoveInFrontOfPlayerWithDelay(transform, distance);
            }
        }

        /// <summary>
        /// The listener is removed while the menu is disabled, so the texts are refreshed here to
        /// pick up any language change made in the meantime.
        /// </summary>
        void OnEnable()
        {
            EventBus.StartListeningEvent<PDSSettingsChangedEvent>(OnLanguageChanged);
            EventBus.TriggerEvent(new MenuFocusEvent(gameObject.name));
            menuView.ChangeLanguage();
        }

        void OnDisable()
        {
            EventBus.StopListeningEvent<PDSSettingsChangedEvent>(OnLanguageChanged);
            EventBus.TriggerEvent(new MenuLeaveFocusEvent(gameObject.name));
        }

        protected override void SetMenuView(MenuView view)
        {
            // The as cast leaves menuView null when the view is any other MenuView type.
            menuView = (view as RequestToJoinMenuView);
        }

        protected override void CreateMenuModel()
        {

        }

        void OnLanguageChanged(PDSSettingsChangedEvent theEvent)
        {
            if (theEvent.settingItemId == SettingsItemId.Language)
            {
                menuView.ChangeLanguage();
            }
        }

        /// <summary>
        /// This overload leaves requestUser untouched, so the deny event gets whatever value it
        /// held before.
        /// </summary>
        public override void ShowMenu(string userId, string userName)
        {
            Debug.Log("[RequestToJoinMenuController][ShowMenu] Show request for " + userId + " " + userName);
            this.userId = userId;

            menuView.SetUserName(userName);
            MoveInFrontOfPlayer(distance, heightOffset);

            gameObject.SetActive(true);
        }

        /// <summary>
        /// user is dereferenced without the null check the base overload has, so callers must pass
        /// a non-null user.
        /// </summary>
        public override void ShowMenu(User user)
        {
            requestUser = user;
            Debug.Log("[RequestToJoinMenuController][ShowMenu] Show request for " + userId + " " + user.Profile.Id);
            this.userId = user.Profile.Id;
            menuView.SetUserInfo(user);
            MoveInFrontOfPlayer(distance, heightOffset);
            gameObject.SetActive(true);
        }

        public override void ShowMenu(string userId, string userName, int avatarIndex, long avatarId)
        {
            Debug.Log("[RequestToJoinMenuController][ShowMenu] Show request for " + userId + " " + userName + ", avatar index/id " + avatarIndex + "/" + avatarId + ".");
            this.userId = userId;

            menuView.SetUserInfo(userId, userName, avatarIndex, avatarId);
            MoveInFrontOfPlayer(distance, heightOffset);

            gameObject.SetActive(true);
           

            // A User is built from the separate values so that GetRequesterUser and the deny event
            // have one. The avatar id is kept as text.
            UserAvatarInfo avatarInfo = new UserAvatarInfo();
            avatarInfo.AvatarIndex = avatarIndex;
            avatarInfo.AvatarId = avatarId.ToString();
            requestUser = new User(new UserProfile(userId, userName), avatarInfo);
        }

        private void MoveInFrontOfPlayer(float distance, float heightOffset)
        {
            // Flattening and renormalizing the forward vector keeps the menu level. For example, a
            // head at (0,1.6,0) looking along (0,-0.5,0.87) gives viewDir (0,0,1), and with the -1
            // offset pos becomes (0,0.6,0.8). Looking straight up or down leaves a zero vector, so
            // only the height changes.
            Vector3 viewDir = VRSystem.instance.HmdManager.CameraHeadObj.transform.forward;
            viewDir.y = 0f;
            viewDir.Normalize();

            Vector3 pos = VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
            pos.y += heightOffset;

            //pop up position
            pos += viewDir * distance;
            transform.position = pos;
            
            Vector3 lookAtPoint = pos + viewDir;

            transform.LookAt(lookAtPoint);

            if (alwaysMoveInFrontOfPlayer)
            {
                cameraRigTracker.enabled = false;
            }
            else
            {
                cameraRigTracker.SetWorldPosition(pos);
            }
        }

        public void OnAcceptButtonClicked()
        {
            // The callback runs inside Close's completion action and reads userId at that moment,
            // not at the time of the click.
            Close(() =>
            {
                if (acceptCallback != null)
                {
                    acceptCallback(userId);
                }
            });
        }

        public void OnDenyButtonClicked()
        {
            Close(() =>
            {
                if (denyCallback != null)
                {
                    denyCallback(userId, OwnerResponse.UserRefused);
                }
            });
            // This event is raised as soon as Close is called, without waiting for the completion
            // action that runs denyCallback.
            EventBus.TriggerEvent(new DenySomeoneToMyOfficeEvent(requestUser));
        }
    }
}
