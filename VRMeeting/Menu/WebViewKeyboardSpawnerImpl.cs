/*
 * Connects the shared in-room keyboard to the web views. While enabled, it listens on the event
 * bus for keyboard-toggle, URL-textbox and web view lifecycle events, and opens or closes the
 * keyboard through the spawner it wraps. Key presses go to the active web view as typed text or
 * key events. Editable-field focus changes arrive through callbacks it adds to web views, and the
 * static EnablePopupKeyboardByInputField switch gates them. The toggle, editable-change and
 * key-press handlers share isKeyboardShow and isPasswordMode. OnEnable and OnDisable must be
 * called in pairs so that every handler added is removed again.
 */
using UnityEngine;
using SelteRen;
using VRMeeting.Menu;
using VRMeeting.Events.WebView;
// using MileWebView;
// using MileWebView.Event;
// using JSKeyboards.Views;
using CommonComponent;
// using CommonComponent.Managers;
// using CommonComponent.Common;

namespace VRMeeting.Menu {
    public class WebViewKeyboardSpawnerImpl
    {
        /// <summary>
        /// Static, so it applies to every instance at once. When false, editable-field focus
        /// changes neither open nor close the keyboard, but WebViewKeyboardShowEvent still toggles
        /// it.
        /// </summary>
        public static bool EnablePopupKeyboardByInputField = true;
        /// <summary>
        /// Read by OnKeyPress to choose between typing the pressed key's text and typing the
        /// keyboard manager's whole current text.
        /// </summary>
        private bool isPasswordMode = false;
        /// <summary>
        /// The tracked open state that OnKeyboardShow flips. If the keyboard closes some other way,
        /// SetKeyboardToCloseState must reset this flag. Otherwise the next toggle flips it from
        /// true to false and closes the keyboard again instead of opening it.
        /// </summary>
        private bool isKeyboardShow = false;
        private bool isTextArea = false;
        private BaseKeyBoardSpawner spawner = null;
        /// <summary>
        /// The spawner handles every open, close and control-rights check below and is never
        /// null-checked, so a null argument fails at the first event.
        /// </summary>
        public WebViewKeyboardSpawnerImpl(BaseKeyBoardSpawner spawner)
        {
            this.spawner = spawner;
            Debug.Log("WebViewKeyboardSpawnerImpl -- constructor");
        }

        public void OnEnable()
        {
            Debug.Log("[WebViewKeyboardSpawnerImpl::OnEnable]");
            // OnDisable removes exactly these five handlers; a handler added here must also be
            // removed there.
            CommonComponent.EventBus.StartListeningEvent<WebViewKeyboardShowEvent>(OnKeyboardShow);
            CommonComponent.EventBus.StartListeningEvent<UrlTextboxFocusEvent>(OnUrlTextboxFocus);
            CommonComponent.EventBus.StartListeningEvent<UrlTextboxClickedEvent>(OnUrlTextboxClicked);
            CommonComponent.EventBus.StartListeningEvent<WebViewActiveEvent>(OnWebViewActive);
            CommonComponent.EventBus.StartListeningEvent<WebViewWindowStatusEvent>(OnWebViewWindowStatus);

        }

        public void OnDisable()
        {
            Debug.Log("[WebViewKeyboardSpawnerImpl::OnDisable]");
            CommonComponent.EventBus.StopListeningEvent<WebViewKeyboardShowEvent>(OnKeyboardShow);
            CommonComponent.EventBus.StopListeningEvent<UrlTextboxFocusEvent>(OnUrlTextboxFocus);
            CommonComponent.EventBus.StopListeningEvent<UrlTextboxClickedEvent>(OnUrlTextboxClicked);
            CommonComponent.EventBus.StopListeningEvent<WebViewActiveEvent>(OnWebViewActive);
            CommonComponent.EventBus.StopListeningEvent<WebViewWindowStatusEvent>(OnWebViewWindowStatus);
        }

        /// <summary>
        /// Only clears the flag; it does not close the keyboard or detach any callback.
        /// </summary>
        public void SetKeyboardToCloseState()
        {
            isKeyboardShow = false;
        }

