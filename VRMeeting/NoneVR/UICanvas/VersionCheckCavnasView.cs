/*
 * Holds the text labels of the version check overlay, so the controller can fill and show or hide
 * each row with one call. Every setter goes through the same helper, so all rows follow one rule.
 */
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Menu;

namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// View of the viewer's version check canvas: title, info, link, confirm and cancel buttons and the
    /// "don't show again" box, each shown or hidden with its text.
    /// </summary>
    public class VersionCheckCavnasView : MenuView
    {
        [SerializeField] private Text titleText = null;
        [SerializeField] private Text infoText = null;
        [SerializeField] private Text linkText = null;
        [SerializeField] private Text confirmButtonText = null;
        [SerializeField] private Text cancelButtonText = null;
        [SerializeField] private Text dontShowAgainText = null;

        public void SetTitle(bool isShow, string text)
        {
            Set(titleText, isShow, text);
        }

        public void SetInfo(bool isShow, string text)
        {
            Set(infoText, isShow, text);
        }

        public void SetLink(bool isShow, string text)
        {
            Set(linkText, isShow, text);
        }

        public void SetConfirmButton(bool isShow, string text)
        {
            Set(confirmButtonText, isShow, text);
        }

        public void SetCancelButton(bool isShow, string text)
        {
            Set(cancelButtonText, isShow, text);
        }

        public void SetDontShowAgain(bool isShow, string text)
        {
            Set(dontShowAgainText, isShow, text);
        }

        private static void Set(Text label, bool isShow, string text)
        {
            // An unassigned label is skipped entirely, so a prefab without a row ignores calls for
            // it.
            if (label == null)
            {
                return;
            }
            // The text is written even when the row is hidden; the controller passes an empty
            // string to hidden rows.
            label.text = text;
            // Deactivates the label's own GameObject, not a parent row.
            label.gameObject.SetActive(isShow);
        }
    }
}
