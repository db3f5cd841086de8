/*
 * Turns the preset avatar menu's clicks into events for whoever subscribed. The only state kept is
 * the selected avatar index, which is -1 until SelectAvatar runs. The base view and model hooks do
 * nothing.
 */
using System;
using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The preset avatar selection menu: picking an avatar or a cloth colour tells the opener at once (it shows the
    /// avatar), confirm and back end the selection.
    /// </summary>
    public class AvatarSelectionMenuController : MenuController
    {
        public event Action<int> AvatarSelectedCallback;
        public event Action<Color> ColorPaletteClickedCallback;
        public event Action ConfirmClickedCallback;
        public event Action BackClickedCallback;

        private int selectedAvatarIndex = -1;

        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
        }

        // Selects an avatar (the one the user had when the menu opens, or the one whose button is clicked); a user
        // without a preset avatar yet gets the first one.
        public void SelectAvatar(int avatarIndex)
        {
            // Negative indices become 0. For example, SelectAvatar(-1) stores 0 and raises
            // AvatarSelectedCallback(0). Indices above the range pass through unchanged.
            selectedAvatarIndex = Mathf.Max(0, avatarIndex);
            AvatarSelectedCallback?.Invoke(selectedAvatarIndex);
        }

        // A colour of the palette.
        public void OnColorBtnClick(Color color)
        {
            ColorPaletteClickedCallback?.Invoke(color);
        }

        public void OnConfirmBtnClick()
        {
            ConfirmClickedCallback?.Invoke();
        }

        public void OnBackBtnClick()
        {
            BackClickedCallback?.Invoke();
        }
    }
}
