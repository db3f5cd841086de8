/*
 * Keeps, per toast index, whether that toast is in its on or off state, so ChangeLanguage can
 * re-read the right key for each toast and for the self-mute text. Visibility is read and set
 * directly on the toast objects; out-of-range or unassigned entries are ignored.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Menu;
using ToastNotify = VRMeeting.NoneVR.UICanvas.ToastNotificationController.ToastNotify;

namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// View of the viewer's toasts: one toast per ToastNotify (index = the enum value), each with a text for
    /// "on" (locked, started, muted) and one for "off", in the current language.
    /// </summary>
    public class ToastNotificationView : MenuView
    {
        [SerializeField]
        private GameObject[] notifyObjects = new GameObject[0];
        [SerializeField]
        private Text[] notifyTexts = new Text[0];
        [SerializeField]
        private string[] onTextKeys = new string[0];
        [SerializeField]
        private string[] offTextKeys = new string[0];
        [SerializeField]
        private Text selfMuteText = null;
        [SerializeField]
        private string selfMuteTextKey = null;
        [SerializeField]
        private string selfMuteByHostTextKey = null;

        /// <summary>
        /// Grows on demand in UpdateNotifyText; toasts never updated have no entry and are skipped
        /// by ChangeLanguage.
        /// </summary>
        private bool[] isOn = new bool[0];
        private bool isSelfMuteByHost;

        public void ChangeLanguage()
        {
            for (int i = 0; i < isOn.Length; i++)
            {
                UpdateNotifyText((ToastNotify)i, isOn[i]);
            }
            UpdateSelfMuteText(isSelfMuteByHost);
        }

        public void UpdateNotifyText(ToastNotify notify, bool on)
        {
            int index = (int)notify;
            if (isOn.Length <= index)
            {
                // E.g. the first update for HostLockToSeat (index 3) on an empty array resizes it
                // to length 4, with the earlier entries false.
                System.Array.Resize(ref isOn, index + 1);
            }
            isOn[index] = on;
            string[] keys = on ? onTextKeys : offTextKeys;
            // The state is stored even when no text or key exists for the index, so it is still
            // tracked for later language changes.
            if (index < notifyTexts.Length && index < keys.Length && notifyTexts[index] != null)
            {
                notifyTexts[index].text = LanguageManager.Instance.GetTextValue(keys[index]);
            }
        }

        public void UpdateSelfMuteText(bool isByHost)
        {
            isSelfMuteByHost = isByHost;
            if (selfMuteText != null)
            {
                selfMuteText.text = LanguageManager.Instance.GetTextValue(isByHost ? selfMuteByHostTextKey : selfMuteTextKey);
            }
        }

        public bool IsNotifyVisible(ToastNotify notify)
        {
            int index = (int)notify;
            // An index past the array or an unassigned object counts as not visible.
            return index < notifyObjects.Length && notifyObjects[index] != null && notifyObjects[index].activeSelf;
        }

        public void SetNotifyVisible(ToastNotify notify, bool isVisible)
        {
            int index = (int)notify;
            if (index < notifyObjects.Length && notifyObjects[index] != null)
            {
                notifyObjects[index].SetActive(isVisible);
            }
        }
    }
}
