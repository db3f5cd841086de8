/*
 * Keeps no state and forwards each of the two buttons to its own event. Because the events are
 * raised with ?.Invoke, a click with no subscriber does nothing.
 */
using System;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The menu asking how to set up the avatar: a custom avatar (made from an avatar code) or a preset one; its
    /// buttons tell the opener which was chosen.
    /// </summary>
    public class AvatarSetupWayMenuController : MenuController
    {
        public event Action CustomAvatarSelectedCallback;
        public event Action PresetAvatarSelectedCallback;

        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
        }

        // The custom avatar button.
        public void OnCustomAvatarBtnClick()
        {
            CustomAvatarSelectedCallback?.Invoke();
        }

        // The preset avatar button.
        public void OnPresetAvatarBtnClick()
        {
            PresetAvatarSelectedCallback?.Invoke();
        }
    }
}
