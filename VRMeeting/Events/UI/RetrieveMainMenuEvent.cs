/*
 * Hands listeners the main menu's Transform, a live reference that follows the menu as it moves.
 */
using UnityEngine;

namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The genie's main menu tells where it is, so that the notes opened from it can be put on it.
    /// </summary>
    public class RetrieveMainMenuEvent
    {
        public readonly Transform mainMenuTrans;

        public RetrieveMainMenuEvent(Transform inMainMenuTrans)
        {
            mainMenuTrans = inMainMenuTrans;
        }
    }
}
