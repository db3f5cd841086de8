/*
 * Holds one dialog per handler and puts it under the content window's rect that the caller passes
 * in.
 */
using UnityEngine;

namespace VRMeeting.PDS.UI
{
    /// <summary>
    /// Shows the upsell dialog (the feature needs a paid plan) inside a content window, once at a time
    /// </summary>
    public class VRMeetingUpsellDialogHandler : MonoBehaviour
    {
        [SerializeField] private GameObject upsellDialogPrefab = null;

        private GameObject upsellDialog;

        public void PopupDialogInContentWindow(RectTransform inParentRect)
        {
            // Unity's == treats a destroyed object as null, so once the dialog is destroyed a new
            // one can be shown.
            if (null != upsellDialog || null == upsellDialogPrefab || null == inParentRect)
            {
                return;
            }

            upsellDialog = Instantiate(upsellDialogPrefab, inParentRect.transform);
        }
    }
}
