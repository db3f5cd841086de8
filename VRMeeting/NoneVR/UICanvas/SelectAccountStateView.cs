/*
 * Holds the select-account canvas's widgets and fills them on the controller's request, skipping
 * the root and the name text when they are unassigned.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Menu;

namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// View of the select-account canvas: the last signed-in account's public name, its texts in the current
    /// language, and its root shown only when the account has to be chosen again.
    /// </summary>
    public class SelectAccountStateView : MenuView
    {
        [SerializeField]
        private GameObject uiRoot = null;
        [SerializeField]
        private Text publicNameText = null;
        [SerializeField]
        private Text[] texts = new Text[0];
        [SerializeField]
        private string[] textKeys = new string[0];

        /// <summary>
        /// A missing root is ignored, so the controller's two calls in OnEnable never fail on an
        /// unassigned field.
        /// </summary>
        public void EnableUIRoot(bool enable)
        {
            if (uiRoot != null)
            {
                uiRoot.SetActive(enable);
            }
        }

        public void OnLanguageChange()
        {
            // Texts and keys pair up by index and the loop stops at the shorter array, so extra
            // texts keep their old content and extra keys are ignored; each text within that range
            // must be assigned.
            for (int i = 0; i < texts.Length && i < textKeys.Length; i++)
            {
                texts[i].text = LanguageManager.Instance.GetTextValue(textKeys[i]);
            }
        }

        public void SetPublicName(string publicName)
        {
            if (publicNameText != null)
            {
                publicNameText.text = publicName;
            }
        }
    }
}
