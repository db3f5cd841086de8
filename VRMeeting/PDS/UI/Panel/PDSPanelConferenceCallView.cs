/*
 * Toggles the call buttons and the warning dialog through serialized references. Each setter skips
 * a reference that is left unassigned, so a prefab missing one of them still works.
 */
using UnityEngine;

namespace VRMeeting.PDS.UI.Panel
{
    /// <summary>
    /// The conference call part of the virtual desktop panel: the Teams/Zoom buttons and the dialog shown when every
    /// monitor is already published.
    /// </summary>
    public class PDSPanelConferenceCallView : MonoBehaviour
    {
        [SerializeField] private GameObject teamsBtnGo;
        [SerializeField] private GameObject zoomBtnGo;
        [SerializeField] private GameObject warningDialogGo;

        /// <summary>
        /// Both buttons always share the same active state.
        /// </summary>
        public void SetConCallButtonEnable(bool inEnable)
        {
            if (teamsBtnGo != null)
            {
                teamsBtnGo.SetActive(inEnable);
            }
            if (zoomBtnGo != null)
            {
                zoomBtnGo.SetActive(inEnable);
            }
        }

        public void ShowWarningDialog(bool inShow)
        {
            if (warningDialogGo != null)
            {
                warningDialogGo.SetActive(inShow);
            }
        }
    }
}
