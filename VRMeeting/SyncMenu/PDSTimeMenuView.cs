/*
 * Sets the time, AM/PM and date text fields of the time menu.
 */
using UnityEngine;
using TMPro;
using VRMeeting.Menu;

namespace VRMeeting.SyncMenu
{
    public class PDSTimeMenuView : MenuView
    {
        [SerializeField] private TextMeshPro timeTextField;
        [SerializeField] private TextMeshPro amPmTextField;
        [SerializeField] private TextMeshPro dateTextField;

        /// <summary>
        /// The text is assigned only when it differs, and with refreshes every second the time is
        /// usually unchanged, so most calls leave the field as it is.
        /// </summary>
        public void SetTimeText(string timeString)
        {
            if (timeTextField.text != timeString) {
                timeTextField.text = timeString;
            }
        }

        public void SetAmPmText(string smPmString)
        {
            if (amPmTextField.text != smPmString) {
                amPmTextField.text = smPmString;
            }
        }

        public void SetDateText(string dateString)
        {
            if (dateTextField.text != dateString) {
                dateTextField.text = dateString;
            }
        }
    }
}
