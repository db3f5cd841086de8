/*
 * Shows exactly one of three pages at a time (before-send, sending and after-sent) through
 * ShowPanel, and fills their texts. Every widget reference is optional and is skipped when
 * unassigned. The description and the error message are toggled separately from the pages, so they
 * keep their state across page changes.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Menu;

namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// View of the send-log canvas: the page before sending (time, name, room), the sending page, the page after
    /// sending (ticket number), the description and the error message.
    /// </summary>
    public class SendLogCanvasView : MenuView
    {
        [SerializeField]
        private GameObject beforeSendPanel = null;
        [SerializeField]
        private GameObject sendingPanel = null;
        [SerializeField]
        private GameObject afterSentPanel = null;
        [SerializeField]
        private Text timeText = null;
        [SerializeField]
        private Text nameText = null;
        [SerializeField]
        private Text roomIdText = null;
        [SerializeField]
        private Text ticketText = null;
        [SerializeField]
        private GameObject descriptionObj = null;
        [SerializeField]
        private Text errorMsgText = null;
        [SerializeField]
        private Text[] texts = new Text[0];
        [SerializeField]
        private string[] textKeys = new string[0];

        /// <summary>
        /// False when the panel is unassigned, so escape then counts as done rather than cancel.
        /// </summary>
        public bool IsBeforeSendMenuDisplaying => beforeSendPanel != null && beforeSendPanel.activeSelf;

        public void ChangeLanguage()
        {
            // Texts and keys pair up by index up to the shorter array; entries in that range must
            // be assigned.
            for (int i = 0; i < texts.Length && i < textKeys.Length; i++)
            {
                texts[i].text = LanguageManager.Instance.GetTextValue(textKeys[i]);
            }
        }

        public void DisplayBeforeSent(string time, string name, string roomId)
        {
            SetText(timeText, time);
            SetText(nameText, name);
            SetText(roomIdText, roomId);
            ShowPanel(beforeSendPanel);
        }

        public void DisplaySendingLogUi()
        {
            ShowPanel(sendingPanel);
        }

        public void DisplayAfterSent(int ticketNumber)
        {
            // The ticket is shown as its decimal number, e.g. 1234 becomes "1234".
            SetText(ticketText, ticketNumber.ToString());
            ShowPanel(afterSentPanel);
        }

        public void SetSendLogDescriptionVisible(bool visible)
        {
            SetActive(descriptionObj, visible);
        }

        public void ShowErrorMsg(string msg)
        {
            // The text is set before the object is activated, so the message appears already
            // holding the new text.
            SetText(errorMsgText, msg);
            if (errorMsgText != null)
            {
                errorMsgText.gameObject.SetActive(true);
            }
        }

        public void HideErrorMsg()
        {
            if (errorMsgText != null)
            {
                errorMsgText.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Compares by reference: the given panel is activated and the other two deactivated;
        /// passing null or any other object hides all three.
        /// </summary>
        private void ShowPanel(GameObject panel)
        {
            SetActive(beforeSendPanel, panel == beforeSendPanel);
            SetActive(sendingPanel, panel == sendingPanel);
            SetActive(afterSentPanel, panel == afterSentPanel);
        }

        private static void SetText(Text text, string value)
        {
            if (text != null)
            {
                text.text = value;
            }
        }

        /// <summary>
        /// Unassigned objects are skipped, so pages or the description can be left out of the
        /// canvas.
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
