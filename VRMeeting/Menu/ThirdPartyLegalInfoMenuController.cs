/*
 * Sets the title label, loads the page asset by resource path, and on close runs
 * CloseCompleteCallback after the menu's close finishes.
 */
using System;
using TMPro;
using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// A legal text shown as pages of pictures (the menu used when legal texts are not web pages): title, the page
    /// pictures (a resource asset holding them), and the close button, which closes the menu and calls CloseCompleteCallback.
    /// </summary>
    public class ThirdPartyLegalInfoMenuController : MenuController
    {
        [SerializeField]
        private TextMeshProUGUI titleText;

        private ScriptableObject pageTextures;

        public Action CloseCompleteCallback { get; set; }

        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
        }

        public void SetTitleText(string title)
        {
            titleText.text = title;
        }

        public void SetPageTexturesByResourcePath(string resourcePath)
        {
            // Resources.Load returns null when nothing at the path loads as a ScriptableObject, so
            // pageTextures may be null.
            pageTextures = Resources.Load<ScriptableObject>(resourcePath);
        }

        public void OnCloseButtonClicked()
        {
            // The lambda reads CloseCompleteCallback when the close completes, so a callback set
            // after the click is still the one called.
            Close(() => CloseCompleteCallback?.Invoke());
        }
    }
}
