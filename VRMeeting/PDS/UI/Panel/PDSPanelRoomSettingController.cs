/*
 * Keeps no state: each call goes straight to the view, and both Initialize and UnAssignedCoHost
 * close the panel before setting the button, so an open panel is closed whenever host status is
 * set.
 */
using UnityEngine;

namespace VRMeeting.PDS.UI.Panel
{
    /// <summary>
    /// The room setting part of the host control panel: only hosts see its setting button; it is greyed while a
    /// pop-up dialog is open and taken away when the user stops being a co-host.
    /// </summary>
    public class PDSPanelRoomSettingController : MonoBehaviour
    {
        [SerializeField] private PDSPanelRoomSettingView roomSettingView;

        public void Initialize(bool isHost)
        {
            roomSettingView.ClosePanel();
            roomSettingView.SetSettingBtnActive(isHost);
        }

        public void SetBtnEnable(bool isEnable)
        {
            roomSettingView.SetSettingBtnEnable(isEnable);
        }

        public void UnAssignedCoHost()
        {
            roomSettingView.ClosePanel();
            roomSettingView.SetSettingBtnActive(false);
        }
    }
}
