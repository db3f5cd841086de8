/*
 * Gives a controller two setters: one shows a name string in a text label, the other toggles
 * whether a button accepts clicks.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Menu;

namespace VRMeeting.NewLobby
{
    /// <summary>
    /// The lobby's display name editor: the name being typed and the confirm button (off while the name is empty).
    /// </summary>
    public class NewLobbyNameEditorMenuView : MenuView
    {
        [SerializeField]
        private TextMeshProUGUI userNameText;
        [SerializeField]
        private Button checkBtn;

        public void SetUserName(string userName)
        {
            userNameText.text = userName;
        }

        public void SetCheckBtnEnabled(bool enabled)
        {
            // Setting interactable keeps the button visible but ignores clicks while false.
            checkBtn.interactable = enabled;
        }
    }
}