        public void SetKeyboardCallback()
        {
            // The keyboard is shared between spawners, so callbacks are set only while this
            // spawner's keyboard is the one in use; otherwise the method just logs and returns.
            if (!spawner.IsCurrentKeyboardUsed())
            {
                Debug.LogFormat("Do not have keyboard control rights for id {0}.", spawner.gameObject.GetInstanceID());
                return;
            }
            Debug.LogFormat("Set callback to keyboard id {0}.", spawner.gameObject.GetInstanceID());
            // Starts in non-password mode with empty text, so each OUTPUT key afterwards is
            // forwarded as its own text.
            isPasswordMode = false;
            ManagerComponent<MultiLanguageKeyboardManager>.Instance.SetPrivate(isPasswordMode);
            ManagerComponent<MultiLanguageKeyboardManager>.Instance.SetKeyPressedCallback(OnKeyPress);
            ManagerComponent<MultiLanguageKeyboardManager>.Instance.SetText(string.Empty);
        }

        void OnKeyboardShow(WebViewKeyboardShowEvent theEvent)
        {
            Debug.Log("WebViewKeyboardSpawnerImpl::OnKeyboardShow isPassword:" + theEvent.isPassword);
            // Toggle semantics: the first event opens the keyboard and a second one closes it. The
            // event's isPassword matters only when opening.
            isKeyboardShow = !isKeyboardShow;
            OpenCloseKeyboard(isKeyboardShow, theEvent.isPassword);
        }

        void OnWebViewEditableChange(string nodeId, bool isEditable, bool isPassword)
        {
            Debug.Log("WebViewKeyboardSpawnerImpl::OnWebViewEditableChange " + nodeId + " " + isEditable + " " + isPassword);
            if (!EnablePopupKeyboardByInputField)
            {
                Debug.Log("WebViewKeyboardSpawnerImpl::OnWebViewEditableChange EnablePopupKeyboardByInputField is false , don't popup");
                return;
            }
            // Case-insensitive substring test, so a node id such as "textarea#notes" or "TEXTAREA"
            // sets the flag.
            isTextArea = nodeId.IndexOf("TEXTAREA", System.StringComparison.OrdinalIgnoreCase) >= 0;
            // Keeps the toggle flag in step with focus, so the next WebViewKeyboardShowEvent flips
            // from the real state.
            isKeyboardShow = isEditable;
            OpenCloseKeyboard(isEditable, isPassword);
        }

        private void OpenCloseKeyboard(bool bShow, bool isPassword)
        {
            if (bShow)
            {
                Debug.Log(string.Format("WebViewKeyboardSpawnerImpl::OpenCloseKeyboard bShow:{0}, isPassword:{1}", bShow, isPassword));
                // The keyboard is opened first, and the manager calls that follow then set
                // password mode, hidden private text, the key callback and empty text. Unlike the
                // close branch, there is no control-rights check here.
                spawner.CreateOrReOpenInRoomKeyboard(null, CurrentKeyboardPlace.Room);
                isPasswordMode = isPassword;
                ManagerComponent<MultiLanguageKeyboardManager>.Instance.SetPrivate(isPasswordMode);
                ManagerComponent<MultiLanguageKeyboardManager>.Instance.SetPrivateTextVisible(false);
                ManagerComponent<MultiLanguageKeyboardManager>.Instance.SetKeyPressedCallback(OnKeyPress);
                ManagerComponent<MultiLanguageKeyboardManager>.Instance.SetText(string.Empty);
            }
            else
            {
                // Detaches the callback and clears the text only when this spawner holds the
                // keyboard, so another owner's callback is left alone; the close call runs either
                // way.
                if (spawner.IsCurrentKeyboardUsed())
                {
                    ManagerComponent<MultiLanguageKeyboardManager>.Instance.SetKeyPressedCallback(null);
                    ManagerComponent<MultiLanguageKeyboardManager>.Instance.SetText(string.Empty);
                }

                spawner.CloseInRoomKeyboard();
            }
        }

        private void OnWebViewActive(WebViewActiveEvent eventArg)
        {
            // The cast assumes the controller registered under this id is a
            // VRMeetingWebViewController; a missing one would throw on the next line.
            VRMeetingWebViewController controller = (VRMeetingWebViewController)IWebViewController.GetWebViewControllerById(VRMeetingWebViewController.VRmeetingWebViewId);
            WebView webView = controller.GetWebView();
            // Anyone but the share owner, and every disable event, closes the keyboard and stops
            // listening for editable changes; an enable event for the share owner starts
            // listening.
            if (!controller.IsShareOwner() || !eventArg.isEnabled)
            {
                Debug.Log("[OnWebViewActive::WebViewKeyboardSpawnerImpl] false or not shareOwner");
                if (spawner.IsCurrentKeyboardUsed())
                {
                    ManagerComponent<MultiLanguageKeyboardManager>.Instance.SetText(string.Empty);
                }

                spawner.CloseInRoomKeyboard();
                webView.RemoveEditableChanged(OnWebViewEditableChange);
            }
            else
            {
                webView.AddEditableChanged(OnWebViewEditableChange);
            }
        }

