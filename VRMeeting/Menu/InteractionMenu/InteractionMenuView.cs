/*
 * Fills the name label with the user's profile name in brackets, so a name N shows as [N].
 */
using TMPro;
using UnityEngine;
using VRMeeting.Users;

namespace VRMeeting.Menu.InteractionMenu
{
    public class InteractionMenuView : MenuView
    {
        [SerializeField]
        private TextMeshPro nameText;

        public void SetUserInfo(User user)
        {
            UserProfile profile = user.Profile;
            nameText.text = "[" + profile.Name + "]";
        }
    }
}
