/*
 * Lets a legal-text menu fit into the menu framework: the view and model hooks are left empty, and
 * the caller fills the title label and places its web view under the anchor. Closing goes through
 * the base Close, which receives a lambda that reads CloseCompleteCallback.
 */
using System;
using TMPro;
using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The frame of a legal text shown as a web page: its title, the anchor the legal web view is laid on, and the close
    /// button, which closes the menu and calls CloseCompleteCallback.
    /// </summary>
    public class WebpageLegalInfoMenuController : MenuController
    {
        [SerializeField]
        private TextMeshProUGUI titleText;
        [SerializeField]
        private Transform webViewAnchor;

        /// <summary>
        /// Read when the close finishes rather than when the button is clicked, so it can still be
        /// replaced in between; null means nothing runs.
        /// </summary>
        public Action CloseCompleteCallback { get; set; }

        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
        }

        public Transform GetWebViewAnchor()
        {
            return webViewAnchor;
        }

        public void SetTitleText(string title)
        {
            titleText.text = title;
        }

        public void OnCloseButtonClicked()
        {
            Close(() => CloseCompleteCallback?.Invoke());
        }
    }
}
