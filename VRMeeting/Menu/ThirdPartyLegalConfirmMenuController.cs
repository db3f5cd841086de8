/*
 * Turns the agree and decline clicks into one callback call with true or false, and logs each
 * click.
 */
using System;
using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The legal confirm menu asking the user to agree to the legal terms: its agree and decline buttons tell the
    /// legal info manager the answer (IAgreeCallback).
    /// </summary>
    public class ThirdPartyLegalConfirmMenuController : MenuController
    {
        /// <summary>
        /// true means agree and false means decline; if no callback is set, the clicks are only
        /// logged.
        /// </summary>
        public Action<bool> IAgreeCallback { get; set; }

        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
        }

        public void OnAgreeButtonClicked()
        {
            Debug.Log("[ThirdPartyLegalConfirmMenuController::OnAgreeButtonClicked]");
            IAgreeCallback?.Invoke(true);
        }

        public void OnDeclineButtonClicked()
        {
            Debug.Log("[ThirdPartyLegalConfirmMenuController::OnDeclineButtonClicked]");
            IAgreeCallback?.Invoke(false);
        }
    }
}
