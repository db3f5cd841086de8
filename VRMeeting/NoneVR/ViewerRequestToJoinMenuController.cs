/*
 * Drives the viewer's request-to-join prompt. A ShowMenu overload records the joiner's id, fills
 * the view and activates the object. The accept or deny button then closes the menu and reports
 * that id through the base class's callbacks. The view is obtained once through SetMenuView, and
 * its texts follow the language setting while the object is enabled.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.NORVATEC;
using VRMeeting.Menu.UserRole;
using VRMeeting.NoneVR.UICanvas;
using VRMeeting.UserRole;
using VRMeeting.Users;


namespace VRMeeting.NoneVR
{
    /// <summary>
    /// Control the behavior of Request to Join View.
    /// </summary>
    public class ViewerRequestToJoinMenuController : IRequestToJoinMenuController
    {
        private ViewerRequestToJoinMenuView menuView;

        protected override void SetMenuView(Menu.MenuView view)
        {
            // The as cast leaves menuView null when the given view is of another type.
            menuView = view as ViewerRequestToJoinMenuView;
        }

        protected override void CreateMenuModel()
        {
        }

        private void OnEnable()
        {
            // Texts are refreshed on every enable because language changes made while the object
            // was disabled were not heard.
            menuView.ChangeLanguage();

            EventBus.StartListeningEvent<NORVATECSettingsChangedEvent>(OnLanguageChanged);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<NORVATECSettingsChangedEvent>(OnLanguageChanged);
        }

        private void OnLanguageChanged(NORVATECSettingsChangedEvent theEvent)
        {
            // The settings event is raised for every setting item, so only the language item
            // triggers a refresh.
            if (theEvent.settingItemId == SettingsItemId.Language)
            {
                menuView.ChangeLanguage();
            }
        }

        /// <summary>
        /// Display request to join menu.
        /// </summary>
        /// <param name="userId">The id of joiner</param>
        /// <param name="userName">The name of joiner</param>
        public override void ShowMenu(string userId, string userName)
        {
            Debug.Log($"[ViewerRequestToJoinMenuController][ShowMenu] Show request for {userId} {userName}");

            // Kept so the accept or deny callback can name the same joiner after the menu closes.
            this.userId = userId;

            menuView.SetUserName(userName);
            // Activates only when the state differs, so showing an already open menu just updates
            // the joiner's data.
            SetGameObjectActive(gameObject, true);
        }

        public override void ShowMenu(User user)
        {
            Debug.Log($"[ViewerRequestToJoinMenuController][ShowMenu] Show request for {this.userId} {user.Profile.Id}");

            this.userId = user.Profile.Id;

            menuView.SetUserInfo(user);
            SetGameObjectActive(gameObject, true);
        }

        public override void ShowMenu(string userId, string userName, int avatarIndex, long avatarId)
        {
            Debug.Log($"[ViewerRequestToJoinMenuController][ShowMenu] Show request for {userId} {userName}, avatar index/id {avatarIndex}/{avatarId}.");

            this.userId = userId;

            menuView.SetUserInfo(userId, userName, avatarIndex, avatarId);
            SetGameObjectActive(gameObject, true);
        }

        /// <summary>
        /// When accept button be clicked, this function will be called.
        /// </summary>
        public void OnAcceptButtonClicked()
        {
            Debug.Log($"[ViewerRequestToJoinMenuController][OnAcceptButtonClicked]");

            // The callback runs inside Close's completion action, so the acceptance is reported
            // only after the menu has closed.
            Close(() => {
                acceptCallback?.Invoke(userId);
            });
        }

        /// <summary>
        /// When deny button be clicked, this function will be called.
        /// </summary>
        public void OnDenyButtonClicked()
        {
            Debug.Log($"[ViewerRequestToJoinMenuController][OnDenyButtonClicked]");
            
            Close(() => {
                // Deny reports the same joiner, with OwnerResponse.UserRefused as the reason.
                denyCallback?.Invoke(userId, OwnerResponse.UserRefused);
            });
        }

        private void SetGameObjectActive(GameObject obj, bool value)
        {
            if (obj != null && obj.activeSelf != value)
            {
                obj.SetActive(value);
            }
        }
    }
}
