/*
 * Turns the search bar's text into web view data and hands it to listeners through
 * OnSearchBtnClicked; the window also listens to OnSearchKeyboardClosed. The typed text is held
 * only in inputText, which the keyboard updates through the SetInputText callback sent with the
 * focus event.
 */
using System;
using CommonComponent;
using SelteRen;
using UnityEngine;
using VRMeeting.Events.WebView;
using VRMeeting.Menu;

namespace VRMeeting.PDS.UI.ContentWindow
{
    /// <summary>
    /// The search bar of the web page window: what the user typed becomes a url (a search when it is no address) and
    /// is handed to the window (a search goes to the browser's search page); closing the keyboard closes the bar.
    /// Its text box shows the bar (the window's keyboard spawner, which a search turns off, on again) and has the
    /// keyboard opened for it (UrlTextboxFocusEvent): typing sets its text, enter searches.
    /// </summary>
    public class PDSContentWindowWabpageSearchController : MonoBehaviour
    {
        public event EventHandler<WebViewContentHandler.WebViewData> OnSearchBtnClicked;
        public event EventHandler OnSearchKeyboardClosed;

        [SerializeField] private BaseKeyBoardSpawner keyboardSpawner;

        /// <summary>
        /// Never null, because SetInputText turns null into empty, so Search can trim it directly.
        /// </summary>
        private string inputText = string.Empty;

        public void OnTextboxClicked()
        {
            keyboardSpawner.enabled = true;
            EventBus.TriggerEvent(new UrlTextboxFocusEvent(true, inputText, SetInputText, OnKeyPress));
        }

        // Enter on a typed text comes as OUTPUT.
        private void OnKeyPress(MultiLanguageKeyboardBaseController.KeyType type, string text)
        {
            if (type == MultiLanguageKeyboardBaseController.KeyType.OUTPUT)
            {
                Search();
            }
        }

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
            // Empty or whitespace-only input raises no event.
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
            // Trailing slashes are cut from the default search url before "/search?q=" is added,
            // and the text is escaped, so "cat food" becomes the query "cat%20food".
            return WebViewSettings.GetDefaultSearchUrl().TrimEnd('/') + "/search?q=" + Uri.EscapeDataString(text);
        }
    }
}
