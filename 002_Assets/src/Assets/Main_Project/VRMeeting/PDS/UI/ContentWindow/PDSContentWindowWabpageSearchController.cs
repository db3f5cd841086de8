using System;
using SelteRen;
using UnityEngine;

namespace VRMeeting.PDS.UI.ContentWindow
{
    /// <summary>
    /// The search bar of the web page window: what the user typed becomes a url (a search when it is no address) and
    /// is handed to the window (a search goes to the browser's search page); closing the keyboard closes the bar.
    /// </summary>
    public class PDSContentWindowWabpageSearchController : MonoBehaviour
    {
        public event EventHandler<WebViewContentHandler.WebViewData> OnSearchBtnClicked;
        public event EventHandler OnSearchKeyboardClosed;

        private string inputText = string.Empty;

        public void SetInputText(string text)
        {
            inputText = text ?? string.Empty;
        }

        /// <summary>
        /// The search button (or enter): opens what was typed.
        /// </summary>
        public void Search()
        {
            string text = inputText.Trim();
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            OnSearchBtnClicked?.Invoke(this, new WebViewContentHandler.WebViewData(ToUrl(text)));
        }

        public void CloseKeyboard()
        {
            OnSearchKeyboardClosed?.Invoke(this, EventArgs.Empty);
        }

        public static string ToUrl(string text)
        {
            if (text.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || text.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return text;
            }
            if (!text.Contains(" ") && text.Contains("."))
            {
                return "https://" + text;
            }
            return WebViewSettings.GetDefaultSearchUrl().TrimEnd('/') + "/search?q=" + Uri.EscapeDataString(text);
        }
    }
}
