using UnityEngine;
using VRMeeting.Menu;

namespace VRMeeting.NewLobby
{
    /// <summary>
    /// The lobby's landing menu: shows the upgrade (upsell) panel while its button is toggled on.
    /// </summary>
    public class NewLobbyLandingView : MenuView
    {
        [SerializeField]
        private GameObject upsellPanel;

        public void OnReceiveUpsellBtnClicked(bool isOn)
        {
            upsellPanel.SetActive(isOn);
        }
    }
}
