using UnityEngine;
using VRMeeting.Menu;
using VRMeeting.Users;

namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// One participant's item in the 2D viewer's user list (its view is UserProfile2DView): his name and avatar icon.
    /// </summary>
    public class UserProfile2DController : MenuController
    {
        [SerializeField]
        private Texture2D defaultAvatarIcon;

        private UserProfile2DView profileView;

        public void SetUser(User user)
        {
            profileView.SetName(user.Profile.Name);
            profileView.SetupAvatarTexture(user, defaultAvatarIcon);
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
