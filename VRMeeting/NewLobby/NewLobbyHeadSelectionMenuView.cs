/*
 * Adds to the icon grid view a root object that OpenMenu and CloseMenu show and hide.
 */
using UnityEngine;

namespace VRMeeting.NewLobby
{
    /// <summary>
    /// The view of the heads (the preset ones and the user's custom avatars) selection menu: the shoes menu's grid of
    /// icons in a scroll view whose content is as tall as the rows of the icons shown, in a root the menu opens and closes.
    /// </summary>
    public class NewLobbyHeadSelectionMenuView : NewLobbyFeetSelectionMenuView
    {
        [SerializeField]
        private GameObject menuRoot = null;

        /// <summary>
        /// Only the root's active state changes; the grid keeps its icons and its size.
        /// </summary>
        public void OpenMenu()
        {
            menuRoot.SetActive(true);
        }

        public void CloseMenu()
        {
            menuRoot.SetActive(false);
        }
    }
}
