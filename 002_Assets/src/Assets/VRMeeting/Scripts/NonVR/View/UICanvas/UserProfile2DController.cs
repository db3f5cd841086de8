using VRMeeting.Menu;

namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// One participant's item in the 2D viewer's user list (its view is UserProfile2DView).
    /// </summary>
    public class UserProfile2DController : MenuController
    {
        private UserProfile2DView profileView;

        protected override void SetMenuView(MenuView view)
        {
            profileView = view as UserProfile2DView;
        }

        protected override void CreateMenuModel()
        {
        }
    }
}
