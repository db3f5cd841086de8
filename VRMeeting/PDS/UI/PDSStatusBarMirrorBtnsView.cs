/*
 * Shows the open-mirror button while hiding the close one, can destroy both buttons for good, and
 * fills the open button's hint text from a localization key. Every method accepts unassigned
 * references, which is why calls made after RemoveMirrorBtns do nothing.
 */
using TMPro;
using UnityEngine;
using VRMeeting.Menu.InteractionMenu;

namespace VRMeeting.PDS.UI
{
    /// <summary>
    /// The open/close mirror window buttons of a window's status bar
    /// </summary>
    public class PDSStatusBarMirrorBtnsView : MonoBehaviour
    {
        [SerializeField] private InteractButton openMirrorWindowBtn = null;
        [SerializeField] private InteractButton closeMirrorWindowBtn = null;
        [SerializeField] private TextMeshPro openMirrorWindowHintText = null;
        [SerializeField] private string openMirrorWindowHintKey = null;

        public void SwitchToOpenMirrorWindowBtn()
        {
            if (null != openMirrorWindowBtn)
            {
                openMirrorWindowBtn.gameObject.SetActive(true);
            }
            if (null != closeMirrorWindowBtn)
            {
                closeMirrorWindowBtn.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Mirror windows are not for every paid type: their buttons go away
        /// </summary>
        public void RemoveMirrorBtns()
        {
            if (null != openMirrorWindowBtn)
            {
                // Fields are set to null after Destroy so later switch calls skip the buttons
                // instead of touching destroyed objects.
                Destroy(openMirrorWindowBtn.gameObject);
                openMirrorWindowBtn = null;
            }
            if (null != closeMirrorWindowBtn)
            {
                Destroy(closeMirrorWindowBtn.gameObject);
                closeMirrorWindowBtn = null;
            }
        }

        public void SetupL10nHintTexts()
        {
            // The hint is set only when both the text and its key are assigned; otherwise the text
            // keeps whatever it already shows.
            if (null != openMirrorWindowHintText && !string.IsNullOrEmpty(openMirrorWindowHintKey))
            {
                openMirrorWindowHintText.text = SmartLocalization.LanguageManager.Instance.GetTextValue(openMirrorWindowHintKey);
            }
        }
    }
}
