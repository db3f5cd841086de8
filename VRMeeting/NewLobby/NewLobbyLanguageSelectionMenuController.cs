/*
 * Passes the code of the clicked language button to whatever callback the owning flow has set in
 * LanguageSelectedCallback.
 */
using System;
using UnityEngine;
using VRMeeting.Menu;

namespace VRMeeting.NewLobby
{
    /// <summary>
    /// The first-time user's language menu: each language button hands its language code (e.g. "en-US", "zh-TW") to
    /// LanguageSelectedCallback.
    /// </summary>
    public class NewLobbyLanguageSelectionMenuController : MenuController
    {
        /// <summary>
        /// Set from outside; a later set replaces the earlier callback.
        /// </summary>
        public Action<string> LanguageSelectedCallback { get; set; }

        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
        }

        /// <summary>A language button of the menu was clicked.</summary>
        public void OnLanguageButtonClicked(string languageCode)
        {
            Debug.Log("[NewLobbyLanguageSelectionMenuController] Language clicked: " + languageCode);
            // With no callback set, the click is only logged.
            if (LanguageSelectedCallback != null)
            {
                LanguageSelectedCallback(languageCode);
            }
        }
    }
}
