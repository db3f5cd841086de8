/*
 * Shows one account name and turns its two button clicks into calls to the callbacks a caller
 * assigns; a callback left unset makes its button do nothing.
 */
using System;
using TMPro;
using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The menu offering the Viveport account signed in on this machine or another account: its two buttons call
    /// the callbacks the login manager sets; it shows the name of the Viveport account it offers.
    /// </summary>
    public class SelectAccountMenuController : MenuController
    {
        [SerializeField]
        private TextMeshProUGUI userNameText;

        private string userName = "";

        public Action ViveportLoginCallback { get; set; }

        public Action AnotherAccountLoginCallback { get; set; }

        /// <summary>
        /// The base class's view and model hooks are left empty; this menu keeps only the name and
        /// the callbacks.
        /// </summary>
        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
        }

        public void SetUserName(string name)
        {
            // Null becomes an empty string, so the label is cleared rather than set to null.
            userName = string.IsNullOrEmpty(name) ? "" : name;
            userNameText.text = userName;
        }

        public void OnViveportLoginButtonClicked()
        {
            ViveportLoginCallback?.Invoke();
        }

        public void OnAnotherAccountButtonClicked()
        {
            AnotherAccountLoginCallback?.Invoke();
        }
    }
}