        void OnWebViewWindowStatus(WebViewWindowStatusEvent eventArg)
        {
            // Only creation adds the editable-change listener; other window status events are
            // ignored.
            if (eventArg.isCreate)
            {
                eventArg.webView.AddEditableChanged(OnWebViewEditableChange);

            }
        }

        /// <summary>
        /// The same subscription as the window-create path, for a web view passed in directly; null
        /// is ignored.
        /// </summary>
        public void SetWebViewEditable(WebView webView)
        {
            if (webView != null)
            {
                webView.AddEditableChanged(OnWebViewEditableChange);
            }
        }


        private void OnUrlTextboxClicked(UrlTextboxClickedEvent eventArg)
        {
            // Detaches both callbacks before closing, so later keyboard input no longer reaches
            // the URL textbox's handlers.
            if (spawner.IsCurrentKeyboardUsed())
            {
                ManagerComponent<MultiLanguageKeyboardManager>.Instance.SetInputStringChangedCallback(null);
                ManagerComponent<MultiLanguageKeyboardManager>.Instance.SetKeyPressedCallback(null);
            }
            spawner.CloseInRoomKeyboard();
        }

        private void OnUrlTextboxFocus(UrlTextboxFocusEvent eventArg)
        {
            Debug.Log("MainMenuDevice::OnUrlTextboxFocus " + eventArg.isFocus + " " + eventArg.url);
            if (eventArg.isFocus)
            {
                // On focus the keyboard opens. If this spawner then holds it, the keyboard is
                // preloaded with the current URL in non-private mode, and input goes to the
                // textbox's own callbacks in place of OnKeyPress.
                spawner.CreateOrReOpenInRoomKeyboard(null, CurrentKeyboardPlace.Room);
                if (spawner.IsCurrentKeyboardUsed())
                {
                    ManagerComponent<MultiLanguageKeyboardManager>.Instance.SetPrivate(false);
                    ManagerComponent<MultiLanguageKeyboardManager>.Instance.SetText(eventArg.url);
                    ManagerComponent<MultiLanguageKeyboardManager>.Instance.SetInputStringChangedCallback(eventArg.inputStringChangedCb);
                    ManagerComponent<MultiLanguageKeyboardManager>.Instance.SetKeyPressedCallback(eventArg.keyPressCb);
                }
            }
            else
            {
                // Losing focus only detaches the callbacks; the keyboard stays open.
                if (spawner.IsCurrentKeyboardUsed())
                {
                    ManagerComponent<MultiLanguageKeyboardManager>.Instance.SetInputStringChangedCallback(null);
                    ManagerComponent<MultiLanguageKeyboardManager>.Instance.SetKeyPressedCallback(null);
                }
            }
        }

        private void OnKeyPress(MultiLanguageKeyboardBaseController.KeyType type, string text)
        {
            // Keys go to the static ActiveWebView, not necessarily the web view whose editable
            // change opened the keyboard. Focus is called first so that the key lands in the page;
            // a null active web view throws here.
            WebView webView = WebViewActionsController.ActiveWebView;
            webView.Focus();
            if (type == MultiLanguageKeyboardBaseController.KeyType.DELETE)
            {
                webView.PressKey(KeyCode.Backspace);
            }
            else
            if (type == MultiLanguageKeyboardBaseController.KeyType.OUTPUT)
            {
                // In normal mode the key's own text is typed. In password mode, the manager's
                // whole current text is typed instead.
                if (!isPasswordMode)
                {
                    webView.TypeText(text);
                }
                if (isPasswordMode)
                {
                    webView.TypeText(ManagerComponent<MultiLanguageKeyboardManager>.Instance.GetText());
                }
            }
            else if (type == MultiLanguageKeyboardBaseController.KeyType.ENTER)
            {
                // Key types not matched by any branch are ignored.
                webView.PressKey(KeyCode.Return);
            }
            else if (type == MultiLanguageKeyboardBaseController.KeyType.LEFTARROW)
            {
                webView.PressKey(KeyCode.LeftArrow);
            }
            else if (type == MultiLanguageKeyboardBaseController.KeyType.RIGHTARROW)
            {
                webView.PressKey(KeyCode.RightArrow);
            }
        }
    }
}
