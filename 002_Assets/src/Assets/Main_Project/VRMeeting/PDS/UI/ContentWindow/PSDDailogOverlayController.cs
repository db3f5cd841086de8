using System;
using UnityEngine;

namespace VRMeeting.PDS.UI.Panel
{
    /// <summary>
    /// The buttons of a dialog laid over a window: confirm calls the callback it was given, both close the dialog.
    /// </summary>
    public class PSDDailogOverlayController : MonoBehaviour
    {
        private Action callback;

        public void SetCallback(Action inCallback)
        {
            callback = inCallback;
        }

        public void OnConfirmBtnClick()
        {
            Action cb = callback;
            callback = null;
            Destroy(gameObject);
            cb?.Invoke();
        }

        public void OnCancelBtnClick()
        {
            callback = null;
            Destroy(gameObject);
        }
    }
}
