/*
 * Fills each entry of texts with the localized value of the key at the same index in textKeys. The
 * loop stops at the shorter array, so extra texts or keys are left untouched. A null entry in
 * texts throws.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Menu;

namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// View of the load-personal-resource canvas of the viewer: its texts (the legal menu) in the current language.
    /// </summary>
    public class LoadPersonalResourceStateCanvasView : MenuView
    {
        [SerializeField]
        private Text[] texts = new Text[0];
        [SerializeField]
        private string[] textKeys = new string[0];

        public void OnLanguageChange()
        {
            for (int i = 0; i < texts.Length && i < textKeys.Length; i++)
            {
                texts[i].text = LanguageManager.Instance.GetTextValue(textKeys[i]);
            }
        }
    }
}
