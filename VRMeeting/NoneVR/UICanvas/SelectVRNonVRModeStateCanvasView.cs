/*
 * Localizes the mode-selection texts and switches the hover highlights of its two buttons on and
 * off.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Menu;

namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// View of the VR / non-VR mode selection canvas: its texts in the current language and the hover
    /// highlight of the VR and non-VR buttons.
    /// </summary>
    public class SelectVRNonVRModeStateCanvasView : MenuView
    {
        [SerializeField]
        private Text[] texts = new Text[0];
        [SerializeField]
        private string[] textKeys = new string[0];
        [SerializeField]
        private GameObject vrHighlight = null;
        [SerializeField]
        private GameObject nonVRHighlight = null;

        public void ChangeLanguage()
        {
            // Index i of texts gets key i, up to the shorter of the two arrays; entries in that
            // range must be assigned.
            for (int i = 0; i < texts.Length && i < textKeys.Length; i++)
            {
                texts[i].text = LanguageManager.Instance.GetTextValue(textKeys[i]);
            }
        }

        public void OnVRHover()
        {
            // Hover and exit only set the highlight's active state, so a repeated hover or an exit
            // without a hover changes nothing harmful.
            SetActive(vrHighlight, true);
        }

        public void OnVRExit()
        {
            SetActive(vrHighlight, false);
        }

        public void OnNonVRHover()
        {
            SetActive(nonVRHighlight, true);
        }

        public void OnNonVRExit()
        {
            SetActive(nonVRHighlight, false);
        }

        /// <summary>
        /// Unassigned highlights are skipped, so a view without one still responds to hover calls.
        /// </summary>
        private static void SetActive(GameObject obj, bool value)
        {
            if (obj != null)
            {
                obj.SetActive(value);
            }
        }
    }
}
