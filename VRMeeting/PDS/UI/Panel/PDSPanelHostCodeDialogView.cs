/*
 * Each method switches one dialog object or the input field. The two dialog objects are used
 * without null checks, while the error message, overlay and input field are skipped when
 * unassigned, and HostCode then gives an empty string.
 */
using TMPro;
using UnityEngine;

namespace VRMeeting.PDS.UI.Panel
{
    /// <summary>
    /// The host code dialogs of the host control panel: the dialog to type the host code (with its error message and
    /// a waiting overlay while the code is checked) and the dialog to confirm becoming a host.
    /// </summary>
    public class PDSPanelHostCodeDialogView : MonoBehaviour
    {
        [SerializeField]
        private GameObject inputCodeDialogGo;

        [SerializeField]
        private GameObject confirmHostDialogGo;

        [SerializeField]
        private GameObject errorMsgGo;

        [SerializeField]
        private GameObject overlayGo;

        [SerializeField]
        private TMP_InputField hostCodeInputField;

        public string HostCode
        {
            // Read by the controller at confirm time, so the check uses whatever the keyboard last
            // wrote.
            get { return null != hostCodeInputField ? hostCodeInputField.text : string.Empty; }
        }

        public void OpenInputCodeDialog()
        {
            inputCodeDialogGo.SetActive(true);
        }

        public void CloseInputCodeDialog()
        {
            inputCodeDialogGo.SetActive(false);
        }

        public void OpenConfirmHostDialog()
        {
            confirmHostDialogGo.SetActive(true);
        }

        public void CloseConfirmHostDialog()
        {
            confirmHostDialogGo.SetActive(false);
        }

        public void ShowErrorMsg(bool inShow)
        {
            if (null != errorMsgGo)
            {
                errorMsgGo.SetActive(inShow);
            }
        }

        public void SetOverlayActive(bool inActive)
        {
            if (null != overlayGo)
            {
                overlayGo.SetActive(inActive);
            }
        }

        public void SetInputText(string inText)
        {
            if (null != hostCodeInputField)
            {
                // Replaces the text wholly; the controller clears it with an empty string after a
                // failed check and on each keyboard open.
                hostCodeInputField.text = inText;
            }
        }

        public void SetInputFieldFocus(bool inFocus)
        {
            // Focus uses TextMeshPro's activate and deactivate calls, which start or end text
            // editing on the field.
            if (null == hostCodeInputField)
            {
                return;
            }
            if (inFocus)
            {
                hostCodeInputField.ActivateInputField();
            }
            else
            {
                hostCodeInputField.DeactivateInputField();
            }
        }
    }
}
