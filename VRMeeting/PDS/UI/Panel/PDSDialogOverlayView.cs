/*
 * Keeps one localization key per text slot and turns keys into strings only when Refresh or
 * GetText runs. Calling Refresh again after a language change re-localizes the labels.
 */
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;

namespace VRMeeting.PDS.UI.Panel
{
    /// <summary>
    /// A confirm/cancel dialog laid over a window: its texts are set by localization key and shown on Refresh.
    /// </summary>
    public class PDSDialogOverlayView : MonoBehaviour
    {
        public enum UITextType
        {
            Title,
            Content,
            Confirm,
            Cancel,
        }

        [SerializeField] private TMPro.TextMeshProUGUI titleText;
        [SerializeField] private TMPro.TextMeshProUGUI contentText;
        [SerializeField] private TMPro.TextMeshProUGUI confirmText;
        [SerializeField] private TMPro.TextMeshProUGUI cancelText;
        [SerializeField] private GameObject cancelBtnGo;

        /// <summary>
        /// Holds at most one key per slot; setting a slot again replaces its key.
        /// </summary>
        private readonly Dictionary<UITextType, string> textKeys = new Dictionary<UITextType, string>();

        public void SetCancelBtnShow(bool inShow)
        {
            if (cancelBtnGo != null)
            {
                cancelBtnGo.SetActive(inShow);
            }
        }

        public void SetTextKeyByType(UITextType type, string key)
        {
            // Labels do not change until Refresh is called.
            textKeys[type] = key;
        }

        public string GetText(UITextType type)
        {
            string key;
            // A slot with no key gives an empty string; otherwise the LanguageManager lookup
            // result is returned as is.
            return textKeys.TryGetValue(type, out key) ? LanguageManager.Instance.GetTextValue(key) : string.Empty;
        }

        public void Refresh()
        {
            SetText(titleText, UITextType.Title);
            SetText(contentText, UITextType.Content);
            SetText(confirmText, UITextType.Confirm);
            SetText(cancelText, UITextType.Cancel);
        }

        private void SetText(TMPro.TextMeshProUGUI text, UITextType type)
        {
            // Slots with no key or no assigned label keep whatever text they already show.
            if (text != null && textKeys.ContainsKey(type))
            {
                text.text = GetText(type);
            }
        }
    }
}
