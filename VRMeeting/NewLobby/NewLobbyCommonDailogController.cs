/*
 * Fills a message dialog from localization keys with fallback texts, and routes its two buttons to
 * the callbacks given to InitCommonDialog. When isNotifiedViewer is set and the open-dialog event
 * names this instance, the 2D viewer's confirm and cancel clicks go to the same callbacks.
 * Disabling the dialog stops that routing and, if the viewer was showing it, sends the close event
 * so both dialogs go away together.
 */
using System;
using TMPro;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.UI;
using VRMeeting.Menu;
using VRMeeting.NoneVR.UICanvas;

namespace VRMeeting.NewLobby
{
    /// <summary>
    /// The lobby's message board: a title, a message and up to two buttons, each text a localization key with the
    /// text to show when the key has none; a button without text is hidden.
    /// </summary>
    public class NewLobbyCommonDailogController : MenuController
    {
        [SerializeField]
        private TextMeshProUGUI titleText;
        [SerializeField]
        private TextMeshProUGUI contentText;
        [SerializeField]
        private TextMeshProUGUI confirmButtonText;
        [SerializeField]
        private TextMeshProUGUI cancelButtonText;

        /// <summary>
        /// Replaced on each InitCommonDialog call; a null callback makes its button do nothing.
        /// </summary>
        private Action confirmCallback;
        private Action cancelCallback;

        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
        }

        /// <summary>
        /// A missing key, or a key with no text, yields the default. For example, key null with
        /// default OK gives OK, and a null default gives no text, which hides that button.
        /// </summary>
        private static string Text(string key, string defaultText)
        {
            string text = string.IsNullOrEmpty(key) ? null : SmartLocalization.LanguageManager.Instance.GetTextValue(key);
            return string.IsNullOrEmpty(text) ? (defaultText ?? "") : text;
        }

        public void InitCommonDialog(string titleKey, string titleDefault, string contentKey, string contentDefault,
            string confirmKey, string confirmDefault, string cancelKey, string cancelDefault, Action onConfirm, Action onCancel = null)
        {
            titleText.text = Text(titleKey, titleDefault);
            contentText.text = Text(contentKey, contentDefault);
            confirmButtonText.text = Text(confirmKey, confirmDefault);
            cancelButtonText.text = Text(cancelKey, cancelDefault);
            // A button whose text came out empty is hidden by deactivating the text's parent, e.g.
            // a cancel button with no key and no default.
            confirmButtonText.transform.parent.gameObject.SetActive(confirmButtonText.text.Length > 0);
            cancelButtonText.transform.parent.gameObject.SetActive(cancelButtonText.text.Length > 0);
            confirmCallback = onConfirm;
            cancelCallback = onCancel;
        }

        public void OnConfirmBtnClicked()
        {
            confirmCallback?.Invoke();
        }

        public void OnCancelBtnClicked()
        {
            cancelCallback?.Invoke();
        }

        // The 2D (viewer) canvas was told to show this dialog too (OpenCommonMessageMenuEvent).
        public bool isNotifiedViewer;

        // The viewer's dialog shows this one: its buttons are this dialog's, and it goes when this one does.
        private bool isShownInViewer;

        /// <summary>
        /// Listens only while enabled, so a hidden dialog never answers the viewer's buttons.
        /// </summary>
        private void OnEnable()
        {
            EventBus.StartListeningEvent<OpenCommonMessageMenuEvent>(OnViewerDialogOpened);
            EventBus.StartListeningEvent<CommonConfirmMenuClickedEvent>(OnViewerConfirmClicked);
            EventBus.StartListeningEvent<CommonCancelMenuClickedEvent>(OnViewerCancelClicked);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<OpenCommonMessageMenuEvent>(OnViewerDialogOpened);
            EventBus.StopListeningEvent<CommonConfirmMenuClickedEvent>(OnViewerConfirmClicked);
            EventBus.StopListeningEvent<CommonCancelMenuClickedEvent>(OnViewerCancelClicked);
            // Only the dialog the viewer is showing closes the viewer's dialog; the goal None is
            // sent together with this instance.
            if (isShownInViewer)
            {
                isShownInViewer = false;
                EventBus.TriggerEvent(new CloseCommonMessageMenuEvent(CommonMessageDlgCanvasController.DlgGoal.None, this));
            }
        }

        private void OnViewerDialogOpened(OpenCommonMessageMenuEvent theEvent)
        {
            // Every open-dialog event decides again. If another dialog opens, or this one is not
            // flagged for the viewer, the viewer's clicks stop being routed here.
            isShownInViewer = isNotifiedViewer && theEvent.vrMenu == this;
        }

        private void OnViewerConfirmClicked(CommonConfirmMenuClickedEvent theEvent)
        {
            // Viewer clicks reach every listening dialog, so each one acts only if it is the one
            // being shown.
            if (isShownInViewer)
            {
                OnConfirmBtnClicked();
            }
        }

        private void OnViewerCancelClicked(CommonCancelMenuClickedEvent theEvent)
        {
            if (isShownInViewer)
            {
                OnCancelBtnClicked();
            }
        }
    }
}
